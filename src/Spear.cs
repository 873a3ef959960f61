/*
 * Moves a pooled spear along its Rigidbody2D velocity. If it touches its assigned rabbit, it
 * damages that rabbit and hides itself. If it rises and falls back near tns first, it hides and,
 * when sort is 1, spawns a fire-touch effect. FT sets damage, line and tns, and Shoot sets the
 * velocity. tns must be set before Update runs.
 */
using UnityEngine;

public class Spear : MonoBehaviour {
	[HideInInspector]
	public int damage;
	[HideInInspector]
	public int line;
	public Rigidbody2D rid;
	public Renderer myRenderer;
	[HideInInspector]
	public GameObject rabbit;
	RabbitController rabbitController;
	Vector3 v_diff;
	float angle;
	[HideInInspector]
	public Transform tns;
	public int sort;
	bool check;
	GameObject ef;
	void OnEnable () {
		if (GameController.gameController!= null && GameController.gameController.gs == GameController.GameState.play) {
			// The sort order follows line, so line must be set before the spear is enabled.
			myRenderer.sortingOrder = line;
		}
	}
	void Update () {
		// The angle comes from the velocity, so the spear faces the way it flies.
		v_diff = rid.velocity * 10;
		angle = Mathf.Atan2 (v_diff.y, v_diff.x);
		this.transform.rotation = Quaternion.Euler (0, 0, angle * Mathf.Rad2Deg);
		// Before it can finish, the spear must climb more than 0.25 above tns. For example,
		// launched at tns height 0, it must pass y 0.25 and then fall below y 0.1.
		if (!check) {
			if (this.transform.position.y - tns.position.y > 0.25f) {
				check = true;
			}
		}
		if (check) {
			if (this.transform.position.y - tns.position.y < 0.1f) {
				this.gameObject.SetActive (false);
				if (sort == 1) {
					ef = ObjectPoolerManager.Instance.effectBulletFireTouchPooler.GetPooledObject ();
					// The effect is placed 0.25 units above tns and given the spear's damage and
					// line.
					ef.transform.position = new Vector2 (tns.position.x, tns.position.y+0.25f);
					ef.GetComponent<EffectFireTouch>().FT(damage,line);
					ef.SetActive (true);
				}
			}
		}
	}
	public void Shoot(float xVelo, float yVelo){
		rid.velocity = new Vector2 (xVelo, yVelo);
	}
	void OnTriggerEnter2D(Collider2D other)
	{
		// Only the rabbit assigned in rabbit counts. Other colliders pass through.
		if (other.gameObject==rabbit) {
			this.gameObject.SetActive (false);
			rabbitController = rabbit.GetComponent<RabbitController> ();
            rabbitController.Shocked(); rabbitController.addRabbitHealth(this.damage);
		}
	}
	void OnDisable(){
		// Resetting check means a reused spear has to climb again before it can land.
		this.check = false;
	}
	public void FT(int dmg,int ln,Transform ts){
		this.damage = dmg;
		this.line = ln;
		this.tns = ts;
	}
}
