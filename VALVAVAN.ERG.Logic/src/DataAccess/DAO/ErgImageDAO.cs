/*
 * Reads ERG image records, each an erg_image row joined to its erg_image_locale title and text,
 * and separately loads the stored image bytes. RetrieveImage, FindImages and FindImageBySearchVal
 * each add a WHERE clause to the shared sSelect text, bind integer parameters through QueryBuilder
 * and map rows with ReadErgImage. RetrieveImageData runs its own one-column query. Table and
 * column names come from the two nested constant classes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using VALVAVAN.ERG.Logic.DataAccess.Data;
using VALVAVAN.ERG.Logic.DataAccess.Util;
using static VALVAVAN.ERG.Logic.Util.UFLocale;

namespace VALVAVAN.ERG.Logic.DataAccess.DAO
{
    /// <summary>
    /// Set up for the Emergency Response Guidebook application.  This class
    /// is used to read/write ERG Images
    /// </summary>
    public class ErgImageDAO
    {
        /// <summary>
        /// Only erg_image_id is prefixed with its table name, because that join column exists in
        /// both tables; the other columns are unqualified. The nested classes hold const fields, so
        /// this initializer can use them even though they are declared further down.
        /// </summary>
        private static string sSelect =
            string.Format(
            @"
            select {0}.{1}, {2}, 
                {3}, {4},
                {5}, {6}, {7}, 
                {8}, {9}
            from {10}
                inner join {11} on 
                    {12}.{13} = {14}.{15}",
                ErgImageTable.TABLE, ErgImageTable.ID, ErgImageTable.IMAGE_TYPE_ID,
                ErgImageTable.GUIDE_NUMBER_1, ErgImageTable.GUIDE_NUMBER_2,
                ErgImageTable.IMAGE_WIDTH, ErgImageTable.IMAGE_HEIGHT, ErgImageTable.SEARCH_VALUE_ID_COL,
                ErgImageLocaleTable.TITLE, ErgImageLocaleTable.TEXT,
                ErgImageTable.TABLE, ErgImageLocaleTable.TABLE,
                ErgImageTable.TABLE, ErgImageTable.ID,
                ErgImageLocaleTable.TABLE, ErgImageTable.ID);

        /// <summary>
        /// Get the erg image using the erg image id.
        /// </summary>
        public static ErgImage RetrieveImage(int imageId)
        {
            QueryBuilder<ErgImage> qb = new QueryBuilder<ErgImage>(string.Format( 
                @"
                {0}
                where {1}.{2} = {3}",
                sSelect, ErgImageTable.TABLE, ErgImageTable.ID, "@imageId"));

            qb.AddIntParam("@imageId", imageId);

            return qb.Retrieve(ReadErgImage);
        }

        /// <summary>
        /// Lists the images of one type in one locale, sorted by display_order. When
        /// restrictToSearchValue is true, the text gains "and search_value_id is not null", keeping
        /// only images tied to a search value. When it is false, an empty string is spliced in and
        /// only type and locale filter the rows. The enum and the locale are bound as ints.
        /// </summary>
        public static List<ErgImage> FindImages(ErgImage.ErgImageType imageType,
            Locale locale, bool restrictToSearchValue)
        {
            QueryBuilder<ErgImage> qb = new QueryBuilder<ErgImage>(String.Format(
                @"
                {0} 
                where {1} = {2} and {3} = {4}
                    {5}
                order by display_order",
                sSelect, ErgImageTable.IMAGE_TYPE_ID, "@ergImageTypeId", ErgImageLocaleTable.LOCALE_ID,
                "@localeId", restrictToSearchValue ? 
                        string.Format("and {0} is not null", ErgImageTable.SEARCH_VALUE_ID_COL) :
                        ""
                ));

            qb.AddIntParam("@ergImageTypeId", imageType);
            qb.AddIntParam("@localeId", locale);

            return qb.Find(ReadErgImage);
        }

        /// <summary>
        /// Finds the image linked to a search value in the given locale. Retrieve yields one
        /// ErgImage, while Find in FindImages yields a list.
        /// </summary>
        public static ErgImage FindImageBySearchVal(int searchValueId,
            Locale locale)
        {
            QueryBuilder<ErgImage> qb = new QueryBuilder<ErgImage>(String.Format(
                @"
                {0} 
                where {1} = {2} and 
                    {3} = {4}",
                sSelect, ErgImageTable.SEARCH_VALUE_ID_COL, "@searchValueId", ErgImageLocaleTable.LOCALE_ID,
                "@localeId"));

            qb.AddIntParam("@searchValueId", searchValueId);
            qb.AddIntParam("@localeId", locale);

            return qb.Retrieve(ReadErgImage);
        }

        /// <summary>
        /// Get the image binary data as a byte array
        /// </summary>
        /// <param name="imageId">image id</param>
        /// <returns>byte array with image data</returns>
        public static byte[] RetrieveImageData(int imageId)
        {
            // Queries erg_image directly, without the locale join, because only the binary image
            // column is needed.
            QueryBuilder<byte[]> qb = new QueryBuilder<byte[]>(String.Format(
                @"
                select image
                from erg_image e 
                where e.erg_image_id = {0}",
                "@ergImageId"));

            qb.AddIntParam("@ergImageId", imageId);

            return qb.Retrieve(dataRdr =>
                {
                    // Ordinal 0 is the image column, the only one in this select list.
                    return QueryUtil.GetBinaryData(dataRdr, 0);
                });
        }


        /// <summary>
        /// Reads the erg image from the database.
        /// </summary>
        /// <param name="dataRdr">the IDataReader with records</param>
        /// <returns>erg image object</returns>
        private static ErgImage ReadErgImage(IDataReader dataRdr)
        {
            // Looks up each column by name, so it is the constructor's argument order that must
            // match, not the SELECT order. The type id is cast straight to ErgImage.ErgImageType.
            return new ErgImage(
                QueryUtil.GetInt(dataRdr, ErgImageTable.ID),
                (ErgImage.ErgImageType)QueryUtil.GetInt(dataRdr, ErgImageTable.IMAGE_TYPE_ID),
                QueryUtil.GetInt(dataRdr, ErgImageTable.GUIDE_NUMBER_1),
                QueryUtil.GetInt(dataRdr, ErgImageTable.GUIDE_NUMBER_2),
                QueryUtil.GetInt(dataRdr, ErgImageTable.IMAGE_WIDTH),
                QueryUtil.GetInt(dataRdr, ErgImageTable.IMAGE_HEIGHT),
                QueryUtil.GetString(dataRdr, ErgImageLocaleTable.TITLE),
                QueryUtil.GetString(dataRdr, ErgImageLocaleTable.TEXT),
                QueryUtil.GetInt(dataRdr, ErgImageTable.SEARCH_VALUE_ID_COL));
        }

        #region DB Constants

        private class ErgImageTable
        {
            public const string TABLE = "erg_image";
            public const string ID = "erg_image_id";
            public const string IMAGE_TYPE_ID = "erg_image_type_id";
            public const string GUIDE_NUMBER_1 = "guide_number_1";
            public const string GUIDE_NUMBER_2 = "guide_number_2";
            public const string IMAGE_WIDTH = "image_width";
            public const string IMAGE_HEIGHT = "image_height";
            public const string SEARCH_VALUE_ID_COL = "search_value_id";
        }

        private class ErgImageLocaleTable
        {
            public const string TABLE = "erg_image_locale";
            public const string LOCALE_ID = "locale_id";
            public const string TITLE = "title";
            public const string TEXT = "text";
        }
        
        #endregion
    }
}
