/*
 * A ScriptableObject asset that stores track definitions in one array per track category; each
 * entry pairs a name and a list of strings with raw bytes, a track type and two index values.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GallaDex.TrackAndTrainFramework
{
    [System.Serializable]
    public class BBTracksContainerScriptable : ScriptableObject
    {

        [System.Serializable]
        public class TracksDataContainer
        {
            public List<string> TracksData;
            public string trackname;
            /// <summary>
            /// HideInInspector only hides the field in the editor; Unity still serializes the bytes
            /// with the asset.
            /// </summary>
            [HideInInspector]
            public byte[] bytes;

            public CreatedRoadsAPI.TrackTypeAPI trackType;
            public int activeTrackToPlay;
            public int carStartingPositionIndex;
        }

        public TracksDataContainer[] tracksDataListTypeKart;
        public TracksDataContainer[] tracksDataListTyperace;
        public TracksDataContainer[] tracksDataListTypeHQRRoad;
        public TracksDataContainer[] tracksDataListTypeSimple;
        public TracksDataContainer[] tracksDataListTypeRoadAndRail;

    }
}
