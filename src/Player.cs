/*
 * Drives the player character on the world map: it moves a Rigidbody2D toward `moveTarget`, runs
 * the animator, attacks and dashes, switches between flying and walking, keeps a targeted enemy,
 * and handles levelling up. `Initialize` caches layer masks, animator hashes, renderers and
 * move-marker transforms, builds the behaviour tree, and subscribes to game-stream events, so it
 * must run before `Start`, which reads the marker transform and renderers. `Start` subscribes to
 * the shared reactive player data in `Game.instance.gameData.player`. Each frame, `Update` ticks
 * the behaviour tree and eases the current speed, and `FixedUpdate` moves the body. Animation
 * callbacks set `isAttacking` and `isDashing` and publish combat and player events.
 */
using System;
using UnityEngine;
using UniRx;
using DG.Tweening;
using CatQuest.GameInstance;

public class Player : MonoBehaviour, ICombatAnimationHandler, ICombatEntity
{
    [SerializeField]
    private Animator animator;
    /// <summary>
    /// Animator parameter hashes, computed once in Initialize; isFacingBackHash refers to the float
    /// parameter "Direction", not a bool.
    /// </summary>
    private int idleHash, isRunningHash, isFacingBackHash, isAttackingHash, hitHash,
            dieHash, wakeHash, wantsToMoveHash, isDashingHash, flyHash, landHash;
    /// <summary>
    /// Hit-reaction cooldown: once a hit trigger fires, canPlayHitAnim goes false and Update adds
    /// frame time to hitAnimElapsed until it reaches the configured interval, then allows the next
    /// hit animation.
    /// </summary>
    private float hitAnimElapsed;
    private bool canPlayHitAnim;

    [SerializeField]
    private GameObject playerContainer;
    [SerializeField]
    private GameObject playerMoveMarker;
    /// <summary>
    /// Cached in InitializePlayerProperties so Start, MoveTowards and ShowMoveMarker skip repeated
    /// transform lookups.
    /// </summary>
    private Transform cachedMoveMarkerTransform;
    private Transform cachedMoveMarkerSpriteTransform;
    /// <summary>
    /// The sprite's authored scale; ShowMoveMarker pops from startingMoveMarkerScale to
    /// desiredMoveMarkerScale and settles back on this value.
    /// </summary>
    private Vector3 cachedMoveMarkerScale;
    private Vector3 startingMoveMarkerScale;
    private Vector3 desiredMoveMarkerScale;
    [SerializeField]
    private SpriteRenderer playerMoveMarkerSprite;

    /// <summary>
    /// Built in InitializePlayerBehaviour and ticked once per Update with btState.
    /// </summary>
    private IBTNode behaviour;
    private BTState btState;
    public CircleCollider2D attackRange;
    public CircleCollider2D hitBox;
    public CircleCollider2D collector;
    public Attack attack;
    /// <summary>
    /// All child sprite renderers of playerContainer, including inactive ones; their sorting order
    /// follows the y position in Start.
    /// </summary>
    private SpriteRenderer[] renderers;
    [SerializeField]
    private SpriteRenderer[] excludeSprites;
    /// <summary>
    /// The renderers minus excludeSprites, handed to bodyTint for health pulses.
    /// </summary>
    private SpriteRenderer[] bodySprites;
    /// <summary>
    /// Each collection holds one pending 0.25 s timer; Clear disposes the previous timer so a
    /// repeated Attack or Dash restarts its window instead of ending early.
    /// </summary>
    private CompositeDisposable sub = new CompositeDisposable(),
                                dashCommands = new CompositeDisposable();

    /// <summary>
    /// FixedUpdate steps the body toward this point; StopMove sets it to the current position, so
    /// "stopped" means "target reached".
    /// </summary>
    public Vector3 moveTarget;
    /// <summary>
    /// Set by the TARGET_ENEMY action and cleared by Untarget; the behaviour tree chases and
    /// attacks it and the path line changes colour while it is set.
    /// </summary>
    private Enemy targetedEnemy;
    public Rigidbody2D rb;
    public CircleCollider2D rbSpace;
    public bool isAttacking, isDashing;
    private bool wantsToMove;
    public bool canAttack = true, canMove = true, canDash = true;
    private PlayerData playerData;
    private GameValues.PlayerStats playerStats;
    public CircleCollider2D chargeRange;
    /// <summary>
    /// Physics masks for MoveCast and the lunge overlap, plus layer indices used to switch the body
    /// between walking and flying collision.
    /// </summary>
    private int defaultMask;
    private int waterwalkingMask, flyingMask, enemyHitboxMask;
    private int landBoundaryLayer, playerMoverLayer, playerMoverFlyingLayer;
    private Vector3 chargeIntent = Vector3.right;
    /// <summary>
    /// Fixed buffer for MoveCast's circle cast; at most 8 hits are kept, and moveHits is the count
    /// actually filled.
    /// </summary>
    private RaycastHit2D[] moveCastResults = new RaycastHit2D[8];
    private int moveHits;
    [SerializeField]
    private LineRenderer line, line2;
    [SerializeField]
    private SpriteRenderer lineMarker;
    public bool IsOnWater;

    /// <summary>
    /// Overlap buffer for the attack lunge; at most 32 enemy hitboxes are considered per
    /// ATTACK_START.
    /// </summary>
    private CircleCollider2D[] targetColliders = new CircleCollider2D[32];
    private int targetCollidersCount = 0;
    /// <summary>
    /// Sized one because the collision handlers read only the first contact point.
    /// </summary>
    private ContactPoint2D[] contacts = new ContactPoint2D[1];
    private bool isMoveMarkerShown;
    private Transform cachedTransform;

    /// <summary>
    /// Local freeze set by SetAnimation; Update sets the animator speed to 0 while this or the
    /// global IsAnimationPaused flag is on.
    /// </summary>
    private bool isAnimationPaused;
    /// <summary>
    /// Publishing ATTACK_START here drives the lunge subscription set up in Initialize, which pulls
    /// the player next to an enemy.
    /// </summary>
    public void OnAttackAnimationStart() {
        isAttacking = true;
        Game.gameStream.Publish(new CombatAnimationEvent { type = CombatAnimationEvent.EventType.ATTACK_START });
    }

    public void OnAttackAnimationUpdate(float progress) {

    }

