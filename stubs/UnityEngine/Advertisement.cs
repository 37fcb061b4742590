// A plain stand-in for the engine's ad service (not the service): it shows nothing and grants nothing, it only records what it was asked.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        /// <summary>How many ads were asked for.</summary>
        public static int ShowCount;

        public static void Show() => ShowCount++;

        internal static void Clear() => ShowCount = 0;
    }
}
