/*
 * Runs one defending turtle unit in a five-lane Unity battle. OnEnable rebuilds its stats from the
 * inspector totals and the game-wide bonuses. LoadSkeleton then starts the single attack loop
 * chosen by sortTurtle and, for most types, subscribes TurtleSkill to Spine animation events. Each
 * loop polls with 2D linecasts and plays the skill animation, and the events that animation fires
 * spawn pooled projectiles or pass damage to RabbitController targets. Hits arrive through
 * addTurtleHealth, heals through helpTurtleHealth and flashes through Shocked. When health runs
 * out the unit frees its slot and deactivates, and Update halts every loop once the controller
 * reports a win or a loss.
 */
using System.Collections;
using UnityEngine;
using Spine;
using Spine.Unity;

public class TurtleController : MonoBehaviour
{
    /// <summary>
    /// sortTurtle picks the unit type. LoadSkeleton starts the matching loop for types 1 to 5 and 7
    /// to 15, TurtleSkill uses it to choose the effect of each Spine event, and addTurtleHealth
    /// runs Sacrifice instead of DisableObject for type 6. totalPrice is the inspector base cost
    /// that OnEnable copies into price.
    /// </summary>
    public int sortTurtle, totalPrice;
    /// <summary>
    /// Cost after the fasterGift discount, recomputed on every enable; DisableObject refunds a
    /// fifth of it when dieForFreedom is set.
    /// </summary>
    [HideInInspector]
    public int price;
    /// <summary>
    /// healthPoint is both the starting health and the cap: OnEnable copies it into realHealth and
    /// helpTurtleHealth clamps to it. totalDamage is the base value before the extremePower bonus.
    /// </summary>
    public int healthPoint, totalDamage;
    /// <summary>
    /// Value every attack of this unit deals, and also the amount the Priest heals; rebuilt from
    /// totalDamage on each enable.
    /// </summary>
    [HideInInspector]
    public int damage;
    /// <summary>
    /// Whole seconds to rest after an attack; Priest and FireTouch also wait this long before their
    /// first action.
    /// </summary>
    public int coolDown;
    /// <summary>
    /// Length of the forward linecasts, measured from the unit's own position; Sacrifice uses it as
    /// a circle radius instead.
    /// </summary>
    public float rangeAttack;
    public float reCharge;
    public Sprite avatar;

    /// <summary>
    /// Animation names used on track 0: idle loops between actions and skill carries the attack and
    /// its events. delaySkill is used by Sacrifice and Giant, and respawn only by Giant.
    /// </summary>
    [SpineAnimation]
    public string idle, skill, delaySkill, respawn;
    /// <summary>
    /// Bone names whose positions, moved into world space through the skeleton's transform, place
    /// spawned projectiles and effects: effectPlace for the main event, effectPlace2 and
    /// effectPlace3 for the extra rockets.
    /// </summary>
    [SpineBone]
    public string effectPlace, effectPlace2, effectPlace3;
    /// <summary>
    /// Event names TurtleSkill compares against. It makes three independent checks, so a name
    /// shared by two of them runs both branches.
    /// </summary>
    [SpineEvent]
    public string eventSkill, eventSkill2, eventSkill3;

    /// <summary>
    /// line is the lane, expected to be 1 to 5. It is not assigned in this class and must be in
    /// place before OnEnable, which derives maxTarget from it. It also sets the sorting order and
    /// picks the row that the lane-wide attacks sweep.
    /// </summary>
    [HideInInspector]
    public int getDamage, line;

    /// <summary>
    /// mask selects what the linecasts hit: enemies for most types, but the Priest heals whatever
    /// mask finds. maskSpecial is the Spear's fallback layer, aimed 1 unit short of the target.
    /// </summary>
    public LayerMask mask, maskSpecial;
    /// <summary>
    /// Disabled as soon as health reaches zero, so the unit drops out of physics queries during its
    /// death sequence; OnEnable turns it back on.
    /// </summary>
    public Collider2D col;
    public Renderer myRenderer;
    public SkeletonAnimation skeletonAnimation;
    public MeshRenderer meshRenderer;
    /// <summary>
    /// Placement slot that holds this unit. Each path that deactivates the unit sets the slot's
    /// SlotUseCheck.slotUseCheck to 0 first.
    /// </summary>
    [HideInInspector]
    public GameObject slot;

    /// <summary>
    /// Cached in Start from skeletonAnimation. Every coroutine and handler here uses it, which is
    /// why LoadSkeleton waits a frame before its first use.
    /// </summary>
    Spine.AnimationState animationState;
    Skeleton skeleton;
    TurtleController turtleController;
    RabbitController rabbitController;
    Bullet bullet;
    EffectTime effectTime;
    Spear spear;

    /// <summary>
    /// Current health. It starts at healthPoint, drops in addTurtleHealth and rises, capped, in
    /// helpTurtleHealth.
    /// </summary>
    int realHealth;

    /// <summary>
    /// Property block shared by the hit flash. It is created in LoadSkeleton, so BeAttacked relies
    /// on LoadSkeleton having run.
    /// </summary>
    MaterialPropertyBlock block;
    int fillAlpha, fillColor;

    /// <summary>
    /// Scratch reference reused by every event branch; it holds only the bone looked up last.
    /// </summary>
    Bone eventBone;
    
    /// <summary>
    /// Distance from the unit to the lane end, set by LoadSkeleton for the ranged types 3, 7, 9, 11
    /// and 13. When it is not larger than rangeAttack, the loops cast to maxTarget so the ray stops
    /// at the lane end. Example: lane end at x 8, unit at x 5, rangeAttack 4 gives rangeCheck 3, so
    /// the cast goes to maxTarget and is 3 units long.
    /// </summary>
    float rangeCheck;
    /// <summary>
    /// Lane end at the unit's own height, set per lane in OnEnable.
    /// </summary>
    Vector2 maxTarget;
    /// <summary>
    /// stop makes Update start GameLose or GameWin only once per enable. defending records whether
    /// the Shield pose is currently raised.
    /// </summary>
    bool stop, defending;
    /// <summary>
    /// beDefense is the pose BeDefense switches to: 1 raises the shield, 0 drops it. level is the
    /// stored upgrade level read in OnEnable, and only levels 3 and 6 unlock the bonuses checked
    /// throughout.
    /// </summary>
    int beDefense, spearCheck, level;
    GameObject ef1, ef2;

    /// <summary>
    /// Launch velocity last computed by Throw. The spear and fire shots read these shared values,
    /// so Throw must run for a target before its shot is launched.
    /// </summary>
    float xVelo, yVelo;
    /// <summary>
    /// Target picked by the Spear loop, handed to the spear projectile when the skill event fires.
    /// </summary>
    GameObject rabbit;
    Transform tns;
    /// <summary>
    /// Holds the pooled object FireTouch spawned last: first its effect, then each fire bullet in
    /// turn.
    /// </summary>
    GameObject ef;

    /// <summary>
    /// Re-initialises the unit each time it is enabled, but only while the game state is play; in
    /// any other state nothing is reset and no loop starts.
    /// </summary>
    void OnEnable()
    {
        if (GameController.gameController != null && GameController.gameController.gs == GameController.GameState.play)
        {
            // The key is the object name without the "(Clone)" suffix that Instantiate adds,
            // joined to DataString.LEVEL, so every copy of one prefab shares a level. PlayerPrefs
            // returns 0 for a missing key.
            level = PlayerPrefs.GetInt(gameObject.name.Replace("(Clone)", string.Empty) + DataString.LEVEL);

            // Stats are rebuilt from the inspector totals on each enable, so a reused unit starts
            // at full health and the bonuses apply to the base values, never on top of earlier
            // ones.
            realHealth = healthPoint;
            damage = totalDamage;
            price = totalPrice;
            if (GameController.gameController.extremePower == true)
            {
                // Integer percentage, truncated: totalDamage 37 gives 37 * 125 / 100 = 4625 / 100
                // = 46.
                damage = totalDamage * 125 / 100;
            }
            if (GameController.gameController.fasterGift == true)
            {
                // Integer discount, truncated: totalPrice 55 gives 55 * 80 / 100 = 44.
                price = totalPrice * 80 / 100;
            }
            // Each deeper lane ends 0.125 further left of rightPoint, so lane n ends at
            // rightPoint.x - 0.125 * (n - 1). Lane 3, for example, ends at rightPoint.x - 0.25. A
            // line outside 1 to 5 leaves maxTarget as it was.
            switch (line)
            {
                case 1:
                    maxTarget = new Vector2(GameController.gameController.rightPoint.position.x, transform.position.y);
                    break;
                case 2:
                    maxTarget = new Vector2(GameController.gameController.rightPoint.position.x - 0.125f, transform.position.y);
                    break;
                case 3:
                    maxTarget = new Vector2(GameController.gameController.rightPoint.position.x - 0.25f, transform.position.y);
                    break;
                case 4:
                    maxTarget = new Vector2(GameController.gameController.rightPoint.position.x - 0.375f, transform.position.y);
                    break;
                case 5:
                    maxTarget = new Vector2(GameController.gameController.rightPoint.position.x - 0.5f, transform.position.y);
                    break;
            }
            // Depth follows horizontal position, z = (x - 0.25) * -0.01: x 3 gives z -0.0275, and
            // units further right get a more negative z.
            transform.position = new Vector3(transform.position.x, transform.position.y, (transform.position.x - 0.25f) * -0.01f);
            col.enabled = true;
            // Loop setup is deferred to LoadSkeleton, whose first yield lets Start cache
            // animationState when the object is enabled for the first time.
            StartCoroutine(LoadSkeleton());
            // Clears the halt flag so that Update watches the win and lose flags again.
            stop = false;
        }
    }

    /// <summary>
    /// Runs once per object, after its first OnEnable; a unit that is enabled again keeps these
    /// cached references.
    /// </summary>
    void Start()
    {
        animationState = skeletonAnimation.AnimationState;
        skeleton = skeletonAnimation.Skeleton;
    }

