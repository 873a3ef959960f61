using System.Collections;
using UnityEngine;
using Spine.Unity;

/// <summary>
/// The wave banner's animation (GameController.sklWave). fl 1 plays the numbered wave banner and
/// fl 2 the final wave's.
/// </summary>
public class WaveShow : MonoBehaviour
{
    public int fl;
    public SkeletonGraphic skeletonGraphic;
    [SpineAnimation]
    public string wave;
    [SpineAnimation]
    public string finalWave;

    void OnEnable()
    {
        StartCoroutine(Show());
    }

    IEnumerator Show()
    {
        // GameController shows the banner first and sets fl after, in the same frame, so fl is
        // read at the end of the frame.
        yield return new WaitForEndOfFrame();
        if (fl == 2)
        {
            skeletonGraphic.AnimationState.SetAnimation(0, finalWave, false);
        }
        else
        {
            skeletonGraphic.AnimationState.SetAnimation(0, wave, false);
        }
    }
}
