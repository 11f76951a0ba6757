using System.Collections.Generic;

namespace MapGenerator
{
    /// <summary>
    /// The areas and distance lines of a protective zone on the map. An area the zone does not
    /// have is null.
    /// </summary>
    public class ProtectiveDistancePolygons
    {
        /// <summary>
        /// Points in order; an area's outline is closed back to its first point.
        /// </summary>
        public class Shape
        {
            public List<Location> Locations { get; set; }
        }

        /// <summary>
        /// A line from the spill point with the distance it shows.
        /// </summary>
        public class DistanceLine
        {
            public Shape Line { get; set; }

            public Location LabelLocation { get; set; }

            public string Label { get; set; }
        }

        /// <summary>
        /// The initial isolation circle around the spill point.
        /// </summary>
        public Shape InitialDownwindIsolationZone { get; set; }

        /// <summary>
        /// The outline of the protective action area, downwind or concentric.
        /// </summary>
        public Shape ProtectionBorder { get; set; }

        public Shape DownwindProtectiveDistanceZone { get; set; }

        public Shape ConcentricZoneOverlay { get; set; }

        public Shape FireProtectionBoundary { get; set; }

        public DistanceLine IsolationLine { get; set; }

        public DistanceLine ProtectionLine { get; set; }
    }
}
