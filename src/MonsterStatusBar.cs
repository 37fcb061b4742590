using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Health bar with nickname over a monster, created from PrefabsManager.StatusBar as the monster's
/// first child.
/// </summary>
public class MonsterStatusBar : MonoBehaviour, IStatusBar3D
{
    public Image HealthBar;
    public Text NickName;
    public GameObject Icon;

    private Quaternion _rotation;

    private void Awake()
    {
        _rotation = transform.rotation;
    }

    /// <summary>
    /// The monster's body turns in 90° steps; the bar keeps facing the camera.
    /// </summary>
    private void LateUpdate()
    {
        transform.rotation = _rotation;
    }

    public void UpdateHealth(float health, float maxHealth)
    {
        float fill = health / maxHealth;
        if (fill < 0)
        {
            fill = 0;
        }
        if (fill > 1)
        {
            fill = 1;
        }
        HealthBar.fillAmount = fill;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void HideIcon()
    {
        Icon.SetActive(false);
    }

    public void UpdateNickName(string nickName)
    {
        NickName.text = nickName;
    }
}
