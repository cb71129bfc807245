/*
 * Runs scene jobs frame by frame: DestroyIfExists, the camera's SmoothFollow2D, the
 * LoadingIndicator spinner and StartPopup, whose update popup and IsConnected depend on web
 * requests. Proxy sends those requests to a local listener that answers with a chosen status, or
 * to a closed port. Launch restarts the scene and clears StartPopup.shown, which as a static
 * survives restarts.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using Xunit;

public class SceneJobsTests : SceneTest
{
	/// <summary>
	/// Points web requests at a proxy on 127.0.0.1 that answers a few with the status, or at a
	/// closed port for 0, so that nothing leaves the machine.
	/// </summary>
	static void Proxy(int status)
	{
		// Port 0 lets the system pick a free port.
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
		if (status == 0)
		{
			// Stopping at once leaves a closed port, so every request fails to connect.
			listener.Stop();
			return;
		}
		Task.Run(() =>
		{
			// Serves five requests, then stops accepting.
			for (int request = 0; request < 5; request++)
			{
				using (TcpClient client = listener.AcceptTcpClient())
				{
					StreamReader reader = new StreamReader(client.GetStream());
					// Reads the request up to the blank line after its headers.
					while (reader.ReadLine() != "")
					{
					}
					// Content-Length 0 ends the reply with no body.
					client.GetStream().Write(Encoding.ASCII.GetBytes($"HTTP/1.1 {status} X\r\nContent-Length: 0\r\n\r\n"));
				}
			}
		});
	}

	/// <summary>
	/// A new launch of the example's UI, run for one frame.
	/// </summary>
	static StartPopup Launch(bool disabled)
	{
		PlayerLoop.NewScene();
		StartPopup.shown = false;
		StartPopup popup = Program.BuildUi();
		popup.Disabled = disabled;
		PlayerLoop.RunFrame(0.1f);
		return popup;
	}

	[Fact]
	public void LaterCopyOfDestroyIfExistsIsDestroyed()
	{
		DestroyIfExists first = new GameObject("Bootstrap").AddComponent<DestroyIfExists>();
		DestroyIfExists later = new GameObject("Bootstrap copy").AddComponent<DestroyIfExists>();
		PlayerLoop.RunFrame(0.1f);
		Assert.True(first != null && later == null);
	}

	[Theory]
	[InlineData(NGameMenu.GameState.PLAYING, 3.3f)]
	[InlineData(NGameMenu.GameState.MENU, 0f)]
	public void CameraEasesToTargetPlusOnePointThreeWhilePlaying(NGameMenu.GameState state, float y)
	{
		new GameObject("Game menu").AddComponent<NGameMenu>().State = state;
		SmoothFollow2D follow = new GameObject("Camera").AddComponent<SmoothFollow2D>();
		follow.target = new GameObject("Player").transform;
		follow.target.position = new Vector3(0f, 2f, 0f);
		follow.transform.position = new Vector3(4f, 0f, -10f);
		follow.damperY = 0.3f;
		// At damper 0.3 the spring rate is 2 / 0.3 ≈ 6.7 a second, so after three seconds a
		// negligible part of the gap is left: the camera sits at 2 + 1.3 = 3.3 while PLAYING and
		// keeps its start height 0 in MENU.
		RunFrames(3f, 1f / 60f);
		Assert.InRange(follow.transform.position.y, y - 0.01f, y + 0.01f);
		Assert.Equal((4f, -10f), (follow.transform.position.x, follow.transform.position.z));
	}

	[Fact]
	public void PopupPlaysItsStepsOnALaterDay()
	{
		Proxy(200);
		// A date from yesterday makes this launch a later day for the popup.
		PlayerPrefs.SetString("FullScreenShowData", DateTime.Today.AddDays(-1).ToString());
		StartPopup popup = Launch(false);
		GameObject widget = popup.transform.root.GetComponentInChildren<BannerSetup>().menuWidget.gameObject;
		List<(string text, float speed, float start)> steps = new List<(string, float, float)>();
		for (int frame = 0; popup.updateMenu.activeSelf && frame < 500; frame++)
		{
			Assert.False(widget.activeSelf);
			if (steps.Count == 0 || steps[^1].text != popup.centerText.text)
			{
				steps.Add((popup.centerText.text, popup.loading.speed, Time.time));
			}
			PlayerLoop.RunFrame(0.1f);
		}
		steps.Add((null, 0f, Time.time));
		Assert.Equal(new[] { "Check for updates", "Downloading", "Installing", null }, steps.Select(step => step.text));
		for (int step = 0; step < 3; step++)
		{
			// 3584 / speed is the length each step is expected to last, 7 to 14 s; the next step
			// must start that long after, at most one 0.1 s frame late.
			Assert.InRange(3584f / steps[step].speed, 7f, 14f);
			Assert.InRange(steps[step + 1].start - steps[step].start - 3584f / steps[step].speed, -0.01f, 0.11f);
		}
		Assert.True(widget.activeSelf && StartPopup.shown);
		Assert.NotEqual(0f, popup.loading.transform.eulerAngles.z);
		Assert.Equal(DateTime.Today.ToString(), PlayerPrefs.GetString("FullScreenShowData"));
	}

	[Fact]
	public void PopupStaysHiddenOtherwise()
	{
		(bool, bool) Launches(bool disabled) => (Launch(disabled).updateMenu.activeSelf, StartPopup.shown);
		Proxy(200);
		// With no saved date the popup stays hidden but still counts as shown and stores today, so
		// the second launch stays hidden too.
		File.Delete("PlayerPrefs.txt");
		Assert.Equal((false, true), Launches(false));
		Assert.Equal(DateTime.Today.ToString(), PlayerPrefs.GetString("FullScreenShowData"));
		Assert.Equal((false, true), Launches(false));
		PlayerPrefs.SetString("FullScreenShowData", "an earlier day");
		Assert.Equal((false, false), Launches(true));
		// With no connection the popup stays hidden and the earlier date is not overwritten.
		Proxy(0);
		Assert.Equal((false, false), Launches(false));
		Assert.Equal("an earlier day", PlayerPrefs.GetString("FullScreenShowData"));
	}

	[Fact]
	public void IsConnectedOnlyOnA2xxAnswer()
	{
		Proxy(200);
		Assert.True(StartPopup.IsConnected());
		Proxy(404);
		Assert.False(StartPopup.IsConnected());
		Proxy(0);
		Assert.False(StartPopup.IsConnected());
	}

	[Fact]
	public void SpinnerTurnsWhileActive()
	{
		LoadingIndicator spinner = new GameObject("Loading").AddComponent<LoadingIndicator>();
		spinner.speed = 90f;
		RunFrames(1f, 0.1f);
		spinner.gameObject.SetActive(false);
		RunFrames(1f, 0.1f);
		// Ten 0.1 s frames at 90 degrees a second make 90; the inactive second adds nothing.
		Assert.Equal(90f, spinner.transform.eulerAngles.z, 0.01f);
	}
}
