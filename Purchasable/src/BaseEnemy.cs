/*
 * Drives one path-following enemy that Reset sets up and Despawn deactivates. Reset loads stats
 * from the enemy database, registers the enemy with GameControl and starts CallbackManager
 * callbacks; OnCallback routes their method IDs to EffectCheck, TrapCheck, OnUpdate and
 * GetToFinalPosition. OnUpdate advances TimeDelta, the 0-to-1 progress along the path picked by
 * PathIndex, and handles arrival at the base. Hit sends damage into the health and shield pools
 * according to Status and the body part struck, then calls empty virtual Hit/Die hooks for
 * subclasses. Die, OnFinished and Despawn pay rewards, unregister the enemy, free the HP bar and
 * callbacks, and release attached arrows and ballistas.
 */
using System;
using CallbackManagement;
using Clouds;
using JetBrains.Annotations;
using RalroRo;
using RalroRo.Extensions;
using UnityEngine;
using Range = Clouds.Range;
using Random = UnityEngine.Random;
using Purchasable;

public class BaseEnemy : BaseBehaviour, ICallbackReceiver, IDespawn, IHit
{
    /// <summary>
    /// OnUpdate scales path progress by this factor. For example, speed 5 at a 0.02 s frame adds
    /// 0.02 * 0.01 * 5 = 0.001 to TimeDelta.
    /// </summary>
    public const float SpeedModifier   = 0.01f;
    public const float FrozenStart     = 1f;
    public const float FrozenEnd       = -1f;
    public const int   EnemyLayer      = 8;
    /// <summary>
    /// Die applies this layer recursively to the whole GameObject hierarchy when setLayer is true.
    /// </summary>
    public const int   DeadEnemyLayer  = 0;
    /// <summary>
    /// These four IDs are passed to CallbackManager when callbacks are registered, and OnCallback
    /// switches on them. A new ID must be added in both places.
    /// </summary>
    public const int   MID_EFFECT_CHECK          = 0;
    public const int   MID_TRAP_CHECK            = 1;
    public const int   MID_GET_TO_FINAL_POSITION = 2;
    public const int   MID_ON_UPDATE             = 3;

    /// <summary>
    /// Status flags gathered by EffectCheck from overlapping effect colliders. They are kept apart
    /// from the public Status property, which this class sets only in Reset.
    /// </summary>
    protected BaseEnemy.StatusEffect previousStatus;
    protected BaseEnemy.StatusEffect currentStatus;
    /// <summary>
    /// Both arrays hold five slots to match EffectCheckBuffer, so an overlap count can never index
    /// past them.
    /// </summary>
    private IEffect[] PreviousEffects = new IEffect[5];
    private IEffect[] CurrentEffects = new IEffect[5];

    private int previousCount;
    private int currentCount;

    /// <summary>
    /// Rotation and position snapshot taken when the enemy reaches the base. It is the starting
    /// point for the GetToFinalPosition easing.
    /// </summary>
    private Quaternion currentRotation;
    private Vector3   currentPosition;

    /// <summary>
    /// Play-balancer multiplier applied to every value written through speed. Reset loads it before
    /// movement starts, because while it is still 0 every assigned speed becomes 0.
    /// </summary>
    private float pbMovementSpeedModifier;
    private bool  isFrozenMaterial;

    public   Renderer GoblinRenderer;
    public   Renderer PhalanxRenderer;
    public   GoblinShield HeadShield;
    public   GoblinShield ChestShield;
    public   GoblinShield Shield;

    protected int  m_health;
    protected int  m_shieldHealth;
    protected int  m_headShieldHealth;
    protected int  m_chestShieldHealth;

    public Decomposition DecompositionScript;

    public  Transform HPTransform;
    private HPBarGUI  hpGUI;

    public TowerDestroyTypeEnum TowerDestroyType;

    protected EnemyNode MiniMapIcon;

    protected float moveSpeed;
    protected float m_speed;

    protected float timeDelta;

    /// <summary>
    /// -1 marks a path index that was never set. The PathIndex getter then falls back to 2.
    /// </summary>
    protected int m_pathIndex = -1;

    protected string CurrentActionName;

    private Coroutine CurrentCoroutine;

    public EnemyData Properties;

    /// <summary>
    /// True when Reset was called with activate false. In that case no update callback is
    /// registered, and Die and OnFinished skip rewards and counters.
    /// </summary>
    protected bool testMode;

    public bool MarkAsDead;

    //the id of the kill type for daily missions
    private ID4 killType;

    /// <summary>
    /// Objects stuck in this enemy, such as arrows and ballistas. They are despawned when the enemy
    /// is destroyed or disabled. The list is created on first use.
    /// </summary>
    [CanBeNull] private System.Collections.Generic.List<IDespawn> spawnedObjects;
    protected           bool                                      hitByBallista;

    /// <summary>
    /// Handles returned by CallbackManager. Die, OnFinished and FreeTokens cancel them to stop the
    /// matching callbacks.
    /// </summary>
    public JobCancellationToken EffectCheckToken;
    public JobCancellationToken TrapCheckToken;
    public JobCancellationToken GetToFinalPositionToken;
    public JobCancellationToken OnUpdateToken;

