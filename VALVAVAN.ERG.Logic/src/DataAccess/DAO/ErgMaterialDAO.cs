using System.Collections.Generic;
using System.Data;
using System.Linq;
using VALVAVAN.ERG.Logic.DataAccess.Data;
using VALVAVAN.ERG.Logic.DataAccess.Util;
using static VALVAVAN.ERG.Logic.Util.UFLocale;

namespace VALVAVAN.ERG.Logic.DataAccess.DAO
{
    /// <summary>
    /// Reads materials. One erg_material row holds one material in one locale; the id is shared by
    /// the locales, and the TIH, Table 3 and TIH gas tables refer to it.
    /// </summary>
    public class ErgMaterialDAO
    {
        public static string TABLE_NAME = "erg_material";
        public static string ID = "erg_material_id";
        public static string LOCALE_ID = "locale_id";
        public static string NAME = "name";
        /// <summary>
        /// The name in the form SearchStringUtil gives a search text: lower case letters and
        /// digits only.
        /// </summary>
        public static string SEARCH_NAME = "search_name";
        public static string FORMULA = "formula";
        public static string UN_NUMBER = "un_number";
        public static string GUIDE_PAGE = "guide_page";
        public static string IS_WATER_REACTIVE = "is_water_reactive";
        public static string IS_TIH = "is_tih";
        public static string IS_CHEM_WEAPON = "is_chem_weapon";
        public static string MAY_POLYMERIZE = "may_polymerize";
        public static string HAS_GREEN_PAGE = "has_green_page";

        /// <summary>
        /// Links a TIH distance row to the gases the material gives off.
        /// </summary>
        public static string TIH_GAS_TABLE = "erg_tiipad_distance_tih_gas";

        private static string TABLE_ALIAS = "m";

        private static string SELECT_USED_COLUMNS = $@"
            SELECT {TABLE_ALIAS}.{ID}, {TABLE_ALIAS}.{LOCALE_ID}, {TABLE_ALIAS}.{NAME}, {TABLE_ALIAS}.{FORMULA},
                {TABLE_ALIAS}.{UN_NUMBER}, {TABLE_ALIAS}.{GUIDE_PAGE}, {TABLE_ALIAS}.{IS_WATER_REACTIVE},
                {TABLE_ALIAS}.{IS_TIH}, {TABLE_ALIAS}.{IS_CHEM_WEAPON}, {TABLE_ALIAS}.{MAY_POLYMERIZE},
                {TABLE_ALIAS}.{HAS_GREEN_PAGE}
            FROM {TABLE_NAME} {TABLE_ALIAS}
            ";