    IEnumerator LoadSkeleton()
    {
        // Waiting for the end of the frame lets Start run first, so animationState is set before
        // the first SetAnimation below.
        yield return new WaitForEndOfFrame();

        // Track 0 carries every animation in this class. The attack loops replace it and wait on
        // its current entry.
        animationState.SetAnimation(0, idle, true);
        // The lane number becomes the sorting order, so higher-numbered lanes draw over lower
        // ones.
        myRenderer.sortingOrder = line;
        // Starts one looping coroutine per type and, except for types 2, 5 and 12, subscribes
        // TurtleSkill to Spine events. A value with no case, such as 6, starts nothing here.
        switch (sortTurtle)
        {
            case 1:
                StartCoroutine(Priest());
                animationState.Event += TurtleSkill;
                break;
            case 2:
                defending = false;
                StartCoroutine(Shield());
                break;
            case 3:
                rangeCheck = maxTarget.x - transform.position.x;
                StartCoroutine(Archer());
                animationState.Event += TurtleSkill;
                break;
            case 4:
                StartCoroutine(Paladin());
                animationState.Event += TurtleSkill;
                break;
            case 5:
                StartCoroutine(Mage());
                break;
            case 7:
                rangeCheck = maxTarget.x - transform.position.x;
                StartCoroutine(Snowball());
                animationState.Event += TurtleSkill;
                break;
            case 8:
                StartCoroutine(Giant());
                animationState.Event += TurtleSkill;
                break;
            case 9:
                rangeCheck = maxTarget.x - transform.position.x;
                StartCoroutine(DarkArcher());
                animationState.Event += TurtleSkill;
                break;
            case 10:
                StartCoroutine(Punisher());
                animationState.Event += TurtleSkill;
                break;
            case 11:
                rangeCheck = maxTarget.x - transform.position.x;
                StartCoroutine(Rocket());
                animationState.Event += TurtleSkill;
                break;
            case 12:
                StartCoroutine(FireTouch());
                break;
            case 13:
                rangeCheck = maxTarget.x - transform.position.x;
                StartCoroutine(Spear());
                animationState.Event += TurtleSkill;
                break;
            case 14:
                StartCoroutine(Wizard());
                animationState.Event += TurtleSkill;
                break;
            case 15:
                StartCoroutine(Witcher());
                animationState.Event += TurtleSkill;
                break;
        }

        // The flash block and the property IDs are set up after the loop has started; the IDs are
        // looked up once and kept in fields.
        block = new MaterialPropertyBlock();
        meshRenderer.SetPropertyBlock(block);
        fillAlpha = Shader.PropertyToID("_FillAlpha");
        fillColor = Shader.PropertyToID("_FillColor");
    }

    /// <summary>
    /// Clears the tracks and removes the handler that LoadSkeleton added, so a unit enabled again
    /// does not get each Spine event twice. As in OnEnable, this happens only in play state.
    /// </summary>
    void OnDisable()
    {
        if (GameController.gameController != null && GameController.gameController.gs == GameController.GameState.play)
        {
            animationState.ClearTracks();
            animationState.Event -= TurtleSkill;
        }
    }

    /// <summary>
    /// Polls the controller's win and lose flags each frame. stop stays true afterwards, so each
    /// halt coroutine is started at most once per enable.
    /// </summary>
    void Update()
    {
        if (stop == false)
        {
            if (GameController.gameController.lose == true)
            {
                StartCoroutine(GameLose());
            }
            if (GameController.gameController.win == true)
            {
                StartCoroutine(GameWin());
            }
        }
    }

    /// <summary>
    /// Lets the current track-0 animation finish, then ends every coroutine on this unit, the
    /// attack loop included, and leaves it idling. No yield follows StopAllCoroutines, so the idle
    /// call still runs.
    /// </summary>
    IEnumerator GameLose()
    {
        // Set before the first yield so that the next Update does not start this coroutine again.
        stop = true;
        yield return new WaitForSpineAnimationComplete(animationState.GetCurrent(0));
        StopAllCoroutines();
        animationState.SetAnimation(0, idle, true);
    }

    /// <summary>
    /// Same sequence as GameLose, started by the win flag instead.
    /// </summary>
    IEnumerator GameWin()
    {
        stop = true;
        yield return new WaitForSpineAnimationComplete(animationState.GetCurrent(0));
        StopAllCoroutines();
        animationState.SetAnimation(0, idle, true);
    }

    /// <summary>
    /// Hit flash. Four 0.075 s steps alternate the fill colour between white and dark red (0.8, 0,
    /// 0) at fill alpha 0.5, then alpha returns to 0 after a last 0.05 s, for 0.35 s in all. The
    /// loop body runs once.
    /// </summary>
    IEnumerator BeAttacked()
    {
        int fillAlpha = Shader.PropertyToID("_FillAlpha");
        int fillColor = Shader.PropertyToID("_FillColor");
        for (int i = 0; i < 1; i++)
        {
            block.SetFloat(fillAlpha, 0.5f);
            block.SetColor(fillColor, Color.white);
            meshRenderer.SetPropertyBlock(block);
            yield return new WaitForSeconds(0.075f);

            block.SetColor(fillColor, new Color(0.8f, 0f, 0f));
            meshRenderer.SetPropertyBlock(block);
            yield return new WaitForSeconds(0.075f);

            block.SetColor(fillColor, Color.white);
            meshRenderer.SetPropertyBlock(block);
            yield return new WaitForSeconds(0.075f);

            block.SetColor(fillColor, new Color(0.8f, 0f, 0f));
            meshRenderer.SetPropertyBlock(block);
            yield return new WaitForSeconds(0.075f);

            // Alpha back to 0 ends the tint.
            block.SetFloat(fillAlpha, 0f);
            meshRenderer.SetPropertyBlock(block);
            yield return new WaitForSeconds(0.05f);
        }
    }

