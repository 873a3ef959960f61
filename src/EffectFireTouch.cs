/*
 * A pooled damage effect. FT sets damage and line, and OnEnable applies line as sortingOrder and
 * sets z while in play. Any trigger tagged Rabbit that enters is shocked and passed damage, and
 * Goff deactivates the effect.
 */
using UnityEngine;

public class EffectFireTouch : MonoBehaviour
{
    public int line, damage;

    public Renderer myRenderer;

    public Collider2D col;

    void OnEnable()
    {
        if (GameController.gameController != null && GameController.gameController.gs == GameController.GameState.play)
        {
            myRenderer.sortingOrder = line;
            transform.position = new Vector3(transform.position.x, transform.position.y, GameController.gameController.rightPoint.position.x * -0.01f);
        }

    }

    /// <summary>
    /// Call this before activating, since OnEnable reads line only once, at activation.
    /// </summary>
    public void FT(int dmg, int ln)
    {
        damage = dmg;
        line = ln;
    }

    public void Goff()
    {
        gameObject.SetActive(false);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Rabbit")
        {
            other.GetComponent<RabbitController>().Shocked();
            other.GetComponent<RabbitController>().addRabbitHealth(damage);
        }
    }
}
