/*
 * Holds per-shot flags that cup and bounce triggers set on a ball, and restores its rigidbody drag
 * to defaults.
 */
using UnityEngine;

public class BallScript : MonoBehaviour {
	
	public bool bounce = false;
	public bool cupMade = false;
	public bool blockpenalty = false;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void MadeCup(bool y)
	{
		cupMade = y;
	}
	public void Bounced()
	{
		if(!cupMade)
		{
			bounce = true;
		}
	}
	public void Blocked()
	{
		// A block only counts as a penalty if the ball has not bounced first.
		if(!bounce)
		{
			blockpenalty = true;
		}
	}
	public void ResetBallPhysics(){
		Debug.Log ("Reset B Physics");
		gameObject.rigidbody.drag = 0;			
		gameObject.rigidbody.angularDrag = 0.05f;
	}
}
