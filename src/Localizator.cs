using System;
using UnityEngine;

/// <summary>
/// Local singleton that keeps the language of the GUI texts.
/// </summary>
public class Localizator
{
	public static Localizator Instance;

	public SystemLanguage Language;

	/// <summary>
	/// The system language when the build holds it, else the build's first language.
	/// </summary>
	public static void Init()
	{
		SystemLanguage[] languages = ProjectInfo.BuildSettings.BuildLanguages;
		Instance = new Localizator();
		Instance.Language = Array.IndexOf(languages, Application.systemLanguage) >= 0 ? Application.systemLanguage : languages[0];
	}
}