    public void OnAttackAnimationHit() {
        // The hit frame of the attack animation is what emits the actual ATTACK combat event, with
        // this player as source.
        Game.gameStream.Publish(new CombatEvent { type = CombatEvent.EventType.ATTACK, source = this, attack = attack });
    }

    public void OnAttackAnimationEnd() {
        // Clearing this lets FixedUpdate move the body again and lets Update start a movement
        // deferred by MoveTowards.
        isAttacking = false;
    }

    public void OnHitAnimationStart() {

    }

    public void OnHitAnimationEnd() {

    }

    /// <summary>
    /// The death animation also plays for Sleep, since both set dieHash; all controls stay locked
    /// until the wake animation ends or Reset runs.
    /// </summary>
    public void OnDeathAnimationStart() {
        canMove = false;
        canAttack = false;
        canDash = false;
        Game.gameStream.Publish(new PlayerEvent { type = PlayerEvent.EventType.DIE });
    }

    public void OnDeathAnimationEnd() {
        // IsDead is set only by Lose, so the same animation ending reports DIED after a defeat and
        // SLEEP_ANIM_END after Sleep.
        if (IsDead) {
            Game.gameStream.Publish(new PlayerEvent { type = PlayerEvent.EventType.DIED });
        } else {
            Game.gameStream.Publish(new PlayerEvent { type = PlayerEvent.EventType.SLEEP_ANIM_END });
        }
    }

    public void OnWakeAnimationStart() {
        canMove = false;
        canAttack = false;
        canDash = false;
    }

    /// <summary>
    /// Controls unlock first, then WAKE_ANIM_END and WOKE are published in that order.
    /// </summary>
    public void OnWakeAnimationEnd() {
        canMove = true;
        canAttack = true;
        canDash = true;
        Game.gameStream.Publish(new PlayerEvent { type = PlayerEvent.EventType.WAKE_ANIM_END });
        Game.gameStream.Publish(new PlayerEvent { type = PlayerEvent.EventType.WOKE });
    }

    public void OnDashAnimationStart() {
        isDashing = true;
        Game.gameStream.Publish(new CombatAnimationEvent { type = CombatAnimationEvent.EventType.DASH_START });
    }

    public void OnDashAnimationEnd() {
        isDashing = false;
    }

    /// <summary>
    /// Takeoff moves the body to the flying layer and turns off the hitbox and collector objects;
    /// only OnLandAnimationExit, a scene entry while airborne, or Reset turn them back on.
    /// </summary>
    public void OnTakeOffAnimationEnter() {
        Game.instance.gameData.player.worldmap.isTakingOff.Value = true;
        gameObject.layer = playerMoverFlyingLayer;
        hitBox.gameObject.SetActive(false);
        collector.gameObject.SetActive(false);
    }

    public void OnTakeOffAnimationExit() {
        // isFlying becomes true only when the takeoff animation exits, not when Fly sets the
        // trigger.
        Game.instance.gameData.player.worldmap.isTakingOff.Value = false;
        Game.instance.gameData.player.worldmap.isFlying.Value = true;
    }

    public void OnLandAnimationEnter() {
        Game.instance.gameData.player.worldmap.isLanding.Value = true;
    }

    public void OnLandAnimationUpdate(float t) {
        // Restores the walking layer once landing is past 85%, e.g. at t = 0.9, so ground
        // collisions apply before the animation fully ends.
        if (t > 0.85f) {
            gameObject.layer = playerMoverLayer;
        }
    }

    public void OnLandAnimationExit() {
        // Clears both flags and restores the layer and colliders, matching the state that
        // OnTakeOffAnimationEnter changed.
        Game.instance.gameData.player.worldmap.isLanding.Value = false;
        Game.instance.gameData.player.worldmap.isFlying.Value = false;
        gameObject.layer = playerMoverLayer;
        hitBox.gameObject.SetActive(true);
        collector.gameObject.SetActive(true);
    }

    public void Knockback(Vector3 direction)
    {

    }

    public BodyTint bodyTint {
        get; private set;
    }

    public bool IsDead {
        get; private set;
    }

    /// <summary>
    /// Builds a fresh Stats snapshot from the shared player data on each call, mixing combat values
    /// with the world-map move speed and size.
    /// </summary>
    public Stats GetStats() {
        PlayerData data = Game.instance.gameData.player;
        return new Stats {
            health = data.combat.hp,
            defence = data.combat.defence,
            attack = data.combat.attack,
            magic = data.combat.magic,
            moveSpeed = data.worldmap.maxMoveSpeed,
            increasedAttackSpeed = data.combat.increasedAttackSpeed,
            physicalResistance = data.combat.physicalResistance,
            magicResistance = data.combat.magicalResistance,
            size = data.worldmap.size,
            physicalBuff = data.combat.physicalBuff,
            magicalBuff = data.combat.magicalBuff
        };
    }

