using UnityEngine;

public class SimpleRotator : MonoBehaviour {
	public float speed = 10f;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// Degrees per second around world Y, scaled by frame time so the spin is frame-rate
		// independent; at 10, one turn takes 36 seconds.
		transform.Rotate(new Vector3(0f,Time.deltaTime * speed,0f), Space.World);
	}
}
