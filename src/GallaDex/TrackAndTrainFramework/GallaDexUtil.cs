/*
 * A component holding a tile prefab and a flag, both set in the inspector, with no logic of its
 * own.
 */
using UnityEngine;

namespace GallaDex.TrackAndTrainFramework
{
    public class GallaDexUtil : MonoBehaviour
    {

        public bool isEmty = true;
        public GameObject tilePrefab;
    }
}
