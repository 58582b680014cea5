using UnityEngine;

public class CanvasFitter : MonoBehaviour
{
    public CanvasFitter() { }

    // Use this for initialization
    void Awake()
    {

    }

    // Use this for initialization
    void Start()
    {
        FitCanvas();
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void FitCanvas()
    {
        Canvas canvas = transform.GetComponent<Canvas>();
        canvas.scaleFactor = ScreenFitter.curScreenWidth / ScreenFitter.DevelopWidth;

    }
}
