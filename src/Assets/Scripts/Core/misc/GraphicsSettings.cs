/*
 * Holds two fixed quality profiles and one global lock over them. ChangeQuality,
 * ChangeShadowsEnabled and ChangeMaxLOD write Unity's QualitySettings only while canChangeSettings
 * is true. ForceStopQualityChanges sets that flag directly, so passing false blocks every later
 * call until true is passed.
 */
using UnityEngine;

public static class GraphicsSettings
{
    /// <summary>
    /// Mirrors the last profile applied through this class and is not updated by ChangeMaxLOD.
    /// </summary>
    public static QualitySetting currentQualitySetting;
    private static bool canChangeSettings = true;

    public static void ForceStopQualityChanges(bool newStatus)
    {
        canChangeSettings = newStatus;
    }

    public static void ChangeQuality(FPSResult newProfile)
    {
        if (!canChangeSettings)
        {
            return;
        }

        switch (newProfile)
        {
            // Values other than Normal and Low, such as Invalid, fall through and change nothing.
            case FPSResult.Normal:
            {
                
                QualitySettings.SetQualityLevel(6);
                QualitySettings.maximumLODLevel = 0;
                Application.targetFrameRate = 30;
                currentQualitySetting = QualitySetting.Normal;
                break;
            }

            case FPSResult.Low:
            {
                QualitySettings.SetQualityLevel(7);
                QualitySettings.maximumLODLevel = 1;
                Application.targetFrameRate = 20;
                currentQualitySetting = QualitySetting.Low;
                break;
            }
        }
    }

    public static void ChangeShadowsEnabled(bool enable)
    {
        if (!canChangeSettings)
        {
            return;
        }
        
        // SetQualityLevel applies the new level's own maximumLODLevel, so the current value is
        // saved here and restored afterwards; the frame-rate target is left as it is.
        int currentMaxLOD = QualitySettings.maximumLODLevel;
        
        if (enable)
        {
            QualitySettings.SetQualityLevel(6);
            currentQualitySetting = QualitySetting.Normal;
        }
        else
        {
            QualitySettings.SetQualityLevel(7);
            currentQualitySetting = QualitySetting.Low;
        }

        QualitySettings.maximumLODLevel = currentMaxLOD;
    }

    public static void ChangeMaxLOD(int newLOD)
    {
        if (!canChangeSettings)
        {
            return;
        }
        
        QualitySettings.maximumLODLevel = newLOD;
    }
}
