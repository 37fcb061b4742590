using UnityEngine;

namespace Weapons
{
    /// <summary>
    /// The player's bought weapons and the selected one, kept in PlayerPrefs.
    /// </summary>
    public class WeaponData
    {
        Player player;

        public WeaponData(Player player)
        {
            this.player = player;
        }

        /// <summary>
        /// Weapon 0, view 0 when nothing is saved.
        /// </summary>
        public WeaponType GetSelectedWeapon()
        {
            return new WeaponType((WeaponsManager.eType)PlayerPrefs.GetInt("Weapon_SelectedType"), PlayerPrefs.GetInt("Weapon_SelectedView"));
        }

        /// <summary>
        /// Weapon 0, view 0 is owned from the start.
        /// </summary>
        public bool IsWeaponBought(WeaponType weapon)
        {
            if (weapon.Type == 0 && weapon.ViewID == 0)
            {
                return true;
            }

            return PlayerPrefs.GetInt("Weapon_Bought_" + weapon.Type + "_" + weapon.ViewID) == 1;
        }

        /// <summary>
        /// Buys the weapon for its DNA cost if it is not owned (nothing happens when DNA is short),
        /// then selects it and gives it to the player.
        /// </summary>
        public void Buy(WeaponsManager.eType type, int viewID)
        {
            if (!IsWeaponBought(new WeaponType(type, viewID)))
            {
                int cost = WeaponsManager.Link.Guns[(int)type].Params[viewID].Cost;

                if (player.PlayerData.GetPlayerDNA() < cost)
                {
                    return;
                }

                player.PlayerData.AddPlayerDNA(-cost);
                PlayerPrefs.SetInt("Weapon_Bought_" + type + "_" + viewID, 1);
                AudioManager.Link.playShopBuy();
            }

            PlayerPrefs.SetInt("Weapon_SelectedType", (int)type);
            PlayerPrefs.SetInt("Weapon_SelectedView", viewID);

            if (player.Weapon != null)
            {
                player.Weapon.ChangeWeaponType(type, viewID);
            }
        }
    }
}
