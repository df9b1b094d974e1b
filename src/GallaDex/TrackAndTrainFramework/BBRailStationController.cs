/*
 * Declares an empty station component with no fields or behaviour.
 */
using UnityEngine;

namespace GallaDex.TrackAndTrainFramework
{
    public class BBRailStationController : MonoBehaviour
    {

    }
}
