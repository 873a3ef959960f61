/*
 * Drives the player's chief tower. OnEnable picks stats from a saved level and starts
 * LoadSkeleton, which prepares the property block and then starts AutoAttack. Every half second
 * that loop linecasts five horizontal lanes left of GameController's leftPoint. If any lane holds
 * a collider in mask, it plays the normal animation and then damages and flashes everything on all
 * lanes. SkillButton runs a separate chain, SkillAttack then EndSkill, which spawns pooled effects
 * chosen by sttSkill, while addTowerHealth and Shocked are the entry points for taking damage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using Spine;
using UnityEngine.UI;

public class ChiefController : MonoBehaviour
{
    /// <summary>
    /// The inspector values of these three stats are overwritten in OnEnable when the saved level
    /// is 1 to 6; any other level keeps them as set.
    /// </summary>
    public int healthPoint;
    public int normalDamage;
    /// <summary>
    /// Seconds AutoAttack waits after a normal attack before it scans again.
    /// </summary>
    public int cooldown;

    /// <summary>
    /// Running health that addTowerHealth lowers; it is reset from healthPoint on each enable, so
    /// healthPoint itself does not change during play.
    /// </summary>
    int realHealth;
    //Spine
    [SpineAnimation]
    public string idle;

    [SpineAnimation]
    public string normal;

    [SpineAnimation]
    public string skill;

    public Collider2D col;

    //Spine component
    public SkeletonAnimation skeletonAnimation;

    //Renderer
    public MeshRenderer meshRenderer;

    /// <summary>
    /// Tinted by BeAttacked; each must carry a SpriteRenderer, since BeAttacked fetches one from it
    /// on every flash step.
    /// </summary>
    public Renderer towerRenderer1, towerRenderer2, towerRenderer3;

    //Skill Effect Name
    public GameObject effectName;

    //CalcRenderer
    MaterialPropertyBlock block;

    /// <summary>
    /// rabbitController and hitEffect are scratch fields reused for each hit in NormalAttack, and
    /// afterwards they still hold the last target and effect.
    /// </summary>
    RabbitController rabbitController;

    GameObject hitEffect;

    //Shader
    int fillAlpha;
    /// <summary>
    /// Shader property IDs for the fill alpha and fill colour, looked up once in LoadSkeleton.
    /// </summary>
    int fillColor;

    //Get Bone
    Bone eventBone;

    //Skill
    [HideInInspector]
    public int sttSkill;

    /// <summary>
    /// Set true when a normal attack's animation starts and false when NormalAttack runs or a skill
    /// animation ends; ChooseSlotButton keeps skill buttons disabled while it is true.
    /// </summary>
    [HideInInspector]
    public bool playing;

    /// <summary>
    /// The layers tested by the lane linecasts, used both for detection in AutoAttack and for the
    /// hits in NormalAttack.
    /// </summary>
    public LayerMask mask;

    Transform startTestTranform;

    //Spine animation state
    Spine.AnimationState animationState;

    SkillControl skillControl;

    GameObject skillEffect;

    SkillNameEffect skillNameEffect;

    /// <summary>
    /// On the first activation OnEnable runs before Start, so it must not touch animationState; the
    /// first Spine call comes from AutoAttack, at least 0.7 seconds later.
    /// </summary>
    void OnEnable()
    {
        // The saved level selects a fixed stat row: each level step adds 20 health and 2 damage,
        // and the cooldown shortens every level or two. For example, level 4 gives 210 health, 26
        // damage and a 4 second cooldown.
        switch ((PlayerPrefs.GetInt("SheldonChief" + DataString.LEVEL)))
        {
            case 1:
                healthPoint = 150;
                normalDamage = 20;
                cooldown = 6;
                break;

            case 2:
                healthPoint = 170;
                normalDamage = 22;
                cooldown = 5;
                break;

            case 3:
                healthPoint = 190;
                normalDamage = 24;
                cooldown = 5;
                break;

            case 4:
                healthPoint = 210;
                normalDamage = 26;
                cooldown = 4;
                break;

            case 5:
                healthPoint = 230;
                normalDamage = 28;
                cooldown = 4;
                break;

            case 6:
                healthPoint = 250;
                normalDamage = 30;
                cooldown = 3;
                break;
        }

        realHealth = healthPoint;

        // Sets z from x so objects sort by horizontal position: x = 3 gives z = -0.03 and x = -2
        // gives z = 0.02, so objects further right get a smaller z.
        transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.x * -0.01f);
        StartCoroutine(LoadSkeleton());
    }

    IEnumerator LoadSkeleton()
    {
        // block stays null until this point, so BeAttacked needs this coroutine to have passed
        // here before Shocked is called.
        yield return new WaitForSeconds(0.2f);

        block = new MaterialPropertyBlock();

        // Applies the still-empty block to the mesh renderer before BeAttacked writes any values
        // into it.
        meshRenderer.SetPropertyBlock(block);
        fillAlpha = Shader.PropertyToID("_FillAlpha");
        fillColor = Shader.PropertyToID("_FillColor");

        StartCoroutine(AutoAttack());
    }

    // Start is called before the first frame update
    void Start()
    {
        animationState = skeletonAnimation.AnimationState;

        skillNameEffect = effectName.GetComponent<SkillNameEffect>();
    }

    /// <summary>
    /// Scans once per call and then starts a new copy of itself, so the loop runs while the object
    /// is active. Deactivating the object stops it, and OnEnable starts a fresh chain through
    /// LoadSkeleton.
    /// </summary>
    IEnumerator AutoAttack()
    {
        yield return new WaitForSeconds(0.5f);

        // The lanes are staggered. Each lane starts 0.25 further left and about one unit lower
        // than the one above, and runs 5 units leftward. With leftPoint at (0, 0), lane 1 spans
        // (0, 1.85) to (-5, 1.85), and lane 5 spans (-1, -2.1) to (-6, -2.1).
        bool check1 = Physics2D.Linecast(new Vector2(GameController.gameController.leftPoint.position.x, GameController.gameController.leftPoint.position.y + 1.85f), new Vector2(GameController.gameController.leftPoint.position.x - 5, GameController.gameController.leftPoint.position.y + 1.85f), mask);

        bool check2 = Physics2D.Linecast(new Vector2(GameController.gameController.leftPoint.position.x - 0.25f, GameController.gameController.leftPoint.position.y + 0.95f), new Vector2(GameController.gameController.leftPoint.position.x - 5.25f, GameController.gameController.leftPoint.position.y + 0.95f), mask);

        bool check3 = Physics2D.Linecast(new Vector2(GameController.gameController.leftPoint.position.x - 0.5f, GameController.gameController.leftPoint.position.y), new Vector2(GameController.gameController.leftPoint.position.x - 5.5f, GameController.gameController.leftPoint.position.y), mask);

        bool check4 = Physics2D.Linecast(new Vector2(GameController.gameController.leftPoint.position.x - 0.75f, GameController.gameController.leftPoint.position.y - 1.05f), new Vector2(GameController.gameController.leftPoint.position.x - 5.75f, GameController.gameController.leftPoint.position.y - 1.05f), mask);

        bool check5 = Physics2D.Linecast(new Vector2(GameController.gameController.leftPoint.position.x - 1, GameController.gameController.leftPoint.position.y - 2.1f), new Vector2(GameController.gameController.leftPoint.position.x - 6, GameController.gameController.leftPoint.position.y - 2.1f), mask);

        // A hit on any single lane is enough to start an attack, and the attack itself then
        // strikes all five lanes.
        if (check1 || check2 || check3 || check4 || check5)
        {
            playing = true;
            animationState.SetAnimation(0, normal, false);

            // Damage is applied only once the animation finishes, so the hits land at the end of
            // the swing.
            yield return new WaitForSpineAnimationComplete(animationState.GetCurrent(0));
            // NormalAttack casts again with LinecastAll, so it hits whatever is on the lanes at
            // this moment, which may differ from what triggered the attack.
            NormalAttack();
            animationState.SetAnimation(0, idle, true);

            // The cooldown wait comes only after an attack; an empty scan simply retries after the
            // next 0.5 second delay.
            yield return new WaitForSeconds(cooldown);
        }

        StartCoroutine(AutoAttack());
    }

    /// <summary>
    /// Repeats one block per lane, using the same geometry as AutoAttack. Every collider each
    /// LinecastAll returns gets a pooled chief hit effect placed one unit above it, carrying its
    /// line. The collider is then shocked and passed normalDamage. A collider lying across two
    /// lanes is processed once per lane, and each collider in mask must have a RabbitController for
    /// these calls.
    /// </summary>
    void NormalAttack()
    {
        // Clearing playing here re-enables the skill buttons as soon as the normal attack lands.
        playing = false;
        RaycastHit2D[] hit1 = Physics2D.LinecastAll(new Vector2(GameController.gameController.leftPoint.position.x, GameController.gameController.leftPoint.position.y + 1.85f), new Vector2(GameController.gameController.leftPoint.position.x - 5, GameController.gameController.leftPoint.position.y + 1.85f), mask);

        if (hit1.Length > 0)
        {
            for (int i = 0; i < hit1.Length; i++)
            {
                rabbitController = hit1[i].collider.gameObject.GetComponent<RabbitController>();
                hitEffect = ObjectPoolerManager.Instance.effectChiefPooler.GetPooledObject();
                hitEffect.GetComponent<EffectTime>().line = rabbitController.line;
                hitEffect.transform.position = new Vector2(hit1[i].transform.position.x, hit1[i].transform.position.y + 1);
                hitEffect.SetActive(true);
                rabbitController.Shocked();
                rabbitController.addRabbitHealth(normalDamage);
            }
        }

        RaycastHit2D[] hit2 = Physics2D.LinecastAll(new Vector2(GameController.gameController.leftPoint.position.x - 0.25f, GameController.gameController.leftPoint.position.y + 0.95f), new Vector2(GameController.gameController.leftPoint.position.x - 5.25f, GameController.gameController.leftPoint.position.y + 0.95f), mask);

        if (hit2.Length > 0)
        {
            for (int i = 0; i < hit2.Length; i++)
            {
                rabbitController = hit2[i].collider.gameObject.GetComponent<RabbitController>();
                hitEffect = ObjectPoolerManager.Instance.effectChiefPooler.GetPooledObject();
                hitEffect.GetComponent<EffectTime>().line = rabbitController.line;
                hitEffect.transform.position = new Vector2(hit2[i].transform.position.x, hit2[i].transform.position.y + 1);
                hitEffect.SetActive(true);
                rabbitController.Shocked();
                rabbitController.addRabbitHealth(normalDamage);
            }
        }

        RaycastHit2D[] hit3 = Physics2D.LinecastAll(new Vector2(GameController.gameController.leftPoint.position.x - 0.5f, GameController.gameController.leftPoint.position.y), new Vector2(GameController.gameController.leftPoint.position.x - 5.5f, GameController.gameController.leftPoint.position.y), mask);

        if (hit3.Length > 0)
        {
            for (int i = 0; i < hit3.Length; i++)
            {
                rabbitController = hit3[i].collider.gameObject.GetComponent<RabbitController>();
                hitEffect = ObjectPoolerManager.Instance.effectChiefPooler.GetPooledObject();
                hitEffect.GetComponent<EffectTime>().line = rabbitController.line;
                hitEffect.transform.position = new Vector2(hit3[i].transform.position.x, hit3[i].transform.position.y + 1);
                hitEffect.SetActive(true);
                rabbitController.Shocked();
                rabbitController.addRabbitHealth(normalDamage);
            }
        }

        RaycastHit2D[] hit4 = Physics2D.LinecastAll(new Vector2(GameController.gameController.leftPoint.position.x - 0.75f, GameController.gameController.leftPoint.position.y - 1.05f), new Vector2(GameController.gameController.leftPoint.position.x - 5.75f, GameController.gameController.leftPoint.position.y - 1.05f), mask);

        if (hit4.Length > 0)
        {
            for (int i = 0; i < hit4.Length; i++)
            {
                rabbitController = hit4[i].collider.gameObject.GetComponent<RabbitController>();
                hitEffect = ObjectPoolerManager.Instance.effectChiefPooler.GetPooledObject();
                hitEffect.GetComponent<EffectTime>().line = rabbitController.line;
                hitEffect.transform.position = new Vector2(hit4[i].transform.position.x, hit4[i].transform.position.y + 1);
                hitEffect.SetActive(true);
                rabbitController.Shocked();
                rabbitController.addRabbitHealth(normalDamage);
            }
        }

        RaycastHit2D[] hit5 = Physics2D.LinecastAll(new Vector2(GameController.gameController.leftPoint.position.x - 1, GameController.gameController.leftPoint.position.y - 2.1f), new Vector2(GameController.gameController.leftPoint.position.x - 6, GameController.gameController.leftPoint.position.y - 2.1f), mask);

        if (hit5.Length > 0)
        {
            for (int i = 0; i < hit5.Length; i++)
            {
                rabbitController = hit5[i].collider.gameObject.GetComponent<RabbitController>();
                hitEffect = ObjectPoolerManager.Instance.effectChiefPooler.GetPooledObject();
                hitEffect.GetComponent<EffectTime>().line = rabbitController.line;
                hitEffect.transform.position = new Vector2(hit5[i].transform.position.x, hit5[i].transform.position.y + 1);
                hitEffect.SetActive(true);
                rabbitController.Shocked();
                rabbitController.addRabbitHealth(normalDamage);
            }
        }

    }

    /// <summary>
    /// Entry point for a skill. It counts the use in numberuserskill, starts the animation and
    /// effect chain, and shows the skill name at once, while the chain still waits 0.2 seconds.
    /// </summary>
    public void SkillButton()
    {
        GameController.gameController.numberuserskill++;

        StartCoroutine(SkillAttack());
        SkillName();
    }

    /// <summary>
    /// Plays the skill animation and its sound and waits for the animation to finish. Then it
    /// clears playing, starts EndSkill and returns to the idle loop. EndSkill runs up to its first
    /// yield inside StartCoroutine, so the idle animation is set in the same frame the effect chain
    /// begins.
    /// </summary>
    IEnumerator SkillAttack()
    {
        yield return new WaitForSeconds(0.2f);
        animationState.SetAnimation(0, skill, false);
        SoundController.instance.PlaySound(soundGame.effectSkill);
        yield return new WaitForSpineAnimationComplete(animationState.GetCurrent(0));
        playing = false;
        StartCoroutine(EndSkill());
        animationState.SetAnimation(0, idle, true);
    }

    IEnumerator EndSkill()
    {
        switch (sttSkill)
        {
            case 1:
                yield return new WaitForEndOfFrame();

                SoundController.instance.PlaySound(soundGame.fireBallSkill);

                // One fireball per slot, 0.01 seconds apart, each launched from 7 units left of
                // and 7 units above its slot toward the slot itself; a slot at (2, 0) gives a
                // start of (-5, 7). Each fireball's line comes from the slot's SlotUseCheck.
                for (int i = 0; i < GameController.gameController.slots.Count; i++)
                {
                    yield return new WaitForSeconds(0.01f);
                    skillEffect = ObjectPoolerManager.Instance.fireballPooler.GetPooledObject();
                    skillEffect.GetComponent<SkillControl>().FireBall(new Vector2(GameController.gameController.slots[i].transform.position.x - 7, GameController.gameController.slots[i].transform.position.y + 7), GameController.gameController.slots[i].transform.position, GameController.gameController.slots[i].GetComponent<SlotUseCheck>().line, true);
                    skillEffect.SetActive(true);
                }
                break;

            case 2:
                yield return new WaitForEndOfFrame();

                SoundController.instance.PlaySound(soundGame.freezeSkill);

                skillEffect = ObjectPoolerManager.Instance.freezePooler.GetPooledObject();
                skillEffect.transform.position = new Vector2(0, 0);
                skillEffect.SetActive(true);

                break;

            case 3:
                yield return new WaitForEndOfFrame();

                SoundController.instance.PlaySound(soundGame.tornadoskill);

                skillEffect = ObjectPoolerManager.Instance.tornadoPooler.GetPooledObject();
                skillEffect.transform.position = new Vector2(GameController.gameController.leftPoint.position.x - 0.5f, GameController.gameController.leftPoint.position.y + 1.85f);
                skillEffect.GetComponent<EffectTime>().line = 1;
                skillEffect.SetActive(true);
                break;

            case 4:
                yield return new WaitForEndOfFrame();

                skillEffect = ObjectPoolerManager.Instance.poisonPooler.GetPooledObject();
                skillEffect.transform.position = new Vector2(0, 0);
                skillEffect.SetActive(true);
                break;

            case 5:
                yield return new WaitForEndOfFrame();

                SoundController.instance.PlaySound(soundGame.giantEffect);

                skillEffect = ObjectPoolerManager.Instance.dragonTailPooler.GetPooledObject();
                skillEffect.transform.position = new Vector2(0, 0);
                skillEffect.SetActive(true);
                break;

            case 6:
                yield return new WaitForEndOfFrame();

                SoundController.instance.PlaySound(soundGame.tornadoskill);

                // Five pushout effects, one per lane from top to bottom, 0.2 seconds apart, so the
                // last appears 0.8 seconds after the first. They use the lane heights of the
                // attack lines but sit 0.5 further left of each lane's start, giving x offsets
                // from -0.5 to -1.5 in steps of 0.25. Each gets line set to its lane number, 1 to
                // 5.
                skillEffect = ObjectPoolerManager.Instance.pushoutPooler.GetPooledObject();
                skillEffect.transform.position = new Vector2(GameController.gameController.leftPoint.position.x - 0.5f, GameController.gameController.leftPoint.position.y + 1.85f);
                skillEffect.GetComponent<EffectTime>().line = 1;
                skillEffect.SetActive(true);

                yield return new WaitForSeconds(0.2f);

                skillEffect = ObjectPoolerManager.Instance.pushoutPooler.GetPooledObject();
                skillEffect.transform.position = new Vector2(GameController.gameController.leftPoint.position.x - 0.75f, GameController.gameController.leftPoint.position.y + 0.95f);
                skillEffect.GetComponent<EffectTime>().line = 2;
                skillEffect.SetActive(true);

                yield return new WaitForSeconds(0.2f);

                skillEffect = ObjectPoolerManager.Instance.pushoutPooler.GetPooledObject();
                skillEffect.transform.position = new Vector2(GameController.gameController.leftPoint.position.x - 1, GameController.gameController.leftPoint.position.y);
                skillEffect.GetComponent<EffectTime>().line = 3;
                skillEffect.SetActive(true);

                yield return new WaitForSeconds(0.2f);

                skillEffect = ObjectPoolerManager.Instance.pushoutPooler.GetPooledObject();
                skillEffect.transform.position = new Vector2(GameController.gameController.leftPoint.position.x - 1.25f, GameController.gameController.leftPoint.position.y - 1.05f);
                skillEffect.GetComponent<EffectTime>().line = 4;
                skillEffect.SetActive(true);

                yield return new WaitForSeconds(0.2f);

                skillEffect = ObjectPoolerManager.Instance.pushoutPooler.GetPooledObject();
                skillEffect.transform.position = new Vector2(GameController.gameController.leftPoint.position.x - 1.5f, GameController.gameController.leftPoint.position.y - 2.1f);
                skillEffect.GetComponent<EffectTime>().line = 5;
                skillEffect.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// sttSkill is copied before activation, so SkillNameEffect already holds the current skill
    /// when effectName becomes active.
    /// </summary>
    void SkillName()
    {
        skillNameEffect.sttSkill = sttSkill;
        effectName.SetActive(true);
    }

    /// <summary>
    /// Subtracts damage only while realHealth is positive, so once the tower has fallen, further
    /// calls do nothing. The first hit that brings it to zero or below sets GameController.lose,
    /// disables the collider and deactivates the object. For example, 15 health and 20 damage
    /// leaves -5 and triggers this.
    /// </summary>
    public void addTowerHealth(int damage)
    {

        if (realHealth > 0)
        {
            realHealth -= damage;
            if (realHealth <= 0)
            {
                GameController.gameController.lose = true;

                col.enabled = false;
                gameObject.SetActive(false);
            }
        }

    }

    public void Shocked()
    {
        StartCoroutine(BeAttacked());
    }

    /// <summary>
    /// Flashes the tower in three 0.05 second steps. First a white fill at alpha 0.3 on the mesh
    /// with plain white tower sprites, then a dark red fill with the sprites' green lowered to
    /// 100/255, then fill alpha 0 and plain sprites again. SetPropertyBlock follows each change
    /// because edits to block reach the renderer only when it is applied.
    /// </summary>
    IEnumerator BeAttacked()
    {
        int fillAlpha = Shader.PropertyToID("_FillAlpha");
        int fillColor = Shader.PropertyToID("_FillColor");

        for (int i = 0; i < 1; i++)
        {
            block.SetFloat(fillAlpha, 0.3f);
            block.SetColor(fillColor, Color.white);
            towerRenderer1.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f);
            towerRenderer2.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f);
            towerRenderer3.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f);
            meshRenderer.SetPropertyBlock(block);
            yield return new WaitForSeconds(0.05f);

            block.SetColor(fillColor, new Color(0.8f, 0f, 0f, 1f));
            towerRenderer1.GetComponent<SpriteRenderer>().color = new Color(255f / 255f, 100f / 255f, 255f / 255f, 2.55f);
            towerRenderer2.GetComponent<SpriteRenderer>().color = new Color(255f / 255f, 100f / 255f, 255f / 255f, 2.55f);
            towerRenderer3.GetComponent<SpriteRenderer>().color = new Color(255f / 255f, 100f / 255f, 255f / 255f, 2.55f);
            meshRenderer.SetPropertyBlock(block);
            yield return new WaitForSeconds(0.05f);

            block.SetFloat(fillAlpha, 0f);
            towerRenderer1.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f);
            towerRenderer2.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f);
            towerRenderer3.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f);
            meshRenderer.SetPropertyBlock(block);
            yield return new WaitForSeconds(0.05f);
        }
    }
}
