/*
 * Estimates how fast a slider moves from a rolling window of four timed position samples.
 * SetStartingSlidePos must run first, because it creates the four SpeedInfo objects that
 * AddSlidePos and ComputeSpeed dereference. AddSlidePos then records new positions at most once
 * per SpeedInfo.Delay. ComputeSpeed turns the oldest-to-newest change into a per-fixed-step speed.
 */
using UnityEngine;

public class SliderUtil
{
    //-------------------------------------------------- SpeedInfo
    public class SpeedInfo
    {    
        /// <summary>
        /// Minimum gap in seconds between recorded samples, shared by every SliderUtil.
        /// </summary>
        public static float Delay = 0.025f;

        public float Pos;
        public float Timer;
    }

    //-------------------------------------------------- 

    SpeedInfo[] m_Spif = new SpeedInfo[4];

    // ------------------------- 
    public SliderUtil()
    {
    }

    // ------------------------- 
    public void SetStartingSlidePos(float _T)
    {
        // Fills all slots with the same position and time, so ComputeSpeed returns 0 until a later
        // sample arrives.
        for (int i = 0; i < m_Spif.Length; ++i) {
            m_Spif[i] = new SpeedInfo();
            m_Spif[i].Pos = _T;
            m_Spif[i].Timer = Time.time;
        }
    }

    // ------------------------- 
    public void AddSlidePos(float _T)
    {
        // Calls within Delay of the newest sample are dropped, which keeps the window spread over
        // time.
        if (Time.time > m_Spif[m_Spif.Length - 1].Timer + SpeedInfo.Delay) {

            // Shifts every sample one slot towards the front, discarding the oldest, before the
            // newest goes last.
            for (int i = 0; i < m_Spif.Length - 1; ++i) {
                m_Spif[i].Pos = m_Spif[i + 1].Pos;
                m_Spif[i].Timer = m_Spif[i + 1].Timer;
            }

            m_Spif[m_Spif.Length - 1].Pos = _T;
            m_Spif[m_Spif.Length - 1].Timer = Time.time;
        }
    }

    // ------------------------- 
    public float ComputeSpeed()
    {
        // Time covered by the window; it is zero right after SetStartingSlidePos, and the guard
        // avoids dividing by it.
        float DeltaTimer = m_Spif[m_Spif.Length - 1].Timer - m_Spif[0].Timer;
        if (DeltaTimer == 0.0f) return 0.0f;

        float DeltaPos = m_Spif[m_Spif.Length - 1].Pos - m_Spif[0].Pos;
        // Position change per fixed step: moving from 0 to 0.3 over 0.1 s gives 3 per second,
        // times a fixedDeltaTime of 0.02, which is 0.06.
        return (DeltaPos / DeltaTimer) * Time.fixedDeltaTime;
    }

}
