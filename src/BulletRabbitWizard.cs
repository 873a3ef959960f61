/*
 * Homes a pooled spell onto a moving target. OnEnable turns it to face targetObject. While check
 * is true, Update moves it toward the target's current position and, on reaching it, deactivates
 * itself and spawns a pooled effect there. targetObject must be assigned before enabling, and
 * check is never set true in this class.
 */
using UnityEngine;

public class BulletRabbitWizard : MonoBehaviour {
    [HideInInspector]
    public Transform targetObject;
    public Renderer myRenderer;
    [HideInInspector]
    public bool check;
    Vector3 direction;
    Quaternion rota;
    [HideInInspector]
    public int line;

    void OnEnable () {
        if (GameController.gameController != null && GameController.gameController.gs == GameController.GameState.play) {
            // The direction runs from the target to the spell, and LookRotation uses world forward
            // as its up vector.
            direction = new Vector3(transform.position.x - targetObject.position.x, transform.position.y - targetObject.position.y, 0);
            rota = Quaternion.LookRotation(direction, Vector3.forward);
            // Zeroing x and y leaves only the z and w parts, so any turn is about the z axis.
            rota.x = 0;
            rota.y = 0;
            transform.rotation = rota;
            myRenderer.sortingOrder = line;
        }
    }

    void Update () {
        if (check) {
            // Moves 0.25 units per frame toward the target's position read anew each frame.
            transform.position = Vector3.MoveTowards(transform.position, targetObject.position, 0.25f);
            if (transform.position == targetObject.position) {
                check = false;
                gameObject.SetActive(false);
                GameObject effectRabbitWizard = ObjectPoolerManager.Instance.effectRabbitWizardPooler.GetPooledObject();
                effectRabbitWizard.transform.position = targetObject.position;
                effectRabbitWizard.GetComponent<EffectRabbitWizard>().line = line;
                effectRabbitWizard.SetActive(true);
            }
        }
        
    }
}
