/*
 * Plays one Spine animation, chosen by sttSkill, each time the object is enabled, then hides the
 * object when that animation ends. Start caches the animation state. The Appear coroutine sets the
 * animation on track 0 and waits for it to complete. OnDisable clears the tracks so the next
 * enable starts from a clean state.
 */
using UnityEngine;
using System.Collections;
using Spine.Unity;
using Spine;

public class SkillNameEffect : MonoBehaviour {
	[HideInInspector]
	public int sttSkill;
	public SkeletonGraphic sg;
	[SpineAnimation]
	public string fireBall, freeze, tornado,poison,pushthemout,dragontail;
	AnimationState sgState;
	void OnEnable () {
		StartCoroutine (Appear ());
	}
	// Use this for initialization
	void Start () {
		sgState = sg.AnimationState;
	}

	IEnumerator Appear () {
		// On the first enable OnEnable runs before Start, so waiting until the end of the frame
		// lets Start assign sgState first. It also lets a caller set sttSkill after activating the
		// object.
		yield return new WaitForEndOfFrame ();
		switch (sttSkill) {
		case 1:
			sgState.SetAnimation (0, fireBall, false);
			break;
		case 2:
			sgState.SetAnimation (0, freeze, false);
			break;
		case 3:
			sgState.SetAnimation (0, tornado, false);
			break;
		case 4:
			sgState.SetAnimation (0, poison, false);
			break;
		case 5:
			sgState.SetAnimation (0, dragontail, false);
			break;
		case 6:
			sgState.SetAnimation(0, pushthemout, false);
			break;
		}
		yield return new WaitForSpineAnimationComplete (sgState.GetCurrent (0));
		this.gameObject.SetActive(false);
	}
	void OnDisable(){
		sgState.ClearTracks ();
	}
}
