using System.Collections.Generic;

namespace VALVAVAN.ERG.GuiLayer.Util
{
    /// <summary>
    /// Settings of the protective distance map: the spill locations entered, latest first.
    /// </summary>
    public class ProtMapSettings
    {
        public List<string> MapAddressList { get; set; } = new List<string>();

        public void clearMapAddressList()
        {
            MapAddressList.Clear();
        }
    }
}
