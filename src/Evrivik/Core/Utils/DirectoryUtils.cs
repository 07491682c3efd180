/*
 * Creates a directory if it is missing and leaves an existing one untouched.
 */
using System.IO;

namespace Evrivik.Core.Utils
{
	public static class DirectoryUtils
	{
		public static void CreateIfNeeded(string path)
		{
			Directory.CreateDirectory(path);
		}
	}
}
