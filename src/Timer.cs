/*
 * Counts time down in a coroutine while GameplayManager is not paused, sends each value to the HUD
 * slider and calls TimeIsOver at zero. ResetTimer stops any running countdown and sets a new value
 * without starting it, so StartTimer has to follow.
 */
using EventSystem;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Timer : MonoBehaviour
{
    public float time = 0;
    public bool isStarted = false;

    Coroutine timerCoroutine;

    public virtual void StartTimer()
    {
        timerCoroutine = StartCoroutine(TimerCoroutine());
        isStarted = true;
    }
    public virtual void StopTimer()
    {
        StopCoroutine(timerCoroutine);
        isStarted = false;
    }
    public virtual void ResetTimer(float time)
    {
        if (isStarted)
            StopTimer();
        MonoSingleton<UIHUD>.Instance.ResetMaxValueSliderTimer(time);
        this.time = time;
        UpdateUI();
    }
    public virtual IEnumerator TimerCoroutine()
    {
        while (time > 0)
        {
            if (!MonoSingleton<GameplayManager>.Instance.IsPaused)
            {
                // The yielded float has no special meaning to Unity, so the coroutine resumes next
                // frame.
                yield return time -= Time.deltaTime;
                UpdateUI();
            }
            else
                yield return null;
        }
        time = 0;
        UpdateUI();
        MonoSingleton<GameplayManager>.Instance.TimeIsOver();
    }
    public virtual void UpdateUI()
    {
        MonoSingleton<UIHUD>.Instance.UpdateSliderTimer(time);
    }
}
