/*
 * Waypoint that PathFinder links to every other connector sharing its connectorId.
 */
namespace ElveTro.PathFind
{
    public class WaypointConnector : Waypoint
    {
        public int connectorId;
    }
}
