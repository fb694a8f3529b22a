/*
 * Animates this object's local transform through a looping list of '|'-separated commands, one per
 * stepTime. Once accumulated time passes stepTime, ParseCommand snaps the transform to the last
 * target, makes it the new start and adds the command's steps to form the next target. Every
 * frame, position, Euler rotation and scale are interpolated between start and target by the
 * fraction of the step elapsed. startTimeOffset, indexOffset and reverse let copies run out of
 * phase or backwards.
 */
using UnityEngine;

public class piCyberSequencer : MonoBehaviour
{
    public string Sequence = "";

    public float rotationStep = 90;
    public float moveStep = 1;
    public float scaleStep = 0.5f;
    public float stepTime = 1;

    private string[] commands;

    private int index = 0;
    public float startTimeOffset = 0;
    public int indexOffset = 0;
    public bool reverse = false;

    public bool useUnscaledTime = false;

    enum cyberSequenceMoveType
    {
        Move,
        Rotate,
        Scale
    }

    // Use this for initialization
    void Start()
    {
        // An empty Sequence still yields one empty command, which just holds the current pose.
        commands = Sequence.Split('|');
        // currentTime starts at 1, so with the default stepTime of 1 the first command runs on the
        // first frame. An offset of 2.5 instead makes three steps run on consecutive frames before
        // blending resumes.
        currentTime += startTimeOffset;
        index += indexOffset;    

        // The starting pose is both start and target, so nothing moves until the first command.
        prevPosition = transform.localPosition;
        prevRotation = transform.localRotation.eulerAngles;
        prevScale = transform.localScale;

        targetPosition = prevPosition;
        targetRotation = prevRotation;
        targetScale = prevScale;
    }

    // Update is called once per frame
    void Update()
    {
        if (!useUnscaledTime)
        {
            currentTime += Time.deltaTime;
        }
        else
        {
            currentTime += Time.unscaledDeltaTime;
        }
         
        if (currentTime > stepTime)
        {
            // Wraps to 0 rather than taking a remainder, so an indexOffset past the end starts at
            // the first command.
            if(index > commands.Length - 1)
            {
                index = 0;
            }

            // Subtracting keeps the leftover time, so steps stay on schedule even with uneven
            // frames.
            currentTime -= stepTime;

            string command = commands[index];
            ParseCommand(command);


            index++;
            if (index > commands.Length - 1)
            {
                index = 0;
            }
        }

        // Vector3.Lerp clamps the fraction to 0..1, so a backlog of time holds the target pose.
        float cT = currentTime / stepTime;

        transform.localPosition = Vector3.Lerp(prevPosition, targetPosition, cT);
        // Euler angles are blended component by component, so a 90-degree step turns through those
        // angle values rather than by the shortest path.
        transform.localRotation = Quaternion.Euler(Vector3.Lerp(prevRotation, targetRotation, cT));
        transform.localScale = Vector3.Lerp(prevScale, targetScale, cT);
    }

    Vector3 prevPosition;
    Vector3 prevRotation;
    Vector3 prevScale;

    Vector3 targetPosition;
    Vector3 targetRotation;
    Vector3 targetScale;

    private float currentTime = 1;

    void ParseCommand(string command)
    {
        int charIndex = 0;

        Vector3 translation = Vector3.zero;
        Vector3 rotation = Vector3.zero;
        Vector3 scale = Vector3.zero;

       // Snapping to the previous target first makes each step start exactly where the last one
       // ended.
       transform.localPosition = targetPosition;
       transform.localRotation = Quaternion.Euler(targetRotation);
       transform.localScale = targetScale;

        prevPosition = targetPosition;
        prevRotation = targetRotation;
        prevScale = targetScale;

        // Each token is a sign, a type and an axis, with spaces between tokens. With default
        // steps, "+mx +mx -ry" gives translation (2,0,0) and rotation (0,-90,0).
        while (charIndex < command.Length)
        {
            if (command[charIndex] == ' ')
            {
                charIndex++;
                continue;
            }

            // Any character other than '+' counts as negative; reverse flips the sign.
            int stepSign = command[charIndex] == '+' ? 1 : -1;
            if(reverse)
            {
                stepSign = -stepSign;
            }

            charIndex++;

            // Move is the default, so an unknown type letter moves.
            cyberSequenceMoveType moveType = cyberSequenceMoveType.Move;
            if (command[charIndex] == 'r')
            {
                moveType = cyberSequenceMoveType.Rotate;
            }
            else if (command[charIndex] == 'm')
            {
                moveType = cyberSequenceMoveType.Move;
            }
            else if (command[charIndex] == 's')
            {
                moveType = cyberSequenceMoveType.Scale;
            }

            charIndex++;

            if (command[charIndex] == 'x')
            {
                if (moveType == cyberSequenceMoveType.Move)
                {
                    translation.x = translation.x + moveStep * stepSign;
                }
                else if (moveType == cyberSequenceMoveType.Rotate)
                {
                    rotation.x = rotation.x + rotationStep * stepSign;
                }
                else if (moveType == cyberSequenceMoveType.Scale)
                {
                    scale.x = scale.x + scaleStep * stepSign;
                }

            }
            else if (command[charIndex] == 'y')
            {
                if (moveType == cyberSequenceMoveType.Move)
                {
                    translation.y = translation.y + moveStep * stepSign;                   
                }
                else if (moveType == cyberSequenceMoveType.Rotate)
                {
                    rotation.y = rotation.y + rotationStep * stepSign;
                }
                else if (moveType == cyberSequenceMoveType.Scale)
                {
                    scale.y = scale.y + scaleStep * stepSign;
                }
            }
            else if (command[charIndex] == 'z')
            {
                if (moveType == cyberSequenceMoveType.Move)
                {
                    translation.z = translation.z + moveStep * stepSign;
                }
                else if (moveType == cyberSequenceMoveType.Rotate)
                {
                    rotation.z = rotation.z + rotationStep * stepSign;
                }
                else if (moveType == cyberSequenceMoveType.Scale)
                {
                    scale.z = scale.z + scaleStep * stepSign;
                }
        
            }
            else if (command[charIndex] == 'a')
            {
                // Axis 'a' applies the step to x, y and z together.
                if (moveType == cyberSequenceMoveType.Move)
                {
                    translation.x = translation.x + moveStep * stepSign;
                    translation.y = translation.y + moveStep * stepSign;
                    translation.z = translation.z + moveStep * stepSign;
                }
                else if (moveType == cyberSequenceMoveType.Rotate)
                {
                    rotation.x = rotation.x + rotationStep * stepSign;
                    rotation.y = rotation.y + rotationStep * stepSign;
                    rotation.z = rotation.z + rotationStep * stepSign;
                }
                else if (moveType == cyberSequenceMoveType.Scale)
                {
                    scale.x = scale.x + scaleStep * stepSign;
                    scale.y = scale.y + scaleStep * stepSign;
                    scale.z = scale.z + scaleStep * stepSign;
                }
            }
            charIndex++;
        }

        // Steps add to the previous target, so they accumulate over the sequence; scale steps add
        // scaleStep rather than multiply.
        targetPosition = prevPosition + translation;
        targetRotation = prevRotation + rotation;
        targetScale = prevScale + scale;
    }
}