    /// <summary>
    /// Runs each update while the effect callback is active. It rotates the current effect set into
    /// the previous one, collects layer-15 colliders around EffectCollider, starts each IEffect
    /// found and triggers any ITraps found. It then stops every previous effect whose ID matches no
    /// current one.
    /// </summary>
    [CBMethod]
    private void EffectCheck()
    {
        this.previousCount  =  this.currentCount;
        this.CurrentEffects.CopyTo(this.PreviousEffects, 0);
        this.previousStatus =  this.currentStatus;
        this.currentStatus  =  BaseEnemy.StatusEffect.Normal;

        // The mask 1 << 15 selects layer 15 only. The static shared buffer caps the count at five,
        // and the next overlap query by any enemy overwrites it, so results are used right away.
        this.currentCount = Physics.OverlapSphereNonAlloc(this.EffectCollider.bounds.center, this.EffectCollider.radius, EffectCheckBuffer, 1 << 15);

        for ( int i = 0; i < this.currentCount; i++ )
        {
            IEffect effect = EffectCheckBuffer[i].GetComponent<IEffect>();
            if ( effect != null )
            {
                effect.StartEffect(this);
                // Flags combine, so an enemy inside both an electric and a frozen effect gets
                // Electric | Frozen.
                this.currentStatus |= effect.EffectType;
                this.CurrentEffects[i] =  effect;
            }

            ITraps trap = EffectCheckBuffer[i].GetComponent<ITraps>();
            if (trap != null)
            {
                trap.OnTrapped(this);
            }
        }

        for ( int i = 0; i < this.previousCount; i++ )
        {
            bool isStillInEffect = false;

            for ( int c = 0; c < this.currentCount; c++ )
            {
                // Effects are matched by ID, not by reference, so a different instance with the
                // same ID counts as still in effect.
                isStillInEffect |= ( this.PreviousEffects[i].ID == this.CurrentEffects[c].ID );
            }

            if ( !isStillInEffect )
            {
                this.PreviousEffects[i].StopEffect(this);
            }
        }

        //cut this effect and start the new to give a delay
        if ( this.previousStatus.HasFlag(StatusEffect.Electric) && !this.currentStatus.HasFlag(StatusEffect.Electric) )
        {
            this.OnElectricEffectEnd();
           
            if ( this.currentCount > 0 )
            {
                this.CurrentEffects[0].ForceEnableEffect(this);
            }
        }
        else if ( this.previousStatus.HasFlag(StatusEffect.Frozen) && !this.currentStatus.HasFlag(StatusEffect.Frozen) )
        {
            this.OnFrozenEffectEnd();
            
            if ( this.currentCount > 0 )
            {
                this.CurrentEffects[0].ForceEnableEffect(this);
            }
        }
    }

    /// <summary>
    /// Registered in StartEffectCheck with a 0.1 interval argument. It queries layer 25 only (1
    /// &lt;&lt; 25) and reuses the shared EffectCheckBuffer.
    /// </summary>
    [CBMethod]
    private void TrapCheck()
    {
        int count = Physics.OverlapSphereNonAlloc(this.EffectCollider.bounds.center, this.EffectCollider.radius, EffectCheckBuffer, 1 << 25);
        for ( int i = 0; i < count; i++ )
        {
            ITraps trap = EffectCheckBuffer[i].GetComponent<ITraps>();
            if (trap != null)
            {
                trap.OnTrapped(this);
            }
        }
    }

    /// <summary>
    /// Always reports a kill. Die pays the reward and unregisters the enemy, and Despawn then
    /// deactivates it.
    /// </summary>
    public virtual bool KillByLightning()
    {
        this.Die(true);
        this.Despawn(false);
        return true;
    }

    public static Collider[] EffectCheckBuffer = new Collider[5];

    public StatusEffect Status { get; protected set; }

    public ActionEnum CurrentAction { get; protected set; }

    /// <summary>
    /// The flag makes repeated calls cheap: the frozen materials are assigned only on the first
    /// call. PhalanxRenderer is optional.
    /// </summary>
    public void EnsureFrozenMaterial()
    {
        if ( !this.isFrozenMaterial )
        {
            this.isFrozenMaterial = true;
            this.GoblinRenderer.material = Enemies.Instance.FrozenMaterial;
            if ( this.PhalanxRenderer != null )
            {
                this.PhalanxRenderer.material = Enemies.Instance.FrozenPhalanxMaterial;
            }
        }
    }

    /// <summary>
    /// Each body collider is optional and is checked for null separately.
    /// </summary>
    public void EnableAllColliders()
    {
        if ( this.HeadCollider != null )
        {
            HeadCollider.enabled = true;
        }

        if ( this.ChestCollider != null  )
        {
            ChestCollider.enabled = true;
        }

        if ( this.LegRightCollider != null  )
        {
            LegRightCollider.enabled = true;
        }

        if ( this.LegLeftCollider != null  )
        {
            LegLeftCollider.enabled = true;
        }
    }

