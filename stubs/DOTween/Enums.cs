// Stand-in for DOTween's enums Ease, LoopType and RotateMode (DOTween not available here).
namespace DG.Tweening
{
    // OutQuad is DOTween's default ease.
    public enum Ease
    {
        Linear,
        OutQuad
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    // Fast: the shortest way, never beyond 360 degrees.
    public enum RotateMode
    {
        Fast
    }

    public delegate void TweenCallback();
}
