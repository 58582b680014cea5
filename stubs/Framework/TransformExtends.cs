// Stand-in for the maker's Framework.Extends.TransformExtends (framework not available here).
using UnityEngine;

namespace Framework.Extends
{
    public static class TransformExtends
    {
        // Destroys every child (gone at the end of the frame).
        public static void DisposeChildren(this Transform t)
        {
            for (int i = t.childCount - 1; i >= 0; i--)
            {
                Object.Destroy(t.GetChild(i).gameObject);
            }
        }
    }
}
