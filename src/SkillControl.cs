/*
 * Drives a pooled skill object whose behaviour is picked by sttSkill. When it is enabled during
 * play, case 1 turns the object toward targetObject and sets its sort order, while cases 2, 4 and
 * 5 hide the object again after half a second. For case 1, FireBall supplies position, target,
 * line and check; Update then moves the object each frame and swaps it for a pooled fireball blast
 * when it arrives. Trigger hits on Rabbit-tagged objects spawn freeze, poison or dragon-tail
 * effects on that rabbit, and freeze and dragon tail also set its stun.
 */
using UnityEngine;
using System.Collections;

public class SkillControl : MonoBehaviour {
	public int sttSkill;
    [HideInInspector]
    public int line;
	[HideInInspector]
	public int damage;
	[HideInInspector]
	public Vector2 targetObject;
	[HideInInspector]
	public bool check;
	public Renderer renderer;
	Vector3 direction;
	Quaternion rota;
	RabbitController rabbitController;
	EffectTime effecTime;
    PoisonSkill poisonSkill;
    /// <summary>
    /// OnEnable reads targetObject and line, so for case 1 they must be set before the object is
    /// activated.
    /// </summary>
    void OnEnable()
    {
        if (GameController.gameController != null && GameController.gameController.gs == GameController.GameState.play)
        {
            switch (sttSkill)
            {
                case 1:
                    // The vector points from the target back to this object, and LookRotation with
                    // forward as up turns that into a rotation.
                    direction = new Vector3(this.transform.position.x - targetObject.x, this.transform.position.y - targetObject.y, 0);
                    rota = Quaternion.LookRotation(direction, Vector3.forward);
                    // Only the z and w parts are kept, so the turn stays about the z axis in the
                    // 2D plane.
                    rota.x = 0; rota.y = 0;
                    this.transform.rotation = rota;
                    renderer.sortingOrder = line;
                    break;
                case 2:
                    StartCoroutine(DisableGameObject());
                    break;
                case 3:
                    break;
                case 4:
                    StartCoroutine(DisableGameObject());
                    break;
                case 5:
                    StartCoroutine(DisableGameObject());
                    break;
            }
        }
    }
    void Update () {
		switch (sttSkill) {
			case 1:
				if (this.check == true) {
					// The step is a fixed 0.5 units per frame, not scaled by frame time.
					this.transform.position = Vector2.MoveTowards (this.transform.position, this.targetObject, 0.5f);
					// Exact equality works because MoveTowards returns the target itself once it
					// is within one step. For example, with 0.3 units left, the 0.5 step lands
					// exactly on targetObject.
					if (this.transform.position.x == targetObject.x) {
						
						// Clearing check before deactivating stops a reused object from moving
						// until FireBall sets it again.
						this.check = false;
						this.gameObject.SetActive (false);
						GameObject fireballBlast = ObjectPoolerManager.Instance.effectFireballPooler.GetPooledObject ();
						// The blast is given the same target point and line as the fireball.
						fireballBlast.GetComponent<EffectTime> ().EffectFireBall (this.targetObject, line);
						fireballBlast.SetActive (true);
					}
				}
				break;
		case 2:
			break;
         }
    }
	public void FireBall(Vector2 mytrans,Vector2 target,int ln,bool ck){
		this.transform.position = mytrans;
		this.targetObject = target;
		this.line = ln;
		this.check = ck;
	}
    IEnumerator DisableGameObject()
    {
        // This is the half-second lifetime shared by skills 2, 4 and 5.
        yield return new WaitForSeconds(0.5f);
        this.gameObject.SetActive(false);
    }
	private void OnTriggerEnter2D(Collider2D other)
	{
        if (other.tag == "Rabbit")
        {
			switch (sttSkill)
			{
				case 2:
					GameObject freeze = ObjectPoolerManager.Instance.effectFreezePooler.GetPooledObject();
					effecTime = freeze.GetComponent<EffectTime>();
					rabbitController = other.gameObject.GetComponent<RabbitController>();
					effecTime.rabbitTarget = other.gameObject;
					effecTime.line = rabbitController.line;
					// The freeze effect sits 0.1 units to the left of the rabbit and follows its
					// line.
					freeze.transform.position = new Vector2(other.gameObject.transform.position.x - 0.1f, other.gameObject.transform.position.y);
					freeze.SetActive(true);
					rabbitController.stun = 2;
					// Freeze passes 5f and false to CheckStatus, whereas dragon tail passes 3f and
					// true.
					this.rabbitController.CheckStatus(5f, false);
					break;
				case 4:
					GameObject poisonEffect = ObjectPoolerManager.Instance.effectPoisonPooler.GetPooledObject();
					this.poisonSkill = poisonEffect.GetComponent<PoisonSkill>();
					this.poisonSkill.rabbitTarget = other.gameObject;
					// The poison effect gets the rabbit and its line and handles the rest itself.
					// Nothing on the rabbit is changed here.
					this.poisonSkill.line = other.gameObject.GetComponent<RabbitController>().line;
					poisonEffect.transform.position = other.gameObject.transform.position;
					poisonEffect.SetActive(true);
					break;
				case 5:
					GameObject effectDragonTail = ObjectPoolerManager.Instance.effectDragonTailPooler.GetPooledObject();
					effectDragonTail.GetComponent<EffectTime>().line = other.gameObject.GetComponent<RabbitController>().line;
					// The dragon-tail effect is placed 1.25 units above the rabbit.
					effectDragonTail.transform.position = new Vector2(other.gameObject.transform.position.x,other.gameObject.transform.position.y+1.25f);
					effectDragonTail.SetActive(true);
					rabbitController = other.gameObject.GetComponent<RabbitController>();
					rabbitController.stun = 2;
					this.rabbitController.CheckStatus(3f, true);
					// Of the trigger cases here, only dragon tail applies this object's damage.
					this.rabbitController.Shocked(); this.rabbitController.addRabbitHealth(this.damage);
					break;
			}
		}
	}
}
