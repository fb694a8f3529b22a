/*
 * Plays back screens captured by TextRecorder: Reload loads the named Resources asset, Read
 * unpacks the JSON frame list from it, and each Update copies one frame into SHGUI and prints it,
 * looping back to the start.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;

public class TextPlayer : MonoBehaviour
{
    SHGUI textComponent;
    int currentFrame;
    private List<TextFrame> recordedTexts = new List<TextFrame>();
    public string Filename = "savedTunnel";

    void Start()
    {
        Reload();
        textComponent = SHGUI.current;
    }

    public void Reload()
    {
        currentFrame = 0;
        recordedTexts = Read(((TextAsset)Resources.Load(Filename)).bytes);
    }

    public static List<TextFrame> Read(byte[] bytes)
    {
        MemoryStream outboundStrm = new MemoryStream(bytes);
        BinaryReader reader = new BinaryReader(outboundStrm);
        reader.ReadBytes(17); // stream header record
        reader.ReadByte();    // string record type
        reader.ReadInt32();   // object id
        // ReadString reads the length-prefixed JSON text that TextRecorder.SaveFrames serialized.
        string deserialized = reader.ReadString();
        return JsonSerializer.Deserialize<List<TextFrame>>(deserialized);
    }

    // Update is called once per frame
    public void Update()
    {
        textComponent.display = recordedTexts[currentFrame].display.ToCharArray();
        textComponent.color = recordedTexts[currentFrame].color.ToCharArray();
        currentFrame++;
        // Wraps to frame 0 after the last one, so playback loops at one frame per Update.
        if (currentFrame >= recordedTexts.Count) currentFrame = 0;
        if (currentFrame < 0) currentFrame = recordedTexts.Count - 1;
        textComponent.Print();
    }
}
