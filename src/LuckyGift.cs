/*
 * Each time the object is enabled, plays a looping Spine reward animation chosen by
 * GameController.gameController.luckyCheck, then shows the OK button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using Spine;
using UnityEngine.UI;

public class LuckyGift : MonoBehaviour
{
    public SkeletonGraphic sklAnm;
    [SpineAnimation]
    public string coin;
    [SpineAnimation]
    public string diamond;

    public GameObject buttonOk;

    /// <summary>
    /// Cached in Start and read by the coroutine and by OnDisable.
    /// </summary>
    Spine.AnimationState anmState;

    private void OnEnable()
    {
        StartCoroutine(PlayRewardAnimation());
    }

    private void Start()
    {
        anmState = sklAnm.AnimationState;
    }

    IEnumerator PlayRewardAnimation()
    {
        // Waiting to the end of the frame lets Start, which runs after the first OnEnable, cache
        // anmState before the switch uses it.
        yield return new WaitForEndOfFrame();
        // Values 1 and 2 both loop coin and 3 loops diamond; any other value plays nothing, yet
        // the button still appears.
        switch (GameController.gameController.luckyCheck)
        {
            case 1:
                anmState.SetAnimation(0, coin, true);
                break;
            case 2:
                anmState.SetAnimation(0, coin, true);
                break;
            case 3:
                anmState.SetAnimation(0, diamond, true);
                break;
        }
        buttonOk.SetActive(true);
    }


    private void OnDisable()
    {
        // Empties track 0 so that the next enable starts with no animation left over.
        anmState.ClearTracks();
    }
}
