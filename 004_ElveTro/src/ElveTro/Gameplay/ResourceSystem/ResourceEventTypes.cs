/*
 * Integer identifiers for resource events; the three values are consecutive and must stay
 * distinct.
 */
using SYROVIO.Common;

namespace ElveTro.Gameplay.ResourceSystem
{
    public static class ResourceEventTypes
    {
        public const int Recieve = 143361;
        public const int Update = 143362;
        public const int MissingResources = 143363;
    }
}
