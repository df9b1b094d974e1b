using UnityEngine;
using System.IO;

/// <summary>
/// Keeps the save files in Application.dataPath/SavesDir/, written through Crypt.
/// </summary>
public class MemoryCard
{
	private static string path (string name)
	{
		return Application.dataPath + "/SavesDir/" + name;
	}

	// A failed write is reported as the UnityException that the callers catch.
	public static void saveFile (string name, string text)
	{
		try {
			File.WriteAllText (path (name), Crypt.Encrypt (text));
		} catch (System.Exception e) when (e is IOException || e is System.UnauthorizedAccessException) {
			throw new UnityException (e.Message);
		}
	}

	// Gives an empty text when there is no such file.
	public static string loadFile (string name)
	{
		if (!File.Exists (path (name))) {
			return "";
		}
		return Crypt.Decrypt (File.ReadAllText (path (name)));
	}

	public static void removeFile (string name)
	{
		if (File.Exists (path (name))) {
			File.Delete (path (name));
		}
	}
}
