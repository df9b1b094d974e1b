using UnityEngine;
using Steamworks;

[DisallowMultipleComponent]
public class Achievements : MonoBehaviour {

    private static Achievements s_instance;
    /// <summary>
    /// AddComponent runs Awake at once, which sets s_instance, so one access is enough to create
    /// the singleton.
    /// </summary>
    private static Achievements Instance {
        get {
            return s_instance ?? new GameObject( "_achievement" ).AddComponent<Achievements>();
        }
    }
    public static Achievements singleton {
        get { return Instance; }
    }

    /// <summary>
    /// Enum names are passed through ToString as the store's achievement API names, so each name
    /// must match the registered identifier exactly.
    /// </summary>
    public enum Achievement : int {
        ACH_NONE = 0,
        ACH_BUILD_BAR,
        ACH_BUILD_CAFE,
        ACH_BUILD_LIBRARY,
        ACH_BUILD_DRUGSTORE,
        ACH_MONEY_10000,
        ACH_MONEY_25000,
        ACH_MONEY_40000,
        ACH_MONEY_100000
    };
    private Achievement_t[] m_Achievements = new Achievement_t[] {

        new Achievement_t (Achievement.ACH_BUILD_BAR, "Happy Hour", "Build one Bar Store", "ach_build_bar"),
        new Achievement_t (Achievement.ACH_BUILD_CAFE, "Coffee, Please", "Build one Coffee Store", "ach_build_cafe"),
        new Achievement_t (Achievement.ACH_BUILD_LIBRARY, "Knowledge Store", "Build one Library Store", "ach_build_library"),
        new Achievement_t (Achievement.ACH_BUILD_DRUGSTORE, "Need Healing", "Build one Drugstore", "ach_build_drugstore"),

        new Achievement_t (Achievement.ACH_MONEY_10000, "Investor Apprendice", "Reach more than 10000 money in game", "ach_money_10000"),
        new Achievement_t (Achievement.ACH_MONEY_25000, "Saving", "Reach more than 25000 money in game", "ach_money_25000"),
        new Achievement_t (Achievement.ACH_MONEY_40000, "Economist", "Reach more than 40000 money in game", "ach_money_40000"),
        new Achievement_t (Achievement.ACH_MONEY_100000, "Angel Investor", "Reach more than 100000 money in game", "ach_money_100000")
    };

    private class Achievement_t {
        public Achievement m_eAchievementID;
        public string m_strName;
        public string m_strDescription;
        public string m_statsName;
        public bool m_bAchieved;
        public Achievement_t( Achievement achievementID, string name, string desc, string statsName ) {
            m_eAchievementID = achievementID;
            m_strName = name;
            m_strDescription = desc;
            m_bAchieved = false;
            m_statsName = statsName;
        }
    }

    private CGameID m_GameID;
    private bool m_bRequestedStats;
    private bool m_bStatsValid; // Did we get the stats from Steam?
    private bool m_bStoreStats; // Should we store stats this frame?

    protected Callback<UserStatsReceived_t> m_UserStatsReceived;
    protected Callback<UserStatsStored_t> m_UserStatsStored;
    protected Callback<UserAchievementStored_t> m_UserAchievementStored;

    void OnEnable() {
        if ( !SteamManager.Initialized )
            return;

        m_GameID = new CGameID( SteamUtils.GetAppID() );

        m_UserStatsReceived = Callback<UserStatsReceived_t>.Create( OnUserStatsReceived );
        m_UserStatsStored = Callback<UserStatsStored_t>.Create( OnUserStatsStored );
        m_UserAchievementStored = Callback<UserAchievementStored_t>.Create( OnAchievementStored );

        m_bRequestedStats = false;
        m_bStatsValid = false;
    }

    void Awake() {
        // A duplicate component destroys its whole GameObject, keeping one persistent instance
        // across scene loads.
        if ( s_instance != null ) {
            Destroy( gameObject );
            return;
        }

        s_instance = this;
        DontDestroyOnLoad( gameObject );
    }

