/*
 * Plays idle, then after a random 0.8 to 2 seconds plays rung once.
 */
using UnityEngine;
using UnityEngine.UI;

public class itemMoreGame : MonoBehaviour {

	public Animator _ani;

	void Start () 
	{
		rung ();
	}

	void rung()
	{
		_ani.Play ("idle", 0, 0);
		Invoke ("callrung", Random.Range (0.8f, 2));
	}

	void callrung()
	{
		_ani.Play ("rung", 0, 0);
	}
}