    /// <summary>
    /// Returns null for any hit type other than the four body parts, including shield and Effect
    /// hits.
    /// </summary>
    public SphereCollider GetCollider(HitTypeEnum type)
    {
        switch ( type )
        {
            case HitTypeEnum.Head:
                return this.HeadCollider;
            case HitTypeEnum.Chest:
                return this.ChestCollider;
            case HitTypeEnum.LegLeft:
                return this.LegLeftCollider;
            case HitTypeEnum.LegRight:
                return this.LegRightCollider;
            default:
                return null;
        }
    }
    public SphereCollider HeadCollider;
    public SphereCollider ChestCollider;
    public SphereCollider LegRightCollider;
    public SphereCollider LegLeftCollider;
    public SphereCollider EffectCollider;

    /// <summary>
    /// Callers must pass Head, Chest, LegLeft or LegRight, because any other type makes GetCollider
    /// return null and this dereferences it.
    /// </summary>
    public float ColliderRadius(HitTypeEnum type)
    {
        return this.GetCollider(type).radius;
    }

    /// <summary>
    /// World-space offset from the enemy's pivot to the centre of the chosen collider. It has the
    /// same precondition on the hit type as ColliderRadius.
    /// </summary>
    public Vector3 ColliderModifier(HitTypeEnum type)
    {
        return this.GetCollider(type).bounds.center - this.cachedTransform.position;
    }

    /// <summary>
    /// Writing through the property refreshes the HP bar. CopyPropertiesFromScriptableObject writes
    /// m_health directly and so skips that refresh.
    /// </summary>
    public int Health
    {
        get
        {
            return this.m_health;
        }
        set
        {
            this.m_health = value;
            this.UpdateUI();
        }
    }

    public int ShieldHealth
    {
        get
        {
            return this.m_shieldHealth;
        }
        set
        {
            this.m_shieldHealth = value;
            this.UpdateShieldUI();
        }
    }

    /// <summary>
    /// Hook called on every ShieldHealth write. Subclasses override it to show shield damage.
    /// </summary>
    protected virtual void UpdateShieldUI()
    {
    }

    /// <summary>
    /// Unlike Health and ShieldHealth, the head and chest shield setters trigger no UI update.
    /// </summary>
    public int HeadShieldHealth
    {
        get
        {
            return this.m_headShieldHealth;
        }
        set
        {
            this.m_headShieldHealth = value;
        }
    }

    public int ChestShieldHealth
    {
        get
        {
            return this.m_chestShieldHealth;
        }
        set
        {
            this.m_chestShieldHealth = value;
        }
    }

    /// <summary>
    /// When a subclass returns true, Reset spawns the HP bar immediately instead of on first access
    /// through HPGUI.
    /// </summary>
    protected virtual bool InitHPBarAtStart
    {
        get { return false; }
    }

    private void InitHPBar()
    {
        hpGUI = HPBarGUI.Spawn(HPTransform, this.Properties.HP);
    }

    /// <summary>
    /// Lazily spawns the bar on first access, using Properties.HP as its maximum, so Properties
    /// must already be loaded.
    /// </summary>
    protected HPBarGUI HPGUI
    {
        get
        {
            if ( this.hpGUI == null ) this.InitHPBar();
            return hpGUI;
        }
    }

    /// <summary>
    /// Clearing the field after despawning means a later HPGUI access spawns a fresh bar instead of
    /// reusing the returned one.
    /// </summary>
    public void FreeHPGUI()
    {
        if (this.hpGUI != null)
        {
            HPBarGUI.Despawn(this.hpGUI);
            this.hpGUI = null;
        }
    }

    /// <summary>
    /// The bar is updated only while health is positive, so a killing blow neither updates the bar
    /// nor spawns a new one for a dying enemy.
    /// </summary>
    public virtual void UpdateUI()
    {
        if ( m_health > 0 )
        {
            this.HPGUI.CurrentHP = this.m_health;
        }
    }

    public virtual BaseAnimation BaseAnimationController { get { return null; } }

    /// <summary>
    /// Negated only when Status equals exactly Fire. Fire combined with another flag keeps the
    /// positive value. For example, FlySpeed 3 becomes -3 under Fire.
    /// </summary>
    public float StatusBasedFlySpeed
    {
        get { return this.Properties.FlySpeed * (this.Status == StatusEffect.Fire ? -1 : 1); }
    }

    public float StatusBasedRunSpeed
    {
        get { return this.Properties.RunSpeed * (this.Status == StatusEffect.Fire ? -1 : 1); }
    }

    public bool IsAlive { get; protected set; }

    public virtual bool IsKillableByNonTowerAbility
    {
        get { return true; }
    }

    /// <summary>
    /// Each write asks GameControl to recalculate the worst path.
    /// </summary>
    public float MoveSpeed
    {
        get
        {
            return this.moveSpeed;
        }
        protected set
        {
            this.moveSpeed      = value;
            BaseSingleton<GameControl>.Instance.CalculateWorstPath();
        }
    }

    /// <summary>
    /// Stores the balanced speed used for movement, but forwards only the raw value to MoveSpeed,
    /// and only when its magnitude exceeds 0.5. For example, value 4 with modifier 1.2 gives
    /// m_speed 4.8 and MoveSpeed 4. StopMovement's 0 leaves MoveSpeed unchanged and triggers no
    /// path recalculation.
    /// </summary>
    protected float speed
    {
        get { return this.m_speed; }
        set
        {
                this.m_speed = value * this.pbMovementSpeedModifier;
            if ( Math.Abs(value) > 0.5f )
            {
                this.MoveSpeed = value;
            }
        }
    }

