using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using VALVAVAN.ERG.Logic.DataAccess.Data;
using VALVAVAN.ERG.Logic.Mapping;

namespace MapGenerator
{
    /// <summary>
    /// Works out the areas of a protective zone around its spill location: the isolation circle,
    /// the protective action area (a square downwind of the spill, or a circle around it), the
    /// fire boundary and the distance lines with their labels.
    /// </summary>
    public class MapGenerator
    {
        /// <summary>
        /// Points on a circle, one every 5 degrees.
        /// </summary>
        private const int CIRCLE_POINTS = 72;

        /// <summary>
        /// Created on first use only, so the geometry works where the WPF brush types can't load.
        /// </summary>
        public static SolidColorBrush FIRE_PROTECTION_LINE_BRUSH
        {
            get { return Brushes.OrangeRed; }
        }

        /// <summary>
        /// The zone's distances are in meters. The downwind area starts at the spill point and
        /// runs toward the zone's wind direction, the bearing the wind blows to, as far as the
        /// protective action distance and as wide. A zone without a downwind distance gets a
        /// concentric circle instead. The lines carry the zone's labels unless it hides them.
        /// </summary>
        /// <param name="zone">Zone with a location and distances.</param>
        /// <param name="spillLocation">Point to draw around; null takes the zone's location.</param>
        public ProtectiveDistancePolygons CreateProtectiveDistanceMap(ErgProtectiveZone zone, Location spillLocation)
        {
            Location center = spillLocation ?? new Location { Latitude = zone.Location.ParsedLatitude, Longitude = zone.Location.ParsedLongitude };
            ProtectiveDistancePolygons polygons = new ProtectiveDistancePolygons();
            if (!zone.HaveDistances())
            {
                return polygons;
            }

            ErgProtectiveZone.Distance isolation = zone.IsolationZoneRadius;
            ErgProtectiveZone.Distance protection = zone.ProtectiveActionDistance;
            double downwind = zone.WindDirection;

            polygons.InitialDownwindIsolationZone = Circle(center, isolation.Value);
            polygons.IsolationLine = Line(center, downwind + 180, isolation, zone.HideLabels);

            if (protection.Value > 0)
            {
                if (protection.IsDownwind)
                {
                    Location leftOfSpill = Destination(center, downwind - 90, protection.Value / 2);
                    Location rightOfSpill = Destination(center, downwind + 90, protection.Value / 2);
                    polygons.DownwindProtectiveDistanceZone = new ProtectiveDistancePolygons.Shape
                    {
                        Locations = new List<Location>
                        {
                            leftOfSpill,
                            rightOfSpill,
                            Destination(rightOfSpill, downwind, protection.Value),
                            Destination(leftOfSpill, downwind, protection.Value)
                        }
                    };
                    polygons.ProtectionBorder = polygons.DownwindProtectiveDistanceZone;
                }
                else
                {
                    polygons.ConcentricZoneOverlay = Circle(center, protection.Value);
                    polygons.ProtectionBorder = polygons.ConcentricZoneOverlay;
                }
                polygons.ProtectionLine = Line(center, downwind, protection, zone.HideLabels);
            }

            if (zone.HasFireDistances && zone.FireDistanceDisplayOption == FireDistanceDisplayOptions.show)
            {
                polygons.FireProtectionBoundary = Circle(center, zone.FullProtectiveDistance.FireDistance);
            }
            return polygons;
        }

        private static ProtectiveDistancePolygons.Shape Circle(Location center, double radiusInMeters)
        {
            return new ProtectiveDistancePolygons.Shape
            {
                Locations = Enumerable.Range(0, CIRCLE_POINTS)
                    .Select(i => Destination(center, i * 360.0 / CIRCLE_POINTS, radiusInMeters))
                    .ToList()
            };
        }

        private static ProtectiveDistancePolygons.DistanceLine Line(Location center, double bearing, ErgProtectiveZone.Distance distance, bool hideLabels)
        {
            if (hideLabels)
            {
                return null;
            }
            Location end = Destination(center, bearing, distance.Value);
            return new ProtectiveDistancePolygons.DistanceLine
            {
                Line = new ProtectiveDistancePolygons.Shape { Locations = new List<Location> { center, end } },
                LabelLocation = end,
                Label = distance.Label
            };
        }

        /// <summary>
        /// The point the given distance away along a great circle leaving at the bearing, in
        /// degrees clockwise from north.
        /// </summary>
        private static Location Destination(Location start, double bearing, double meters)
        {
            double angle = Unit.convert(meters, Unit.UnitId.meters, Unit.UnitId.kilometers).Value / GeoCodeCalc.EARTH_RADIUS_IN_KILOMETERS;
            double heading = GeoCodeCalc.ToRadian(bearing);
            double latitude = GeoCodeCalc.ToRadian(start.Latitude);
            double endLatitude = Math.Asin(Math.Sin(latitude) * Math.Cos(angle) + Math.Cos(latitude) * Math.Sin(angle) * Math.Cos(heading));
            double longitudeChange = Math.Atan2(Math.Sin(heading) * Math.Sin(angle) * Math.Cos(latitude),
                Math.Cos(angle) - Math.Sin(latitude) * Math.Sin(endLatitude));
            return new Location
            {
                Latitude = GeoCodeCalc.ToDegrees(endLatitude),
                Longitude = start.Longitude + GeoCodeCalc.ToDegrees(longitudeChange)
            };
        }
    }
}
