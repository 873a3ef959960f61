/*
 * Flies a pooled rabbit projectile leftward and resolves a "Turtle" hit by sortBullet. Type 1
 * stops, shows an impact effect and damages the turtle directly. Type 2 hands damage and the
 * target to a pooled poison effect, and type 3 damages without an effect. OnEnable also starts two
 * timers: one shows son after delay, the other retires the bullet after five seconds. Deactivating
 * on a hit halts both, as Unity stops coroutines on inactive objects.
 */
using UnityEngine;
using System.Collections;

public class BulletRabbit : MonoBehaviour {
    public int sortBullet;
    public int damage;
    public float speed;
    public Renderer myRenderer;
    public Rigidbody2D body;
    public GameObject son;
    public float delay;
    [HideInInspector]
    public int line;
    TurtleController turtleController;
    EffectRabbit effectRabbit;
    GameObject effect;
    void OnEnable () {
        if (GameController.gameController != null && GameController.gameController.gs == GameController.GameState.play) {
            myRenderer.sortingOrder = line;
            transform.position = new Vector3(transform.position.x, transform.position.y, GameController.gameController.rightPoint.position.x*(-0.01f));
            body.velocity = new Vector2 (-speed, 0);
            StartCoroutine(AppearImage());
            // Both timers start only in play state, so an enable outside play leaves the bullet
            // still and son unchanged.
            StartCoroutine(HideBullet());
        }
    }

    void OnTriggerEnter2D (Collider2D other) {
        if (other.tag == "Turtle") {
            switch(sortBullet) {
                case 1:
                    body.velocity = new Vector2 (0, 0);
                    effect = ObjectPoolerManager.Instance.effectBulletPooler.GetPooledObject();
                    effect.GetComponent<EffectRabbit>().line = line;
                    effect.transform.position = new Vector2(transform.position.x - 0.1f, transform.position.y);
                    effect.SetActive(true);
                    HideImage();
                    turtleController = other.gameObject.GetComponent<TurtleController>();
                    turtleController.Shocked();
                    turtleController.addTurtleHealth(damage);
                    gameObject.SetActive(false);
                    break;
                case 2:
                    effect = ObjectPoolerManager.Instance.effectBulletPoisonPooler.GetPooledObject();
                    effectRabbit =  effect.GetComponent<EffectRabbit>();
                    // This case never calls TurtleController. The damage and the hit turtle are
                    // passed to the effect instead.
                    effectRabbit.damage = damage;
                    effectRabbit.targetObject =  other.gameObject;
                    effectRabbit.line = line;
                    effect.transform.position = new Vector2(transform.position.x - 0.15f, transform.position.y);
                    effect.SetActive(true);
                    body.velocity = new Vector2 (0, 0);
                    HideImage();
                    gameObject.SetActive(false);
                    
                    break;
                case 3:
                    body.velocity = new Vector2 (0, 0);
                    HideImage();
                    // Deactivating first does not end this method, so the turtle below is still
                    // shocked and damaged.
                    gameObject.SetActive(false);
                    turtleController = other.gameObject.GetComponent<TurtleController>();
                    turtleController.Shocked();
                    turtleController.addTurtleHealth(damage);
                    break;
                // For any other sortBullet value nothing happens, and the bullet keeps flying
                // until HideBullet retires it.
                default:
                    break;
            }
        }
    }

    IEnumerator AppearImage () {
        yield return new WaitForSeconds(delay);
        son.SetActive(true);
    }


    void HideImage() {
        son.SetActive(false);
    }

    IEnumerator HideBullet () {
        // Five seconds after enabling, a bullet that hit nothing is hidden and deactivated
        // wherever it is.
        yield return new WaitForSeconds(5f);
        son.SetActive(false);
        this.gameObject.SetActive(false);
    }
}
