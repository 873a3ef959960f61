/*
 * Receives 2D trigger entries and tests whether the entering object is tagged Turtle.
 */
using UnityEngine;

public class ShovelClick : MonoBehaviour {

	void OnTriggerEnter2D (Collider2D other) {
       if(other.gameObject.tag == "Turtle")
       {

       }
    }
}
