// Stand-in for the licence activation of a third-party WPF control suite. No class of that suite
// is used anywhere in the program and no package registry serves it, so there is nothing to
// activate: Activate does nothing and holds no key. It is compiled into the GUI library.
namespace VALVAVAN.ERG.GuiLayer.Util
{
    public static class DivelementsUtil
    {
        public static void Activate()
        {
        }
    }
}
