/*
 * Plays the credits: with player actions blocked and the ASCII filter on, a scroll console types
 * credit lines and a backer list. Meanwhile, in each of 300 timed phases, a randomly chosen model
 * replaces the previous one, recoloured with cyberMaterial and spun about the up axis. Phases are
 * queued in order: the filter, the console, the model phases, then a short blink of the filter.
 * The model phases share addedObject so each can destroy the one before it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class piCyberCreditsFlowControl : LevelTimeline {
    public List<GameObject> models;
    public Material cyberMaterial;
    private GameObject addedObject;
    APPscrollconsole console;

    void Start () {
        Init();

        WaitForLevelLoad();

        FadeInWithoutHotswitch();

        BlockPlayerActions(true);

        NewPhase().OnStart(() =>
        {
            cyberflow.AsciiFilter();
        });

        AddScrollConsole();

        // 100 iterations of three calls queue 300 model phases, each ending after EndAfter(200).
        for (int i = 0; i < 100; ++i)
        {
            AddRandomObjectRotationPhase();
            AddRandomObjectRotationPhase();
            AddRandomObjectRotationPhase();
        }
        

        WaitRealtime(1);
        AddBlinkPhase();
        WaitRealtime(1);

        WaitRealtime(10f);

       
               
    }

    void AddRandomObjectRotationPhase()
    {
        NewPhase().OnStart(() => {
            RemoveLastObject();

            addedObject = new GameObject("credits model");
            addedObject.transform.position = new Vector3(0, 0, 0);
            // The int overload excludes the upper bound, so the index is always valid, but models
            // must hold at least one entry.
            var go = Instantiate(models[UnityEngine.Random.RandomRange(0, models.Count)]);
            go.transform.parent = addedObject.transform;
            var transformer = addedObject.AddComponent<CreditsTransformer>();

            transformer.axis = Vector3.up;
            transformer.angle = UnityEngine.Random.RandomRange(-2f, 2f);

            Vector3 v = Vector3.zero;
            Renderer[] rs = addedObject.GetComponentsInChildren<Renderer>();


            // These are starting values for the combined bounds of all renderers; any renderer
            // inside ±1999 replaces them.
            Vector3 min = new Vector3(1999, 1999, 1999);
            Vector3 max = new Vector3(-1999, -1999, -1999);

            for (int i = 0; i < rs.Length; ++i)
            {
                rs[i].material = cyberMaterial;
                v = v + rs[i].bounds.center;
                Debug.Log(rs[i].bounds.center);

                if (rs[i].bounds.min.x < min.x)
                {
                    min.x = rs[i].bounds.min.x;
                }
                if (rs[i].bounds.min.y < min.y)
                {
                    min.y = rs[i].bounds.min.y;
                }
                if (rs[i].bounds.min.z < min.z)
                {
                    min.z = rs[i].bounds.min.z;
                }

                if (rs[i].bounds.max.x > max.x)
                {
                    max.x = rs[i].bounds.max.x;
                }
                if (rs[i].bounds.max.y > max.y)
                {
                    max.y = rs[i].bounds.max.y;
                }
                if (rs[i].bounds.max.z > max.z)
                {
                    max.z = rs[i].bounds.max.z;
                }

            }


            v = v / rs.Length;
            // Fits the model to a fixed size: a bounds diagonal of 15 units gives 7.5 / 15 = 0.5.
            float scale = 7.5f / (min - max).magnitude;
            go.transform.localScale = Vector3.one * scale;
            Debug.Log(scale);
            // Offsets the model by the negated mean of the renderer centers, which were measured
            // before scaling.
            go.transform.localPosition = -v;

            Debug.Log(go.transform.localPosition);

        }).EndAfter(200);
        
    }

    /// <summary>
    /// Builds the console in one phase, queuing waits, credited lines, a mid-list action that swaps
    /// in quit instructions, the backer list and closing lines. The console is created inside the
    /// phase, so it exists only once that phase starts.
    /// </summary>
    void AddScrollConsole()
    {
        NewPhase().OnStart(() => {
            console = new APPscrollconsole();

            console.HideChatFrames();

            console.skippable = true;
            console.leaveChatLocalizedString = "SKIP_ASCII_INPUT";
            cyberflow.asciiFilter.AddSubView(console);

            console.AddWait(2);

            AddCreditedLine("SUPERHOT", "");
            console.AddEmptyLine(0);
            AddCreditedLine("game director", "Alan Reed");
            AddCreditedLine("art director", "Mark Stone");
            AddCreditedLine("programming", "Chris Field");
            AddCreditedLine("programming", "Jacob Marsh");
            AddCreditedLine("story", "Carl Brook");
            AddCreditedLine("business", "Tom Hale");
            console.AddAction(() =>
            {
                console.ShowOnlyQuitInstructions();
            });

            AddCreditedLine("PR","Mike Bell");
            AddCreditedLine("level design", "Paul Grant");
            AddCreditedLine("3d art", "Ted Lowe");
            AddCreditedLine("3d art", "Peter Vale");

            AddCreditedLine("sound", "Arthur Quinn");

            AddCreditedLine("additional animations", "Sample Animation Studio");
            AddCreditedLine("additinal credits", "Luke Ward|David Ames|Ken Hart|Matt Nash|Ralph Rowe|||||");          
            console.AddPrompterToQueue("^Cw Huge thanks to all you guys, our beta backers :)!");
            console.AddEmptyLine();
            console.AddEmptyLine();
            console.AddEmptyLine();

            console.AddWait(3);
            // Reads the backerlist text resource; each of its lines becomes one or more console
            // entries.
            AddBackers(Resources.Load("backerlist").ToString());

            console.AddEmptyLine(0.5f);
            console.AddEmptyLine(0.5f);
            console.AddEmptyLine(0.5f);
            console.AddEmptyLine(0.5f);
            console.AddEmptyLine(0.5f);

            console.AddPrompterToQueue(" THANKS FOR YOUR SUPPORT. YOU ARE AWESOME.");
            console.AddPrompterToQueue(" THIS GAME WOULDN'T BE POSSIBLE WITHOUT YOU.");
            console.AddPrompterToQueue(" SUPERHOT TEAM SALUTES YOU.");
        });
    }

    /// <summary>
    /// Lines under 54 characters go out as they are; longer ones are wrapped at spaces. A word
    /// starts a new entry when the running length plus the word exceeds 54, so a line of ten
    /// 10-character words goes out as four words, five words and one word.
    /// </summary>
    void AddBackers(string backers)
    {
        string[] line = backers.Split('\n');
        int length = 54;

        for(int i = 0; i < line.Length; ++i)
        {
            if(line[i].Length < length)
            {
                console.AddPrompterToQueueFaster("^Cw " + line[i]);
            }
            else
            {
                string[] words = line[i].Split(' ');
                string finalS = " ";
                for (int j = 0; j < words.Length; ++j)
                {
                    if(finalS.Length + words[j].Length > length)
                    {
                        console.AddPrompterToQueueFaster("^Cw " + finalS);
                        finalS = words[j];
                    }
                    else
                    {
                        finalS = finalS + " " + words[j];
                    }
                }
                console.AddPrompterToQueueFaster("^Cw" + finalS);
            }
        }
    }

    /// <summary>
    /// Queues the heading, then each name split on '|', with empty parts giving blank entries.
    /// </summary>
    void AddCreditedLine(string thing, string person)
    {
        console.AddPrompterToQueue(("^Cw " + thing)).backColor = 'x';

        string[] persons = person.Split('|');

        int i = 0;
        for (; i < persons.Length; ++i)
        {
            // A single name types with 0.1f, a list with 0.5f.
            console.AddPrompterToQueue(("^Cw " + persons[i]), persons.Length <= 1 ? 0.1f : 0.5f).backColor = 'x';
        }

        // Here i equals the number of parts, so an even count adds an extra blank line; an empty
        // person string still counts as one part.
        if(i % 2 == 0)
        {
            console.AddEmptyLine();
        }

        console.AddEmptyLine(2);
    }

    /// <summary>
    /// Keeps one credits model alive at a time.
    /// </summary>
    void RemoveLastObject()
    {
        if(addedObject != null)
        {
            Destroy(addedObject);
            addedObject = null;
        }
    }

    void AddBlinkPhase()
    {
        // Turns the filter off for EndAfter(0.2f), then back on.
        NewPhase().OnStart(() =>
        {
            cyberflow.TurnOffAsciiFilter();
        }).EndAfter(0.2f);

        NewPhase().OnStart(() => {
            cyberflow.AsciiFilter();
        });
    }
}