    /// <summary>
    /// Path progress from 0 at the start to 1 at the base. Each write also moves the minimap icon.
    /// </summary>
    public float TimeDelta
    {
        get { return this.timeDelta; }
        set
        {
            this.timeDelta = value;
            if ( this.MiniMapIcon != null ) this.MiniMapIcon.UpdateProgress(this.timeDelta);
        }
    }

    public int EnemyId { get; private set; }

    public int PathIndex
    {
        get
        {
            if ( this.m_pathIndex == -1 )
            {
                this.m_pathIndex = 2;
            }

            return this.m_pathIndex;
        }
    }

    /// <summary>
    /// The order matters. Properties must be loaded before the HP bar and minimap icon read HP and
    /// Color. The play-balancer modifier must be set before StartMoveOnReset assigns a speed. The
    /// enemy must be registered with GameControl before its callbacks start.
    /// </summary>
    public virtual void Reset(int pathIndex, int enemyID, bool activate = true)
    {
        this.EnemyId = enemyID;
        this.m_pathIndex    = pathIndex;
        this.testMode       = !activate;

        this.Properties = CopyPropertiesFromScriptableObject(enemyID);

        InitializePlayBalancerValues();

        if ( this.InitHPBarAtStart ) this.InitHPBar();

        this.IsAlive         = true;
        this.TimeDelta      = 0;
        this.Status         = StatusEffect.Normal;
        this.MiniMapIcon    = MiniMapGUI.GetEnemyIcon(pathIndex, this.Properties.Color);

        BaseSingleton<GameControl>.Instance.AddEnemy(this);

        this.StartEffectCheck();
        this.StartMoveOnReset();
    }

    /// <summary>
    /// Both checks read EffectCollider, so an enemy without one gets neither callback.
    /// </summary>
    protected void StartEffectCheck()
    {
        if ( this.EffectCollider != null )
        {
            EffectCheckToken = CallbackManager.OnUpdate(this, MID_EFFECT_CHECK);
            TrapCheckToken = CallbackManager.RepeatCallback(this, MID_TRAP_CHECK, .1f);
        }
    }

    private void InitializePlayBalancerValues()
    {
        this.pbMovementSpeedModifier = PlayBalancer.EnemySpeedModifier;
    }

    /// <summary>
    /// In test mode no OnUpdate callback is registered, so the enemy stays where it was placed.
    /// </summary>
    public virtual void StartMoveOnReset()
    {
        if ( !testMode )
        {
            this.OnUpdateToken = CallbackManager.OnUpdate(this, MID_ON_UPDATE, false, false);
            this.StartMove();
        }
    }

    /// <summary>
    /// Returns the database entry for enemyId and seeds the four health pools and the kill type
    /// from it. A negative id returns null and leaves those fields untouched.
    /// </summary>
    public EnemyData CopyPropertiesFromScriptableObject(int enemyId)
    {
        if (enemyId < 0)
        {
            return null;
        }

        var data = Loader<EnemyDatabase>.Instance.Enemies[enemyId];

        this.m_health             = data.HP;
        this.m_headShieldHealth   = data.HeadShieldHP;
        this.m_chestShieldHealth  = data.ChestShieldHP;
        this.m_shieldHealth       = data.ShieldHP;
        this.killType             = data.KillType;
        return data;
    }

    /// <summary>
    /// Runs the main Reset with activate true, so movement starts, then places the enemy at the
    /// given progress along its path.
    /// </summary>
    public virtual void Reset(int pathIndex, int enemyID, float timeDelta)
    {
        this.testMode = true;
        this.Reset(pathIndex, enemyID, true);
        this.SetPosition(timeDelta);
    }

    public virtual void Idle()
    {
    }

    public virtual void StartMoveAnim(bool crossFade = true, bool queued = true)
    {
    }

    /// <summary>
    /// Subclasses that override this either call the base or start their own animation and speed.
    /// </summary>
    public virtual void StartMove()
    {
        this.StartMoveAnim();
        this.ResetMovement();
    }

    public void StopMovement()
    {
        this.speed = 0;
    }

    public virtual void Bleed(Vector3 position)
    {
        BloodPool.Spawn(position);
    }

    /// <summary>
    /// A Normal enemy walks while it has shield health, runs above half health and otherwise moves
    /// at injured speed. For example, with HP 100 and 50 left, the ratio 0.5 is not above 0.5, so
    /// injured speed is used. The switch compares the exact value, so combined flags and any other
    /// status leave speed unchanged.
    /// </summary>
    public virtual void ResetMovement()
    {
        switch ( this.Status )
        {
            case StatusEffect.Normal:
                if ( this.ShieldHealth > 0 )
                {
                    this.speed = this.Properties.WalkSpeed;
                }
                else if ( (this.m_health / (float)this.Properties.HP) > 0.5f )
                {
                    this.speed = this.Properties.RunSpeed;
                }
                else
                {
                    this.speed = this.Properties.InjuredSpeed;
                }

                break;
            case StatusEffect.Electric:
                this.speed = this.Properties.ElectricSpeed;
                break;
        }
    }

