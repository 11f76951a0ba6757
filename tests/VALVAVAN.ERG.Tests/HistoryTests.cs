/*
 * Tests the XML form of a single material and the per-locale material history built on it.
 * Materials are written through a helper that captures an XmlWriter's output, and they are read
 * back from strings. Reading resolves each material against the material data, so the expected ids
 * come from that data rather than from the XML. The history tests cover how entries are added,
 * ordered, capped, saved, reloaded and cleared, and how entries that cannot be resolved are
 * handled on load.
 */
using System.IO;
using System.Linq;
using System.Xml;
using VALVAVAN.ERG.Logic.DataAccess.DAO;
using VALVAVAN.ERG.Logic.DataAccess.Data;
using VALVAVAN.ERG.Logic.Util;
using Xunit;

namespace VALVAVAN.ERG.Tests
{
    public class HistoryTests
    {
        private static XmlReader Reader(string xml) => XmlReader.Create(new StringReader(xml));

        /// <summary>
        /// Runs the given write action against a writer over a StringWriter and returns the text.
        /// The XML declaration is left out so results can be compared as exact strings, and the
        /// writer is disposed before ToString so its buffered output is flushed first.
        /// </summary>
        private static string Write(System.Action<XmlWriter> write)
        {
            var text = new StringWriter();
            using (var writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                write(writer);
            }
            return text.ToString();
        }

        [Fact]
        public void MaterialRoundTripsThroughXml()
        {
            var ammonia = ErgMaterialDAO.FindMaterialsByNameOrUn("1005").First();
            var xml = Write(ammonia.WriteXml);
            Assert.Equal("<ErgMaterial><Name>Ammonia, anhydrous</Name><UnNumber>1005</UnNumber><Type>unna</Type><UFLocale><IsoCode>en</IsoCode></UFLocale></ErgMaterial>", xml);

            // Reading back gives the material's id and type from the data, not just the text that
            // was written.
            var read = ErgMaterial.ReadXml(Reader(xml));
            Assert.Equal(4, read.MaterialId);
            Assert.Equal(MaterialIdentifierType.unna, read.IdentifierType);
            Assert.True(read.IsTih);

            // A French name with no UN number still resolves, here to id 8.
            var french = ErgMaterial.ReadXml(Reader("<ErgMaterial><Name>Chlore</Name><Type>name</Type><UFLocale><IsoCode>fr</IsoCode></UFLocale></ErgMaterial>"));
            Assert.Equal(8, french.MaterialId);
            Assert.Equal(UFLocale.Locale.fr, french.Locale);
        }

        [Fact]
        public void MaterialReadsTheLegacyFormAndRejectsUnknownElements()
        {
            // The older form carries name, UN number and type as attributes instead of child
            // elements.
            var legacy = ErgMaterial.ReadXml(Reader("<ErgMaterial MaterialName=\"Motor spirit\" MaterialUn=\"1203\" TypeId=\"unna\"></ErgMaterial>"));
            Assert.Equal(2, legacy.MaterialId);
            Assert.Equal(MaterialIdentifierType.unna, legacy.IdentifierType);

            // An unknown child element and an element with no content both raise XmlException
            // rather than returning an empty material.
            Assert.Throws<XmlException>(() => ErgMaterial.ReadXml(Reader("<ErgMaterial><Colour>red</Colour></ErgMaterial>")));
            Assert.Throws<XmlException>(() => ErgMaterial.ReadXml(Reader("<ErgMaterial/>")));

            // A UN number that is not a number is left out of the lookup.
            var read = System.Threading.Tasks.Task.Run(() => ErgMaterial.ReadXml(Reader("<ErgMaterial><Name>Gasoline</Name><UnNumber>x</UnNumber><Type>name</Type></ErgMaterial>")));
            // The read runs on a task with a ten-second wait, so a read that never returns fails
            // the test instead of hanging it; the name alone then resolves to id 1.
            Assert.True(read.Wait(10000));
            Assert.Equal(1, read.Result.MaterialId);
        }