    /// <summary>
    /// Spine event handler shared by every subscribed type. The event name picks the moment (main,
    /// second or third) and sortTurtle picks what happens, so shots and hits land on the animation
    /// frame that carries the event, not when the loop starts the skill.
    /// </summary>
    void TurtleSkill(Spine.TrackEntry entry, Spine.Event e)
    {
        // Second rocket event: type 11 fires a rocket in its own lane from effectPlace2, toward a
        // point 0.5 ahead of and 0.25 above the unit.
        if (e.Data.name == eventSkill2)
        {
            switch (sortTurtle)
            {
                case 11:
                    {
                        eventBone = skeleton.FindBone(effectPlace2);
                        // Bone coordinates are in skeleton space; TransformPoint moves them into
                        // world space so the rocket starts at the bone.
                        Vector3 point = skeletonAnimation.transform.TransformPoint(new Vector3(eventBone.WorldX, eventBone.WorldY));

                        // The pooled object is positioned and configured before SetActive(true),
                        // so its settings are in place when it becomes active.
                        GameObject rocket = ObjectPoolerManager.Instance.bulletRocketPooler.GetPooledObject();
                        rocket.transform.position = point;
                        // SetInfo's first argument is 2 here and 3 and 1 in the other rocket
                        // branches, followed by level, target lane, damage and a target point.
                        rocket.GetComponent<BulletRocket>().SetInfo(2, level, line, damage, new Vector2(transform.position.x + 0.5f, transform.position.y + 0.25f));
                        rocket.SetActive(true);
                    }
                    break;
            }
        }

        // Third rocket event aims at the next lane down (line + 1), so lane 5, which has no lane
        // below it, fires nothing.
        if (e.Data.name == eventSkill3)
        {
            switch (sortTurtle)
            {
                case 11:
                    {
                        if (line != 5)
                        {
                            eventBone = skeleton.FindBone(effectPlace3);
                            Vector3 point = skeletonAnimation.transform.TransformPoint(new Vector3(eventBone.WorldX, eventBone.WorldY));


                            GameObject rocket = ObjectPoolerManager.Instance.bulletRocketPooler.GetPooledObject();
                            rocket.transform.position = point;
                            // Target point 0.5 ahead of and 0.5 below the unit, in lane line + 1.
                            rocket.GetComponent<BulletRocket>().SetInfo(3, level, line + 1, damage, new Vector2(transform.position.x + 0.5f, transform.position.y - 0.5f));
                            rocket.SetActive(true);
                        }
                    }
                    break;
            }
        }

        if (e.Data.name == eventSkill)
        {
            switch (sortTurtle)
            {
                // Priest: shows a healing effect at the bone, then heals each collider found on
                // mask within rangeAttack by damage through helpTurtleHealth. For this type mask
                // must therefore hold only TurtleController objects.
                case 1:
                    eventBone = skeleton.FindBone(effectPlace);
                    Vector3 pointPriest = skeletonAnimation.transform.TransformPoint(new Vector3(eventBone.WorldX, eventBone.WorldY));

                    GameObject healing = ObjectPoolerManager.Instance.skinHealingPooler.GetPooledObject();
                    healing.GetComponent<EffectRabbit>().line = line;
                    healing.transform.position = pointPriest;
                    healing.SetActive(true);

                    // LinecastAll returns every collider on the mask along the segment; an empty
                    // array skips the loop.
                    RaycastHit2D[] hits = Physics2D.LinecastAll(transform.position, new Vector2(transform.position.x + rangeAttack, transform.position.y), mask);
                    if (hits.Length > 0)
                    {
                        for (int i = 0; i < hits.Length; i++)
                        {
                            hits[i].collider.gameObject.GetComponent<TurtleController>().helpTurtleHealth(damage);

                            GameObject healingEf = ObjectPoolerManager.Instance.effectHealingPooler.GetPooledObject();
                            healingEf.transform.position = hits[i].collider.gameObject.transform.position;
                            // The effect takes the healed unit's lane, not the Priest's.
                            healingEf.GetComponent<EffectRabbit>().line = hits[i].collider.gameObject.GetComponent<TurtleController>().line;
                            healingEf.SetActive(true);
                        }
                    }
                    break;
                // Archer: spawns one pooled arrow at the bone, carrying this unit's damage and
                // lane; what happens after launch is up to Bullet.
                case 3:
                    SoundController.instance.PlaySound(soundGame.archerShoot);

                    eventBone = skeleton.FindBone(effectPlace);
                    Vector3 pointArcher = skeletonAnimation.transform.TransformPoint(new Vector3(eventBone.WorldX, eventBone.WorldY));

                    GameObject arrow = ObjectPoolerManager.Instance.arrowPooler.GetPooledObject();
                    bullet = arrow.GetComponent<Bullet>();
                    arrow.transform.position = pointArcher;
                    bullet.damage = damage;
                    bullet.line = line;
                    arrow.SetActive(true);
                    break;
                case 4:
                    SoundController.instance.PlaySound(soundGame.paladinAttack);

                    // Linecast returns only the first collider along the segment, so the Paladin
                    // strikes one enemy at most.
                    RaycastHit2D hitPaladin = Physics2D.Linecast(transform.position, new Vector2(transform.position.x + rangeAttack, transform.position.y), mask);
                    if (hitPaladin.collider != null)
                    {
                        ef1 = ObjectPoolerManager.Instance.effect1PaladinPooler.GetPooledObject();
                        ef1.GetComponent<EffectTime>().line = line;
                        // Both effects sit 0.1 left of the target, one 0.8 above it and one at its
                        // height.
                        ef1.transform.position = new Vector2(hitPaladin.collider.transform.position.x - 0.1f, hitPaladin.collider.transform.position.y + 0.8f);
                        ef1.SetActive(true);
                        ef2 = ObjectPoolerManager.Instance.effect2PaladinPooler.GetPooledObject();
                        ef2.transform.position = new Vector2(hitPaladin.collider.transform.position.x - 0.1f, hitPaladin.collider.transform.position.y);
                        ef2.GetComponent<EffectTime>().line = line;
                        ef2.SetActive(true);

                        rabbitController = hitPaladin.collider.gameObject.GetComponent<RabbitController>();
                        // Random.Range with ints excludes the upper bound, so check is 0 to 99 and
                        // check < 65 is a 65% stun chance at level 3. The chance is 70% at level 6
                        // and 60% at every other level.
                        int check = Random.Range(0, 100);
                        if (level == 3)
                        {
                            if (check < 65)
                            {
                                rabbitController.stun = 2;
                                rabbitController.CheckStatus(5f, true);
                            }
                        }else if (level == 6)
                        {
                            if (check < 70)
                            {
                                rabbitController.stun = 2;
                                rabbitController.CheckStatus(5f, true);
                            }
                        }
                        else
                        {
                            if (check < 60)
                            {
                                rabbitController.stun = 2;
                                rabbitController.CheckStatus(5f, true);
                            }
                        }
                        // A separate roll: a value of 0 to 9 below 6 is a 60% chance of passing a
                        // fixed 500 to addRabbitHealth instead of damage.
                        if (Random.Range(0, 10) < 6)
                        {
                            rabbitController.Shocked();
                            rabbitController.addRabbitHealth(500);
                        }
                        else
                        {
                            rabbitController.Shocked();
                            rabbitController.addRabbitHealth(damage);
                        }
                    }
                    break;
                // Snowball: works like the arrow, but also sets a slow level from the upgrade
                // level: 2 at level 3, 3 at level 6, 1 otherwise.
                case 7:
                    SoundController.instance.PlaySound(soundGame.freezeshoot);

                    eventBone = skeleton.FindBone(effectPlace);
                    Vector3 pointSnowball = skeletonAnimation.transform.TransformPoint(new Vector3(eventBone.WorldX, eventBone.WorldY));

                    GameObject bulletSlow = ObjectPoolerManager.Instance.bulletSlowPooler.GetPooledObject();
                    bullet = bulletSlow.GetComponent<Bullet>();
                    bulletSlow.transform.position = pointSnowball;
                    bullet.damage = damage;
                    bullet.line = line;
                    if (level == 3)
                    {
                        bullet.slowlevel = 2;
                    }
                    else if (level == 6)
                    {
                        bullet.slowlevel = 3;
                    }
                    else
                    {
                        bullet.slowlevel = 1;
                    }
                    bulletSlow.SetActive(true);
                    break;
                // Giant: hits every enemy within a fixed 1.5 units ahead, not rangeAttack;
                // rangeAttack only decides when the Giant loop starts the skill.
                case 8:
                    SoundController.instance.PlaySound(soundGame.giantEffect);

                    GameObject giant = ObjectPoolerManager.Instance.effectGiantPooler.GetPooledObject();
                    giant.GetComponent<EffectTime>().line = line;
                    // The effect is placed 1 ahead and 1 up from the unit, whether or not anything
                    // is hit.
                    giant.transform.position = new Vector2(transform.position.x + 1, transform.position.y + 1f);
                    giant.SetActive(true);

                    RaycastHit2D[] giantHit = Physics2D.LinecastAll(transform.position, new Vector2(transform.position.x + 1.5f, transform.position.y), mask);
                    if (giantHit.Length > 0)
                    {
                        for (int i = 0; i < giantHit.Length; i++)
                        {
                            rabbitController = giantHit[i].collider.gameObject.GetComponent<RabbitController>();
                            rabbitController.Shocked();
                            rabbitController.addRabbitHealth(damage);
                        }
                    }
                    break;
                case 9:
                    SoundController.instance.PlaySound(soundGame.archerShoot);

                    eventBone = skeleton.FindBone(effectPlace);
                    Vector3 pointDarkArcher = skeletonAnimation.transform.TransformPoint(new Vector3(eventBone.WorldX, eventBone.WorldY));

                    GameObject bulletDark = ObjectPoolerManager.Instance.bulletDarkArcherPooler.GetPooledObject();
                    bullet = bulletDark.GetComponent<Bullet>();
                    bulletDark.transform.position = pointDarkArcher;

                    // A 30% roll (0 to 9 below 3) adds 10 to this shot at level 3 or 20 at level
                    // 6; at other levels the roll changes nothing.
                    if (Random.Range(0, 10) < 3)
                    {
                        if (level == 3)
                        {
                            bullet.damage = damage + 10;
                        }
                        else if (level == 6)
                        {
                            bullet.damage = damage + 20;
                        }
                        else
                        {
                            bullet.damage = damage;
                        }
                    }
                    else
                    {
                        bullet.damage = damage;
                    }
                    bullet.line = line;
                    bulletDark.SetActive(true);
                    break;
                // Punisher: passes damage to the first enemy on the ray only.
                case 10:
                    RaycastHit2D hitPunisher = Physics2D.Linecast(transform.position, new Vector2(transform.position.x + rangeAttack, transform.position.y), mask);
                    if (hitPunisher.collider != null)
                    {
                        rabbitController = hitPunisher.collider.gameObject.GetComponent<RabbitController>();
                        rabbitController.Shocked();
                        rabbitController.addRabbitHealth(damage);
                    }
                    break;
                // Main rocket event aims at the next lane up (line - 1) from effectPlace, so lane
                // 1 fires nothing. Together with the second and third events, a Rocket in lanes 2
                // to 4 fires into three lanes per skill.
                case 11:
                    if (line != 1)
                    {
                        eventBone = skeleton.FindBone(effectPlace);
                        Vector3 pointRocket = skeletonAnimation.transform.TransformPoint(new Vector3(eventBone.WorldX, eventBone.WorldY));

                        GameObject rocket = ObjectPoolerManager.Instance.bulletRocketPooler.GetPooledObject();
                        rocket.transform.position = pointRocket;
                        // Target point 0.5 ahead of and 1.5 above the unit.
                        rocket.GetComponent<BulletRocket>().SetInfo(1, level, line - 1, damage, new Vector2(transform.position.x + 0.5f, transform.position.y + 1.5f));
                        rocket.SetActive(true);
                    }
                    break;
                case 12:
                    // Lane sweep at this unit's own height. Per lane, the start moves 0.25 further
                    // left of leftPoint and the end 0.125 further left of rightPoint, and every
                    // enemy on it is hit. Lane 4, for example, spans leftPoint.x - 0.75 to
                    // rightPoint.x - 0.375.
                    switch (line)
                    {
                        case 1:
                            RaycastHit2D[] FT1 = Physics2D.LinecastAll(new Vector2 (GameController.gameController.leftPoint.position.x, transform.position.y), new Vector2(GameController.gameController.rightPoint.position.x, transform.position.y), mask);
                            if (FT1.Length > 0)
                            {
                                for (int i = 0; i < FT1.Length; i++)
                                {
                                    rabbitController = FT1[i].collider.gameObject.GetComponent<RabbitController>();
                                    rabbitController.Shocked();
                                    rabbitController.addRabbitHealth(damage);
                                }
                            }
                            break;
                        case 2:
                            RaycastHit2D[] FT2 = Physics2D.LinecastAll(new Vector2(GameController.gameController.leftPoint.position.x - 0.25f, transform.position.y), new Vector2(GameController.gameController.rightPoint.position.x - 0.125f, transform.position.y), mask);
                            if (FT2.Length > 0)
                            {
                                for (int i = 0; i < FT2.Length; i++)
                                {
                                    rabbitController = FT2[i].collider.gameObject.GetComponent<RabbitController>();
                                    rabbitController.Shocked();
                                    rabbitController.addRabbitHealth(damage);
                                }
                            }
                            break;
                        case 3:
                            RaycastHit2D[] FT3 = Physics2D.LinecastAll(new Vector2(GameController.gameController.leftPoint.position.x - 0.5f, transform.position.y), new Vector2(GameController.gameController.rightPoint.position.x - 0.25f, transform.position.y), mask);
                            if (FT3.Length > 0)
                            {
                                for (int i = 0; i < FT3.Length; i++)
                                {
                                    rabbitController = FT3[i].collider.gameObject.GetComponent<RabbitController>();
                                    rabbitController.Shocked();
                                    rabbitController.addRabbitHealth(damage);
                                }
                            }
                            break;
                        case 4:
                            RaycastHit2D[] FT4 = Physics2D.LinecastAll(new Vector2(GameController.gameController.leftPoint.position.x - 0.75f, transform.position.y), new Vector2(GameController.gameController.rightPoint.position.x - 0.375f, transform.position.y), mask);
                            if (FT4.Length > 0)
                            {
                                for (int i = 0; i < FT4.Length; i++)
                                {
                                    rabbitController = FT4[i].collider.gameObject.GetComponent<RabbitController>();
                                    rabbitController.Shocked();
                                    rabbitController.addRabbitHealth(damage);
                                }
                            }
                            break;
                        case 5:
                            RaycastHit2D[] FT5 = Physics2D.LinecastAll(new Vector2(GameController.gameController.leftPoint.position.x - 1f, transform.position.y), new Vector2(GameController.gameController.rightPoint.position.x - 0.5f, transform.position.y), mask);
                            if (FT5.Length > 0)
                            {
                                for (int i = 0; i < FT5.Length; i++)
                                {
                                    rabbitController = FT5[i].collider.gameObject.GetComponent<RabbitController>();
                                    rabbitController.Shocked();
                                    rabbitController.addRabbitHealth(damage);
                                }
                            }
                            break;
                    }
                    break;
                // Spear: launches with the velocity Throw stored for the target the Spear loop
                // saved.
                case 13:
                    SoundController.instance.PlaySound(soundGame.archerShoot);

                    eventBone = skeleton.FindBone(effectPlace);
                    Vector3 pointSpear = skeletonAnimation.transform.TransformPoint(new Vector3(eventBone.WorldX, eventBone.WorldY));

                    GameObject bulletSpr = ObjectPoolerManager.Instance.bulletSpearPooler.GetPooledObject();
                    // z uses rightPoint.x with the same -0.01 scale that OnEnable uses for unit
                    // depth.
                    bulletSpr.transform.position = new Vector3(pointSpear.x, pointSpear.y, GameController.gameController.rightPoint.position.x * -0.01f);
                    spear = bulletSpr.GetComponent<Spear>();
                    spear.damage = damage;
                    // rabbit and tns were stored by the Spear loop when it chose this target. A
                    // second throw from the level bonus reuses the same target and velocity.
                    spear.rabbit = rabbit;
                    spear.line = line;
                    spear.tns = tns;
                    bulletSpr.SetActive(true);
                    // Shoot runs after SetActive(true), with the velocities Throw computed for the
                    // stored target.
                    spear.Shoot(xVelo, yVelo);
                    break;
                // Wizard: lightning on all five lanes at once. Each row is a fixed offset from
                // leftPoint and rightPoint, at y +1.85, +0.95, 0, -1.05 and -2.1, with the same
                // per-lane x shifts as the sweep above.
                case 14:
                    SoundController.instance.PlaySound(soundGame.lightningEffect);

                    RaycastHit2D[] wizard1 = Physics2D.LinecastAll(new Vector2(GameController.gameController.leftPoint.position.x, GameController.gameController.leftPoint.position.y + 1.85f), new Vector2(GameController.gameController.rightPoint.position.x, GameController.gameController.rightPoint.position.y + 1.85f), mask);
                    if (wizard1.Length > 0)
                    {
                        for (int i = 0; i < wizard1.Length; i++)
                        {
                            rabbitController = wizard1[i].collider.gameObject.GetComponent<RabbitController>();
                            // Each enemy gets its own pooled lightning effect 1 unit above it,
                            // drawn in the enemy's lane.
                            GameObject wizardLight1 = ObjectPoolerManager.Instance.lightningWizardPooler.GetPooledObject();
                            wizardLight1.GetComponent<EffectTime>().line = rabbitController.line;
                            wizardLight1.transform.position = new Vector2(wizard1[i].transform.position.x, wizard1[i].transform.position.y + 1f);
                            wizardLight1.SetActive(true);
                            rabbitController.Shocked();

                            // Bonus roll per enemy: a 20% chance at level 3 and 30% at level 6 of
                            // taking damage + 500; at other levels the enemy always takes damage.
                            if (level == 3)
                            {
                                if (Random.Range(0, 10) < 2)
                                {
                                    rabbitController.addRabbitHealth(damage + 500);
                                }
                                else
                                {
                                    rabbitController.addRabbitHealth(damage);
                                }
                            }
                            else if (level == 6)
                            {
                                if (Random.Range(0, 10) < 3)
                                {
                                    rabbitController.addRabbitHealth(damage + 500);
                                }
                                else
                                {
                                    rabbitController.addRabbitHealth(damage);
                                }
                            }
                            else
                            {
                                rabbitController.addRabbitHealth(damage);
                            }
                        }
                    }

                    // Lane 2 row, 0.95 above the reference points, with the same effect and bonus
                    // rules.
                    RaycastHit2D[] wizard2 = Physics2D.LinecastAll(new Vector2(GameController.gameController.leftPoint.position.x - 0.25f, GameController.gameController.leftPoint.position.y + 0.95f), new Vector2(GameController.gameController.rightPoint.position.x - 0.125f, GameController.gameController.rightPoint.position.y + 0.95f), mask);
                    if (wizard2.Length > 0)
                    {
                        for (int i = 0; i < wizard2.Length; i++)
                        {
                            rabbitController = wizard2[i].collider.gameObject.GetComponent<RabbitController>();
                            GameObject wizardLight2 = ObjectPoolerManager.Instance.lightningWizardPooler.GetPooledObject();
                            wizardLight2.GetComponent<EffectTime>().line = rabbitController.line;
                            wizardLight2.transform.position = new Vector2(wizard2[i].transform.position.x, wizard2[i].transform.position.y + 1f);
                            wizardLight2.SetActive(true);
                            rabbitController.Shocked();
                            if (level == 3)
                            {
                                if (Random.Range(0, 10) < 2)
                                {
                                    rabbitController.addRabbitHealth(damage + 500);
                                }
                                else
                                {
                                    rabbitController.addRabbitHealth(damage);
                                }
                            }
                            else if (level == 6)
                            {
                                if (Random.Range(0, 10) < 3)
                                {
                                    rabbitController.addRabbitHealth(damage + 500);
                                }
                                else
                                {
                                    rabbitController.addRabbitHealth(damage);
                                }
                            }
                            else
                            {
                                rabbitController.addRabbitHealth(damage);
                            }
                        }
                    }

                    // Lane 3 row, level with the reference points.
                    RaycastHit2D[] wizard3 = Physics2D.LinecastAll(new Vector2(GameController.gameController.leftPoint.position.x - 0.5f, GameController.gameController.leftPoint.position.y), new Vector2(GameController.gameController.rightPoint.position.x - 0.25f, GameController.gameController.rightPoint.position.y), mask);
                    if (wizard3.Length > 0)
                    {
                        for (int i = 0; i < wizard3.Length; i++)
                        {
                            rabbitController = wizard3[i].collider.gameObject.GetComponent<RabbitController>();
                            GameObject wizardLight3 = ObjectPoolerManager.Instance.lightningWizardPooler.GetPooledObject();
                            wizardLight3.GetComponent<EffectTime>().line = rabbitController.line;
                            wizardLight3.transform.position = new Vector2(wizard3[i].transform.position.x, wizard3[i].transform.position.y + 1f);
                            wizardLight3.SetActive(true);
                            rabbitController.Shocked();
                            if (level == 3)
                            {
                                if (Random.Range(0, 10) < 2)
                                {
                                    rabbitController.addRabbitHealth(damage + 500);
                                }
                                else
                                {
                                    rabbitController.addRabbitHealth(damage);
                                }
                            }
                            else if (level == 6)
                            {
                                if (Random.Range(0, 10) < 3)
                                {
                                    rabbitController.addRabbitHealth(damage + 500);
                                }
                                else
                                {
                                    rabbitController.addRabbitHealth(damage);
                                }
                            }
                            else
                            {
                                rabbitController.addRabbitHealth(damage);
                            }
                        }
                    }

                    // Lane 4 row, 1.05 below the reference points.
                    RaycastHit2D[] wizard4 = Physics2D.LinecastAll(new Vector2(GameController.gameController.leftPoint.position.x - 0.75f, GameController.gameController.leftPoint.position.y - 1.05f), new Vector2(GameController.gameController.rightPoint.position.x - 0.375f, GameController.gameController.rightPoint.position.y - 1.05f), mask);
                    if (wizard4.Length > 0)
                    {
                        for (int i = 0; i < wizard4.Length; i++)
                        {
                            rabbitController = wizard4[i].collider.gameObject.GetComponent<RabbitController>();
                            GameObject wizardLight4 = ObjectPoolerManager.Instance.lightningWizardPooler.GetPooledObject();
                            wizardLight4.GetComponent<EffectTime>().line = rabbitController.line;
                            wizardLight4.transform.position = new Vector2(wizard4[i].transform.position.x, wizard4[i].transform.position.y + 1f);
                            wizardLight4.SetActive(true);
                            rabbitController.Shocked();
                            if (level == 3)
                            {
                                if (Random.Range(0, 10) < 2)
                                {
                                    rabbitController.addRabbitHealth(damage + 500);
                                }
                                else
                                {
                                    rabbitController.addRabbitHealth(damage);
                                }
                            }
                            else if (level == 6)
                            {
                                if (Random.Range(0, 10) < 3)
                                {
                                    rabbitController.addRabbitHealth(damage + 500);
                                }
                                else
                                {
                                    rabbitController.addRabbitHealth(damage);
                                }
                            }
                            else
                            {
                                rabbitController.addRabbitHealth(damage);
                            }
                        }
                    }

                    // Lane 5 row, 2.1 below the reference points.
                    RaycastHit2D[] wizard5 = Physics2D.LinecastAll(new Vector2(GameController.gameController.leftPoint.position.x - 1f , GameController.gameController.leftPoint.position.y - 2.1f), new Vector2(GameController.gameController.rightPoint.position.x - 0.5f, GameController.gameController.rightPoint.position.y - 2.1f), mask);
                    if (wizard5.Length > 0)
                    {
                        for (int i = 0; i < wizard5.Length; i++)
                        {
                            rabbitController = wizard5[i].collider.gameObject.GetComponent<RabbitController>();
                            GameObject wizardLight5 = ObjectPoolerManager.Instance.lightningWizardPooler.GetPooledObject();
                            wizardLight5.GetComponent<EffectTime>().line = rabbitController.line;
                            wizardLight5.transform.position = new Vector2(wizard5[i].transform.position.x, wizard5[i].transform.position.y + 1f);
                            wizardLight5.SetActive(true);
                            rabbitController.Shocked();
                            if (level == 3)
                            {
                                if (Random.Range(0, 10) < 2)
                                {
                                    rabbitController.addRabbitHealth(damage + 500);
                                }
                                else
                                {
                                    rabbitController.addRabbitHealth(damage);
                                }
                            }
                            else if (level == 6)
                            {
                                if (Random.Range(0, 10) < 3)
                                {
                                    rabbitController.addRabbitHealth(damage + 500);
                                }
                                else
                                {
                                    rabbitController.addRabbitHealth(damage);
                                }
                            }
                            else
                            {
                                rabbitController.addRabbitHealth(damage);
                            }
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Casts on a timer whether or not enemies are present: it waits coolDown, plays skill (whose
    /// event heals), waits for it to end and starts again.
    /// </summary>
    IEnumerator Priest()
    {
        yield return new WaitForSeconds(coolDown);
        animationState.SetAnimation(0, skill, false);

        SoundController.instance.PlaySound(soundGame.priestStaff);
        yield return new WaitForSpineAnimationComplete(animationState.GetCurrent(0));
        animationState.SetAnimation(0, idle, true);
        // StartCoroutine begins a fresh coroutine and this one ends right after, so each loop in
        // this class keeps one running copy instead of nesting.
        StartCoroutine(Priest());
    }

    /// <summary>
    /// Polls every 0.2 s. defending records the current pose, so BeDefense runs only on a change
    /// between "enemy in range" and "clear" and does not restart the animation each tick.
    /// </summary>
    IEnumerator Shield()
    {
        yield return new WaitForSeconds(0.2f);
        // Linecast returns a RaycastHit2D, which converts to true when a collider was found.
        bool check = Physics2D.Linecast(transform.position, new Vector2(transform.position.x + rangeAttack, transform.position.y), mask);
        if (check == true && defending == false)
        {
            // Raises the shield only on the change from clear to blocked.
            beDefense = 1;
            BeDefense();
        }
        if (check == false && defending == true)
        {
            // Drops the shield only on the change from blocked to clear.
            beDefense = 0;
            BeDefense();
        }
        StartCoroutine(Shield());
    }

    /// <summary>
    /// Applies the pose stored in beDefense: 1 loops skill and sets defending, 0 returns to idle.
    /// Any other value does nothing.
    /// </summary>
    void BeDefense()
    {
        switch (beDefense)
        {
            case 0:
                defending = false;
                animationState.SetAnimation(0, idle, true);
                break;
            case 1:
                defending = true;
                SoundController.instance.PlaySound(soundGame.shieldDefend);
                animationState.SetAnimation(0, skill, true);
                break;
        }
    }

    /// <summary>
    /// Polls every 0.2 s. When a target is found it plays skill once (the event fires the arrow),
    /// returns to idle and rests for coolDown; otherwise it simply polls again.
    /// </summary>
    IEnumerator Archer()
    {
        yield return new WaitForSeconds(0.2f);
        if (rangeCheck > rangeAttack)
        {
            // The lane end is farther than rangeAttack, so the ray is cut to rangeAttack.
            bool check = Physics2D.Linecast(transform.position, new Vector2(transform.position.x + rangeAttack, transform.position.y), mask);
            if (check == true)
            {
                animationState.SetAnimation(0, skill, false);
                yield return new WaitForSpineAnimationComplete(animationState.GetCurrent(0));

                animationState.SetAnimation(0, idle, true);
                // Rests only after an attack; with no target the next poll comes 0.2 s later.
                yield return new WaitForSeconds(coolDown);
            }
        }
        else if (rangeCheck <= rangeAttack)
        {
            // The lane end is within reach, so the ray stops at maxTarget.
            bool check = Physics2D.Linecast(transform.position, maxTarget, mask);
            if (check == true)
            {
                animationState.SetAnimation(0, skill, false);
                SoundController.instance.PlaySound(soundGame.archerShoot);
                yield return new WaitForSpineAnimationComplete(animationState.GetCurrent(0));

                animationState.SetAnimation(0, idle, true);
                yield return new WaitForSeconds(coolDown);
            }
        }
        StartCoroutine(Archer());
    }

    /// <summary>
    /// Same poll, attack and rest cycle, with a ray fixed at rangeAttack; both outcomes start the
    /// loop again.
    /// </summary>
    IEnumerator Paladin()
    {
        yield return new WaitForSeconds(0.2f);
        bool check = Physics2D.Linecast(transform.position, new Vector2(transform.position.x + rangeAttack, transform.position.y), mask);
        if (check == true)
        {
            animationState.SetAnimation(0, skill, false);

            yield return new WaitForSpineAnimationComplete(animationState.GetCurrent(0));
            animationState.SetAnimation(0, idle, true);

            yield return new WaitForSeconds(coolDown);
            StartCoroutine(Paladin());
        }
        if (check == false)
        {
            StartCoroutine(Paladin());
        }
    }

    /// <summary>
    /// Mage has no event handler, so the whole attack is timed here. skill plays four times in a
    /// row: a beam appears after the first run, and after the third every enemy up to the lane end
    /// is hit, each with its own effect. Then the unit idles for coolDown.
    /// </summary>
    IEnumerator Mage()
    {
        yield return new WaitForSeconds(0.2f);
        // Fires whenever an enemy is anywhere on the lane up to its end.
        bool check = Physics2D.Linecast(transform.position, maxTarget, mask);
        if (check == true)
        {
            animationState.SetAnimation(0, skill, false);

            yield return new WaitForSpineAnimationComplete(animationState.GetCurrent(0));

            GameObject beam = ObjectPoolerManager.Instance.beamPooler.GetPooledObject();
            effectTime = beam.GetComponent<EffectTime>();
            effectTime.line = line;
            // rabbitTarget is given this unit's own object, not an enemy.
            effectTime.rabbitTarget = gameObject;
            beam.transform.position = new Vector2(transform.position.x + 0.8f, transform.position.y - 0.3f);
            beam.SetActive(true);

            animationState.SetAnimation(0, skill, false);
            yield return new WaitForSpineAnimationComplete(animationState.GetCurrent(0));

            animationState.SetAnimation(0, skill, false);
            yield return new WaitForSpineAnimationComplete(animationState.GetCurrent(0));

            yield return new WaitForEndOfFrame();

            SoundController.instance.PlaySound(soundGame.mageAttack);
            // The lane is cast again after the animations, so the hit list reflects where enemies
            // are at this moment.
            RaycastHit2D[] hits = Physics2D.LinecastAll(transform.position, maxTarget, mask);
            if (hits.Length > 0)
            {
              
                    for (int i = 0; i < hits.Length; i++)
                    {
                        GameObject effectTurret = ObjectPoolerManager.Instance.effectBeamPooler.GetPooledObject();
                        effectTurret.GetComponent<EffectTime>().line = line;
                        effectTurret.transform.position = new Vector2(hits[i].transform.position.x - 0.25f, hits[i].transform.position.y + 0.35f);
                        effectTurret.SetActive(true);

                        rabbitController = hits[i].collider.gameObject.GetComponent<RabbitController>();
                        rabbitController.Shocked();
                        rabbitController.addRabbitHealth(damage);
                    
                }
            }

            animationState.SetAnimation(0, skill, false);
            yield return new WaitForSpineAnimationComplete(animationState.GetCurrent(0));

            animationState.SetAnimation(0, idle, true);

            yield return new WaitForSeconds(coolDown);
            StartCoroutine(Mage());
        }
        if (check == false)
        {
            StartCoroutine(Mage());
        }
    }

    /// <summary>
    /// Death path for type 6. It plays skill, loops delaySkill for 2 s, shows a bomb effect, and
    /// 0.25 s later hits every enemy within rangeAttack. Then it frees the slot, parks the unit at
    /// (15, 15) and deactivates it.
    /// </summary>
    IEnumerator Sacrifice()
    {
        yield return new WaitForEndOfFrame();
        animationState.SetAnimation(0, skill, false);

        yield return new WaitForSpineAnimationComplete(animationState.GetCurrent(0));
        // delaySkill loops for the whole 2 s wait.
        animationState.SetAnimation(0, delaySkill, true);

        yield return new WaitForSeconds(2f);
        SoundController.instance.PlaySound(soundGame.mageAttack);

        GameObject effectBomb = ObjectPoolerManager.Instance.effectBombSacrificePooler.GetPooledObject();
        effectBomb.GetComponent<EffectTime>().line = line;
        effectBomb.transform.position = new Vector2(transform.position.x, transform.position.y + 1.25f);
        effectBomb.SetActive(true);

        yield return new WaitForSeconds(0.25f);

        // A circle rather than a lane line, so enemies in other lanes within the radius are hit
        // too.
        Collider2D[] hits = Physics2D.OverlapCircleAll(transform.position, rangeAttack, mask);
        if (hits.Length > 0)
        {
            for (int i = 0; i < hits.Length; i++)
            {
                rabbitController = hits[i].gameObject.GetComponent<RabbitController>();
                rabbitController.Shocked();
                rabbitController.addRabbitHealth(damage);
            }
        }

        slot.GetComponent<SlotUseCheck>().slotUseCheck = 0;
        // Parks the unit at (15, 15) before hiding it, the same spot DisableObject uses.
        transform.position = new Vector2(15f, 15f);
        animationState.SetAnimation(0, idle, true);
        yield return new WaitForEndOfFrame();
        // Stopped after the last yield, as StopAllCoroutines also ends this coroutine at its next
        // yield.
        StopAllCoroutines();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Same cycle as Archer; the skill event fires the slowing shot.
    /// </summary>
    IEnumerator Snowball()
    {
        yield return new WaitForSeconds(0.2f);
        if (rangeCheck > rangeAttack)
        {
            bool check = Physics2D.Linecast(transform.position, new Vector2(transform.position.x + rangeAttack, transform.position.y), mask);
            if (check == true)
            {
                animationState.SetAnimation(0, skill, false);
                yield return new WaitForSpineAnimationComplete(animationState.GetCurrent(0));

                animationState.SetAnimation(0, idle, true);
                yield return new WaitForSeconds(coolDown);
            }
        }
        else if (rangeCheck <= rangeAttack)
        {
            bool check = Physics2D.Linecast(transform.position, maxTarget, mask);
            if (check == true)
            {
                animationState.SetAnimation(0, skill, false);
                yield return new WaitForSpineAnimationComplete(animationState.GetCurrent(0));

                animationState.SetAnimation(0, idle, true);
                yield return new WaitForSeconds(coolDown);
            }
        }
        StartCoroutine(Snowball());
    }

    /// <summary>
    /// After skill, delaySkill plays once and respawn loops for the whole coolDown before idle
    /// returns.
    /// </summary>
    IEnumerator Giant()
    {
        yield return new WaitForSeconds(0.2f);
        bool check = Physics2D.Linecast(transform.position, new Vector2(transform.position.x + rangeAttack, transform.position.y), mask);
        if (check == true)
        {
            animationState.SetAnimation(0, skill, false);
            yield return new WaitForSpineAnimationComplete(animationState.GetCurrent(0));

            animationState.SetAnimation(0, delaySkill, false);
            yield return new WaitForSpineAnimationComplete(animationState.GetCurrent(0));
            animationState.SetAnimation(0, respawn, true);
            yield return new WaitForSeconds(coolDown);

            animationState.SetAnimation(0, idle, true);
            StartCoroutine(Giant());
        }
        if (check == false)
        {
            StartCoroutine(Giant());
        }
    }

    IEnumerator DarkArcher()
    {
        yield return new WaitForSeconds(0.2f);
        if (rangeCheck > rangeAttack)
        {
            bool check = Physics2D.Linecast(transform.position, new Vector2(transform.position.x + rangeAttack, transform.position.y), mask);
            if (check == true)
            {
                animationState.SetAnimation(0, skill, false);
                // skill is restarted after 0.75 s, so the animation and its event can run twice in
                // one attack.
                yield return new WaitForSeconds(0.75f);
                animationState.SetAnimation(0, skill, false);
                yield return new WaitForSpineAnimationComplete(animationState.GetCurrent(0));

                animationState.SetAnimation(0, idle, true);
            }
            // Unlike Archer, the rest applies even when nothing was in range, so an idle Dark
            // Archer polls every 0.2 s + coolDown; with coolDown 2 that is every 2.2 s.
            yield return new WaitForSeconds(coolDown);
        }
        else if (rangeCheck <= rangeAttack)
        {
            bool check = Physics2D.Linecast(transform.position, maxTarget, mask);
            if (check == true)
            {
                animationState.SetAnimation(0, skill, false);
                yield return new WaitForSeconds(0.75f);
                animationState.SetAnimation(0, skill, false);
                yield return new WaitForSpineAnimationComplete(animationState.GetCurrent(0));

                animationState.SetAnimation(0, idle, true);
            }
            yield return new WaitForSeconds(coolDown);
        }

        StartCoroutine(DarkArcher());
    }

    /// <summary>
    /// Polls every 0.2 s until an enemy is within rangeAttack, then plays skill once; the event of
    /// that animation does the strike.
    /// </summary>
    IEnumerator Punisher()
    {
        yield return new WaitForSeconds(0.2f);
        bool check = Physics2D.Linecast(transform.position, new Vector2(transform.position.x + rangeAttack, transform.position.y), mask);
        if (check == true)
        {
            animationState.SetAnimation(0, skill, false);
            yield return new WaitForSpineAnimationComplete(animationState.GetCurrent(0));

            // The punisher is single use. It frees its slot and disables itself after its one
            // strike and does not restart.
            slot.GetComponent<SlotUseCheck>().slotUseCheck = 0;
            gameObject.SetActive(false);
        }
        if (check == false)
        {
            StartCoroutine(Punisher());
        }
    }

    /// <summary>
    /// Starts the skill when any lane its rockets can reach holds an enemy: its own row plus the
    /// rows above and below, cast at fixed vertical offsets from the unit. Lane 1 checks only
    /// itself and the row below, and lane 5 only itself and the row above, matching the lanes the
    /// rocket events fire into.
    /// </summary>
    IEnumerator Rocket()
    {
        yield return new WaitForSeconds(0.2f);
        switch (line)
        {
            case 1:
                // Lane 1: its own row and the row 0.9 below.
                if (rangeCheck > rangeAttack)
                {
                    bool check1 = Physics2D.Linecast(transform.position, new Vector2(transform.position.x + rangeAttack, transform.position.y), mask);
                    bool check2 = Physics2D.Linecast(new Vector2(transform.position.x, transform.position.y - 0.9f), new Vector2(transform.position.x + rangeAttack, transform.position.y - 0.9f), mask);
                    if (check1 == true || check2 == true)
                    {
                        skeletonAnimation.AnimationState.SetAnimation(0, skill, false);
                        yield return new WaitForSpineAnimationComplete(skeletonAnimation.AnimationState.GetCurrent(0));

                        skeletonAnimation.AnimationState.SetAnimation(0, idle, true);
                        yield return new WaitForSeconds(coolDown);
                    }
                }
                else if (rangeCheck <= rangeAttack)
                {
                    bool check1 = Physics2D.Linecast(transform.position, maxTarget, mask);
                    bool check2 = Physics2D.Linecast(new Vector2(transform.position.x, transform.position.y - 0.9f), new Vector2(maxTarget.x, maxTarget.y - 0.9f), mask);
                    if (check1 == true || check2 == true)
                    {
                        skeletonAnimation.AnimationState.SetAnimation(0, skill, false);
                        yield return new WaitForSpineAnimationComplete(skeletonAnimation.AnimationState.GetCurrent(0));

                        skeletonAnimation.AnimationState.SetAnimation(0, idle, true);
                        yield return new WaitForSeconds(coolDown);
                    }
                }
                break;
            // Lane 2: its own row, 0.9 above and 0.95 below.
            case 2:
                if (rangeCheck > rangeAttack)
                {
                    bool check1 = Physics2D.Linecast(transform.position, new Vector2(transform.position.x + rangeAttack, transform.position.y), mask);
                    bool check2 = Physics2D.Linecast(new Vector2(transform.position.x, transform.position.y + 0.9f), new Vector2(transform.position.x + rangeAttack, transform.position.y + 0.9f), mask);
                    bool check3 = Physics2D.Linecast(new Vector2(transform.position.x, transform.position.y - 0.95f), new Vector2(transform.position.x + rangeAttack, transform.position.y - 0.95f), mask);
                    if (check1 == true || check2 == true || check3 == true)
                    {
                        skeletonAnimation.AnimationState.SetAnimation(0, skill, false);
                        yield return new WaitForSpineAnimationComplete(skeletonAnimation.AnimationState.GetCurrent(0));

                        skeletonAnimation.AnimationState.SetAnimation(0, idle, true);
                        yield return new WaitForSeconds(coolDown);
                    }
                }
                else if (rangeCheck <= rangeAttack)
                {
                    bool check1 = Physics2D.Linecast(transform.position, maxTarget, mask);
                    bool check2 = Physics2D.Linecast(new Vector2(transform.position.x, transform.position.y + 0.9f), new Vector2(maxTarget.x, maxTarget.y + 0.9f), mask);
                    bool check3 = Physics2D.Linecast(new Vector2(transform.position.x, transform.position.y - 0.95f), new Vector2(maxTarget.x, maxTarget.y - 0.95f), mask);
                    if (check1 == true || check2 == true || check3 == true)
                    {
                        skeletonAnimation.AnimationState.SetAnimation(0, skill, false);
                        yield return new WaitForSpineAnimationComplete(skeletonAnimation.AnimationState.GetCurrent(0));

                        skeletonAnimation.AnimationState.SetAnimation(0, idle, true);
                        yield return new WaitForSeconds(coolDown);
                    }
                }
                break;
            // Lane 3: its own row, 0.95 above and 1.05 below.
            case 3:
                if (rangeCheck > rangeAttack)
                {
                    bool check1 = Physics2D.Linecast(transform.position, new Vector2(transform.position.x + rangeAttack, transform.position.y), mask);
                    bool check2 = Physics2D.Linecast(new Vector2(transform.position.x, transform.position.y + 0.95f), new Vector2(transform.position.x + rangeAttack, transform.position.y + 0.95f), mask);
                    bool check3 = Physics2D.Linecast(new Vector2(transform.position.x, transform.position.y - 1.05f), new Vector2(transform.position.x + rangeAttack, transform.position.y - 1.05f), mask);
                    if (check1 == true || check2 == true || check3 == true)
                    {
                        skeletonAnimation.AnimationState.SetAnimation(0, skill, false);
                        yield return new WaitForSpineAnimationComplete(skeletonAnimation.AnimationState.GetCurrent(0));

                        skeletonAnimation.AnimationState.SetAnimation(0, idle, true);
                        yield return new WaitForSeconds(coolDown);
                    }
                }
                else if (rangeCheck <= rangeAttack)
                {
                    bool check1 = Physics2D.Linecast(transform.position, maxTarget, mask);
                    bool check2 = Physics2D.Linecast(new Vector2(transform.position.x, transform.position.y + 0.95f), new Vector2(maxTarget.x, maxTarget.y + 0.95f), mask);
                    bool check3 = Physics2D.Linecast(new Vector2(transform.position.x, transform.position.y - 1.05f), new Vector2(maxTarget.x, maxTarget.y - 1.05f), mask);
                    if (check1 == true || check2 == true || check3 == true)
                    {
                        skeletonAnimation.AnimationState.SetAnimation(0, skill, false);
                        yield return new WaitForSpineAnimationComplete(skeletonAnimation.AnimationState.GetCurrent(0));

                        skeletonAnimation.AnimationState.SetAnimation(0, idle, true);
                        yield return new WaitForSeconds(coolDown);
                    }
                }
                break;
            // Lane 4: its own row, 1.05 above and 1.15 below.
            case 4:
                if (rangeCheck > rangeAttack)
                {
                    bool check1 = Physics2D.Linecast(transform.position, new Vector2(transform.position.x + rangeAttack, transform.position.y), mask);
                    bool check2 = Physics2D.Linecast(new Vector2(transform.position.x, transform.position.y + 1.05f), new Vector2(transform.position.x + rangeAttack, transform.position.y + 1.05f), mask);
                    bool check3 = Physics2D.Linecast(new Vector2(transform.position.x, transform.position.y - 1.15f), new Vector2(transform.position.x + rangeAttack, transform.position.y - 1.15f), mask);
                    if (check1 == true || check2 == true || check3 == true)
                    {
                        skeletonAnimation.AnimationState.SetAnimation(0, skill, false);
                        yield return new WaitForSpineAnimationComplete(skeletonAnimation.AnimationState.GetCurrent(0));

                        skeletonAnimation.AnimationState.SetAnimation(0, idle, true);
                        yield return new WaitForSeconds(coolDown);
                    }
                }
                else if (rangeCheck <= rangeAttack)
                {
                    bool check1 = Physics2D.Linecast(transform.position, maxTarget, mask);
                    bool check2 = Physics2D.Linecast(new Vector2(transform.position.x, transform.position.y + 1.05f), new Vector2(maxTarget.x, maxTarget.y + 1.05f), mask);
                    bool check3 = Physics2D.Linecast(new Vector2(transform.position.x, transform.position.y - 1.15f), new Vector2(maxTarget.x, maxTarget.y - 1.15f), mask);
                    if (check1 == true || check2 == true || check3 == true)
                    {
                        skeletonAnimation.AnimationState.SetAnimation(0, skill, false);
                        yield return new WaitForSpineAnimationComplete(skeletonAnimation.AnimationState.GetCurrent(0));

                        skeletonAnimation.AnimationState.SetAnimation(0, idle, true);
                        yield return new WaitForSeconds(coolDown);
                    }
                }
                break;
            // Lane 5: its own row and the row 1.15 above.
            case 5:
                if (rangeCheck > rangeAttack)
                {
                    bool check1 = Physics2D.Linecast(transform.position, new Vector2(transform.position.x + rangeAttack, transform.position.y), mask);
                    bool check2 = Physics2D.Linecast(new Vector2(transform.position.x, transform.position.y + 1.15f), new Vector2(transform.position.x + rangeAttack, transform.position.y + 1.15f), mask);
                    if (check1 == true || check2 == true)
                    {
                        skeletonAnimation.AnimationState.SetAnimation(0, skill, false);
                        yield return new WaitForSpineAnimationComplete(skeletonAnimation.AnimationState.GetCurrent(0));

                        skeletonAnimation.AnimationState.SetAnimation(0, idle, true);
                        yield return new WaitForSeconds(coolDown);
                    }
                }
                else if (rangeCheck <= rangeAttack)
                {
                    bool check1 = Physics2D.Linecast(transform.position, maxTarget, mask);
                    bool check2 = Physics2D.Linecast(new Vector2(transform.position.x, transform.position.y + 1.15f), new Vector2(maxTarget.x, maxTarget.y + 1.15f), mask);
                    if (check1 == true || check2 == true)
                    {
                        skeletonAnimation.AnimationState.SetAnimation(0, skill, false);
                        yield return new WaitForSpineAnimationComplete(skeletonAnimation.AnimationState.GetCurrent(0));

                        skeletonAnimation.AnimationState.SetAnimation(0, idle, true);
                        yield return new WaitForSeconds(coolDown);
                    }
                }
                break;
        }
        // Polls again; a line outside 1 to 5 matches no case and only polls.
        StartCoroutine(Rocket());
    }

    /// <summary>
    /// Waits coolDown, shows the effect, frees the slot and hides the unit.
    /// </summary>
    IEnumerator FireTouch()
    {
        yield return new WaitForSeconds(coolDown);
        // The effect appears 0.75 above the unit, in its lane.
        ef = ObjectPoolerManager.Instance.effectFireTouchPooler.GetPooledObject();
        ef.transform.position = new Vector2(transform.position.x, transform.position.y + 0.75f);
        ef.GetComponent<EffectTime>().line = line;
        ef.SetActive(true);
        slot.GetComponent<SlotUseCheck>().slotUseCheck = 0;
        // No yield follows in this coroutine, so the rest of the call still runs to the end; every
        // fire bullet below starts at this unit's position.
        gameObject.SetActive(false);

        // Picks this lane's row, using the same fixed offsets as the Wizard rows, and fires one
        // pooled fire bullet at each enemy found on it.
        switch (line)
        {
            case 1:
                RaycastHit2D[] hit1 = Physics2D.LinecastAll(new Vector2(GameController.gameController.leftPoint.position.x, GameController.gameController.leftPoint.position.y + 1.85f), new Vector2(GameController.gameController.rightPoint.position.x, GameController.gameController.rightPoint.position.y + 1.85f), mask);
                if (hit1.Length > 0)
                {
                    for (int i = 0; i < hit1.Length; i++)
                    {
                        // Throw must run before each Shoot, because it overwrites the shared xVelo
                        // and yVelo for this enemy.
                        Throw(new Vector2(hit1[i].collider.gameObject.transform.position.x,
                    hit1[i].collider.gameObject.transform.position.y));

                        ef = ObjectPoolerManager.Instance.bulletFireTouchPooler.GetPooledObject();
                        ef.transform.position = transform.position;
                        spear = ef.GetComponent<Spear>();
                        // FT hands the damage, lane and enemy transform to the bullet before it is
                        // shown and launched.
                        spear.FT(damage, line, hit1[i].collider.transform);
                        ef.SetActive(true);
                        // A yVelo of zero means no usable launch was computed, so the shot falls
                        // back to a straight upward throw of 4.9.
                        if (yVelo != 0)
                        {
                            spear.Shoot(xVelo, yVelo);
                        }
                        else
                        {
                            spear.Shoot(0f, 4.9f);
                        }
                    }
                }
                break;
            case 2:
                RaycastHit2D[] hit2 = Physics2D.LinecastAll(new Vector2(GameController.gameController.leftPoint.position.x - 0.25f, GameController.gameController.leftPoint.position.y + 0.95f), new Vector2(GameController.gameController.rightPoint.position.x - 0.125f, GameController.gameController.rightPoint.position.y + 0.95f), mask);
                if (hit2.Length > 0)
                {
                    for (int i = 0; i < hit2.Length; i++)
                    {
                        Throw(new Vector2(hit2[i].collider.gameObject.transform.position.x,
                    hit2[i].collider.gameObject.transform.position.y));

                        ef = ObjectPoolerManager.Instance.bulletFireTouchPooler.GetPooledObject();
                        ef.transform.position = transform.position;
                        spear = ef.GetComponent<Spear>();
                        spear.FT(damage, line, hit2[i].collider.transform);
                        ef.SetActive(true);
                        if (yVelo != 0)
                        {
                            spear.Shoot(xVelo, yVelo);
                        }
                        else
                        {
                            spear.Shoot(0f, 4.9f);
                        }
                    }
                }
                break;
            case 3:
                RaycastHit2D[] hit3 = Physics2D.LinecastAll(new Vector2(GameController.gameController.leftPoint.position.x - 0.5f, GameController.gameController.leftPoint.position.y), new Vector2(GameController.gameController.rightPoint.position.x - 0.25f, GameController.gameController.rightPoint.position.y), mask);
                if (hit3.Length > 0)
                {
                    for (int i = 0; i < hit3.Length; i++)
                    {
                        Throw(new Vector2(hit3[i].collider.gameObject.transform.position.x,
                    hit3[i].collider.gameObject.transform.position.y));

                        ef = ObjectPoolerManager.Instance.bulletFireTouchPooler.GetPooledObject();
                        ef.transform.position = transform.position;
                        spear = ef.GetComponent<Spear>();
                        spear.FT(damage, line, hit3[i].collider.transform);
                        ef.SetActive(true);
                        if (yVelo != 0)
                        {
                            spear.Shoot(xVelo, yVelo);
                        }
                        else
                        {
                            spear.Shoot(0f, 4.9f);
                        }
                    }
                }
                break;
            case 4:
                RaycastHit2D[] hit4 = Physics2D.LinecastAll(new Vector2(GameController.gameController.leftPoint.position.x - 0.75f, GameController.gameController.leftPoint.position.y - 1.05f), new Vector2(GameController.gameController.rightPoint.position.x - 0.375f, GameController.gameController.rightPoint.position.y - 1.05f), mask);
                if (hit4.Length > 0)
                {
                    for (int i = 0; i < hit4.Length; i++)
                    {
                        Throw(new Vector2(hit4[i].collider.gameObject.transform.position.x,
                    hit4[i].collider.gameObject.transform.position.y));

                        ef = ObjectPoolerManager.Instance.bulletFireTouchPooler.GetPooledObject();
                        ef.transform.position = transform.position;
                        spear = ef.GetComponent<Spear>();
                        spear.FT(damage, line, hit4[i].collider.transform);
                        ef.SetActive(true);
                        if (yVelo != 0)
                        {
                            spear.Shoot(xVelo, yVelo);
                        }
                        else
                        {
                            spear.Shoot(0f, 4.9f);
                        }
                    }
                }
                break;
            case 5:
                RaycastHit2D[] hit5 = Physics2D.LinecastAll(new Vector2(GameController.gameController.leftPoint.position.x - 1f, GameController.gameController.leftPoint.position.y - 2.1f), new Vector2(GameController.gameController.rightPoint.position.x - 0.5f, GameController.gameController.rightPoint.position.y - 2.1f), mask);
                if (hit5.Length > 0)
                {
                    for (int i = 0; i < hit5.Length; i++)
                    {
                        Throw(new Vector2(hit5[i].collider.gameObject.transform.position.x,
                    hit5[i].collider.gameObject.transform.position.y));

                        ef = ObjectPoolerManager.Instance.bulletFireTouchPooler.GetPooledObject();
                        ef.transform.position = transform.position;
                        spear = ef.GetComponent<Spear>();
                        spear.FT(damage, line, hit5[i].collider.transform);
                        ef.SetActive(true);
                        if (yVelo != 0)
                        {
                            spear.Shoot(xVelo, yVelo);
                        }
                        else
                        {
                            spear.Shoot(0f, 4.9f);
                        }
                    }
                }
                break;
        }
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Aims at the first enemy on mask; if there is none, it tries maskSpecial and aims 1 unit
    /// short of that target. The target goes into rabbit and tns and the launch into xVelo and
    /// yVelo before skill starts, so the event that throws the spear sees them.
    /// </summary>
    IEnumerator Spear()
    {
        yield return new WaitForSeconds(0.2f);
        if(rangeCheck > rangeAttack)
        {
            RaycastHit2D hit = Physics2D.Linecast(transform.position, new Vector2(transform.position.x + rangeAttack, transform.position.y), mask);
            if (hit.collider != null)
            {
                Throw(new Vector2(hit.collider.gameObject.transform.position.x,
                    hit.collider.gameObject.transform.position.y));

                rabbit = hit.collider.gameObject;
                tns = hit.collider.transform;

                animationState.SetAnimation(0, skill, false);
                // Extra throw: a 30% roll at level 3 or a 50% roll at level 6 restarts skill 1 s
                // in, so its event can throw a second spear at the same target.
                if (level == 3)
                {
                    if (Random.Range(0, 10) < 3)
                    {
                        yield return new WaitForSeconds(1f);
                        animationState.SetAnimation(0, skill, false);
                    }
                }
                else if (level == 6)
                {
                    if (Random.Range(0, 10) < 5)
                    {
                        yield return new WaitForSeconds(1f);
                        animationState.SetAnimation(0, skill, false);
                    }
                }
                // Waits on whichever skill run is current, which is the restarted one if the extra
                // roll succeeded.
                yield return new WaitForSpineAnimationComplete(animationState.GetCurrent(0));

                animationState.SetAnimation(0, idle, true);
                yield return new WaitForSeconds(coolDown);
            }
            // Also reached after a mask hit and its rest, but then hit.collider is still set, so
            // the fallback is skipped.
            if (hit.collider == null)
            {
                // maskSpecial is tried only when no mask target lies on the ray.
                RaycastHit2D hitS = Physics2D.Linecast(transform.position, new Vector2(transform.position.x + rangeAttack, transform.position.y), maskSpecial);
                if (hitS.collider != null)
                {
                    // Aim point 1 unit left of the special target, back toward the unit.
                    Throw(new Vector2(hitS.collider.gameObject.transform.position.x - 1f,
                        hitS.collider.gameObject.transform.position.y));

                    rabbit = hitS.collider.gameObject;
                    tns = hitS.collider.transform;

                    animationState.SetAnimation(0, skill, false);
                    if (level == 3)
                    {
                        if (Random.Range(0, 10) < 3)
                        {
                            yield return new WaitForSeconds(1f);
                            animationState.SetAnimation(0, skill, false);
                        }
                    }
                    else if (level == 6)
                    {
                        if (Random.Range(0, 10) < 5)
                        {
                            yield return new WaitForSeconds(1f);
                            animationState.SetAnimation(0, skill, false);
                        }
                    }
                    yield return new WaitForSpineAnimationComplete(animationState.GetCurrent(0));

                    animationState.SetAnimation(0, idle, true);
                    yield return new WaitForSeconds(coolDown);
                }
            }
        }

        // A separate check, exclusive with the one above because the two conditions are opposites.
        if (rangeCheck <= rangeAttack)
        {
            RaycastHit2D hit = Physics2D.Linecast(transform.position, maxTarget, mask);
            if (hit.collider != null)
            {
                Throw(new Vector2(hit.collider.gameObject.transform.position.x,
                    hit.collider.gameObject.transform.position.y));

                rabbit = hit.collider.gameObject;
                tns = hit.collider.transform;

                animationState.SetAnimation(0, skill, false);
                if (level == 3)
                {
                    if (Random.Range(0, 10) < 3)
                    {
                        yield return new WaitForSeconds(1f);
                        animationState.SetAnimation(0, skill, false);
                    }
                }
                else if (level == 6)
                {
                    if (Random.Range(0, 10) < 5)
                    {
                        yield return new WaitForSeconds(1f);
                        animationState.SetAnimation(0, skill, false);
                    }
                }
                yield return new WaitForSpineAnimationComplete(animationState.GetCurrent(0));

                animationState.SetAnimation(0, idle, true);
                yield return new WaitForSeconds(coolDown);
            }
            if (hit.collider == null)
            {
                RaycastHit2D hitS = Physics2D.Linecast(transform.position, maxTarget, maskSpecial);
                if (hitS.collider != null)
                {
                    Throw(new Vector2(hitS.collider.gameObject.transform.position.x - 1f,
                        hitS.collider.gameObject.transform.position.y));

                    rabbit = hitS.collider.gameObject;
                    tns = hitS.collider.transform;

                    animationState.SetAnimation(0, skill, false);
                    if (level == 3)
                    {
                        if (Random.Range(0, 10) < 3)
                        {
                            yield return new WaitForSeconds(1f);
                            animationState.SetAnimation(0, skill, false);
                        }
                    }
                    else if (level == 6)
                    {
                        if (Random.Range(0, 10) < 5)
                        {
                            yield return new WaitForSeconds(1f);
                            animationState.SetAnimation(0, skill, false);
                        }
                    }
                    yield return new WaitForSpineAnimationComplete(animationState.GetCurrent(0));

                    animationState.SetAnimation(0, idle, true);
                    yield return new WaitForSeconds(coolDown);
                }
            }
        }
        StartCoroutine(Spear());
    }

    /// <summary>
    /// Sets xVelo to dx and yVelo to dy + 4.905 by way of an angle. With tan(angle) = (dy + 4.905)
    /// / dx and vo = dx / cos(angle), vo·cos(angle) = dx and vo·sin(angle) = dy + 4.905. Under
    /// gravity 9.81, a body with these speeds is at height dy + 4.905 - 4.905 = dy after 1 s, the
    /// same time it takes to cover dx. Example: dx 2, dy -1 gives xVelo 2 and yVelo 3.905.
    /// </summary>
    void Throw(Vector2 target)
    {
        float checkX = target.x - transform.position.x;
        float checkY = target.y - transform.position.y;
        // With dx 0 and dy + 4.905 positive, the ratio is +infinity, Atan gives π/2 and vo = 0 /
        // cos(π/2) is 0, so both velocities come out 0. FireTouch catches this with its 4.9
        // fallback.
        float angle = Mathf.Atan((checkY + 4.905f) / checkX);
        float vo = checkX / Mathf.Cos(angle);

        xVelo = vo * Mathf.Cos(angle);
        yVelo = vo * Mathf.Sin(angle);
    }

    /// <summary>
    /// Polls every 0.5 s across all five lane rows. Any enemy on any row starts skill, whose event
    /// strikes every row.
    /// </summary>
    IEnumerator Wizard()
    {
        yield return new WaitForSeconds(0.5f);
        // These rows match the Wizard strike rows in TurtleSkill.
        bool check1 = Physics2D.Linecast(new Vector2(GameController.gameController.leftPoint.position.x, GameController.gameController.leftPoint.position.y + 1.85f), new Vector2(GameController.gameController.rightPoint.position.x, GameController.gameController.rightPoint.position.y + 1.85f), mask);
        bool check2 = Physics2D.Linecast(new Vector2(GameController.gameController.leftPoint.position.x - 0.25f, GameController.gameController.leftPoint.position.y + 0.95f), new Vector2(GameController.gameController.rightPoint.position.x - 0.125f, GameController.gameController.rightPoint.position.y + 0.95f), mask);
        bool check3 = Physics2D.Linecast(new Vector2(GameController.gameController.leftPoint.position.x - 0.5f, GameController.gameController.leftPoint.position.y), new Vector2(GameController.gameController.rightPoint.position.x - 0.25f, GameController.gameController.rightPoint.position.y), mask);
        bool check4 = Physics2D.Linecast(new Vector2(GameController.gameController.leftPoint.position.x - 0.75f, GameController.gameController.leftPoint.position.y - 1.05f), new Vector2(GameController.gameController.rightPoint.position.x - 0.375f, GameController.gameController.rightPoint.position.y - 1.05f), mask);
        bool check5 = Physics2D.Linecast(new Vector2(GameController.gameController.leftPoint.position.x - 1f, GameController.gameController.leftPoint.position.y - 2.1f), new Vector2(GameController.gameController.rightPoint.position.x - 0.5f, GameController.gameController.rightPoint.position.y - 2.1f), mask);

        if (check1 == true || check2 == true || check3 == true || check4 == true || check5 == true)
        {
            skeletonAnimation.AnimationState.SetAnimation(0, skill, false);
            SoundController.instance.PlaySound(soundGame.priestStaff);
            yield return new WaitForSpineAnimationComplete(skeletonAnimation.AnimationState.GetCurrent(0));

            skeletonAnimation.AnimationState.SetAnimation(0, idle, true);
            // Rests only after a strike; with nothing found the next poll comes 0.5 s later.
            yield return new WaitForSeconds(coolDown);
        }
        StartCoroutine(Wizard());
    }

    IEnumerator Witcher()
    {
        yield return new WaitForSeconds(0.2f);
    }

    /// <summary>
    /// Applies an incoming hit; the parameter hides the getDamage field of the same name.
    /// </summary>
    public void addTurtleHealth(int getDamage)
    {
        // Ignored once health is at or below 0, so a hit during the death delay cannot start a
        // second death coroutine.
        if (realHealth > 0)
        {
            // Type 2 takes 10% less at level 3 and 15% less at level 6, truncated: a 55 hit at
            // level 6 loses 55 * 15 / 100 = 8 and deals 47.
            if (sortTurtle == 2)
            {
                if (level == 3)
                {
                    getDamage -= getDamage * 10 / 100;
                }
                if (level == 6)
                {
                    getDamage -= getDamage * 15 / 100;
                }
            }

            realHealth -= getDamage;

            SoundController.instance.PlaySound(soundGame.hit);

            // Reaching 0 or below disables the collider and starts the death path: Sacrifice for
            // type 6, DisableObject for every other type.
            if (realHealth <= 0)
            {
                col.enabled = false;
                if (sortTurtle == 6)
                {
                    StartCoroutine(Sacrifice());
                }
                if (sortTurtle != 6)
                {
                    StartCoroutine(DisableObject());
                }
            }
        }
    }

    /// <summary>
    /// Heals up to healthPoint: with healthPoint 100, health 90 and a heal of 25, health becomes
    /// 115 and is clamped to 100. At full health the call does nothing.
    /// </summary>
    public void helpTurtleHealth(int getHealth)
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
    /// Starts a new flash on each call; overlapping flashes write to the same shared block.
    /// </summary>
    public void Shocked()
    {
        StartCoroutine(BeAttacked());
    }

    /// <summary>
    /// Half a second after death it stops every loop on the unit and refunds price * 20 / 100 when
    /// dieForFreedom is set (price 44 refunds 8). It then frees the slot, parks the unit at (15,
    /// 15), resets it to idle and deactivates it.
    /// </summary>
    IEnumerator DisableObject()
    {
        yield return new WaitForSeconds(0.5f);
        // No yield follows, so stopping every coroutine still lets the rest of this one run.
        StopAllCoroutines();
        if (GameController.gameController.dieForFreedom == true)
        {
            GameController.gameController.RePay(price * 20 / 100);
        }
        slot.GetComponent<SlotUseCheck>().slotUseCheck = 0;
        transform.position = new Vector2(15f, 15f);
        animationState.SetAnimation(0, idle, true);
        gameObject.SetActive(false);
    }
}
