using UnityEngine;
using System;

public class NcTickTimerTool
{
    protected int m_nTickStartedCount;
    protected int m_nTickElipsedCount;

    public NcTickTimerTool()
    {
        StartTickCount();
    }

    public static NcTickTimerTool GetTickTimer()
    {
        return new NcTickTimerTool();
    }

    //! @description 시작 시간 체크
    public void StartTickCount()
    {
        m_nTickStartedCount = System.Environment.TickCount;
        m_nTickElipsedCount = m_nTickStartedCount;
    }

    //! @description 시작 이후 온 시간 체크
    public int GetStartedTickCount()
    {
        // Int subtraction still works across TickCount wraparound for intervals under about 24.8
        // days. Start 1000 and now 1250 gives 250 ms.
        return System.Environment.TickCount - m_nTickStartedCount;
    }

    //! @description 직전 Count한 이후로 얼마나 지났는가를 체크 
    public int GetElipsedTickCount()
    {
        int nTickElipsedCount = System.Environment.TickCount - m_nTickElipsedCount;

        // Moves the lap mark, so each call measures from the previous call or from StartTickCount.
        m_nTickElipsedCount = System.Environment.TickCount;

        return nTickElipsedCount;
    }

    //! @description 직전 Count한 이후로 얼마나 지났는가를 Logger에 출력
    public void LogElipsedTickCount()
    {
        Debug.Log(GetElipsedTickCount());
    }
}
