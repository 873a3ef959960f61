/*
 * A drop that pops up from where it is enabled, floats back down, then becomes collectable. During
 * play, OnEnable kicks the body upward with gravity on. After 0.75 seconds FloatBack freezes it,
 * and Update eases it back to the spawn point, where the collider turns on and the end animation
 * loops. The coin deactivates itself after 10 seconds, or at once on a win, which Collect credits
 * first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

public class Coin : MonoBehaviour
{
    public Rigidbody2D body;

    public Collider2D col;

    [SpineAnimation]
    public string start;

    [SpineAnimation]
    public string end;

    public SkeletonAnimation skeletonAnimation;

    [HideInInspector]
    public int line;

    public Renderer myRenderer;

    bool floating;

    Vector3 spawnPosition;

    bool stop;

    //Spine animation state
    Spine.AnimationState anmState;

    void OnEnable()
    {
        if (GameController.gameController!=null && GameController.gameController.gs == GameController.GameState.play)
        {
            floating = false;
            col.enabled = false;
            StartCoroutine(LoadSkeleton());
            // Depth comes from rightPoint rather than the coin's own x, so every coin shares the
            // same z.
            transform.position = new Vector3(transform.position.x, transform.position.y, GameController.gameController.rightPoint.position.x * -0.01f);
            spawnPosition = transform.position;
            body.gravityScale = 1f;
            body.AddForce(Vector2.up * 200);
            StartCoroutine(FloatBack());
            StartCoroutine(AutoDestroy());
        }
    }

    IEnumerator LoadSkeleton()
    {
        // Waiting for the end of the frame lets Start set anmState on the first activation, and
        // lets a line assigned right after activation reach sortingOrder.
        yield return new WaitForEndOfFrame();

        myRenderer.sortingOrder = line;

        anmState.SetAnimation(0, start, true);

    }

    // Start is called before the first frame update
    void Start()
    {
        anmState = skeletonAnimation.AnimationState;
    }

    // Update is called once per frame
    void Update()
    {
        // stop limits the win collection to once per coin.
        if (!stop && GameController.gameController.win)
        {
            stop = true;
            Collect();
            gameObject.SetActive(false);
        }
        
        if (floating)
        {
            transform.position = Vector3.MoveTowards(transform.position, spawnPosition, 0.05f);
            // Moves 0.05 units per frame and stops once less than 0.2 above the spawn point, then
            // snaps onto it.
            if (transform.position.y - spawnPosition.y < 0.2f)
            {
                floating = false;
                col.enabled = true;
                transform.position = spawnPosition;
                anmState.SetAnimation(0, end, true);
            } 
        }
    }

    /// <summary>
    /// Adds 10 to both the total and the per-play coin counts and refreshes the coin text.
    /// </summary>
    public void Collect()
    {
        GameController.gameController.coin += 10;
        GameController.gameController.coinPlay += 10;
        GameController.gameController.coinText.text = GameController.gameController.coin.ToString();
    }

    IEnumerator FloatBack()
    {
        yield return new WaitForSeconds(0.75f);
        floating = true;
        body.gravityScale = 0;
        body.velocity = Vector2.zero;
    }

    IEnumerator AutoDestroy()
    {
        yield return new WaitForSeconds(10f);
        gameObject.SetActive(false);
    }
}