        /// <summary>
        /// Uses the preferred locale; null when no material has this id there.
        /// </summary>
        public static ErgMaterial FindMaterialByID(int materialId)
        {
            return new QueryBuilder<ErgMaterial>($@"{SELECT_USED_COLUMNS}
                    WHERE {TABLE_ALIAS}.{ID} = @id AND {TABLE_ALIAS}.{LOCALE_ID} = @locale")
                .AddIntParam("@id", materialId)
                .AddIntParam("@locale", preferred)
                .Retrieve(CreateMaterial);
        }

        /// <summary>
        /// Uses the preferred locale.
        /// </summary>
        public static ErgMaterial FindMaterialByUnAndName(string unNumber, string name)
        {
            return FindMaterialByUnAndName(unNumber, name, preferred);
        }

        /// <summary>
        /// Looks a material up by its exact name in the locale, and by its UN number too unless
        /// that is null. Null when nothing matches.
        /// </summary>
        public static ErgMaterial FindMaterialByUnAndName(string unNumber, string name, Locale locale)
        {
            bool byUnNumber = unNumber != null;
            return new QueryBuilder<ErgMaterial>($@"{SELECT_USED_COLUMNS}
                    WHERE {TABLE_ALIAS}.{NAME} = @name AND {TABLE_ALIAS}.{LOCALE_ID} = @locale
                    {(byUnNumber ? $"AND {TABLE_ALIAS}.{UN_NUMBER} = @unNumber" : "")}")
                .AddStringParam("@name", name)
                .AddIntParam("@locale", locale)
                .ConditionallyAddIntParam("@unNumber", byUnNumber ? int.Parse(unNumber) : 0, byUnNumber)
                .Retrieve(CreateMaterial);
        }

        /// <summary>
        /// Fills the water-reactive, TIH and chemical-weapon flags and the formula, which the
        /// display form of a material leaves out.
        /// </summary>
        public static void populateNonDisplayFields(ErgMaterial material)
        {
            ErgMaterial stored = new QueryBuilder<ErgMaterial>($@"{SELECT_USED_COLUMNS}
                    WHERE {TABLE_ALIAS}.{ID} = @id AND {TABLE_ALIAS}.{LOCALE_ID} = @locale")
                .AddIntParam("@id", material.MaterialId)
                .AddIntParam("@locale", material.Locale)
                .Retrieve(CreateMaterial);
            if (stored != null)
            {
                material.SetNonDisplayFields(stored.IsWaterReactive, stored.IsTih, stored.IsChemWeapon, stored.Formula);
            }
        }

        /// <summary>
        /// The gases given off that a TIH distance row is for, in the preferred locale.
        /// </summary>
        public static List<ErgMaterial> findTihGases(int ergTiipadDistanceId)
        {
            return new QueryBuilder<ErgMaterial>($@"{SELECT_USED_COLUMNS}
                    INNER JOIN {TIH_GAS_TABLE} g
                        ON g.{ID} = {TABLE_ALIAS}.{ID}
                    WHERE g.{ErgTiipadDistanceDAO.ID} = @tiipadId AND {TABLE_ALIAS}.{LOCALE_ID} = @locale
                    ORDER BY {TABLE_ALIAS}.{NAME}")
                .AddIntParam("@tiipadId", ergTiipadDistanceId)
                .AddIntParam("@locale", preferred)
                .Find(CreateMaterial);
        }

        /// <summary>
        /// Uses the preferred locale.
        /// </summary>
        public static List<ErgMaterial> FindMaterialsByNameOrUn(string searchText)
        {
            return FindMaterialsByNameOrUn(searchText, preferred);
        }

        /// <summary>
        /// Text that is a number finds the materials whose UN number starts with it, identified by
        /// UN number; other text finds the materials whose name holds it, identified by name. Both
        /// are ordered by name, and '*' stands for any text.
        /// </summary>
        public static List<ErgMaterial> FindMaterialsByNameOrUn(string searchText, Locale locale)
        {
            string prepared = SearchStringUtil.Prepare(searchText);
            bool byUnNumber = prepared.Length > 0 && prepared.All(c => char.IsDigit(c) || c == SearchStringUtil.WILDCARD_SQL[0]);
            MaterialIdentifierType identifierType = byUnNumber ? MaterialIdentifierType.unna : MaterialIdentifierType.name;
            string condition = byUnNumber ? $"CAST({TABLE_ALIAS}.{UN_NUMBER} AS TEXT) LIKE @search" : $"{TABLE_ALIAS}.{SEARCH_NAME} LIKE @search";

            return new QueryBuilder<ErgMaterial>($@"{SELECT_USED_COLUMNS}
                    WHERE {condition} AND {TABLE_ALIAS}.{LOCALE_ID} = @locale
                    ORDER BY {TABLE_ALIAS}.{NAME}")
                .AddStringParam("@search", byUnNumber ? SearchStringUtil.PrepareWithEndingWildcard(searchText) : SearchStringUtil.PrepareWithWrappedWildcard(searchText))
                .AddIntParam("@locale", locale)
                .Find(reader => new ErgMaterial(
                    QueryUtil.GetInt(reader, ID),
                    QueryUtil.GetString(reader, NAME),
                    QueryUtil.GetInt(reader, UN_NUMBER),
                    QueryUtil.GetInt(reader, GUIDE_PAGE),
                    identifierType,
                    QueryUtil.GetBoolfromTinyInt(reader, HAS_GREEN_PAGE),
                    QueryUtil.GetBoolfromTinyInt(reader, MAY_POLYMERIZE),
                    (Locale)QueryUtil.GetInt(reader, LOCALE_ID)));
        }

        private static ErgMaterial CreateMaterial(IDataReader reader)
        {
            return new ErgMaterial(
                QueryUtil.GetInt(reader, ID),
                QueryUtil.GetString(reader, NAME),
                QueryUtil.GetString(reader, FORMULA),
                QueryUtil.GetInt(reader, UN_NUMBER),
                QueryUtil.GetInt(reader, GUIDE_PAGE),
                QueryUtil.GetBoolfromTinyInt(reader, IS_WATER_REACTIVE),
                QueryUtil.GetBoolfromTinyInt(reader, IS_TIH),
                QueryUtil.GetBoolfromTinyInt(reader, IS_CHEM_WEAPON),
                QueryUtil.GetBoolfromTinyInt(reader, MAY_POLYMERIZE),
                (Locale)QueryUtil.GetInt(reader, LOCALE_ID))
            {
                HasGreenPage = QueryUtil.GetBoolfromTinyInt(reader, HAS_GREEN_PAGE)
            };
        }
    }
}
