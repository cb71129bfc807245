/*
 * Builds the scene in code (bootstrap, menu in PLAYING state, player, following camera and UI),
 * then runs 3000 frames of 1/60 s, about 50 s of game time, raising the player half a unit a
 * second. It prints the popup's state only when that changes, and the player and camera heights
 * every 600th frame. At the end it prints the build settings and GUI language that the bootstrap
 * loaded.
 */
using System;
using UnityEngine;

/// <summary>
/// The editor's part: builds the game scene in code and runs its frames while the player rises.
/// </summary>
public static class Program
{
	static void Main()
	{
		GameObject bootstrap = new GameObject("Bootstrap");
		bootstrap.AddComponent<ProjectInfo>();
		bootstrap.AddComponent<Bootstrap>();
		bootstrap.AddComponent<DestroyIfExists>();
		new GameObject("Bootstrap copy").AddComponent<DestroyIfExists>();
		new GameObject("Game menu").AddComponent<NGameMenu>().State = NGameMenu.GameState.PLAYING;
		GameObject player = new GameObject("Player");
		SmoothFollow2D follow = new GameObject("Camera").AddComponent<SmoothFollow2D>();
		follow.target = player.transform;
		follow.damperY = 0.1f;
		StartPopup popup = BuildUi();

		string shown = null;
		for (int frame = 1; frame <= 3000; frame++)
		{
			// Set before the frame advances the clock, so frame 1 puts the player at 0 and frame
			// 600 at 599/60 × 0.5 ≈ 4.99, the height printed at 10 s.
			player.transform.position = new Vector3(0f, Time.time * 0.5f, 0f);
			PlayerLoop.RunFrame(1f / 60f);
			string now = popup.updateMenu.activeSelf
				? $"popup \"{popup.centerText.text}\", spinner {popup.loading.speed:F0} degrees a second"
				: "popup hidden";
			if (now != shown)
			{
				Console.WriteLine($"{Time.time:F1} s: {now}");
				shown = now;
			}
			if (frame % 600 == 0)
			{
				Console.WriteLine($"{Time.time:F0} s: player y {player.transform.position.y:F2}, camera y {follow.transform.position.y:F2}");
			}
		}
		ProjectInfo.Build build = ProjectInfo.BuildSettings;
		Console.WriteLine($"bundle {build.bundle}, version {build.bundleVersion}, platform {build.platform}, GUI language {Localizator.Instance.Language}");
	}

	/// <summary>
	/// The UI root with BannerSetup and StartPopup, its update menu hidden.
	/// </summary>
	public static StartPopup BuildUi()
	{
		GameObject uiRoot = new GameObject("UI Root");
		// A child of the UI root, so the root's GetComponentInChildren search reaches BannerSetup.
		uiRoot.AddComponent<BannerSetup>().menuWidget = new GameObject("Menu widget", uiRoot).AddComponent<UIWidget>();
		StartPopup popup = new GameObject("Start popup", uiRoot).AddComponent<StartPopup>();
		popup.Disabled = false;
		popup.updateMenu = new GameObject("Update menu", uiRoot);
		popup.updateMenu.SetActive(false);
		popup.centerText = new GameObject("Center text", popup.updateMenu).AddComponent<UILabel>();
		popup.loading = new GameObject("Loading", popup.updateMenu).AddComponent<LoadingIndicator>();
		return popup;
	}
}