    /// <summary>
    /// The arrow is registered for release with the enemy before the hit is evaluated, even if the
    /// hit is then rejected.
    /// </summary>
    public bool Hit(HitTypeEnum hitType, Arrow arrow, int damage)
    {
        this.AddSpawnedObject(arrow);
        return this.Hit(hitType, arrow.Type, damage);
    }

    /// <summary>
    /// Rejects hits on dead enemies and invalid arrow types. Hits during Jumping or PrepareToLand
    /// go only to DieWhileJumping. Otherwise the damage path depends on Status: Fire, then Frozen,
    /// then the per-location handling.
    /// </summary>
    public virtual bool Hit(HitTypeEnum hitType, int arrowType, int damage)
    {
        if (!this.IsAlive || !this.ValidArrowType(arrowType))
        {
            return false;
        }

        // Multiplies the per-location damage from Properties. For example, HeadDMG 50 with the
        // default modifier 1 deals 50.
        int dmgModifier = this.DamageModificator(arrowType);
        bool willWoundToDeath = true;
        if ( this.CurrentAction == ActionEnum.Jumping ||
             this.CurrentAction == ActionEnum.PrepareToLand )
        {
            willWoundToDeath = this.DieWhileJumping();
            return willWoundToDeath;
        }

        // Under Fire, only Effect hits deal damage. Any other hit calls OnFireDeath and returns
        // false.
        if ( this.Status == StatusEffect.Fire )
        {
            bool isDead = false;

            switch ( hitType ) {
                case HitTypeEnum.Effect :
                    isDead = this.Damage(damage);
                    break;
                default:
                    this.OnFireDeath();
                    break;
            }

            return isDead;
        }

        bool dead;

        // A frozen enemy takes every hit on its health pool, and shield hits use ChestDMG instead
        // of reducing a shield. A killing hit forces an explosion 0.1 units along x with radius
        // 100, and the return value is the death result.
        if ( this.Status == StatusEffect.Frozen )
        {
            dead = false;
            willWoundToDeath = false;
            
            switch (hitType)
            {
                case HitTypeEnum.Head:
                    dead = this.Damage(this.Properties.HeadDMG * dmgModifier);
                    break;
                case HitTypeEnum.Chest:
                    dead = this.Damage(this.Properties.ChestDMG * dmgModifier);
                    break;
                case HitTypeEnum.LegLeft:
                case HitTypeEnum.LegRight:
                    dead = this.Damage(this.Properties.LegDMG * dmgModifier);
                    break;
                case HitTypeEnum.Shield:
                case HitTypeEnum.ChestShield:
                case HitTypeEnum.HeadShield:
                    dead = this.Damage(this.Properties.ChestDMG * dmgModifier);
                    break;
                case HitTypeEnum.Effect :
                    dead = this.Damage(damage);
                    break;
            }

            if( dead ) this.OnExplosion(this.cachedTransform.position.AddX(.1f), 100, true);
            return dead;
        }

        // Shield and Effect hits return false. Head, chest and leg hits, and any unlisted type,
        // return true whether or not Damage reported death.
        switch (hitType)
        {
            case HitTypeEnum.Shield:
            {
                if ( this.ShieldDamage(this.Properties.ShieldDMG * dmgModifier))
                {
                    this.DieShield();
                }
                else
                {
                    this.HitShield();
                }

                willWoundToDeath = false;
                break;
            }
            case HitTypeEnum.ChestShield:
                {
                    if (this.ChestShieldDamage(this.Properties.ChestShieldDMG * dmgModifier))
                    {
                        this.DieChestShield();
                    }
                    else
                    {
                        this.HitChestShield();
                    }

                    willWoundToDeath = false;
                    break;
                }
            case HitTypeEnum.HeadShield:
                {
                    if (this.HeadShieldDamage(this.Properties.HeadShieldDMG * dmgModifier))
                    {
                        this.DieHeadShield();
                    }
                    else
                    {
                        this.HitHeadShield();
                    }

                    willWoundToDeath = false;
                    break;
                }            
            case HitTypeEnum.Head:
            {
                if ( this.Damage(this.Properties.HeadDMG * dmgModifier))
                {
                    this.DieHead();
                }
                else
                {
                    this.HitHead();
                }

                break;
            }
            case HitTypeEnum.Chest:
            {                     
                if ( this.Damage(this.Properties.ChestDMG * dmgModifier))
                {
                    this.DieChest();
                }
                else
                {
                    this.HitChest();
                }

                break;
            }
            case HitTypeEnum.LegLeft:
            case HitTypeEnum.LegRight:
            {         
                if ( this.Damage(this.Properties.LegDMG * dmgModifier) )
                {
                    this.DieLeg();
                }
                else
                {
                    this.HitLeg();
                }

                break;
            }
            case HitTypeEnum.Effect :
                    this.OnEffectDamage(hitType, arrowType, damage);
                    willWoundToDeath = false;
                break;
        }

        return willWoundToDeath;
    }

