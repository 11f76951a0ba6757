using System.ComponentModel;
using VALVAVAN.ERG.Logic.DataAccess.Data;
using VALVAVAN.ERG.Logic.Util;

namespace VALVAVAN.ERG.GuiLayer.Util
{
    /// <summary>
    /// The user's settings, saved through XML serialization as one of Properties.Settings.
    /// </summary>
    public class ErgSettings : INotifyPropertyChanged
    {
        /// <summary>
        /// The name a language change is announced under; the program rebuilds its windows on it.
        /// </summary>
        public const string LANGUAGE_SETTING = "LanguageSetting";

        private UnitSystem mUnitSystem = UnitSystem.Metric;
        private UFLocale.Locale mLanguage = UFLocale.preferred;

        public event PropertyChangedEventHandler PropertyChanged;

        public UnitSystem UnitSystem
        {
            get { return mUnitSystem; }
            set
            {
                if (mUnitSystem != value)
                {
                    mUnitSystem = value;
                    OnPropertyChanged("UnitSystem");
                }
            }
        }

        /// <summary>
        /// The program's language, the current UI language until set. A language other than the
        /// UI culture's is applied to it, also when the saved settings are loaded.
        /// </summary>
        public UFLocale.Locale Language
        {
            get { return mLanguage; }
            set
            {
                bool changed = mLanguage != value;
                mLanguage = value;
                if (value != UFLocale.preferred)
                {
                    LocaleUtil.SetLanguage(value.asCultureInfo());
                }
                if (changed)
                {
                    OnPropertyChanged(LANGUAGE_SETTING);
                }
            }
        }

        /// <summary>
        /// The materials shown, latest first, per language.
        /// </summary>
        public ErgMaterialHistory MaterialHistory { get; set; } = new ErgMaterialHistory();

        public ProtMapSettings ProtMapSettings { get; set; } = new ProtMapSettings();

        public void resetMaterialHistory()
        {
            MaterialHistory.resetHistory();
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
