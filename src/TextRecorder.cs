/*
 * Captures the SHGUI screen into a list of frames and saves it for TextPlayer. Capture runs in
 * LateUpdate between StartRecording and EndRecording. EndRecording writes the frames as JSON,
 * wrapped by BinaryFormatter, to a new Resources file and shows a popup. F1 toggles the attached
 * TextPlayer, which Start disables.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System;

public class TextRecorder : MonoBehaviour
{
    SHGUI textComponent;
    int currentFrame;
    private List<TextFrame> recordedTexts = new List<TextFrame>();
    public int startCatureFrame = 15;
    public string FileName = "savedTunnel";
    TextPlayer attachedPlayer;
    bool startRecording = false;
    bool finished = false;

    void Start()
    {
        textComponent = SHGUI.current;
        attachedPlayer = GetComponent<TextPlayer>();
        attachedPlayer.enabled = false;
    }

    // Update is called once per frame
    void Update()
    {
    }

    void LateUpdate()
    {
        // LateUpdate runs after the Update calls, so each capture includes that frame's changes;
        // finished stops capture even though startRecording stays set.
        if (startRecording) if (!finished)
            {
                TextFrame tf = new TextFrame();
                tf.display = new string(textComponent.display);
                tf.color = new string(textComponent.color);
                recordedTexts.Add(tf);
            }
        currentFrame++;

        if (Input.GetKeyDown(KeyCode.F1))
        {
            // Points the player at FileName, which after a save includes the appended ticks.
            GetComponent<TextPlayer>().Filename = FileName;
            if (attachedPlayer.enabled)
            {
                attachedPlayer.enabled = false;
            }
            else
            {
                attachedPlayer.enabled = true;
            }
        }
    }

    public void SetFileName(string fileName) {

        FileName = fileName;
    }

    public void StartRecording()
    {
        Debug.Log("saveStarted");
        startRecording = true;
    }


    public void EndRecording()
    {
        SaveFrames();
        APPingamepopup popup = new APPingamepopup("Recording finished", SHAlign.Center, false) { moveToTop = true, waitBeforeDisplay = 0 };
        finished = true;

        popup.overrideFadeInSpeed = float.MaxValue;
        SHGUI.current.AddViewOnTop(popup);
        
    }

    void SaveFrames()
    {

        string serialized = JsonSerializer.Serialize(recordedTexts);

        BinaryFormatter bf = new BinaryFormatter();
        // Appending DateTime.Now.Ticks gives each save its own file name; FileName keeps the
        // suffix afterwards, so a second save stacks another one.
        FileName = FileName + DateTime.Now.Ticks;
        Debug.Log("saving: " + Application.dataPath + "/Resources/" + FileName + ".txt");
        Debug.Log("frameCount: " + recordedTexts.Count);
        FileStream file2 = File.Create(Application.dataPath + "/Resources/" + FileName + ".txt");
       
        bf.Serialize(file2, serialized );
        file2.Flush();
        file2.Close();
        Debug.Log("saveComplete");
    }
}
