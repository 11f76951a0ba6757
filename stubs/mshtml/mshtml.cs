// Stand-in for the COM interop of the Windows HTML engine behind the WPF WebBrowser control
// (namespace mshtml), which no package registry serves. It declares only what the GUI library's
// WebBrowser uses, so that the library compiles; it does no work and is not the engine's
// interface: on Windows the build references the engine's own interop assembly, Microsoft.mshtml,
// in its place.
using System.Collections;

namespace mshtml
{
    /// <summary>
    /// The document the browser control shows.
    /// </summary>
    public interface HTMLDocument
    {
        IHTMLElementCollection getElementsByTagName(string v);
    }

    /// <summary>
    /// Elements of a document, in document order.
    /// </summary>
    public interface IHTMLElementCollection : IEnumerable
    {
    }

    /// <summary>
    /// A link element.
    /// </summary>
    public interface HTMLAnchorElement
    {
        string href { get; }
    }

    /// <summary>
    /// An element that events can be attached to.
    /// </summary>
    public interface IHTMLElement2
    {
        bool attachEvent(string @event, object pdisp);
    }
}
