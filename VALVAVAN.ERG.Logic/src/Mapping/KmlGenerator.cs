/*
 * Turns a protective zone into a KmlDocument. When the caller passes no distance polygons, it
 * computes them with the shared generator. It then registers every style, creates a polygon folder
 * and a distance-label folder, and adds one placemark per shape. A null polygon component yields a
 * placemark with no coordinates, which addPlacemark drops, so a missing shape leaves no element.
 * getColorAsKmlString converts the caller's #AARRGGBB colour into KML's alpha-blue-green-red
 * order, and that converted string forms both the polygon style id and each polygon placemark's
 * styleUrl.
 */
using VALVAVAN.ERG.Logic.DataAccess.Data;
using VALVAVAN.ERG.Logic.Formatters;
using VALVAVAN.ERG.Logic.Mapping;
using MapGenerator;
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace VALVAVAN.ERG.Logic.Mapping
{
    public class KmlGenerator
    {
        /// <summary>
        /// A single static instance is shared by every call.
        /// </summary>
        private static MapGenerator.MapGenerator generator = new MapGenerator.MapGenerator();

        public static KmlDocument GenerateKML(ErgProtectiveZone zone, string argbValue, ProtectiveDistancePolygons polygons = null)
        {
            // Checked before any work, so a zone without a location throws MissingFieldException
            // instead of returning a document.
            if (zone.Location == null)
            {
                throw new MissingFieldException("ErgProtectiveZone zone does not have a location!");
            }

            if (polygons == null)
            {
                polygons = generator.CreateProtectiveDistanceMap(zone, null);
            }

            // The KML Document element is named after the zone's mappable name.
            KmlDocument kml = new KmlDocument(zone.Mappable.GetMappableName());

            // add styles
            kml.addStyle(KmlStyles.Polygon(getColorAsKmlString(argbValue)));
            // Each Polygon call returns a new object, but the id is built from the same colour
            // string, so the AccessId used by the placemarks below matches the style added above.
            kml.addStyle(KmlStyles.FireProtectionBoundary);
            kml.addStyle(KmlStyles.Marker);
            kml.addStyle(KmlStyles.DistanceLine);
            kml.addStyle(KmlStyles.DistanceLabel);
            kml.addStyle(KmlStyles.Border);

            // add the folders
            XmlElement polyFolderNode = kml.addFolder(KmlResource.PolygonFolderName);
            XmlElement distanceFolderNode = kml.addFolder(KmlResource.DistanceLabelsFolderName);

            // Placemarks go into the polygon folder in this order: isolation zone, border,
            // downwind zone, concentric overlay, fire boundary, then the spill pin. A null
            // component passes a null list and is skipped.
            kml.addPlacemark(new KmlDocument.KmlPlacemark(KmlDocument.KmlPlacemark.Type.Polygon,
                polygons.InitialDownwindIsolationZone == null ? null : polygons.InitialDownwindIsolationZone.Locations)
            {
                Style = KmlStyles.Polygon(getColorAsKmlString(argbValue)).AccessId,
                Name = KmlResource.InitialIsolationZoneName
            }, polyFolderNode);

            kml.addPlacemark(new KmlDocument.KmlPlacemark(KmlDocument.KmlPlacemark.Type.Polygon,
                polygons.ProtectionBorder == null ? null : polygons.ProtectionBorder.Locations)
            {
                Style = KmlStyles.Border.AccessId,
                Name = KmlResource.ProtectionBorderName
            }, polyFolderNode);

            kml.addPlacemark(new KmlDocument.KmlPlacemark(KmlDocument.KmlPlacemark.Type.Polygon,
                polygons.DownwindProtectiveDistanceZone == null ? null : polygons.DownwindProtectiveDistanceZone.Locations)
            {
                Style = KmlStyles.Polygon(getColorAsKmlString(argbValue)).AccessId,
                Name = KmlResource.DownwindProtectiveZoneName
            }, polyFolderNode);

            kml.addPlacemark(new KmlDocument.KmlPlacemark(KmlDocument.KmlPlacemark.Type.Polygon,
                polygons.ConcentricZoneOverlay == null ? null : polygons.ConcentricZoneOverlay.Locations)
            {
                Style = KmlStyles.Polygon(getColorAsKmlString(argbValue)).AccessId,
                Name = KmlResource.ConcentricZoneOverlayName
            }, polyFolderNode);

            kml.addPlacemark(new KmlDocument.KmlPlacemark(KmlDocument.KmlPlacemark.Type.Polygon,
                polygons.FireProtectionBoundary == null ? null : polygons.FireProtectionBoundary.Locations)
            {
                Style = KmlStyles.FireProtectionBoundary.AccessId,
                Name = KmlResource.FireProtectionBoundaryName
            }, polyFolderNode);

            // The spill pin goes into the polygon folder too, with a description built from the
            // whole zone.
            kml.addPlacemark(new KmlDocument.KmlPlacemark(KmlDocument.KmlPlacemark.Type.Point,
                zone.Location)
            {
                Style = KmlStyles.Marker.AccessId,
                Name = string.Format(KmlResource.SpillPinName, zone.Mappable.GetMappableName()),
                Description = KmlProtectiveZoneFormatter.Format(zone)
            }, polyFolderNode);

            // The distance line and its label are added only when the line object exists.
            if (polygons.IsolationLine != null)
            {
                kml.addPlacemark(new KmlDocument.KmlPlacemark(KmlDocument.KmlPlacemark.Type.Line,
                    polygons.IsolationLine.Line.Locations)
                {
                    Style = KmlStyles.DistanceLine.AccessId,
                }, distanceFolderNode);

                kml.addPlacemark(new KmlDocument.KmlPlacemark(KmlDocument.KmlPlacemark.Type.Label,
                        polygons.IsolationLine.LabelLocation)
                {
                    Style = KmlStyles.DistanceLabel.AccessId,
                    Name = polygons.IsolationLine.Label
                }, distanceFolderNode);
            }

            if (polygons.ProtectionLine != null)
            {
                kml.addPlacemark(new KmlDocument.KmlPlacemark(KmlDocument.KmlPlacemark.Type.Line,
                    polygons.ProtectionLine == null ? null : polygons.ProtectionLine.Line.Locations)
                {
                    Style = KmlStyles.DistanceLine.AccessId,
                }, distanceFolderNode);

                kml.addPlacemark(new KmlDocument.KmlPlacemark(KmlDocument.KmlPlacemark.Type.Label,
                    polygons.ProtectionLine == null ? null : polygons.ProtectionLine.LabelLocation)
                {
                    Style = KmlStyles.DistanceLabel.AccessId,
                    Name = polygons.ProtectionLine.Label
                }, distanceFolderNode);
            }

            return kml;
        }

        /// <summary>
        /// Matches '#' followed by exactly eight hexadecimal digits in four pairs: alpha, red,
        /// green, blue. It returns alpha, blue, green, red. Example: "#FF112233" gives groups FF,
        /// 11, 22, 33 and returns "FF332211".
        /// </summary>
        public static string getColorAsKmlString(string argbValue)
        {
            StringBuilder sb = new StringBuilder();

            // The character class allows only uppercase A to F, so lowercase hex, a missing '#' or
            // any other length does not match, and the method returns null.
            Regex pattern = new Regex(@"^#([A-F\d]{2})([A-F\d]{2})([A-F\d]{2})([A-F\d]{2})$");
            MatchCollection mc = pattern.Matches(argbValue);
            if (mc.Count > 0)
            {
                GroupCollection groups = mc[0].Groups;
                sb.Append(groups[1]);
                sb.Append(groups[4]);
                sb.Append(groups[3]);
                sb.Append(groups[2]);
            }
            else
            {
                sb = null;
            }

            if (sb != null)
            {
                return sb.ToString();
            }
            return null;
        }
    }
}
