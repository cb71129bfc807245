using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

public class BuildSettingsTests : SceneTest
{
	/// <summary>
	/// Writes a settings file with every service on or off and points streamingAssetsPath at it.
	/// </summary>
	static void WriteSettings(string languages, bool on, bool throughWww = false)
	{
		string folder = Directory.CreateTempSubdirectory().FullName;
		string enabled = on ? "true" : "false";
		File.WriteAllText(Path.Combine(folder, "BuildsSettings.txt"), $$"""
			{"build_params":[{"Bundle":"com.test.game","BundleVersion":"2.1","Platform":"iOS","Languages":[{{languages}}],
			"HasAdmobBanner":{{enabled}},"AdmobBannerID":"admob-7","AdbuddizBannerID":"buddiz-9","HasAdbuddizBanner":{{enabled}},
			"AdbuddizIntervalType":2,"AdbuddizTimeInterval":45.5,"AdbuddizNumberInterval":4,
			"HasGoogleAnalytics":{{enabled}},"GoogleAnalyticsAndroidTrackingCode":"UA-5","HasGooglePlayService":{{enabled}}}]}
			""");
		Application.streamingAssetsPath = throughWww ? "file://" + folder : folder;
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
		PlayerLoop.RunFrame(1f / 60f);
		return info;
	}

	[Fact]
	public void BootstrapReadsTheSettingsFile()
	{
		CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
		WriteSettings("\"EN\",\"XX\",\"DE\"", true);
		StartScene();

		ProjectInfo.Build build = ProjectInfo.BuildSettings;
		Assert.Equal(("com.test.game", "2.1", "iOS"), (build.bundle, build.bundleVersion, build.platform));
		Assert.Equal(new[] { SystemLanguage.English, default(SystemLanguage), SystemLanguage.German }, build.BuildLanguages);
		Assert.Contains("Language key XX not found!", Printed);
		Assert.Equal(SystemLanguage.German, Localizator.Instance.Language);
		Assert.Equal((true, "buddiz-9", 45.5f, 4), (build.AdBuddiz.IsEnable, build.AdBuddiz.ID, build.AdBuddiz.TimeIntervalOfCall, build.AdBuddiz.NumberIntervalOfCall));
		Assert.Equal((true, "admob-7"), (build.AdMob.IsEnabled, build.AdMob.ID));
	}
}
