// Stand-in for RootMotion.FinalIK (the game's patched copy): IK components and their solvers' weights, targets and
// positions. A solver steps only while DoUpdate is set (the game steps each one by hand); the full-body solver pulls its
// effector bones toward their targets by weight, the others move no bones. A copy made by Instantiate starts with a
// fresh solver.
using UnityEngine;

namespace RootMotion.FinalIK
{
    public abstract class IK : MonoBehaviour
    {
        public abstract IKSolver GetIKSolver();
    }

    public class IKSolver
    {
        public float IKPositionWeight = 1f;
        public Vector3 IKPosition;
        public bool DoUpdate;
        public delegate void UpdateDelegate();
        public UpdateDelegate OnPostUpdate;

        public float GetIKPositionWeight() { return IKPositionWeight; }
        public void SetIKPositionWeight(float weight) { IKPositionWeight = Mathf.Clamp01(weight); }
        public void SetIKPosition(Vector3 position) { IKPosition = position; }

        public void Update()
        {
            if (!DoUpdate) return;
            Solve();
            if (OnPostUpdate != null) OnPostUpdate();
        }

        protected virtual void Solve() { }
    }

    public class IKSolverAim : IKSolver { }
    public class IKSolverCCD : IKSolver { }

    public class IKEffector
    {
        public Transform bone;
        public Transform target;
        public Vector3 position;
        public float positionWeight;
        public float rotationWeight;
    }

    public class IKSolverFullBodyBiped : IKSolver
    {
        public IKEffector leftHandEffector = new IKEffector();
        public IKEffector rightHandEffector = new IKEffector();

        protected override void Solve()
        {
            foreach (IKEffector e in new[] { leftHandEffector, rightHandEffector })
            {
                if (e.target != null) e.position = e.target.position;
                if (e.bone != null) e.bone.position = Vector3.Lerp(e.bone.position, e.position, e.positionWeight * IKPositionWeight);
            }
        }
    }

    public class AimIK : IK
    {
        readonly IKSolverAim solver = new IKSolverAim();
        public override IKSolver GetIKSolver() { return solver; }
    }

    public class CCDIK : IK
    {
        readonly IKSolverCCD solver = new IKSolverCCD();
        public override IKSolver GetIKSolver() { return solver; }
    }

    public class FullBodyBipedIK : IK
    {
        public readonly IKSolverFullBodyBiped solver = new IKSolverFullBodyBiped();
        public override IKSolver GetIKSolver() { return solver; }
    }

    public class GrounderFBBIK : MonoBehaviour { }
}
