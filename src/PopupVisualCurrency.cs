using UnityEngine;

/// <summary>
/// "+DNA" / "+LVL" icon that pops up over the player and rises for a moment. Sits on the object
/// tagged "VisualCurrency".
/// </summary>
public class PopupVisualCurrency : MonoBehaviour
{
    public GameObject IconDNA;
    public GameObject IconLVL;

    /// <summary>
    /// Seconds the icon stays visible.
    /// </summary>
    public float ShowTime = 1f;
    public float RiseSpeed = 2f;
    /// <summary>
    /// Height over the given position where the icon appears.
    /// </summary>
    public float StartHeight = 2f;

    private float _showTimer;

    /// <summary>
    /// Every caller passes isGain = true; a spent currency has no pop-up of its own.
    /// </summary>
    public void Show(bool isGain, Currency.eCurrency currency, Vector3 position)
    {
        transform.position = new Vector3(position.x, position.y + StartHeight, position.z);

        IconDNA.SetActive(currency == Currency.eCurrency.DNA);
        IconLVL.SetActive(currency == Currency.eCurrency.LVL);

        _showTimer = ShowTime;
    }

    private void Update()
    {
        if (_showTimer <= 0)
            return;

        _showTimer -= Time.deltaTime;
        transform.position = transform.position + new Vector3(0, RiseSpeed * Time.deltaTime, 0);

        if (_showTimer <= 0)
        {
            IconDNA.SetActive(false);
            IconLVL.SetActive(false);
        }
    }
}
