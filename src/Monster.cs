/*
 * Serves as the base component for monsters: it holds health, freeze state, skin, upgrade counts,
 * abilities, buffs and weapon, and derives live stats from them. Damage enters through TakeDamage,
 * which drops calls on invulnerable, dead or dead-attacker cases before SetHealth clamps the value
 * and refreshes the status bar, after which death and damage delegates fire. BaseAwake must run
 * before Move does anything, since motion is skipped while MotionSystem is null or isLoaded is
 * false. BaseUpdate counts the freeze timer down and ticks abilities each frame, and contact
 * damage is rate-limited in OnCollStay and resolved by MonstersFighting.
 */
using UnityEngine;
using Satellites;

public class Monster : WorldObjectSpawner, IDamageReason, IBehaviourObject, IStandartPhysics
{
    public enum eMonsterStatus
    {
        Alive,
        PreDeath,
        Death
    }

    #region Variables
   
    public const int MAX_MONSTER_SKIN_ELEMENT = 9;


    internal int Level;

    //Пишем изменения мешей тела через класс с описанием конкретного экземпляра
    internal MonsterSkin Skin;

    internal ImproveParams ImproveParam;

	internal Abilities Abilities;

    internal Weapons.Weapon Weapon;

    internal Buffs  Buffs;
    /// <summary>
    /// Death blocks any further damage in TakeDamage, and only Alive lets IsCanMove return true.
    /// </summary>
    internal eMonsterStatus MonsterStatus;
    internal FreezeStatus.StatusType MonsterFreeze;

    internal IStatusBar3D StatusBar;

    public float Health = 100f;

    internal float MaxHealth = 100f;

    internal float FreezeTime;

    internal Animator animator;

    internal MonsterAnimationController animationController;

    internal Transform bodyTransform;

    internal Rigidbody rigidBody;

    internal Collider Collider;

    internal StandartPhysics.Motion MotionSystem;

    /// <summary>
    /// Move returns immediately while this is false.
    /// </summary>
    public bool isLoaded = false;

    #endregion

    #region Main Functions
    public void BaseAwake()
    {
        MotionSystem = new StandartPhysics.Motion();
    }

    //Функция задания полоски под монстром:
    //вводим ссылку на соответствующий префаб и задаём ему соответствующие координаты
    internal void CreateStatusBarUnderMonster()
    {
        // Without the prefab manager no bar is created and StatusBar keeps whatever value it had.
        if(PrefabsManager.Link == null)
        {
            return;
        }

        GameObject statusBar = Instantiate(PrefabsManager.Link.StatusBar, PrefabsManager.Link.StatusBar.transform.localPosition, PrefabsManager.Link.StatusBar.transform.localRotation, gameObject.transform);
        statusBar.transform.localPosition = PrefabsManager.Link.StatusBar.transform.localPosition;
        // Moves the bar to the first position among the monster's children.
        statusBar.transform.SetAsFirstSibling();

        StatusBar = statusBar.GetComponent<MonsterStatusBar>();
    }


    //Функция непосредственного перемещения
    public void Move(Vector3 direction)
    {
        if(!isLoaded)
        {
            return;
        }

        if(MotionSystem == null)
        {
            return;
        }

        // The motion system receives both the unmodified basic speed and the buffed actual speed.
        MotionSystem.Move(new StandartPhysics.MoveParams(this, direction, RemoteSettingsMonster.Link.GetBasicSpeed(), GetActualSpeed(), animationController));
    }

    //Перемещение с учётом бонусов
    public virtual float GetActualSpeed()
    {
        // The buff factor multiplies a speed that GetSpeedFromImprove has already scaled for buffs
        // and abilities.
        return Buffs.GetSpeedScaleFactor() * GetSpeedFromImprove();
    }

    //Возвращяет значение здоровья
    public float GetHealth()
    {
        return Health;
    }

    public void SetMaxHealth(float maxHealth)
    {
        MaxHealth = maxHealth;
    }

    public float GetMaxHealth()
    {
        return MaxHealth;
    }
    
    //Вызывается при получении урона
    public void TakeDamage(float damage, Monster attacker=null, IDamageReason damageReason=null)
    {

        // Invulnerability is checked first, so a god-mode monster ignores damage even from a dead
        // attacker, and no damage delegate fires.
        if ((Buffs != null && Buffs.IsBuffActive(Buffs.BuffsTypes.GodMode)) ||
            (Abilities != null && Abilities.IsNowUsedAbility(Abilities.eType.Invulnerability)))
        {
            return;
        }

        if(MonsterStatus == eMonsterStatus.Death)
        {
            return;
        }

        if(attacker != null && attacker.MonsterStatus == eMonsterStatus.Death)
        {
            return;
        }

        // Health is set before the death check, so a hit that reaches zero triggers the death
        // delegates within the same call.
        SetHealth(GetHealth() - damage);

        // Death delegates fire only while the game status is Game; the damage delegate below fires
        // on every call that passes the early returns, with damage truncated to an int.
        if (GetHealth() <= 0 && GameManager.Link.GetGameStatus() == GameManager.eGameStatus.Game &&
            MonsterStatus != eMonsterStatus.Death)
        {
            if (attacker != null)
            {
                DelegatesManager.OnMonsterDeath(this, attacker);

                if(DelegatesManager.OnMonsterKillMonster != null)
                {
                    DelegatesManager.OnMonsterKillMonster(attacker, this);
                }
            }
            else
            {
                DelegatesManager.OnMonsterDeath(this, damageReason);
            }
        }

        DelegatesManager.OnMonsterTakeDamage(this, attacker, (int)damage);
    }

