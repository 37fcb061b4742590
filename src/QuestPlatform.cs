using UnityEngine;

/// <summary>
/// Trigger on every quest platform: the player stepping on it takes the platform.
/// </summary>
public class QuestPlatform : MonoBehaviour
{
    void OnTriggerEnter(Collider col)
    {
        if (col.tag == "Player")
            PlayerQuest.Link.OnPlayerEatQuestPlatform(col.GetComponent<Player>(), gameObject);
    }
}
