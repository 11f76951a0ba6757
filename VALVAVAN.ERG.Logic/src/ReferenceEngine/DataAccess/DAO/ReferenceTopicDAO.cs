/*
 * Reads reference topics from the reference_topic table. Each query appends WHERE, JOIN or ORDER
 * BY text to one shared column list and runs it through QueryBuilder with named parameters.
 * CreateReferenceTopic turns each row into a ReferenceTopic, which also resolves the topic type
 * and loads any linked document in the row's locale. Every lookup except the oid one filters on a
 * locale. The id and root-topic lookups retry in English when the requested locale finds nothing,
 * while the title and document-title lookups return only what that locale gives. Overloads without
 * a locale use UFLocale.preferred.
 */
namespace VALVAVAN.ERG.Logic.ReferenceEngine.DataAccess.DAO
{
    using ReferenceEngine.DataAccess.Data;
    using VALVAVAN.ERG.Logic.Util;
    using System.Collections.Generic;
    using VALVAVAN.ERG.Logic.DataAccess.Util;
    using System.Data;
    using log4net;

    public class ReferenceTopicDAO
    {

        private static readonly ILog logger = ErgLogManager.GetLogger(typeof(ReferenceTopicDAO));

        /// <summary>
        /// Column list shared by every query in this class. Each column is qualified with the table
        /// name, and the text ends at the FROM clause, so callers append only joins, filters and
        /// ordering. The nine columns are exactly the ones CreateReferenceTopic reads.
        /// display_order is not selected, so queries can sort on it but it is never read back.
        /// </summary>
        private static string SELECT_USED_COLUMNS = string.Format(@"SELECT {0}.{1},
                    {2}.{3},
                    {4}.{5},
                    {6}.{7},
                    {8}.{9},
                    {10}.{11},
                    {12}.{13},
                    {14}.{15},
                    {16}.{17}
                FROM {18}
            ",
            ReferenceTopicTable.TABLE_NAME, ReferenceTopicTable.ID,
            ReferenceTopicTable.TABLE_NAME, ReferenceTopicTable.TOPIC_TYPE_ID,
            ReferenceTopicTable.TABLE_NAME, ReferenceTopicTable.DOCUMENT_ID,
            ReferenceTopicTable.TABLE_NAME, ReferenceTopicTable.PARENT_TOPIC_ID,
            ReferenceTopicTable.TABLE_NAME, ReferenceTopicTable.TITLE,
            ReferenceTopicTable.TABLE_NAME, ReferenceTopicTable.ICON_RESOURCE_NAME,
            ReferenceTopicTable.TABLE_NAME, ReferenceTopicTable.DATE,
            ReferenceTopicTable.TABLE_NAME, ReferenceTopicTable.OID,
            ReferenceTopicTable.TABLE_NAME, ReferenceTopicTable.LOCALE_ID,
            ReferenceTopicTable.TABLE_NAME);

        public static ReferenceTopic Retrieve(int id)
        {
            return Retrieve(id, UFLocale.preferred);
        }

        /// <summary>
        /// Looks up one topic by id in the given locale. A miss in a non-English locale recurses
        /// once with en. A miss in en returns null.
        /// </summary>
        public static ReferenceTopic Retrieve(int id, UFLocale.Locale locale)
        {
            var result = new QueryBuilder<ReferenceTopic>(string.Format(@"{0}
                    WHERE {1} = {2}
                        AND {3} = {4}", SELECT_USED_COLUMNS,
                ReferenceTopicTable.ID, "@id",
                ReferenceTopicTable.LOCALE_ID, "@localeId"))
                .AddIntParam("@id", id)
                .AddIntParam("@localeId", (int)locale)
                .Retrieve(CreateReferenceTopic);

            if (result == null)
            {
                // English is the last fallback. This check stops the recursion, because without it
                // an English miss would call itself forever.
                if (locale == UFLocale.Locale.en)
                {
                    return null;
                }

                result = Retrieve(id, UFLocale.Locale.en);
            }

            return result;
        }

        public static List<ReferenceTopic> FindRootTopicsByType(ReferenceTopicType topicType)
        {
            return FindRootTopicsByType(topicType, UFLocale.preferred);
        }
        /// <summary>
        /// Finds all of the root ReferenceTopic objects of the specified
        /// type and with the specific locale (falling back to English
        /// if none are found).
        /// </summary>
        public static List<ReferenceTopic> FindRootTopicsByType(ReferenceTopicType topicType, UFLocale.Locale locale)
        {
            // Root topics are those with a null parent id. They are sorted by display_order, and
            // the lambda passed to IfEmpty supplies the result when this locale has none.
            var result = new QueryBuilder<ReferenceTopic>(
            string.Format(@"{0}
                    WHERE {1} IS NULL
                        AND {2} = {3}
                        AND {4} = {5}
                    ORDER BY {6}",
                SELECT_USED_COLUMNS,
                ReferenceTopicTable.PARENT_TOPIC_ID,
                ReferenceTopicTable.TOPIC_TYPE_ID, "@topicTypeId",
                ReferenceTopicTable.LOCALE_ID, "@localeId",
                ReferenceTopicTable.DISPLAY_ORDER))
                .AddIntParam("@topicTypeId", topicType.Id)
                .AddIntParam("@localeId", (int)locale)
                .Find(CreateReferenceTopic)
                .IfEmpty(() =>
                {
                    // An English miss yields an empty list rather than null. That also ends the
                    // fallback recursion.
                    if (locale == UFLocale.Locale.en)
                    {
                        return new List<ReferenceTopic>();
                    }

                    return FindRootTopicsByType(topicType, UFLocale.Locale.en);
                });

            return result;
        }
        
