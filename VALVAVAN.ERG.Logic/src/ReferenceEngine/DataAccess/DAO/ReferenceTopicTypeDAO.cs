/*
 * Reads reference topic types by joining reference_topic_type to reference_topic_type_locale. Each
 * result pairs a type's id and name with its title in one locale. Lookups by id or by name default
 * to UFLocale.preferred, and on a miss they retry once in English before returning null.
 * CreateReferenceTopicType builds the object from a joined row and keeps that row's locale.
 */
namespace VALVAVAN.ERG.Logic.ReferenceEngine.DataAccess.DAO
 {
    using ReferenceEngine.DataAccess.Data;
    using VALVAVAN.ERG.Logic.DataAccess.Util;
    using VALVAVAN.ERG.Logic.Util;
    using System.Data;

    public class ReferenceTopicTypeDAO
    {
        /// <summary>
        /// Shared SELECT with the inner join on the type id. The join yields one row per locale the
        /// type has, which is why every WHERE below also filters on locale_id. Types with no locale
        /// rows never appear.
        /// </summary>
        private static string SELECT_USED_COLUMNS = string.Format(@"SELECT {0}.{1},
                    {2}.{3},
                    {4}.{5},
                    {6}.{7}
                FROM {8}
                    INNER JOIN {9}
                        ON {10}.{11} = {12}.{13}
            ",
            ReferenceTopicTypeTable.TABLE_NAME, ReferenceTopicTypeTable.ID,
            ReferenceTopicTypeTable.TABLE_NAME, ReferenceTopicTypeTable.NAME,
            ReferenceTopicTypeLocaleTable.TABLE_NAME, ReferenceTopicTypeLocaleTable.TITLE,
            ReferenceTopicTypeLocaleTable.TABLE_NAME, ReferenceTopicTypeLocaleTable.LOCALE_ID,
            ReferenceTopicTypeTable.TABLE_NAME, ReferenceTopicTypeLocaleTable.TABLE_NAME,
            ReferenceTopicTypeTable.TABLE_NAME, ReferenceTopicTypeTable.ID,
            ReferenceTopicTypeLocaleTable.TABLE_NAME, ReferenceTopicTypeLocaleTable.REFERENCE_TOPIC_TYPE_ID);

        public static ReferenceTopicType Retrieve(int topicTypeId)
        {
            return Retrieve(topicTypeId, UFLocale.preferred);
        }

        /// <summary>
        /// Looks up a type by id in one locale. A miss outside English recurses once with en.
        /// </summary>
        public static ReferenceTopicType Retrieve(int topicTypeId, UFLocale.Locale locale)
        {
            var result = new QueryBuilder<ReferenceTopicType>(string.Format(@"{0}
                    WHERE {1}.{2} = {3}
                        AND {4}.{5} = {6}", SELECT_USED_COLUMNS,
                ReferenceTopicTypeTable.TABLE_NAME, ReferenceTopicTypeTable.ID, "@id",
                ReferenceTopicTypeLocaleTable.TABLE_NAME, ReferenceTopicTypeLocaleTable.LOCALE_ID, "@localeId"))
                .AddIntParam("@id", topicTypeId)
                .AddIntParam("@localeId", (int)locale)
                .Retrieve(CreateReferenceTopicType);

            if (result == null)
            {
                // English is the final fallback. Returning here stops the recursive retry.
                if (locale == UFLocale.Locale.en)
                {
                    return null;
                }

                result = Retrieve(topicTypeId, UFLocale.Locale.en);
            }

            return result;
        }

        public static ReferenceTopicType Retrieve(string name)
        {
            return Retrieve(name, UFLocale.preferred);
        }

        /// <summary>
        /// The name lives on the base table and is the same for every locale. Only the joined title
        /// changes with the locale, and the fallback rules match the id lookup.
        /// </summary>
        public static ReferenceTopicType Retrieve(string name, UFLocale.Locale locale)
        {
            var result = new QueryBuilder<ReferenceTopicType>(string.Format(@"{0}
                    WHERE {1}.{2} = {3}
                        AND {4}.{5} = {6}", SELECT_USED_COLUMNS,
                ReferenceTopicTypeTable.TABLE_NAME, ReferenceTopicTypeTable.NAME, "@name",
                ReferenceTopicTypeLocaleTable.TABLE_NAME, ReferenceTopicTypeLocaleTable.LOCALE_ID, "@localeId"))
                .AddStringParam("@name", name)
                .AddIntParam("@localeId", (int)locale)
                .Retrieve(CreateReferenceTopicType);

            if (result == null)
            {
                if (locale == UFLocale.Locale.en)
                {
                    return null;
                }

                result = Retrieve(name, UFLocale.Locale.en);
            }

            return result;
        }

        /// <summary>
        /// Reads id and name from the base table, and title and locale from the locale table. After
        /// a fallback the object reports en, not the locale that was asked for.
        /// </summary>
        private static ReferenceTopicType CreateReferenceTopicType(IDataReader reader)
        {
            return new ReferenceTopicType(
                QueryUtil.GetInt(reader, ReferenceTopicTypeTable.ID),
                QueryUtil.GetString(reader, ReferenceTopicTypeTable.NAME),
                QueryUtil.GetString(reader, ReferenceTopicTypeLocaleTable.TITLE),
                (UFLocale.Locale)QueryUtil.GetInt(reader, ReferenceTopicTypeLocaleTable.LOCALE_ID));
        }

        private class ReferenceTopicTypeTable
        {
            public static string TABLE_NAME = "reference_topic_type";

            public static string ID = "reference_topic_type_id";
            public static string NAME = "name";
        }
        /// <summary>
        /// Per-locale titles for each topic type, keyed by the type id and locale_id.
        /// </summary>
        private class ReferenceTopicTypeLocaleTable
        {
            public static string TABLE_NAME = "reference_topic_type_locale";

            /// <summary>
            /// This has the same column name as ReferenceTopicTypeTable.ID. The SELECT and WHERE
            /// clauses therefore qualify every column with its table name to keep the joined query
            /// unambiguous.
            /// </summary>
            public static string REFERENCE_TOPIC_TYPE_ID = "reference_topic_type_id";
            public static string TITLE = "title";

            public static string LOCALE_ID = "locale_id";
        }
    }
}
