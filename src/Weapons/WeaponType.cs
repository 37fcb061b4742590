namespace Weapons
{
    /// <summary>
    /// A weapon type and view, as the store drums and the bots' weapon tables name it.
    /// </summary>
    public class WeaponType : IDrumElement
    {
        public WeaponsManager.eType Type;
        public int ViewID;

        public WeaponType(WeaponsManager.eType type, int viewID)
        {
            Type = type;
            ViewID = viewID;
        }
    }
}