        public static List<ReferenceTopic> findRootTopicsOrderByDate(ReferenceTopicType topicType)
        {
            return findRootTopicsOrderByDate(topicType, UFLocale.preferred);
        }
        
        public static List<ReferenceTopic> findRootTopicsOrderByDate(ReferenceTopicType topicType, UFLocale.Locale locale)
        {
            // Same root-topic filter as FindRootTopicsByType, but sorted newest first by the date
            // column. The locale goes in under a different parameter name, @topicLocaleId.
            var result = new QueryBuilder<ReferenceTopic>(
            string.Format(@"{0}
                    WHERE {1}.{2} IS NULL
                        AND {3} = {4}
                        AND {5} = {6}
                    ORDER BY {7}.{8} DESC",
                SELECT_USED_COLUMNS,
                ReferenceTopicTable.TABLE_NAME, ReferenceTopicTable.PARENT_TOPIC_ID,
                ReferenceTopicTable.TOPIC_TYPE_ID, "@topicTypeId",
                ReferenceTopicTable.LOCALE_ID, "@topicLocaleId",
                ReferenceTopicTable.TABLE_NAME,
                ReferenceTopicTable.DATE))
                .AddIntParam("@topicTypeId", topicType.Id)
                .AddIntParam("@topicLocaleId", (int)locale)
                .Find(CreateReferenceTopic)
                .IfEmpty(() =>
                {
                    // Here an English miss yields null, not an empty list as in
                    // FindRootTopicsByType, so callers of this method must handle null.
                    if (locale == UFLocale.Locale.en)
                    {
                        return null;
                    }

                    return findRootTopicsOrderByDate(topicType, UFLocale.Locale.en);
                });

            return result;
        }

        public static ReferenceTopic Retrieve(ReferenceTopicType topicType, string title)
        {
            return Retrieve(topicType, title, UFLocale.preferred);
        }

        /// <summary>
        /// Matches the topic's own title within one topic type and one locale. There is no English
        /// fallback, so a title missing in that locale gives null even if an English row exists.
        /// </summary>
        public static ReferenceTopic Retrieve(ReferenceTopicType topicType, string title, UFLocale.Locale locale)
        {
            var result = new QueryBuilder<ReferenceTopic>(string.Format(@"{0}
                    WHERE {1} = {2}
                        AND {3} = {4}
                        AND {5} = {6}", SELECT_USED_COLUMNS,
                ReferenceTopicTable.TOPIC_TYPE_ID, "@topicTypeId",
                ReferenceTopicTable.TITLE, "@title",
                ReferenceTopicTable.LOCALE_ID, "@locale"))
                .AddIntParam("@topicTypeId", topicType.Id)
                .AddStringParam("@title", title)
                .AddIntParam("@locale", locale)
                .Retrieve(CreateReferenceTopic);

            return result;
        }

        public static ReferenceTopic Retrieve(int topicTypeId, string documentTitle)
        {
            return Retrieve(topicTypeId, documentTitle, UFLocale.preferred);
        }

        /// <summary>
        /// Joins each topic to its reference document and matches on the document's title, not the
        /// topic's. The topic type and topic locale filters still apply to the topic row. As with
        /// the title lookup, there is no English fallback.
        /// </summary>
        public static ReferenceTopic Retrieve(int topicTypeId, string documentTitle, UFLocale.Locale locale)
        {
            var result = new QueryBuilder<ReferenceTopic>(string.Format(@"{0}
                    INNER JOIN {1}
                        ON {2}.{3} = {4}.{5}
                    WHERE {6}.{7} = {8}
                        AND {9}.{10} = {11}
                        AND {12}.{13} = {14}", SELECT_USED_COLUMNS,
                ReferenceDocumentDAO.ReferenceDocumentTable.TABLE_NAME,
                ReferenceTopicTable.TABLE_NAME, //reference_topic
                ReferenceTopicTable.DOCUMENT_ID, //reference_document_id
                ReferenceDocumentDAO.ReferenceDocumentTable.TABLE_NAME,
                ReferenceDocumentDAO.ReferenceDocumentTable.ID,
                ReferenceTopicTable.TABLE_NAME, //reference_topic         
                ReferenceTopicTable.TOPIC_TYPE_ID, //reference_topic_type_id
                "@topicTypeId",
                ReferenceDocumentDAO.ReferenceDocumentTable.TABLE_NAME,
                ReferenceDocumentDAO.ReferenceDocumentTable.TITLE,
                "@documentTitle",
                ReferenceTopicTable.TABLE_NAME, //reference_topic
                ReferenceTopicTable.LOCALE_ID, //locale_id
                "@locale"))
                .AddIntParam("@topicTypeId", topicTypeId)
                .AddStringParam("@documentTitle", documentTitle)
                .AddIntParam("@locale", locale)
                .Retrieve(CreateReferenceTopic);

            return result;
        }

