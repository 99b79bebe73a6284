/*
 * Drives one pooled arrow along a precomputed flight path, resolves what it strikes, and can run a
 * slow-motion kill camera. SpawnArrow fills the fields and then calls Initialize, which sets up
 * ArrowPhysic and registers OnUpdate with CallbackManager. Each update samples the path, sweeps
 * the collider's edges for hits, and on a hit or at the path end calls Deactivate or DestroySelf.
 * Every scheduled callback comes back through OnCallback as one of the MID_ constants. The kill
 * camera runs ActivateKillCamera, then KillCamDelay 0.1 seconds later; once the arrow stops,
 * DisableKillCamera starts an orbit that ends in KillCamEnd and then StopChange.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using RalroRoPathMath;

public sealed class Arrow : BaseArrow, CallbackManagement.ICallbackReceiver
{
    public BoxCollider Col;
    internal Quaternion CurrentRotation;
    internal int PathIndex;
    internal float AdditionalY;
    Vector3 Force;
    int type;
    public bool IsPattern = false;

    public int Type
    {
        get
        {
            return type;
        }
        set
        {
            type = value;
            // Setting Type also picks HitLayers: type 4 gets its own inverted layer mask and every
            // other type shares the other one, so Type must be set before any hit test runs.
            HitLayers = (type == 4) ? ~0x0207F337 : ~0x0207D337;
        }
    }

    /// <summary>
    /// Spawn an arrow on the path.
    /// </summary>
    /// <param name="position">Start position.</param>
    /// <param name="rotation">Start rotation.</param>
    /// <param name="color">Trail color.</param>
    /// <param name="force">Shoot force.</param>
    /// <param name="pathIndex">Index of the path.</param>
    /// <returns></returns>
    public static Arrow SpawnArrow(Vector3 position, Quaternion rotation, Color color, Vector3 force, float additionalY, int type, int pathIndex)
    {
        // The script comes from the scene pool, so its fields can still hold values from an
        // earlier flight until they are overwritten here and in Initialize.
        Arrow arrow = BaseSingleton<ScenePool>.Instance.Arrow.Spawn(position, rotation).Script;
        arrow.CurrentRotation = rotation;
        arrow.Type = type;
        arrow.Trail.material.SetColor(ShaderCommon.TINT_COLOR_ID, color);
        arrow.PathIndex = pathIndex;
        arrow.Force = force;
        arrow.AdditionalY = additionalY;
        // Initialize runs last because it reads Type, Force, AdditionalY and CurrentRotation, all
        // set above, to build the path and look up the database entry.
        arrow.Initialize();

        return arrow;
    }

    #region kill camera variables

    /// <summary>
    /// Height given to the orbiting camera point in KillCamRotation, before CurrentRotation is
    /// applied.
    /// </summary>
    public float KillCameraY;
    public Camera KillCam;
    private Vector3 killCamOldPosition;
    private Quaternion killCamOldRotation;
    /// <summary>
    /// Set while the orbit callback runs; ForceStopKillCam cancels KillCamRotationToken only when
    /// this is set, and KillCamEnd clears it.
    /// </summary>
    private bool killCamSpinEnabled;

    #endregion

    #region delay routine
    [CallbackManagement.CBMethodAttribute]
    void KillCamDelay()
    {
        // Runs 0.1 seconds after ActivateKillCamera: it shows the kill camera, points billboards
        // at it and sets the time scale to 0.5.
        KillCam.gameObject.SetActive(true);
        BaseSingleton<BillboardManager>.Instance.SetCamera(KillCam);
        GameControl.SetTimeScale(.5f);
    }
    #endregion

    
    /// <summary>
    /// Start kill camera from a start spot.
    /// </summary>
    public void ActivateKillCamera()
    {
        BaseSingleton<GameControl>.Instance.KillCamArrow = this;
        BaseSingleton<GameControl>.Instance.CanTurn = false;

        GameCamera.RequestStartChange();

        HPBarGUI.HideAll();
        RalroRoSingleton<GamePauseGUI>.Instance.SetActive(false);
        BaseSingleton<ArrowSpawner>.Instance.DisableShoot(4);
        RalroRoSingleton<GameGUI>.Instance.SetKillCamGUIEnabled(true);

        // The main camera pose is saved here so KillCamEnd can put it back after the orbit has
        // moved it.
        killCamOldPosition = RalroRoSingleton<CameraRotator>.Instance.MainCamera.transform.position;
        killCamOldRotation = RalroRoSingleton<CameraRotator>.Instance.MainCamera.transform.rotation;

        KillCamDelayToken = CallbackManagement.CallbackManager.DelayedCallback(this, MID_KILL_CAM_DELAY, 0.1f);
    }
    #region kill camera rotation routine
    [CallbackManagement.CBMethodAttribute]
    private void KillCamRotation(float deltaTime)
    {
        // The periodic callback's time value is used as orbit progress, and Mathf.Lerp clamps it
        // to 0..1, so the sweep covers at most 180 degrees starting 90 degrees past the rotator's
        // yaw. With yaw 0, progress 0 gives angle 90, a point radius units along +z from start;
        // progress 0.5 gives 180, radius units along -x.
        orbitProgress = deltaTime;
        orbitAngle = Mathf.Lerp(0, 180f, orbitProgress) +  90 + (RalroRoSingleton<CameraRotator>.Instance.cachedTransform.localRotation.eulerAngles.y);
        orbitX = start.x + radius * Mathf.Cos(orbitAngle * Mathf.Deg2Rad);
        orbitZ = start.z + radius * Mathf.Sin(orbitAngle * Mathf.Deg2Rad);
        // The whole point, start included, is rotated by CurrentRotation, and KillCameraY replaces
        // start's height; the camera then looks at start.
        RalroRoSingleton<CameraRotator>.Instance.MainCamera.transform.position = CurrentRotation * new Vector3(orbitX, KillCameraY, orbitZ);
        RalroRoSingleton<CameraRotator>.Instance.MainCamera.transform.LookAt(start);
    }

    [CallbackManagement.CBMethodAttribute(false)]
    public void KillCamEnd()
    {
        // Reverses ActivateKillCamera: GUI, camera pose, time scale, HP bars, pause menu, shooting
        // and turning are restored, and StopChange is queued 0.1 seconds later.
        RalroRoSingleton<GameGUI>.Instance.SetKillCamGUIEnabled(false);
        RalroRoSingleton<CameraRotator>.Instance.MainCamera.transform.position = killCamOldPosition;
        RalroRoSingleton<CameraRotator>.Instance.MainCamera.transform.rotation = killCamOldRotation;
        GameControl.RestoreTime();
        HPBarGUI.ShowAll();
        RalroRoSingleton<GamePauseGUI>.Instance.SetActive(true);
        BaseSingleton<ArrowSpawner>.Instance.EnableShoot(4);
        BaseSingleton<GameControl>.Instance.CanTurn = true;

        CallbackManagement.CallbackManager.DelayedCallback(this, MID_STOP_CHANGE, 0.1f);
        killCamSpinEnabled = false;
    }

    [CallbackManagement.CBMethodAttribute(false)]
    public void StopChange()
    {
        GameCamera.RequestStopChangeAction();
    }
    #endregion

    public void ForceStopKillCam()
    {
        // Ends the kill camera at any stage: the pending delay is cancelled, the kill camera
        // hidden, billboards returned to the game camera, and KillCamEnd runs at once instead of
        // after the orbit.
        KillCamDelayToken.Cancel();
        Trail.enabled = false;
        KillCam.gameObject.SetActive(false);
        BaseSingleton<BillboardManager>.Instance.SetCamera(RalroRoSingleton<GameCamera>.Instance.Camera);

        if (killCamSpinEnabled)
        {
            KillCamRotationToken.Cancel();
        }

        KillCamEnd();
    }

    #region calculation variables
    public Vector3 ExtentBottomRight
    {
        get
        {
            // Computed once per instance and then cached, so a later scale change on this pooled
            // object is not picked up. The value is half the scaled collider size; ExtentTopRight
            // is the same vector with Y negated, so the two mark opposite edges of the box.
            if (!m_ExtentBottomRightHasValue)
            {
                m_ExtentBottomRightHasValue = true;
                m_ExtentBottomRight = Col.size.Mul(cachedTransform.localScale) * 0.5f;
            }
            return m_ExtentBottomRight;
        }
    }

    private bool m_ExtentBottomRightHasValue;
    private Vector3 m_ExtentBottomRight;

    public Vector3 ExtentTopRight
    {
        get
        {
            if (!m_ExtentTopRightHasValue)
            {
                m_ExtentTopRightHasValue = true;
                m_ExtentTopRight = Col.size.Mul(cachedTransform.localScale).MulY(-1) * 0.5f;
            }
            return m_ExtentTopRight;
        }
    }

    private bool m_ExtentTopRightHasValue;
    private Vector3 m_ExtentTopRight;

    public Vector3 ColCenter
    {
        get
        {
            if (!m_colCenterHasValue)
            {
                m_colCenterHasValue = true;
                // The collider's center scaled by local scale, cached the same way as the extents.
                m_colCenter = Col.center.Mul(cachedTransform.localScale);
            }
            return m_colCenter;
        }
    }

    private bool m_colCenterHasValue;
    private Vector3 m_colCenter;

    /// <summary>
    /// Where the arrow stopped; the kill camera orbits around this point and looks at it.
    /// </summary>
    Vector3 start;

    //arrow rotatio variables
    Vector3 previousPosition2;
    /// <summary>
    /// The last two positions are kept so CalculateHit can sweep one and two steps back and
    /// CalculateRotation can aim along the latest step.
    /// </summary>
    Vector3 previousPosition;
    Vector3 currentPosition;

    Vector3 currentDirection;
    float currentAngle;

    //var for settup collision
    bool canBreak = default(bool);
    float currentTime = default(float);
    float currentTimeNormalized = default(float);

    float orbitProgress = default(float);
    float orbitAngle = default(float);
    float orbitX = default(float);
    float orbitZ = default(float);

    float radius = default(float);
    public ArrowPhysic Physic = default(ArrowPhysic);
    HitEvent hitInterface = default(HitEvent);
    LinecastHelper.LinecastClosest3DResult lineCastResult = default(LinecastHelper.LinecastClosest3DResult);

    Vector3 currentCenterDown = default(Vector3);
    Vector3 currentCenterUp = default(Vector3);

    #endregion

    public SpriteRenderer ArrowSpriteRenderer;

    int HitLayers;

    public CallbackManagement.JobCancellationToken KillCamDelayToken;
    public CallbackManagement.JobCancellationToken KillCamRotationToken;
    public CallbackManagement.JobCancellationToken OnUpdateToken;

    #region reset
    public override void Reset()
    {
        Col.enabled = false;
        InitializeBaseComponents();
    }


    public void CalculateRotation()
    {
        currentDirection = cachedTransform.position - previousPosition;
        currentAngle = Mathf.Atan2(currentDirection.y, currentDirection.x) * Mathf.Rad2Deg;
        // Pitch comes from the step direction in the XY plane, Atan2(y, x) in degrees, applied as
        // a roll around CurrentRotation's forward axis, while yaw stays that of CurrentRotation.
        // When the arrow has not moved, as in Initialize, the direction is zero and Atan2 yields
        // 0.
        cachedTransform.rotation = Quaternion.Euler(new Vector3(0, CurrentRotation.eulerAngles.y, Quaternion.AngleAxis(currentAngle, CurrentRotation * Vector3.forward).eulerAngles.z));
    }

    public void Initialize()
    {
        IsPattern = SurvivalMode.IsArrowsCountAsPattern;
        // Counts one shot of this arrow's ShootType toward daily missions on every spawn.
        DailyMissionManager.Consume(Loader<ArrowDatabase>.Instance.Arrows[Type].ShootType, 1);

        currentPosition = cachedTransform.position;

        // Both history positions start at the spawn point, so the first sweeps and the first
        // rotation have zero length.
        previousPosition = currentPosition;
        previousPosition2 = currentPosition;

        CalculateRotation();
        canBreak = false;

        currentTime = 0;

        // ArrowPhysic is created once and kept across pool reuse; it is only set up again.
        if (Physic == null)
        {
            Physic = new ArrowPhysic();
        }

        Physic.Setup(cachedTransform.position, AdditionalY, Force, CurrentRotation, ExtentBottomRight, ExtentTopRight, ColCenter);
        // The returned token is cancelled by Deactivate, DestroySelf and FreeTokens.
        OnUpdateToken = CallbackManagement.CallbackManager.OnUpdate(this, MID_ON_UPDATE, false);
    }
    #endregion
    #region collision detection.
    [CallbackManagement.CBMethodAttribute]
    void OnUpdate(float deltaTime)
    {
        // Zero or negative steps leave the arrow and its position history untouched.
        if (deltaTime <= 0)
        {
            return;
        }

        previousPosition2 = previousPosition;
        previousPosition = currentPosition;

        // currentTime multiplied by TimeOfFlightDenominator gives progress along Physic.Points,
        // where 1 is the end of the path.
        currentTimeNormalized = currentTime * Physic.TimeOfFlightDenominator;

        currentPosition = TerrainInfo.Interpolation(Physic.Points, currentTimeNormalized);

        if (CalculateHit())
        {
            // On a hit the arrow snaps to the hit point and time stops advancing, so it stays
            // there until deactivated.
            canBreak = true;
            cachedTransform.position = lineCastResult.ClosestHit.point;
            hitInterface = lineCastResult.ClosestHit.collider.GetComponent<HitEvent>();

            PlayHitSound(hitInterface);

            if (hitInterface != null)
            {
                hitInterface.OnArrowEffect(lineCastResult.ClosestHit.point);
                // OnArrowHit decides whether the arrow vanishes; when it returns true, DestroySelf
                // runs, and Deactivate still follows below because canBreak stays set.
                var onHit = hitInterface.OnArrowHit(this);
                if (onHit)
                {
                    DestroySelf();
                }
            }
            else
            {
                IDestroyableEnemyProjectile projectile = lineCastResult.ClosestHit.collider.GetComponent<IDestroyableEnemyProjectile>();
                if(projectile != null)
                {
                    projectile.DestroySelf(this);
                    DestroySelf();
                    // canBreak is cleared so Deactivate does not also run for an arrow that
                    // destroyed a projectile.
                    canBreak = false;
                }
                else
                {
                    // Anything without a HitEvent or projectile gets an effect chosen by the hit
                    // manager for this point and path.
                    QueryGroundHitTrigger(lineCastResult.ClosestHit.point);
                }
            }

            Award(hitInterface);
        }
        else
        {
            cachedTransform.position = currentPosition;
            // Time advances only when nothing was hit, scaled by the game's speed-up factor.
            currentTime += deltaTime * BaseSingleton<GameControl>.Instance.SpeedUpFactor;
        }

        CalculateRotation();

        if (canBreak)
        {
            Deactivate();
        }

        // Reaching the path end only marks the arrow to break; the canBreak check above has
        // already run, so Deactivate happens on the next update after one more step.
        if (currentTimeNormalized > 1)
        {
            currentTimeNormalized = 1;
            canBreak = true;
        }
    }

    private void QueryGroundHitTrigger(Vector3 point)
    {
        var hitEvent = BaseSingleton<SceneManager>.Instance.HitManager.EffectFromPoint(point, PathIndex);
        HitEffect.OnHit(hitEvent, point);
    }

    private void PlayHitSound(HitEvent hitInterface)
    {
        if (hitInterface == null)
        {
            AudioManagerGenerated.Assets_SoundSFX_THUD_Bright_01_mono_wav.Play();
        }
        else
        {
            switch (hitInterface.HitType)
            {
                case HitTypeEnum.Shield:
                case HitTypeEnum.ChestShield:
                case HitTypeEnum.HeadShield:
                    AudioManagerGenerated.Assets_SoundSFX_ARROW_Hit_Wood_Shield_stereo_wav.Play();
                    break;
                default:
                    AudioManagerGenerated.Assets_SoundSFX_ARROW_Hit_Body_stereo_wav.Play();
                    break;
            }
        }

        // Type 4 plays an extra impact sound on top of the one chosen above.
        switch (Type)
        {
            case 4:
                AudioManagerGenerated.Assets_Resources_BundleResources_Internal_Audio_armor_piercer_impact_wav.Play();
                break;
            default:
                break;
        }
    }

    private void Award(HitEvent hitInterface)
    {
        // Every hit of any kind counts as a shot; only hits on objects with a HitEvent count as
        // hits.
        ++GameControl.ArrowsShot;
        GameControl.ArrowsHit += hitInterface != null ? 1 : 0;
    }

    private bool CalculateHit()
    {
        // The box center plus each extent, rotated by the arrow's current rotation, gives two edge
        // offsets, and both edges are swept from the previous to the current position.
        currentCenterDown = cachedTransform.rotation * ColCenter + (cachedTransform.rotation * ExtentBottomRight);
        currentCenterUp = cachedTransform.rotation * ColCenter + (cachedTransform.rotation * ExtentTopRight);
        LinecastHelper.LinecastClosest3D(previousPosition + currentCenterDown, currentPosition + currentCenterDown, previousPosition + currentCenterUp, currentPosition + currentCenterUp, HitLayers, ref lineCastResult);
        if (lineCastResult.DidHit) return true;

        // If the one-step sweep misses, a sweep from two steps back is tried, covering both of the
        // last two steps.
        if ( LinecastHelper.LinecastClosest3D(previousPosition2 + currentCenterDown, currentPosition + currentCenterDown, previousPosition2 + currentCenterUp, currentPosition + currentCenterUp, HitLayers, ref lineCastResult)) return true;
        
        return false;
    }
    #endregion

    #region stop.
    void Deactivate()
    {
        // Stops updates and fades the trail; an arrow whose hit had a HitEvent only fades, any
        // other arrow is prepared for despawn.
        OnUpdateToken.Cancel();
        FadeOutTrail();

        if (hitInterface == null) PrepareDespawn();
        else FadeOutOnly();

        // Impact effects by type: 1 and 4 spawn their particle at the arrow; 2 and 5 place theirs
        // on a surface found by a 15-unit downward raycast, falling back to the arrow position; 3
        // spawns type 1's particle and then SpawnFire after 0.2 seconds; 0 and any other type
        // spawn nothing.
        switch (Type)
        {
            default:
            case 0:
                break;
            case 1:
            case 4:
                PoolManagement.ObjectPool.Spawn(Loader<ArrowDatabase>.Instance.Arrows[Type].ParticlePath, null, cachedTransform.position, Quaternion.identity);
                break;
            case 2:
            case 5:
                RaycastHit ourHit;
                var haveHit = Physics.Raycast(new Ray(cachedTransform.position, Vector3.down), out ourHit, 15, 1 << 11, QueryTriggerInteraction.Ignore);
                PoolManagement.ObjectPool.Spawn(Loader<ArrowDatabase>.Instance.Arrows[Type].ParticlePath, null, haveHit ? ourHit.point : cachedTransform.position , Quaternion.identity);
                break;
            case 3:
                PoolManagement.ObjectPool.Spawn(Loader<ArrowDatabase>.Instance.Arrows[1].ParticlePath, null, cachedTransform.position, Quaternion.identity);
                // Invoke looks the method up by name, so renaming SpawnFire breaks this without a
                // compile error.
                Invoke("SpawnFire", 0.2f);
                break;
        }

        DisableKillCamera();
    }

    public void DisableKillCamera()
    {
        // Acts only while the kill camera is showing; arrows without it return here.
        if (!KillCam.gameObject.activeSelf)
        {
            return;
        }

        Trail.enabled = false;
        KillCam.gameObject.SetActive(false);
        BaseSingleton<BillboardManager>.Instance.SetCamera(RalroRoSingleton<GameCamera>.Instance.Camera);
        // The orbit runs at 0.3 time scale, slower than the 0.5 used while following the arrow.
        GameControl.SetTimeScale(.3f);

        start = cachedTransform.position;

        killCamSpinEnabled = true;
        var killCamDuration = 3;

        radius = 6.0f;
        // Each tick calls KillCamRotation with the progress value, and KillCamEnd runs when the
        // duration of 3 has passed.
        KillCamRotationToken = CallbackManagement.CallbackManager.PeriodicCallback(this, MID_KILL_CAM_ROTATION, MID_KILL_CAM_END, killCamDuration);
    }

    void SpawnFire()
    {
        // Uses the same downward surface search as types 2 and 5, then tells the FireField which
        // path it lies on and how long it lasts.
        var data = Loader<ArrowDatabase>.Instance.Arrows[Type];
        RaycastHit ourHit;
        var haveHit = Physics.Raycast(new Ray(cachedTransform.position, Vector3.down), out ourHit, 15, 1 << 11, QueryTriggerInteraction.Ignore);
        var fire = PoolManagement.ObjectPool.Spawn(data.ParticlePath, null, haveHit ? ourHit.point : cachedTransform.position, Quaternion.identity);
        var field = fire.GetComponent<FireField>();
        field.SetPath(PathIndex, data.EffectDuration);
    }
    #endregion

    #region Poolin

    public override void OnDespawn(bool safe = false)
    {
        base.OnDespawn(safe);

        // With safe set and the transform already gone, there is nothing left to detach.
        if (safe && cachedTransform == null) return;

        cachedTransform.parent = null;
    }
    #endregion

    #region destroy

    /// <summary>
    /// Destroy an arrow.
    /// </summary>
    public void DestroySelf()
    {
        OnUpdateToken.Cancel();
        Renderer.color = Renderer.color.SetAlpha(0f);
        // The sprite is hidden at once, the trail fades over 0.5 seconds and despawn follows,
        // while DisableKillCamera starts the orbit if this arrow had the kill camera.
        FadeOutTrailToken = CallbackManagement.CallbackManager.PeriodicCallback(this, MID_FADE_OUT_TRAIL, MID_DESPAWN, 0.5f);
        PrepareDespawn();

        DisableKillCamera();
    }
    #endregion

    #region callback methods
    /// <summary>
    /// A method to handle a callback message
    /// </summary>
    /// <param name="methodID">Identifies the method that received the message</param>
    /// <param name="time">The time passed from the scheduling of this message</param>
    public sealed override void OnCallback(int methodID, float time)
    {
        // The base class sees every callback first; IDs 4 to 8 are then routed to this class's
        // handlers.
        base.OnCallback(methodID, time);
        switch (methodID)
		{
            case MID_KILL_CAM_DELAY:
                KillCamDelay();
                break;
            case MID_KILL_CAM_ROTATION:
                KillCamRotation(time);
                break;
            case MID_KILL_CAM_END:
                KillCamEnd();
                break;
            case MID_STOP_CHANGE:
                StopChange();
                break;
            case MID_ON_UPDATE:
                OnUpdate(time);
                break;
		}
    }
    
    /// <summary>
    /// A method that cancels all the token. Usually used for the non behavioral objects
    /// </summary>
    public sealed override void FreeTokens()
    {
        // Cancels the base tokens and this class's three; FreeTokensArrow below cancels only this
        // class's three.
        base.FreeTokens();
         KillCamDelayToken.Cancel();
         KillCamRotationToken.Cancel();
         OnUpdateToken.Cancel();
    }
    public void FreeTokensArrow()
    {
         KillCamDelayToken.Cancel();
         KillCamRotationToken.Cancel();
         OnUpdateToken.Cancel();
    }

    #endregion


    /// <summary>
    /// These IDs are both passed to CallbackManager and matched in OnCallback, so each value must
    /// agree in both places.
    /// </summary>
    public const int MID_KILL_CAM_DELAY = 4;
    public const int MID_KILL_CAM_ROTATION = 5;
    public const int MID_KILL_CAM_END = 6;
    public const int MID_STOP_CHANGE = 7;
    public const int MID_ON_UPDATE = 8;
}
