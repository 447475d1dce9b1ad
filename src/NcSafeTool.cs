using UnityEngine;

//! @class NcSafeTool
//! @brief 비정상종료 체크 유틸리티
//! @brief Load Level / Instantiate 중 종료여부에 따라 예외처리
//! @remark 사용자는 SafeInstantiate와 LoadLevel을 Instantiate, Application.LoadLevel 대신에 사용한다.
public class NcSafeTool : MonoBehaviour
{
    public static bool m_bQuit = false;
	public static bool m_bLoadLevel = false;
    static NcSafeTool ms_pInstance = null;

    /// <summary>
    /// Makes sure a NcSafeTool component exists so its OnApplicationQuit runs and sets the quit
    /// flag. Reuses the component on a found object if there is one.
    /// </summary>
    static void Instance()
    {
        if( ms_pInstance == null )
        {
            GameObject pObject = GameObject.Find(NcCoUtil.GetStringCode());
            if( pObject == null )
            {
                pObject = new GameObject(NcCoUtil.GetStringCode());
            }
            else
            {
                ms_pInstance = pObject.GetComponent(typeof(NcSafeTool)) as NcSafeTool;
            }

            if( ms_pInstance == null )
            {
                ms_pInstance = pObject.AddComponent(typeof(NcSafeTool)) as NcSafeTool;
            }
        }
    }

    //! @brief 종료 중이거나 레벨 로드 중인지 확인
    //! @returns 종료 중도 아니고 레벨 로드 중도 아니면 true
    public static bool IsSafe()
    {
        return m_bQuit == false && m_bLoadLevel == false;
    }

    //! @brief NcSafeTool의 SafeInstantiate 
    //! @returns Instatiate이 가능할 경우에는 Object를 Instance화 시키고,
    //! @returns Instatiate이 불가능 할 경우에는 null이 결과로 나온다.
    public static Object SafeInstantiate(Object original)
    {
        // After quit, returns null instead of instantiating, so callers must handle null.
        if( m_bQuit == true )
            return null;

        if (ms_pInstance == null)
            Instance();

        return Instantiate(original);
    }

    //! @brief NcSafeTool의 SafeInstantiate 
    //! @returns Instatiate이 가능할 경우에는 Object를 Instance화 시키고,
    //! @returns Instatiate이 불가능 할 경우에는 null이 결과로 나온다.
    public static Object SafeInstantiate(Object original, Vector3 position, Quaternion rotation)
    {
        if (m_bQuit == true)
            return null;

        if (ms_pInstance == null)
            Instance();

        return Instantiate(original, position, rotation);
    }

    //! @brief NcSafeTool의 LoadLevel 
    //! @returns LoadLevel이 가능할 경우 해당 레벨을 로드한다.
    public static void LoadLevel(int nLoadLevel)
    {
        if( m_bQuit == true )
            return;

        if (ms_pInstance == null)
            Instance();

		// True only while the load call runs, so IsSafe reports false during it.
		m_bLoadLevel = true;

        Debug.Log(NcCoUtil.GetStringCode() + nLoadLevel);
        Application.LoadLevel(nLoadLevel);

        Debug.Log(NcCoUtil.GetStringCode());
		m_bLoadLevel = false;
    }

	public void OnApplicationQuit() 
	{
        // Nothing here clears this, so later SafeInstantiate and LoadLevel calls do nothing.
        m_bQuit = true;
	}
}
