// How an overlay word animates in and out.
public enum TextOverlayAnimationTypes
{
    NoEffect
}