    /// <summary>
    /// Only arrow type 2 deals damage here. A kill spawns the lightning effect at the left leg
    /// collider, plays the sound, then dies and despawns, so LegLeftCollider must be set.
    /// </summary>
    protected virtual void OnEffectDamage(HitTypeEnum hitType, int arrowType, int damage)
    {
        if ( arrowType == 2 )
        {
            bool isDead = this.Damage(damage);
            if (isDead)
            {
                BaseSingleton<GlobalPool>.Instance.LightningKill.Spawn(this.LegLeftCollider.transform.position);
                AudioManagerGenerated.Assets_Resources_BundleResources_Internal_Audio_ELECTRICITY_kill_electric_kill_wav.Play();
                this.Die();
                this.Despawn();
            }
        }
    }

    protected virtual int DamageModificator(int arrowType)
    {
        return 1;
    }

    protected virtual bool ValidArrowType(int arrowType)
    {
        return true;
    }

    protected virtual void OnFireDeath()
    {
    }

    /// <summary>
    /// Subtracts through the Health setter, so the HP bar refreshes. There is no clamp: health can
    /// go negative, and negative damage raises it.
    /// </summary>
    public virtual bool Damage(int dmg)
    {
        this.Health -= dmg;
        return this.Health <= 0;
    }

    /// <summary>
    /// Reports true once the pool reaches zero or below. Hit then calls the matching Die hook
    /// instead of the Hit hook.
    /// </summary>
    public virtual bool ShieldDamage(int dmg)
    {
        this.ShieldHealth -= dmg;
        return this.ShieldHealth <= 0;
    }

    public virtual bool ChestShieldDamage(int dmg)
    {
        this.ChestShieldHealth -= dmg;
        return this.ChestShieldHealth <= 0;
    }

    public virtual bool HeadShieldDamage(int dmg)
    {
        this.HeadShieldHealth -= dmg;
        return this.HeadShieldHealth <= 0;
    }

    /// <summary>
    /// Empty hooks called by Hit after a pool reaches zero (Die) or survives (Hit). Subclasses
    /// override them to play reactions.
    /// </summary>
    public virtual void DieShield(bool dontPlayAnim = false)
    {

    }

    public virtual void HitShield()
    {

    }

    public virtual void DieChestShield(bool dontPlayAnim = false)
    {

    }

    public virtual void HitChestShield()
    {

    }

    public virtual void DieHeadShield(bool dontPlayAnim = false)
    {

    }

    public virtual void HitHeadShield()
    {

    }

    public virtual void DieLeg()
    {
    }

    public virtual void HitLeg()
    {
    }

    public virtual void DieChest()
    {

    }

    public virtual void HitChest()
    {

    }

    public virtual void DieHead()
    {

    }

    public virtual void HitHead()
    {

    }

    /// <summary>
    /// Lazily creates the list, so enemies that are never struck allocate nothing.
    /// </summary>
    private void AddSpawnedObject(IDespawn element)
    {
        if (this.spawnedObjects == null)
        {
            this.spawnedObjects = new System.Collections.Generic.List<IDespawn>();
        }

        this.spawnedObjects.Add(element);
    }

    /// <summary>
    /// The cast to MonoBehaviour uses Unity's overloaded equality to skip destroyed objects. Each
    /// element must therefore be a MonoBehaviour, or the cast throws. The list is emptied
    /// afterwards, so a second call from OnDisable after OnBeforeDestroy does nothing.
    /// </summary>
    private void ReleaseSpawnedObjects()
    {
        if (this.spawnedObjects == null)
        {
            return;
        }

        for (int i = 0; i < this.spawnedObjects.Count; i++)
        {
            if ((this.spawnedObjects[i] != null) && ((MonoBehaviour)this.spawnedObjects[i] != null))
            {
                this.spawnedObjects[i].Despawn(true);
                this.spawnedObjects[i] = null;
            }
        }

        this.spawnedObjects.Clear();
    }

    public virtual Transform GetNonTowerAbilityTransform
    {
        get
        {
            return this.ChestCollider.transform;
        }
    }

    public virtual bool WillNonTowerHitKillEnemy
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Marks the enemy so OnBeforeDestroy removes it from GameControl's tower enemies, and attaches
    /// the ballista so it is despawned with the enemy.
    /// </summary>
    public virtual bool DieBallista(Ballista ballista)
    {
        this.hitByBallista    = true;
        this.AddSpawnedObject(ballista);

        return true;
    }

    public virtual void Stun()
    {
    }

    /// <summary>
    /// Only one coroutine is tracked, so starting a new one stops the previous one first.
    /// </summary>
    protected void StartCurrentEnumerator(System.Collections.IEnumerator enumerator)
    {
        this.StopCurrentEnumerator();
        this.CurrentCoroutine = this.StartCoroutine(enumerator);
    }

    protected void StopCurrentEnumerator()
    {
        if ((this.CurrentCoroutine != null) && (this.CurrentCoroutine != null))
        {
            this.StopCoroutine(this.CurrentCoroutine);
            this.CurrentCoroutine = null;
        }
    }

