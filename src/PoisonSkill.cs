/*
 * When enabled during play, sets the six renderers' sorting order to line and starts three
 * coroutines: an appear effect that gives way to a looping live effect after one second, a call to
 * the target's RabbitController every two seconds, and a ten-second timer that hides everything.
 * Update keeps the object over rabbitTarget and shuts it down early if the target goes inactive.
 * rabbitTarget must be set before enabling.
 */
using UnityEngine;
using System.Collections;

public class PoisonSkill : MonoBehaviour {

	public int damage;

	public Renderer renderer1, renderer11, renderer12, renderer2, renderer21, renderer22;

	[HideInInspector]
	public GameObject rabbitTarget;

	[HideInInspector]
	public int line;

	public GameObject appear;
	public ParticleSystem particalAppear;
	public GameObject live;
	public ParticleSystem particalLive;

	private RabbitController rabbitController;

	void OnEnable () {
		if(GameController.gameController != null && GameController.gameController.gs == GameController.GameState.play) {
			renderer1.sortingOrder = line;
			renderer11.sortingOrder = line;
			renderer12.sortingOrder = line;

			renderer2.sortingOrder = line;
			renderer21.sortingOrder = line;
			renderer22.sortingOrder = line;

			StartCoroutine(Show());
			StartCoroutine(Poison());
			StartCoroutine(DisableGameObject());

		}
	}

	void Update () {

		if(rabbitTarget != null) {
			// z follows the target's x; for x = 2, z = (2 + 1) * -0.01 = -0.03.
			transform.position = new Vector3(rabbitTarget.transform.position.x - 0.1f, rabbitTarget.transform.position.y + 0.5f, (rabbitTarget.transform.position.x + 1)*(-0.01f));
		}


		if(rabbitTarget != null && !rabbitTarget.activeInHierarchy) {
			StopAllCoroutines();
			rabbitTarget  = null;
			live.SetActive(false);
			gameObject.SetActive(false);
		}
	}

	IEnumerator Show() {
		yield return new WaitForEndOfFrame(); 


		appear.SetActive(true);
		particalAppear.Play();
		yield return new WaitForSeconds(1.0f);
		appear.SetActive(false);
		live.SetActive(true);
		particalLive.Play();

	}


	IEnumerator DisableGameObject() {
		yield return new WaitForSeconds(10.0f);
		StopAllCoroutines();
		rabbitTarget  = null;
		live.SetActive(false);
		gameObject.SetActive(false);
	}

	IEnumerator Poison () {

		rabbitController = rabbitTarget.GetComponent<RabbitController>();
		rabbitController.Shocked();
		rabbitController.addRabbitHealth(damage);
		yield return new WaitForSeconds(2.0f);


		// Each pass chains a new Poison, so calls repeat every two seconds (about five within ten
		// seconds) until StopAllCoroutines runs.
		StartCoroutine(Poison ());


	}

}
