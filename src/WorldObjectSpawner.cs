using UnityEngine;

/// <summary>
/// Base of everything placed at random on the playfield (monsters, food, walking food, quest
/// platforms): picks a free spot inside the field, away from the player.
/// </summary>
public class WorldObjectSpawner : MonoBehaviour
{
    /// <summary>
    /// Random spots tried before the last one far enough from the player is taken anyway.
    /// </summary>
    private static int SpawnTries = 50;

    /// <summary>
    /// Half-size of the object's collider (or of a child's collider); zero without one. The object
    /// must be active.
    /// </summary>
    public static Vector3 GetObjectRadius(GameObject obj)
    {
        Collider collider = obj.GetComponent<Collider>();
        if (collider == null)
        {
            collider = obj.GetComponentInChildren<Collider>();
        }
        if (collider == null)
        {
            return Vector3.zero;
        }
        return collider.bounds.extents;
    }

    /// <summary>
    /// Moves obj to a random spot of the field, keeping its height: at least minDistToPlayer from
    /// the player on the ground plane, with no other collider within its radius plus clearance.
    /// </summary>
    protected void SpawnObject(GameObject obj, Vector3 radius, float minDistToPlayer = 0, float clearance = 0)
    {
        GameObject player = GameObject.FindWithTag("Player");
        float checkRadius = Mathf.Abs(radius.x) > Mathf.Abs(radius.z) ? Mathf.Abs(radius.x) : Mathf.Abs(radius.z);

        Vector3 position = obj.transform.position;
        for (int i = 0; i < SpawnTries; i++)
        {
            Vector3 candidate = new Vector3(
                Random.Range(-GameConstants.fieldWidth / 2 + radius.x, GameConstants.fieldWidth / 2 - radius.x),
                obj.transform.position.y,
                Random.Range(-GameConstants.fieldHeight / 2 + radius.z, GameConstants.fieldHeight / 2 - radius.z));

            if (player != null && player != obj)
            {
                Vector3 playerPos = player.transform.position;
                Vector3 flatDistance = new Vector3(candidate.x - playerPos.x, 0, candidate.z - playerPos.z);
                if (flatDistance.magnitude < minDistToPlayer)
                {
                    continue;
                }
            }

            // The last spot far enough from the player is kept even if no free one is found.
            position = candidate;
            if (IsPlaceFree(obj, position, checkRadius + clearance))
            {
                break;
            }
        }

        obj.transform.position = position;
    }

    bool IsPlaceFree(GameObject obj, Vector3 position, float radius)
    {
        Collider[] colliders = Physics.OverlapSphere(position, radius, -1, QueryTriggerInteraction.UseGlobal);
        foreach (Collider col in colliders)
        {
            if (col.transform.IsChildOf(obj.transform))
                continue;
            if (IsGround(col))
                continue;

            return false;
        }
        return true;
    }

    /// <summary>
    /// The ground is the one collider that covers the whole field.
    /// </summary>
    static bool IsGround(Collider col)
    {
        return col.bounds.size.x >= GameConstants.fieldWidth && col.bounds.size.z >= GameConstants.fieldHeight;
    }
}
