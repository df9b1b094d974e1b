// Stand-in for the Track and Train Framework's road API: only the track type enum the game's scripts use.
namespace GallaDex.TrackAndTrainFramework
{
    public class CreatedRoadsAPI
    {
        public enum TrackTypeAPI { Kart, race, HQRRoad, Simple, RoadAndRail }
    }
}
