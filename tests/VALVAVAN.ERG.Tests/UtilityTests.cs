/*
 * Checks small helpers: round trips through string compression, turning user search text into SQL
 * LIKE patterns, comma-separated list conversion, an integer binary tree, two List extensions,
 * localized enum names and configuration lookups. Each test includes edge cases such as null,
 * empty, duplicate or malformed input, and asserts the exact result or exception the helper gives.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using VALVAVAN.ERG.Logic.DataAccess.Data;
using VALVAVAN.ERG.Logic.DataAccess.Util;
using VALVAVAN.ERG.Logic.Util;
using Xunit;

namespace VALVAVAN.ERG.Tests
{
    public class UtilityTests
    {
        [Fact]
        public void ZipUtilityRoundTrip()
        {
            const string text = "<p>Matière dangereuse – évacuer</p>";
            // The text mixes accented letters and an en dash, so the round trip must keep
            // non-ASCII characters intact.
            Assert.Equal(text, ZipUtility.DecompressString(ZipUtility.CompressData(text)));
            // Longer than one read, with characters of three bytes across each read's end.
            var euros = new string('€', 3000);
            Assert.Equal(euros, ZipUtility.DecompressString(ZipUtility.CompressData(euros)));
            // Bytes that are not compressed data surface as DataAccessException.
            Assert.Throws<DataAccessException>(() => ZipUtility.DecompressString(new byte[] { 1, 2, 3 }));
        }

        [Fact]
        public void SearchStringsBecomeLikePatterns()
        {
            // Prepare lowercases, removes every space and apostrophe, and turns "*" into "%".
            Assert.Equal("un1005", SearchStringUtil.Prepare(" UN 1005 "));
            Assert.Equal("chlorure%dhydrogène", SearchStringUtil.Prepare("Chlorure*d'hydrogène"));
            Assert.Equal("ammonia%", SearchStringUtil.PrepareWithEndingWildcard("Ammonia"));
            Assert.Equal("%abc%", SearchStringUtil.PrepareWithWrappedWildcard("*abc"));
            // An empty string becomes a single "%", a pattern that matches any text.
            Assert.Equal("%", SearchStringUtil.PrepareWithWrappedWildcard(""));

            // QueryUtil behaves differently: it trims, drops "[" but keeps "]", turns "*" into "%"
            // and adds a trailing "%". A null input becomes "%".
            Assert.Equal("ab]%c%", QueryUtil.PrepareSearchString("  [ab]*c "));
            Assert.Equal("%", QueryUtil.PrepareSearchString(null));
        }

        [Fact]
        public void ListStringConversions()
        {
            Assert.Equal("3, 7, 9", ListStringConverter.ListToString(new ArrayList { 3, 7, 9 }).ToString());
            // An empty list gives an empty string, while a null list gives null.
            Assert.Equal("", ListStringConverter.ListToString(new ArrayList()).ToString());
            Assert.Null(ListStringConverter.ListToString(null));
            // Parsing skips empty entries between or after commas, so "3, 7,,9," gives 3, 7, 9. An
            // entry that is only a space throws FormatException.
            Assert.Equal(new ArrayList { 3, 7, 9 }, ListStringConverter.StringToList(new StringBuilder("3, 7,,9,")));
            Assert.Null(ListStringConverter.StringToList(null));
            Assert.Throws<FormatException>(() => ListStringConverter.StringToList(new StringBuilder("3, ,4")));
        }

        [Fact]
        public void IntBinaryTreeKeepsEachValueOnce()
        {
            var tree = new IntBinaryTree();
            Assert.True(tree.IsTreeEmpty());
            Assert.False(tree.Find(5));
            // 20 is inserted twice without error. Find only reports whether a value is present.
            foreach (var value in new[] { 50, 20, 70, 20, 60, 10 })
            {
                tree.Insert(value);
            }
            Assert.True(tree.Find(60) && tree.Find(10) && tree.Find(50));
            Assert.False(tree.Find(65));
        }

        [Fact]
        public void ListExtensions()
        {
            var calls = 0;
            var full = new List<int> { 1 };
            // IfEmpty returns the same list when it has items and calls the factory only for an
            // empty list, so calls ends at 1.
            Assert.Same(full, full.IfEmpty(() => { calls++; return new List<int>(); }));
            Assert.Equal(new List<int> { 9 }, new List<int>().IfEmpty(() => { calls++; return new List<int> { 9 }; }));
            Assert.Equal(1, calls);

            var comparer = EqualityComparer<int>.Default;
            // ElementsEqual ignores order and gives false when the other list is null.
            Assert.True(new List<int> { 1, 2 }.ElementsEqual(new List<int> { 2, 1 }, comparer));
            Assert.False(new List<int> { 1, 2 }.ElementsEqual(new List<int> { 1, 3 }, comparer));
            Assert.False(new List<int> { 1 }.ElementsEqual(null, comparer));
        }

        [Fact]
        public void EnumsAndSettingsFromResourcesAndConfig()
        {
            Assert.Equal("large", SpillSize.large.ToLocalizedString());
            Assert.Equal("night", TimeOfDay.night.ToLocalizedString());
            Assert.Equal("moderate", WindSpeed.moderate.ToLocalizedString());
            // WindSpeed.none has no localized text and gives null.
            Assert.Null(WindSpeed.none.ToLocalizedString());

            Assert.Equal("sqlite", ConfigurationSettings.GetSetting(ConfigurationSettings.SETTINGNAME_DB_TYPE));
            Assert.Equal("Data Source=wiser.db", ConfigurationSettings.GetSetting("Connection String"));
            // An unset or unknown setting name gives null rather than throwing.
            Assert.Null(ConfigurationSettings.GetSetting(ConfigurationSettings.SETTINGNAME_VERSION_URI));
            Assert.Null(ConfigurationSettings.GetSetting("database type"));
            Assert.True(System.IO.File.Exists(ApplicationPath.AppendFileName("config.xml")));
        }
    }
}
