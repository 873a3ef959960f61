/*
 * Runs one of several timed effects chosen by sttEffect, most of them Spine animations. When the
 * object is enabled during play, StartEffect waits for the end of the frame, applies line as the
 * sorting order, sets a z depth from rightPoint or leftPoint and plays that case's animation
 * sequence. Many cases end in DisableGameObject, which switches the object off after a delay set
 * per case. Update makes case 2 follow rabbitTarget, walks case 5 along a nine-leg path across the
 * field, and ends the case 6 beam once it reaches rightPoint. Trigger contacts with Rabbit-tagged
 * objects call RabbitController methods, spawn a beam hit effect or push the rabbit back,
 * depending on the case.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using Spine;

public class EffectTime : MonoBehaviour
{
    public int damage;
    /// <summary>
    /// Cases with behaviour are 1 to 6, 20 and 21. Start and OnDisable handle animationState only
    /// for 1, 2, 3 and 6, which are the cases that make Spine calls.
    /// </summary>
    public int sttEffect;
    /// <summary>
    /// In case 5 this is the per-frame step given to MoveTowards, halved on the downward legs; in
    /// case 6 it is the beam's rightward velocity.
    /// </summary>
    public float speed;
    public Renderer renderer;
    public Rigidbody2D body;
    public Collider2D col;
    /// <summary>
    /// Set when the case 6 beam starts and cleared on its first arrival, so Update starts
    /// DisableGameObject only once.
    /// </summary>
    bool check;

    /// <summary>
    /// Start assigns this only for cases 1, 2, 3 and 6.
    /// </summary>
    Spine.AnimationState animationState;

    public SkeletonAnimation skeletonAnimation;
    [SpineAnimation]
    public string idle;
    [SpineAnimation]
    public string early;
    [SpineAnimation]
    public string end;

    /// <summary>
    /// Case 2 tracks this object every frame; while it is null the effect stays where it was.
    /// </summary>
    [HideInInspector]
    public GameObject rabbitTarget;

    // sort aminaotion
    [HideInInspector]
    public int line;

    //custum effect
    RabbitController rabbitController;

    // attackator
    EffectTime effectTime;

    private void OnEnable()
    {
        if (GameController.gameController != null && GameController.gameController.gs == GameController.GameState.play)
        {
            // Outside the play state StartEffect never runs, so no sorting, animation or disable
            // timer is applied.
            StartCoroutine(StartEffect());
        }
    }

    IEnumerator StartEffect()
    {
        // On the first activation, Start assigns animationState only after OnEnable, so this wait
        // keeps the Spine calls below out of the enabling call.
        yield return new WaitForEndOfFrame();
        switch (sttEffect)
        {
            case 1:
                renderer.sortingOrder = line;
                transform.position = new Vector3(transform.position.x, transform.position.y, GameController.gameController.rightPoint.position.x * -0.01f);
                animationState.SetAnimation(0, idle, false);
                // After idle completes, DisableGameObject waits one more end of frame before
                // deactivating.
                yield return new WaitForSpineAnimationComplete(animationState.GetCurrent(0));
                StartCoroutine(DisableGameObject());
                break;

            case 2:
                // Starting this before the animations makes the five-second lifetime count from
                // activation, whatever the length of early.
                StartCoroutine(DisableGameObject());
                renderer.sortingOrder = line;
                transform.position = new Vector3(transform.position.x, transform.position.y, GameController.gameController.rightPoint.position.x * -0.01f);
                animationState.SetAnimation(0, early, false);
                yield return new WaitForSpineAnimationComplete(animationState.GetCurrent(0));
                animationState.SetAnimation(0, idle, true);
                break;

            case 3:
                // AoeAttack
                renderer.sortingOrder = line;
                transform.position = new Vector3(transform.position.x, transform.position.y, (GameController.gameController.rightPoint.position.x + 1f) * -0.01f);
                // The clips play in the order early, idle, end; DisableGameObject then waits on
                // the end entry, which by then is the current track 0 entry.
                animationState.SetAnimation(0, early, false);
                yield return new WaitForSpineAnimationComplete(animationState.GetCurrent(0));
                animationState.SetAnimation(0, idle, false);
                yield return new WaitForSpineAnimationComplete(animationState.GetCurrent(0));
                animationState.SetAnimation(0, end, false);
                StartCoroutine(DisableGameObject());
                break;

            case 4:
                //shock

                renderer.sortingOrder = line;
                // No animation or disable timer is started here; the object stays active until
                // something else switches it off.
                transform.position = new Vector3(transform.position.x, transform.position.y, GameController.gameController.rightPoint.position.x * -0.01f);
                break;

            case 5:
                transform.position = new Vector3(transform.position.x, transform.position.y, (GameController.gameController.rightPoint.position.x + 1) * -0.01f);
                // The sorting order starts at 1, and Update raises it to 2, 3, 4 and 5 as the path
                // changes rows; setting pathLeg to 1 is what starts that path.
                renderer.sortingOrder = 1;
                col.enabled = true;
                pathLeg = 1;
                break;

            // move up beam
            case 6:
                transform.position = new Vector3(transform.position.x, transform.position.y, (GameController.gameController.rightPoint.position.x + 1) * -0.01f);
                renderer.sortingOrder = line;
                // The collider stays off through early and one second of looping idle, so the beam
                // touches nothing until it starts moving.
                col.enabled = false;
                check = true;
                animationState.SetAnimation(0, early, false);
                yield return new WaitForSpineAnimationComplete(animationState.GetCurrent(0));
                animationState.SetAnimation(0, idle, true);
                yield return new WaitForSeconds(1f);
                col.enabled = true;
                // A positive speed sends the beam toward rightPoint, where Update stops it; e.g.
                // starting at x = 2 with rightPoint.x = 5, Update reacts once x passes 4.9.
                body.velocity = new Vector2(speed, 0f);
                animationState.SetAnimation(0, end, true);
                break;

            case 20:
                renderer.sortingOrder = line;
                transform.position = new Vector3(transform.position.x, transform.position.y, (GameController.gameController.rightPoint.position.x + 2f) * -0.01f);
                break;

            case 21:
                renderer.sortingOrder = line;
                // Unlike the other cases, this depth comes from leftPoint, e.g. leftPoint.x = -4
                // gives z = 0.04.
                transform.position = new Vector3(transform.position.x, transform.position.y, GameController.gameController.leftPoint.position.x * -0.01f);
                break;

            default:
                break;
        }
    }

    void Start()
    {
        switch (sttEffect)
        {
            // effect shock
            case 1:
                animationState = skeletonAnimation.AnimationState;
                break;

            // tornado
            case 2:
                animationState = skeletonAnimation.AnimationState;
                break;

            //aoe attack
            case 3:
                animationState = skeletonAnimation.AnimationState;
                break;
            // Beam
            case 6:
                animationState = skeletonAnimation.AnimationState;
                break;

            default:
                break;
        }

    }

    private void OnDisable()
    {
        if (GameController.gameController != null && GameController.gameController.gs == GameController.GameState.play)
        {
            // Tracks are cleared only for the cases whose animationState Start assigned, so the
            // next activation starts with empty tracks.
            switch (sttEffect)
            {
                case 1:
                    animationState.ClearTracks();
                    break;

                case 2:
                    animationState.ClearTracks();
                    break;

                case 3:
                    animationState.ClearTracks();
                    break;

                case 6:
                    animationState.ClearTracks();
                    break;

                default:
                    break;
            }
        }
    }
    /// <summary>
    /// 0 means no path, 1 to 9 are the active legs, and 10 is reached only when the path finishes.
    /// </summary>
    int pathLeg = 0;
    /// <summary>
    /// Recomputed every frame from the current rightPoint and leftPoint, so the path follows them
    /// if they move.
    /// </summary>
    Vector2 target;

    void Update()
    {
        switch (sttEffect)
        {
            // for skill  tornado
            case 2:
                if (rabbitTarget != null)
                {
                    // Sits 0.1 to the left of the target at the same height, with depth taken from
                    // rightPoint rather than its own x.
                    transform.position = new Vector3(rabbitTarget.transform.position.x - 0.1f, rabbitTarget.transform.position.y, GameController.gameController.rightPoint.position.x * -0.01f);
                }
                break;
            case 5:
                // With rightPoint at (4, 0) and leftPoint at (-4, 0), the legs aim at (5.5, 1.85),
                // (5.625, 0.95), (-4.75, 0.95), (-5, 0), (5.75, 0), (5.875, -1.05), (-5.25,
                // -1.05), (-5.5, -2.1) and (6, -2.1). Odd legs cross the field at full speed and
                // even legs drop a row at half speed.
                switch (pathLeg)
                {
                    case 1:
                        target = new Vector2(GameController.gameController.rightPoint.position.x + 1.5f, GameController.gameController.rightPoint.position.y + 1.85f);
                        transform.position = Vector2.MoveTowards(transform.position, target, speed);
                        // Arrival tests are one-sided: a rightward leg ends once target.x - x is
                        // below 0.1, which also holds if x is past the target.
                        if (target.x - transform.position.x < 0.1f)
                        {
                            line = 2;
                            renderer.sortingOrder = line;
                            pathLeg = 2;
                        }
                        break;
                    case 2:
                        target = new Vector2(GameController.gameController.rightPoint.position.x + 1.625f, GameController.gameController.rightPoint.position.y + 0.95f);
                        transform.position = Vector2.MoveTowards(transform.position, target, speed / 2);
                        // A downward leg ends once y is less than 0.1 above the target, or below
                        // it.
                        if (transform.position.y - target.y < 0.1f)
                        {
                            pathLeg = 3;
                        }
                        break;
                    case 3:
                        target = new Vector2(GameController.gameController.leftPoint.position.x - 0.75f, GameController.gameController.leftPoint.position.y + 0.95f);
                        transform.position = Vector2.MoveTowards(transform.position, target, speed);
                        // Leftward legs mirror the test and end once x is less than 0.1 to the
                        // right of the target.
                        if (transform.position.x - target.x < 0.1f)
                        {
                            line = 3;
                            renderer.sortingOrder = line;
                            pathLeg = 4;
                        }
                        break;
                    case 4:
                        target = new Vector2(GameController.gameController.leftPoint.position.x - 1f, GameController.gameController.leftPoint.position.y);
                        transform.position = Vector2.MoveTowards(transform.position, target, speed / 2);
                        if (transform.position.y - target.y < 0.1f)
                        {
                            pathLeg = 5;
                        }
                        break;
                    case 5:
                        target = new Vector2(GameController.gameController.rightPoint.position.x + 1.75f, GameController.gameController.rightPoint.position.y);
                        transform.position = Vector2.MoveTowards(transform.position, target, speed);
                        if (target.x - transform.position.x < 0.1f)
                        {
                            line = 4;
                            renderer.sortingOrder = line;
                            pathLeg = 6;
                        }
                        break;

                    case 6:
                        target = new Vector2(GameController.gameController.rightPoint.position.x + 1.875f, GameController.gameController.rightPoint.position.y - 1.05f);
                        transform.position = Vector2.MoveTowards(transform.position, target, speed / 2);
                        if (transform.position.y - target.y < 0.1f)
                        {
                            pathLeg = 7;
                        }
                        break;
                    case 7:
                        target = new Vector2(GameController.gameController.leftPoint.position.x - 1.25f, GameController.gameController.leftPoint.position.y - 1.05f);
                        transform.position = Vector2.MoveTowards(transform.position, target, speed);
                        if (transform.position.x - target.x < 0.1f)
                        {
                            line = 5;
                            renderer.sortingOrder = line;
                            pathLeg = 8;
                        }
                        break;

                    case 8:
                        target = new Vector2(GameController.gameController.leftPoint.position.x - 1.5f, GameController.gameController.leftPoint.position.y - 2.1f);
                        transform.position = Vector2.MoveTowards(transform.position, target, speed / 2);
                        if (transform.position.y - target.y < 0.1f)
                        {
                            pathLeg = 9;
                        }
                        break;
                    case 9:
                        target = new Vector2(GameController.gameController.rightPoint.position.x + 2f, GameController.gameController.rightPoint.position.y - 2.1f);
                        transform.position = Vector2.MoveTowards(transform.position, target, speed);
                        if (target.x - transform.position.x < 0.1f)
                        {
                            pathLeg = 10;
                            // Stage 10 is never handled, so the path cannot restart unless
                            // something sets pathLeg to 1 again.
                            gameObject.SetActive(false);
                        }
                        break;
                    default:
                        break;
                }
                // Assigning a Vector2 to position sets z to 0, so depth is restored here after
                // every MoveTowards step.
                transform.position = new Vector3(transform.position.x, transform.position.y, (GameController.gameController.rightPoint.position.x + 2f) * -0.01f);

                break;

            // move up beam
            case 6:
                if (check)
                {
                    // Ends the beam once its x is within 0.1 of rightPoint.x or past it; the
                    // collider is turned off first, so no pushes happen during the closing
                    // animation.
                    if (GameController.gameController.rightPoint.position.x - transform.position.x < 0.1f)
                    {
                        check = false;
                        col.enabled = false;
                        StartCoroutine(DisableGameObject());
                    }
                }
                break;

            default:
                break;
        }
    }

    IEnumerator DisableGameObject()
    {
        // Delays are one end of frame for case 1, five seconds for case 2, completion of the
        // current Spine entry for case 3, and for case 6 one second plus a full play of early;
        // other cases return without deactivating.
        switch (sttEffect)
        {
            case 1:
                yield return new WaitForEndOfFrame();
                gameObject.SetActive(false);
                break;

            case 2:
                yield return new WaitForSeconds(5f);
                gameObject.SetActive(false);
                break;

            case 3:
                yield return new WaitForSpineAnimationComplete(animationState.GetCurrent(0));
                gameObject.SetActive(false);
                break;

            case 6:
                yield return new WaitForSeconds(1f);
                // The early clip is played once more as the closing animation before the object is
                // switched off.
                animationState.SetAnimation(0, early, false);
                yield return new WaitForSpineAnimationComplete(animationState.GetCurrent(0));
                gameObject.SetActive(false);
                break;

            default:
                break;
        }
    }

    // check for shock
    public void EffectFireBall(Vector2 mytrans, int ln)
    {

        // The position comes from a Vector2, so z is 0 until StartEffect sets depth. StartEffect
        // is also what applies line to the renderer, so call this before activating.
        transform.position = mytrans;
        line = ln;
    }

    public void EffectBeam()
    {
        // Deactivating also stops this object's coroutines and, during play, lets OnDisable clear
        // its Spine tracks.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Holds the last beam hit effect taken from the pool; only case 5 uses it.
    /// </summary>
    GameObject e;
    private void OnTriggerEnter2D(Collider2D other)
    {

        if (other.tag == "Rabbit")
        {
            switch (sttEffect)
            {
                // shock
                case 1:
                    // With playerSTT 0 the hit passes damage * 10, e.g. damage 3 gives 30. With 1
                    // it passes damage and calls ReTimeSkill unless skillBack is set. Any other
                    // value does nothing.
                    switch (GameController.gameController.playerSTT)
                    {
                        case 0:
                            rabbitController = other.gameObject.GetComponent<RabbitController>();
                            rabbitController.Shocked();
                            rabbitController.addRabbitHealth(damage * 10);
                            break;

                        case 1:
                            rabbitController = other.gameObject.GetComponent<RabbitController>();
                            if (!rabbitController.skillBack)
                            {
                                rabbitController.Shocked();
                                rabbitController.addRabbitHealth(damage);
                                rabbitController.ReTimeSkill();
                            }
                            break;
                    }
                    break;

                // beem
                case 5:
                    // Case 5 is the object walking the path; each Rabbit it touches gets a new
                    // beam effect placed at an offset of (-0.25, 0.35) from the rabbit.
                    e = ObjectPoolerManager.Instance.effectBeamPooler.GetPooledObject();
                    rabbitController = other.gameObject.GetComponent<RabbitController>();
                    // Copied before SetActive because the spawned effect reads line when it
                    // enables, so it draws with the path's current row order.
                    e.GetComponent<EffectTime>().line = line;
                    e.transform.position = new Vector2(other.gameObject.transform.position.x - 0.25f, other.gameObject.transform.position.y + 0.35f);
                    e.SetActive(true);
                    rabbitController.Shocked();
                    // Random.Range with ints excludes the upper bound, so 0 is one of five values,
                    // a 20 percent chance of passing 500 instead of damage.
                    if (Random.Range(0, 5) == 0)
                    {
                        rabbitController.addRabbitHealth(500);
                    }
                    else
                    {
                        rabbitController.addRabbitHealth(damage);
                    }
                    break;

                //push back
                case 6:
                    rabbitController = other.gameObject.GetComponent<RabbitController>();
                    // Rabbits with skillBack set are not pushed.
                    if (!rabbitController.skillBack)
                    {
                        rabbitController.PushBack();
                    }
                    break;

                default:
                    break;
            }
        }
    }
}
