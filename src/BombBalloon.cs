/*
 * Flies a pooled bomb to a fixed point and blasts it there. OnEnable arms it only during play, and
 * Update steps it toward finishTrans each frame. On exact arrival, Bang plays a sound, shows a
 * pooled effect, hits each collider on mask's layers along a one-unit horizontal line through the
 * bomb, and deactivates the object. line, damage and finishTrans are read after enabling, so they
 * must be set before it.
 */
using UnityEngine;

public class BombBalloon : MonoBehaviour {
    [HideInInspector]
    public int line;
    [HideInInspector]
    public int damage;
    [HideInInspector]
    public Vector3 finishTrans;
    bool check;
    
    TurtleController turtleController;
    public Renderer myRenderer;
    public LayerMask mask;

    void OnEnable () {
        if (GameController.gameController != null && GameController.gameController.gs == GameController.GameState.play) {
            myRenderer.sortingOrder = line;
            // z is the right point's x scaled by -0.01, so a rightPoint at x 8 gives z -0.08.
            transform.position = new Vector3(transform.position.x, transform.position.y, GameController.gameController.rightPoint.position.x*(-0.01f));
            check = true;
        }
    }

    void Update () {
        if (check) {
            // Steps 0.03 units per frame. MoveTowards lands exactly on finishTrans on its last
            // step, so the equality test below is reached.
            transform.position = Vector3.MoveTowards(transform.position, finishTrans, 0.03f);
            if (transform.position == finishTrans) {
                check = false;
                Bang();
            }
        }
    }

    void Bang () {
        SoundController.instance.PlaySound(soundGame.mageAttack);
        GameObject effectBombSacrifice = ObjectPoolerManager.Instance.effectBombSacrificePooler.GetPooledObject();
        effectBombSacrifice.GetComponent<EffectTime>().line = line;
        effectBombSacrifice.transform.position = new Vector2(transform.position.x, transform.position.y + 1.25f);
        effectBombSacrifice.SetActive(true);
        // The line runs from half a unit right of the bomb to half a unit left, at the bomb's own
        // height.
        RaycastHit2D[] hit = Physics2D.LinecastAll(new Vector2(transform.position.x + 0.5f, transform.position.y), new Vector2(transform.position.x - 0.5f, transform.position.y), mask);
            if (hit.Length > 0) {
                for (int i = 0; i < hit.Length; i++) {
                    turtleController = hit[i].collider.gameObject.GetComponent<TurtleController>();
                    turtleController.Shocked();
                    turtleController.addTurtleHealth(damage);
                }
            }
        gameObject.SetActive(false);
    }
}
