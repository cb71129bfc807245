using System.Globalization;
using SimpleJSON;
using UnityEngine;
using Xunit;
using Adbuddiz = ProjectInfo.Build.AdbuddizSettings;

public class BuildSettingsTests : SceneTest
{
	/// <summary>
	/// Writes a settings file with every service on or off and points streamingAssetsPath at it.
	/// </summary>
	static void WriteSettings(string languages, bool on, bool throughWww = false)
	{
		// A fresh temporary folder each call, so one test's file never serves another.
		string folder = Directory.CreateTempSubdirectory().FullName;
		string enabled = on ? "true" : "false";
		File.WriteAllText(Path.Combine(folder, "BuildsSettings.txt"), $$"""
			{"build_params":[{"Bundle":"com.test.game","BundleVersion":"2.1","Platform":"iOS","Languages":[{{languages}}],
			"HasAdmobBanner":{{enabled}},"AdmobBannerID":"admob-7","AdbuddizBannerID":"buddiz-9","HasAdbuddizBanner":{{enabled}},
			"AdbuddizIntervalType":2,"AdbuddizTimeInterval":45.5,"AdbuddizNumberInterval":4,
			"HasGoogleAnalytics":{{enabled}},"GoogleAnalyticsAndroidTrackingCode":"UA-5","HasGooglePlayService":{{enabled}}}]}
			""");
		Application.streamingAssetsPath = throughWww ? "file://" + folder : folder;
		// Cleared so that the assertions see only what this file loads.
		ProjectInfo.BuildSettings = default(ProjectInfo.Build);
	}

	/// <summary>
	/// The object that the scene starts from, as the example builds it.
	/// </summary>
	static ProjectInfo StartScene()
	{
		GameObject bootstrap = new GameObject("Bootstrap");
		ProjectInfo info = bootstrap.AddComponent<ProjectInfo>();
		bootstrap.AddComponent<Bootstrap>();
		// This frame calls Bootstrap's Start, which runs ProjectInfo.Init.
		PlayerLoop.RunFrame(1f / 60f);
		return info;
	}

	[Fact]
	public void BootstrapReadsTheSettingsFile()
	{
		// Its English name, German (Germany), gives German as Application.systemLanguage.
		CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
		WriteSettings("\"EN\",\"XX\",\"DE\"", true);
		StartScene();

		ProjectInfo.Build build = ProjectInfo.BuildSettings;
		Assert.Equal(("com.test.game", "2.1", "iOS"), (build.bundle, build.bundleVersion, build.platform));
		// XX matches no language, so its slot holds default(SystemLanguage), Chinese in this enum,
		// and an error line is printed.
		Assert.Equal(new[] { SystemLanguage.English, default(SystemLanguage), SystemLanguage.German }, build.BuildLanguages);
		Assert.Contains("Language key XX not found!", Printed);
		// German is in the build, so it wins over the first entry, English.
		Assert.Equal(SystemLanguage.German, Localizator.Instance.Language);
		Assert.Equal((true, "buddiz-9", 45.5f, 4), (build.AdBuddiz.IsEnable, build.AdBuddiz.ID, build.AdBuddiz.TimeIntervalOfCall, build.AdBuddiz.NumberIntervalOfCall));
		Assert.Equal((true, "admob-7"), (build.AdMob.IsEnabled, build.AdMob.ID));
		Assert.Equal(("com.test.game", "2.1"), (GoogleAnalyticsV3.instance.bundleIdentifier, GoogleAnalyticsV3.instance.bundleVersion));
	}

	[Fact]
	public void InitThroughWwwFillsTheSettingsAFrameLater()
	{
		// Japanese is not the build's one language, so Localizator falls back to the first,
		// English.
		CultureInfo.CurrentUICulture = new CultureInfo("ja-JP");
		WriteSettings("\"EN\"", false, true);
		ProjectInfo info = new GameObject("Bootstrap").AddComponent<ProjectInfo>();
		info.Init();
		// Init has run, yet nothing is loaded until a frame passes.
		Assert.Null(ProjectInfo.BuildSettings.bundle);
		PlayerLoop.RunFrame(1f / 60f);
		Assert.Equal("com.test.game", ProjectInfo.BuildSettings.bundle);
		Assert.Equal(SystemLanguage.English, Localizator.Instance.Language);
	}