    /// <summary>
    /// The IsAlive guard makes repeated calls no-ops. The update callback keeps running but returns
    /// at its first check once IsAlive is false. Rewards are skipped in test mode, and OnFinished
    /// always runs.
    /// </summary>
    public virtual void Die(bool setLayer = true)
    {
        if ( !this.IsAlive )
        {
            return;
        }
        this.EffectCheckToken.Cancel();
        this.TrapCheckToken.Cancel();
        this.FreeHPGUI();
        this.IsAlive = false;
        if ( setLayer )
        {
            this.cachedGameObject.SetLayerRecursively(DeadEnemyLayer);
        }
        if ( !this.testMode )
        {
            this.OnReward();
        }

        this.OnFinished();
    }

    /// <summary>
    /// Pays the enemy's reward, reports the kill position to GameControl and counts the kill type
    /// toward daily missions.
    /// </summary>
    public void OnReward()
    {
        this.Properties.Reward.Award(LevelRewardType.Normal, LevelRewardSourceType.Enemy);
        BaseSingleton<GameControl>.Instance.OnEnemyKilled(EnemyId, cachedTransform.position);
        
        DailyMissionManager.Consume(this.killType);
    }

    /// <summary>
    /// An enemy that reached the tower stays registered with GameControl unless its status is Tar.
    /// Every other finish unregisters it. Counters change only outside test mode, and the minimap
    /// icon and HP bar are released in every case.
    /// </summary>
    public void OnFinished(bool towerReached = false)
    {

        if ( !towerReached || this.Status == StatusEffect.Tar)
        {
            BaseSingleton<GameControl>.Instance.RemoveEnemy(this);
        }

        if ( !this.testMode )
        {
            BaseSingleton<GameControl>.Instance.EnemiesFinished++;
        }

        MiniMapGUI.DisposeEnemyIcon(this.MiniMapIcon);

        BaseSingleton<GameControl>.Instance.CalculateWorstPath();
        this.EffectCheckToken.Cancel();
        this.TrapCheckToken.Cancel();
        this.FreeHPGUI();

        if ( !this.testMode )
        {
            RalroRoSingleton<EnemiesGUI>.Instance.EnemyCounter--;
        }
    }

    /// <summary>
    /// The safe flag is not read. Deactivating the GameObject makes Unity call OnDisable, which
    /// cancels all callback tokens and releases spawned objects.
    /// </summary>
    public void Despawn(bool safe = false)
    {
        this.OnBeforeDestroy();
        cachedGameObject.SetActive(false);
    }

    public virtual void OnReachedTower(bool playAnim = true)
    {
    }

    /// <summary>
    /// Places the enemy on its path at the given progress without advancing it.
    /// </summary>
    public void SetPosition(float delta)
    {
        this.TimeDelta = delta;
        this.cachedTransform.position =
            TerrainInfo.Interpolation(BaseSingleton<GameControl>.Instance.PathList[this.PathIndex], this.TimeDelta);
    }


    /// <summary>
    ///     Method that is called on every frame update.
    /// </summary>
    /// <param name="deltaTime">
    ///     The elapsed time since last frame.
    /// </param>
    [CBMethod]
    public virtual void OnUpdate(float deltaTime)
    {
        // Dead enemies and a finished game stop all movement here, even though the callback stays
        // registered.
        if (!this.IsAlive || GameControl.IsGameOver)
        {
            return;
        }

        // Under Fire a negative speed moves TimeDelta back toward 0. Once progress is at or below
        // 0, the enemy is finished and despawned instead of being positioned.
        if ( this.TimeDelta <= 0f && this.Status == StatusEffect.Fire )
        {
            this.IsAlive = false;
            this.OnFinished();
            this.Despawn();
            return;
        }
        // The position is set from the current progress before the advance, so each frame shows
        // the previous frame's TimeDelta.
        this.cachedTransform.position = TerrainInfo.Interpolation( BaseSingleton<GameControl>.Instance.PathList[this.PathIndex], this.TimeDelta );

        // Reaching the end cancels the update callback and snaps the enemy to the base. With no
        // special ability it starts the 0.5 easing callback to its final pose. With Tar it slides.
        // Other abilities trigger neither.
        if ( this.TimeDelta >= 1f )
        {
            this.IsAlive = false;
            OnUpdateToken.Cancel();
            this.cachedTransform.position = GameControl.CurrentPathways.BasePoint;
            switch ( BaseSingleton<GameControl>.Instance.CurrentSpecialAbility )
            {
                case GameControl.SpecialAbilityEnum.None:
                   
                    this.OnReachedTower();
                    this.currentRotation          = this.cachedTransform.rotation;
                    this.currentPosition          = this.cachedTransform.position;
                    this.GetToFinalPositionToken  = CallbackManager.PeriodicCallback(this, MID_GET_TO_FINAL_POSITION, 0.5f);
                    break;
                case GameControl.SpecialAbilityEnum.Tar :
                    this.OnSlide();
                    break;
            }
            this.OnFinished(true);
            // Clamping to 1 keeps the minimap icon at full progress after an overshoot.
            this.TimeDelta = 1f;
            return;
        }

        // For example, deltaTime 0.02 with speed 4.8 adds 0.00096 per frame, so the path takes
        // about 1042 such frames.
        this.TimeDelta += deltaTime * SpeedModifier * this.speed;
    }
    
