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
    /// once more on disposal, as a later test may run on a thread of no supported language, which
    /// keeps the last locale read.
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
