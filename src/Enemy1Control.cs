/*
 * Drives a melee enemy through idle, run and attack phases chosen at random, with Invoke timers
 * linking Idle to OnRun or Attack. Update turns the enemy toward the player and moves it toward a
 * target x near the player while it runs. Raycasts against layer 8 can cut a run short into an
 * attack, and CheckHit is tested for contact while isAttack is set. hit cancels pending timers,
 * counts consecutive hits for a heavier knockback and handles death, and landing on ground ends a
 * jump attack back into Idle.
 */
using UnityEngine;

public class Enemy1Control : EnemyControl 
{
	private Vector2 moveTarget;
	private Vector3 PosCur;

	public Vector2 _velocityAttack = new Vector2(7, 7);

	public float speed;
	public float[] delayRun;
	public float[] delayAttack;
	public float[] rangeMove;
	public float[] rangeAttack;
	public Transform CheckPos;
	public Transform CheckPos2;
	public Transform CheckHit;
	public Transform PosHp;

	/// <summary>
	/// Counts consecutive hits taken; the third one triggers the hitfinal knockback and resets the
	/// count.
	/// </summary>
	private int countHit = 0;

	private bool isAttack = false;

	public string hitSound;
	public GameObject EfftHit;

	/// <summary>
	/// Values start at 1, so (int)state - 2 maps attack to 0 and attackjump to 1 in CheckAttack;
	/// Random.Range(2, 4) picks only those two.
	/// </summary>
	public enum enemy1State
	{
		run = 1,
		attack,
		attackjump
	}
	private enemy1State state;

	void Start () 
	{
		PosCur = transform.position;
		Idle ();
	}
	
	void Update () 
	{        
		// Facing is frozen while dying, stunned or attacking, so the enemy does not turn during an
		// attack or a knockback.
		if (enemyState != EnemyState.die && enemyState != EnemyState.hit && enemyState!= EnemyState.attack) 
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
       
        // isAttack opens the hit window; a landed hit closes it, so one attack damages the player
        // once.
        if (enemyState == EnemyState.attack && isAttack == true)
        {
			CheckAttack ((int)state - 2);
        }

		if (enemyState == EnemyState.run) 
		{
			// Only PosCur.x is applied, which leaves y to the rigidbody; MoveTowards stops exactly
			// on the target, so the equality test below is reached.
			PosCur = Vector3.MoveTowards (PosCur, moveTarget, speed * Time.smoothDeltaTime);
			transform.position = new Vector2 (PosCur.x, transform.position.y);
			if (transform.position.x == moveTarget.x)
			{
				Idle ();
			}

			else if (state == enemy1State.attackjump) 
			{
				// Anything on layer 8 within reach of CheckPos2 ends the run early and goes
				// straight to an attack through Idle(true).
				RaycastHit2D ray = Physics2D.Raycast (transform.position, CheckPos2.position-transform.position,Vector3.Distance(transform.position, CheckPos2.position), 1 << 8);
				if (ray.collider != null) 
				{
					Idle (true);
				}
			} 
			else if (state == enemy1State.attack) 
			{
				RaycastHit2D ray = Physics2D.Raycast (transform.position, CheckPos.position-transform.position,Vector3.Distance(transform.position, CheckPos.position), 1 << 8);
				if (ray.collider != null) 
				{
					Idle (true);
				}
			}
		}

		// Keeps the enemy within 6.3 units of the camera's x; for example, a camera at x = 10
		// limits the enemy to 3.7 to 16.3.
		transform.position = new Vector3 (Mathf.Clamp (transform.position.x, Camera.main.transform.position.x - 6.3f, Camera.main.transform.position.x + 6.3f), transform.position.y, transform.position.z);
	}

    void CheckAttack(int value)
    {
		RaycastHit2D ray = Physics2D.Raycast (transform.position, CheckHit.position -transform.position, Vector3.Distance(CheckHit.position, transform.position), 1 << 8);
		if (ray.collider != null)
        {
			// Value 1 (the jump attack) passes a larger first knockback component, 4 instead of 3,
			// and 3 instead of 1 as the third argument.
			if (value == 1) 
			{
				PlayerControl.Instance.hit (dame, new Vector2(4,7), 3, transform.position);
			}
			else
			{
				PlayerControl.Instance.hit (dame, new Vector2(3,7), 1, transform.position);
			}
			Instantiate (EfftHit, ray.point, transform.rotation);
			AudioControl.Instance.OpenSound (hitSound);
			changeCheckAttack(0);
        }
	
    }

    /// <summary>
    /// Zero closes the hit window; any other index opens it.
    /// </summary>
    void changeCheckAttack(int index)
    {
        if (index == 0)
        {
            isAttack = false;
        }
        else
        {
            isAttack = true;
        }
    }

	/// <summary>
	/// The parameter shadows the field. Passing true skips the random roll and schedules an attack,
	/// while the field itself is always cleared.
	/// </summary>
	void Idle(bool isAttack = false)
	{
		if (gameObject.layer != LayerMask.NameToLayer("enemy"))
		{
			gameObject.layer = LayerMask.NameToLayer("enemy");
		}
		enemyState = EnemyState.idle;
		animator.Play ("idle", 0, 0);
		this.isAttack = false;
		if (!isAttack) 
		{
			// Half of the rolls (0 or 1 out of 0 to 3) schedule a run. Of those, 20 in 30 keep the
			// plain run state, and the rest pick an attack state to be reached by running.
			if (Random.Range (0, 4) < 2) 
			{
				int index = Random.Range(0, 30);
				if (index < 20) 
				{
					state = enemy1State.run;
				} else 
				{
					state = (enemy1State)Random.Range (2, 4);
				}
				Invoke ("OnRun", Random.Range (delayRun [0], delayRun [1]));
			} 
			else 
			{
				state = (enemy1State)Random.Range (2, 4);
				Invoke ("Attack", Random.Range (delayAttack [0], delayAttack [1]));
			}
		} 
		else 
		{
			state = (enemy1State)Random.Range (2, 4);
			Invoke ("Attack", Random.Range (delayAttack [0], delayAttack [1]));
		}
	}

