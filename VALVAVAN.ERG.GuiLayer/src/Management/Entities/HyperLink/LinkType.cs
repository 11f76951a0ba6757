namespace VALVAVAN.ERG.GuiLayer.Management.Entities.HyperLink
{
    /// <summary>
    /// What a clicked link leads to: something the program shows itself, a place in the same
    /// page, or a page outside the program.
    /// </summary>
    public enum LinkType
    {
        Internal,
        Anchor,
        External
    }
}
