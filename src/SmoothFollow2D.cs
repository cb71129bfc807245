/*
 * Each frame while the game is in the playing state, eases this object's height toward a point 1.3
 * units above the target, keeping x and z unchanged.
 */
using UnityEngine;

public class SmoothFollow2D : MonoBehaviour
{
	public Transform target;
	public float damperX;
	public float damperY;

	private float curVelX;
	private float curVelY;

	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
		if(NGameMenu.Instance.State == NGameMenu.GameState.PLAYING)
			FollowTarget();
	}


	void FollowTarget()
	{
		// curVelY carries SmoothDamp's velocity between frames, and damperY sets roughly how long
		// catching up takes.
		transform.position = new Vector3(
			transform.position.x,
			Mathf.SmoothDamp(transform.position.y, target.position.y+1.3f, ref curVelY, damperY),
			transform.position.z);
	}
}
