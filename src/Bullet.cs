/*
 * Flies a pooled projectile rightward along a lane and applies one of three hit kinds to the first
 * rabbit it meets. OnEnable resets it during play, and Update retires it past the scene's right
 * point. OnTriggerEnter2D picks the effect by sortBullet, damages the rabbit and deactivates the
 * bullet. line must be set before enabling, because OnEnable and the hit code read it.
 */
using UnityEngine;

public class Bullet : MonoBehaviour {
    public int sortBullet;
    public int damage;
    public int slowlevel;
    public float speed;
    public Collider2D col;
    public Renderer myRenderer;
    [HideInInspector]
    public int line;
    public Rigidbody2D body;

    int hitCount;
    GameObject ef;
    RabbitController rabbitController;
    void OnEnable () {
        if (GameController.gameController != null && GameController.gameController.gs == GameController.GameState.play) {
            hitCount = 0;
            // The collider is switched back on because Update switches it off when a previous
            // flight of this pooled object passed the right point.
            if (!col.isActiveAndEnabled) {
                col.enabled = true;
            }
            // A positive speed carries the bullet right, and it keeps its y for the whole flight.
            body.velocity = new Vector2 (speed, 0);
            // Uses the same depth rule as the other projectiles here: z is rightPoint's x times
            // -0.01.
            transform.position = new Vector3(transform.position.x, transform.position.y, GameController.gameController.rightPoint.position.x*(-0.01f));
            myRenderer.sortingOrder = line;
        }
    }

    void Update () {
        // Once past the right point, the bullet can no longer hit anything, and one unit further
        // it is deactivated. With rightPoint at 8, the collider goes off at 8.5 and the bullet is
        // gone at 9.1.
        if (transform.position.x > GameController.gameController.rightPoint.position.x) {
            col.enabled = false;
        }
        if (transform.position.x > GameController.gameController.rightPoint.position.x + 1f) {
            gameObject.SetActive(false);
        }
    }

    void OnTriggerEnter2D (Collider2D other) {
        if (other.tag == "Rabbit") {
            // hitCount lets only the first rabbit trigger take effect if several arrive before the
            // deactivation applies.
            if (hitCount == 0) {
                rabbitController = other.gameObject.GetComponent<RabbitController>();
                // Types 1 and 3 differ only in which effect pool they draw from. Type 2 also calls
                // CheckSlow with slowlevel before the damage, and its effect sits 0.5 rather than
                // 0.35 above the rabbit. Any other value applies no effect and no damage, yet the
                // bullet is still removed.
                switch(sortBullet) {
                    case 1:
                        ef = ObjectPoolerManager.Instance.effectArrowPooler.GetPooledObject();
                        ef.transform.position = new Vector2(other.gameObject.transform.position.x - 0.4f, other.gameObject.transform.position.y + 0.35f);
                        ef.GetComponent<EffectTime>().line = line;
                        ef.SetActive(true);
                        rabbitController.Shocked();
                        rabbitController.addRabbitHealth(damage);
                        break;
                    case 2:
                        ef = ObjectPoolerManager.Instance.effectSlowPooler.GetPooledObject();
                        ef.transform.position = new Vector2(other.gameObject.transform.position.x - 0.4f, other.gameObject.transform.position.y + 0.5f);
                        ef.GetComponent<EffectTime>().line = line;
                        ef.SetActive(true);
                        rabbitController.CheckSlow(slowlevel);
                        rabbitController.Shocked();
                        rabbitController.addRabbitHealth(damage);
                        break;
                    case 3:
                        ef = ObjectPoolerManager.Instance.effectDarkArcherPooler.GetPooledObject();
                        ef.transform.position = new Vector2(other.gameObject.transform.position.x - 0.4f, other.gameObject.transform.position.y + 0.35f);
                        ef.GetComponent<EffectTime>().line = line;
                        ef.SetActive(true);
                        rabbitController.Shocked();
                        rabbitController.addRabbitHealth(damage);
                        break;
                    default:
                        break;
                }
            }
            hitCount++;
            // The bullet is removed on any rabbit contact, even when hitCount was already above
            // zero.
            gameObject.SetActive(false);
        }
    }
}
