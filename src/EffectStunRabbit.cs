/*
 * Applies line as the renderer's sorting order on enable, and every frame keeps z at (x + 0.2) *
 * -0.01 as the object moves.
 */
using UnityEngine;

public class EffectStunRabbit : MonoBehaviour
{
    public bool check;
    public Renderer myRenderer;
    [HideInInspector]
    public int line;
    private void OnEnable()
    {
        myRenderer.sortingOrder = line;
    }

    void Update()
    {
        transform.position = new Vector3(transform.position.x, transform.position.y, (transform.position.x + 0.2f) * -0.01f);
    }
}
