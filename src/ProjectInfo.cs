/*
 * Reads a JSON build description from the streaming assets folder and turns it into a static Build
 * value that sets up the ad, analytics and social services. Init starts a coroutine that loads the
 * text from disk, or through WWW when the path is a URL, parses it with SimpleJSON and passes the
 * first entry of "build_params" to the Build constructor. The nested settings constructors call
 * their own Initialize, so creating Build already configures AdBuddiz, Admob and Google Analytics.
 * Localizator.Init runs only after BuildSettings is assigned. WriteJSONToFile is a separate helper
 * that writes a node's text to a path.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// It is used for getting info about the project, settings of build at builde of app.
/// </summary>
public class ProjectInfo : MonoBehaviour 
{
	/// <summary>
	/// Maps the two-letter language keys in the build file to Unity languages. Lookups are
	/// case-sensitive, so "en" does not match and is logged as missing.
	/// </summary>
	private static Dictionary<string, SystemLanguage> LanguageKeyCompare = new Dictionary<string, SystemLanguage>(){
		{"EN", SystemLanguage.English},
		{"CN", SystemLanguage.Chinese},
		{"JP", SystemLanguage.Japanese},
		{"KO", SystemLanguage.Korean},
		{"FR", SystemLanguage.French},
		{"DE", SystemLanguage.German},
		{"IT", SystemLanguage.Italian},
		{"RU", SystemLanguage.Russian},
		{"PT", SystemLanguage.Portuguese},
		{"ES", SystemLanguage.Spanish}
	};
	/// <summary>
	/// The build settings. During build of the application in editor script writes text file. Formats: JSON. Reading in the Init of scene bootstrap.
	/// </summary>
	public static Build BuildSettings;


	/// <summary>
	/// Built from the streaming assets path, which on some platforms is a URL rather than a file
	/// path. The coroutine checks for this.
	/// </summary>
	public static string BuildPath
	{
		get
		{
			return Application.streamingAssetsPath + "/BuildsSettings.txt";
		}
	}

	public void Init()
	{
		StartCoroutine(BuildInfo_coroutine());
	}

	IEnumerator BuildInfo_coroutine()
	{
		string path = BuildPath;

		string dataAsJson = string.Empty;
		// A path containing "://" cannot be opened with File, so it is fetched with WWW and the
		// coroutine waits for the download.
		if (path.Contains("://")){
			var www = new WWW(path);
			yield return www;
			dataAsJson = www.text;
		} 
		else 
		{
			using (StreamReader reader = File.OpenText(path))
			{
				dataAsJson = reader.ReadToEnd();
			}
		}

		JSONNode BuildsInfo = JSON.Parse(dataAsJson);
		
		// Only the first element of the "build_params" array is used. Any further entries are
		// ignored.
		JSONNode nBuild = BuildsInfo["build_params"].AsArray[0];
		// The integer for the interval type maps to the enum by position: 0 is NoInterval, 1 is
		// TimeInterval and 2 is NumberInterval.
		BuildSettings = new Build(nBuild["Bundle"],
		                          nBuild["BundleVersion"],
		                          nBuild["Platform"],
		                          nBuild["Languages"].AsArray,
		                          nBuild["HasAdmobBanner"].AsBool,
		                          nBuild["AdmobBannerID"],
		                          nBuild["AdbuddizBannerID"],
		                          nBuild["HasAdbuddizBanner"].AsBool,
		                          (Build.AdbuddizSettings.TypeOfEmergence) nBuild["AdbuddizIntervalType"].AsInt,
		                          nBuild["AdbuddizTimeInterval"].AsFloat,
		                          nBuild["AdbuddizNumberInterval"].AsInt,
		                          nBuild["HasGoogleAnalytics"].AsBool,
		                          nBuild["GoogleAnalyticsAndroidTrackingCode"],
		                          nBuild["HasGooglePlayService"].AsBool);
		
		//Instantiate local singleton and store info about GUI texts.
		Localizator.Init();
	}

	/// <summary>
	/// Overwrites the file at the path with the node's serialized text.
	/// </summary>
	public static void WriteJSONToFile(string path, JSONNode ParsedJson)
	{
		File.WriteAllText(path, ParsedJson.ToString());
	}


	/// <summary>
	/// A value type, but its four settings members are class instances, so copies of a Build share
	/// the same settings objects and counters.
	/// </summary>
	public struct Build
	{
		public string bundle;
		public string bundleVersion;
		public string platform;
		public SystemLanguage[] BuildLanguages;

		private AdbuddizSettings adbuddiz;
		private AdmobSettings admob;
		private GoogleAnalyticsSettings googleAnalytics;
		private GooglePlayServiceSettings googlePlayService;
		
		public Build(string pBundle, string pBundleVersion, string pPlatform, JSONArray languages, 
		             bool pHasAdmob, string pAdmobId, string pAdbuddizId,
		             bool pHasAdbuddiz, AdbuddizSettings.TypeOfEmergence pType, float pTimeIntervalOfCall, int pNumberIntervalOfCall,
		             bool pHasGA, string pGATrackingCode, bool pHasGooglePlayService)
		{
			bundle = pBundle;
			bundleVersion = pBundleVersion;
			platform = pPlatform;

			// The array is sized to the full key count. An unknown key is logged and leaves its
			// slot at the enum's default value, so the array keeps the same length as the JSON
			// list.
			BuildLanguages = new SystemLanguage[languages.Count];
			for (int i = 0; i < languages.Count; i++)
			{
				try
				{
					BuildLanguages[i] =	LanguageKeyCompare[languages[i]];
				}
				catch
				{
					Debug.LogError (string.Format("Language key {0} not found!", (string)languages[i]));
				}
			}
			// Each settings constructor calls its own Initialize, so the SDK calls happen here, in
			// this order.
			adbuddiz = new AdbuddizSettings(pHasAdbuddiz, pAdbuddizId, pType, pTimeIntervalOfCall, pNumberIntervalOfCall);
			// Needs bundle and bundleVersion, which are assigned above this line.
			googleAnalytics = new GoogleAnalyticsSettings(pHasGA,pGATrackingCode, bundle, bundleVersion);
			admob = new AdmobSettings(pHasAdmob, pAdmobId);
			googlePlayService = new GooglePlayServiceSettings(pHasGooglePlayService);

		}

		public AdbuddizSettings AdBuddiz{ get {return adbuddiz;}}
		public AdmobSettings AdMob{ get {return admob;}}
		public GoogleAnalyticsSettings GoogleAnalytics { get {return googleAnalytics;} }
		public GooglePlayServiceSettings GooglePlayService { get {return googlePlayService;} }

		/// <summary>
		/// Limits how often Show actually displays an ad: on every call, on every Nth call, or
		/// after a minimum number of seconds.
		/// </summary>
		public class AdbuddizSettings
		{
			bool			isEnable = false;

			public enum TypeOfEmergence { NoInterval, TimeInterval, NumberInterval};

			float			timeIntervalOfCall;
			int				numberIntervalOfCall = 0;

			string			id;

			TypeOfEmergence typeOfEmergence;
			float			lastTimeShown;
			int				currentNumberInterval;
			
			public AdbuddizSettings(bool pIsEnable, string pId, TypeOfEmergence pTypeOfEmergence, float pTimeIntervalOfCall, int pNumberIntervalOfCall)
			{
				id = pId;
				isEnable = pIsEnable;
				
				typeOfEmergence = pTypeOfEmergence;

				timeIntervalOfCall = pTimeIntervalOfCall;
				numberIntervalOfCall = pNumberIntervalOfCall;

				// The counter starts full. With an interval of 3, the first ad appears on the
				// third Show call.
				currentNumberInterval = numberIntervalOfCall;
				// Starting from zero means that in time mode, with an interval of 60, the first ad
				// can appear once 60 seconds have passed since startup.
				lastTimeShown = 0f;

				Initialize ();
			}

			public bool IsEnable { get { return isEnable; } }
			public float TimeIntervalOfCall { get {return timeIntervalOfCall;}}
			public int NumberIntervalOfCall { get {return numberIntervalOfCall;}}
			public string ID { get { return id;} }

			#region Methods
			public void Initialize()
			{	
				//Initialization of Adbuddiz'es SDK. 
				if (!isEnable){return;}
				
				// Runs only when enabled. It sets the publisher key before CacheAds so ads can be
				// preloaded.
				AdBuddizBinding.SetLogLevel(AdBuddizBinding.ABLogLevel.Silent);
				AdBuddizBinding.SetAndroidPublisherKey(id);
				AdBuddizBinding.CacheAds();
			}

			/// <summary>
			/// Shows Adbuddiz add.
			/// </summary>
			public void Show()
			{
				if (!isEnable){return;}

				if (typeOfEmergence == TypeOfEmergence.NoInterval)
				{
					AdBuddizBinding.ShowAd();
				}
				else if (typeOfEmergence == TypeOfEmergence.NumberInterval)
				{
					// With N=3 the counter goes 3→2, 2→1, then 1→0, which shows an ad and resets
					// it to 3. With N≤0, every call shows an ad.
					currentNumberInterval --;
					if (currentNumberInterval <= 0)
					{
						currentNumberInterval = numberIntervalOfCall;
						AdBuddizBinding.ShowAd();
					}
				}
				else if (typeOfEmergence == TypeOfEmergence.TimeInterval)
				{
					// Uses real time, so paused or scaled game time does not stretch the interval.
					float currentTimeInterval = Time.realtimeSinceStartup - lastTimeShown;
					if(currentTimeInterval >= timeIntervalOfCall)
					{
						AdBuddizBinding.ShowAd();
						
						lastTimeShown = Time.realtimeSinceStartup;
					}
				}
			}
			#endregion Methods
		}
		
		public class AdmobSettings
		{
			bool 			isEnabled 	= false;
			string 			id;
			
			public AdmobSettings(bool pIsEnabled, string pId)
			{
				isEnabled 	= pIsEnabled;
				id			= pId;
				Initialize();
			}
			
			public bool IsEnabled { get { return isEnabled; } }
			public string ID { get { return id; } }
			
			#region Methods
			/// <summary>
			/// Unlike the other settings classes, this one calls the SDK in both cases: it
			/// explicitly disables Admob when the flag is false.
			/// </summary>
			public void Initialize()
			{
				if (!isEnabled)
				{
					AdmobAd.Instance().DisableAd();
					return;
				}
				
				AdmobAd.Instance().Init(id);
				AdmobAd.Instance().EnableAd();
			}
			#endregion Methods
		}

		public class GoogleAnalyticsSettings
		{
			bool 			isEnabled 	= false;
			string androidTrackingCode = string.Empty;
			string bundle, bundleVersion;
			
			public GoogleAnalyticsSettings(bool pIsEnabled, string pAndroidTrackingCode, string pBundle, string pBundleVersion)
			{
				isEnabled 	= pIsEnabled;
				androidTrackingCode = pAndroidTrackingCode;
				bundle = pBundle;
				bundleVersion = pBundleVersion;
				Initialize();
			}

			/// <summary>
			/// Only copies the tracking code, bundle and version onto the Google Analytics
			/// instance. Nothing else is set up here.
			/// </summary>
			public void Initialize()
			{
				if (!isEnabled)
				{
					return;
				}
				GoogleAnalyticsV3.instance.androidTrackingCode = androidTrackingCode;
				GoogleAnalyticsV3.instance.bundleIdentifier = bundle;
				GoogleAnalyticsV3.instance.bundleVersion = bundleVersion;
			}

			/// <summary>
			/// When disabled, the event is dropped without any message.
			/// </summary>
			public void LogEvent (string pEventCategory, string pEventAction, string pEventLabel, long pValue)
			{
				if (isEnabled)
				{
					GoogleAnalyticsV3.instance.LogEvent(pEventCategory, pEventAction, pEventLabel, pValue);
				}
			}

			public void LogScreen(string pTitleOfScreen)
			{
				if (isEnabled)
				{
					//How to log screen view using AnalyticsV3
					GoogleAnalyticsV3.instance.LogScreen(pTitleOfScreen);
				}
			}
		}

		public class GooglePlayServiceSettings
		{
			bool 			isEnabled 	= false;
			
			public GooglePlayServiceSettings(bool pIsEnabled)
			{
				isEnabled 	= pIsEnabled;
				Initialize();
			}
			
			/// <summary>
			/// Does no work whether enabled or not. The flag only gates the reporting and UI
			/// methods below.
			/// </summary>
			public void Initialize()
			{
				if (!isEnabled)
				{
					return;
				}

				// Initialization will occur on scene.
			}

			public void ReportScore(long value, string codeOfTable)
			{
				if (isEnabled)
				{
					// The callback ignores its result, so a failed score report goes unnoticed.
					Social.ReportScore(value, codeOfTable, success => { });
				}
			}

			public void ReportAchievement(string achievementID, double progress)
			{
				if (isEnabled)
				{
					Social.ReportProgress(achievementID, progress, success => { });
				}
			}

			/// <summary>
			/// Opens the platform's achievements screen only when the service is enabled.
			/// </summary>
			public void ShowAchievementsUI()
			{
				if (isEnabled)
				{
					Social.ShowAchievementsUI();
				}
			}
			
			public void ShowLeaderboardUI()
			{
				if (isEnabled)
				{
					Social.ShowLeaderboardUI();
				}
			}
		}
	}
}
