using System;
using System.Collections.Generic;

/// <summary>
/// The behaviour-tree nodes BriraroAiController builds its trees from. Each Evaluate gives a
/// Status; selectors and sequencers resume at the child that was still running until Reset; tagged
/// leaves can be found, replaced, removed.
/// </summary>
public static class SHNodeCanvas
{
    public class Leaf
    {
        public string Tag;
        public Leaf Parent;
        private readonly bool result;

        public Leaf(bool result, string tag = null) { this.result = result; Tag = tag; }
        public virtual Status Evaluate() { return result ? Status.Success : Status.Failure; }
        public virtual void Reset() { }
        public virtual Leaf GetNodeWithTag(string tag) { return Tag == tag ? this : null; }
        public void Replace(Leaf node) { Parent.Swap(this, node); }
        public void Remove() { Parent.Swap(this, null); }
        protected virtual void Swap(Leaf old, Leaf node) { }
        protected Leaf Adopt(Leaf child) { if (child != null) child.Parent = this; return child; }
    }

    public class Node : Leaf
    {
        public Leaf Child { get; private set; }

        public Node(Leaf child) : base(false) { Child = Adopt(child); }
        public override Status Evaluate() { return Child == null ? Status.Failure : Child.Evaluate(); }
        public override void Reset() { if (Child != null) Child.Reset(); }
        public override Leaf GetNodeWithTag(string tag) { return base.GetNodeWithTag(tag) ?? (Child == null ? null : Child.GetNodeWithTag(tag)); }
        protected override void Swap(Leaf old, Leaf node) { if (Child == old) Child = Adopt(node); }
    }

    // Runs its child while the check gives the expected answer; otherwise fails and forgets the child's progress.
    public class Conditional : Node
    {
        private readonly Func<bool> check;
        private readonly bool expected;

        public Conditional(Func<bool> check, bool expected, Leaf child) : base(child) { this.check = check; this.expected = expected; }
        public override Status Evaluate()
        {
            if (check() == expected) return base.Evaluate();
            base.Reset();
            return Status.Failure;
        }
    }

    public class Condition : Leaf
    {
        private readonly Func<bool> check;
        private readonly bool expected;

        public Condition(Func<bool> check, bool expected) : base(false) { this.check = check; this.expected = expected; }
        public override Status Evaluate() { return check() == expected ? Status.Success : Status.Failure; }
    }

    public class ImplementedAction : Leaf
    {
        private readonly Func<Status> action;

        public ImplementedAction(Func<Status> action) : base(false) { this.action = action; }
        public override Status Evaluate() { return action(); }
    }

    public class InvokeMethod : Leaf
    {
        private readonly Action method;

        public InvokeMethod(Action method) : base(false) { this.method = method; }
        public override Status Evaluate() { method(); return Status.Success; }
    }

    // The slot a scripted (NodeCanvas asset) subtree takes; found by its tag and removed when the enemy is stunned.
    public class NodeCanvasBehaviourTree : Node
    {
        public NodeCanvasBehaviourTree(Leaf child) : base(child) { Tag = "NodeCanvasBehaviourTree"; }
    }

    public abstract class Container : Leaf
    {
        public readonly List<Leaf> Childs = new List<Leaf>();
        private int current;

        protected Container(Leaf[] childs) : base(false) { foreach (Leaf child in childs) Childs.Add(Adopt(child)); }

        // From the remembered child on: a child giving `next` passes to the following one, Running is remembered,
        // any other status ends the run.
        protected Status Run(Status next)
        {
            for (; current < Childs.Count; current++)
            {
                Status status = Childs[current].Evaluate();
                if (status == Status.Running) return status;
                if (status != next) { current = 0; return status; }
            }
            current = 0;
            return next;
        }

        public override void Reset()
        {
            current = 0;
            foreach (Leaf child in Childs) child.Reset();
        }

        public override Leaf GetNodeWithTag(string tag)
        {
            Leaf found = base.GetNodeWithTag(tag);
            for (int i = 0; found == null && i < Childs.Count; i++) found = Childs[i].GetNodeWithTag(tag);
            return found;
        }

        protected override void Swap(Leaf old, Leaf node)
        {
            int i = Childs.IndexOf(old);
            if (i < 0) return;
            if (node == null) Childs.RemoveAt(i); else Childs[i] = Adopt(node);
            current = 0;
        }
    }

    // Succeeds with the first child that does not fail.
    public class Selector : Container
    {
        public Selector(params Leaf[] childs) : base(childs) { }
        public override Status Evaluate() { return Run(Status.Failure); }
    }

    // Fails with the first child that does not succeed.
    public class Sequencer : Container
    {
        public Sequencer(params Leaf[] childs) : base(childs) { }
        public override Status Evaluate() { return Run(Status.Success); }
    }
}
