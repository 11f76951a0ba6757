using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using MapGenerator;
using VALVAVAN.ERG.Logic.DataAccess.Data;
using VALVAVAN.ERG.Logic.DataAccess.Util;
using VALVAVAN.ERG.Logic.Mapping;

namespace VALVAVAN.ERG.GuiLayer.Mapping.MapControl
{
    /// <summary>
    /// Draws a protective zone around its spill location, north up, scaled to fit: the zones from
    /// MapGenerator's polygons, the spill point and the distance lines with their labels. Redrawn
    /// whenever the zone changes.
    /// </summary>
    public partial class ProtectiveDistanceMap : UserControl
    {
        private const double MARGIN = 30;
        private static readonly MapGenerator.MapGenerator sGenerator = new MapGenerator.MapGenerator();

        private ErgProtectiveZone mZone;

        public ProtectiveDistanceMap()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Colour of the isolation and protective action areas.
        /// </summary>
        public Color OverlayColor { get; set; } = Color.FromArgb(0x80, 0xFF, 0x8C, 0x00);

        public ErgProtectiveZone ProtectiveZone
        {
            get { return mZone; }
            set
            {
                if (mZone != null)
                {
                    mZone.ProtectiveZoneChanged -= ZoneChanged;
                }
                mZone = value;
                if (mZone != null)
                {
                    mZone.ProtectiveZoneChanged += ZoneChanged;
                }
                Redraw();
            }
        }

        private void ZoneChanged(object sender, ProtectiveZoneChangedEventArgs e)
        {
            Redraw();
        }

        private void MapSizeChanged(object sender, SizeChangedEventArgs e)
        {
            Redraw();
        }

        /// <summary>
        /// Empty until the zone has a location and distances.
        /// </summary>
        private void Redraw()
        {
            mCanvas.Children.Clear();
            if (mZone == null || mZone.Location == null || !mZone.HaveDistances() || ActualWidth <= 2 * MARGIN || ActualHeight <= 2 * MARGIN)
            {
                return;
            }

            var spill = new Location { Latitude = mZone.Location.ParsedLatitude, Longitude = mZone.Location.ParsedLongitude };
            ProtectiveDistancePolygons polygons = sGenerator.CreateProtectiveDistanceMap(mZone, spill);
            var areas = new[] { polygons.InitialDownwindIsolationZone, polygons.DownwindProtectiveDistanceZone,
                polygons.ConcentricZoneOverlay, polygons.FireProtectionBoundary }.Where(area => area != null);
            double extent = areas.SelectMany(area => area.Locations).Select(point => Offset(spill, point).Length).DefaultIfEmpty(1).Max();
            double scale = (Math.Min(ActualWidth, ActualHeight) / 2 - MARGIN) / extent;
            Func<Location, Point> toCanvas = point =>
            {
                Vector offset = Offset(spill, point) * scale;
                return new Point(ActualWidth / 2 + offset.X, ActualHeight / 2 - offset.Y);
            };

            var fill = new SolidColorBrush(OverlayColor);
            AddArea(polygons.DownwindProtectiveDistanceZone, toCanvas, fill, null);
            AddArea(polygons.ConcentricZoneOverlay, toCanvas, fill, null);
            AddArea(polygons.InitialDownwindIsolationZone, toCanvas, fill, null);
            AddArea(polygons.ProtectionBorder, toCanvas, null, Brushes.Black);
            Polygon fire = AddArea(polygons.FireProtectionBoundary, toCanvas, null, MapGenerator.MapGenerator.FIRE_PROTECTION_LINE_BRUSH);
            if (fire != null)
            {
                fire.StrokeDashArray = new DoubleCollection { 4, 2 };
            }

            AddDistanceLine(polygons.IsolationLine, toCanvas);
            AddDistanceLine(polygons.ProtectionLine, toCanvas);

            Point center = toCanvas(spill);
            var spillPoint = new Ellipse { Width = 8, Height = 8, Fill = Brushes.Red };
            Canvas.SetLeft(spillPoint, center.X - 4);
            Canvas.SetTop(spillPoint, center.Y - 4);
            mCanvas.Children.Add(spillPoint);
        }

        private Polygon AddArea(ProtectiveDistancePolygons.Shape area, Func<Location, Point> toCanvas, Brush fill, Brush stroke)
        {
            if (area == null)
            {
                return null;
            }
            var polygon = new Polygon
            {
                Points = new PointCollection(area.Locations.Select(toCanvas)),
                Fill = fill,
                Stroke = stroke,
                StrokeThickness = 2
            };
            mCanvas.Children.Add(polygon);
            return polygon;
        }

        private void AddDistanceLine(ProtectiveDistancePolygons.DistanceLine line, Func<Location, Point> toCanvas)
        {
            if (line == null)
            {
                return;
            }
            Point start = toCanvas(line.Line.Locations.First());
            Point end = toCanvas(line.Line.Locations.Last());
            mCanvas.Children.Add(new Line { X1 = start.X, Y1 = start.Y, X2 = end.X, Y2 = end.Y, Stroke = Brushes.Blue, StrokeThickness = 1 });

            Point labelAt = toCanvas(line.LabelLocation);
            var label = new TextBlock { Text = line.Label, Background = Brushes.White, Foreground = Brushes.Blue };
            Canvas.SetLeft(label, labelAt.X + 2);
            Canvas.SetTop(label, labelAt.Y + 2);
            mCanvas.Children.Add(label);
        }

        /// <summary>
        /// East and north of the spill point in meters, close enough for the few kilometers a zone
        /// spans.
        /// </summary>
        private static Vector Offset(Location spill, Location point)
        {
            double metersPerDegree = GeoCodeCalc.ToRadian(1) * GeoCodeCalc.EARTH_RADIUS_IN_KILOMETERS * 1000;
            return new Vector((point.Longitude - spill.Longitude) * metersPerDegree * Math.Cos(GeoCodeCalc.ToRadian(spill.Latitude)),
                (point.Latitude - spill.Latitude) * metersPerDegree);
        }
    }
}
