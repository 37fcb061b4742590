/*
 * Holds the display names, bundle identifiers, version number and version code of a free and a
 * premium edition. The static Version picks the edition and starts as F2P, the enum's first
 * member.
 */
using System;
using UnityEngine;

public class VersionControl
{
    public static string F2PName = "Don't be slow!";
    public static string PremiumName = "Don't be slow! Premium";

    public static string F2PBundleID = "com.seltedor.donot.be.slow";
    public static string PremiumBundleID = "com.seltedor.donot.be.slow.premium";

    public static string VersionNumber = "1.0";
    public static int VersionCode = 1;

    public enum eVersion
    {
        F2P,
        Premium
    }


    public static eVersion Version;
}
