// The engine's physics hooks, written by the physics stand-in: one physics step per fixed step, and the collider that
// GameObject.CreatePrimitive gives each primitive (a flat box for the plane and the quad).
namespace UnityEngine
{
    public static partial class Engine
    {
        static partial void SimulatePhysics() { Physics.Simulate(); }

        static partial void AddPrimitiveCollider(GameObject go, PrimitiveType type)
        {
            switch (type)
            {
                case PrimitiveType.Cube: go.AddComponent<BoxCollider>(); break;
                case PrimitiveType.Sphere: go.AddComponent<SphereCollider>(); break;
                case PrimitiveType.Plane: go.AddComponent<BoxCollider>().size = new Vector3(10f, 0f, 10f); break;
                case PrimitiveType.Quad: go.AddComponent<BoxCollider>().size = new Vector3(1f, 1f, 0f); break;
                default: go.AddComponent<CapsuleCollider>(); break;
            }
        }
    }
}
