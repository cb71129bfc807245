using UnityEngine;

/// <summary>
/// Spins the loading icon about z.
/// </summary>
public class LoadingIndicator : MonoBehaviour
{
	/// <summary>
	/// Degrees a second.
	/// </summary>
	public float speed;

	void Update()
	{
		transform.Rotate(0f, 0f, speed * Time.deltaTime);
	}
}
