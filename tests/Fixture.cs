using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using UnityEngine;
using MobileEngine.Patterns;
using Xunit;

// The engine stand-in and the game keep static state: test classes run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the program afresh for a test, as a new process would: empty engine, no mediators,
/// LocalDB not yet loaded, save data in a folder of the test's own.
/// </summary>
public static class Fixture
{
	public static List<string> log = new List<string>();

	private static string fresh;

	public static string start(string prefsFolder = null)
	{
		Host.Reset();
		if (prefsFolder == null)
		{
			// The last test's fresh save folder is done with.
			if (fresh != null)
				Directory.Delete(fresh, true);
			prefsFolder = fresh = Directory.CreateTempSubdirectory().FullName;
		}
		Host.prefsFolder = prefsFolder;
		log.Clear();
		Host.log = s => log.Add(s);
		((IDictionary)typeof(Facade).GetField("mediators", BindingFlags.NonPublic | BindingFlags.Instance)
			.GetValue(Facade.Instance)).Clear();
		typeof(LocalDB).GetField("_hasInit", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		UnityFacade.instance().answerPaid = false;
		Scenes.registerAll();
		return Host.prefsFolder;
	}

	/// <summary>
	/// Touches the active button of that name as the player would; false when it ignores the touch.
	/// </summary>
	public static bool click(string name)
	{
		return Program.click(name);
	}

	public static T find<T>(string name) where T : Component
	{
		return Host.objects.First(go => go.name == name && go.GetComponent<T>() != null).GetComponent<T>();
	}
}
