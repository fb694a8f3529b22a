/*
 * Shows one tutorial subtitle at a time and clears it once the player has the required knowledge
 * or its timeout runs out. RequestTutorialMessage localizes the text and shows it at once, or
 * after a delay. Update re-queues the text while the subtitle queue is empty and checks the clear
 * conditions every tenth frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
    public static TutorialManager CURRENT;

    public Dictionary<string, bool> PlayerKnowledge = new Dictionary<string, bool>();
    string currentRequirement = "";
    string currentMessage = "";
    string currentMessageKey;
    string[] currentVariables;

    float TimeOut = -1;
    bool doTimeOut;
    int interval = 1;
    /// <summary>
    /// Update does nothing for its first five frames.
    /// </summary>
    int firstupdates = 5;
    // Use this for initialization
    void Awake()
    {
        CURRENT = this;
    }
    void Start()
    {

    }

    void Update()
    {
        firstupdates--;
        if (firstupdates >= 0)
        {
            return;
        }
        // Counts in unscaled time, so slow motion does not lengthen the timeout or delay.
        TimeOut -= Time.unscaledDeltaTime;

        Delay -= Time.unscaledDeltaTime;

        // While the delay has passed and nothing is queued, the current message is queued again,
        // keeping it on screen until it is cleared.
        if(Delay <0 && TextManager.SubtitleQueueLength() < 1 && !string.IsNullOrEmpty(currentMessage))
        {
            TextManager.AddSubtitleToQueue(currentMessage);
        }
        
        interval--;
        // interval starts at 1, so the first check runs on the first active frame and later checks
        // run every 10 frames.
        if (interval == 0)
        {
            interval = 10;
            if (currentMessage != "")
            {
                if (PlayerKnowledge.ContainsKey(currentRequirement) && PlayerKnowledge[currentRequirement])
                {
                    ResetTutorialMessage();
                }
                if (doTimeOut && TimeOut < 0)
                {
                    ResetTutorialMessage();
                }
            }
        }
    }

    public void ResetTutorialMessage()
    {
        currentMessage = "";
        currentMessageKey = "";
        currentVariables = null;
        currentRequirement = "";
    }

    public void RequestTutorialMessage(string message, string requirement, float OptionalTimeOut, float OptionalDelay, params string[] variables)
    {

        if( GameplayModifiers.CurrentChallenge != null)
        {
            return;
        }

        // The key and variables are stored before the early returns, so UpdateTutorialMessage can
        // re-localize them even when nothing is shown.
        currentVariables = variables;
        currentMessageKey = message;

        message = LocalizationManager.Instance.GetLocalized(message, variables);

        if(GetPlayerKnowledge(requirement))
        {
            return;
        }

        if (GameplayModifiers.CURRENT != null && GameplayModifiers.CURRENT.UntutorialableModsActive())
        {
            return;
        }

        TimeOut = OptionalTimeOut;
        doTimeOut = TimeOut > 0;
        currentMessage = message;
        currentRequirement = requirement;

        Delay = OptionalDelay;
        doDelay = Delay > 0;
        // A positive delay leaves the display to Update's queue once Delay drops below zero.
        if(Delay <= 0)
        {
            TextManager.SetSubtitle(message);
        }
    }

    public void UpdateTutorialMessage()
    {
        if(currentMessageKey == null || currentMessageKey == "")
        {
            return;
        }

        string message = LocalizationManager.Instance.GetLocalized(currentMessageKey, currentVariables);
        // The subtitle is pushed only when the localized text has changed.
        if (message != currentMessage)
        {
            currentMessage = message;
            TextManager.SetSubtitle(message);
        }
    }

    float Delay;
    bool doDelay;

    public void SetPlayerKnowledge(string knowledge, bool learned = true)
    {
        PlayerKnowledge[knowledge] = learned;
    }

    public bool GetPlayerKnowledge(string knowledge)
    {
        return PlayerKnowledge.ContainsKey(knowledge) && PlayerKnowledge[knowledge];
    }

    public void ResetKnowledge()
    {
        // Keys are copied first because writing through the indexer while enumerating Keys
        // invalidates the enumerator.
        var keys = new List<string>(PlayerKnowledge.Keys);
        
        for (int i = 0; i < keys.Count; i++)
        {
            string key = keys[i];
            PlayerKnowledge[key] = false;
        }
    }
}
