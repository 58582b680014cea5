using UnityEngine;

public class CameraFitter : MonoBehaviour
{
    public CameraFitter() { }

    // Use this for initialization
    void Awake()
    {
        FitCamera();
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    private void FitCamera()
    {
        Camera cam = transform.GetComponent<Camera>();

        //defaulth 1080 * 1920  9 : 16 = 0.5625

        if (ScreenFitter.DevelopHeighRate <= ScreenFitter.ScreenHeightRate)
        {
            //宽维持  自动缩放裁剪高度

            //像素级的裁剪不行，改用百分比
            cam.rect = new Rect(0, (1 - ScreenFitter.cameraRectHeightRate) / 2f,
                1, ScreenFitter.cameraRectHeightRate);
        }
        else
        {
            //高维持
            cam.rect = new Rect((1 - ScreenFitter.cameraRectWidthRate) / 2f, 0, ScreenFitter.cameraRectWidthRate, 1);
        }


    }
}
