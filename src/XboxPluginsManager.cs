using Galaxy.Api;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Net;
using System.IO;
using System.Text.RegularExpressions;

/// <summary>
/// Resets game state when this object wakes, clearing the GUI and current level, wiping the highest
/// finished level save entry when a first launch is forced, and pinning the time scale to 1, which
/// Update repeats each frame. Other members fetch time and check connectivity over HTTP with 400 ms
/// timeouts, set the seasonal flag from the date, and fade an image from white to black.
/// </summary>
public class XboxPluginsManager : MonoBehaviour
{
	public bool SomeonSignedIn = true;
	static bool LoadStarted = false;
	public static bool StorageInitialized = false;
	public static bool RequestSent = false;
	public static bool FirstLaunch = true;
	public static bool IsHalloween = false;

	bool accountPickerLaunched;

	public delegate void OnFullyInitialized();
	public OnFullyInitialized OnInitialize;
	public RawImage image;

	void Awake()
	{
        if (SHGUI.current != null)
        {
            SHGUI.current.KillAllInstant();
        }

		if (LevelSetup.CurrentLevelInfo != null)
		{
            LevelSetup.CurrentLevelInfo = null;
        }

		if (piOsMenuLauncher.ForceFirstLaunch)
		{
			SaveManager.Instance.SaveData.Remove("highestfinishedLevel");
			// The removal is saved at once so the reset persists.
			SaveManager.Instance.Save();
			LevelSetup.CurrentLevelInfo = null;
		}

		TimeControl.forcedTimeScale = 1.0f;
		Time.timeScale = 1;
	}

	void Update()
	{
		TimeControl.forcedTimeScale = 1.0f;
		Time.timeScale = 1;
	}

	public void OnSgnIn(bool success)
	{
	}

	float t = 0;
	IEnumerator EndPlaybackAndFadeOut()
	{
		float startTime = Time.time;
		while (t < 1)
		{
			// Fades over two seconds: after one second t is 0.5, halfway between white and black,
			// and the clamp stops it at 1.
			t = Mathf.Clamp((Time.time - startTime) / 2, 0f, 1f);
			image.color = Color.Lerp(Color.white, Color.black, t);

			yield return null;
		}
	}

	void HandlePumpkinsgModifier()
	{
		DateTime currentDate = GetLocalDate();

		DateTime halloween = new DateTime(DateTime.Now.Year, 10, 31);

		// Both days are midnight values like Today, so the window runs seven days either side of
		// 10/31 of the current year, both ends included.
		int checkIfAfter = DateTime.Compare(currentDate, halloween.AddDays(-7));
		int checkIfBefore = DateTime.Compare(currentDate, halloween.AddDays(7));

		if (checkIfAfter >= 0 && checkIfBefore <= 0)
		{
			IsHalloween = true;
		}
		else
		{
			IsHalloween = false;
		}

		Debug.LogError("HALLOWEEN: " + IsHalloween);
		Debug.LogError("DATE: " + currentDate);
	}

	public DateTime GetNistTime()
	{
		DateTime dateTime = DateTime.MinValue;

		HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://nist.time.gov/actualtime.cgi?lzbc=siqm9b");
		request.Method = "GET";
		request.Accept = "text/html, application/xhtml+xml, */*";
		request.UserAgent = "Mozilla/5.0 (compatible; MSIE 10.0; Windows NT 6.1; Trident/6.0)";
		request.ContentType = "application/x-www-form-urlencoded";
		request.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.NoCacheNoStore);
		request.Timeout = 400; //Entered timeout as 400ms 

		HttpWebResponse response = (HttpWebResponse)request.GetResponse();
		if (response.StatusCode == HttpStatusCode.OK)
		{
			StreamReader stream = new StreamReader(response.GetResponseStream());
			string html = stream.ReadToEnd();//<timestamp time="1395772696469995" delay="1395772696469995"/>
			string time = Regex.Match(html, @"(?<=\btime="")[^""]*").Value;
			if (!string.IsNullOrEmpty(time))
			{
				// The time attribute counts microseconds since 1970 UTC; dividing by 1000 gives
				// milliseconds, e.g. 1395772696469995 becomes 1395772696469.995.
				double milliseconds = Convert.ToInt64(time) / 1000.0;
				DateTime dt = new DateTime(1970, 1, 1);
				dt = dt.AddMilliseconds(milliseconds);
				// Now you have correct time set to UTC date/time.
				dateTime = dt.ToLocalTime();
			}
			else
			{
				// An empty time attribute, or a non-OK status below, falls back to the local date
				// at midnight.
				dateTime = GetLocalDate();
			}
		}
		else
		{
			dateTime = GetLocalDate();
		}

		return dateTime;
	}

	DateTime GetLocalDate()
	{
		DateTime dt = DateTime.Today;
		return dt;
	}

	bool IsNetworkConnection()
	{
		string htmlCode = GetHtmlFromUri("http://google.com");
		if (htmlCode == "")
		{
			return false;
		}
		else
		{
			// The page counts as online only if its text holds the expected marker.
			if (!htmlCode.Contains("schema.org/WebPage"))
			{
				return false;
			}
			else
			{
				return true;
			}
		}
	}

	string GetHtmlFromUri(string resource)
	{
		string html = string.Empty;
		HttpWebRequest req = (HttpWebRequest)WebRequest.Create(resource);
		req.Timeout = 400; //Entered timeout as 400ms 
		try
		{
			using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
			{
				// Only statuses 200 to 298 count as success; others leave the result empty.
				bool isSuccess = (int)resp.StatusCode < 299 && (int)resp.StatusCode >= 200;
				if (isSuccess)
				{
					using (StreamReader reader = new StreamReader(resp.GetResponseStream()))
					{
						// Reads at most 80 characters; all 80 slots are appended, so a shorter
						// read leaves trailing '\0' characters.
						char[] cs = new char[80];
						reader.Read(cs, 0, cs.Length);
						foreach (char ch in cs)
						{
							html += ch;
						}
					}
				}
			}
		}
		catch
		{
			// Any exception, including a timeout, yields an empty string.
			return "";
		}
		return html;
	}
}
