/// <summary>
/// How a SimpleAI enemy crosses an off-mesh link.
/// </summary>
public enum SimpleAIOffMeshLinkType
{
    Walk,
    Jump,
    Drop
}
