/*
 * Checks that piCyberSequencer runs its | separated moves one after another.
 */
using UnityEngine;
using Xunit;

public class CyberspaceTests : World
{
    [Fact]
    public void SequencerCommandsMoveTheTransformOneStepAtATime()
    {
        var go = new GameObject("block");
        var seq = go.AddComponent<piCyberSequencer>();
        seq.Sequence = "+mx|+my";
        seq.startTimeOffset = -1;
        // With 0.25 s frames, six frames reach halfway along x, eight finish it, and twelve finish
        // the y move.
        Frames(6, 0.25f);
        Assert.Equal(0.5f, go.transform.localPosition.x, 3);
        Frames(2, 0.25f);
        Assert.Equal(new Vector3(1, 0, 0), go.transform.localPosition);
        Frames(4, 0.25f);
        Assert.Equal(new Vector3(1, 1, 0), go.transform.localPosition);
    }
}
