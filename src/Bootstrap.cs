using UnityEngine;

/// <summary>
/// The scene bootstrap: when the scene starts it reads the build settings.
/// </summary>
public class Bootstrap : MonoBehaviour
{
	void Start()
	{
		GetComponent<ProjectInfo>().Init();
	}
}
