using UnityEngine;

/// <summary>
/// Plays the menu music from its AudioSource; the Options screen's Sound button sets that source's
/// volume.
/// </summary>
public class SoundManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
		audio.Play();
	}
}
