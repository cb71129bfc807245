using UnityEngine;
using Xunit;

// The stand-in engine is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts in a new empty scene and reads the lines that the stand-ins print.
/// </summary>
public abstract class SceneTest
{
	readonly StringWriter printed = new StringWriter();

	protected SceneTest()
	{
		PlayerLoop.NewScene();
		Console.SetOut(printed);
	}

	protected string Printed => printed.ToString();

	protected static string Lines(params string[] lines) => string.Concat(Array.ConvertAll(lines, line => line + Environment.NewLine));

	protected static void RunFrames(float seconds, float deltaTime)
	{
		for (int frame = 0; frame < Math.Round(seconds / deltaTime); frame++)
		{
			PlayerLoop.RunFrame(deltaTime);
		}
	}
}
