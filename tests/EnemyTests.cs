using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class EnemyTests : World
{
    // J21: the tree shape BriraroAiController builds (stun branch first, an "Archetype" leaf that SetAIArchetype
    // replaces by tag), here with the melee chase-then-attack sequence. A running child is resumed until the tree is
    // reset, as Stun does.
    [Fact]
    public void TreeChasesUntilInRangeThenAttacksAndStunTakesOverAfterReset()
    {
        float distance = 3f;
        bool stunned = false;
        var log = new List<string>();
        var root = new SHNodeCanvas.Node(new SHNodeCanvas.Selector(
            new SHNodeCanvas.Conditional(() => stunned, true, new SHNodeCanvas.ImplementedAction(() => { log.Add("stun"); return Status.Running; })),
            new SHNodeCanvas.Leaf(false, "Archetype")));
        root.GetNodeWithTag("Archetype").Replace(new SHNodeCanvas.Sequencer(
            new SHNodeCanvas.ImplementedAction(() => { log.Add("chase"); distance -= 1f; return distance > 1f ? Status.Running : Status.Success; }),
            new SHNodeCanvas.ImplementedAction(() => { log.Add("attack"); return Status.Running; })));
        for (int i = 0; i < 3; i++) root.Evaluate();
        stunned = true;
        root.Evaluate();
        root.Reset();
        root.Evaluate();
        Assert.Equal(new[] { "chase", "chase", "attack", "attack", "attack", "stun" }, log);
        Assert.Null(root.GetNodeWithTag("Archetype"));
    }

    // The enemy's look target follows a target behind the body only as far as in front of it, and reports it unseen.
    [Fact]
    public void LookTargetStaysInFrontOfTheBody()
    {
        var body = new GameObject("body").transform;
        var head = new GameObject("head").transform;
        head.position = new Vector3(0, 1.7f, 0);
        var player = new GameObject("player").transform;
        player.position = new Vector3(0, 1.7f, -3);
        var look = new GameObject("look").AddComponent<PejAiLookAtTarget>();
        look.Head = head; look.Body = body; look.Target = player; look.ImmidiateMode = true;
        Frames(1);
        Assert.False(look.IsTargetInSight());
        Assert.Equal(new Vector3(0, 1.7f, 3), look.transform.position);
    }
}
