namespace VALVAVAN.ERG.GuiLayer.Util
{
    /// <summary>
    /// The user's saved settings. Null until the program has set them once; reading them the first
    /// time loads them, and Properties.Settings.Default.Save() keeps them.
    /// </summary>
    public static class ErgProperties
    {
        public static ErgSettings ErgSettings
        {
            get { return Properties.Settings.Default.ErgSettings; }
            set { Properties.Settings.Default.ErgSettings = value; }
        }
    }
}
