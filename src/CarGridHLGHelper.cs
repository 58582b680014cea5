/*
 * Gives every direct child of this object the same RectTransform sizeDelta, so that all of them
 * resize together.
 */
using UnityEngine;
public class CarGridHLGHelper : MonoBehaviour {
    public void SetChildrenSize(Vector2 size) {
        for (int i = 0; i < this.transform.childCount; i++) {
            Transform child = this.transform.GetChild(i);
            if (child) {
                child.GetComponent<RectTransform>().sizeDelta = size;
            }
        }
    }
}
