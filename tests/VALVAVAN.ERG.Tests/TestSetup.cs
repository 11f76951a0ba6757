using System;
using System.Globalization;
using System.Threading;
using Xunit;

// The logic keeps caches and resource cultures in statics, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VALVAVAN.ERG.Tests
{
    /// <summary>
    /// Sets the thread's cultures, then US English again when disposed: the UI culture is the
    /// logic's preferred locale and the culture formats its numbers. The preferred locale is read
    /// once more on disposal, to check that it is English again.
    /// </summary>
    public sealed class Cultures : IDisposable
    {
        public Cultures(string name)
        {
            Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = new CultureInfo(name);
        }

        public void Dispose()
        {
            Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
            Assert.Equal(VALVAVAN.ERG.Logic.Util.UFLocale.Locale.en, VALVAVAN.ERG.Logic.Util.UFLocale.preferred);
        }
    }
}
