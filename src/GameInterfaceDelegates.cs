using System;

/// <summary>
/// Static hooks that refresh the interface. Each starts with a do-nothing lambda, so calling it
/// with no subscribers does nothing instead of throwing.
/// </summary>
public static class GameInterfaceDelegates
{
    public static Action OnDNAUpdated = () => { return; };
    public static Action OnLVLUpdated = () => { return; };
    public static Action<ImproveParams.ImproveParamTypes> OnImproveParamsUpdate = (ImproveParams.ImproveParamTypes a) => { return; };

    #region Buffs
    /// <summary>
    /// (monster, buff id).
    /// </summary>
    public static Action<Monster, int> OnBuffActivated = (Monster a, int b) => { return; };
    public static Action<Monster, int> OnBuffDeactivated = (Monster a, int b) => { return; };
    /// <summary>
    /// (monster, buff id, time left, full duration), every frame while the buff is active.
    /// </summary>
    public static Action<Monster, int, float, float> OnBuffUpdateTime = (Monster a, int b, float c, float d) => { return; };
    #endregion
}
