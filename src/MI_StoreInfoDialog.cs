/*
 * Confirms store purchases in a dialog built on DialogMenuController. Show hides the store's
 * camera objects and opens the base dialog. Accept acts on the inherited ActualDialog code: it
 * buys the chosen skin element, ability or weapon, or pays LVL points for one parameter
 * improvement. Accept then runs the cancel path, which hides the dialog, deselects the drum
 * element, resets the code to None and shows the camera objects again. Cancel reads the code
 * before resetting it, and Accept decides before calling Cancel, so that order must hold.
 */
using UnityEngine;

public class MI_StoreInfoDialog : DialogMenuController
{
    public MI_MenuStore StoreMenu;

    /// <summary>
    /// The explicit values match the integer ActualDialog that both handlers cast.
    /// </summary>
    public enum eActualDialog
    {
        None = 0,
        BuyElement = 1,
        NotAvailable = 2,
        BuyImproveParams = 3
    }

    /// <summary>
    /// The offer code is passed on to the base ShowDialogMenu together with the text and button
    /// flags.
    /// </summary>
    public void Show(string dialogText, int actualOffer, bool isActiveOk = true, bool isActiveCancel = true)
    {
        foreach (GameObject obj in StoreMenu.PlayerStoreCamera)
        {
            obj.SetActive(false);
        }

        ShowDialogMenu(dialogText, actualOffer, isActiveOk, isActiveCancel);
    }

    public void OnClickAcceptOffer()
    {
        switch ((eActualDialog)ActualDialog)
        {
            // The element is bought by its runtime type. An element of none of the three types
            // still triggers the ads and analytics calls below.
            case eActualDialog.BuyElement:
                if (StoreMenu.ActualWannaBuyElement != null)
                {
                    if (StoreMenu.ActualWannaBuyElement is MonsterSkinElement)
                    {
                        StoreMenu.Player.Skin.BuySkinElement((MonsterSkinElement)StoreMenu.ActualWannaBuyElement);
                        StoreMenu.UI.UpdateAllTextSkinParams();
                    }
                    else if (StoreMenu.ActualWannaBuyElement is AbilitiesElement)
                    {
                        StoreMenu.Player.Abilities.BuyAbility(((AbilitiesElement)StoreMenu.ActualWannaBuyElement).Type);
                    }
                    else if (StoreMenu.ActualWannaBuyElement is Weapons.WeaponType)
                    {
                        StoreMenu.Player.WeaponData.Buy(((Weapons.WeaponType)StoreMenu.ActualWannaBuyElement).Type, ((Weapons.WeaponType)StoreMenu.ActualWannaBuyElement).ViewID);
                        StoreMenu.UI.UpdateAllTextSkinParams();
                    }
                    StoreMenu.StoreAds.ShowAdsEveryBought();
                    if (Analytics.Link != null)
                    {
                        Analytics.Link.MadeSkinElementPurchases();
                    }
                }
                break;

            case eActualDialog.BuyImproveParams:
                // With too few LVL points the handler returns before closing, so the dialog stays
                // open and nothing is paid.
                if (StoreMenu.Player.PlayerData.GetPlayerLVLPoints() < StoreMenu.Player.ImproveParam.ImproveParamCost)
                {
                    return;
                }

                // Pays by adding the negated cost. The parameter is raised by one step, and the
                // event names the improved parameter.
                StoreMenu.Player.PlayerData.AddLVLPoints(-StoreMenu.Player.ImproveParam.ImproveParamCost);
                StoreMenu.Player.ImproveParam.AddImproveParam(StoreMenu.ActualWannaBuyImproParams, 1);
                StoreMenu.StoreAds.ShowAdsEveryBought();
                DelegatesManager.OnPlayerImproveMonsterParams.Invoke(StoreMenu.ActualWannaBuyImproParams);
                break;
        }

        // Closes the dialog first, then shows the recommendation menu. This also runs for None and
        // NotAvailable, which buy nothing.
        OnClickCancelOffer();
        StoreMenu.subRecommendationGame.ShowRecommendedMenu();
    }

    public void OnClickCancelOffer()
    {
        HideDialogMenu();

        // Only the element dialogs hold a drum selection to undo. An improvement dialog leaves the
        // drum alone.
        if ((ActualDialog == (int)eActualDialog.BuyElement) || (ActualDialog == (int)eActualDialog.NotAvailable))
        {
            if (StoreMenu.ActualWannaBuyElement != null)
            {
                StoreMenu.DeselectActualDrumElement();
            }
        }

        ActualDialog = (int)eActualDialog.None;

        foreach (GameObject obj in StoreMenu.PlayerStoreCamera)
        {
            obj.SetActive(true);
        }
    }
}
