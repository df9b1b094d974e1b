// Stand-in for the Steam client's API (Steamworks): no Steam client runs here, so stats and achievements live in memory.
using System.Collections.Generic;

namespace Steamworks
{
    public enum EResult
    {
        k_EResultOK = 1,
        k_EResultInvalidParam = 8,
    }

    public struct AppId_t
    {
        public uint m_AppId;
        public AppId_t(uint value) { m_AppId = value; }
    }

    public struct CGameID
    {
        public ulong m_GameID;
        public CGameID(AppId_t appId) { m_GameID = appId.m_AppId; }
        public static explicit operator ulong(CGameID id) { return id.m_GameID; }
    }

    public struct UserStatsReceived_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
    }

    public struct UserStatsStored_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
    }

    public struct UserAchievementStored_t
    {
        public ulong m_nGameID;
        public string m_rgchAchievementName;
        public uint m_nCurProgress;
        public uint m_nMaxProgress;
    }

    // Nothing dispatches since no client runs.
    public class Callback<T>
    {
        public delegate void DispatchDelegate(T param);

        /// <summary>
        /// func is ignored and nothing is kept. The real Steamworks.NET Create registers func to be
        /// called from SteamAPI.RunCallbacks.
        /// </summary>
        public static Callback<T> Create(DispatchDelegate func) { return new Callback<T>(); }
    }

    public static class SteamUtils
    {
        public static AppId_t GetAppID() { return new AppId_t(0); }
    }

    public static class SteamUserStats
    {
        static readonly Dictionary<string, bool> achievements = new Dictionary<string, bool>();
        static readonly Dictionary<string, int> stats = new Dictionary<string, int>();

        public static bool RequestCurrentStats() { return true; }
        public static bool StoreStats() { return true; }

        public static bool SetAchievement(string name)
        {
            achievements[name] = true;
            return true;
        }

        public static bool GetAchievement(string name, out bool achieved)
        {
            // This returns true for any name. The real GetAchievement returns false for an
            // achievement it does not know.
            achievements.TryGetValue(name, out achieved);
            return true;
        }

        public static string GetAchievementDisplayAttribute(string name, string key) { return ""; }

        public static bool SetStat(string name, int data)
        {
            stats[name] = data;
            return true;
        }

        // For tests: forget every achievement and stat.
        public static void Reset()
        {
            achievements.Clear();
            stats.Clear();
        }
    }
}
