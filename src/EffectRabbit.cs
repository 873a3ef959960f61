/*
 * Drives a short-lived effect whose behaviour is chosen by sortEffect. When the object is enabled
 * during play, OnEnable copies line into the sorting order of the renderers that branch uses and
 * sets a z depth derived from an x position. It then starts Show, which reveals the child effect,
 * and AutoDisable, which switches the object off after a delay set per branch. Branch 2 also runs
 * Poison against targetObject once a second, and Update ends it early if that target goes
 * inactive. line, damage and targetObject are read on enable, so they must be assigned before
 * SetActive(true).
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EffectRabbit : MonoBehaviour
{
    //1: search 2: EffectPoison 3: Attack 4: heal 5: autoAttack
    public int sortEffect;
    [HideInInspector]
    public int damage;
    /// <summary>
    /// renderer1 is used by every branch, renderer11 and renderer12 by branches 2, 3, 4 and 20, and
    /// renderer13 only by branch 4.
    /// </summary>
    public Renderer renderer1;
    public Renderer renderer11;
    public Renderer renderer12;
    public Renderer renderer13;
    /// <summary>
    /// Show turns this on; only the branch 2 cleanup paths in Update and AutoDisable turn it off
    /// again.
    /// </summary>
    public GameObject effect;
    public ParticleSystem effectPartical;
    /// <summary>
    /// In branch 2 this must carry a TurtleController, because Poison fetches that component on its
    /// first tick, inside OnEnable.
    /// </summary>
    [HideInInspector]
    public GameObject targetObject;

    // sort action animation
    [HideInInspector]
    public int line;

    private void OnEnable()
    {
        // Outside the play state no coroutine starts, so the object stays active until something
        // else disables it.
        if (GameController.gameController != null && GameController.gameController.gs == GameController.GameState.play)
        {
            switch (sortEffect)
            {
                //search
                case 1:
                    renderer1.sortingOrder = line;
                    // Depth comes from the scene's right point, e.g. rightPoint.x = 4 gives z = 4
                    // * -0.01 = -0.04.
                    transform.position = new Vector3(transform.position.x, transform.position.y, GameController.gameController.rightPoint.position.x * -0.01f);
                    StartCoroutine(AutoDisable());
                    break;

                //skill 3
                case 2:
                    renderer1.sortingOrder = line;
                    renderer11.sortingOrder = line;
                    renderer12.sortingOrder = line;
                    transform.position = new Vector3(transform.position.x, transform.position.y, GameController.gameController.rightPoint.position.x * -0.01f);
                    // Poison runs its first tick straight away during this call, while Show only
                    // reveals the effect at the end of the frame.
                    StartCoroutine(Show());
                    StartCoroutine(Poison());
                    StartCoroutine(AutoDisable());
                    break;

                //skill 4
                case 3:
                    renderer1.sortingOrder = line;
                    renderer11.sortingOrder = line;
                    renderer12.sortingOrder = line;
                    // Here depth follows the object's own x, e.g. x = 2 gives z = (2 + 1) * -0.01
                    // = -0.03.
                    transform.position = new Vector3(transform.position.x, transform.position.y, (transform.position.x + 1f) * -0.01f);
                    StartCoroutine(Show());
                    StartCoroutine(AutoDisable());
                    break;

                //skill 5
                case 4:
                    renderer1.sortingOrder = line;
                    renderer11.sortingOrder = line;
                    renderer12.sortingOrder = line;
                    renderer13.sortingOrder = line;
                    transform.position = new Vector3(transform.position.x, transform.position.y, (transform.position.x + 0.1f) * -0.01f);
                    StartCoroutine(Show());
                    StartCoroutine(AutoDisable());
                    break;

                //attack
                case 5:
                    renderer1.sortingOrder = line;
                    transform.position = new Vector3(transform.position.x, transform.position.y, (GameController.gameController.rightPoint.position.x + 1f) * -0.01f);
                    StartCoroutine(Show());
                    StartCoroutine(AutoDisable());
                    break;

                //skill
                case 20:
                    renderer1.sortingOrder = line;
                    renderer11.sortingOrder = line;
                    renderer12.sortingOrder = line;
                    transform.position = new Vector3(transform.position.x, transform.position.y, (transform.position.x + 1f) * -0.01f);
                    StartCoroutine(Show());
                    StartCoroutine(AutoDisable());
                    break;

                default:
                    break;
            }
        }
    }

    private void Update()
    {
        switch (sortEffect)
        {
            case 2:
                // Stopping coroutines ends both the Poison loop and the pending AutoDisable before
                // the object is switched off, the same cleanup AutoDisable performs for branch 2
                // after two seconds.
                if (targetObject != null)
                {
                    if (!targetObject.activeInHierarchy)
                    {
                        StopAllCoroutines();
                        targetObject = null;
                        effect.SetActive(false);
                        gameObject.SetActive(false);
                    }
                }
                break;

            default:

                break;
        }
    }

    /// <summary>
    /// Each tick calls Shocked and addTurtleHealth(damage) on the target, waits one second and then
    /// starts a fresh copy of itself, so ticks repeat until StopAllCoroutines runs or the object is
    /// deactivated. With the two-second AutoDisable, ticks fall at 0 s and 1 s, and at 2 s only if
    /// this wait resumes before AutoDisable's.
    /// </summary>
    IEnumerator Poison()
    {
        targetObject.GetComponent<TurtleController>().Shocked();
        targetObject.GetComponent<TurtleController>().addTurtleHealth(damage);
        yield return new WaitForSeconds(1f);
        StartCoroutine(Poison());
    }

    IEnumerator Show()
    {
        // Waiting for the end of the frame makes the effect appear after the enabling frame has
        // run, not inside OnEnable.
        yield return new WaitForEndOfFrame();
        effect.SetActive(true);
        effectPartical.Play();
    }

    IEnumerator AutoDisable()
    {
        // Delays are 0.1 s for branch 1, 2 s for branch 2 and 1 s for branches 3, 4, 5 and 20.
        // Only branch 2 also stops its coroutines, clears targetObject and hides effect.
        switch (sortEffect)
        {
            //search
            case 1:
                yield return new WaitForSeconds(0.1f);
                gameObject.SetActive(false);
                break;

            //attack
            case 2:
                yield return new WaitForSeconds(2f);
                StopAllCoroutines();
                targetObject = null;
                effect.SetActive(false);
                gameObject.SetActive(false);
                break;

            //attack
            case 3:
                yield return new WaitForSeconds(1f);
                gameObject.SetActive(false);
                break;

            // skill 
            case 4:
                yield return new WaitForSeconds(1f);
                gameObject.SetActive(false);
                break;

            //autoattack
            case 5:
                yield return new WaitForSeconds(1f);
                gameObject.SetActive(false);
                break;

            //case skill
            case 20:
                yield return new WaitForSeconds(1f);
                gameObject.SetActive(false);
                break;

            default:
                break;
        }
    }
}
