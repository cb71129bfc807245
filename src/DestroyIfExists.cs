using UnityEngine;

/// <summary>
/// Deletes this object if an object with this script attached already exists.
/// </summary>
public class DestroyIfExists : MonoBehaviour
{
    static DestroyIfExists instance;
	// Use this for initialization
	void Start () {
        if (instance != null)
        {
            // The static reference outlives scene loads, so the first copy to run Start stays and
            // later copies destroy themselves.
            if (instance != this)
            {
                Destroy(gameObject);
            }
        }
        else 
        {
            instance = this;
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
