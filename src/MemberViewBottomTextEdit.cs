using UnityEngine;
using UnityEngine.UI;

public class MemberViewBottomTextEdit : MonoBehaviour {
    private Text label;
    // Use this for initialization
    void Start () {
    }

    // Update is called once per frame
    void Update () {
    }

    private void Eidt() {
        if (label.text.Contains("GooglePlay")) {
            label.text = label.text.Replace("GooglePlay", "iTunes");
        }
    }
}
