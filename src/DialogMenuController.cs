using UnityEngine;
using TMPro;

/// <summary>
/// A dialog panel (this object) with a text and OK / Cancel buttons; remembers which offer it shows.
/// </summary>
public class DialogMenuController : MonoBehaviour
{
    public TextMeshProUGUI txtDialog;
    public GameObject okButton;
    public GameObject cancelButton;

    /// <summary>
    /// The offer shown, kept after the dialog hides.
    /// </summary>
    protected int ActualDialog;

    public void ShowDialogMenu(string text, int actualOffer, bool isActiveOk, bool isActiveCancel)
    {
        txtDialog.text = text;
        ActualDialog = actualOffer;
        okButton.SetActive(isActiveOk);
        cancelButton.SetActive(isActiveCancel);
        gameObject.SetActive(true);
    }

    public void HideDialogMenu()
    {
        gameObject.SetActive(false);
    }
}