	[Fact]
	public void AdBuddizShowsAsItsIntervalSays()
	{
		bool Shows(Adbuddiz adbuddiz)
		{
			int before = Printed.Length;
			adbuddiz.Show();
			return Printed.Substring(before).Contains("ShowAd");
		}
		// A disabled AdBuddiz prints nothing, neither when built nor when shown.
		Assert.False(Shows(new Adbuddiz(false, "key-1", Adbuddiz.TypeOfEmergence.NoInterval, 0f, 0)));
		Assert.Equal("", Printed);
		Adbuddiz every = new Adbuddiz(true, "key-1", Adbuddiz.TypeOfEmergence.NoInterval, 0f, 0);
		Assert.Equal(Lines("AdBuddiz SetLogLevel Silent", "AdBuddiz SetAndroidPublisherKey key-1", "AdBuddiz CacheAds"), Printed);
		Assert.True(Shows(every) && Shows(every));
		Adbuddiz third = new Adbuddiz(true, "key-1", Adbuddiz.TypeOfEmergence.NumberInterval, 0f, 3);
		// NumberInterval 3 shows on every third call: the 3rd and the 6th.
		Assert.Equal(new[] { false, false, true, false, false, true }, Enumerable.Range(0, 6).Select(call => Shows(third)));
		// Scene time starts at 0, so the ad shows at 60 s and again at 120 s; 100 and 119 come
		// under 60 s after the show at 60.
		Adbuddiz timed = new Adbuddiz(true, "key-1", Adbuddiz.TypeOfEmergence.TimeInterval, 60f, 0);
		// Calls at 0, 30, 59, 60, 100, 119 and 120 s.
		Assert.Equal(new[] { false, false, false, true, false, false, true }, new[] { 0f, 30f, 29f, 1f, 40f, 19f, 1f }.Select(step =>
		{
			PlayerLoop.RunFrame(step);
			return Shows(timed);
		}));
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void ServicesFollowTheirSwitch(bool on)
	{
		WriteSettings("\"EN\"", on);
		StartScene();
		ProjectInfo.Build build = ProjectInfo.BuildSettings;
		build.GoogleAnalytics.LogEvent("Game", "Start", "Level", 3);
		build.GoogleAnalytics.LogScreen("Menu");
		build.GooglePlayService.ReportScore(42, "board-1");
		build.GooglePlayService.ReportAchievement("achievement-1", 50.0);
		build.GooglePlayService.ShowAchievementsUI();
		build.GooglePlayService.ShowLeaderboardUI();
		// The AdBuddiz and AdMob lines come first, printed while the settings load; with the
		// switches off only DisableAd appears.
		Assert.Equal(on ? Lines("AdBuddiz SetLogLevel Silent", "AdBuddiz SetAndroidPublisherKey buddiz-9", "AdBuddiz CacheAds",
			"AdMob Init admob-7", "AdMob EnableAd",
			"GoogleAnalytics event Game Start Level 3 (UA-5, com.test.game, 2.1)", "GoogleAnalytics screen Menu (UA-5, com.test.game, 2.1)",
			"Social ReportScore 42 board-1", "Social ReportProgress achievement-1 50", "Social ShowAchievementsUI", "Social ShowLeaderboardUI")
			: Lines("AdMob DisableAd"), Printed);
	}

	[Fact]
	public void WrittenJsonReadsBackTheSame()
	{
		string path = Path.GetTempFileName();
		// A string, an array element, a bool and a float must survive the trip through
		// WriteJSONToFile.
		ProjectInfo.WriteJSONToFile(path, JSON.Parse("{\"build_params\":[{\"Bundle\":\"com.test.game\",\"Languages\":[\"EN\",\"RU\"],\"HasAdmobBanner\":true,\"AdbuddizTimeInterval\":2.5}]}"));
		JSONNode build = JSON.Parse(File.ReadAllText(path))["build_params"].AsArray[0];
		Assert.Equal(("com.test.game", "RU", true, 2.5f), ((string)build["Bundle"], (string)build["Languages"].AsArray[1], build["HasAdmobBanner"].AsBool, build["AdbuddizTimeInterval"].AsFloat));
	}
}
