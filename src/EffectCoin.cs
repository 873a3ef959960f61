/*
 * Moves toward a point 0.5 right of and 1 above where it was enabled, covering 2.5 percent of the
 * remaining distance per frame. It deactivates once it is within 0.5 units vertically of that
 * point.
 */
using UnityEngine;

public class EffectCoin : MonoBehaviour
{
    Vector2 target;

    bool check;

    void OnEnable()
    {
        check = false;
        target = new Vector2(transform.position.x + 0.5f, transform.position.y + 1f);

        check = true;

    }

    // Update is called once per frame
    void Update()
    {
        if (check)
        {
            transform.position = Vector2.Lerp(transform.position, target, 0.025f);

            if (target.y - transform.position.y <= 0.5f)
            {
                check = false;
                gameObject.SetActive(false);
            }
        }
    }
}
