/// <summary>
/// How an overlay word animates in and out.
/// </summary>
public enum TextOverlayAnimationTypes
{
    NoEffect
}
