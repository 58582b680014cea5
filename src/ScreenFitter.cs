/*
 * Holds the 1080x1920 design size and the real screen's size and ratios, read once at type load,
 * for the camera and canvas fitters.
 */
using UnityEngine;

public class ScreenFitter
{
    public ScreenFitter() { }

    public static float DevelopWidth = 1080;
    public static float DevelopHeigh = 1920;

    public static float DevelopHeighRate = DevelopHeigh / DevelopWidth;

    public static int curScreenHeight = Screen.height;
    public static int curScreenWidth = Screen.width;

    public static float ScreenHeightRate = (float)Screen.height / (float)Screen.width;
    public static float ScreenWidthRate = (float)Screen.width / (float)Screen.height;

    /// <summary>
    /// For a taller screen such as 1080x2340, this is 1920/2340 ≈ 0.82 of the height shown.
    /// </summary>
    public static float cameraRectHeightRate = DevelopHeigh / (DevelopWidth / Screen.width * Screen.height);
    public static float cameraRectWidthRate = DevelopWidth / (DevelopHeigh / Screen.height * Screen.width);


}
