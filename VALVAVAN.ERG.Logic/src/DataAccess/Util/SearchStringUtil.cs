using System;
using System.Text.RegularExpressions;
using VALVAVAN.ERG.Logic.Util;

namespace VALVAVAN.ERG.Logic.DataAccess.Util
{
    /// <summary>
    /// Builds LIKE patterns from user input by keeping only letters, digits and '*', then turning
    /// '*' into '%'.
    /// </summary>
    public class SearchStringUtil
    {
        public const string WILDCARD_APP = "*";
        public const string WILDCARD_SQL = "%";

        /// <summary>
        /// Prepares a like, SQL search string by trimming, replacingWILDCARD_APP with WILDCARD_SQL,
        /// and ensuring that the search string start and end with WILDCARD_SQL.
        /// </summary>
        /// <param name="searchString">The search string. Should not be null.</param>
        /// <returns>Returns a prepared sql search string.</returns>
        public static string PrepareWithWrappedWildcard(string searchString)
        {
            searchString = PrepareWithEndingWildcard(searchString);

            // The check keeps a pattern that already starts with '%' from getting a second one;
            // "*abc" becomes "%abc%".
            if (!searchString.StartsWith(SearchStringUtil.WILDCARD_SQL))
            {
                searchString = SearchStringUtil.WILDCARD_SQL + searchString;
            }
            return searchString;
        }

        /// <summary>
        /// Prepares a like, SQL search string by trimming, replacing WILDCARD_APP with WILDCARD_SQL,
        /// and ensuring that the search string end with WILDCARD_SQL.
        /// </summary>
        /// <param name="searchString">The search string. Should not be null.</param>
        /// <returns>Returns a prepared sql search string.</returns>
        public static string PrepareWithEndingWildcard(string searchString)
        {
            searchString = Prepare(searchString);
            if (!searchString.EndsWith(SearchStringUtil.WILDCARD_SQL))
            {
                searchString += SearchStringUtil.WILDCARD_SQL;
            }
            return searchString;
        }

        public static string Prepare(string searchString)
        {
            // This regex string removes unallowed characters.
            string removeUnallowedRegex = @"[^0-9a-zA-ZÀ-ÖØ-Ýà-öø-ýÿĀ-žǍ-ǭǴǵǸ-ǿ*]+";
            // Spaces and punctuation are also removed, so "UN 1005" becomes "un1005". A null input
            // throws here.
            searchString = new Regex(removeUnallowedRegex).Replace(searchString, "");

            // This replaces the "ErgLogic" wildcards with SQL wildcards.
            searchString = searchString.Replace(SearchStringUtil.WILDCARD_APP, SearchStringUtil.WILDCARD_SQL);

            // Lower-casing uses the preferred locale's culture, so the result depends on the
            // language the user chose.
            searchString = searchString.ToLower(UFLocale.asCultureInfo(UFLocale.preferred, null));

            return searchString;
        }
    }
}
