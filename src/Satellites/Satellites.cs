/*
 * Keeps a monster's satellite ownership and choice. SatelliteStatus holds one flag per eType,
 * where 1 means bought, and selectedSatellite names the chosen one. BuySatellite spends the
 * player's currencies and saves the flag and choice to PlayerPrefs. GetSelectedSatellite and
 * UpdatePlayerSatelliteAcive fall back when the choice is not bought. UpdateDescription builds one
 * display string per pooled satellite data entry from the monster's current damage.
 */
namespace Satellites
{
    using UnityEngine;
    using System.Collections.Generic;

    public class Satellites
    {
        Monster monster;

        public Satellites(Monster monster)
        {
            this.monster = monster;
        }

        public enum eType
        {
            Ancient_Servant,
            Techno_Disciple,
            Divine_Companion,
        }

        public Handler PlayerSatellite;

        public eType selectedSatellite;

        public List<string> Description = new List<string>();

        /// <summary>
        /// Sized from the enum count and indexed by (int)eType; every entry starts at 0, meaning
        /// not bought.
        /// </summary>
        public int[] SatelliteStatus = new int[Helper.EnumUtil.GetCountEnumElements<eType>()];

        public void UpdateDescription()
        {

            // Clearing first stops repeated calls from appending duplicates; entries follow the
            // order of PoolSatellitesData.
            Description.Clear();

            float PlayerDamage;

            foreach (SatteliteElement Satellite in PrefabsSatellites.Link.PoolSatellitesData)
            {
                PlayerDamage =  (RemoteSettingsMonster.Link.GetBasicDamage() + monster.ImproveParam.GetImproveValue(ImproveParams.ImproveParamTypes.Damage));

                // Satellite damage is a percentage of the monster's damage: 12 damage at 50 gives
                // 6.0, rounded to one decimal.
                double roundedDamage = System.Math.Round(PlayerDamage * (Satellite.Damage / 100f), 1);

                Description.Add(
                    "Damage: " + "<color=#084660CC>" + roundedDamage + "</color>" +
                    "\nArea: " + "<color=#084660CC>" + Satellite.Area + "</color>" +
                    "\nSpeed: " + "<color=#084660CC>" + Satellite.Speed + "</color>" +
                    "\nAttack speed: " + "<color=#084660CC>" + Satellite.AttackSpeed + "</color>"
                    );
            }
        }

        public void UpdateSatellitesStatus()
        {
            if (monster is Player)
            {
                Player player = (Player)monster;

                PrefabsSatellites.Link.UpdateSatellitesStatus(player);
            }
        }

        public eType GetSelectedSatellite()
        {
            if (IsSatelliteBought(selectedSatellite) == false)
            {
                // Falls back to Ancient_Servant without checking whether that one is bought.
                return eType.Ancient_Servant;
            }
            return selectedSatellite;
        }

        /// <summary>
        /// Both DNA and level points must be sufficient before either is spent. Non-players are
        /// ignored. A paid satellite is bought, selected and saved.
        /// </summary>
        public void BuySatellite(eType Satellite)
        {
            int id = (int)Satellite;

            if (monster is Player)
            {
                Player player = (Player)monster;

                if (player.PlayerData.GetPlayerDNA() < PrefabsSatellites.Link.PoolSatellitesData[id].GetDNACost())
                {
                    return;
                }

                if (player.PlayerData.GetPlayerLVLPoints() < PrefabsSatellites.Link.PoolSatellitesData[id].GetLVLPointsCost())
                {
                    return;
                }

                player.PlayerData.AddPlayerDNA(-PrefabsSatellites.Link.PoolSatellitesData[id].GetDNACost());
                player.PlayerData.AddLVLPoints(-PrefabsSatellites.Link.PoolSatellitesData[id].GetLVLPointsCost());
                SatelliteStatus[id] = 1;
                selectedSatellite = Satellite;
                // Keys are "Satellite_Status_" plus the enum index, and "Satellite_Selected" holds
                // the chosen index.
                PlayerPrefs.SetInt("Satellite_Status_" + id, 1);
                PlayerPrefs.SetInt("Satellite_Selected", id);

                AudioManager.Link.playShopBuy();
            }          
        }

        public bool IsSatelliteBought(eType Satellite)
        {
            if (SatelliteStatus[(int)Satellite] == 1)
            {
                return true;
            }
            return false;
        }

        public void UpdatePlayerSatelliteAcive()
        {
            if (PlayerSatellite == null)
            {
                return;
            }

            // Hides the spawned satellite whenever the current choice is not bought, and shows it
            // otherwise.
            if (IsSatelliteBought(selectedSatellite) == false)
            {
                PlayerSatellite.gameObject.SetActive(false);
            }
            else
            {
                PlayerSatellite.gameObject.SetActive(true);
            }
        } 
    }
}