    public void Initialize() {
        // Walking casts are blocked by Terrain and LandBoundary; water walking and flying casts
        // check Terrain only, so paths may cross land boundaries.
        defaultMask = LayerMask.GetMask(new string[] { "Terrain", "LandBoundary" });
        waterwalkingMask = LayerMask.GetMask(new string[] { "Terrain" });
        flyingMask = LayerMask.GetMask(new string[] { "Terrain" });
        enemyHitboxMask = LayerMask.GetMask(new string[] { "EnemyHitBox" });
        landBoundaryLayer = LayerMask.NameToLayer("LandBoundary");
        playerMoverLayer = LayerMask.NameToLayer("PlayerMover");
        playerMoverFlyingLayer = LayerMask.NameToLayer("PlayerMoverFlying");

        // Caching the transform and building the properties and behaviour tree must precede the
        // subscriptions below, which read bodyTint, renderers and the marker transforms.
        cachedTransform = transform;
        InitializePlayerProperties();
        InitializePlayerBehaviour();
        GameStream gameStream = Game.gameStream;

        var combatEvents = gameStream.EventsOfType<CombatEvent>();

        //movement related
        idleHash = Animator.StringToHash("Idle");
        isRunningHash = Animator.StringToHash("IsRunning");
        isFacingBackHash = Animator.StringToHash("Direction");
        isAttackingHash = Animator.StringToHash("IsAttacking");
        hitHash = Animator.StringToHash("Hit");
        dieHash = Animator.StringToHash("Die");
        wakeHash = Animator.StringToHash("Wake");
        wantsToMoveHash = Animator.StringToHash("WantsToMove");
        isDashingHash = Animator.StringToHash("IsDashing");
        flyHash = Animator.StringToHash("Fly");
        landHash = Animator.StringToHash("Land");

        // Keeps the body awake so physics keeps processing it while it stands still.
        rb.sleepMode = RigidbodySleepMode2D.NeverSleep;
        // Starts true unless a dash is under way; Update re-enables it after each hit cooldown.
        canPlayHitAnim = !isDashing;
        // Hit reaction: only for resolved attacks or skills whose target is this player, while
        // alive and off cooldown, and only when the summary's target defence or health is below
        // zero. The subscription is disposed with this GameObject.
        combatEvents
            .Where(e => e.type == CombatEvent.EventType.ATTACK_RESOLVED ||
                        e.type == CombatEvent.EventType.SKILL_RESOLVED)
            .Where(_ => !Game.instance.player.IsDead)
            .Subscribe(e => {
                Player t = e.target as Player;
                if (t && t == this && canPlayHitAnim) {
                    if (e.summary.target.defence < 0 || e.summary.target.health < 0) {
                        animator.SetTrigger(hitHash);
                        hitAnimElapsed = 0f;
                        canPlayHitAnim = false;
                    }
                }
            })
            .AddTo(this);
        
        // Attack lunge: gathers enemy hitboxes inside chargeRange and prefers the currently
        // targeted enemy if it is among them; otherwise it takes the first collider with an Enemy
        // parent.
        gameStream.EventsOfType<CombatAnimationEvent>()
            .Where(e => e.type == CombatAnimationEvent.EventType.ATTACK_START)
            .Subscribe(e => {
                CircleCollider2D actionCollider = hitBox;
                targetCollidersCount = Physics2D.OverlapCircleNonAlloc(chargeRange.transform.position,
                    chargeRange.radius, targetColliders, enemyHitboxMask);
                Enemy forcedTargetedEnemy = null;
                // check if targetted
                for (int i = 0; i < targetCollidersCount; i++) {
                    Enemy e0 = targetColliders[i].GetComponentInParent<Enemy>();
                    if (e0 == targetedEnemy) {
                        forcedTargetedEnemy = e0;
                        break;
                    }
                }
                for (int i = 0; i < targetCollidersCount; i++) {
                    Enemy enemy = (forcedTargetedEnemy != null) ? forcedTargetedEnemy : targetColliders[i].GetComponentInParent<Enemy>();
                    if (enemy) {
                        PlayerWorldMapData playerWorldMap = Game.instance.gameData.player.worldmap;
                        CircleCollider2D col = enemy.GetHitbox() as CircleCollider2D;
                        Vector3 dir = enemy.data.worldmap.position.Value - playerWorldMap.position.Value;
                        // Closes the gap between the two hitboxes: enemy 3 units away, enemy
                        // radius 0.5 and player hitbox radius 0.5 give a 2-unit move over 0.2 s;
                        // overlapping hitboxes give 0, never a negative step.
                        float moveDistance = Mathf.Max(0, dir.magnitude - col.radius - actionCollider.radius);
                        playerWorldMap.facing.Value = dir;
                        // Kills any running lunge tween so two rapid attacks don't fight over the
                        // body; the tween runs on the fixed update to match physics.
                        rb.DOKill();
                        rb.DOMove(transform.position + dir.normalized * moveDistance, 0.2f)
                            .SetEase(Ease.OutQuad)
                            .SetUpdate(UpdateType.Fixed);
                        break;
                    }
                }
            });

        // Flying toggles only when unlocked, out of combat, outside a scene transition, not
        // already mid takeoff or landing, and on the overworld.
        gameStream.EventsOfType<PlayerAction>()
            .Where(a => a.type == PlayerAction.ActionType.TOGGLE_FLYING)
            .Where(e => Game.instance.IsUnlocked(Unlockables.Flying) &&
                        !Game.instance.gameData.player.combat.isInCombat.Value &&
                        !Game.instance.sceneManager.IsInTransition &&
                        !Game.instance.gameData.player.worldmap.isLanding.Value &&
                        !Game.instance.gameData.player.worldmap.isTakingOff.Value &&
                        Game.instance.sceneManager.currentScene.type == SceneType.Overworld)
            .Subscribe(a => {
                // Both triggers are cleared first so a stale trigger from an earlier toggle can't
                // fire after the new one.
                animator.ResetTrigger(flyHash);
                animator.ResetTrigger(landHash);
                if (Game.instance.gameData.player.worldmap.isFlying.Value) {
                    Land();
                } else {
                    Fly();
                }
            });
        playerMoveMarkerSprite.sortingLayerName = SortingLayerNames.WorldAssets;
        playerMoveMarkerSprite.sortingOrder = SortingLayerOrder.MoveMarker;
        // The marker starts invisible; ShowMoveMarker makes it visible.
        playerMoveMarkerSprite.SetAlpha(0f);

        line.sortingLayerName = SortingLayerNames.WorldAssets;
        line.sortingOrder = SortingLayerOrder.FrontLine;

        line2.sortingLayerName = SortingLayerNames.WorldAssets;
        line2.sortingOrder = SortingLayerOrder.BackLine;

        // Pulses the low-health tint while current health is below dyingThreshold times max hp,
        // e.g. threshold 0.25 and hp 100 pulse below 25. bodyTint must already exist, so
        // InitializePlayerProperties runs first.
        Game.instance.gameData.player.combat.currentHealth.SubscribeWithState(bodyTint, (v, tint) => {
            if (v < Game.instance.staticGameData.values.visuals.playDyingAnim.dyingThreshold * Game.instance.gameData.player.combat.hp.Value) {
                tint.Pulse(TintType.LowHealth, Game.instance.staticGameData.values.visuals.playDyingAnim.pulseDuration);
            } else {
                tint.StopPulse();
            }
        });

        // Entering a scene while flying, taking off or landing snaps the player straight to the
        // grounded state: idle animation, walking layer, colliders on, and walking speed.
        gameStream.EventsOfType<SceneEvent>()
            .Where(e => e.type == SceneEvent.EventType.Entered)
            .Subscribe(e => {
                PlayerWorldMapData playerWorldMap = Game.instance.gameData.player.worldmap;
                if (playerWorldMap.isFlying.Value || playerWorldMap.isTakingOff.Value ||
                        playerWorldMap.isLanding.Value) {
                    animator.ResetTrigger(flyHash);
                    animator.ResetTrigger(landHash);
                    playerWorldMap.isTakingOff.Value = false;
                    // isLanding goes true and then false within this handler, so its subscribers
                    // see a full landing even though no animation plays.
                    playerWorldMap.isLanding.Value = true;
                    playerWorldMap.isFlying.Value = false;
                    animator.Play(idleHash, -1, 0f);
                    gameObject.layer = playerMoverLayer;
                    hitBox.gameObject.SetActive(true);
                    collector.gameObject.SetActive(true);
                    playerWorldMap.maxMoveSpeed.baseValue = Game.instance.staticGameData.values.playerStats.moveSpeed;
                    playerWorldMap.isLanding.Value = false;
                }
            });
    }

