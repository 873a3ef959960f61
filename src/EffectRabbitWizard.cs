/*
 * Plays a one-shot Spine animation and reacts to turtles it touches. On enable during play it
 * waits for the end of the frame, sets the sorting order and a depth from rightPoint, plays idle
 * once on track 0, and switches itself off when that entry completes. Any trigger contact with a
 * Turtle-tagged object calls Shocked and addTurtleHealth(damage) on it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using Spine;

public class EffectRabbitWizard : MonoBehaviour
{
    public int damage;
    [HideInInspector]
    public int line;
    public Renderer myRenderer;
    public SkeletonAnimation skeletonAnimation;
    [SpineAnimation]
    public string idle;

    Spine.AnimationState animationState;
    TurtleController turtleController;

    private void OnEnable()
    {
        if (GameController.gameController != null && GameController.gameController.gs == GameController.GameState.play)
        {
            StartCoroutine(StartEffect());
        }
    }

    private void Start()
    {
        animationState = skeletonAnimation.AnimationState;
    }

    IEnumerator StartEffect()
    {
        // On the first activation, Start assigns animationState only after OnEnable has run, so
        // this wait keeps the Spine calls out of the enabling call.
        yield return new WaitForEndOfFrame();
        myRenderer.sortingOrder = line;
        transform.position = new Vector3(transform.position.x, transform.position.y, GameController.gameController.rightPoint.position.x * -0.01f);
        animationState.SetAnimation(0, idle, false);
        StartCoroutine(DisableGameObject());
    }

    private void OnDisable()
    {
        if (GameController.gameController != null && GameController.gameController.gs == GameController.GameState.play)
        {
            animationState.ClearTracks();
        }
    }


    IEnumerator DisableGameObject()
    {
        // This waits on the entry set just before, so the object stays active for exactly one play
        // of idle.
        yield return new WaitForSpineAnimationComplete(animationState.GetCurrent(0));
        gameObject.SetActive(false);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Turtle")
        {
            turtleController = other.gameObject.GetComponent<TurtleController>();
            turtleController.Shocked();
            turtleController.addTurtleHealth(damage);
        }
    }
}
