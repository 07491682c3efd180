/*
 * Loads a JSON text asset from Resources under JSONFiles/ and converts it to the requested type
 * with TinyJSON.
 */
using UnityEngine;
using TinyJSON;

namespace Evrivik.Core.Database
{
public class GameDataManager {
	
	const string JSON_FILES_PATH = "JSONFiles/";
	

	public GameDataManager ()
	{
	}


	public static T Load<T>(string targetFileName)
	{
		if (!localLoadWarningOnce) {
			localLoadWarningOnce = true;
		}

		return LoadLocalJSON<T> (targetFileName);
	}

	private static bool localLoadWarningOnce = false;


	static T LoadLocalJSON<T>(string targetFileName)
	{
		TextAsset bundleText = Resources.Load<TextAsset>(JSON_FILES_PATH + targetFileName);
		// Resources.Load returns null for a missing asset, which makes bundleText.text throw.
		return JSON.Load(bundleText.text).Make<T>();
	}

}
}
