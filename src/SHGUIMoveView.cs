/*
 * Moves itself one cell at a time on each axis independently, in the direction of that axis's
 * speed sign. It steps once every 1/|speed| seconds of unscaled time, then draws its children at
 * the new position.
 */
using UnityEngine;

public class SHGUIMoveView : SHGUIview
{
    public int xSpeed;
    public int ySpeed;

    float updateFrequencyX = 1f;
    float updateFrequencyY = 1f;

    float timeToNextUpdateX;
    float timeToNextUpdateY;

    public SHGUIMoveView(int xSpeed = 0, int ySpeed = 0)
    {
        Init();
        this.xSpeed = xSpeed;
        this.ySpeed = ySpeed;
        // A speed of 4 gives a step every 0.25 s. A speed of 0 gives float infinity, so after the
        // first check that axis never steps again.
        updateFrequencyX = 1f / Mathf.Abs(xSpeed);
        updateFrequencyY = 1f / Mathf.Abs(ySpeed);

    }

    public override void Redraw(int offx, int offy)
    {
        // Timers and movement are skipped entirely while hidden, so a hidden view neither moves
        // nor accumulates pending steps.
        if (hidden) return;
        timeToNextUpdateX -= Time.unscaledDeltaTime;
        timeToNextUpdateY -= Time.unscaledDeltaTime;

        if (timeToNextUpdateX <= 0)
        {
            if(xSpeed > 0)
            {
                x += 1;
            }

            if(xSpeed < 0)
            {
                x -= 1;
            }

            timeToNextUpdateX = updateFrequencyX;
        }

        if (timeToNextUpdateY <= 0)
        {
            if (ySpeed > 0)
            {
                y += 1;
            }

            if (ySpeed < 0)
            {
                y -= 1;
            }

            timeToNextUpdateY = updateFrequencyY;
        }

        // Drawing happens after the move so children render at the updated x and y.
        base.Redraw(offx, offy);
    }

    public override void Update()
    {
        base.Update();

    }
}
