/*
 * Keeps per-action lists of one-liners with a trigger chance and, when game code reports an action
 * through the static RegisterAction, sometimes shows a random one as quick text. The singleton
 * Instance and the table are only set in Start, so reports made earlier are dropped.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

internal class ChancePhrase
{
    public string[] phrases;
    public float chance;

    public ChancePhrase(float chance, string[] phrases)
    {
        this.phrases = phrases;
        this.chance = chance;
    }
}
public class CommentaryManager : MonoBehaviour
{

    public static CommentaryManager Instance;
    Dictionary<CommentedAction, ChancePhrase> oneLiners;
    void Start()
    {
        Instance = this;
        oneLiners = new Dictionary<CommentedAction, ChancePhrase>();
        AddPhrases(CommentedAction.headshot, 0.1f, "CommentaryManager.01.HEAD_SHOT__BOOM__MIND_BLOWN__HEADS".ListT().ToArray());

    }

    public void AddPhrases(CommentedAction action, float chance, string[] phrases)
    {
        // A duplicate action keeps its first entry; the new phrases are only logged and discarded.
        if (!oneLiners.ContainsKey(action))
        {
            oneLiners.Add(action, new ChancePhrase(chance, phrases));
        }
        else
        {
            Debug.Log("adding same key for Commented Actions");
        }

    }

    public static void RegisterAction(CommentedAction action)
    {
        if (Instance == null) return;
        if (Instance.enabled == false) return;
        Instance.DisplayTextForAction(action);
    }

    void DisplayTextForAction(CommentedAction action)
    {
        if (oneLiners.ContainsKey(action))
        {
            var a = oneLiners[action];

            // Proceeds only when Random.value >= 1 - chance, so a chance of 0.1 lets about one
            // report in ten through.
            if (UnityEngine.Random.value < 1 - a.chance) return;

            if(TextManager.THIS.IsQueueEmpty())
            if (a.phrases.Length > 0)
            TextManager.DisplayQuick(a.phrases[UnityEngine.Random.Range(0, a.phrases.Length)], 0.2f);
        }
    }
}
