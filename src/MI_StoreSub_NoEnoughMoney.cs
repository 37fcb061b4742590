/*
 * Lets other code set the labels of the watch-video and purchase buttons on the not-enough-money
 * panel.
 */
using UnityEngine;
using TMPro;

public class MI_StoreSub_NoEnoughMoney : MonoBehaviour
{
    public TextMeshProUGUI txtButtonWatchVideo, txtButtonPurchase;

    public void SetButtonWatchVideoText(string text)
    {
        txtButtonWatchVideo.text = text;
    }

    public void SetButtonPurchaseText(string text)
    {
        txtButtonPurchase.text = text;
    }
}
