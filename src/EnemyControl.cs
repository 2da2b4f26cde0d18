/*
 * Base for enemies that holds shared health, damage, animator, rigidbody and state; hit only
 * subtracts damage, and subclasses check hp afterwards.
 */
using UnityEngine;

public class EnemyControl : MonoBehaviour {
	
	public float hp;
	public float dame;
	public Animator animator;
	public Rigidbody2D rb2d;
	
	public enum EnemyState
	{
		wait = 0,
		idle,
		run,
		attack,
		hit,
		die
	}
	
	public EnemyState enemyState;
	
	public virtual void hit(float _dame, bool isReset = false, bool isFinish = false)
	{
		hp -= _dame;
	}
}
