// Stand-in for UnityEngine.TouchScreenKeyboardType (engine not available here).
namespace UnityEngine
{
    public enum TouchScreenKeyboardType
    {
        Default = 0,
        NumberPad = 4
    }
}