	void OnRun()
	{
		if (gameObject.layer != LayerMask.NameToLayer("enemy"))
		{
			gameObject.layer = LayerMask.NameToLayer("enemy");
		}
		enemyState = EnemyState.run;
		animator.Play ("run", 0, 0);
		PosCur = transform.position;
		if(state == enemy1State.run || state == enemy1State.attackjump)
		{
			float a = Random.Range (rangeMove [0], rangeMove [1]);
			// Random.Range(0, 2) returns 0 or 1, so the target is either a units right of the
			// player or the player's own x; for example, a player at 5 with a = 2 gives 7 or 5.
			moveTarget = PlayerControl.Instance.transform.position + Vector3.right * a - Random.Range(0, 2) * Vector3.right * a;
		}
		else
		{
			float a = Random.Range (rangeAttack [0], rangeAttack [1]);
			moveTarget = PlayerControl.Instance.transform.position + Vector3.right * a - Random.Range(0, 2) * Vector3.right * a;
		}
		this.isAttack = false;
	}

	void Attack()
	{
		if (gameObject.layer != LayerMask.NameToLayer("enemy"))
		{
			gameObject.layer = LayerMask.NameToLayer("enemy");
		}
		// A plain attack needs a target within CheckPos reach; otherwise the enemy runs again to
		// close in.
		if (state == enemy1State.attack)
		{
			RaycastHit2D ray = Physics2D.Raycast (transform.position, CheckPos.position-transform.position,Vector3.Distance(transform.position, CheckPos.position), 1 << 8);
			if (ray.collider != null)
			{
				animator.Play ("attack", 0, 0);
				enemyState = EnemyState.attack;
			} 
			else
			{
				OnRun ();
			}
		} 
		else if (state == enemy1State.attackjump)
		{
			// A jump attack needs something within CheckPos2 reach; if that target is already
			// close enough for CheckPos, the jump becomes a plain attack instead.
			RaycastHit2D rayForward = Physics2D.Raycast (transform.position, CheckPos2.position-transform.position,Vector3.Distance(transform.position, CheckPos2.position), 1 << 8);
			if (rayForward.collider != null)
			{
				RaycastHit2D ray = Physics2D.Raycast (transform.position, CheckPos.position-transform.position,Vector3.Distance(transform.position, CheckPos.position), 1 << 8);
				if (ray.collider != null)
				{
					animator.Play ("attack", 0, 0);
					state = enemy1State.attack;
					enemyState = EnemyState.attack;
				}
				else
				{
					animator.Play ("attackjump", 0, 0);
					AudioControl.Instance.OpenSound("keu1");
					enemyState = EnemyState.attack;
					// Jumps in the facing direction; the later ground collision stops the jump and
					// returns the enemy to Idle.
					rb2d.velocity = new Vector2(Mathf.Sign(transform.right.x) * _velocityAttack.x, _velocityAttack.y);
				}
			}
			else
			{
				OnRun();
			}
		}
	}

	void OpenSound(string name)
	{
		AudioControl.Instance.OpenSound(name);
	}

	public override void hit(float _dame, bool isReset = false, bool isFinish = false)
	{
		base.hit(_dame, isReset, isFinish);
		// Stops any pending OnRun or Attack so that a scheduled action does not cut the stun
		// short.
		CancelInvoke ();
		changeCheckAttack (0);
		if (hp > 0) 
		{
			// isReset zeroes the count and isFinish forces it to 3, so the third hit in a row, or
			// any finishing hit, reaches the hitfinal branch.
			countHit++;
			if (isReset)
			{
				countHit = 0;
			}
			if (isFinish)
			{
				countHit = 3;
			}
			enemyState = EnemyState.hit;
			if (countHit > 2)
			{
				countHit = 0;
				animator.Play("hitfinal", 0, 0);
				// The nothit layer is switched back to enemy by Idle, OnRun, Attack or OutHit.
				gameObject.layer = LayerMask.NameToLayer("nothit");
				rb2d.velocity = new Vector2(-transform.right.x * 4, 6);
				AudioControl.Instance.OpenSound("die1");
			}
			else 
			{
				animator.Play ("hit", 0, 0);
				if (isReset) 
				{
					rb2d.velocity = -transform.right * 1.5f;
				}
				else 
				{
					rb2d.velocity = -transform.right * 4;
				}
			}
		} 
		else 
		{
			enemyState = EnemyState.die;
			animator.Play ("die", 0, 0);
			AudioControl.Instance.OpenSound("die1");
			gameObject.layer = LayerMask.NameToLayer("nothit");
			// Knocks the enemy up and away from its facing direction at 7 units per second on each
			// axis.
			rb2d.velocity = new Vector2(-Mathf.Sign(transform.right.x) * 7, 7);
			DeadzoneCamera.Instance.CheckEnemy();
		}
	}

	void OutAttack()
	{
		Idle ();
		rb2d.velocity = Vector2.zero;
	}

	void OutHit()
	{
		Idle ();
		rb2d.velocity = Vector2.zero;
		if (gameObject.layer != LayerMask.NameToLayer("enemy"))
		{
			gameObject.layer = LayerMask.NameToLayer("enemy");
		}
	}

	void OnCollisionEnter2D(Collision2D col)
	{
		// Landing ends a jump attack by going back to Idle; a dying enemy simply stops.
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

	void Des()
	{
		Destroy (gameObject);
	}
}
