// Stand-in for the Steam client's API wrapper SteamManager: no Steam client runs here, so it is never initialized.
using UnityEngine;

namespace Steamworks
{
    public class SteamManager : MonoBehaviour
    {
        public static bool Initialized { get { return false; } }
    }
}
