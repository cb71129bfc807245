// Stand-ins for the AdBuddiz, AdMob and Google Analytics plug-ins. The ad and analytics services are
// not rebuilt: each call prints one line with what it was given.
using System;

public static class AdBuddizBinding
{
	public enum ABLogLevel { Info, Error, Silent }

	public static void SetLogLevel(ABLogLevel level) => Console.WriteLine("AdBuddiz SetLogLevel " + level);
	public static void SetAndroidPublisherKey(string key) => Console.WriteLine("AdBuddiz SetAndroidPublisherKey " + key);
	public static void CacheAds() => Console.WriteLine("AdBuddiz CacheAds");
	public static void ShowAd() => Console.WriteLine("AdBuddiz ShowAd");
}

public class AdmobAd
{
	static readonly AdmobAd instance = new AdmobAd();

	public static AdmobAd Instance() => instance;

	public void Init(string id) => Console.WriteLine("AdMob Init " + id);
	public void EnableAd() => Console.WriteLine("AdMob EnableAd");
	public void DisableAd() => Console.WriteLine("AdMob DisableAd");
}

public class GoogleAnalyticsV3
{
	public static GoogleAnalyticsV3 instance = new GoogleAnalyticsV3();

	public string androidTrackingCode;
	public string bundleIdentifier;
	public string bundleVersion;

	public void LogEvent(string category, string action, string label, long value) => Hit($"event {category} {action} {label} {value}");
	public void LogScreen(string title) => Hit("screen " + title);

	void Hit(string what) => Console.WriteLine($"GoogleAnalytics {what} ({androidTrackingCode ?? "null"}, {bundleIdentifier ?? "null"}, {bundleVersion ?? "null"})");
}
