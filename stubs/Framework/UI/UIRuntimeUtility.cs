// Stand-in for the maker's Framework.UI.UIRuntimeUtility (framework not available here): UI objects made in code.
using UnityEngine;
using UnityEngine.UI;

namespace Framework.UI
{
    public static class UIRuntimeUtility
    {
        // Position, size, anchors and pivot as on a RectTransform; (0,0,0,0, 0,0,1,1) fills the parent.
        public static RectTransform CreateUI_base(string name, Transform parent, float posX, float posY,
            float width, float height, float anchorMinX, float anchorMinY, float anchorMaxX, float anchorMaxY,
            float pivotX = 0.5f, float pivotY = 0.5f)
        {
            var rt = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
            rt.SetParent(parent, false);
            rt.anchorMin = new Vector2(anchorMinX, anchorMinY);
            rt.anchorMax = new Vector2(anchorMaxX, anchorMaxY);
            rt.pivot = new Vector2(pivotX, pivotY);
            rt.sizeDelta = new Vector2(width, height);
            rt.anchoredPosition = new Vector2(posX, posY);
            return rt;
        }

        public static Text CreateUI_Text(string name, Transform parent, float posX, float posY,
            float width, float height, float anchorMinX, float anchorMinY, float anchorMaxX, float anchorMaxY,
            float pivotX, float pivotY)
        {
            RectTransform rt = CreateUI_base(name, parent, posX, posY, width, height, anchorMinX, anchorMinY,
                anchorMaxX, anchorMaxY, pivotX, pivotY);
            return rt.gameObject.AddComponent<Text>();
        }
    }
}
