namespace VALVAVAN.ERG.GuiLayer.Properties {
    
    
    /// <summary>
    ///   The user's settings, kept between runs in the user's configuration file.
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.10.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SettingsSerializeAs(global::System.Configuration.SettingsSerializeAs.Xml)]
        public global::VALVAVAN.ERG.GuiLayer.Util.ErgSettings ErgSettings {
            get {
                return ((global::VALVAVAN.ERG.GuiLayer.Util.ErgSettings)(this["ErgSettings"]));
            }
            set {
                this["ErgSettings"] = value;
            }
        }
    }
}
