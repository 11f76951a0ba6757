namespace VALVAVAN.ERG.GuiLayer.Management.Entities.HyperLink
{
    /// <summary>
    /// Hears a link clicked in the WebBrowser control; returns true when it has shown what the
    /// link leads to.
    /// </summary>
    public delegate bool WebBrowserEventHandler(object sender, WebBrowserEventArgs e);
}