    private bool frameRestriction = false;
    private int frameTimeToVerify = 20;
    void Update() {
        if ( !m_bRequestedStats ) {
            if ( !frameRestriction || Time.frameCount % frameTimeToVerify == 0) {
                if ( !m_bRequestedStats ) {
                    // Is Steam Loaded? if no, can't get stats, done
                    if ( !SteamManager.Initialized ) {
                        // Without Steam, marking the stats as requested stops any further attempts
                        // for the rest of the session.
                        m_bRequestedStats = true;
                        return;
                    }

                    // If yes, request our stats
                    bool bSuccess = SteamUserStats.RequestCurrentStats();

                    // This function should only return false if we weren't logged in, and we already checked that.
                    // But handle it being false again anyway, just ask again later.
                    m_bRequestedStats = bSuccess;

                    if ( m_bRequestedStats ) {
                        frameRestriction = true;
                    }
                }
            }
        }

        // Stores are batched: several unlocks in one frame give a single StoreStats call.
        if ( m_bStoreStats ) {
            SteamUserStats.StoreStats();
            m_bStoreStats = false;
        }
    }
    public void UnlockAchievement( Achievement achievementID ) {
        for ( int i = 0; i < m_Achievements.Length; i++ ) {
            // The local m_bAchieved flag turns repeat unlocks into no-ops; it is set only when the
            // store takes the unlock, and refreshed from the store whenever stats arrive.
            if ( m_Achievements[ i ].m_eAchievementID == achievementID && !m_Achievements[ i ].m_bAchieved ) {
                m_Achievements[ i ].m_bAchieved = SteamUserStats.SetAchievement( achievementID.ToString() );
                // Each achievement also sets its own stat to 1, using the lowercase stats name
                // rather than the enum name.
                SteamUserStats.SetStat( m_Achievements[ i ].m_statsName, 1 );
                m_bStoreStats = true;
                break;
            }
        }
    }

    private void OnUserStatsReceived( UserStatsReceived_t pCallback ) {
        if ( !SteamManager.Initialized )
            return;

        // we may get callbacks for other games' stats arriving, ignore them
        if ( (ulong)m_GameID == pCallback.m_nGameID ) {
            if ( EResult.k_EResultOK == pCallback.m_eResult ) {
                m_bStatsValid = true;

                // load achievements
                foreach ( Achievement_t ach in m_Achievements ) {
                    // GetAchievement writes straight into m_bAchieved, so unlocks made on other
                    // machines are reflected locally.
                    bool ret = SteamUserStats.GetAchievement( ach.m_eAchievementID.ToString(), out ach.m_bAchieved );
                    if ( ret ) {
                        // The display name and description from the store replace the hard-coded
                        // English strings.
                        ach.m_strName = SteamUserStats.GetAchievementDisplayAttribute( ach.m_eAchievementID.ToString(), "name" );
                        ach.m_strDescription = SteamUserStats.GetAchievementDisplayAttribute( ach.m_eAchievementID.ToString(), "desc" );
                    } else {
                        Debug.LogWarning( "SteamUserStats.GetAchievement failed for Achievement " + ach.m_eAchievementID + "\nIs it registered in the Steam Partner site?" );
                    }
                }
            }
        }
    }

    private void OnUserStatsStored( UserStatsStored_t pCallback ) {
        // we may get callbacks for other games' stats arriving, ignore them
        if ( (ulong)m_GameID == pCallback.m_nGameID ) {
            if ( EResult.k_EResultOK == pCallback.m_eResult ) {
                Debug.Log( "StoreStats - success" );
            } else if ( EResult.k_EResultInvalidParam == pCallback.m_eResult ) {
                // One or more stats we set broke a constraint. They've been reverted,
                // and we should re-iterate the values now to keep in sync.
                Debug.Log( "StoreStats - some failed to validate" );
                // Fake up a callback here so that we re-load the values.
                UserStatsReceived_t callback = new UserStatsReceived_t();
                callback.m_eResult = EResult.k_EResultOK;
                callback.m_nGameID = (ulong)m_GameID;
                OnUserStatsReceived( callback );
            } else {
                Debug.Log( "StoreStats - failed, " + pCallback.m_eResult );
            }
        }
    }

    private void OnAchievementStored( UserAchievementStored_t pCallback ) {
        // we may get callbacks for other games' stats arriving, ignore them
        if ( (ulong)m_GameID == pCallback.m_nGameID ) {
            // A max progress of zero means a full unlock rather than a progress notification.
            if ( 0 == pCallback.m_nMaxProgress ) {
                Debug.Log( "Achievement '" + pCallback.m_rgchAchievementName + "' unlocked!" );
            } else {
                Debug.Log( "Achievement '" + pCallback.m_rgchAchievementName + "' progress callback, (" + pCallback.m_nCurProgress + "," + pCallback.m_nMaxProgress + ")" );
            }
        }
    }
}