    private void InitializePlayerProperties() {
        renderers = playerContainer.GetComponentsInChildren<SpriteRenderer>(true);
        Formula.UpdateRendererMaterial(ref renderers);
        // Sized as renderers minus excluded ones, so it is filled exactly when every excluded
        // sprite is among the container's renderers, e.g. 10 renderers and 2 exclusions give 8
        // slots.
        bodySprites = new SpriteRenderer[renderers.Length - excludeSprites.Length];
        int bodySpritesN = 0;
        for (int i = 0; i < renderers.Length; i++) {
            bool isExcluded = false;
            for (int j = 0; j < excludeSprites.Length; j++) {
                if (renderers[i] == excludeSprites[j]) {
                    isExcluded = true;
                    break;
                }
            }
            if (!isExcluded) {
                bodySprites[bodySpritesN++] = renderers[i];
            }
        }
        bodyTint = new BodyTint(ref bodySprites);
        playerData = Game.instance.gameData.player;
        playerStats = Game.instance.staticGameData.values.playerStats;
        // Max mana grows by level divided by levelToMana on top of baseMana, floored at zero and
        // capped at maxMana. Registered before the next subscription, so on each level change it
        // updates before that one reads maxMana.
        Game.instance.gameData.player.progression.level.Subscribe(v => {
            playerData.combat.maxMana.Value = Mathf.Min(playerStats.baseMana + Mathf.Max(0, v / playerStats.levelToMana), playerStats.maxMana);
        });
        // Each level change, including the value emitted on subscribe, recomputes the base stats
        // from the per-level formula and refills health and mana to their maxima.
        playerData.progression.level.Subscribe(level => {
            playerData.combat.hp.baseValue = Formula.GetStatValue(playerStats.baseHealth, playerStats.healthMultiplierPerLevel, level);
            playerData.combat.attack.baseValue = Formula.GetStatValue(playerStats.baseAttack, playerStats.attackMultiplierPerLevel, level);
            playerData.combat.magic.baseValue = Formula.GetStatValue(playerStats.baseMagic, playerStats.magicMultiplierPerLevel, level);
            playerData.combat.currentHealth.Value = playerData.combat.hp.Value;
            playerData.combat.currentMana.Value = Game.instance.gameData.player.combat.maxMana.Value;
        });
        // Tweens the container to size v over 0.25 s while keeping the sign of x, which encodes
        // the left or right flip set by the facing subscription.
        playerData.worldmap.size.Subscribe(v => {
            playerContainer.transform.DOKill();
            playerContainer.transform.DOScale(new Vector3(playerContainer.transform.localScale.x > 0f ? v : -v, v, v), 0.25f);
        });
        // Re-evaluated on any unlock change: with water walking, the PlayerMover layer stops
        // colliding with LandBoundary.
        Game.instance.gameData.player.meta.unlocks.Subscribe(v => {
            bool ignoreLandBoundary = Game.instance.IsUnlocked(Unlockables.WaterWalking);
            Physics2D.IgnoreLayerCollision(playerMoverLayer, landBoundaryLayer, ignoreLandBoundary);
        });
        playerData.worldmap.maxMoveSpeed.baseValue = Game.instance.staticGameData.values.playerStats.moveSpeed;
        cachedMoveMarkerTransform = playerMoveMarker.transform;
        cachedMoveMarkerSpriteTransform = playerMoveMarkerSprite.transform;
        cachedMoveMarkerScale = cachedMoveMarkerSpriteTransform.localScale;
        // The pop scales are fixed multiples of the authored marker scale, taken from the visuals
        // config.
        desiredMoveMarkerScale = cachedMoveMarkerScale * Game.instance.staticGameData.values.visuals.moveMarkerScaleTo;
        startingMoveMarkerScale = cachedMoveMarkerScale * Game.instance.staticGameData.values.visuals.moveMarkerScaleFrom;
    }

