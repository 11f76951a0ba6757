/*
 * Defines the shared KML styles used by KmlGenerator as static KmlStyle objects, plus a factory
 * for the colour-specific polygon style. Colour strings are hex in KML's alpha-blue-green-red
 * order. The static styles are built once, so each keeps a fixed AccessId that matches the Style
 * element GenerateKML adds for it.
 */
using VALVAVAN.ERG.Logic.Mapping;
using System.Collections.Generic;
using MapGenerator;

namespace VALVAVAN.ERG.Logic.Mapping
{
    public class KmlStyles
    {
        private static string POLYGON_ID = "polygon-style";
        private static string BORDER_ID = "border-style";
        private static string FIRE_BORDER_ID = "fire-border-style";
        private static string SPILL_MARKER_ID = "spill-marker-style";
        private static string ZONE_DISTANCE_ID = "zone-distance-style";
        private static string DISTANCE_LABEL_ID = "distance-label-style";

        /// <summary>
        /// Fill is set false so addStyle writes fill 0, leaving the LineStyle outline as the
        /// visible edge. The line colour is passed through getColorAsKmlString, so the brush colour
        /// text must be in uppercase #AARRGGBB form for a colour to come through. Otherwise null is
        /// assigned and HasColor is still raised.
        /// </summary>
        public static KmlDocument.KmlStyle FireProtectionBoundary = new KmlDocument.KmlStyle(FIRE_BORDER_ID, new List<KmlDocument.KmlSubStyle>
        {
            new KmlDocument.KmlSubStyle(KmlDocument.KmlSubStyle.Tag.Poly)
            {
                Color = "00000000",
                Fill = false
            },
            new KmlDocument.KmlSubStyle(KmlDocument.KmlSubStyle.Tag.Line)
            {
                Color = KmlGenerator.getColorAsKmlString(MapGenerator.MapGenerator.FIRE_PROTECTION_LINE_BRUSH.Color.ToString()),
                Width = 2
            }
        });

        /// <summary>
        /// Creates a new style object on each call. The id carries the colour, so each colour has
        /// its own style and AccessId matches the style added for that colour.
        /// </summary>
        public static KmlDocument.KmlStyle Polygon(string color)
        {
            // Example: Polygon("80332211") gives the id "polygon-style-80332211" and the AccessId
            // "#polygon-style-80332211". The same colour is used for the fill, which is switched
            // on, and for the outline.
            return new KmlDocument.KmlStyle(POLYGON_ID + "-" + color, new List<KmlDocument.KmlSubStyle>
            {
                new KmlDocument.KmlSubStyle(KmlDocument.KmlSubStyle.Tag.Poly)
                {
                    Color = color,
                    Fill = true
                },
                new KmlDocument.KmlSubStyle(KmlDocument.KmlSubStyle.Tag.Line)
                {
                    Color = color,
                    Width = 1
                }
            });
        }

        /// <summary>
        /// Same layout as the fire boundary style, with fill off and a fixed line colour instead of
        /// one converted from a brush.
        /// </summary>
        public static KmlDocument.KmlStyle Border = new KmlDocument.KmlStyle(BORDER_ID, new List<KmlDocument.KmlSubStyle>
        {
            new KmlDocument.KmlSubStyle(KmlDocument.KmlSubStyle.Tag.Poly)
            {
                Color = "00000000",
                Fill = false
            },
            new KmlDocument.KmlSubStyle(KmlDocument.KmlSubStyle.Tag.Line)
            {
                Color = "ff000000",
                Width = 2
            }
        });

        /// <summary>
        /// Only Color is set, so the IconStyle has a single color child.
        /// </summary>
        public static KmlDocument.KmlStyle Marker = new KmlDocument.KmlStyle(SPILL_MARKER_ID, new List<KmlDocument.KmlSubStyle>
        {
            new KmlDocument.KmlSubStyle(KmlDocument.KmlSubStyle.Tag.Icon)
            {
                Color = "ff0000ff"
            }
        });

        public static KmlDocument.KmlStyle DistanceLine = new KmlDocument.KmlStyle(ZONE_DISTANCE_ID, new List<KmlDocument.KmlSubStyle>
        {
            new KmlDocument.KmlSubStyle(KmlDocument.KmlSubStyle.Tag.Line)
            {
                Color = "ffff0000",
                Width = 1
            }
        });

        public static KmlDocument.KmlStyle DistanceLabel = new KmlDocument.KmlStyle(DISTANCE_LABEL_ID, new List<KmlDocument.KmlSubStyle>
        {
            new KmlDocument.KmlSubStyle(KmlDocument.KmlSubStyle.Tag.Icon)
            {
                // Only the Icon flag is set, so addStyle writes an IconStyle holding just an Icon
                // element whose text is NO_ICON.
                Icon = KmlDocument.KmlSubStyle.NO_ICON
            }
        });
    }
}
