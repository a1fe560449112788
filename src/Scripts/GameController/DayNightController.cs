using UnityEngine;

// game time: each day runs through dawn, day, dusk and night, then the next day begins
public class DayNightController : MonoBehaviour
{
    public float cycleLength = 480f;
    // where each phase begins, as a part of the day cycle
    public float dayStart = 0.1f;
    public float duskStart = 0.5f;
    public float nightStart = 0.6f;

    public DayPhase currentPhase = DayPhase.Dawn;
    public float currentCycleTime;
    public int currentDay = 1;

    public void Initialize(int day, float cycleTime)
    {
        currentDay = day;
        currentCycleTime = cycleTime;
        currentPhase = GetPhaseAt(currentCycleTime / cycleLength);
    }

    public DayPhase GetCurrentDayPhase()
    {
        return currentPhase;
    }

    public int GetDay()
    {
        return currentDay;
    }

    public float GetNormalizedTime()
    {
        return currentCycleTime / cycleLength;
    }

    // moves the clock on; returns true when a new phase has begun
    public bool Tick(float deltaTime)
    {
        currentCycleTime += deltaTime;
        if (currentCycleTime >= cycleLength)
        {
            currentCycleTime -= cycleLength;
            ++currentDay;
        }
        DayPhase phase = GetPhaseAt(currentCycleTime / cycleLength);
        if (phase == currentPhase)
        {
            return false;
        }
        currentPhase = phase;
        return true;
    }

    DayPhase GetPhaseAt(float normalizedTime)
    {
        if (normalizedTime < dayStart)
        {
            return DayPhase.Dawn;
        }
        if (normalizedTime < duskStart)
        {
            return DayPhase.Day;
        }
        if (normalizedTime < nightStart)
        {
            return DayPhase.Dusk;
        }
        return DayPhase.Night;
    }
}
