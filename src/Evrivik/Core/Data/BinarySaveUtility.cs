using System.IO;
using System.Runtime.Serialization;
using UnityEngine;
using Evrivik.Core.Singleton;
using Evrivik.Core.L10N;

namespace Evrivik.Core.Data
{
	/// <summary>
	/// A utility class to handle serialization and de-serialization
	/// of system settings.
	/// </summary>
	public class BinarySaveUtility
	{
		/// <summary>
		/// Folder for settings file - data path & settings path.
		/// </summary>
		const string SAVE_PATH = "/Settings";

		/// <summary>
		/// Save the specified settings to file.
		/// </summary>
		/// <param name="filename">Filename.</param>
		/// <param name="data">Data.</param>
		public static void Save<T>(string filename, T data)
		{
		    try
		    {
		        // For filename "a.xml" this is persistentDataPath + "/Settings/a.xml". Subfolders
		        // in filename are created below.
		        string path = Application.persistentDataPath + SAVE_PATH + "/" + filename;
		        var directory = Path.GetDirectoryName(path);
		        Directory.CreateDirectory(directory);

		        DataContractSerializer serializer = new DataContractSerializer(typeof(T));

		        // FileMode.Create truncates an existing file, so a failed write can leave it
		        // partial.
		        FileStream stream = File.Open(path, FileMode.Create);
		        serializer.WriteObject(stream, data);
		        stream.Close();
		    }
		    catch
		    {
		        GameManager.CloseGame(Localization.Instance.GetLocalizedString("error_not_enough_storage"), "BinarySaveUtility:Save");
		    }
		}

		/// <summary>
		/// Load the specified settings from file.
		/// </summary>
		/// <param name="filename">Filename.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static T Load<T>(string filename)
		{
			string path = Application.persistentDataPath + SAVE_PATH + "/" + filename;
			// A missing file yields default(T). Read or parse errors are not caught here, unlike
			// in Save.
			if (File.Exists(path))
			{
				DataContractSerializer serializer = new DataContractSerializer(typeof(T));

				FileStream stream = File.Open(path, FileMode.Open);
				T data = (T)serializer.ReadObject (stream);
				stream.Close ();
				return data;
			}
			return default(T);
		}

	}
}
