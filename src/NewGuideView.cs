/*
 * Looks up two focus targets and a mask by child name in Awake and exposes the focus targets
 * read-only. Awake overwrites the public circularMask field with the found "Mask" child.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewGuideView : MonoBehaviour {
    private RectTransform _focusRect0 = null;
    private RectTransform _focusRect1 = null;
    public RectTransform circularMask;

    public RectTransform FocusRect0 {
        get {return _focusRect0;}
    }
    public RectTransform FocusRect1 {
        get {return _focusRect1;}
    }

    void Awake () {
        _focusRect0 = transform.Find("controlTarget01").GetComponent<RectTransform>();
        _focusRect1 = transform.Find("controlTarget02").GetComponent<RectTransform>();
        circularMask = transform.Find("Mask").GetComponent<RectTransform>();
    }
}
