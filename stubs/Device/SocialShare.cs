// Stand-in for the native social share plug-in (device not available here): prints what would be shared.
using UnityEngine;

public static class AndroidSocialGate
{
	/// <summary>
	/// This only logs; the plug-in opens the Android share chooser.
	/// </summary>
	public static void StartShareIntent(string caption, string message, Texture2D texture, string packageNamePattern = "")
	{
		Debug.Log("Android share intent (" + packageNamePattern + "): " + caption + " | " + message + " | image " + SocialImage.Name(texture));
	}
}

public class IOSSocialManager
{
	public static IOSSocialManager Instance { get; } = new IOSSocialManager();

	public void FacebookPost(string text, string url, Texture2D texture)
	{
		Debug.Log("iOS Facebook post: " + text + " | " + url + " | image " + SocialImage.Name(texture));
	}

	public void TwitterPost(string text, string url, Texture2D texture)
	{
		Debug.Log("iOS Twitter post: " + text + " | " + url + " | image " + SocialImage.Name(texture));
	}
}

static class SocialImage
{
	public static string Name(Texture2D texture)
	{
		return texture != null ? texture.name : "none";
	}
}