    private void InitializePlayerBehaviour() {
        // Pausing stops movement at once, zeroes the current speed, hides the marker and clears
        // the running and attacking animator bools.
        Game.instance.gameData.system.IsPaused.Subscribe(v => {
            if (v) {
                StopMove();
                Game.instance.gameData.player.worldmap.isMoving.Value = false;
                Game.instance.gameData.player.worldmap.currentMoveSpeed.baseValue = 0f;
                ShowMoveMarker(false, false);
                animator.SetBool(isAttackingHash, false);
                animator.SetBool(isRunningHash, false);
            }
        });
        BTBuilder builder = new BTBuilder();
        // Captured by the tree's closures; SenseEnemy rewrites it each tick and later nodes in the
        // same tick read it.
        bool sensedEnemy = false;
        this.behaviour = builder
            .Sequence()
                .Invert()
                .Condition("Paused", (BTState state) => Game.instance.IsPaused)
                .End()
                .Do("SenseEnemy", state => {
                    // True when the attack-range collider touches any enemy hitbox, whether or not
                    // that enemy is targeted.
                    sensedEnemy = attackRange.IsTouchingLayers(enemyHitboxMask);
                    return BTStatus.Success;
                })
                .Selector()
                    .Sequence()
                        .Selector() // stop attack if not moving
                            .Condition("WantsToMove", state => wantsToMove)
                            .Invert()
                            .Condition("HasSensedEnemy", state => sensedEnemy)
                            .End()
                        .End()
                        .Do("StopAttack", state => {
                            animator.SetBool(isAttackingHash, false);
                            return BTStatus.Success;
                        })
                    .End()
                    .Sequence()
                        .Condition("HasTarget", state => targetedEnemy != null)
                        .Condition("TargetInRange", state => attackRange.IsTouching(targetedEnemy.GetHitbox()))
                        .Do("Attack", state => {
                            Game.instance.player.StopMove();
                            animator.SetBool(isAttackingHash, true);
                            return BTStatus.Success;
                        })
                    .End() // attack target in range
                    .Sequence()
                        .Condition("HasTarget", state => targetedEnemy != null)
                        .Invert()
                        .Condition("TargetInRange", state => attackRange.IsTouching(targetedEnemy.GetHitbox()))
                        .End()
                        .Do("Chase", state => {
                            MoveTowards(targetedEnemy.GetPosition());
                            return BTStatus.Success;
                        })
                    .End() // chase target
                    .Sequence()
                        .Invert()
                        .Condition("IsMoving", state => Game.instance.gameData.player.worldmap.isMoving.Value)
                        .End()
                        .Condition("HasTouchedEnemy", state => hitBox.IsTouchingLayers(enemyHitboxMask))
                        .Do("Attack", state => {
                            Game.instance.player.StopMove();
                            animator.SetBool(isAttackingHash, true);
                            return BTStatus.Success;
                        })
                    .End() // attack
                .End()
                .Sequence() // no enemy detected
                    .Invert()
                    .Condition("HasSensedEnemy", state => sensedEnemy)
                    .End()
                    .Condition("HasTarget", state => targetedEnemy != null)
                    .Do("Chase", state => {
                        MoveTowards(targetedEnemy.GetPosition());
                        return BTStatus.Success;
                    })
                .End() // chase target
            .End()
            .Build();
        btState = new BTState();
    }

    private void Start() {
        rb.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
        GameStream gameStream = Game.gameStream;
        PlayerWorldMapData worldmapData = Game.instance.gameData.player.worldmap;
        // Places the move marker on the saved position so it doesn't appear at its scene origin
        // before the first move.
        cachedMoveMarkerTransform.position = worldmapData.position.Value;

        worldmapData.position.Subscribe(v => {
            // Every position change re-sorts all renderers by y through Formula.GetSortingOrder.
            for (int i = 0; i < renderers.Length; i++) {
                renderers[i].sortingOrder = Formula.GetSortingOrder(v.y);
            }
        });

        // Buffer(2) emits non-overlapping pairs, so facing is refreshed on every second position
        // update, pointing from the older position toward moveTarget, and only while moving.
        worldmapData.position.Buffer(2).Subscribe(lst => {
            if (worldmapData.isMoving.Value) {
                worldmapData.facing.Value = moveTarget - lst[0];
            }
        });

        bool wasFacingRight = false;
        worldmapData.facing.Subscribe(facing => {
            // Upward facing sets Direction to 1, the back view; a zero x keeps the previous left
            // or right choice.
            bool isFacingBack = facing.y > 0;
            animator.SetFloat(isFacingBackHash, isFacingBack ? 1f : 0f);

            bool isFacingRight = facing.x == 0 ? wasFacingRight : facing.x > 0;

            Vector3 scale = playerContainer.transform.localScale;
            if (isFacingRight) {
                if (scale.x < 0f)
                {
                    scale.x *= -1;
                }
            }
            else
            {
                if (scale.x > 0f)
                {
                    scale.x *= -1;
                }
            }
            // The back-facing art needs the opposite flip: facing (1, 1) keeps right but ends with
            // negative x scale, while (1, -1) stays positive.
            if (isFacingBack)
            {
                scale.x *= -1;
            }
            playerContainer.transform.localScale = scale;

            wasFacingRight = isFacingRight;
        });

        // The running animation and both path lines follow isMoving.
        worldmapData.isMoving.Subscribe(v => {
            animator.SetBool(isRunningHash, v);
            line.enabled = v;
            line2.enabled = v;
        });

        PlayerData playerData = Game.instance.gameData.player;
        ProgressionData progression = playerData.progression;
        // No levelling while dead or at the level cap. Raising level fires the level subscription
        // from InitializePlayerProperties, and the same base values are then set here again.
        progression.xp.Subscribe(v => {
            if (IsDead) return;
            int level = progression.level.Value;
            int xpToNextLevel = MewGameManager.Instance.IsModifierActive(MewGameModifiers.NakedCat) ? Formula.MewExpToNextLevel(level) : Formula.ExpToNextLevel(level);
            // Example: threshold 100 and xp 250 level up once. Writing the remainder, 150,
            // re-enters this handler with the next level's threshold, so several levels can be
            // gained from one xp change.
            if (v >= xpToNextLevel && level < Game.instance.staticGameData.values.playerStats.levelCap) {
                int oldHealth = playerData.combat.hp.baseValue;
                int oldAttack = playerData.combat.attack.baseValue;
                int oldMagic = playerData.combat.magic.baseValue;
                ++progression.level.Value;

                int newLevel = progression.level.Value;
                GameValues.PlayerStats stats = Game.instance.staticGameData.values.playerStats;
                int health = Formula.GetStatValue(stats.baseHealth, stats.healthMultiplierPerLevel, newLevel);
                int attack = Formula.GetStatValue(stats.baseAttack, stats.attackMultiplierPerLevel, newLevel);
                int magic = Formula.GetStatValue(stats.baseMagic, stats.magicMultiplierPerLevel, newLevel);
                playerData.combat.hp.baseValue = health;
                playerData.combat.currentHealth.Value = playerData.combat.hp.Value;
                playerData.combat.attack.baseValue = attack;
                playerData.combat.magic.baseValue = magic;
                Game.gameStream.Publish(new PlayerEvent {
                    type = PlayerEvent.EventType.LEVELED_UP,
                    levelUpInfo = new PlayerEvent.LevelUpInfo {
                        newLevel = newLevel,
                        oldHealth = oldHealth,
                        oldAttack = oldAttack,
                        oldMagic = oldMagic,
                        newHealth = health,
                        newAttack = attack,
                        newMagic = magic
                    }
                });
                // The carry-over comes after the event, so the next level's step runs after this
                // one is done, and before the save, so the save holds the xp left over.
                progression.xp.Value = v - xpToNextLevel;
                Game.gameStream.Publish(new SaveEvent { type = SaveEvent.EventType.LEVELED_UP });
            }
        });

        gameStream.EventsOfType<PlayerAction>()
            .Where(a => a.type == PlayerAction.ActionType.TARGET_ENEMY)
            .Subscribe(a => {
                
                // The target sound plays only when the target changes; re-targeting the same enemy
                // does nothing at all.
                if (targetedEnemy != a.enemy) {
                    Game.instance.audioManager.PlayEffect(SoundEffect.TargetEnemy);
                }

                if (targetedEnemy == null) {
                    targetedEnemy = a.enemy;
                    targetedEnemy.SetTargeted(true);
                } else if (targetedEnemy != a.enemy) {
                    targetedEnemy.SetTargeted(false);
                    targetedEnemy = a.enemy;
                    targetedEnemy.SetTargeted(true);
                }
            });
        // Any death, finished death or deactivation of the targeted enemy drops the target, so the
        // tree stops chasing it.
        gameStream.EventsOfType<EnemyEvent>()
            .Where(e => (e.type == EnemyEvent.EventType.DIE
                        || e.type == EnemyEvent.EventType.DIED
                        || e.type == EnemyEvent.EventType.DEACTIVATED)
                && e.enemy == targetedEnemy)
            .Subscribe(e => {
                Untarget();
            });
    }

