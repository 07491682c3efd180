/*
 * Reads and writes save strings on disk, either as raw bytes or wrapped in a small binary
 * envelope. LoadStringFromFile returns null for a missing file, and it unwraps the envelope only
 * when asked to and when the bytes match its layout; otherwise it decodes the bytes as UTF-8 text.
 * DecompressString returns its input unchanged unless that input is Base64 of gzip data.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Evrivik.Core.Utils
{
	public static class FileUtils
	{
		private const int HEADER_LENGTH = 17;
		private const byte STRING_RECORD = 6;
		private const byte MESSAGE_END = 11;

		public static string DecompressString(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return text;
			}

			byte[] bytes;
			try
			{
				bytes = Convert.FromBase64String(text);
			}
			catch (FormatException)
			{
				return text;
			}

			// 0x1f 0x8b is the gzip signature.
			if (bytes.Length < 2 || bytes[0] != 0x1f || bytes[1] != 0x8b)
			{
				return text;
			}

			using (var reader = new StreamReader(new GZipStream(new MemoryStream(bytes), CompressionMode.Decompress), Encoding.UTF8))
			{
				return reader.ReadToEnd();
			}
		}

		public static string LoadStringFromFile(string path, string filename, bool deserialize)
		{
			string filePath = Path.Combine(path, filename);
			if (!File.Exists(filePath))
			{
				return null;
			}

			byte[] bytes = File.ReadAllBytes(filePath);
			// The header of one byte plus four Int32 values is 17 bytes long, so the record byte
			// sits at offset 17. At least 23 bytes cover the header, the record byte, an Int32 and
			// a string length byte.
			if (deserialize && bytes.Length > HEADER_LENGTH + 5 && bytes[0] == 0 && bytes[HEADER_LENGTH] == STRING_RECORD)
			{
				using (var reader = new BinaryReader(new MemoryStream(bytes)))
				{
					reader.ReadBytes(HEADER_LENGTH + 1);
					reader.ReadInt32();
					return reader.ReadString();
				}
			}
			// A leading byte order mark is stripped from plain UTF-8 files.
			return Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
		}

		public static void SaveStringToStorage(string path, string filename, string contents)
		{
			using (var stream = new MemoryStream())
			using (var writer = new BinaryWriter(stream))
			{
				writer.Write((byte)0);
				writer.Write(1);
				writer.Write(-1);
				writer.Write(1);
				writer.Write(0);
				writer.Write(STRING_RECORD);
				writer.Write(1);
				// BinaryWriter writes a length-prefixed UTF-8 string, which ReadString in
				// LoadStringFromFile reads back.
				writer.Write(contents);
				writer.Write(MESSAGE_END);
				writer.Flush();
				SaveByteArrayToStorage(path, filename, stream.ToArray());
			}
		}

		public static void SaveByteArrayToStorage(string path, string filename, byte[] bytes)
		{
			DirectoryUtils.CreateIfNeeded(path);
			File.WriteAllBytes(Path.Combine(path, filename), bytes);
		}
	}
}