    //Задаёт значение здоровья и проверяет не превысило ли хп допустимые значения
    public void SetHealth(float newHealth)
    {
        // Healing is ignored once health is at or above max: with health 100, max 100 and new 120,
        // nothing changes.
        if(newHealth > GetHealth() && GetHealth() >= GetMaxHealth())
        {
            return;
        }

        // A monster already at or below zero ignores further non-positive values, so the bar is
        // not updated again after death.
        if ((GetHealth() <= 0) && (newHealth <= 0))
        {
            return;
        }

        // Clamps to max: with max 100, a new value of 130 stores 100.
        if (newHealth < GetMaxHealth())
        {
            Health = newHealth;
        }
        else
        {
            Health = GetMaxHealth();
        }

        //Обновление полоски хп
        StatusBar.UpdateHealth(Health, MaxHealth);

        //Прячем полоску при смерти
        if (Health <= 0)
        {
            StatusBar.Hide();
        }
        else
        {
            StatusBar.Show();
        }

    }

    public void AddHealth(float addHealth)
    {
        // Health is raised before SetHealth, so SetHealth sees equal old and new values and only
        // clamps: health 90, max 100, add 30 gives 120, then 100.
        Health += addHealth;
        SetHealth(Health);
    }

    /// <summary>
    /// The default float.MaxValue duration means the timer in BaseUpdate never realistically
    /// expires, so only an explicit UnFreeze ends it.
    /// </summary>
    public void Freeze(float freezeTime = float.MaxValue)
    {
        animationController.ResetAnimation();

        FreezeTime = freezeTime;

        MonsterFreeze = FreezeStatus.StatusType.Freezed;
    }

    public void UnFreeze()
    {
        animationController.ResetAnimation();
        FreezeTime = 0;

        // Restores constraints to rotation-only, clearing any position lock.
        rigidBody.constraints = RigidbodyConstraints.FreezeRotation;

        MonsterFreeze = FreezeStatus.StatusType.UnFreezed;

        if (DelegatesManager.OnMonsterUnFreezed != null)
        {
            DelegatesManager.OnMonsterUnFreezed(this);
        }
    }

    //Проверяем необходимые условия для монстра
    public void BaseUpdate()
    {
        //Когда монстр в заморозке
        if (MonsterFreeze == FreezeStatus.StatusType.Freezed)
        {
            // Unfreezes as soon as less than 0.2 s remains, so the last fraction of the freeze is
            // dropped.
            if (FreezeTime < 0.2f)
            {
                UnFreeze();
            }
            else
            {
                FreezeTime -= Time.deltaTime;
            }
        }

        //Перезарядка активных способностей.
        if (Abilities != null)
        {
            Abilities.Update();
        }
    }

    #endregion

    #region Player Init


    /// <summary>
    /// Rounded to a whole number but returned as a float.
    /// </summary>
    public float GetMaxHealthFromImprove()
    {
        return Mathf.RoundToInt(RemoteSettingsMonster.Link.GetBasicMaxHealth() + ImproveParam.GetImproveValue(ImproveParams.ImproveParamTypes.MaxHealth));
    }

    public float GetDamageFromImprove()
    {
        float damage = RemoteSettingsMonster.Link.GetBasicDamage() + ImproveParam.GetImproveValue(ImproveParams.ImproveParamTypes.Damage);

        // The IncDamage buff and the Strengthening ability both apply the strengthening
        // coefficient and stack: base 10 with a coefficient of 1.5 and both active gives 22.5.
        if (Buffs != null && Buffs.IsBuffActive(Buffs.BuffsTypes.IncDamage))
        {
            damage *= Abilities.StrengtheningCoef;
        }

        if (Abilities != null && Abilities.IsNowUsedAbility(Abilities.eType.Strengthening))
        {
            damage *= Abilities.StrengtheningCoef;
        }

        return damage;
    }

    public float GetSpeedFromImprove()
    {
        float speed = RemoteSettingsMonster.Link.GetBasicSpeed() + ImproveParam.GetImproveValue(ImproveParams.ImproveParamTypes.Speed); 

        if(Buffs != null && Buffs.IsBuffActive(Buffs.BuffsTypes.IncSpeed))
        {
            speed *= Abilities.AccelerationCoef;
        }

        if (Abilities != null && Abilities.IsNowUsedAbility(Abilities.eType.Acceleration))
        {
            speed *= Abilities.AccelerationCoef;
        }

        return speed;
    }

