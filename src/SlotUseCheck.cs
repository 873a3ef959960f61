/*
 * Registers a board slot with the GameController 0.2 seconds after Start. Every slot goes into
 * slots, and those with column 3 or more also go into enemySlots.
 */
using UnityEngine;
using System.Collections;

public class SlotUseCheck : MonoBehaviour {
	public int line;
	public int column;
	[HideInInspector]
	public int slotUseCheck;
	public GameObject shine;
	public GameObject dark;
	[HideInInspector]
	public GameObject turtleController;
	// Use this for initialization
	void Start () {
		this.slotUseCheck = 0;
		StartCoroutine (AddSlot ());
	}
	
	IEnumerator AddSlot(){
		yield return new WaitForSeconds (0.2f);
		GameController.gameController.slots.Add (this.gameObject);
		// For example, columns 0 to 2 are only in slots, while column 3 and above are in both
		// lists.
		if(this.column>=3){
			GameController.gameController.enemySlots.Add (this.gameObject);
		}
	}
}
