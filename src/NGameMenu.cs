/*
 * Each Awake makes that object Instance, so the last one wins.
 */
using UnityEngine;

public class NGameMenu : MonoBehaviour
{
	public enum GameState { MENU, PLAYING }

	public static NGameMenu Instance;

	public GameState State;

	void Awake()
	{
		Instance = this;
	}
}