        [Fact]
        public void HistoryKeepsTheLatestFirstPerLocale()
        {
            var history = new ErgMaterialHistory();
            // addMaterial returns true only for a material not already in the history.
            Assert.True(history.addMaterial(ErgMaterialDAO.FindMaterialByID(1)));
            Assert.True(history.addMaterial(ErgMaterialDAO.FindMaterialByID(8)));
            // The same material in another locale counts as the same entry.
            Assert.False(history.addMaterial(ErgMaterialDAO.FindMaterialByUnAndName(null, "Essence", UFLocale.Locale.fr)));
            Assert.False(history.addMaterial(ErgMaterialDAO.FindMaterialByID(8)));
            Assert.True(history.addMaterial(ErgMaterialDAO.FindMaterialByID(3)));
            // The French add of the same material moved it out of the English list, so English
            // holds only ids 3 and 8, newest first.
            Assert.Equal(new[] { "Phosphorus trichloride", "Chlorine" }, history.getHistory(UFLocale.Locale.en).Select(m => m.Name));
            Assert.Equal(new[] { "Essence" }, history.getHistory(UFLocale.Locale.fr).Select(m => m.Name));

            // history.WriteXml writes only the entries, so the test supplies the enclosing
            // ErgMaterialHistory element that ReadXml reads.
            var xml = Write(writer => { writer.WriteStartElement("ErgMaterialHistory"); history.WriteXml(writer); writer.WriteEndElement(); });
            var read = new ErgMaterialHistory();
            read.ReadXml(Reader(xml));
            // getHistory() without a locale returns the English list here.
            Assert.Equal(new[] { "Phosphorus trichloride", "Chlorine" }, read.getHistory().Select(m => m.Name));
            Assert.Equal(new[] { "Essence" }, read.getHistory(UFLocale.Locale.fr).Select(m => m.Name));

            read.resetHistory();
            Assert.Empty(read.getHistory());
        }

        [Fact]
        public void HistoryIsCappedPerLocale()
        {
            var history = new ErgMaterialHistory();
            history.addMaterial(new ErgMaterial { MaterialId = 100, Name = "French", Locale = UFLocale.Locale.fr });
            // The 21 English entries go past the cap of 20: the newest, M21, is first and the
            // oldest, M1, is dropped. The single French entry is kept because the cap counts each
            // locale separately.
            for (int id = 1; id <= 21; id++)
            {
                history.addMaterial(new ErgMaterial { MaterialId = id, Name = "M" + id, Locale = UFLocale.Locale.en });
            }
            var english = history.getHistory(UFLocale.Locale.en);
            Assert.Equal(20, english.Count);
            Assert.Equal("M21", english.First().Name);
            Assert.Equal("M2", english.Last().Name);
            Assert.Single(history.getHistory(UFLocale.Locale.fr));
        }

        [Fact]
        public void UnreadableMaterialsAreSkipped()
        {
            var history = new ErgMaterialHistory();
            // The second entry, in the older attribute form, names a material that does not
            // resolve; it is left out and the first still loads, rather than the whole read
            // failing.
            history.ReadXml(Reader("<ErgMaterialHistory><ErgMaterial><Name>Gasoline</Name><UFLocale><IsoCode>en</IsoCode></UFLocale></ErgMaterial><ErgMaterial MaterialName=\"Nothing\" MaterialUn=\"1\" TypeId=\"name\"></ErgMaterial></ErgMaterialHistory>"));
            Assert.Equal("Gasoline", Assert.Single(history.getHistory()).Name);

            var legacy = new ErgMaterialHistory();
            legacy.ReadXml(Reader("<ErgMaterialHistory><ErgMaterial MaterialName=\"Motor spirit\" MaterialUn=\"1203\" TypeId=\"unna\"/><ErgMaterial MaterialName=\"Chlorine\" MaterialUn=\"1017\" TypeId=\"name\"/></ErgMaterialHistory>"));
            // Entries in the older form keep their document order.
            Assert.Equal(new[] { "Motor spirit", "Chlorine" }, legacy.getHistory().Select(m => m.Name));
        }
    }
}
