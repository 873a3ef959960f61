/*
 * Drives one enemy rabbit. Its stats are scaled when it is enabled, and it walks left to an x that
 * depends on its lane. Then a coroutine chain chosen by sortRabbit finds turtles with linecasts
 * and attacks, shoots, heals, charges, teleports, summons or bombs. The chains restart themselves
 * through StartCoroutine, so StopAllCoroutines cancels whatever the rabbit is doing at once.
 * RabbitSkill applies damage and spawns projectiles when Spine animation events fire. Movement
 * state is held in status and stun and applied only through CheckStatus. On death the rabbit
 * updates GameController's counters, may end the wave, and deactivates back into its pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using Spine;

/// <summary>
/// Pooled rabbits are reused, so OnEnable and LoadSkeleton reset all per-life state. The Inspector
/// references below (skeletonAnimation, body, col, effectStun, myRenderer, meshRenderer) are used
/// without null checks, apart from the one effectStun test in OnEnable.
/// </summary>
public class RabbitController : MonoBehaviour {

    /// <summary>
    /// Selects the behaviour in CheckTranform, RabbitSkill, Update and the death code. The values
    /// handled are 1 to 12. Any other value walks to the target and then does nothing more.
    /// </summary>
    public int sortRabbit;
    /// <summary>
    /// Base health before scaling. OnEnable derives healthPoint from it by star level or play mode.
    /// </summary>
    public int totalHealth;
    [HideInInspector]
    public int healthPoint;
    /// <summary>
    /// Base damage, scaled into damage the same way totalHealth is scaled into healthPoint.
    /// </summary>
    public int totalDamage;
    [HideInInspector]
    public int damage;
    /// <summary>
    /// Seconds between cycles for the ranged loops, the Giant and the Balloon. It is also the
    /// cooldown loaded into reTime by Healing, Ninja and Knight, and the Bomber's wait before
    /// exploding.
    /// </summary>
    public float coolDown;
    /// <summary>
    /// Length of the far linecast, reach of the type 3 melee, and radius of the heal and Bomber
    /// circles.
    /// </summary>
    public float rangeAttack;
    public float speed;
    [HideInInspector]
    public int stun;
    public Renderer myRenderer;
    public Rigidbody2D body;
    public Collider2D col;
    public GameObject effectStun;
    /// <summary>
    /// Lane 1 to 5. It sets sortingOrder and the target x offset, tags spawned effects with a lane,
    /// and is rewritten when the Ninja teleports.
    /// </summary>
    public int line;
    /// <summary>
    /// True while frozen. timeMove is the remaining freeze time, and Update counts it down.
    /// </summary>
    bool cantMove;
    float timeMove;
    /// <summary>
    /// 0 is walking, 1 is inside an attack loop, 2 is halted (dead, teleporting or game over). It
    /// selects the outer branch of CheckStatus.
    /// </summary>
    int status;
    [HideInInspector]
    public Vector2 target;

    /// <summary>
    /// Spine clip names chosen in the Inspector. RabbitSkill matches the three event names below by
    /// name.
    /// </summary>
    [SpineAnimation]
    public string idle;
    [SpineAnimation]
    public string attack;
    [SpineAnimation]
    public string shoot;
    [SpineAnimation]
    public string walk;
    [SpineAnimation]
    public string dead;
    [SpineAnimation]
    public string skill1;
    [SpineAnimation]
    public string skill2;
    [SpineAnimation]
    public string skill3;
    /// <summary>
    /// Bone whose world position is the spawn point for projectiles and the heal effect.
    /// </summary>
    [SpineBone]
    public string effectPlace;
    [SpineEvent]
    public string eventAttack;
    [SpineEvent]
    public string eventShoot;
    [SpineEvent]
    public string eventSkill;
    public SkeletonAnimation skeletonAnimation;
    public MeshRenderer meshRenderer;

    /// <summary>
    /// Turtle layers. Every collider hit on it is expected to carry TurtleController.
    /// </summary>
    public LayerMask mask;
    /// <summary>
    /// Tower layer. Hits on it must carry ChiefController.
    /// </summary>
    public LayerMask maskFinish;
    /// <summary>
    /// The heal expects RabbitController on colliders found on this layer, and WizardAttack expects
    /// SlotUseCheck on them.
    /// </summary>
    public LayerMask maskSpecial;
    /// <summary>
    /// Current health. addRabbitHealth ignores hits once it is zero or less, so the death path runs
    /// once per life.
    /// </summary>
    int realHealth;
    /// <summary>
    /// Countdown shared by whichever cooldown flag this type uses. Update decrements it only while
    /// that flag is set.
    /// </summary>
    float reTime;
    float slowTime;
    /// <summary>
    /// 1 while a slow is counting down in Update. slowTime holds the seconds left.
    /// </summary>
    int slow;
    [HideInInspector]
    public bool skillBack;
    /// <summary>
    /// Seconds left before Update clears skillBack.
    /// </summary>
    float pushTime;
    bool stop;
    bool healingCheck;
    bool ninjaCheck;
    bool shamanCheck;
    bool knightCheck;
    /// <summary>
    /// Knight sets knightRun so that Update moves the rabbit toward knightTarget. Update then sets
    /// knightFinish, which releases Knight's WaitUntil.
    /// </summary>
    bool knightRun;
    bool knightFinish;
    Vector2 knightTarget;
    /// <summary>
    /// Created in LoadSkeleton. BeAttacked writes the flash colour and alpha into it.
    /// </summary>
    MaterialPropertyBlock block;
    int fillAlpha;
    int fillColor;
    Bone eventBone;
    GameObject ef;
    /// <summary>
    /// Scratch references, overwritten by the latest hit turtle, spawned projectile or summoned
    /// rabbit.
    /// </summary>
    RabbitController rabbitController;
    TurtleController turtleController;
    BulletRabbit bulletRabbit;
    BulletRabbitWizard bulletRabbitWizard;
    BombBalloon bombBalloon;
    Spine.AnimationState animationState;
    Skeleton skeleton;
    GameObject rabbitRevival;
    SlotUseCheck slotUseCheck;
    /// <summary>
    /// Where RandomCoin places a coin. It is set just before each call.
    /// </summary>
    Vector3 coinPosition;
    /// <summary>
    /// Level 1 to 3, which picks the slow factor in CheckStatus. Any other value leaves speed and
    /// clip rate unchanged.
    /// </summary>
    int slowlevel;

    /// <summary>
    /// Resets the rabbit on every activation, but only while a GameController exists and the game
    /// is in play. In any other state nothing is reset and no walk starts.
    /// </summary>
    private void OnEnable()
    {
        if(GameController.gameController != null)
        {
            if(GameController.gameController.gs == GameController.GameState.play)
            {
                // sortPlay 1 scales by star level: 0 keeps base values, 1 gives 120% and 2 gives
                // 150%. Integer division rounds down, so totalHealth 7 at star 1 becomes 840 / 100
                // = 8. Any other star value leaves the previous life's numbers.
                if (GameController.gameController.sortPlay == 1)
                {
                    switch (GameController.gameController.currentstar)
                    {
                        case 0:
                            healthPoint = totalHealth;
                            damage = totalDamage;
                            break;

                        case 1:
                            healthPoint = totalHealth * 120 / 100;
                            damage = totalDamage * 120 / 100;
                            break;

                        case 2:
                            healthPoint = totalHealth * 150 / 100;
                            damage = totalDamage * 150 / 100;
                            break;
                    }

                    // letThemDown takes off 10% of the scaled value, rounded down, so 120 becomes
                    // 120 - 12 = 108.
                    if (GameController.gameController.letThemDown)
                    {
                        healthPoint -= healthPoint * 10 / 100;
                        damage -= damage * 10 / 100;
                    }
                }
                else if(GameController.gameController.sortPlay == 2)
                {
                    // sortPlay 2 always uses 150%, the same as the top star. Any other sortPlay
                    // keeps whatever healthPoint and damage already held.
                    healthPoint = totalHealth * 150 / 100;
                    damage = totalDamage * 150 / 100;

                    if (GameController.gameController.letThemDown)
                    {
                        healthPoint -= healthPoint * 10 / 100;
                        damage -= damage * 10 / 100;
                    }
                }

                // Each life starts at full scaled health.
                realHealth = healthPoint;

                switch (line)
                {
                    case 1:
                        target = new Vector2(GameController.gameController.rightPoint.position.x, this.transform.position.y);
                        break;

                    case 2:
                        target = new Vector2(GameController.gameController.rightPoint.position.x - 0.125f, this.transform.position.y);
                        break;

                    case 3:
                        target = new Vector2(GameController.gameController.rightPoint.position.x - 0.25f, this.transform.position.y);
                        break;

                    case 4:
                        target = new Vector2(GameController.gameController.rightPoint.position.x - 0.375f, this.transform.position.y);
                        break;

                    case 5:
                        target = new Vector2(GameController.gameController.rightPoint.position.x - 0.5f, this.transform.position.y);
                        break;
                }

                // z follows x at -0.01 per unit, so x = 3 gives z = -0.03. Update reapplies this
                // every frame, so depth order tracks horizontal position.
                this.transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.x * -0.01f);

                // The death path disables the collider, so a reused rabbit needs it back before
                // linecasts and triggers can find it again.
                if (!col.isActiveAndEnabled)
                {
                    col.enabled = true;
                }

                if(effectStun != null)
                {
                    effectStun.GetComponent<EffectStunRabbit>().line = line;
                }

                // Clearing every skill flag here means a reused rabbit starts with all its skills
                // ready, whatever cooldowns it had in its last life.
                stop = false;
                skillBack = false;
                healingCheck = false;
                ninjaCheck = false;
                shamanCheck = false;
                knightCheck = false;
                knightRun = false;
                knightFinish = false;
                // Walking and detection start from LoadSkeleton after its delay, not here.
                StartCoroutine(LoadSkeleton());
            }
        }
    }

    void Start()
    {
        // Caches the Spine state. On the first activation OnEnable runs before Start, so OnEnable
        // itself never touches animationState; LoadSkeleton uses it only after its wait.
        animationState = skeletonAnimation.AnimationState;
        skeleton = skeletonAnimation.Skeleton;
    }

    IEnumerator LoadSkeleton()
    {
        // Waiting 0.2 s means Start has already cached animationState and skeleton before the
        // event hook and CheckStatus use them.
        yield return new WaitForSeconds(0.2f);
        myRenderer.sortingOrder = line;
        block = new MaterialPropertyBlock();
        meshRenderer.SetPropertyBlock(block);
        fillAlpha = Shader.PropertyToID("_FillAlpha");
        fillColor = Shader.PropertyToID("_FillColor");
        // The handler is added once per enable. OnDisable removes it during play, so a reused
        // rabbit does not receive each event twice.
        animationState.Event += RabbitSkill;
        status = 0;
        stun = 0;
        // With status and stun at 0, this call sets the walk velocity and starts the CheckTranform
        // chain.
        CheckStatus(0f, false);
    }

    /// <summary>
    /// Pairs with LoadSkeleton: clears Spine tracks and detaches the event handler. Nothing happens
    /// outside the play state.
    /// </summary>
    private void OnDisable()
    {
        if(GameController.gameController != null)
        {
            if (GameController.gameController.gs == GameController.GameState.play)
            {
                animationState.ClearTracks();
                animationState.Event -= RabbitSkill;
            }
        }
    }

    void Update()
    {
        // Reapplied every frame so that physics motion, the knight charge and teleports all keep
        // depth tied to x.
        transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.x * -0.01f);

        // GameLose sets stop at the end of this same frame, so Update starts only one GameLose.
        if (!stop && GameController.gameController.lose)
        {
            StartCoroutine(GameLose());
        }

        // Slow lasts while slowTime counts down. CheckSlow sets it to 2 seconds and then restores
        // normal walking, unless a stun is running; its own end restores the walk.
        if (slow == 1)
        {
            slowTime -= Time.deltaTime;
            if (slowTime <= 0)
            {
                // When a freeze is also running, the walk is left for the freeze's end to restore.
                slow = 0;
                if (!cantMove)
                {
                    stun = 0;
                    CheckStatus(0f, false);
                }
            }
        }

        // End of a freeze. Resetting status to 0 makes CheckStatus set the walk and start a fresh
        // CheckTranform chain. That is how detection resumes after the freeze's StopAllCoroutines.
        if (cantMove)
        {
            timeMove -= Time.deltaTime;
            if (timeMove <= 0)
            {
                cantMove = false;
                stun = 0;
                status = 0;
                CheckStatus(0f, false);
            }
        }

        // Update only clears skillBack after pushTime runs out. PushBack and ReTimeSkill are what
        // raise it.
        if (skillBack)
        {
            pushTime -= Time.deltaTime;
            if (pushTime <= 0)
            {
                skillBack = false;
            }
        }

        // Per-type skill cooldowns. The flag stays true while reTime runs down. Healing, Ninja,
        // Knight and ShamanRevival write to it.
        switch (sortRabbit)
        {
            case 5:
                if (healingCheck)
                {
                    reTime -= Time.deltaTime;
                    if (reTime <= 0)
                    {
                        healingCheck = false;
                    }
                }
                break;

            case 6:
                if (ninjaCheck)
                {
                    reTime -= Time.deltaTime;
                    if (reTime <= 0)
                    {
                        ninjaCheck = false;
                    }
                }
                break;

            case 7:
                if (knightCheck)
                {
                    reTime -= Time.deltaTime;
                    if (reTime <= 0)
                    {
                        knightCheck = false;
                    }
                }

                // The charge moves 0.04 units per frame toward the stored turtle position. It ends
                // once the rabbit's x is no more than 0.75 beyond the target's x, which includes
                // any point to its left.
                if (knightRun)
                {
                    transform.position = Vector2.MoveTowards(this.transform.position, knightTarget, 0.04f);
                    this.transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.x * -0.01f);
                    if(this.transform.position.x - knightTarget.x <= 0.75f)
                    {
                        knightRun = false;
                        knightFinish = true;
                    }
                }
                break;

            case 10:
                if (shamanCheck)
                {
                    reTime -= Time.deltaTime;
                    if (reTime <= 0)
                    {
                        shamanCheck = false;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Spine event handler subscribed in LoadSkeleton. The coroutines only play clips; hits and
    /// projectiles happen here when a clip reaches the named event. A clip that lacks its event
    /// therefore deals no damage.
    /// </summary>
    void RabbitSkill(TrackEntry entry, Spine.Event e)
    {
        if (e.Data.name == eventShoot)
        {
            // The spawn point is the effectPlace bone, converted from skeleton space to world
            // space through the SkeletonAnimation transform.
            eventBone = skeleton.FindBone(effectPlace);
            Vector3 pos = skeletonAnimation.transform.TransformPoint(new Vector3(eventBone.WorldX, eventBone.WorldY));
            switch (sortRabbit)
            {
                case 2:
                    SoundController.instance.PlaySound(soundGame.gunShoot);
                    // Each pooled bullet gets damage and lane before SetActive, and types 2, 4 and
                    // 10 differ only in the pool they draw from.
                    GameObject ggun = ObjectPoolerManager.Instance.bulletRabbitPooler.GetPooledObject();
                    ggun.transform.position = pos;
                    bulletRabbit = ggun.GetComponent<BulletRabbit>();
                    bulletRabbit.damage = damage;
                    bulletRabbit.line = line;
                    ggun.SetActive(true);
                    break;

                case 4:
                    SoundController.instance.PlaySound(soundGame.gunShoot);
                    GameObject gpoi = ObjectPoolerManager.Instance.bulletPoisonPooler.GetPooledObject();
                    gpoi.transform.position = pos;
                    bulletRabbit = gpoi.GetComponent<BulletRabbit>();
                    bulletRabbit.damage = damage;
                    bulletRabbit.line = line;
                    gpoi.SetActive(true);
                    break;

                // Healing shot: the heal effect appears 0.5 left of and 0.5 above the bone. Then
                // every maskSpecial collider within rangeAttack of this rabbit gains 10 health.
                // That includes this rabbit if its own collider is on that layer.
                case 5:
                    GameObject gheal = ObjectPoolerManager.Instance.skinHealingPooler.GetPooledObject();
                    gheal.GetComponent<EffectRabbit>().line = line;
                    gheal.transform.position = new Vector2(pos.x - 0.5f, pos.y + 0.5f);
                    gheal.SetActive(true);

                    Collider2D[] chelp = Physics2D.OverlapCircleAll(this.transform.position, rangeAttack, maskSpecial);
                    if (chelp.Length > 0)
                    {
                        for (int i = 0; i < chelp.Length; i++)
                        {
                            // Each collider found must carry RabbitController. The gain is capped
                            // at that rabbit's healthPoint.
                            chelp[i].gameObject.GetComponent<RabbitController>().helpRabbitHealth(10);

                            GameObject geffrab = ObjectPoolerManager.Instance.effectHealingPooler.GetPooledObject();
                            geffrab.transform.position = new Vector2(chelp[i].gameObject.transform.position.x - 0.2f, chelp[i].gameObject.transform.position.y);
                            // The effect uses the healed rabbit's lane, not this one's.
                            geffrab.GetComponent<EffectRabbit>().line = chelp[i].gameObject.GetComponent<RabbitController>().line;
                            geffrab.SetActive(true);
                        }
                    }

                    break;

                case 9:
                    SoundController.instance.PlaySound(soundGame.archerShoot);
                    GameObject gbomb = ObjectPoolerManager.Instance.bombBalloonPooler.GetPooledObject();
                    gbomb.transform.position = pos;
                    bombBalloon = gbomb.GetComponent<BombBalloon>();
                    // The bomb lands one unit below the bone, with a z derived from rightPoint's x
                    // by the same -0.01 rule.
                    bombBalloon.finishTrans = new Vector3(pos.x, pos.y - 1, GameController.gameController.rightPoint.position.x * -0.01f);
                    bombBalloon.damage = damage;
                    bombBalloon.line = line;
                    gbomb.SetActive(true);
                    break;

                case 10:
                    SoundController.instance.PlaySound(soundGame.gunShoot);
                    GameObject gshaman = ObjectPoolerManager.Instance.bulletRabbitShamanPooler.GetPooledObject();
                    gshaman.transform.position = pos;
                    bulletRabbit = gshaman.GetComponent<BulletRabbit>();
                    bulletRabbit.damage = damage;
                    bulletRabbit.line = line;
                    gshaman.SetActive(true);
                    break;
            }
        }

        // Skill events: type 7 hits the first turtle within one unit for triple damage, type 8
        // starts the lightning, and type 10 starts the summon.
        if (e.Data.name == eventSkill)
        {
            switch (sortRabbit)
            {
                case 7:
                    SoundController.instance.PlaySound(soundGame.knightAttack);
                    RaycastHit2D hitkight = Physics2D.Linecast(transform.position, new Vector2(transform.position.x - 1f, transform.position.y), mask);
                    if (hitkight.collider != null)
                    {
                        turtleController = hitkight.collider.gameObject.GetComponent<TurtleController>();
                        turtleController.Shocked();
                        turtleController.addTurtleHealth(damage * 3);
                    }
                    break;

                case 8:
                    StartCoroutine(WizardAttack());
                    break;

                case 10:
                    StartCoroutine(ShamanSkill());
                    break;
            }
        }

        // Attack events: each type linecasts one unit left on mask. Only the first turtle hit is
        // flashed and given damage through addTurtleHealth.
        if (e.Data.name == eventAttack)
        {
            switch (sortRabbit)
            {
                case 1:
                    SoundController.instance.PlaySound(soundGame.rabbitNormalAttack);
                    RaycastHit2D hitrab = Physics2D.Linecast(transform.position, new Vector2(transform.position.x - 1f, transform.position.y), mask);
                    if (hitrab.collider != null)
                    {
                        turtleController = hitrab.collider.gameObject.GetComponent<TurtleController>();
                        turtleController.Shocked();
                        turtleController.addTurtleHealth(damage);
                    }
                    break;

                case 2:
                    SoundController.instance.PlaySound(soundGame.rabbitNormalAttack);
                    RaycastHit2D hitgun = Physics2D.Linecast(transform.position, new Vector2(transform.position.x - 1f, transform.position.y), mask);
                    if (hitgun.collider != null)
                    {
                        turtleController = hitgun.collider.gameObject.GetComponent<TurtleController>();
                        turtleController.Shocked();
                        turtleController.addTurtleHealth(damage);

                    }
                    break;

                case 3:
                    SoundController.instance.PlaySound(soundGame.rabbitNormalAttack);
                    // The Giant's reach is rangeAttack rather than one unit.
                    RaycastHit2D hitgiant = Physics2D.Linecast(transform.position, new Vector2(transform.position.x - rangeAttack, transform.position.y), mask);
                    if (hitgiant.collider != null)
                    {
                        turtleController = hitgiant.collider.gameObject.GetComponent<TurtleController>();

                        // Range(1, 5) returns 1 to 4, so one hit in four deals a fixed 500 instead
                        // of damage.
                        int chance = UnityEngine.Random.Range(1, 5);
                        if (chance == 1)
                        {
                            turtleController.Shocked();
                            turtleController.addTurtleHealth(500);
                        }

                        if (chance != 1)
                        {
                            turtleController.Shocked();
                            turtleController.addTurtleHealth(damage);
                        }
                    }
                    break;

                case 4:
                    SoundController.instance.PlaySound(soundGame.rabbitNormalAttack);
                    RaycastHit2D hitpoi = Physics2D.Linecast(transform.position, new Vector2(transform.position.x - 1f, transform.position.y), mask);
                    if (hitpoi.collider != null)
                    {
                        turtleController = hitpoi.collider.gameObject.GetComponent<TurtleController>();
                        turtleController.Shocked();
                        turtleController.addTurtleHealth(damage);
                    }
                    break;

                case 5:
                    SoundController.instance.PlaySound(soundGame.rabbitNormalAttack);
                    RaycastHit2D hitheal = Physics2D.Linecast(transform.position, new Vector2(transform.position.x - 1f, transform.position.y), mask);
                    if (hitheal.collider != null)
                    {
                        turtleController = hitheal.collider.gameObject.GetComponent<TurtleController>();
                        turtleController.Shocked();
                        turtleController.addTurtleHealth(damage);
                    }
                    break;

                case 6:
                    SoundController.instance.PlaySound(soundGame.ninjaAttack);
                    RaycastHit2D hitnin = Physics2D.Linecast(transform.position, new Vector2(transform.position.x - 1f, transform.position.y), mask);
                    if (hitnin.collider != null)
                    {
                        turtleController = hitnin.collider.gameObject.GetComponent<TurtleController>();
                        turtleController.Shocked();
                        turtleController.addTurtleHealth(damage);
                    }
                    break;

                case 7:
                    SoundController.instance.PlaySound(soundGame.ninjaAttack);
                    RaycastHit2D hitkni = Physics2D.Linecast(transform.position, new Vector2(transform.position.x - 1f, transform.position.y), mask);
                    if (hitkni.collider != null)
                    {
                        turtleController = hitkni.collider.gameObject.GetComponent<TurtleController>();
                        turtleController.Shocked();
                        turtleController.addTurtleHealth(damage);
                    }
                    break;

                case 8:
                    SoundController.instance.PlaySound(soundGame.rabbitNormalAttack);
                    RaycastHit2D hitwiz = Physics2D.Linecast(transform.position, new Vector2(transform.position.x - 1f, transform.position.y), mask);
                    if (hitwiz.collider != null)
                    {
                        turtleController = hitwiz.collider.gameObject.GetComponent<TurtleController>();
                        turtleController.Shocked();
                        turtleController.addTurtleHealth(damage);
                    }
                    break;

                case 10:
                    SoundController.instance.PlaySound(soundGame.rabbitNormalAttack);
                    RaycastHit2D hitsham = Physics2D.Linecast(transform.position, new Vector2(transform.position.x - 1f, transform.position.y), mask);
                    if (hitsham.collider != null)
                    {
                        turtleController = hitsham.collider.gameObject.GetComponent<TurtleController>();
                        turtleController.Shocked();
                        turtleController.addTurtleHealth(damage);
                    }
                    break;

                case 11:
                    SoundController.instance.PlaySound(soundGame.rabbitNormalAttack);
                    RaycastHit2D hitassas = Physics2D.Linecast(transform.position, new Vector2(transform.position.x - 1f, transform.position.y), mask);
                    if (hitassas.collider != null)
                    {
                        turtleController = hitassas.collider.gameObject.GetComponent<TurtleController>();
                        turtleController.Shocked();
                        turtleController.addTurtleHealth(damage);
                    }
                    break;

                case 12:
                    SoundController.instance.PlaySound(soundGame.ninjaAttack);
                    RaycastHit2D hitdasha = Physics2D.Linecast(transform.position, new Vector2(transform.position.x - 1f, transform.position.y), mask);
                    if (hitdasha.collider != null)
                    {
                        turtleController = hitdasha.collider.gameObject.GetComponent<TurtleController>();
                        turtleController.Shocked();
                        turtleController.addTurtleHealth(damage);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Applies status and stun, which callers set first, to velocity, clip speed and the stun
    /// effect. timer is the freeze length and beStun shows the effect; both count only when stun is
    /// 2.
    /// </summary>
    public void CheckStatus(float timer, bool beStun)
    {
        // Compared against beStun below, so true shows the stun effect and false hides it.
        bool check = true;
        switch (status)
        {
            //di chuyen
            case 0:
                switch (stun)
                {
                    // Normal walk at full speed to the left. Every call that reaches this branch
                    // starts another CheckTranform chain.
                    case 0:
                        cantMove = false;
                        effectStun.SetActive(false);
                        animationState.SetAnimation(0, walk, true);
                        animationState.TimeScale = 1f;
                        body.velocity = new Vector2(-1 * speed, 0f);
                        StartCoroutine(CheckTranform());
                        break;

                    // Slowed walk, applied only when no freeze is active. For example, slowlevel 2
                    // with speed 2 gives a 0.55 clip rate and a velocity of -1.1.
                    case 1:
                        if (!cantMove)
                        {
                            switch (slowlevel)
                            {
                                case 1:
                                    animationState.TimeScale = 0.6f;
                                    body.velocity = new Vector2(-0.6f * speed, 0f);
                                    break;

                                case 2:
                                    animationState.TimeScale = 0.55f;
                                    body.velocity = new Vector2(-0.55f * speed, 0f);
                                    break;

                                case 3:
                                    animationState.TimeScale = 0.5f;
                                    body.velocity = new Vector2(-0.5f * speed, 0f);
                                    break;
                            }
                        }
                        break;

                    // Freeze. The first freeze stops every coroutine, which ends any attack or
                    // detection chain. A later freeze only resets timeMove, so the latest timer
                    // wins. Update ends the freeze and restarts the walk.
                    case 2:
                        if (!cantMove)
                        {
                            StopAllCoroutines();
                            animationState.TimeScale = 0f;
                            body.velocity = new Vector2(0, 0);
                            timeMove = timer;
                            cantMove = true;
                        }
                        if (cantMove)
                        {
                            timeMove = timer;
                        }
                        if (beStun == false)
                        {
                            effectStun.SetActive(false);
                        }
                        else if (beStun == check)
                        {
                            effectStun.SetActive(true);
                        }
                        break;
                }
                break;

            //ban thuong
            case 1:
                switch (stun)
                {
                    case 0:
                        cantMove = false;
                        effectStun.SetActive(false);
                        animationState.TimeScale = 1f;
                        body.velocity = new Vector2(0, 0);
                        break;

                    // Slowed while attacking: only the clips slow down, so attack cycles that wait
                    // for a clip to complete take longer.
                    case 1:
                        if (!cantMove)
                        {
                            switch (slowlevel)
                            {
                                case 1:
                                    animationState.TimeScale = 0.6f;
                                    break;

                                case 2:
                                    animationState.TimeScale = 0.55f;
                                    break;

                                case 3:
                                    animationState.TimeScale = 0.5f;
                                    break;
                            }
                            body.velocity = new Vector2(0, 0);
                        }
                        break;

                    // A freeze during an attack works the same as during a walk, and the attack
                    // loop it stops is not resumed when the freeze ends; Update restarts the walk
                    // instead.
                    case 2:
                        //tam thoi
                        if (!cantMove)
                        {
                            StopAllCoroutines();
                            animationState.TimeScale = 0f;
                            body.velocity = new Vector2(0, 0);
                            timeMove = timer;
                            cantMove = true;
                        }
                        if (cantMove)
                        {
                            timeMove = timer;
                        }
                        if (beStun == false)
                        {
                            effectStun.SetActive(false);
                        }
                        else if (beStun == check)
                        {
                            effectStun.SetActive(true);
                        }
                        break;
                }
                break;
            // Halted: there is no stun handling here, so a slow or freeze requested in this state
            // does nothing.
            case 2:
                effectStun.SetActive(false);
                cantMove = false;
                animationState.TimeScale = 1;
                body.velocity = new Vector2(0, 0);
                break;
        }
    }

    /// <summary>
    /// Polls once per frame until the rabbit passes target.x, then starts the detection loop for
    /// its type. Each poll starts a new coroutine instead of looping. If x ever equals target.x
    /// exactly, neither branch runs and the chain stops.
    /// </summary>
    IEnumerator CheckTranform()
    {
        if (this.transform.position.x > target.x)
        {
            yield return new WaitForEndOfFrame();
            StartCoroutine(CheckTranform());
        }
        else if (this.transform.position.x < target.x)
        {
            // Types 1, 3, 6, 11 and 12 share the melee detector, and types 2 and 4 share the
            // shooter detector.
            switch (sortRabbit)
            {
                case 1:
                    StartCoroutine(CheckRayCastNear());
                    break;

                case 2:
                    StartCoroutine(CheckRayCastShoot());
                    break;

                case 3:
                    StartCoroutine(CheckRayCastNear());
                    break;

                case 4:
                    StartCoroutine(CheckRayCastShoot());
                    break;

                case 5:
                    StartCoroutine(CheckRayCastHeal());
                    break;

                case 6:
                    StartCoroutine(CheckRayCastNear());
                    break;

                case 7:
                    StartCoroutine(CheckRayCastKnight());
                    break;

                case 8:
                    StartCoroutine(CheckRayCastWizard());
                    break;

                case 9:
                    StartCoroutine(CheckRayCastBalloon());
                    break;

                case 10:
                    StartCoroutine(CheckRayCastShaman());
                    break;

                case 11:
                    StartCoroutine(CheckRayCastNear());
                    break;

                case 12:
                    StartCoroutine(CheckRayCastNear());
                    break;

                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Shooter detector for types 2 and 4, rechecked every 0.2 s. A turtle within 0.75 gets melee
    /// before any shot. Otherwise a turtle within rangeAttack starts Gunner or Poison. Both return
    /// here after their cooldown, so the choice is made again every cycle.
    /// </summary>
    IEnumerator CheckRayCastShoot()
    {
        yield return new WaitForSeconds(0.2f);

        bool checknearRay = Physics2D.Linecast(this.transform.position, new Vector2(this.transform.position.x - 0.75f, this.transform.position.y), mask);
        if (checknearRay)
        {
            status = 1;
            CheckStatus(0f, false);
            StartCoroutine(NormalAttack());
        }

        if (!checknearRay)
        {
            bool checkfarRay = Physics2D.Linecast(this.transform.position, new Vector2(this.transform.position.x - rangeAttack, this.transform.position.y), mask);
            if (checkfarRay)
            {
                status = 1;
                CheckStatus(0f, false);
                switch (sortRabbit)
                {
                    case 2:
                        StartCoroutine(Gunner());
                        break;

                    case 4:
                        StartCoroutine(Poison());
                        break;
                }
            }

            if (!checkfarRay)
            {
                StartCoroutine(CheckRayCastShoot());
            }
        }
    }

    /// <summary>
    /// Melee detector. It checks 0.75 units left at once, then every 0.2 s until a turtle is found.
    /// Type 3 then runs Giant and the other types run NormalAttack.
    /// </summary>
    IEnumerator CheckRayCastNear()
    {
        bool checknearRay = Physics2D.Linecast(this.transform.position, new Vector2(this.transform.position.x - 0.75f, this.transform.position.y), mask);
        if (checknearRay)
        {
            status = 1;
            CheckStatus(0f, false);
            switch (sortRabbit)
            {
                case 1:
                    StartCoroutine(NormalAttack());
                    break;

                case 3:
                    StartCoroutine(Giant());
                    break;

                case 6:
                    StartCoroutine(NormalAttack());
                    break;

                case 11:
                    StartCoroutine(NormalAttack());
                    break;

                case 12:
                    StartCoroutine(NormalAttack());
                    break;
            }


        }

        if (!checknearRay)
        {
            yield return new WaitForSeconds(0.2f);
            StartCoroutine(CheckRayCastNear());
        }
    }

    /// <summary>
    /// While healing is ready, it heals at once, with or without turtles nearby. During the
    /// cooldown it acts as a melee detector. After Healing, the restarted walk reaches this point
    /// again through CheckTranform.
    /// </summary>
    IEnumerator CheckRayCastHeal()
    {
        if (!healingCheck)
        {
            status = 1;
            CheckStatus(0f, false);
            StartCoroutine(Healing());
        }

        if (healingCheck)
        {
            bool checknearRay = Physics2D.Linecast(this.transform.position, new Vector2(this.transform.position.x - 0.75f, this.transform.position.y), mask);
            if (checknearRay)
            {
                status = 1;
                CheckStatus(0f, false);
                StartCoroutine(NormalAttack());
            }

            if (!checknearRay)
            {
                yield return new WaitForSeconds(0.2f);
                StartCoroutine(CheckRayCastHeal());
            }
        }
    }

    /// <summary>
    /// Melee comes first. A turtle only in far range starts the charge when knightCheck is clear.
    /// Otherwise the detector polls every 0.2 s while walking until the cooldown ends.
    /// </summary>
    IEnumerator CheckRayCastKnight()
    {
        bool checknearRay = Physics2D.Linecast(this.transform.position, new Vector2(this.transform.position.x - 0.75f, this.transform.position.y), mask);
        if (checknearRay)
        {
            status = 1;
            CheckStatus(0f, false);
            StartCoroutine(NormalAttack());
        }

        if (!checknearRay)
        {
            bool checkfarRay = Physics2D.Linecast(this.transform.position, new Vector2(this.transform.position.x - rangeAttack, this.transform.position.y), mask);
            if (!checkfarRay)
            {
                yield return new WaitForSeconds(0.2f);
                StartCoroutine(CheckRayCastKnight());
            }

            if (checkfarRay)
            {
                if (!knightCheck)
                {
                    status = 1;
                    // Zeroing stun makes CheckStatus clear cantMove and the stun effect before the
                    // charge begins.
                    stun = 0;
                    CheckStatus(0f, false);
                    StartCoroutine(Knight());
                }

                if (knightCheck)
                {
                    yield return new WaitForSeconds(0.2f);
                    StartCoroutine(CheckRayCastKnight());
                }
            }
        }
    }

    /// <summary>
    /// Same order as the knight: melee within 0.75, otherwise Wizard for a turtle within
    /// rangeAttack, otherwise poll again every 0.2 s.
    /// </summary>
    IEnumerator CheckRayCastWizard()
    {
        bool checknearRay = Physics2D.Linecast(this.transform.position, new Vector2(this.transform.position.x - 0.75f, this.transform.position.y), mask);
        if (checknearRay)
        {
            status = 1;
            CheckStatus(0f, false);
            StartCoroutine(NormalAttack());
        }

        if (!checknearRay)
        {
            bool checkfarRay = Physics2D.Linecast(this.transform.position, new Vector2(this.transform.position.x - rangeAttack, this.transform.position.y), mask);
            if (checkfarRay)
            {
                status = 1;
                CheckStatus(0f, false);
                StartCoroutine(Wizard());
            }

            if (!checkfarRay)
            {
                yield return new WaitForSeconds(0.2f);
                StartCoroutine(CheckRayCastWizard());
            }
        }
    }

    /// <summary>
    /// Casts 0.2 units straight up rather than to the left, so it reacts only to a turtle collider
    /// at the rabbit's own position. Then it starts Balloon.
    /// </summary>
    IEnumerator CheckRayCastBalloon()
    {
        bool checknearRay = Physics2D.Linecast(this.transform.position, new Vector2(this.transform.position.x, this.transform.position.y + 0.2f), mask);
        if (checknearRay)
        {
            status = 1;
            CheckStatus(0f, false);
            StartCoroutine(Balloon());
        }

        if (!checknearRay)
        {
            yield return new WaitForSeconds(0.2f);
            StartCoroutine(CheckRayCastBalloon());
        }
    }

    /// <summary>
    /// Melee first. With no melee target, a ready summon (shamanCheck false) starts ShamanRevival
    /// and the detector polls again. During the summon's 20 s cooldown, a turtle within rangeAttack
    /// starts ShamanShoot.
    /// </summary>
    IEnumerator CheckRayCastShaman()
    {
        bool checknearRay = Physics2D.Linecast(this.transform.position, new Vector2(this.transform.position.x - 0.75f, this.transform.position.y), mask);
        if (checknearRay)
        {
            status = 1;
            CheckStatus(0f, false);
            StartCoroutine(NormalAttack());
        }

        if (!checknearRay)
        {
            if (!shamanCheck)
            {
                StartCoroutine(ShamanRevival());
                yield return new WaitForSeconds(0.2f);
                StartCoroutine(CheckRayCastShaman());
            }

            if (shamanCheck)
            {
                bool checkfarRay = Physics2D.Linecast(this.transform.position, new Vector2(this.transform.position.x - rangeAttack, this.transform.position.y), mask);
                if (checkfarRay)
                {
                    status = 1;
                    CheckStatus(0f, false);
                    StartCoroutine(ShamanShoot());
                }

                if (!checkfarRay)
                {
                    yield return new WaitForSeconds(0.2f);
                    StartCoroutine(CheckRayCastShaman());
                }
            }
        }
    }

    /// <summary>
    /// Melee loop: attack plays once, and its attack event deals the damage. Then the rabbit idles
    /// for 1 s and repeats while a turtle stays within 0.75. When none is left, status 0 resumes
    /// the walk.
    /// </summary>
    IEnumerator NormalAttack()
    {
        yield return new WaitForEndOfFrame();
        RaycastHit2D hits = Physics2D.Linecast(this.transform.position, new Vector2(this.transform.position.x - 0.75f, this.transform.position.y), mask);

        if (hits.collider != null)
        {
            animationState.SetAnimation(0, attack, false);
            yield return new WaitForSpineAnimationComplete(animationState.GetCurrent(0));
            bool checknearRay = Physics2D.Linecast(this.transform.position, new Vector2(this.transform.position.x - 0.75f, this.transform.position.y), mask);

            if (checknearRay)
            {
                animationState.SetAnimation(0, idle, true);
                // This gap is a fixed 1 s and does not use coolDown.
                yield return new WaitForSeconds(1f);
                StartCoroutine(NormalAttack());
            }

            if (!checknearRay)
            {
                status = 0;
                CheckStatus(0f, false);
            }
        }

        if (hits.collider == null)
        {
            status = 0;
            CheckStatus(0f, false);
        }
    }

    /// <summary>
    /// Ranged loop: shoot plays and its shoot event fires the bullet. Then the rabbit idles for
    /// coolDown and hands back to CheckRayCastShoot if the turtle is still in range. Losing the
    /// turtle at any of the three checks resumes the walk.
    /// </summary>
    IEnumerator Gunner()
    {
        yield return new WaitForEndOfFrame();
        RaycastHit2D hits = Physics2D.Linecast(this.transform.position, new Vector2(this.transform.position.x - rangeAttack, this.transform.position.y), mask);

        if (hits.collider != null)
        {
            animationState.SetAnimation(0, shoot, false);
            yield return new WaitForSpineAnimationComplete(animationState.GetCurrent(0));
            bool checkfarRay = Physics2D.Linecast(this.transform.position, new Vector2(this.transform.position.x - rangeAttack, this.transform.position.y), mask);

            if (checkfarRay)
            {
                animationState.SetAnimation(0, idle, true);
                yield return new WaitForSeconds(coolDown);
                bool checkfarRayAgain = Physics2D.Linecast(this.transform.position, new Vector2(this.transform.position.x - rangeAttack, this.transform.position.y), mask);
                if (checkfarRayAgain)
                {
                    StartCoroutine(CheckRayCastShoot());
                }

                if (!checkfarRayAgain)
                {
                    status = 0;
                    CheckStatus(0f, false);
                }
            }

            if (!checkfarRay)
            {
                status = 0;
                CheckStatus(0f, false);
            }
        }

        if (hits.collider == null)
        {
            status = 0;
            CheckStatus(0f, false);
        }
    }

    /// <summary>
    /// Like NormalAttack, but it checks rangeAttack and waits coolDown between swings. The damage
    /// and the one-in-four fixed hit come from the attack event.
    /// </summary>
    IEnumerator Giant()
    {
        yield return new WaitForEndOfFrame();
        bool checkfarRay = Physics2D.Linecast(this.transform.position, new Vector2(this.transform.position.x - rangeAttack, this.transform.position.y), mask);

        if (checkfarRay)
        {
            animationState.SetAnimation(0, attack, false);
            yield return new WaitForSpineAnimationComplete(animationState.GetCurrent(0));
            bool checkfarRayAgain = Physics2D.Linecast(this.transform.position, new Vector2(this.transform.position.x - rangeAttack, this.transform.position.y), mask);
            if (checkfarRayAgain)
            {
                animationState.SetAnimation(0, idle, true);
                yield return new WaitForSeconds(coolDown);
                StartCoroutine(Giant());
            }

            if (!checkfarRayAgain)
            {
                status = 0;
                CheckStatus(0f, false);
            }
        }

        if (!checkfarRay)
        {
            status = 0;
            CheckStatus(0f, false);
        }
    }

    /// <summary>
    /// Same sequence as Gunner. Only the bullet pool chosen in RabbitSkill differs.
    /// </summary>
    IEnumerator Poison()
    {
        yield return new WaitForEndOfFrame();
        RaycastHit2D hits = Physics2D.Linecast(this.transform.position, new Vector2(this.transform.position.x - rangeAttack, this.transform.position.y), mask);

        if (hits.collider != null)
        {
            animationState.SetAnimation(0, shoot, false);
            yield return new WaitForSpineAnimationComplete(animationState.GetCurrent(0));
            bool checkfarRay = Physics2D.Linecast(this.transform.position, new Vector2(this.transform.position.x - rangeAttack, this.transform.position.y), mask);

            if (checkfarRay)
            {
                animationState.SetAnimation(0, idle, true);
                yield return new WaitForSeconds(coolDown);
                bool checkfarRayAgain = Physics2D.Linecast(this.transform.position, new Vector2(this.transform.position.x - rangeAttack, this.transform.position.y), mask);
                if (checkfarRayAgain)
                {
                    StartCoroutine(CheckRayCastShoot());
                }

                if (!checkfarRayAgain)
                {
                    status = 0;
                    CheckStatus(0f, false);
                }
            }

            if (!checkfarRay)
            {
                status = 0;
                CheckStatus(0f, false);
            }
        }

        if (hits.collider == null)
        {
            status = 0;
            CheckStatus(0f, false);
        }
    }

    /// <summary>
    /// Plays shoot, whose shoot event spawns the heal, then starts the cooldown and walks again.
    /// The non-looping walk set here is replaced by the looping one in CheckStatus.
    /// </summary>
    IEnumerator Healing()
    {
        yield return new WaitForEndOfFrame();
        animationState.SetAnimation(0, shoot, false);
        yield return new WaitForSpineAnimationComplete(animationState.GetCurrent(0));
        animationState.SetAnimation(0, walk, false);
        reTime = coolDown;
        healingCheck = true;
        status = 0;
        CheckStatus(0f, false);
    }

    /// <summary>
    /// Teleport dodge started by addRabbitHealth. status 2 stops motion, and the collider stays off
    /// through the three skill clips, so linecasts and triggers miss the rabbit while it moves.
    /// </summary>
    IEnumerator Ninja()
    {
        yield return new WaitForEndOfFrame();
        status = 2;
        CheckStatus(0f, false);
        col.enabled = false;
        animationState.SetAnimation(0, skill1, false);
        yield return new WaitForSpineAnimationComplete(animationState.GetCurrent(0));
        animationState.SetAnimation(0, skill2, false);
        yield return new WaitForSpineAnimationComplete(animationState.GetCurrent(0));

        // rand is the leftward jump, from 0 to 1 unit. The Vector2 positions below set z to 0
        // until Update reapplies the x-based depth.
        float rand = UnityEngine.Random.Range(0, 1f);

        // Lane gaps are not equal: 0.9 between lines 1 and 2, 0.95 between 2 and 3, and 1.05 between 3
        // and 4 and between 4 and 5. The outer lanes can only move inward. The middle lanes
        // go up or down, each with a 50% chance, since Range(1, 3) gives 1 or 2.
        switch (line)
        {
            case 1:
                transform.position = new Vector2(transform.position.x - rand, transform.position.y - 0.9f);
                line = 2;
                break;

            case 2:
                int directionFromLine2 = UnityEngine.Random.Range(1, 3);
                if(directionFromLine2 == 1)
                {
                    transform.position = new Vector2(transform.position.x - rand, transform.position.y + 0.9f);
                    line = 1;
                }

                if (directionFromLine2 == 2)
                {
                    transform.position = new Vector2(transform.position.x - rand, transform.position.y - 0.95f);
                    line = 3;
                }
                break;

            case 3:
                int directionFromLine3 = UnityEngine.Random.Range(1, 3);
                if (directionFromLine3 == 1)
                {
                    transform.position = new Vector2(transform.position.x - rand, transform.position.y + 0.95f);
                    line = 2;
                }

                if (directionFromLine3 == 2)
                {
                    transform.position = new Vector2(transform.position.x - rand, transform.position.y - 1.05f);
                    line = 4;
                }
                break;

            case 4:
                int directionFromLine4 = UnityEngine.Random.Range(1, 3);
                if (directionFromLine4 == 1)
                {
                    transform.position = new Vector2(transform.position.x - rand, transform.position.y + 1.05f);
                    line = 3;
                }

                if (directionFromLine4 == 2)
                {
                    transform.position = new Vector2(transform.position.x - rand, transform.position.y - 1.05f);
                    line = 5;
                }
                break;

            case 5:
                transform.position = new Vector2(transform.position.x - rand, transform.position.y + 1.05f);
                line = 4;
                break;
        }

        // Sorting order follows the new lane.
        myRenderer.sortingOrder = line;
        animationState.SetAnimation(0, skill3, false);
        yield return new WaitForSpineAnimationComplete(animationState.GetCurrent(0));
        // The cooldown starts only after landing. Until reTime runs out, further hits do not
        // trigger another teleport.
        reTime = coolDown;
        ninjaCheck = true;
        status = 0;
        stun = 0;
        CheckStatus(0f, false);
        col.enabled = true;
    }

    /// <summary>
    /// Charge skill. With the collider off, skill1 plays and then the first turtle within
    /// rangeAttack becomes the target. skill2 loops while Update moves the rabbit until
    /// knightFinish. skill3 plays if a turtle is then within 0.75, and its skill event deals triple
    /// damage.
    /// </summary>
    IEnumerator Knight()
    {
        yield return new WaitForEndOfFrame();
        col.enabled = false;
        knightFinish = false;
        animationState.TimeScale = 1f;
        animationState.SetAnimation(0, skill1, false);
        SoundController.instance.PlaySound(soundGame.knightStart);
        SoundController.instance.PlaySound(soundGame.knightWalk);
        yield return new WaitForSpineAnimationComplete(animationState.GetCurrent(0));

        RaycastHit2D hit = Physics2D.Linecast(this.transform.position, new Vector2(this.transform.position.x - rangeAttack, this.transform.position.y), mask);
        // If the turtle left range during skill1, no cooldown starts, so the next detection can
        // try the charge again.
        if (hit.collider != null)
        {
            // Vector2 is a value type, so this copies the position at this moment and a turtle
            // that moves is not followed.
            knightTarget = hit.collider.transform.position;
            animationState.SetAnimation(0, skill2, true);
            knightRun = true;
            yield return new WaitUntil(() => knightFinish == true);

            RaycastHit2D hits = Physics2D.Linecast(this.transform.position, new Vector2(this.transform.position.x - 0.75f, this.transform.position.y), mask);

            if (hits.collider != null)
            {
                animationState.SetAnimation(0, skill3, false);
                yield return new WaitForSpineAnimationComplete(animationState.GetCurrent(0));
            }

            reTime = coolDown;
            knightCheck = true;
        }
        // The collider is restored whether or not the charge took place.
        col.enabled = true;

        // A turtle within 0.75 after the charge sends control back to CheckRayCastKnight after 0.2
        // s, which will melee it. Otherwise the walk resumes.
        bool checknearRay = Physics2D.Linecast(this.transform.position, new Vector2(this.transform.position.x - 0.75f, this.transform.position.y), mask);
        if (checknearRay)
        {
            animationState.SetAnimation(0, idle, false);
            yield return new WaitForSeconds(0.2f);
            bool checknearRayAgain = Physics2D.Linecast(this.transform.position, new Vector2(this.transform.position.x - 0.75f, this.transform.position.y), mask);
            if (checknearRayAgain)
            {
                StartCoroutine(CheckRayCastKnight());
            }

            if (!checknearRayAgain)
            {
                status = 0;
                CheckStatus(0f, false);
            }
        }

        if (!checknearRay)
        {
            status = 0;
            CheckStatus(0f, false);
        }
    }

    /// <summary>
    /// Caster loop: shoot plays, and the lightning comes from the skill event handled in
    /// RabbitSkill. After coolDown the rabbit returns to CheckRayCastWizard if a turtle is still in
    /// range. Three range checks guard the clip, the idle and the hand-off.
    /// </summary>
    IEnumerator Wizard()
    {
        yield return new WaitForEndOfFrame();
        bool checkfarRay = Physics2D.Linecast(this.transform.position, new Vector2(this.transform.position.x - rangeAttack, this.transform.position.y), mask);
        if (checkfarRay)
        {
            animationState.SetAnimation(0, shoot, false);
            SoundController.instance.PlaySound(soundGame.priestStaff);
            yield return new WaitForSpineAnimationComplete(animationState.GetCurrent(0));
            bool checkfarRayAgain = Physics2D.Linecast(this.transform.position, new Vector2(this.transform.position.x - rangeAttack, this.transform.position.y), mask);
            if (checkfarRayAgain)
            {
                animationState.SetAnimation(0, idle, true);
                yield return new WaitForSeconds(coolDown);
                bool checkfarRayThirdTimes = Physics2D.Linecast(this.transform.position, new Vector2(this.transform.position.x - rangeAttack, this.transform.position.y), mask);
                if (checkfarRayThirdTimes)
                {
                    StartCoroutine(CheckRayCastWizard());
                }

                if (!checkfarRayThirdTimes)
                {
                    status = 0;
                    CheckStatus(0f, false);
                }
            }

            if (!checkfarRayAgain)
            {
                status = 0;
                CheckStatus(0f, false);
            }
        }

        if (!checkfarRay)
        {
            status = 0;
            CheckStatus(0f, false);
        }
    }

    /// <summary>
    /// Chain lightning. A 1.25-radius circle is centred 0.9 left of the first turtle within
    /// rangeAttack, and a bolt drops on every maskSpecial collider inside it, one every 0.02 s.
    /// </summary>
    IEnumerator WizardAttack()
    {
        yield return new WaitForEndOfFrame();
        RaycastHit2D hits = Physics2D.Linecast(this.transform.position, new Vector2(this.transform.position.x - rangeAttack, this.transform.position.y), mask);
        if(hits.collider != null)
        {
            SoundController.instance.PlaySound(soundGame.lightningEffect);
            Collider2D[] targets = Physics2D.OverlapCircleAll(new Vector2(hits.collider.gameObject.transform.position.x - 0.9f, hits.collider.gameObject.transform.position.y), 1.25f, maskSpecial);
            if (targets.Length > 0)
            {
                for (int i = 0; i < targets.Length; i++)
                {
                    yield return new WaitForSeconds(0.02f);
                    GameObject gwiz = ObjectPoolerManager.Instance.bulletRabbitWizardPooler.GetPooledObject();
                    bulletRabbitWizard = gwiz.GetComponent<BulletRabbitWizard>();
                    // Each bolt starts 12 right of and 15 above its target, and is given the
                    // target transform and the lane from that object's SlotUseCheck, which must be
                    // present.
                    gwiz.transform.position = new Vector2(targets[i].gameObject.transform.position.x + 12f, targets[i].gameObject.transform.position.y + 15f);
                    bulletRabbitWizard.targetObject = targets[i].gameObject.transform;
                    bulletRabbitWizard.line = targets[i].gameObject.GetComponent<SlotUseCheck>().line;
                    bulletRabbitWizard.check = true;
                    gwiz.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Bomb loop on track 1, so the clip on track 0 keeps playing underneath. The bomb comes from
    /// the shoot event case in RabbitSkill. One cycle lasts coolDown in total, 1 s plus coolDown -
    /// 1, so coolDown 3 drops one bomb every 3 s.
    /// </summary>
    IEnumerator Balloon()
    {
        yield return new WaitForEndOfFrame();
        bool checknearRay = Physics2D.Linecast(this.transform.position, new Vector2(this.transform.position.x, this.transform.position.y + 0.2f), mask);
        if (checknearRay)
        {
            TrackEntry trackBomb = animationState.SetAnimation(1, attack, false);
            trackBomb.AttachmentThreshold = 1;
            trackBomb.MixDuration = 0;
            // An empty animation queued on track 1 with a 1 s mix and a 1.5 s delay fades the bomb
            // clip out. Mix 0 on the clip itself makes it start at once.
            TrackEntry trackEmty = animationState.AddEmptyAnimation(1, 1f, 1.5f);
            trackEmty.AttachmentThreshold = 1;
            yield return new WaitForSeconds(1f);
            bool checknearRayAgain = Physics2D.Linecast(this.transform.position, new Vector2(this.transform.position.x, this.transform.position.y + 0.2f), mask);
            if (checknearRayAgain)
            {
                // With coolDown below 1 this wait is negative and ends at once, so the cycle is
                // about 1 s.
                yield return new WaitForSeconds(coolDown - 1f);
                StartCoroutine(Balloon());
            }

            if (!checknearRayAgain)
            {
                status = 0;
                CheckStatus(0f, false);
            }
        }

        if (!checknearRay)
        {
            status = 0;
            CheckStatus(0f, false);
        }
    }

    /// <summary>
    /// Plays skill1 on track 1 over the current clip and starts a fixed 20 s cooldown, not
    /// coolDown. The summon itself is ShamanSkill, started from the skill event in RabbitSkill.
    /// </summary>
    IEnumerator ShamanRevival()
    {
        yield return new WaitForEndOfFrame();
        SoundController.instance.PlaySound(soundGame.priestStaff);
        TrackEntry trackShaman = animationState.SetAnimation(1, skill1, false);
        trackShaman.AttachmentThreshold = 1;
        trackShaman.MixDuration = 0;
        TrackEntry trackEmty = animationState.AddEmptyAnimation(1, 1f, 1.5f);
        trackEmty.AttachmentThreshold = 1;
        reTime = 20f;
        shamanCheck = true;
    }

    /// <summary>
    /// Same sequence as Gunner. It hands back to CheckRayCastShaman, so a ready summon is tried
    /// again on every cycle.
    /// </summary>
    IEnumerator ShamanShoot()
    {
        yield return new WaitForEndOfFrame();
        RaycastHit2D hits = Physics2D.Linecast(this.transform.position, new Vector2(this.transform.position.x - rangeAttack, this.transform.position.y), mask);

        if (hits.collider != null)
        {
            animationState.SetAnimation(0, shoot, false);
            yield return new WaitForSpineAnimationComplete(animationState.GetCurrent(0));
            bool checkfarRay = Physics2D.Linecast(this.transform.position, new Vector2(this.transform.position.x - rangeAttack, this.transform.position.y), mask);

            if (checkfarRay)
            {
                animationState.SetAnimation(0, idle, true);
                yield return new WaitForSeconds(coolDown);
                bool checkfarRayAgain = Physics2D.Linecast(this.transform.position, new Vector2(this.transform.position.x - rangeAttack, this.transform.position.y), mask);
                if (checkfarRayAgain)
                {
                    StartCoroutine(CheckRayCastShaman());
                }

                if (!checkfarRayAgain)
                {
                    status = 0;
                    CheckStatus(0f, false);
                }
            }

            if (!checkfarRay)
            {
                status = 0;
                CheckStatus(0f, false);
            }
        }

        if (hits.collider == null)
        {
            status = 0;
            CheckStatus(0f, false);
        }
    }

    /// <summary>
    /// Summons one rabbit 0.75 s after the skill event. Range(0, 3) picks one of three pools with
    /// equal chance, and a random enemy slot supplies its position and lane. enemySlots must hold
    /// at least one entry.
    /// </summary>
    IEnumerator ShamanSkill()
    {
        yield return new WaitForSeconds(0.75f);

        int chance = UnityEngine.Random.Range(0, 3);

        if (chance == 0)
        {
            rabbitRevival = ObjectPoolerManager.Instance.rabbitSoldierPooler.GetPooledObject();
        }

        if (chance == 1)
        {
            rabbitRevival = ObjectPoolerManager.Instance.rabbitArmoredPooler.GetPooledObject();
        }

        if (chance == 2)
        {
            rabbitRevival = ObjectPoolerManager.Instance.rabbitFighterPooler.GetPooledObject();
        }

        int slotrabbit = UnityEngine.Random.Range(0, GameController.gameController.enemySlots.Count);
        slotUseCheck = GameController.gameController.enemySlots[slotrabbit].GetComponent<SlotUseCheck>();

        GameObject geff = ObjectPoolerManager.Instance.effectRabbitShamanPooler.GetPooledObject();
        geff.transform.position = new Vector2(GameController.gameController.enemySlots[slotrabbit].transform.position.x - 0.1f, GameController.gameController.enemySlots[slotrabbit].transform.position.y + 0.4f);
        geff.GetComponent<EffectTime>().line = slotUseCheck.line;
        geff.SetActive(true);

        rabbitRevival.transform.position = GameController.gameController.enemySlots[slotrabbit].transform.position;
        // The summoned rabbit's lane is set before SetActive, so its OnEnable computes the target
        // for that lane.
        rabbitRevival.GetComponent<RabbitController>().line = slotUseCheck.line;
        rabbitRevival.SetActive(true);

        // The summon is counted like a spawned rabbit. enemyScore and totalkill or allkillcount
        // rise here, and DisableGameObject lowers them again when it dies.
        GameController.gameController.enemyScore++;
        GameController.gameController.enemyScoreText.text = GameController.gameController.enemyScore + "/" + GameController.gameController.maxEnemyScore;

        if (!GameController.gameController.spawnall)
        {
            GameController.gameController.totalkill++;
        }

        if (GameController.gameController.spawnall)
        {
            GameController.gameController.allkillcount++;
        }
    }

    /// <summary>
    /// Death of type 11. It plays dead, loops skill1 for coolDown, shows the blast effect 1.75
    /// above, and after 1.25 s deals a fixed 60 to every turtle within rangeAttack. Its collider is
    /// already off, so it cannot be hit meanwhile.
    /// </summary>
    IEnumerator Bomber()
    {
        yield return new WaitForEndOfFrame();
        animationState.SetAnimation(0, dead, false);
        yield return new WaitForSpineAnimationComplete(animationState.GetCurrent(0));
        animationState.SetAnimation(0, skill1, true);
        yield return new WaitForSeconds(coolDown);
        GameObject geff = ObjectPoolerManager.Instance.effectRabbitBomberPooler.GetPooledObject();
        geff.GetComponent<EffectTime>().line = line;
        geff.transform.position = new Vector2(this.transform.position.x, this.transform.position.y + 1.75f);
        geff.SetActive(true);
        yield return new WaitForSeconds(1.25f);
        SoundController.instance.PlaySound(soundGame.mageAttack);
        Collider2D[] hits = Physics2D.OverlapCircleAll(this.transform.position, rangeAttack, mask);
        if (hits.Length > 0)
        {
            for (int i = 0; i < hits.Length; i++)
            {
                turtleController = hits[i].gameObject.GetComponent<TurtleController>();
                turtleController.Shocked();
                turtleController.addTurtleHealth(60);
            }
        }
        StartCoroutine(DisableGameObject());
        // Coins drop only when playerSTT is 1 and sortPlay is 1, the same test as on the other
        // death paths.
        if (GameController.gameController.playerSTT == 1 && GameController.gameController.sortPlay == 1)
        {
            coinPosition = this.transform.position;
            RandomCoin();
        }
    }

    /// <summary>
    /// Subtracts incoming damage as given, plays the hit sound and shows blood. Once realHealth
    /// reaches zero, later calls do nothing.
    /// </summary>
    public void addRabbitHealth(int getDamage)
    { 
        if (realHealth > 0)
        {
            realHealth -= getDamage;
            SoundController.instance.PlaySound(soundGame.hit);

            ef = ObjectPoolerManager.Instance.effectBloodPooler.GetPooledObject();
            ef.GetComponent<EffectTime>().line = line;
            ef.transform.position = new Vector2(this.transform.position.x, this.transform.position.y + 0.5f);
            ef.SetActive(true);

            // Type 6 answers a hit with a teleport when its cooldown is clear, cancelling its
            // current loop. The damage above is still taken.
            switch (sortRabbit)
            {
                case 6:
                    if (!ninjaCheck)
                    {
                        StopAllCoroutines();
                        StartCoroutine(Ninja());
                    }
                    break;
            }

            // Death: every loop stops, the collider goes so linecasts pass through, and status 2
            // halts movement before a death routine is chosen.
            if (realHealth <= 0)
            {
                StopAllCoroutines();
                col.enabled = false;
                status = 2;
                CheckStatus(0f, false);
                animationState.TimeScale = 1;
                Shocked();

                // Most types play dead and then disable. Type 9 bursts with an effect and sound
                // instead, and type 11 runs Bomber.
                if(sortRabbit != 11 && sortRabbit != 9)
                {
                    animationState.SetAnimation(0, dead, false);
                    StartCoroutine(DisableGameObject());
                    if(GameController.gameController.playerSTT == 1 && GameController.gameController.sortPlay == 1)
                    {
                        coinPosition = this.transform.position;
                        RandomCoin();
                    }
                }

                if(sortRabbit == 9)
                {
                    ef = ObjectPoolerManager.Instance.effectRabbitBalloonPooler.GetPooledObject();
                    ef.transform.position = new Vector2(this.transform.position.x, this.transform.position.y + 0.75f);
                    ef.GetComponent<EffectTime>().line = line;
                    ef.SetActive(true);                
                    StartCoroutine(DisableGameObject());
                    SoundController.instance.PlaySound(soundGame.mageAttack);

                    if (GameController.gameController.playerSTT == 1 && GameController.gameController.sortPlay == 1)
                    {
                        coinPosition = this.transform.position;
                        RandomCoin();
                    }
                }

                if(sortRabbit == 11)
                {
                    StartCoroutine(Bomber());
                }
            }
        }    
    }

    /// <summary>
    /// Heals up to healthPoint. realHealth 95 with healthPoint 100 and getHealth 10 gives 105,
    /// which is clamped to 100. At or above the maximum, nothing changes.
    /// </summary>
    public void helpRabbitHealth(int getHealth)
    {
        if (realHealth < healthPoint)
        {
            realHealth += getHealth;
            if (realHealth > healthPoint)
            {
                realHealth = healthPoint;
            }
        }
    }

    /// <summary>
    /// Ends a life. It waits for the death clip (type 9 has none), updates the kill and score
    /// counters, checks for the end of the wave, moves the rabbit to (15, 15), lets a single idle
    /// finish and deactivates it into its pool.
    /// </summary>
    IEnumerator DisableGameObject()
    {
        if (effectStun.activeInHierarchy)
        {
            effectStun.SetActive(false);
        }

        yield return new WaitForEndOfFrame();
        if (sortRabbit != 9)
        {
            yield return new WaitForSpineAnimationComplete(animationState.GetCurrent(0));
        }
        GameController.gameController.numberkill++;
        GameController.gameController.enemyScore--;
        GameController.gameController.enemyScoreText.text = GameController.gameController.enemyScore + " / " + GameController.gameController.maxEnemyScore;

        // The two counters split rabbits spawned before and after spawnall is set. ShamanSkill
        // raises the same counter that is lowered here.
        if (!GameController.gameController.spawnall)
        {
            GameController.gameController.totalkill--;
        }

        if (GameController.gameController.spawnall)
        {
            GameController.gameController.allkillcount--;
        }

        // With both counters at or below zero, no counted rabbit remains. sortPlay 0 or 1 wins.
        // sortPlay 2 resets the wave state, stops the running currentCoroutine, advances the
        // mission up to 59 and calls checkagain.
        if (GameController.gameController.totalkill <= 0 && GameController.gameController.allkillcount <= 0)
        {
            if(GameController.gameController.sortPlay == 1 || GameController.gameController.sortPlay == 0)
            {
                GameController.gameController.win = true;
            }

            else if(GameController.gameController.sortPlay == 2)
            {
                GameController.gameController.time = 7f;
                GameController.gameController.currentwave = 0;
                GameController.gameController.spawnall = false;
                GameController.gameController.currentunit = 0;
                GameController.gameController.StopCoroutine(GameController.gameController.currentCoroutine);
                if (GameController.gameController.currentMission < 59)
                {
                    GameController.gameController.currentMission++;
                }
                GameController.gameController.checkagain();
            }
        }

        transform.position = new Vector2(15, 15);
        animationState.SetAnimation(0, idle, false);
        yield return new WaitForSpineAnimationComplete(animationState.GetCurrent(0));
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Range(0, 10) yields 0 to 9, so one death in ten drops a coin at coinPosition on this lane.
    /// </summary>
    void RandomCoin()
    {
        if (UnityEngine.Random.Range(0, 10) == 1)
        {
            GameObject gcoin = ObjectPoolerManager.Instance.coinPooler.GetPooledObject();
            gcoin.transform.position = coinPosition;
            gcoin.GetComponent<Coin>().line = line;
            gcoin.SetActive(true);
            SoundController.instance.PlaySound(soundGame.coin);
        }
    }

    /// <summary>
    /// Starts a 2 s slow at the given level. If already slowed, it only refreshes the 2 s and keeps
    /// the old level: level 1 followed by level 3 stays at level 1 while the slow lasts.
    /// </summary>
    public void CheckSlow(int level)
    {
        switch (slow)
        {
            case 0:
                slowTime = 2f;
                slow = 1;
                stun = 1;
                slowlevel = level;
                CheckStatus(0f, false);
                break;

            case 1:
                slowTime = 2f;
                break;
        }
    }

    /// <summary>
    /// Knocks the rabbit 1.5 units right, against its walking direction, and raises skillBack for 2
    /// s. Any running loop carries on from the new spot.
    /// </summary>
    public void PushBack()
    {
        ReTimeSkill();
        transform.position = new Vector2(transform.position.x + 1.5f, transform.position.y);
        GameObject gbeam = ObjectPoolerManager.Instance.effectBeamPooler.GetPooledObject();
        gbeam.GetComponent<EffectTime>().line = line;
        gbeam.transform.position = new Vector2(transform.position.x + 1.25f, transform.position.y + 0.35f);
        gbeam.SetActive(true);
    }

    public void ReTimeSkill()
    {
        pushTime = 2f;
        skillBack = true;
    }

    /// <summary>
    /// Hit flash through the property block: white fill at 0.3 alpha, red after 0.05 s, and cleared
    /// after another 0.05 s. It needs the block made in LoadSkeleton. The loop body runs once.
    /// </summary>
    IEnumerator BeAttacked()
    {
        int fillAlpha = Shader.PropertyToID("_FillAlpha");
        int fillColor = Shader.PropertyToID("_FillColor");
        for (int i = 0; i < 1; i++)
        {
            block.SetFloat(fillAlpha, 0.3f);
            block.SetColor(fillColor, Color.white);
            meshRenderer.SetPropertyBlock(block);

            yield return new WaitForSeconds(0.05f);

            block.SetColor(fillColor, new Color(0.8f, 0, 0));
            meshRenderer.SetPropertyBlock(block);

            yield return new WaitForSeconds(0.05f);

            block.SetFloat(fillAlpha, 0);
            meshRenderer.SetPropertyBlock(block);

            yield return new WaitForSeconds(0.05f);
        }
    }

    /// <summary>
    /// Freezes the rabbit on a looping idle at game over. stop keeps Update from starting this
    /// again.
    /// </summary>
    IEnumerator GameLose()
    {
        yield return new WaitForEndOfFrame();
        stop = true;
        StopAllCoroutines();
        animationState.SetAnimation(0, idle, true);
        status = 2;
        CheckStatus(0f, false);
    }

    /// <summary>
    /// Starts the hit flash. Type 6 flashes only while its teleport is on cooldown.
    /// </summary>
    public void Shocked()
    {
        if (sortRabbit != 6)
        {
            StartCoroutine(BeAttacked());
        }

        if (sortRabbit == 6 && ninjaCheck)
        {
            StartCoroutine(BeAttacked());
        }
    }

    /// <summary>
    /// Touching a collider tagged Tower cancels every loop and switches to AttackTower.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Tower")
        {
            StopAllCoroutines();
            body.velocity = new Vector2(0, 0);
            StartCoroutine(AttackTower());
        }
    }

    /// <summary>
    /// Tower loop. Damage is dealt 1 s into the attack clip, not by a Spine event, to the
    /// ChiefController within one unit on maskFinish. The loop repeats after a 1 s idle while the
    /// tower stays in reach; otherwise the coroutine ends and the rabbit stays idle and still.
    /// </summary>
    IEnumerator AttackTower()
    {
        animationState.SetAnimation(0, attack, false);
        yield return new WaitForSeconds(1f);

        RaycastHit2D hit = Physics2D.Linecast(this.transform.position, new Vector2(this.transform.position.x - 1, this.transform.position.y), maskFinish);
        if (hit.collider != null)
        {
            hit.collider.gameObject.GetComponent<ChiefController>().Shocked();
            hit.collider.gameObject.GetComponent<ChiefController>().addTowerHealth(damage);
        }

        yield return new WaitForSpineAnimationComplete(animationState.GetCurrent(0));
        animationState.SetAnimation(0, idle, true);
        bool checknearRay = Physics2D.Linecast(this.transform.position, new Vector2(this.transform.position.x - 1, this.transform.position.y), maskFinish);

        if (checknearRay)
        {
            yield return new WaitForSeconds(1f);
            StartCoroutine(AttackTower());
        }
    }
}
