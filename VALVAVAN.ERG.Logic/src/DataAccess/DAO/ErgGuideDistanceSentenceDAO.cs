/*
 * Looks up one localized distance sentence by id and locale through the shared QueryBuilder
 * helper, mapping the row with CreateErgGuideDistanceSentence. The one-argument Retrieve passes
 * the `preferred` value imported from UFLocale.
 */
using System.Data;
using VALVAVAN.ERG.Logic.DataAccess.Data;
using VALVAVAN.ERG.Logic.DataAccess.Util;
using VALVAVAN.ERG.Logic.Util;
using static VALVAVAN.ERG.Logic.Util.UFLocale;

namespace VALVAVAN.ERG.Logic.DataAccess.DAO {
    internal class ErgGuideDistanceSentenceDAO {
        public static string TABLE_NAME = "erg_guide_distance_sentence";
        public static string ID = "erg_guide_distance_sentence_id";
        public static string TEXT = "text";
        public static string LOCALE_ID = "locale_id";

        private static string SELECT_USED_COLUMNS = $@"
            SELECT {ID}, {TEXT}, {LOCALE_ID}
            FROM {TABLE_NAME}
            ";

        public static ErgGuideDistanceSentence Retrieve(int id) {
            return Retrieve(id, preferred);
        }

        public static ErgGuideDistanceSentence Retrieve(int id, Locale locale) {
            string queryString = $@"{SELECT_USED_COLUMNS}
                    WHERE {ID} = @id AND {LOCALE_ID} = @locale_id";

            // Row reading and the single-result handling are left to QueryBuilder.Retrieve.
            return new QueryBuilder<ErgGuideDistanceSentence>(queryString).AddIntParam("@id", id).AddIntParam("@locale_id", locale).Retrieve(CreateErgGuideDistanceSentence);
        }

        private static ErgGuideDistanceSentence CreateErgGuideDistanceSentence(IDataReader reader) {
            // The locale is stored as an integer column and cast back to Locale here.
            return new ErgGuideDistanceSentence(QueryUtil.GetInt(reader, ID), QueryUtil.GetString(reader, TEXT), (Locale) QueryUtil.GetInt(reader, LOCALE_ID));
        }
    }
}
