/*
 * Drives a pooled rocket in two phases. SetInfo stores its kind, level, lane, damage and target,
 * and OnEnable resets it. Update first slides the rocket to target, then launches it rightward
 * with the collider on, and switches the collider off past the right point. The first rabbit it
 * touches is damaged, may be stunned depending on level, gets an effect, and the rocket
 * deactivates. SetInfo must run before enabling, because OnEnable reads sortBullet and line.
 */
using UnityEngine;

public class BulletRocket : MonoBehaviour {
    [HideInInspector]
    public int sortBullet;
    [HideInInspector]
    public int level; 
    [HideInInspector]
    public int line; 
    [HideInInspector]
    public int damage; 
    public float speed; 
    [HideInInspector]
    public Vector2 target;

    public Renderer myRenderer;
    public Collider2D col;
    public Rigidbody2D body;
    bool check;
    int hitCount;
    RabbitController rabbitController;
    void OnEnable () {
        if (GameController.gameController != null && GameController.gameController.gs == GameController.GameState.play) {
            transform.position = new Vector3(transform.position.x, transform.position.y, GameController.gameController.rightPoint.position.x*(-0.01f));
            myRenderer.sortingOrder = line;
            check = true;
            hitCount = 0;
            // Type 2 can hit during its slide, while types 1 and 3 can only hit once launched. Any
            // other type keeps whatever collider state it had.
            switch (sortBullet) {
                case 1:
                    col.enabled = false;
                    break;
                case 2:
                    col.enabled = true;
                    break;
                case 3:
                    col.enabled = false;
                    break;
                    
            }
        }
    }

    void Update () {
        if (check) {
            switch (sortBullet) {
                case 1:
                    // Types 1 and 3 slide at 0.02 units per frame and type 2 at 0.005. z is kept,
                    // so the depth set in OnEnable survives. Any other type never launches.
                    transform.position = Vector3.MoveTowards (transform.position, new Vector3 (target.x, target.y, transform.position.z), 0.02f);
                    // Arrival is tested on x alone. MoveTowards moves in a straight line, so x and
                    // y normally arrive together, but a rocket that starts at target.x launches
                    // after its first step whatever its y.
                    if (transform.position.x == target.x) {
                        check = false;
                        col.enabled = true;
                        body.velocity = new Vector2 (speed, 0);
                    }
                    break;
                case 2:
                    transform.position = Vector3.MoveTowards (transform.position, new Vector3 (target.x, target.y, transform.position.z), 0.005f);
                    if (transform.position.x == target.x) {
                        check = false;
                        col.enabled = true;
                        body.velocity = new Vector2 (speed, 0);
                    }
                    break;
                case 3:
                    transform.position = Vector3.MoveTowards (transform.position, new Vector3 (target.x, target.y, transform.position.z), 0.02f);
                    if (transform.position.x == target.x) {
                        check = false;
                        col.enabled = true;
                        body.velocity = new Vector2 (speed, 0);
                    }
                    break;
                    
            }
        }
        
        // The collider goes off once x reaches rightPoint, and the rocket is deactivated one unit
        // further. With rightPoint at 8, the collider is off at 8.0 and the rocket is gone at 9.0.
        if (transform.position.x - GameController.gameController.rightPoint.position.x >= 0 && col.isActiveAndEnabled) {
            col.enabled = false;
        }
        if (transform.position.x - GameController.gameController.rightPoint.position.x >= 1) {
            gameObject.SetActive(false);
        }
    }
    public void SetInfo (int sb, int lv, int ln, int dmg, Vector2 tar) {
        sortBullet = sb;
        level = lv;
        line = ln;
        damage = dmg;
        target = tar;
    } 
    void OnTriggerEnter2D (Collider2D other) {
        if (other.tag == "Rabbit" && hitCount == 0) {
            hitCount++;
            rabbitController = other.gameObject.GetComponent<RabbitController>();
            // Random.Range(0, 100) with ints yields 0 to 99. Levels 3 to 5 therefore set stun and
            // call CheckStatus with 2f on 45 of 100 values, and level 6 does so on 55 with 3f.
            // Other levels skip this step.
            if (level >= 3 && level <6) {
                if (Random.Range(0, 100) < 45) {
                    rabbitController.stun = 2;
                    rabbitController.CheckStatus(2f, true);
                }
            }
            if (level == 6) {
                if (Random.Range(0, 100) < 55) {
                    rabbitController.stun = 2;
                    rabbitController.CheckStatus(3f, true);
                }
            }
            rabbitController.Shocked();
            rabbitController.addRabbitHealth(damage);
            GameObject effectBulletRocket = ObjectPoolerManager.Instance.effectBulletRocketPooler.GetPooledObject();
            effectBulletRocket.transform.position = new Vector2(other.gameObject.transform.position.x - 0.4f, other.gameObject.transform.position.y + 0.35f);
            effectBulletRocket.GetComponent<EffectTime>().line = line;
            effectBulletRocket.SetActive(true);
            gameObject.SetActive(false);
        }
    }
}
