/*
 * Boots the game and then loads the menu. Awake calls Init right away if an earlier instance
 * already initialized the game, otherwise only after SaveManager's async load completes. Init
 * loads settings and input, starts Steam and other third-party plugins, sets the Halloween flag,
 * reads language and quality from the command line on the first run only, warms shaders, can clear
 * saved progress, applies the language and requests a Killstagram id. About 0.3 seconds later
 * Update sets the level info and loads the SHMenu scene once.
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.IO;
using Assets.Scripts.Utilities.Replays;
using InputSystem;
using SHSteam;
using System.Collections.Generic;

public class SettingsInit : MonoBehaviour
{
    /// <summary>
    /// Static, so it persists across scene loads; later instances skip the async save load and the
    /// command-line parsing.
    /// </summary>
    private static bool gameInitialized;
    public string DefaultLanguage = "EN";
	private float timeToStart;
	private bool settingsInitialized;
	public static bool IsHalloween;

    void Awake()
    {
        if (!gameInitialized)
        {
            SaveManager.Instance.LoadAsync(Init);
        }
        else
        {
            Init();
        }
        {
            LanguageManager l = LanguageManager.Instance;
        }
        LanguageManager.SetDontDestroyOnLoad();
    }

    public void Init()
    {
		Settings.Instance.LoadSettings();
        SHInput.Initialize();

        LaunchThirdPartyPlugins();

        HandlePumpkinsgModifier();

        if (!gameInitialized)
        {
            // An argument containing "language" makes the next argument the language; one
            // containing "highres" makes the next parse as the quality index. Example: "-language
            // DE -highres 3" gives language DE and quality 3. Without the flag quality stays 1; a
            // failed parse sets it to 0.
            var commandLine = Environment.GetCommandLineArgs();
            var language = DefaultLanguage;
            var getLanguage = false;
            var getResolution = false;
            var quality = 1;
            foreach (var arg in commandLine)
            {
                if(getLanguage)
                {
                    language = arg;
                    getLanguage = false;
                }
                if(getResolution)
                {
                    int.TryParse(arg, out quality);
                    getResolution = false;
                }
                if(arg.Contains("language"))
                {
                    getLanguage = true;
                }
                if(arg.Contains("highres"))
                {
                    getResolution = true;
                }
            }

            LocalizationLanguageSelector.CommandLineLanguage(language);
            QualitySettings.SetQualityLevel(quality);
        }

        // Together with timeToStart this arms the delayed menu load in Update.
        settingsInitialized = true;
		gameInitialized = true;
		timeToStart = Time.unscaledTime + 0.3f;

        Shader.WarmupAllShaders();

        // Forces first-launch state by removing highestfinishedLevel, saving, and clearing the
        // current level info.
        if (piOsMenuLauncher.ForceFirstLaunch)
        {
            SaveManager.Instance.SaveData.Remove("highestfinishedLevel");
            SaveManager.Instance.Save();
            LevelSetup.CurrentLevelInfo = null;
        }

        LanguageManager.Instance.ChangeLanguage(LocalizationLanguageSelector.GetLanguageCode());

        KillstagramIdManager.Instance.AcquireKillstagramIdAsync();
    }

    void Update()
    {
        if (settingsInitialized && timeToStart < Time.unscaledTime)
        {
            // Cleared first so the menu loads only once per Init.
            settingsInitialized = false;
            LevelSetup.CurrentLevelInfo = LevelSetup.GetLevelInfoBySceneFileName("SHMenu", -1);
            SceneManager.LoadScene("SHMenu");
       }
    }

    /// <summary>
    /// Sets IsHalloween when today falls between October 24 and November 7 of the current year,
    /// both ends included, since GetLocalDate returns today at midnight. Example: October 24 gives
    /// compareOne 0, so the flag is set.
    /// </summary>
    private void HandlePumpkinsgModifier()
    {
        DateTime now = GetLocalDate();
        DateTime halloween = new DateTime(DateTime.Now.Year, 10, 31);
        int compareOne = DateTime.Compare(now, halloween.AddDays(-7));
        int compareTwo = DateTime.Compare(now, halloween.AddDays(7));
        if(compareOne >=0 && compareTwo <= 0)
        {
            IsHalloween = true;
        }
        else
        {
            IsHalloween = false;
        }
    }

    /// <summary>
    /// Makes a blocking GET with a 400 ms timeout, takes the value of the time attribute, divides
    /// by 1000 to get milliseconds since the Unix epoch, and converts to local time; ToLocalTime
    /// treats the epoch as UTC. Example: 1000000 becomes 1000 ms, one second past the epoch. A
    /// non-OK status or missing attribute falls back to today; exceptions from GetResponse or
    /// Convert reach the caller.
    /// </summary>
    public DateTime GetNistTime()
    {
        DateTime dateTime = DateTime.MinValue;
        var request = (HttpWebRequest)WebRequest.Create("http://nist.time.gov/actualtime.cgi?lzbc=siqm9b");
        request.Method = "GET";
        request.Accept = "text/html, application/xhtml+xml, */*";
        request.UserAgent = "Mozilla/5.0 (compatible; MSIE 10.0; Windows NT 6.1; Trident/6.0)";
        request.ContentType = "application/x-www-form-urlencoded";
        request.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.NoCacheNoStore);
        request.Timeout = 400; //ms
        var response = (HttpWebResponse)request.GetResponse();
        if (response.StatusCode == HttpStatusCode.OK)
        {
            var stream = response.GetResponseStream();
            var sr = new StreamReader(stream);
            var content = sr.ReadToEnd();

            var md = Regex.Match(content, "(?<=\\btime=\")[^\"]*");
            var ticksString = md.Value;

            if (!string.IsNullOrEmpty(ticksString))
            {
                var ticks = Convert.ToInt64(ticksString) / 1000.0;
                DateTime unixEpoch = new DateTime(1970, 1, 1);
                unixEpoch = unixEpoch.AddMilliseconds(ticks);
                dateTime = unixEpoch.ToLocalTime();
            }
            else
            {
                dateTime = GetLocalDate();
            }
        }
        else
        {
            dateTime = GetLocalDate();
        }

        return dateTime;
    }

    private DateTime GetLocalDate()
    {
        return DateTime.Today;
    }

    /// <summary>
    /// Returns false when the fetch yields an empty string or when the first characters lack the
    /// schema.org/WebPage marker.
    /// </summary>
    private bool IsNetworkConnection()
    {
        string html = null;
        html = this.GetHtmlFromUri("http://google.com");
        if (html == "")
        {
            return false;
        }
        if (html.Contains("schema.org/WebPage") == false)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns up to the first 80 characters of the body for status codes 200 to 298, an empty
    /// string for other codes, and an empty string on any exception.
    /// </summary>
    private string GetHtmlFromUri(string resource)
    {
        string html = string.Empty;
        var req = (HttpWebRequest)WebRequest.Create(resource);
        req.Timeout = 400; //ms
        try
        {
            using (var resp = (HttpWebResponse)req.GetResponse())
            {
                bool isSuccess = (int)resp.StatusCode < 299 && (int)resp.StatusCode >= 200;
                if (isSuccess)
                {
                    using (var reader = new StreamReader(resp.GetResponseStream()))
                    {
                        //We are limiting the array to 80 so we don't have
                        //to parse the entire html document feel free to 
                        //adjust (probably stay under 300)
                        char[] cs = new char[80];
                        reader.Read(cs, 0, cs.Length);
                        foreach (char ch in cs)
                        {
                            html += ch;
                        }
                    }
                }
            }
        } catch
        {
            return "";
        }            
        return html;
    }

    private void LaunchThirdPartyPlugins()
    {
        // Failures are logged, not rethrown, so Init goes on; an exception from HandleSteam also
        // skips the later plugin init and the firstLaunch update.
        try
        {
            HandleSteam();
            GameSight.Init();

            // firstLaunch defaults to true when absent, so the flag is written as false and saved
            // on the first run.
            if ((bool)SaveManager.Instance.GetValue("firstLaunch", true))
            {
                SaveManager.Instance.SetValue("firstLaunch", false);
                SaveManager.Instance.Save();
            }

        }
        catch (Exception e)
        {
            Debug.LogError("Something went wrong with third party plugins initialization:\n" + e.Message + "\n" + e.StackTrace);
        }
    }

    private void HandleSteam()
    {
        SHSteamAPI.Init();
    }
}
