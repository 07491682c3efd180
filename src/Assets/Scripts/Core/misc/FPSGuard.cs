/*
 * Watches the frame rate while the game runs and lowers graphics quality once if the device proves
 * slow. Instance builds the guard on first access, and Initialize picks Normal or Low quality from
 * system memory before any frame is measured. Update then counts frames, and UpdateCurrentFPS
 * turns the count into one-second samples. Every 60 seconds CheckAverageFPS averages those
 * samples, and a Low verdict switches GraphicsSettings to Low and locks further changes. Sampling
 * ends after five averages.
 */
using UnityEngine;
using System.Collections.Generic;

public class FPSGuard : MonoBehaviour
{
    /// <summary>
    /// Five 60-second checks mean sampling stops after roughly five minutes of play.
    /// </summary>
    private const int MaxNumberOfIterationsOfFPSChecks = 5;
    
    private float lastUpdate = 0.0f;
    private float lastAverageUpdate = 0.0f;
    private float averageFrameAccumulator = 0.0f;
    private float frameAccumulator = 0.0f;
    
    /// <summary>
    /// Holds the one-second FPS samples gathered between averages and is cleared after each
    /// average.
    /// </summary>
    private List<float> frameBuffer = new List<float>();
    private int currentNumberOfChecksDone = 0;
    /// <summary>
    /// Cleared once the check limit is reached, after which Update does no work at all.
    /// </summary>
    private bool scanAverageFPS = true;
    
    private const string FPSReason = "FPS";

    public float CurrentFPS { get; private set; } = 0.0f;
    public float AverageFPS { get; private set; } = 0.0f;
    private static FPSGuard instance;

    public bool ShouldAllowVideoAds = true;
    
    private List<string> eventPayload = new List<string>(2);
    
    public static FPSGuard Instance
    {
        get
        {
            // Only InstantiateAndCreate assigns instance, so the first access creates the object,
            // and an FPSGuard added to a scene by hand is not picked up here.
            if (instance == null)
            {
                InstantiateAndCreate();
            }

            return instance;
        }
    }

    public static void InstantiateAndCreate()
    {
        GameObject singletonContainer = new GameObject("FPS GUARD");
        // DontDestroyOnLoad keeps the guard and its timers alive across scene loads.
        DontDestroyOnLoad(singletonContainer);

        instance = singletonContainer.AddComponent<FPSGuard>();
        instance.Initialize();
    }
    
    public void Initialize()
    {
        lastAverageUpdate = Time.time;
        lastUpdate = Time.time;

        // systemMemorySize is in megabytes. Below 800 the quality goes Low and
        // ForceStopQualityChanges(false) locks it, so the later FPS check can no longer change
        // anything.
        if (SystemInfo.systemMemorySize < 800)
        { 
          GraphicsSettings.ChangeQuality(FPSResult.Low);
          GraphicsSettings.ForceStopQualityChanges(false); 
          SetEventPayload("Memory", "Low");
          if (GooglePlayDownloader.RunningOnAndroid())
          {
            ShouldAllowVideoAds = false;
          }
        }
        else
        {          
          GraphicsSettings.ChangeQuality(FPSResult.Normal);
          SetEventPayload("No Change", "Normal");
        }
    }

    private void Update()
    {
        if (scanAverageFPS)
        {
            // Counts one frame; UpdateCurrentFPS turns the count into a sample once a second has
            // passed.
            frameAccumulator++;
            UpdateCurrentFPS();
            FPSResult performance = CheckAverageFPS();
            // Only Low acts here: Normal and Invalid (returned before a full minute has passed)
            // leave settings untouched.
            switch (performance)
            {
                case FPSResult.Low:
                {
                    GraphicsSettings.ChangeQuality(performance);
                    // Locking right after the downgrade makes this a one-way switch, so later
                    // checks cannot raise quality again.
                    GraphicsSettings.ForceStopQualityChanges(false);
                    SetEventPayload(FPSReason, "Low");
                    break;
                }
            }           
        }
    }
    
    private void UpdateCurrentFPS()
    {
        if (Time.time >= lastUpdate + 1f)
        {
            // The count covers all the time since lastUpdate, which can run slightly past one
            // second, e.g. 31 frames over 1.02 s still gives 31.
            CurrentFPS = frameAccumulator / 1f;
            frameAccumulator = 0.0f;
            frameBuffer.Add(CurrentFPS);
            lastUpdate = Time.time;
        }
    }
    
    private FPSResult CheckAverageFPS()
    {
        if (Time.time >= (lastAverageUpdate + 60f))
        {
            for (int i = 0; i < frameBuffer.Count; i++)
            {
                averageFrameAccumulator += frameBuffer[i];
            }

            // Divides by a fixed 60 rather than frameBuffer.Count: sixty samples of 25 sum to 1500
            // and give 25.
            AverageFPS = averageFrameAccumulator / 60f;
            frameBuffer.Clear();
            averageFrameAccumulator = 0.0f;
            lastAverageUpdate = Time.time;

            currentNumberOfChecksDone++;

            if (currentNumberOfChecksDone >= MaxNumberOfIterationsOfFPSChecks)
            {
                scanAverageFPS = false;
            }

            // An average of exactly 20 still counts as Low.
            if (AverageFPS <= 20f)
            {
                return FPSResult.Low;
            }

            return FPSResult.Normal;
        }

        return FPSResult.Invalid;
    }

    private void SetEventPayload(string detectedReason, string detectedQuality)
    {
        eventPayload.Clear();
        eventPayload.Add(detectedReason);
        eventPayload.Add(detectedQuality);
    } 
}