    private void FixedUpdate() {
        // No physics movement while dead or paused; the lunge tween runs separately from this.
        if (IsDead || Game.instance.IsPaused) {
            return;
        }
        PlayerWorldMapData playerWorldMapData = Game.instance.gameData.player.worldmap;
        float moveSpeed = playerWorldMapData.currentMoveSpeed.Value;
        if (canMove && !isAttacking && !isDashing) {
            // MoveTowards never overshoots; at speed 5 and a 0.02 s fixed step the body advances
            // 0.1 units per step. The body holds still during attacks and dashes.
            rb.MovePosition(Vector3.MoveTowards(rb.position, moveTarget,
                        moveSpeed * Time.fixedDeltaTime));
        }
    }

    private void Update() {
        float deltaTime = Time.deltaTime;
        animator.speed = (isAnimationPaused || Game.instance.gameData.system.IsAnimationPaused.Value) ?
                            0 : 1;
        // Pausing is re-applied every frame, in addition to the IsPaused subscription, so movement
        // stays stopped for the whole pause.
        if (Game.instance.gameData.system.IsPaused.Value) {
            StopMove();
            ShowMoveMarker(false, false);
            Game.instance.gameData.player.worldmap.currentMoveSpeed.baseValue = 0f;
        }
        Vector3ReactiveProperty position = Game.instance.gameData.player.worldmap.position;
        BoolReactiveProperty isMoving = Game.instance.gameData.player.worldmap.isMoving;
        behaviour.Update(btState);
        // Starts a move deferred by MoveTowards during an attack, once the attack animation has
        // ended.
        if (wantsToMove && !isAttacking) {
            wantsToMove = false;
            animator.ResetTrigger(wantsToMoveHash);
            isMoving.Value = true;
        }

        // Publishes the physics position as shared data each frame; the sorting, facing and
        // GetPosition readers depend on this.
        position.Value = transform.position;
        
        float acceleration = Game.instance.gameData.player.worldmap.acceleration.Value;
        float deceleration = Game.instance.gameData.player.worldmap.deceleration.Value;
        float currentMoveSpeed = Game.instance.gameData.player.worldmap.currentMoveSpeed.Value;
        float maxMoveSpeed = Game.instance.gameData.player.worldmap.maxMoveSpeed.Value;
        // Speed ramps linearly toward maxMoveSpeed while moving and decays toward 0 when not, e.g.
        // acceleration 20 at 0.016 s adds 0.32 per frame. The marker hides once speed reaches 0.
        if (Game.instance.gameData.player.worldmap.isMoving.Value) {
            currentMoveSpeed = Mathf.Clamp(currentMoveSpeed + acceleration * Time.deltaTime, 0f,
                                            maxMoveSpeed);
        } else {
            currentMoveSpeed = Mathf.Clamp(currentMoveSpeed - deceleration * Time.deltaTime, 0f,
                            maxMoveSpeed);
            if (currentMoveSpeed <= 0f) {
                ShowMoveMarker(false, false);
            }
        }
        Game.instance.gameData.player.worldmap.currentMoveSpeed.baseValue = currentMoveSpeed;
        if (isMoving.Value) {
            line.SetPosition(0, position.Value);
            // Arrival means within 0.1 units (squared distance below 0.01), and a held touch keeps
            // the move alive so dragging doesn't stop at an intermediate point.
            if ((moveTarget - position.Value).sqrMagnitude < 0.01f &&
                        !Game.instance.gameData.system.IsTouchDown) {
                isMoving.Value = false;
            }
        }
        if (!canPlayHitAnim) {
            hitAnimElapsed += deltaTime;
            if (hitAnimElapsed >= Game.instance.staticGameData.values.visuals.playerOnHitAnim.interval) {
                hitAnimElapsed = 0f;
                canPlayHitAnim = true;
            }
        }
    }

    /// <summary>
    /// Sets the destination and marker, recasts the path lines, and starts moving. While attacking
    /// with wantsToMove, it defers through the flag and animator trigger until Update sees the
    /// attack end. Locked movement ignores the call entirely.
    /// </summary>
    public void MoveTowards(Vector3 pos, bool untarget = false, bool wantsToMove = false) {
        if (!canMove) {
            return;
        }
        if (untarget) {
            Untarget();
        }
        this.moveTarget = pos;
        cachedMoveMarkerTransform.position = pos;
        if (isAttacking && wantsToMove) {
            this.wantsToMove = true;
            animator.SetTrigger(wantsToMoveHash);
        } else {
            Game.instance.gameData.player.worldmap.isMoving.Value = true;
        }
        MoveCast();
    }

