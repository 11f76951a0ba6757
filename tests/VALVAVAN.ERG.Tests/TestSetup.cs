using System;
using System.Globalization;
using System.Threading;
using Xunit;

// The logic keeps caches and resource cultures in statics, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VALVAVAN.ERG.Tests
{
    /// <summary>
    /// Sets the thread's cultures until disposed: the UI culture is the logic's preferred locale and
    /// the culture formats its numbers.
    /// </summary>
    public sealed class Cultures : IDisposable
    {
        private readonly CultureInfo previous = Thread.CurrentThread.CurrentCulture;
        private readonly CultureInfo previousUi = Thread.CurrentThread.CurrentUICulture;

        public Cultures(string name)
        {
            Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = new CultureInfo(name);
        }

        public void Dispose()
        {
            Thread.CurrentThread.CurrentCulture = previous;
            Thread.CurrentThread.CurrentUICulture = previousUi;
        }
    }
}
