/*
 * Freeze states. ShootingHandler skips its update for Freezed enemies.
 */
#region

using JetBrains.Annotations;
using UnityEngine;

#endregion

public class FreezeStatus
{
    public enum StatusType
    {
        UnFreezed,
        Freezed
    }
}