    public void StopMove() {
        // Targeting the current position is what halts FixedUpdate's stepping; the lines are
        // hidden directly as well.
        moveTarget = cachedTransform.position;
        Game.instance.gameData.player.worldmap.isMoving.Value = false;
        line.enabled = false;
        line2.enabled = false;
    }

    public CombatData GetCombatData() {
        return Game.instance.gameData.player.combat;
    }

    public void Win()
    {

    }

    /// <summary>
    /// Marks the player dead before the death animation, so FixedUpdate stops and
    /// OnDeathAnimationEnd publishes DIED.
    /// </summary>
    public void Lose() {
        IsDead = true;
        animator.SetTrigger(dieHash);
    }

    public Collider2D GetHitbox() {
        return hitBox;
    }

    public Attack GetAttack() {
        return attack;
    }

    public Vector3 GetPosition() {
        return Game.instance.gameData.player.worldmap.position.Value;
    }

    private void OnCollisionEnter2D(Collision2D collision) {
        int contactN = Physics2D.GetContacts(collision.otherCollider, contacts);
        // A contact hit roughly head-on, with relative velocity within 45 degrees of the normal,
        // ends the move and drops the target; only the first contact is examined.
        if (Vector2.Angle(collision.relativeVelocity, contacts[0].normal) < 45f) {
            StopMove();
            Untarget();
        }
    }

    private void OnCollisionStay2D(Collision2D collision) {
        int contactN = Physics2D.GetContacts(collision.otherCollider, contacts);
        if (Vector2.Angle(collision.relativeVelocity, contacts[0].normal) < 45f) {
            StopMove();
            Untarget();
        } else {
            // Glancing contact keeps moving but recasts so the blocked segment of the path line
            // stays current.
            MoveCast();
        }
    }

    public void ShowMoveMarker(bool show, bool animate = true) {
        // The marker is never shown while an enemy is targeted, whatever show says.
        playerMoveMarkerSprite.enabled = targetedEnemy == null;
        float alpha = show && targetedEnemy == null ? 1f : 0f;
        playerMoveMarkerSprite.SetAlpha(alpha);
        if (animate) {
            // Pop animation: reset to the starting scale, overshoot to the desired scale in 0.175
            // s, then settle to the authored scale in 0.075 s.
            DOTween.Sequence()
                .AppendCallback(() => {
                    cachedMoveMarkerSpriteTransform.localScale = startingMoveMarkerScale;
                })
                .Append(cachedMoveMarkerSpriteTransform.DOScale(desiredMoveMarkerScale, 0.175f)
                    .SetEase(Ease.OutBack))
                .Append(cachedMoveMarkerSpriteTransform.DOScale(cachedMoveMarkerScale, 0.075f)
                    .SetEase(Ease.Linear));
        }
        isMoveMarkerShown = show;
    }

    public void Respawn() {
        PlayerData playerData = Game.instance.gameData.player;
        PlayerWorldMapData playerWorldMap = playerData.worldmap;
        Game.instance.ResetFeatureControl(FeatureControls.Triggers);
        Untarget();
        playerWorldMap.facing.Value = Vector3.right;
        animator.SetBool(isRunningHash, false);
        animator.SetBool(isAttackingHash, false);
        animator.SetBool(isDashingHash, false);

        animator.ResetTrigger(dieHash);
        animator.ResetTrigger(wakeHash);
        animator.ResetTrigger(hitHash);
        animator.ResetTrigger(flyHash);
        animator.ResetTrigger(landHash);

        playerWorldMap.position.Value = playerWorldMap.lastCheckpoint.Value;
        // Subscribed before TeleportTo so an ENTER raised by arriving is seen; the stream
        // completes at the first ENTER or after 0.25 s, and either way publishes EXIT.
        Game.gameStream.EventsOfType<WorldMapTriggerEvent>()
            .Where(e => e.type == WorldMapTriggerEvent.EventType.ENTER)
            .Take(1)
            .Take(TimeSpan.FromSeconds(0.25f))
            .Subscribe(e => { }, () => {
                Game.gameStream.Publish(new WorldMapTriggerEvent { type = WorldMapTriggerEvent.EventType.EXIT });
            });
        TeleportTo(playerWorldMap.position.Value);

        // Defence, health and mana are refilled before RESPAWNED is published.
        playerData.combat.currentDefence.Value = playerData.combat.defence.Value;
        playerData.combat.currentHealth.Value = playerData.combat.hp.Value;
        playerData.combat.currentMana.Value = Game.instance.gameData.player.combat.maxMana.Value;
        bodyTint.Reset();
        Game.gameStream.Publish(new PlayerEvent {
            type = PlayerEvent.EventType.RESPAWNED
        });
        // IsDead is cleared only after RESPAWNED, so subscribers to that event still see the
        // player as dead.
        IsDead = false;

        // Starts the wake state from frame 0; OnWakeAnimationEnd then unlocks controls.
        animator.Play(wakeHash, -1, 0f);
    }

    public void Sleep() {
        // Shares the death animation but leaves IsDead false, which is how OnDeathAnimationEnd
        // tells sleep from death.
        animator.SetTrigger(dieHash);
    }

    public void Wake() {
        animator.SetTrigger(wakeHash);
    }

    /// <summary>
    /// Direct directional input: a zero vector stops, any other vector moves. Attacking forces
    /// isMoving off, and facing is kept during a dash.
    /// </summary>
    public void Move(Vector3 dir) {
        if (!canMove || Game.instance.sceneManager.IsInTransition) {
            return;
        }

        if (isAttacking) {
            playerData.worldmap.isMoving.Value = false;
            return;
        }
        bool isMoving = !(dir.x == 0f && dir.y == 0f);
        playerData.worldmap.isMoving.Value = isMoving;
        if (isMoving && !isDashing) {
            // update facing
            UpdateFacing(dir);
        }
    }

    public void Attack(Vector3 dir) {
        if (!canAttack || Game.instance.sceneManager.IsInTransition) {
            return;
        }
        // Uses the input direction if given, otherwise the current facing.
        if (dir.x != 0f || dir.y != 0f) {
            chargeIntent = dir;
        } else {
            chargeIntent = playerData.worldmap.facing.Value;
        }
        sub.Clear();
        // Holds IsAttacking true for 0.25 s; the tree's StopAttack node may clear it sooner.
        animator.SetBool(isAttackingHash, true);
        Observable.Timer(TimeSpan.FromSeconds(0.25f))
            .Subscribe(_ => {
                animator.SetBool(isAttackingHash, false);
            })
            .AddTo(sub);
    }

