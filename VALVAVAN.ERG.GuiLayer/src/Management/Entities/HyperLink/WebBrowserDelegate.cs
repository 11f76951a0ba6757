namespace VALVAVAN.ERG.GuiLayer.Management.Entities.HyperLink
{
    /// <summary>
    /// Told by the WebBrowser control what kind of link was clicked, once it has been handled.
    /// </summary>
    public interface WebBrowserDelegate
    {
        void LinkClicked(LinkType linkType);
    }
}
