using UnityEngine;

public class BounceScript : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	/// <summary>
	/// Any trigger tagged Ball marks a bounce through BallScript.Bounced.
	/// </summary>
	void OnTriggerEnter (Collider c)
	{
		if(c.gameObject.tag == "Ball")
		{
			c.GetComponent<BallScript>().Bounced();
		}
	}
}
