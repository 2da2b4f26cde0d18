/*
 * A simpler enemy that moves between idle, run and attack through Invoke timers, running toward a
 * random x near the player. The isAttack flag carries intent from one step to the next. It is set
 * when CheckPos finds something on layer 8 at the end of a run, or when an attack finds nothing.
 * While it is set, Idle schedules Attack and OnRun uses a shorter offset.
 */
using UnityEngine;

public class Enemy2Control : EnemyControl 
{
	private Vector2 moveTarget;
	private Vector3 PosCur;
	
	public float speed;
	public Transform CheckPos;
	
	private bool isAttack = false;
	
	void Start () 
	{
		PosCur = transform.position;
		Idle ();
	}
	
	void Update () 
	{
		if (enemyState != EnemyState.die && enemyState != EnemyState.hit) 
		{
			if (transform.position.x < PlayerControl.Instance.transform.position.x)
			{
				transform.eulerAngles = Vector2.zero;					
			} 
			else
			{
				transform.eulerAngles = new Vector2 (0, 180);
			}
		}
		
		if (enemyState == EnemyState.run) 
		{
			PosCur = Vector3.MoveTowards (PosCur, moveTarget, speed * Time.smoothDeltaTime);
			transform.position = new Vector2 (PosCur.x, transform.position.y);
			// Arrival is exact because MoveTowards stops on the target; only then is reach checked
			// to decide the next step.
			if (transform.position.x == moveTarget.x)
			{
				RaycastHit2D ray = Physics2D.Raycast (transform.position, CheckPos.position-transform.position,Vector3.Distance(transform.position, CheckPos.position), 1 << 8);
				if (ray.collider != null) {
					isAttack = true;
				}
				Idle ();
			}
		}
	}
	
	void Idle()
	{
		enemyState = EnemyState.idle;
		animator.Play ("idle", 0, 0);
		// The flag is consumed here, so each time it is set leads to one scheduled Attack.
		if (!isAttack) 
		{
			Invoke ("OnRun", Random.Range (0.1f, 3));
		} 
		else 
		{
			Invoke ("Attack", Random.Range (0.5f, 1));
			isAttack = false;
		}
	}
	
	void OnRun()
	{
		enemyState = EnemyState.run;
		animator.Play ("run", 0, 0);
		PosCur = transform.position;
		float a;
		if (isAttack) 
		{
			a = Random.Range (0.3f, 1);
		} 
		else 
		{
			a = Random.Range (1f, 3f);
		}
		// The same 0-or-1 roll as the other enemy: the target is the player's x or a units to its
		// right.
		moveTarget = PlayerControl.Instance.transform.position + Vector3.right * a - Random.Range(0, 2) * Vector3.right * a;
	}
	
	void Attack()
	{
		Debug.Log ("a");
		RaycastHit2D ray = Physics2D.Raycast (transform.position, CheckPos.position-transform.position,Vector3.Distance(transform.position, CheckPos.position), 1 << 8);
		if (ray.collider != null)
		{
			// Random.Range(1, 3) on ints yields 1 or 2, which picks attack1 or attack2.
			animator.Play ("attack" + Random.Range(1, 3), 0, 0);
			enemyState = EnemyState.attack;
		}
		else
		{
			isAttack = true;
			OnRun ();
		}
	}
	
	public override void hit(float _dame, bool isReset = false, bool isFinish = false)
	{
		base.hit(_dame, isReset, isFinish);
		if (hp > 0) 
		{
			enemyState = EnemyState.hit;
			animator.Play ("hit", 0, 0);
			rb2d.velocity = -transform.right * 3;
		} 
		else 
		{
			enemyState = EnemyState.die;
			animator.Play ("die", 0, 0);
			rb2d.velocity = new Vector2(-Mathf.Sign(transform.right.x) * 7, 7);
		}
		// Clears timers after the state change, so a pending Attack or OnRun cannot override the
		// stun or the death.
		CancelInvoke ();
	}
	
	void OutAttack()
	{
		Idle ();
	}
	
	void OutHit()
	{
		Idle ();
		rb2d.velocity = Vector2.zero;
	}
	
	void OnCollisionEnter2D(Collision2D col)
	{
		if (col.gameObject.tag == "ground")
		{
			if (enemyState == EnemyState.attack) 
			{
				rb2d.velocity = Vector2.zero;
				Idle();
			}
			else if (enemyState == EnemyState.die) 
			{
				rb2d.velocity = Vector2.zero;
			}
		}
	}
}
