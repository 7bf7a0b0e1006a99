/*
 * Keeps the race state that the start, checkpoint and finish triggers drive, and each frame writes
 * the whole seconds since the start to the timer as minutes and seconds and passes on the time
 * scale.
 */
using UnityEngine;

public class CarGame : MonoBehaviour
{
    [SerializeField] private Timer timer;
    [SerializeField] private int checkpoints;
    private bool isStarted;
    private float startTime;
    private int checkpointsPassed;

    public bool IsStarted()
    {
        return isStarted;
    }

    public void TriggerStart()
    {
        isStarted = true;
        startTime = Time.time;
        checkpointsPassed = 0;
        timer.HideRestart();
    }

    public void TriggerCheckpoint()
    {
        checkpointsPassed++;
    }

    public void TriggerFinish()
    {
        if (!isStarted || checkpointsPassed < checkpoints)
        {
            return;
        }

        isStarted = false;
        timer.ShowRestart();
    }

    private void Update()
    {
        if (isStarted)
        {
            var seconds = (int)(Time.time - startTime);
            // Example: 67.5 s elapsed truncates to 67, written as 01 and 07, so "0107".
            timer.SetText($"{seconds / 60:00}{seconds % 60:00}");
        }

        timer.SetSlow(Time.timeScale);
    }
}
