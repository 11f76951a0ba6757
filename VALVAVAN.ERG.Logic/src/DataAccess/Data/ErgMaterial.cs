/*
 * Holds one material's identity (id, name, UN number, locale) and loads its related data on first
 * use: the guide page when GuidePage is read, the water-reactive, TIH and chemical-weapon flags
 * with the formula when one of those is read, and the Tiipad and Table 3 distance rows, cached per
 * unit system and, for Table 3, per locale. getDistance turns these into a ProtectiveDistance:
 * Table 3 rows for large spills when rows and Table3Options are present, else Tiipad rows when the
 * material has Tiipad data, else the guide page's own distances. It then adds the guide page's
 * fire distance. WriteXml stores only name, UN number, identifier type and locale, and ReadXml
 * rebuilds the rest by looking the material up again, accepting either this layout or an older
 * attribute layout. Equality and hashing use MaterialId alone.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Text;
using VALVAVAN.ERG.Logic.Util;
using System.Xml.Serialization;
using VALVAVAN.ERG.Logic.DataAccess.DAO;
using VALVAVAN.ERG.Logic.DataAccess.Util;
using System.Xml;
using System.Linq;
using VALVAVAN.ERG.Logic.Formatters;

namespace VALVAVAN.ERG.Logic.DataAccess.Data
{
    /// <summary>
    /// The DataMember properties make up the data contract; Formula, GuidePage, MayPolymerize and
    /// the cached distance lists are not part of it.
    /// </summary>
    [DataContract()]
    public class ErgMaterial : Mappable
    {
        /// <summary>
        /// Child element names written by WriteXml and read by ReadXml; the reader accepts these
        /// children in any order.
        /// </summary>
        private const string MATERIAL_NAME_ELEMENT = "Name";
        private const string MATERIAL_UN_NUMBER_ELEMENT = "UnNumber";
        private const string MATERIAL_TYPE_ELEMENT = "Type";
        /// <summary>
        /// Attribute names of the older layout; ReadXml takes that path only when all three are
        /// present on the element.
        /// </summary>
        private const string LEGACY_NAME_ATTRIBUTE = "MaterialName";
        private const string LEGACY_UN_NUMBER_ATTRIBUTE = "MaterialUn";
        private const string LEGACY_MATERIAL_TYPE_ATTRIBUTE = "TypeId";

        /// <summary>
        /// A UN number counts as valid only when it is strictly greater than this, so both 0 and 1
        /// mean the material has no UN number.
        /// </summary>
        public const int MIN_UN_NUMBER = 1;

        private static log4net.ILog logger = VALVAVAN.ERG.Logic.Util.ErgLogManager.GetLogger(typeof(ErgMaterial));

        [DataMember]
        public UFLocale.Locale Locale { get; set; }
        [DataMember]
        public int MaterialId { get; set; }

        /// <summary>
        /// Shows the UN number when the identifier type is unna, e.g. UnNumber 1005 gives "1005";
        /// any other type shows Name.
        /// </summary>
        public string DisplayIdentifier
        {
            get
            {
                if (IdentifierType == MaterialIdentifierType.unna)
                {
                    return UnNumber.ToString();
                }
                return Name;
            }
        }

        [XmlIgnore]
        public string Formula { get; set; }
        [DataMember]
        public string Name { get; set; }

        private ErgGuidePage mGuidePage;
        [XmlIgnore]
        public ErgGuidePage GuidePage
        {
            get
            {
                // Loaded once from GuidePageNumber, and MayPolymerize is copied onto the page only
                // at that load; a page given through the setter keeps its own value.
                if (mGuidePage == null)
                {

                    mGuidePage = GuidePageDAO.FindUnique(GuidePageNumber);
                    mGuidePage.MayPolymerize = MayPolymerize;
                }
                return mGuidePage;
            }
            set
            {
                mGuidePage = value;
            }
        }
        private int mGuidePageNumber;
        [DataMember]
        public int GuidePageNumber
        {
            get
            {
                // Zero counts as unset, so the number is taken from a guide page already loaded.
                // Without one it stays zero, as GuidePage's getter loads by this number.
                if (mGuidePageNumber == 0 && mGuidePage != null)
                {
                    mGuidePageNumber = GuidePage.GuidePageNumber;
                }
                return mGuidePageNumber;
            }
            set
            {
                mGuidePageNumber = value;
            }
        }
        [DataMember]
        public bool HasGreenPage { get; set; }
        /// <summary>
        /// The setter discards its value, so the flag is always computed; a true HasGreenPage
        /// short-circuits before the flag getters, which otherwise may start the lazy load of
        /// non-display fields.
        /// </summary>
        [DataMember]
        public bool HasTiipadData { get { return HasGreenPage || IsWaterReactive || IsTih || IsChemWeapon; } set { } }

        /// <summary>
        /// Materials associated with a UN number
        /// have UN numbers > 1.
        /// </summary>
        public bool HasValidUn { get { return UnNumber > MIN_UN_NUMBER; } }

        /// <summary>
        /// Backing fields for IsChemWeapon, IsTih and IsWaterReactive; each getter first fills them
        /// from ErgMaterialDAO unless mNonDisplayFieldsInitialized is set, while the setters write
        /// the field without any load.
        /// </summary>
        private bool mIsChemWeapon;
        [DataMember]
        public bool IsChemWeapon
        {
            get
            {
                PopulateNonDisplayFields();
                return mIsChemWeapon;
            }
            set { mIsChemWeapon = value; }
        }

        [DataMember]
        public MaterialIdentifierType IdentifierType { get; set; } = MaterialIdentifierType.name;

        private bool mIsTih;
        [DataMember]
        public bool IsTih
        {
            get
            {
                PopulateNonDisplayFields();
                return mIsTih;
            }
            set { mIsTih = value; }
        }
        private bool mIsWaterReactive;
        [DataMember]
        public bool IsWaterReactive
        {
            get
            {
                PopulateNonDisplayFields();
                return mIsWaterReactive;
            }
            set { mIsWaterReactive = value; }
        }
        [XmlIgnore]
        public bool MayPolymerize { get; set; }
        /// <summary>
        /// Set by Populate, SetNonDisplayFields or the first lazy load; once true, the three flags
        /// and Formula are not loaded from the DAO again.
        /// </summary>
        private bool mNonDisplayFieldsInitialized;

        [DataMember]
        public int UnNumber { get; set; }

        public ErgMaterial() { }

        /// <summary>
        /// Sets every field including the non-display ones, so later flag reads make no DAO call.
        /// </summary>
        public ErgMaterial(int materialId, String name, String formula, int unNumber, int guidePageNumber,
            bool isWaterReactive, bool isTih, bool isChemicalWeapon, bool mayPolymerize, VALVAVAN.ERG.Logic.Util.UFLocale.Locale locale)
        {
            Populate(materialId, name, formula, unNumber, guidePageNumber, isWaterReactive, isTih, isChemicalWeapon, mayPolymerize, locale);
        }

        /// <summary>
        /// Leaves the three flags and Formula unset, so the first read of one of them, or of
        /// HasTiipadData without a green page, loads them through ErgMaterialDAO.
        /// </summary>
        public ErgMaterial(int materialId, String name, int unNumber, int guidePageNumber, MaterialIdentifierType identifierType, bool hasGreenPage, bool mayPolymerize, VALVAVAN.ERG.Logic.Util.UFLocale.Locale locale)
        {
            MaterialId = materialId;
            Name = name;
            UnNumber = unNumber;
            GuidePageNumber = guidePageNumber;
            IdentifierType = identifierType;
            HasGreenPage = hasGreenPage;
            MayPolymerize = mayPolymerize;
            Locale = locale;
        }

        /// <summary>
        /// Overwrites identity and flags but not IdentifierType or HasGreenPage; marking the fields
        /// initialized at the end keeps a later lazy load from overwriting the values just given.
        /// </summary>
        public void Populate(int materialId, String name, String formula, int unNumber, int guidePageNumber,
            bool isWaterReactive, bool isTih, bool isChemicalWeapon, bool mayPolymerize, VALVAVAN.ERG.Logic.Util.UFLocale.Locale locale)
        {
            MaterialId = materialId;
            Name = name;
            Formula = formula;
            UnNumber = unNumber;
            GuidePageNumber = guidePageNumber;
            IsWaterReactive = isWaterReactive;
            IsTih = isTih;
            IsChemWeapon = isChemicalWeapon;
            MayPolymerize = mayPolymerize;
            Locale = locale;
            mNonDisplayFieldsInitialized = true;
        }

        /// <summary>
        /// Reading the source's flag getters may first run the source's own lazy load, and its
        /// GuidePageNumber getter may take the number from its loaded guide page.
        /// </summary>
        public void PopulateFromMaterial(ErgMaterial material)
        {
            Populate(material.MaterialId, material.Name, material.Formula, material.UnNumber, material.GuidePageNumber,
                material.IsWaterReactive, material.IsTih, material.IsChemWeapon, material.MayPolymerize, material.Locale);
        }

        /// <summary>
        /// Builds the isolation, protective-action and fire distances with their labels from one of
        /// three sources, tried in order: Table 3 rows, Tiipad rows, then the guide page.
        /// </summary>
        public ProtectiveDistance getDistance(UnitSystem unitSystem, TiipadOptions tiipadOptions, Table3Options t3Options,
            UFLocale.Locale locale)
        {
            // Set before any Resource string is read, so the sentence templates below come in the
            // requested locale.
            Resource.Culture = UFLocale.asCultureInfo(locale);
            ProtectiveDistance returnValue = new ProtectiveDistance();
            // Fetched even when a later branch supplies the distances, because the fire distance
            // at the end comes from the guide page.
            ErgGuideDistance guideDistance = this.GuidePage.Distance(unitSystem);
            GuideDistanceFormatter preferredFormatter = new GuideDistanceFormatter(UFLocale.preferred);

            // HasTable3Data runs before the null check on t3Options, so the Table 3 rows are
            // loaded and cached even when no options are given.
            if (tiipadOptions.SpillSize == SpillSize.large && this.HasTable3Data(unitSystem, locale) && t3Options != null)
            {
                // Takes the row whose container type name matches the requested one, else the
                // first row; the repeated Table3Distances calls reuse the cached list.
                ErgTable3 table3 = this.Table3Distances(unitSystem, locale)
                    .FirstOrDefault(x => x.ContainerType.ContainerTypeName == t3Options.ErgContainerName) ??
                    Table3Distances(unitSystem, locale)[0];
                // Labels in this branch use the material's own Locale, not the locale argument.
                ErgTable3DistanceFormatter localFormatter = new ErgTable3DistanceFormatter(this.Locale);

                returnValue.setIsolationDistance(table3.metricDistance.IsolateDist, table3.metricDistance.IsolationUnit);
                returnValue.IsolationZoneRadiusLabel = localFormatter.IsolationDistance(table3);

                returnValue.setProtectionDistance(table3.metricDistance.getProtection(tiipadOptions.TimeOfDay, t3Options.WindSpeed), table3.metricDistance.ProtectionUnit);
                returnValue.ProtectiveActionDistanceLabel = localFormatter.ProtectionDistance(table3, tiipadOptions.TimeOfDay, t3Options.WindSpeed);

                // Downwind evacuation is inferred when the protective distance exceeds the
                // isolation radius, e.g. 1.6 against 0.5 gives true, while equal values give
                // false.
                returnValue.IsDownwindEvac = returnValue.ProtectiveActionDistance > returnValue.IsolationZoneRadius;
                returnValue.Label = string.Format(Resource.TiipadDistanceSentence,
                    returnValue.IsolationZoneRadiusLabel, returnValue.ProtectiveActionDistanceLabel);
                returnValue.IsTable3DataAvailable = true;
                returnValue.SelectedContainerType = table3.ContainerType;
                // Lists the container types of all rows, not only the selected one.
                returnValue.Table3ContainerTypeList = this.Table3Distances(unitSystem, locale).Select(d => d.ContainerType).ToList();
            }
            else if (this.HasTiipadData && this.GetTiipad(tiipadOptions.WhereSpilled, unitSystem) != null)
            {
                // A material flagged for TIH data that has no TIH rows takes the guide page's
                // distances below.
                ErgTiipadDistance tiipadDistance = this.GetTiipad(tiipadOptions.WhereSpilled, unitSystem);
                TiipadDistanceFormatter tiipadFormatter = new TiipadDistanceFormatter(this.Locale);
                // Either value may be null for the given spill size or time of day; that distance
                // and its label are then left unset.
                double? isolationDistance = tiipadDistance.MetricDistances.isolation(tiipadOptions.SpillSize);
                double? protectionDistance = tiipadDistance.MetricDistances.protection(tiipadOptions.TimeOfDay, tiipadOptions.SpillSize);

                if (isolationDistance.HasValue)
                {
                    returnValue.setIsolationDistance(isolationDistance.Value, tiipadDistance.MetricDistances.IsolationUnit);
                    returnValue.IsolationZoneRadiusLabel = tiipadFormatter.isolationDistance(tiipadDistance, tiipadOptions.SpillSize);
                }
                if (protectionDistance.HasValue)
                {
                    returnValue.setProtectionDistance(protectionDistance.Value, tiipadDistance.MetricDistances.ProtectionUnit);
                    returnValue.ProtectiveActionDistanceLabel = tiipadFormatter.protectionDistance(tiipadDistance, tiipadOptions.TimeOfDay, tiipadOptions.SpillSize);
                }
                // The combined sentence needs both labels; with only one, Label stays unset while
                // that single label is still filled.
                if (returnValue.IsolationZoneRadiusLabel != null && returnValue.ProtectiveActionDistanceLabel != null)
                {
                    returnValue.Label = string.Format(Resource.TiipadDistanceSentence,
                        returnValue.IsolationZoneRadiusLabel, returnValue.ProtectiveActionDistanceLabel);
                }
                returnValue.IsDownwindEvac = returnValue.ProtectiveActionDistance > returnValue.IsolationZoneRadius;
            }
            else
            {
                // The guide page path assigns the values directly rather than through the
                // unit-taking setters used above.
                returnValue.IsolationZoneRadius = guideDistance.MetricDistances.IsolationDistance;
                returnValue.IsolationZoneRadiusLabel = preferredFormatter.IsolationDistance(guideDistance);

                if (guideDistance.EvacuationDistance.HasValue)
                {
                    returnValue.ProtectiveActionDistance = guideDistance.MetricDistances.EvacuationDistance.Value;
                    returnValue.ProtectiveActionDistanceLabel = preferredFormatter.EvacuationDistance(guideDistance);
                }
                if (guideDistance.EvacuationDistanceIsDownwind.HasValue)
                {
                    returnValue.IsDownwindEvac = guideDistance.EvacuationDistanceIsDownwind.Value;
                }
                // Starts with the isolation-only sentence and replaces it when an evacuation label
                // exists; the suffix says downwind only when EvacuationDistanceIsDownwind is true,
                // and all directions when it is false or null.
                StringBuilder returnValueLabel = new StringBuilder(string.Format(Resource.GuidePageDistanceSentenceIsolationOnly,
                    returnValue.IsolationZoneRadiusLabel));
                if (returnValue.ProtectiveActionDistanceLabel != null)
                {
                    returnValueLabel = new StringBuilder(string.Format(Resource.GuidePageDistanceSentenceIsolationAndEvacuation,
                        returnValue.IsolationZoneRadiusLabel,
                        returnValue.ProtectiveActionDistanceLabel,
                        (guideDistance.EvacuationDistanceIsDownwind.HasValue && guideDistance.EvacuationDistanceIsDownwind.Value ? Resource.GuidePageDistanceSuffixDownwind : Resource.GuidePageDistanceSuffixAllDirections)));
                }
                returnValue.Label = returnValueLabel.ToString();
            }

            // Fire distance is added after every branch, but only when the guide page has both a
            // fire distance value and its unit.
            if (guideDistance != null)
            {
                if (guideDistance.MetricDistances.FireDistance.HasValue
                    && guideDistance.MetricDistances.FireDistanceUnit != null)
                {
                    returnValue.setFireDistance(guideDistance.MetricDistances.FireDistance.Value, guideDistance.MetricDistances.FireDistanceUnit);
                    returnValue.FireDistanceLabel = preferredFormatter.FireDistance(guideDistance);
                    if (guideDistance.FireDistanceSentence != null && guideDistance.FireDistanceSentence.Text != null)
                    {
                        // The fire sentence text is passed through
                        // LocalizedNumberExtractionFormatter with the requested unit system and
                        // locale.
                        returnValue.FireDistanceSentence = new LocalizedNumberExtractionFormatter(unitSystem, locale).Format(guideDistance.FireDistanceSentence.Text);
                    }
                }
            }
            // Reading IsWaterReactive here may run the lazy load of non-display fields.
            returnValue.IsWaterReactive = this.IsWaterReactive;
            return returnValue;
        }

        /// <summary>
        /// Returns null when no rows exist for the unit system; otherwise a water spill picks the
        /// first water-reactive row, any other spill the first non-water-reactive row, and the
        /// first row is taken when none match.
        /// </summary>
        public ErgTiipadDistance GetTiipad(WhereSpilled whereSpilled, UnitSystem unitSystem)
        {
            List<ErgTiipadDistance> tiipads = this.Tiipads(unitSystem);
            if (tiipads == null || tiipads.Count <= 0)
            {
                return null;
            }
            ErgTiipadDistance returnValue = tiipads.FirstOrDefault(
                x => x.IsWaterReactive == (whereSpilled == WhereSpilled.water));
            if (returnValue != null)
            {
                return returnValue;
            }
            return tiipads[0];
        }

        /// <summary>
        /// True only when at least one row exists, since Table3Distances turns an empty list into
        /// null.
        /// </summary>
        public bool HasTable3Data(UnitSystem unitSystem, VALVAVAN.ERG.Logic.Util.UFLocale.Locale locale)
        {
            return Table3Distances(unitSystem, locale) != null;
        }

        /// <summary>
        /// Fills the fields only when nothing has set them yet, so values from Populate or an
        /// earlier load win; either way the fields count as initialized afterwards.
        /// </summary>
        public void SetNonDisplayFields(bool isWaterReactive, bool isTih, bool isChemWeapon, String formula)
        {
            if (!mNonDisplayFieldsInitialized)
            {
                mIsWaterReactive = isWaterReactive;
                mIsTih = isTih;
                mIsChemWeapon = isChemWeapon;
                Formula = formula;
            }
            mNonDisplayFieldsInitialized = true;
        }

        /// <summary>
        /// Always empty, and the setter discards its value.
        /// </summary>
        [XmlIgnore]
        public string CASNumber { get { return ""; } set { } }

        /// <summary>
        /// The material forms a list of one, so GetUnNumberList gives a single string, e.g. "1005";
        /// an invalid UN such as 0 still gives "0".
        /// </summary>
        public List<ErgMaterial> ErgMaterialList()
        {
            return new List<ErgMaterial>() { this };
        }

        public string GetMappableName()
        {
            return Name;
        }

        /// <summary>
        /// No override is computed here; the result is always null.
        /// </summary>
        public ProtectiveDistance GetOverriddenDistance(UnitSystem unitSystem, UFLocale.Locale locale, TiipadOptions tiipadOptions, Table3Options t3Options)
        {
            return null;
        }

        public List<string> GetUnNumberList()
        {
            return ErgMaterialList().Select(m => m.UnNumber.ToString()).ToList();
        }

        [XmlIgnore]
        private List<ErgTiipadDistance> tiipads;
        /// <summary>
        /// The list is reloaded when absent or when any cached row has another unit system; an
        /// empty result has no rows to compare, so it stays cached even after the unit system
        /// changes.
        /// </summary>
        public List<ErgTiipadDistance> Tiipads(UnitSystem unitSystem)
        {
            if (tiipads == null || tiipads.Exists(tiipad => tiipad.UnitSystem != unitSystem))
            {
                tiipads = ErgTiipadDistanceDAO.Find(this, unitSystem);
            }
            return tiipads;
        }
        [XmlIgnore]
        private List<ErgTable3> table3Distances;
        private UFLocale.Locale table3DistancesLocale;
        /// <summary>
        /// Same caching as Tiipads with the locale as an added key; an empty list is cached but
        /// returned as null, so HasTable3Data and getDistance treat it as no data.
        /// </summary>
        public List<ErgTable3> Table3Distances(UnitSystem unitSystem, VALVAVAN.ERG.Logic.Util.UFLocale.Locale locale)
        {
            if (table3Distances == null || table3DistancesLocale != locale || table3Distances.Exists(table3 => table3.UnitSystem != unitSystem))
            {
                table3Distances = ErgTable3DAO.Find(this, unitSystem, locale);
                table3DistancesLocale = locale;
            }
            if (table3Distances.Count <= 0)
            {
                return null;
            }
            return table3Distances;
        }

        /// <summary>
        /// E.g. 1005 is valid, while 1 and 0 are not.
        /// </summary>
        public static bool IsValidUn(int unNumber)
        {
            return unNumber > MIN_UN_NUMBER;
        }

        /// <summary>
        /// Text that does not parse as an int gives false; "1005" gives true, "abc" and "1" give
        /// false.
        /// </summary>
        public static bool IsValidUn(string unNumber)
        {
            int unNumberInt;
            return int.TryParse(unNumber, out unNumberInt) && IsValidUn(unNumberInt);
        }

        /// <summary>
        /// Populates non-display fields if any have not yet been initialized.
        /// </summary>
        private void PopulateNonDisplayFields()
        {
            // The DAO call fills the backing fields of this instance; the flag is set after it, so
            // once a load has completed it is not run again.
            if (!mNonDisplayFieldsInitialized)
            {
                ErgMaterialDAO.populateNonDisplayFields(this);
            }
            mNonDisplayFieldsInitialized = true;
        }
        /// <summary>
        /// Reads one ErgMaterial element and rebuilds the material by looking it up with
        /// ErgMaterialDAO; only name, UN number, identifier type and locale come from the XML.
        /// </summary>
        public static ErgMaterial ReadXml(XmlReader reader)
        {
            ErgMaterial returnValue = new ErgMaterial();
            bool readSuccessful = false;

            String name = null;
            int? unNumber = null;
            MaterialIdentifierType? identifierType = null;
            // Falls back to en when the element has no locale child.
            UFLocale.Locale locale = UFLocale.Locale.en;

            reader.MoveToContent();
            bool isEmptyElement = reader.IsEmptyElement;
            

            if (reader[LEGACY_NAME_ATTRIBUTE] != null && reader[LEGACY_UN_NUMBER_ATTRIBUTE] != null
                && reader[LEGACY_MATERIAL_TYPE_ATTRIBUTE] != null) // we're working with an old serialization scheme
            {
                try
                {
                    // The legacy lookup passes no locale, unlike the lookup for the current
                    // layout.
                    ErgMaterial material = ErgMaterialDAO.FindMaterialByUnAndName(reader[LEGACY_UN_NUMBER_ATTRIBUTE],
                        reader[LEGACY_NAME_ATTRIBUTE]);
                    returnValue.PopulateFromMaterial(material);
                    try
                    {
                        // A type that does not parse is logged and IdentifierType keeps its
                        // default, name.
                        returnValue.IdentifierType = (MaterialIdentifierType)Enum.Parse(typeof(MaterialIdentifierType), reader[LEGACY_MATERIAL_TYPE_ATTRIBUTE]);
                    }
                    catch (Exception ex)
                    {
                        logger.Error("Deserialization error: Material identifier type was unrecognized", ex);
                    }
                    // A legacy element is empty or a start and end tag; any failure is logged and
                    // the method returns an empty material without throwing.
                    reader.ReadStartElement();
                    if (!isEmptyElement)
                    {
                        reader.ReadEndElement();
                    }
                    readSuccessful = true;
                }
                catch (Exception ex)
                {
                    logger.Error("Error upgrading legacy material to new serialization scheme", ex);
                    // Moves past the element that failed, so a reader of several materials goes on
                    // with the next one.
                    if (reader.IsStartElement(returnValue.GetType().Name))
                    {
                        reader.Skip();
                    }
                }
            }
            else
            {
                // An empty element sets nothing and ends in the XmlException below; for a
                // non-empty one, each child read moves the reader on until it stands on the
                // closing ErgMaterial tag.
                reader.ReadStartElement();

                if (!isEmptyElement)
                {
                    // Any child other than the four known names throws; a repeated child
                    // overwrites the value read earlier.
                    while (reader.Name != returnValue.GetType().Name)
                    {
                        if (reader.Name == MATERIAL_NAME_ELEMENT)
                        {
                            name = reader.ReadElementContentAsString();
                        }
                        else if (reader.Name == MATERIAL_TYPE_ELEMENT)
                        {
                            try
                            {
                                identifierType = (MaterialIdentifierType)Enum.Parse(typeof(MaterialIdentifierType), reader.ReadElementContentAsString());
                            }
                            catch (Exception ex)
                            {
                                logger.Error("Deserialization error: Material identifier type was unrecognized", ex);
                            }
                        }
                        else if (reader.Name == MATERIAL_UN_NUMBER_ELEMENT)
                        {
                            try
                            {
                                // A UN number that is not an int is logged and left null, and the
                                // lookup then goes by name only. The element is read whole first.
                                unNumber = XmlConvert.ToInt32(reader.ReadElementContentAsString());
                            }
                            catch (Exception ex)
                            {
                                logger.Error("Deserialization error: UN number couldn't be parsed as an int", ex);
                            }
                        }
                        else if (reader.Name == typeof(UFLocale).Name)
                        {
                            // The locale child is named after the UFLocale type and read by
                            // UFLocale.ReadXml; a locale it cannot recognize aborts the whole
                            // read.
                            UFLocale.Locale? parsedLocale = UFLocale.ReadXml(reader);
                            if (parsedLocale != null)
                            {
                                locale = (UFLocale.Locale)parsedLocale;
                            }
                            else
                            {
                                throw new XmlException("Deserialization error: Locale was unrecognized");
                            }
                        }
                        else
                        {
                            throw new XmlException(String.Format(
                                "Unknown element name included in the serialized ErgMaterial: {0}", reader.Name));
                        }
                    }
                    reader.ReadEndElement();

                    // Without a Name child no lookup is made and the material keeps its default
                    // values, yet the read still counts as successful.
                    if (name != null)
                    {
                        // A missing or unparsed UN number is passed as null, so the lookup goes by
                        // name and locale.
                        ErgMaterial material = ErgMaterialDAO.FindMaterialByUnAndName(unNumber != null ? ((int)unNumber).ToString() : null,
                            name, locale);
                        returnValue.PopulateFromMaterial(material);
                    }
                    // Applied after the lookup, since PopulateFromMaterial does not copy
                    // IdentifierType.
                    if (identifierType != null)
                    {
                        returnValue.IdentifierType = (MaterialIdentifierType)identifierType;
                    }
                    readSuccessful = true;
                }
                // Still false here only when the element was empty.
                if (!readSuccessful)
                {
                    throw new XmlException("Unable to deserialize ErgMaterial");
                }
            }
            return returnValue;
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement(typeof(ErgMaterial).Name);
            writer.WriteElementString(MATERIAL_NAME_ELEMENT, Name);
            // Because UN numbers of 1 or less are omitted, a round trip looks such a material up
            // with a null UN number.
            if (this.HasValidUn)
            { // UN numbers should only be specified when it's relevant
                writer.WriteElementString(MATERIAL_UN_NUMBER_ELEMENT, UnNumber.ToString());
            }
            writer.WriteElementString(MATERIAL_TYPE_ELEMENT, IdentifierType.ToString());
            // Written last here, but ReadXml accepts it in any position.
            UFLocale.WriteXml(Locale, writer);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Identity is MaterialId alone, so the same id in two locales or under different names
        /// compares equal; GetHashCode matches this.
        /// </summary>
        public override bool Equals(Object obj)
        {
            return obj != null && obj is ErgMaterial && this.MaterialId == (obj as ErgMaterial).MaterialId;
        }

        public override int GetHashCode()
        {
            return this.MaterialId;
        }

        /// <summary>
        /// Provides for the comparison between a pair of ErgMaterials by their UN.
        /// If the 2 materials don't have a UN, material name comparison is used instead.
        /// </summary>
        /// <param name="material1">first material to compare</param>
        /// <param name="material2">second material to compare</param>
        /// <returns>negative if material1 < material2,
        /// 0 if material1 == material 2,
        /// or positive if material1 > material2</returns>
        public static int CompareByUn(ErgMaterial material1, ErgMaterial material2)
        {
            // Orders by UN number, then by Name when UN numbers are equal, e.g. 1005 against 1017
            // gives -12, and two materials both with UN 0 compare by name.
            if (material1.UnNumber != material2.UnNumber)
            {
                return material1.UnNumber - material2.UnNumber;
            }
            return material1.Name.CompareTo(material2.Name);
        }
    }
}
