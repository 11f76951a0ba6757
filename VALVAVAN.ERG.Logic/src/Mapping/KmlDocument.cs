/*
 * Builds a KML 2.2 XML document in memory. The constructor creates the declaration, the kml root
 * and one Document element, and every later style or folder is appended under that Document.
 * KmlStyle and KmlSubStyle describe shared styles that addStyle turns into Style elements.
 * KmlPlacemark holds a geometry type, its coordinates and an optional style reference, name and
 * description, and addPlacemark writes these into a target element, usually a folder returned by
 * addFolder. Each optional value has a Has flag that its setter raises, so only values that were
 * actually assigned are emitted.
 */
using VALVAVAN.ERG.Logic.Mapping;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace VALVAVAN.ERG.Logic.Mapping
{
    public class KmlDocument : XmlDocument
    {
        // Common KML tags
        private static string DOC_TAG = "Document";
        private static string NAME_TAG = "name";
        private static string STYLE_TAG = "Style";
        private static string FOLDER_TAG = "Folder";
        private static string PLACEMARK_TAG = "Placemark";
        private static string ID = "id";
        /// <summary>
        /// Every element is created in this namespace, so children under the namespaced root
        /// serialise without empty xmlns declarations.
        /// </summary>
        private const string KML_NAMESPACE = "http://www.opengis.net/kml/2.2";
        /// <summary>
        /// KML booleans are written as 1 and 0 by the bool overload of addChild.
        /// </summary>
        private static string TRUE = "1";
        private static string FALSE = "0";

        /// <summary>
        /// A named style. Id becomes the Style element's id attribute, and AccessId is the same id
        /// prefixed with '#', which is the form a placemark's styleUrl uses to point at it.
        /// </summary>
        public class KmlStyle
        {

            public string Id { get; set; }

            public string AccessId
            {
                get
                {
                    return "#" + Id;
                }
            }

            /// <summary>
            /// addStyle writes one child element per entry, in list order.
            /// </summary>
            public List<KmlSubStyle> SubStyles { get; }

            public KmlStyle(string id, List<KmlSubStyle> subStyles)
            {
                this.Id = id;
                this.SubStyles = subStyles;
            }
        }

        /// <summary>
        /// One child of a Style element, whose element name comes from StyleTag. Each property
        /// setter also raises its Has flag, so addStyle writes a value that was assigned even when
        /// it equals the type default, such as false or 0, and skips every value never assigned.
        /// </summary>
        public class KmlSubStyle
        {
            public const string COLOR_TAG = "color";
            public const string FILL_TAG = "fill";
            public const string WIDTH_TAG = "width";
            public const string ICON_TAG = "Icon";

            public const string NO_ICON = "";

            /// <summary>
            /// The private constructor limits tags to the three static instances below. Value is
            /// the element name that addStyle creates.
            /// </summary>
            public class Tag
            {
                private Tag(string value)
                {
                    this.Value = value;
                }

                public string Value { get; set; }

                public static Tag Poly = new Tag("PolyStyle");
                public static Tag Line = new Tag("LineStyle");
                public static Tag Icon = new Tag("IconStyle");
            }

            public KmlSubStyle(Tag tag)
            {
                StyleTag = tag;
            }

            private string mColor;
            private bool mFill;
            private int mWidth;
            private string mIcon;
            /// <summary>
            /// The flags stay false until the matching property is set. They are public, so a
            /// caller can clear one to keep a value out of the output.
            /// </summary>
            public bool HasColor;
            public bool HasFill;
            public bool HasWidth;
            public bool HasIcon;



            public Tag StyleTag;

            public string Color
            {
                get
                {
                    return mColor;
                }
                set
                {
                    mColor = value;
                    HasColor = true;
                }
            }

            public bool Fill
            {
                get
                {
                    return mFill;
                }
                set
                {
                    mFill = value;
                    HasFill = true;
                }
            }

            public int Width
            {
                get
                {
                    return mWidth;
                }
                set
                {
                    mWidth = value;
                    HasWidth = true;
                }
            }

            public string Icon
            {
                get
                {
                    return mIcon;
                }
                set
                {
                    mIcon = value;
                    HasIcon = true;
                }
            }
        }

        /// <summary>
        /// A single Placemark. PlacemarkType chooses the geometry elements through ShapeTags, the
        /// location list supplies the coordinates text, and Style, Name and Description are emitted
        /// only when they were set.
        /// </summary>
        public class KmlPlacemark
        {

            public const string STYLE_TAG = "styleUrl";
            public const string NAME_TAG = "name";
            public const string DESCRIPTION_TAG = "description";
            public const string COORDINATES_TAG = "coordinates";

            private const string OUTER_BOUNDARY_TAG = "outerBoundaryIs";
            private const string LINEAR_RING_TAG = "LinearRing";

            /// <summary>
            /// Types are compared by Value, not by reference. Label shares the Point element name,
            /// so a label is written as an ordinary Point geometry and differs only in the style
            /// and name the caller gives it.
            /// </summary>
            public class Type
            {
                private Type(string value)
                {
                    this.Value = value;
                }

                public string Value { get; }

                public static Type Polygon = new Type("Polygon");
                public static Type Point = new Type("Point");
                public static Type Line = new Type("LineString");
                public static Type Label = new Type("Point");
            }

            /// <summary>
            /// Holds the caller's list reference, not a copy, so changes to that list before
            /// addPlacemark runs appear in the output.
            /// </summary>
            private List<MapGenerator.Location> mLocations;

            /// <summary>
            /// Coordinates in KML order, longitude before latitude, with invariant culture so a
            /// decimal comma never appears. A polygon of more than two points repeats its first
            /// point at the end to close the ring, so a triangle yields four pairs; a line stays
            /// open. An empty string here makes addPlacemark skip the placemark.
            /// </summary>
            public string KmlLocationList
            {
                get
                {
                    string locs = "";
                    if (mLocations == null)
                    {
                        return locs;
                    }
                    MapGenerator.Location first = null;
                    foreach (MapGenerator.Location loc in mLocations)
                    {
                        if (first == null)
                        {
                            first = loc;
                        }
                        // Each pair is followed by a space, so an open line ends with a trailing
                        // space.
                        locs += loc.Longitude.ToString(CultureInfo.InvariantCulture) + "," +
                              loc.Latitude.ToString(CultureInfo.InvariantCulture) + " ";
                    }
                    if (mLocations.Count > 2 && PlacemarkType.Value == Type.Polygon.Value)
                    {
                        locs += first.Longitude.ToString(CultureInfo.InvariantCulture) + "," +
                                first.Latitude.ToString(CultureInfo.InvariantCulture);
                    }

                    return locs;
                }
            }

            private string mStyle;
            /// <summary>
            /// Raised by the Style setter. addPlacemark writes a styleUrl only when this is true.
            /// </summary>
            public bool HasStyle;

            public string Style
            {
                get
                {
                    return mStyle;
                }
                set
                {
                    mStyle = value;
                    HasStyle = true;
                }
            }

            private string mName;
            public bool HasName;

            public string Name
            {
                get
                {
                    return mName;
                }
                set
                {
                    mName = value;
                    HasName = true;
                }
            }

            private string mDescription;
            public bool HasDescription;

            public string Description
            {
                get
                {
                    return mDescription;
                }
                set
                {
                    mDescription = value;
                    HasDescription = true;
                }
            }

            public KmlPlacemark(Type type, List<MapGenerator.Location> locations)
            {
                this.PlacemarkType = type;
                this.mLocations = locations;
            }

            /// <summary>
            /// Wraps the single location in a one-element list. A null location would raise
            /// NullReferenceException later, when KmlLocationList reads its Longitude.
            /// </summary>
            public KmlPlacemark(Type type, MapGenerator.Location location)
            {
                this.PlacemarkType = type;
                this.mLocations = new List<MapGenerator.Location>() { location };
            }

            /// <summary>
            /// Copies the GeoLocation's ParsedLatitude and ParsedLongitude into a Location and
            /// chains to the single-location constructor.
            /// </summary>
            public KmlPlacemark(Type type, GeoLocation location) : this(type, new MapGenerator.Location
            {
                Latitude = location.ParsedLatitude,
                Longitude = location.ParsedLongitude,
            })
            { }

            public Type PlacemarkType;

            /// <summary>
            /// Element names from outermost to innermost, which addPlacemark nests each inside the
            /// previous. A polygon becomes Polygon, outerBoundaryIs, LinearRing, coordinates. A
            /// point, label or line becomes its Value followed by coordinates. A new list is built
            /// on every read.
            /// </summary>
            public List<string> ShapeTags
            {
                get
                {
                    if (PlacemarkType.Value == Type.Polygon.Value)
                    {
                        return new List<string>
                        {
                            KmlPlacemark.Type.Polygon.Value,
                            OUTER_BOUNDARY_TAG,
                            LINEAR_RING_TAG,
                            COORDINATES_TAG
                        };
                    }
                    return new List<string>
                    {
                        PlacemarkType.Value,
                        COORDINATES_TAG
                    };
                }
            }

        }

        private XmlElement docNode;

        /// <summary>
        /// An empty name, the default, adds no name element to the Document.
        /// </summary>
        public KmlDocument(string name = "")
        {
            XmlDeclaration xmldecl;
            xmldecl = this.CreateXmlDeclaration("1.0", "UTF-8", null);
            // The document is still empty here, so DocumentElement is null and InsertBefore
            // appends the declaration as the first node, ahead of the root added next.
            this.InsertBefore(xmldecl, this.DocumentElement);

            // create the kml node root node; it and every element below it are in the KML 2.2
            // namespace
            XmlElement kmlRoot = CreateElement("kml", KML_NAMESPACE);
            kmlRoot.SetAttribute("xmlns", KML_NAMESPACE);
            kmlRoot.SetAttribute("xmlns:gx", "http://www.google.com/kml/ext/2.2");
            this.AppendChild(kmlRoot);

            // create the document node
            docNode = CreateElement(DOC_TAG, KML_NAMESPACE);
            kmlRoot.AppendChild(docNode);

            // add parameters to the document
            if (name.Length > 0)
            {
                addChild(NAME_TAG, name, docNode);
            }
        }

        /// <summary>
        /// XmlText escapes characters such as &lt; and &amp; when the document is serialised, so
        /// names and descriptions may contain them.
        /// </summary>
        private void addTextToChild(string text, XmlElement targetNode)
        {
            XmlText textNode = CreateTextNode(text);
            targetNode.AppendChild(textNode);
        }

        private XmlElement addChild(string tagName, XmlElement targetNode)
        {
            XmlElement child = CreateElement(tagName, KML_NAMESPACE);
            targetNode.AppendChild(child);
            return child;
        }

        private XmlElement addChild(string tagName, string text, XmlElement targetNode)
        {
            XmlElement child = addChild(tagName, targetNode);

            addTextToChild(text, child);

            return child;
        }

        private XmlElement addChild(string tagName, bool value, XmlElement targetNode)
        {
            return addChild(tagName, ((value) ? TRUE : FALSE), targetNode);
        }

        /// <summary>
        /// Builds the Style element with its id and adds one sub-style element per entry, each
        /// holding only its flagged values. Example: a LineStyle with Color and Width set yields a
        /// LineStyle containing color and width children, and no fill or Icon. The finished Style
        /// goes straight under Document, beside the folders.
        /// </summary>
        public void addStyle(KmlStyle style)
        {
            XmlElement styleNode = CreateElement(STYLE_TAG, KML_NAMESPACE);
            styleNode.SetAttribute(ID, style.Id);

            foreach (var subStyle in style.SubStyles)
            {
                XmlElement subStyleNode = CreateElement(subStyle.StyleTag.Value, KML_NAMESPACE);

                if (subStyle.HasColor)
                {
                    addChild(KmlSubStyle.COLOR_TAG, subStyle.Color, subStyleNode);
                }
                if (subStyle.HasFill)
                {
                    addChild(KmlSubStyle.FILL_TAG, subStyle.Fill, subStyleNode);
                }
                if (subStyle.HasWidth)
                {
                    addChild(KmlSubStyle.WIDTH_TAG, subStyle.Width.ToString(), subStyleNode);
                }
                if (subStyle.HasIcon)
                {
                    addChild(KmlSubStyle.ICON_TAG, subStyle.Icon, subStyleNode);
                }
                styleNode.AppendChild(subStyleNode);
            }
            docNode.AppendChild(styleNode);
        }

        /// <summary>
        /// Returns without adding anything when the placemark is null or its coordinate text is
        /// empty, for example when it was built from a null or empty location list. Child order is
        /// styleUrl, name, description, then the geometry chain.
        /// </summary>
        public void addPlacemark(KmlPlacemark placemark, XmlElement targetNode)
        {
            if (placemark == null || string.IsNullOrEmpty(placemark.KmlLocationList))
            {
                return;
            }

            XmlElement plNode = CreateElement(PLACEMARK_TAG, KML_NAMESPACE);

            if (placemark.HasStyle)
            {
                addChild(KmlPlacemark.STYLE_TAG, placemark.Style, plNode);
            }

            if (placemark.HasName)
            {
                addChild(KmlPlacemark.NAME_TAG, placemark.Name, plNode);
            }

            if (placemark.HasDescription)
            {
                addChild(KmlPlacemark.DESCRIPTION_TAG, placemark.Description, plNode);
            }
            // cur moves one level deeper on each tag, which produces the nesting that ShapeTags
            // lists.
            var cur = plNode;
            for (var i = 0; i < placemark.ShapeTags.Count; i++)
            {
                //handle the coordinates node
                if (placemark.ShapeTags[i] == KmlPlacemark.COORDINATES_TAG)
                {
                    // coordinates is the last tag in every ShapeTags list, so the coordinate text
                    // always lands in the innermost element.
                    cur = addChild(placemark.ShapeTags[i], cur);
                    addTextToChild(placemark.KmlLocationList, cur);
                }
                else
                {
                    //other nodes, such as the polygon for picking out shape
                    cur = addChild(placemark.ShapeTags[i], cur);
                }
            }

            // The placemark is attached to the target only after it is fully built.
            targetNode.AppendChild(plNode);
        }

        /// <summary>
        /// Appends a named Folder under Document, in call order. The returned element is meant to
        /// be passed as the target to addPlacemark.
        /// </summary>
        public XmlElement addFolder(string name)
        {
            XmlElement folderNode = addChild(FOLDER_TAG, docNode);
            addChild(NAME_TAG, name, folderNode);

            return folderNode;
        }
    }
}
