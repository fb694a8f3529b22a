// Stand-in for UnityEngine.MeshFilter: holds the mesh a renderer shows; reading mesh gives this filter its own copy.
namespace UnityEngine
{
    public sealed class MeshFilter : Component
    {
        Mesh shared;

        public Mesh sharedMesh { get { return shared; } set { shared = value; } }
        public Mesh mesh
        {
            get
            {
                if (shared != null && shared.holder != this)
                {
                    string n = shared.name;
                    shared = (Mesh)shared.CloneObject();
                    shared.name = n + " Instance";
                    shared.holder = this;
                }
                return shared;
            }
            set { shared = value; if (value != null) value.holder = this; }
        }
    }
}