        /// <summary>
        /// Filters on the parent's own Locale, so children come from the same language as the
        /// parent. If the parent was itself loaded through the English fallback, the children are
        /// English too. Results are sorted by display_order, and an empty result is not retried in
        /// another locale.
        /// </summary>
        public static List<ReferenceTopic> FindChildren(ReferenceTopic parentTopic)
        {
            var result = new QueryBuilder<ReferenceTopic>(string.Format(@"{0}
                    WHERE {1} = {2}
                        AND {3} = {4}
                    ORDER BY {5}", SELECT_USED_COLUMNS,
                ReferenceTopicTable.PARENT_TOPIC_ID, "@parentReferenceTopicId",
                ReferenceTopicTable.LOCALE_ID, "@localeId",
                ReferenceTopicTable.DISPLAY_ORDER))
                .AddIntParam("@parentReferenceTopicId", parentTopic.Id)
                .AddIntParam("@localeId", (int)parentTopic.Locale)
                .Find(CreateReferenceTopic);

            return result;
        }

        /// <summary>
        /// Matches on oid alone, with no locale filter. The topic it returns carries whatever
        /// locale its row has.
        /// </summary>
        public static ReferenceTopic RetrieveByOid(string oid)
        {
            var result = new QueryBuilder<ReferenceTopic>(
                    string.Format(@"{0}
                    WHERE {1} = {2}",
                    SELECT_USED_COLUMNS,
                    ReferenceTopicTable.OID, "@oid"))
                .AddStringParam("@oid", oid)
                .Retrieve(CreateReferenceTopic);

            return result;
        }

        /// <summary>
        /// Row mapper used by every query above. It reads the current reader row only and issues
        /// its own follow-up queries for the topic type and document.
        /// </summary>
        private static ReferenceTopic CreateReferenceTopic(IDataReader reader)
        {
            var topicType = ReferenceTopicType.FindById(QueryUtil.GetInt(reader, ReferenceTopicTable.TOPIC_TYPE_ID));
            // An unknown type id throws DataAccessException instead of producing a topic with no
            // type, so one bad row fails the whole query.
            if (topicType == null)
            {
                throw new DataAccessException("Topic type returned from query is invalid!");
            }

            // The topic stores the row's locale, not the locale that was asked for. The same value
            // selects the document's language below.
            var locale = (UFLocale.Locale)QueryUtil.GetInt(reader, ReferenceTopicTable.LOCALE_ID);

            ReferenceDocument document = null;
            // The document column is optional. A null value leaves document as null, and no
            // document query runs.
            var documentId = QueryUtil.GetNullableInt(reader, ReferenceTopicTable.DOCUMENT_ID);
            if (documentId != null)
            {
                // This is one extra query for each row that has a document, inside the mapping of
                // the outer result.
                document = ReferenceDocumentDAO.Retrieve(documentId.Value, locale);
            }

            // A null parent id becomes 0 through default(int), so root topics are built with
            // parent 0 rather than null.
            return new ReferenceTopic(
                 QueryUtil.GetInt(reader, ReferenceTopicTable.ID),
                 QueryUtil.GetString(reader, ReferenceTopicTable.OID),
                 QueryUtil.GetString(reader, ReferenceTopicTable.TITLE),
                 document,
                 topicType,
                 QueryUtil.GetDateTime(reader, ReferenceTopicTable.DATE),
                 QueryUtil.GetNullableInt(reader, ReferenceTopicTable.PARENT_TOPIC_ID) ?? default(int),
                 QueryUtil.GetString(reader, ReferenceTopicTable.ICON_RESOURCE_NAME),
                 locale);
        }

        /// <summary>
        /// Column and table names used to build the SQL above. Changing a value here changes both
        /// the SELECT list and the names the mapper reads.
        /// </summary>
        private class ReferenceTopicTable
        {
            public static string TABLE_NAME = "reference_topic";

            public static string ID = "reference_topic_id";
            public static string TOPIC_TYPE_ID = "reference_topic_type_id";
            public static string DOCUMENT_ID = "reference_document_id";
            public static string PARENT_TOPIC_ID = "parent_reference_topic_id";
            public static string TITLE = "title";
            /// <summary>
            /// Used only in ORDER BY clauses and never selected.
            /// </summary>
            public static string DISPLAY_ORDER = "display_order";
            public static string ICON_RESOURCE_NAME = "icon_resource_name";

            public static string DATE = "date";
            public static string OID = "oid";

            public static string LOCALE_ID = "locale_id";

        }
    }
}