    /// <summary>
    /// Called with a progress value by the periodic callback. The rotation eases from the snapshot
    /// taken on arrival toward identity, and the position is written from currentPosition on every
    /// call.
    /// </summary>
    [CBMethod]
    public void GetToFinalPosition(float delta)
    {
        this.cachedTransform.rotation = Quaternion.Lerp(this.currentRotation, Quaternion.identity, delta);
        this.currentPosition.Lerp(GameControl.CurrentPathways.BasePoint, delta);
        this.cachedTransform.position = this.currentPosition;
    }

    public virtual void OnSlide()
    {
    }

    public virtual void DwarfTowerAbilityDeath()
    {

    }

    public virtual void OnTarDeath(int i)
    {

    }

    public virtual void OnTurnBlack()
    {

    }

    public virtual void ExplodeTower()
    {

    }

    public virtual void OnAttack()
    {

    }

    /// <summary>
    /// Plays the footstep sound positioned at this enemy's transform.
    /// </summary>
    public virtual void OnFootStep()
    {
        AudioManagerGenerated.Assets_SoundSFX_walk_FOOTSTEP_Run_Trainers_Compact_Gravel_RR1_mono_wav.Play(this.cachedTransform);
    }

    public virtual void OnHitTheGround()
    {

    }

    /// <summary>
    /// Subclasses that can sample their body-part positions override these. The base reports that
    /// no sample was taken.
    /// </summary>
    public virtual bool PositionsSampledAtTimeDelta(float[] times, HitTypeEnum where)
    {
        return false;
    }

    public virtual bool PositionSampledAtTimeDelta(float time, HitTypeEnum where )
    {
        return false;
    }

    public virtual void OnFrozenEffectStart()
    {
    }

    public virtual void OnFrozenEffectEnd()
    {
    }

    public virtual void OnJumpEnd()
    {
    }

    public virtual void OnJumpStart()
    {
    }

    public virtual void OnElectricEffectStart(bool force)
    {
    }

    public virtual void OnElectricEffectEnd()
    {
    }

    /// <summary>
    /// Forwards to the virtual overload with an offset of 1 along x and radius 500. This differs
    /// from the 0.1 offset and radius 100 that a frozen death uses in Hit.
    /// </summary>
    public void OnExplosion(bool force = false)
    {
        this.OnExplosion(this.cachedTransform.position.AddX(1f), 500, force);
    }

    public virtual void OnExplosion(Vector3 point, float explosionRadius = 500, bool force = false)
    {
    }

    public virtual void OnFireEffect()
    {
    }

    /// <summary>
    /// Despawn calls this before deactivating, so attached objects are released while this
    /// GameObject is still active.
    /// </summary>
    protected virtual void OnBeforeDestroy()
    {
        this.ReleaseSpawnedObjects();

        if (this.hitByBallista)
        {
            BaseSingleton<GameControl>.Instance.RemoveTowerEnemy(this);
        }
    }

    public virtual void SampleTowerEntry1()
    {

    }

    public virtual void SampleTowerEntry2()
    {

    }

    public virtual bool DieWhileJumping()
    {
        return false;
    }

    public virtual void OnDifferentEnding()
    {
    }

    /// <summary>
    /// Unity calls this whenever the object is deactivated. It cancels every callback token,
    /// including the final-position one that Die does not cancel.
    /// </summary>
    public virtual void OnDisable()
    {
        this.FreeTokens();

        ReleaseSpawnedObjects();
    }

    public virtual void OnFree()
    {
    }

    /// <summary>
    /// Hit compares CurrentAction against Jumping and PrepareToLand to divert damage to
    /// DieWhileJumping.
    /// </summary>
    public enum ActionEnum
    {
        None = 0,
        Climbing = 1,
        Jumping = 2,
        Attacking = 3,
        Suffering = 4,
        Idleing = 5,
        PrepareToLand = 6
    }

    /// <summary>
    /// Power-of-two values let EffectCheck combine them with |= and test them with HasFlag. The
    /// Status property checks, however, compare single values with ==.
    /// </summary>
    [Flags]
    public enum StatusEffect
    {
        Normal = 0,
        Electric = 1,
        Explosion = 2,
        Fire = 4,
        Tar = 8,
        Frozen = 16,
        Jumping = 32
    };

    /// <summary>
    /// Dispatches CallbackManager calls by method ID. The time argument is the frame delta for
    /// OnUpdate and the easing progress for GetToFinalPosition. Unknown IDs are ignored.
    /// </summary>
    public virtual void OnCallback( int methodID, float time )
    {
        switch ( methodID )
        {
            case MID_EFFECT_CHECK :
                this.EffectCheck();
                break;
                case MID_TRAP_CHECK :
                    this.TrapCheck();
                    break;
                case MID_GET_TO_FINAL_POSITION :
                    this.GetToFinalPosition(time);
                    break;
                case MID_ON_UPDATE :
                    this.OnUpdate(time);
                    break;
        }
    }

    /// <summary>
    /// Cancels all four callback tokens. OnDisable calls this, so any deactivation stops every
    /// callback this class registered.
    /// </summary>
    public virtual void FreeTokens()
    {
        this.EffectCheckToken.Cancel();
        this.TrapCheckToken.Cancel();
        this.GetToFinalPositionToken.Cancel();
        this.OnUpdateToken.Cancel();
    }
}
