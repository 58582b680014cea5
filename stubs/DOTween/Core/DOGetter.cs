// Stand-in for DOTween's DOGetter/DOSetter delegates (DOTween not available here).
namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}
