/*
 * Keeps per-monster buff flags and countdown timers indexed by BuffsTypes, and raises interface
 * events when buffs start, tick and end. ActivateBuff sets a flag and a timer. Update counts the
 * timers down each frame and turns a buff off once its timer has run out. GetSpeedScaleFactor
 * turns the Deceleration flag into a speed multiplier. Enemies accept only the Deceleration and
 * TakeDamage buffs. The default duration and the slow factor come from remote settings, so Destroy
 * must be called to drop the subscription made in the constructor.
 */
using UnityEngine;

public class Buffs
{
    /// <summary>
    /// Static, but every constructor rewrites it with the enum count, so it equals the length of
    /// each instance's arrays.
    /// </summary>
    public static int MAX_COUNT_BUFFS;
    float BuffActiveDuration = GameConstants.defaultReloadBuffDuration;
    float BuffDecelerationFactor = 0.4f;

    /// <summary>
    /// BuffID holds whether each buff is on, and BuffActiveTimer holds its remaining seconds. Both
    /// are indexed by the buff's enum value.
    /// </summary>
    internal bool[] BuffID;
    internal float[] BuffActiveTimer;

    Monster _monster;

    public enum BuffsTypes
    {
        BonusDNA,
        MulDNA,
        IncDamage,
        IncSpeed,
        GodMode,
        Deceleration,
        TakeDamage
    }

    public Buffs(Monster monster)
    {
        MAX_COUNT_BUFFS = Helper.EnumUtil.GetCountEnumElements<BuffsTypes>();
        BuffID = new bool[MAX_COUNT_BUFFS];
        BuffActiveTimer = new float[MAX_COUNT_BUFFS];

        LoadRemoteSettings();
        // Each instance subscribes to remote updates until its monster calls Destroy.
        RemoteSettings.Updated += LoadRemoteSettings;

        _monster = monster;
    }

    public void Destroy()
    {
        RemoteSettings.Updated -= LoadRemoteSettings;
    }

    private void LoadRemoteSettings()
    {
        BuffActiveDuration = RemoteSettings.GetFloat("BuffRock_BuffDuration", GameConstants.defaultReloadBuffDuration);
        BuffDecelerationFactor = RemoteSettings.GetFloat("BuffDeceleration_Factor", 0.4f);
    }

    /// <summary>
    /// Выключает все активированные бафы
    /// </summary>
    public void DeActivateAllBuffs()
    {
        for (int i = 0; i < MAX_COUNT_BUFFS; i++)
        {
            if (BuffID[i])
            {
                DeActivateBuff(i);
            }
        }
    }

    /// <summary>
    /// Function of activation buff of player.
    /// </summary>
    /// <param name="buffType">Buff type.</param>
    /// <param name="activeDuration">Active duration.</param>       
    public void ActivateBuff(BuffsTypes buffType, float activeDuration = -1)
    {
        ActivateBuff((int)buffType, activeDuration);
    }

    /// <summary>
    /// Activates the buff.
    /// </summary>
    /// <param name="buffID">Buff I.</param>
    /// <param name="activeDuration">Active duration.</param>
    public void ActivateBuff(int buffID, float activeDuration = -1)
    {
        // Если монстр является ботом
        // И бафы не те что указаны в проверке
        if (_monster is Enemy
            && buffID != (int)BuffsTypes.Deceleration
            && buffID != (int)BuffsTypes.TakeDamage)
        {
            //ИГНОРИРУЕМ ЗАПРОС НА ВЫДАЧУ БАФОВ
            return;
        }

        // BonusDNA is instant: it sets no flag or timer and only raises the events below.
        // Activating a buff that is already active restarts its timer rather than adding to it. A
        // duration of -1 selects the remote default. A duration of 0 sets the flag, and the next
        // Update clears it.
        if (buffID != (int)BuffsTypes.BonusDNA)
        {
            BuffID[buffID] = true;
            if (activeDuration == -1)
            {
                BuffActiveTimer[buffID] = BuffActiveDuration;
            }
            else
            {
                BuffActiveTimer[buffID] = activeDuration;
            }
        }

        if (GameInterfaceDelegates.OnBuffActivated != null)
        {
            GameInterfaceDelegates.OnBuffActivated(this._monster, buffID);
        }

        if (_monster is Player
            && buffID != (int)BuffsTypes.Deceleration
            && buffID != (int)BuffsTypes.TakeDamage)
        {
            DelegatesManager.OnPlayerTakeBuffBonus.Invoke();
        }
    }

    /// <summary>
    /// Function of deactivation buff of player.
    /// </summary>
    /// <param name="buffType">Buff type.</param>
    public void DeActivateBuff(BuffsTypes buffType)
    {
        DeActivateBuff((int)buffType);
    }

    public void DeActivateBuff(int buffID)
    {
        // Raises the deactivation event even when the buff was not active.
        BuffID[buffID] = false;
        BuffActiveTimer[buffID] = 0;

        if (GameInterfaceDelegates.OnBuffDeactivated != null)
        {
            GameInterfaceDelegates.OnBuffDeactivated(this._monster, buffID);
        }
    }

    public bool IsBuffActive(BuffsTypes buffType)
    {
        if (BuffID[(int)buffType])
        {
            return true;
        }

        return false;
    }

    public bool IsBuffActive(int buffType)
    {
        return IsBuffActive((BuffsTypes)buffType);
    }

    public void Update()
    {
        for (int i = 0; i < MAX_COUNT_BUFFS; i++)
        {
            // A timer that reaches zero or below is not handled in the same frame. The buff is
            // switched off on the following Update.
            if (BuffActiveTimer[i] > 0)
            {
                BuffActiveTimer[i] -= Time.deltaTime;

                if (GameInterfaceDelegates.OnBuffUpdateTime != null)
                {
                    // Reports the configured default duration as the total, even when the buff was
                    // activated with a custom duration.
                    GameInterfaceDelegates.OnBuffUpdateTime(this._monster, i, this.BuffActiveTimer[i], this.BuffActiveDuration);
                }
            }
            else
            {
                if (BuffID[i])
                {
                    DeActivateBuff(i);
                }
            }
        }
    }

    public float GetSpeedScaleFactor()
    {
        float toReturn = 1;

        if (IsBuffActive(BuffsTypes.Deceleration))
        {
            // Example: with the default factor 0.4, a speed of 10 becomes 4. Without the buff, the
            // result is 1.
            toReturn *= this.BuffDecelerationFactor;
        }

        return toReturn;
    }
}
