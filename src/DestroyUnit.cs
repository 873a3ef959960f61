/*
 * On each enable, waits for the length of the animator's current base-layer state and then
 * deactivates the object; with no animator assigned it stays active.
 */
using UnityEngine;
using System.Collections;

public class DestroyUnit : MonoBehaviour {
	public Animator anim;
	
	void OnEnable () {
		StartCoroutine (DisableAfterAnimation ());
	}

	IEnumerator DisableAfterAnimation(){
		if (anim != null) {
			yield return new WaitForSeconds(anim.GetCurrentAnimatorStateInfo(0).length);
			this.gameObject.SetActive(false);
		}
	}
}
