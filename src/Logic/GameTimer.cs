/*
 * Measures play time across pauses: a Stopwatch times the running segment while
 * totalElapsedMsBeforePause holds the sum of finished segments. The timer starts paused, and Start
 * and Pause switch between the two states. FinalStop pauses for good, since Start then does
 * nothing. Saving and loading store the elapsed total and the final-stop flag.
 */
using System;
using System.Diagnostics;
using Logic;

namespace Logic
{
[Serializable]
public class GameTimer : ISaveable_Game
{
    private Stopwatch stopwatch;
    private long totalElapsedMsBeforePause;
    private bool isPaused;
    public bool IsFinalStoped { get; private set; }
    public long ElapsedMilliseconds =>
        totalElapsedMsBeforePause + (isPaused ? 0 : stopwatch.ElapsedMilliseconds);
    public GameTimer()
    {
        stopwatch = new Stopwatch();
        totalElapsedMsBeforePause = 0;
        isPaused = true;
    }
    public void Start()
    {
        if (isPaused && !IsFinalStoped)
        {
            stopwatch.Start();
            isPaused = false;
        }
    }
    public void Pause()
    {
        if (!isPaused)
        {
            stopwatch.Stop();

            // Banks the finished segment and resets the stopwatch, so the next Start times a fresh
            // segment without counting the old one twice.
            totalElapsedMsBeforePause += stopwatch.ElapsedMilliseconds;
            stopwatch.Reset();
            isPaused = true;
        }
    }

    public void FinalStop()
    {
        Pause();
        IsFinalStoped = true;
    }
    public TimeSpan GetElapsedTime()
    {
        return TimeSpan.FromMilliseconds(ElapsedMilliseconds);
    }

    public string GetFormattedTime()
    {
        var elapsedTime = GetElapsedTime();
        double totalMin = elapsedTime.TotalMinutes;
        // Shows total minutes, so 75 minutes appear as 75 rather than 15; e.g. 125340 ms gives
        // "02:05  340".
        return string.Format("{0:D2}:{1:D2}  {2:D3}", (int)totalMin, elapsedTime.Seconds, elapsedTime.Milliseconds);



    }
    public void CollectSaveData(SaveData.Game saveData)
    {
        var timerWasRunning = false;
        if (isPaused == false)
        {
            timerWasRunning = true;
        }
        else
        {
            Pause();
        }
        // Saves the elapsed total including any running segment; the running state is left as it
        // was.
        saveData.scoreInMs = ElapsedMilliseconds;
        saveData.isTimerFinalStoped = IsFinalStoped;
        //---
        if (timerWasRunning)
            Start();
    }

    public void SpredSaveData(SaveData.Game saveData)
    {
        // Loading requires a paused timer; the loaded total becomes the banked time, and the next
        // Start adds to it.
        if (isPaused == false)
            throw new Exception("timer muss aus sein");
        totalElapsedMsBeforePause = saveData.scoreInMs;
        this.IsFinalStoped = saveData.isTimerFinalStoped;
    }
}
}