    public float GetSpeedIncreaceCoef()
    {
        // Ratio of current speed to basic speed, for example 6 / 5 = 1.2.
        return GetSpeedFromImprove() / RemoteSettingsMonster.Link.GetBasicSpeed();
    }



    /// <summary>
    /// Seconds left before this monster can deal contact damage again.
    /// </summary>
    private float DamageTimerDelay;

    private float _delaySoundDamage = 0;

    public void OnCollStay(GameObject coll)
    {
        // The sound timer runs down on every call, whether or not damage is dealt.
        if (_delaySoundDamage > 0)
        {
            _delaySoundDamage -= Time.deltaTime;
        }


        if (DamageTimerDelay > 0)
        {
            DamageTimerDelay -= Time.deltaTime;
        }
        else
        {
            // Only Enemy-tagged objects deal contact damage, and the cast relies on every
            // Enemy-tagged object being an Enemy.
            if (this.gameObject.tag == "Enemy")
            {
                Enemy thisMonster = (Enemy)this;

                //Если монстр, навалившийся, - игрок, наносим ему урон.
                if (coll.gameObject.tag == "Player")
                {
                    MonstersFighting.PlayerWithEnemy(thisMonster.linkToPlayer, thisMonster);

                    // A 0.8 s cooldown between contact hits while the colliders stay touching.
                    DamageTimerDelay = 0.8f;

                    if(_delaySoundDamage <= 0)
                    {
                        // Restarts the sound delay with the length of the audio manager's current
                        // clip, and only once the previous delay has run out.
                        _delaySoundDamage = AudioManager.Link.sourceSound.clip.length;
                    }
                    
                }

                if (coll.gameObject.tag == "Enemy")
                {

                    Enemy thatMonster = coll.GetComponent<Enemy>();

                    // An Enemy-tagged object without an Enemy component deals no damage, but the
                    // cooldown is still reset.
                    if (thatMonster != null)
                    {
                        MonstersFighting.EnemyWithEnemy(thisMonster, thatMonster);
                    }

                    DamageTimerDelay = 0.8f;
                }
            }
        }
    }

    public string GetDamageReason()
    {
        return "Enemies have got you";
    }

    public string GetDamagerName()
    {
        return "Enemy";
    }

    public void HideSkin()
    {
        Skin.Body.sharedMesh = null;
        Skin.ForeLimbs.sharedMesh = null;
        Skin.HindLimbs.sharedMesh = null;
    }

    #endregion

    #region Interface Implementation
    public Vector3 GetPosition()
    {
        return bodyTransform.localPosition;
    }

    public GameObject GetGameObject()
    {
        return gameObject;
    }

    public Rigidbody GetRigidbody()
    {
        return rigidBody;
    }

    public IAnimationController GetAnimationController()
    {
        return animationController;
    }

    public Transform GetTransform()
    {
        return bodyTransform;
    }

    public bool IsCanMove()
    {
        // Freezing overrides status, so a frozen living monster cannot move.
        if(MonsterFreeze == FreezeStatus.StatusType.Freezed)
        {
            return false;
        }

        if(MonsterStatus == eMonsterStatus.Alive)
        {
            return true;
        }

        return false;
    }

    public StandartPhysics.Motion GetMotionSystem()
    {
        return MotionSystem;
    }

    /// <summary>
    /// Two Monster components are equal when they sit on the same GameObject.
    /// </summary>
    public override bool Equals(object obj)
    {
        Monster monster2 = obj as Monster;

        if(monster2 == null)
            return false;

        // Uses Unity's overloaded null comparison, so a monster whose GameObject is gone equals
        // nothing.
        if (this.gameObject == null)
            return false;

        if (object.ReferenceEquals(this.gameObject, monster2.gameObject))
            return true;

        return false;
    }

    public Satellites.Handler CreateSatellite()
    {
        GameObject Container = GameObject.FindGameObjectWithTag("SatellitesContainer");
        if(Container == null)
        {
            return null;
        }

        Transform satelliteContainer = Container.transform;

        // Spawned off to the side at x = -100 and then placed by SpawnUnderMonster.
        GameObject satellite = GameObject.Instantiate(PrefabsSatellites.Link.prefabSatellite, new Vector3(-100,0,0), Quaternion.identity);
        satellite.transform.SetParent(satelliteContainer);

        var satelliteScript = satellite.GetComponent<Satellites.Handler>();

        // The owner is assigned before SpawnUnderMonster is called.
        satelliteScript.OwnerMonster = this;

        satelliteScript.SpawnUnderMonster();

        return satelliteScript;
    }
    #endregion
}
