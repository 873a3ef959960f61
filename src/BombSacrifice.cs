/*
 * One second after each enable, the collider opens for a 0.2-second window. During that window,
 * every "Slot"-tagged trigger it touches gets a pooled effect at its position, and the object
 * itself stays active.
 */
using UnityEngine;
using System.Collections;

public class BombSacrifice : MonoBehaviour {
    public Rigidbody2D body;
    public Collider2D col;
    public LayerMask mask;

    void OnEnable () {
        StartCoroutine(Bang());
    }

    IEnumerator Bang () {
        yield return new WaitForSeconds(1f);
        // The collider is live from 1 s to 1.2 s after activation.
        col.enabled = true;
        StartCoroutine(Disable());
    }

    void OnTriggerEnter2D (Collider2D other) {
        if (other.tag == "Slot") {
            GameObject effectBombSacrifice = ObjectPoolerManager.Instance.effectBombSacrificePooler.GetPooledObject();
            effectBombSacrifice.transform.position = other.gameObject.transform.position;
            effectBombSacrifice.SetActive(true);
        }
    }

    IEnumerator Disable () {
        yield return new WaitForSeconds(0.2f);
        col.enabled = false;
    }
}
