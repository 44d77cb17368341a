// Stand-in for the social networks: records and logs each post with the screenshot's path instead of posting it.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>Posts a message with the last screenshot to Facebook or Twitter.</summary>
public static class SocialNetworking
{
	public static string screenshotFilename = "screenshot.png";
	public static List<string> posts = new List<string>();

	public static void PostFacebook(string message)
	{
		Post("Facebook", message);
	}

	public static void PostTwitter(string message)
	{
		Post("Twitter", message);
	}

	private static void Post(string network, string message)
	{
		string post = network + ": " + message + " [" + Path.Combine(Application.persistentDataPath, screenshotFilename) + "]";
		posts.Add(post);
		Debug.Log("SocialNetworking: " + post);
	}
}