    public void Dash() {
        if (!canDash || Game.instance.sceneManager.IsInTransition) {
            return;
        }
        dashCommands.Clear();
        // A dash cancels any attack pose and holds IsDashing for 0.25 s.
        animator.SetBool(isAttackingHash, false);
        animator.SetBool(isDashingHash, true);
        Observable.Timer(TimeSpan.FromSeconds(0.25f))
            .Subscribe(_ => {
                animator.SetBool(isDashingHash, false);
            })
            .AddTo(dashCommands);
    }

    public void Fly() {
        if (Game.instance.sceneManager.IsInTransition) {
            return;
        }
        if (!Game.instance.gameData.player.worldmap.isFlying.Value) {
            // The flying speed applies as soon as the trigger is set; isFlying itself becomes true
            // only when the takeoff animation exits.
            animator.SetTrigger(flyHash);
            Game.instance.gameData.player.worldmap.maxMoveSpeed.baseValue = Game.instance.staticGameData.values.playerStats.flyingMoveSpeed;
        }
    }

    public void Land() {
        // Walking speed returns as soon as the land trigger is set; flags and colliders follow in
        // the landing animation callbacks.
        if (Game.instance.gameData.player.worldmap.isFlying.Value) {
            animator.SetTrigger(landHash);
            Game.instance.gameData.player.worldmap.maxMoveSpeed.baseValue = Game.instance.staticGameData.values.playerStats.moveSpeed;
        }
    }

    private void UpdateFacing(Vector3 dir) {
        playerData.worldmap.facing.Value = dir.normalized;
    }

    public void SetAnimation() {
        // Shows the wake pose frozen at its first frame until PlayAnimation clears the freeze.
        animator.Play(wakeHash, -1, 0f);
        isAnimationPaused = true;
    }

    public void PlayAnimation() {
        isAnimationPaused = false;
    }

    private void MoveCast() {
        // Flying overrides water walking, which overrides the default mask.
        int castMask = defaultMask;
        if (Game.instance.IsUnlocked(Unlockables.WaterWalking)) {
            castMask = waterwalkingMask;
        }
        if (Game.instance.gameData.player.worldmap.isFlying.Value) {
            castMask = flyingMask;
        }
        Vector3 position = rb.transform.position;
        Vector3 direction = moveTarget - position;
        float dirLength = direction.magnitude;
        // Sweeps a circle of the body's radius along the whole path to the target, keeping up to 8
        // hits.
        moveHits = Physics2D.CircleCastNonAlloc(new Vector2(position.x, position.y), rbSpace.radius, direction, moveCastResults, dirLength, castMask);
        Vector3 newTarget = Vector3.Lerp(position, moveTarget, (dirLength - 0.25f) / dirLength);
        line.SetPosition(0, position);
        line.SetPosition(1, newTarget);

        bool targeted = targetedEnemy != null;
        line.endColor = line.startColor = targeted ?
                Game.instance.staticGameData.values.colors.targetingLineColor :
                Game.instance.staticGameData.values.colors.normalLineColor;
        // When blocked, the first line stops at the first hit's centroid and the second line, in
        // the blocked colour, shows the rest of the path.
        if (moveHits > 0) {
            line2.enabled = true;
            Vector2 center = moveCastResults[0].centroid;
            line.SetPosition(1, center);
            line2.SetPosition(0, center);
            line2.SetPosition(1, newTarget);
            line2.endColor = line2.startColor = targeted ?
                    Game.instance.staticGameData.values.colors.blockedTargetingLineColor :
                    Game.instance.staticGameData.values.colors.blockedLineColor; 
        } else {
            line2.enabled = false;
        }
    }

    public void TeleportTo(Vector3 pos) {
        // Rigidbody, transform and shared data are all set together so no reader sees the old
        // position before TELEPORTED is published.
        rb.position = pos;
        transform.position = pos;
        Game.instance.gameData.player.worldmap.position.Value = pos;
        Game.gameStream.Publish(new PlayerEvent {
            type = PlayerEvent.EventType.TELEPORTED
        });
    }

    private void Untarget() {
        // Tells the enemy to drop its targeted state before forgetting it.
        if (targetedEnemy != null) {
            targetedEnemy.SetTargeted(false);
            targetedEnemy = null;
        }
    }

    public void Hide() {
        playerMoveMarkerSprite.gameObject.SetActive(false);
        // Parks the body far from the play area and hides the marker; Show restores only the
        // marker, and the body stays until something moves it.
        rb.position = new Vector2(-1000f, 0f);
    }

    public void Show() {
        playerMoveMarkerSprite.gameObject.SetActive(true);
    }

    /// <summary>
    /// Returns to a grounded idle, facing right, with default speed, colliders on and all controls
    /// unlocked; unlike Respawn, it leaves position, health and mana untouched.
    /// </summary>
    public void Reset() {
        bodyTint.Reset();
        Game.instance.gameData.player.worldmap.maxMoveSpeed.baseValue = Game.instance.staticGameData.values.playerStats.moveSpeed;
        Game.instance.gameData.player.worldmap.isFlying.Value = false;
        Game.instance.gameData.player.worldmap.isLanding.Value = false;
        Game.instance.gameData.player.worldmap.isMoving.Value = false;
        Game.instance.gameData.player.worldmap.isTakingOff.Value = false;
        gameObject.layer = playerMoverLayer;
        hitBox.gameObject.SetActive(true);
        collector.gameObject.SetActive(true);
        Game.instance.ResetFeatureControl(FeatureControls.Triggers);
        Untarget();
        animator.SetBool(isRunningHash, false);
        animator.SetBool(isAttackingHash, false);
        animator.SetBool(isDashingHash, false);

        animator.ResetTrigger(dieHash);
        animator.ResetTrigger(wakeHash);
        animator.ResetTrigger(hitHash);
        animator.ResetTrigger(flyHash);
        animator.ResetTrigger(landHash);


        animator.Play(idleHash, -1, 0f);
        UpdateFacing(Vector3.right);
        IsDead = false;
        canMove = true;
        canAttack = canDash = true;
    }
}
