// How a SimpleAI enemy crosses an off-mesh link.
public enum SimpleAIOffMeshLinkType
{
    Walk,
    Jump,
    Drop
}
