/*
 * Handles balls falling into a cup's trigger. Up to two balls are held: b1 fills first, otherwise
 * b2, so a third ball overwrites b2. FixedUpdate then runs each held ball through timed phases,
 * while Splash plays audio and shows particles for 1.5 seconds. CheckCups reports held balls to
 * the LevelManager as made cups, and both it and OnTriggerExit restore drag to 0 and angular drag
 * to 0.05 and clear the slot.
 */
using UnityEngine;
using System.Collections;
public class CupScript : MonoBehaviour {
	
	private LevelManager lvman;
	public float UpwardForce = 10f;
	//ball 1
	public Rigidbody b1;
	public float b1Time; //time when ball entered
	public int b1Phase = -1; //splash force up. slow down previous to time.
	//ball 2
	public Rigidbody b2;
	public float b2Time; //time when ball entered
	public int b2Phase = -1; //slow down after time
	AudioSource a;
	public GameObject particleSys;
	ParticleSystem ps;
	bool splashing = false;
	//splash the water
	
	// Use this for initialization
	void Start () {
	
	lvman = Camera.main.GetComponent<LevelManager>();
		particleSys = transform.root.FindChild("Particle System").gameObject;
		ps = particleSys.GetComponent<ParticleSystem>();
		a = GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	void OnTriggerEnter (Collider c)
	{
		if(c.gameObject.tag == "Ball")
		{
			if(b1 == null)
			{
				b1 = c.rigidbody;
				b1.drag = 15;
				b1Time = Time.time;
				b1Phase = 0;
				b1.angularDrag = 40;
			}
			else
			{
				b2 = c.rigidbody;
				b2.drag = 15;
				b2Time = Time.time;
				b2Phase = 0;
				b2.angularDrag = 40;
			}
			
				StartCoroutine(Splash());
		}
	}
	IEnumerator Splash()
	{
		if(!splashing)
		{
		// The sound starts only if no splash is running; the particles still restart on every
		// entry.
		a.Play();
		splashing = true;
		}
		Debug.Log ("SPLASH");
		particleSys.SetActive(true);
		yield return new WaitForSeconds(1.5f);
		particleSys.SetActive(false);
		splashing = false;
	}
	void OnTriggerExit(Collider c)
	{			
		if(c.gameObject.tag == "Ball")
		{
			Debug.Log ("Ball Exit");
			if(b1 == c.rigidbody)
			{
				b1.drag = 0;
				b1.angularDrag = 0.05f;
				b1 = null;
				b1Phase = -1;
			}
			if(b2 == c.rigidbody)
			{
				b2.drag = 0;
				b2.angularDrag = 0.05f;
				b2 = null;
				b2Phase = -1;
			}
		}
		
	}
	
	/// <summary>
	/// Phases by time since entry, for example entry at t=10: until 11 drag is 15 with UpwardForce
	/// acceleration upward; from 11 to 13 drag is 50; from 13 drag is 0 and the upward acceleration
	/// is 9.81.
	/// </summary>
	void FixedUpdate(){
		if(b1 != null)
		{
			Vector3 addedForce = transform.up*UpwardForce;
			// Phase 0 and phase 1 are joined by else, so a ball moves at most one step from phase
			// 0 per physics step. The phase 2 check is a separate if, so the new force applies in
			// the same step the ball reaches phase 2.
			if(b1Phase == 0)
			{
				if(Time.time >= b1Time + 1)
				{
					b1.drag = 50;
					b1Phase = 1;
				}
			}
			else if (b1Phase == 1)
			{
				if(Time.time >= b1Time + 3)
				{
					b1.drag = 0;
					b1Phase = 2;
				}
			}
			if (b1Phase == 2)
			{
				// 9.81 matches standard Earth gravity, so under that gravity setting the ball's
				// net vertical acceleration is zero.
				addedForce = transform.up * 9.81f;
			}
			
			b1.AddForce(addedForce, ForceMode.Acceleration);
		}
		if(b2 != null)
		{
			Vector3 addedForce = transform.up*UpwardForce;
			if(b2Phase == 0)
			{
				if(Time.time >= b2Time + 1)
				{
					b2.drag = 50;
					b2Phase = 1;
				}
			}
			else if (b2Phase == 1)
			{
				if(Time.time >= b2Time + 3)
				{
					b2.drag = 0;
					b2Phase = 2;
				}
			}
			if (b2Phase == 2) //lowest is buoyancy
			{
				addedForce = transform.up * 9.81f;
			}
			b2.AddForce(addedForce, ForceMode.Acceleration);
		}
	}
	public void CheckCups()
	{
		if(b1 != null)
		{
			Debug.Log ("Ball found");
			b1.GetComponent<BallScript>().MadeCup(true);
			lvman.CupMade(transform.root.gameObject);
			
			b1.drag = 0;
			b1.angularDrag = 0.05f;
			b1 = null;
			b1Phase = -1;
		}
		if(b2 != null)
		{
			Debug.Log ("Ball found2");
			b2.GetComponent<BallScript>().MadeCup(true);
			lvman.CupMade(transform.root.gameObject);
			b2.drag = 0;
			b2.angularDrag = 0.05f;
			b2 = null;
			b2Phase = -1;
		}
	}
}
