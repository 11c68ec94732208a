/*
 * Classifies a device as small: in the editor by a pixel width under 1000, and on every other
 * platform by a screen diagonal under 6 inches.
 */
using System;
using UnityEngine;

public class HardwareUtil
{
    public static bool isSmallMobileDevice()
    {
        if (Application.isEditor)
        {
            return Screen.width < 1000;
        }

        return isSmallScreenAndroid();
    }

    private static float ComputeScreenSize(float xdpi, float ydpi)
    {
        // Example: 1080x1920 px at 400 dpi gives 2.7 and 4.8 inches, a diagonal of about 5.5, so
        // the device counts as small.
        float inchesx = (float)Screen.width / xdpi;
        float inchesy = (float)Screen.height / ydpi;
        return Mathf.Sqrt(inchesx * inchesx + inchesy * inchesy);
    }

    private static bool isSmallScreenAndroid()
    {
        try
        {
            float xdpi;
            float ydpi;
            xdpi = ydpi = Screen.dpi;
            // A dpi of 0 means unknown, so the Android display metrics are used instead. Any
            // exception is logged and the device is reported as not small.
            if (xdpi == 0)
            {
                xdpi = DisplayMetricsAndroid.XDPI;
                ydpi = DisplayMetricsAndroid.YDPI;
            }

            float size = ComputeScreenSize(xdpi, ydpi);
            return size < 6;
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
        return false;
    }
}
