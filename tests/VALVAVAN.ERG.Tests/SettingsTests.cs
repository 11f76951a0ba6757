/*
 * Checks that ErgSettings keeps its unit system, language, map addresses and material history
 * through an XmlSerializer round trip, and that the two reset calls empty the lists. It also
 * checks that PropertyChanged fires only when a value really changes, and that a language change
 * is reported under LANGUAGE_SETTING. Both tests work inside Cultures scopes, so the thread
 * culture is fixed while settings are built and returned to US English afterwards.
 */
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using VALVAVAN.ERG.GuiLayer.Util;
using VALVAVAN.ERG.Logic.DataAccess.DAO;
using VALVAVAN.ERG.Logic.DataAccess.Data;
using VALVAVAN.ERG.Logic.Util;
using Xunit;

namespace VALVAVAN.ERG.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void SettingsPersistThroughXmlAndHistoriesReset()
        {
            using (new Cultures("en-US"))
            {
                var settings = new ErgSettings { UnitSystem = UnitSystem.Imperial };
                settings.ProtMapSettings.MapAddressList.Add("Union Station");
                settings.MaterialHistory.addMaterial(ErgMaterialDAO.FindMaterialByID(1));
                settings.MaterialHistory.addMaterial(ErgMaterialDAO.FindMaterialByID(8));

                var serializer = new XmlSerializer(typeof(ErgSettings));
                var xml = new StringWriter();
                serializer.Serialize(xml, settings);
                // Reads back from the written text, so every assertion below checks what passed
                // through the XML, not the original object.
                var saved = (ErgSettings)serializer.Deserialize(new StringReader(xml.ToString()));

                Assert.Equal(UnitSystem.Imperial, saved.UnitSystem);
                Assert.Equal(UFLocale.Locale.en, saved.Language);
                Assert.Equal(new[] { "Union Station" }, saved.ProtMapSettings.MapAddressList);
                // The history is expected in the order materials were added: material 1 first,
                // then material 8, compared by name.
                Assert.Equal(new[] { "Chlorine", "Gasoline" }, saved.MaterialHistory.getHistory().Select(m => m.Name));

                saved.resetMaterialHistory();
                saved.ProtMapSettings.clearMapAddressList();
                Assert.Empty(saved.MaterialHistory.getHistory());
                Assert.Empty(saved.ProtMapSettings.MapAddressList);
            }
        }

        [Fact]
        public void LanguageChangeIsAnnouncedAsLanguageSetting()
        {
            ErgSettings settings;
            using (new Cultures("en-US"))
            {
                // Built under US English before the French scope starts, so the handler attached
                // below sees only the explicit assignments.
                settings = new ErgSettings();
            }
            using (new Cultures("fr-FR"))
            {
                var announced = new System.Collections.Generic.List<string>();
                settings.PropertyChanged += (sender, e) => announced.Add(e.PropertyName);
                settings.Language = UFLocale.Locale.fr;
                // Assigning the same language twice must announce it once.
                settings.Language = UFLocale.Locale.fr;
                // Only one UnitSystem announcement is expected for these two assignments, so a new
                // settings object must already be Metric and only the switch to Imperial counts.
                settings.UnitSystem = UnitSystem.Metric;
                settings.UnitSystem = UnitSystem.Imperial;
                Assert.Equal(new[] { ErgSettings.LANGUAGE_SETTING, "UnitSystem" }, announced);
            }
        }
    }
}
