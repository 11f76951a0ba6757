using System;
using System.Globalization;
using System.Threading;
using Xunit;

// The logic keeps caches and resource cultures in statics, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VALVAVAN.ERG.Tests
{
    /// <summary>
    /// Sets the thread's UI culture, which the logic reads as the preferred locale, until disposed.
    /// </summary>
    public sealed class UiCulture : IDisposable
    {
        private readonly CultureInfo previous = Thread.CurrentThread.CurrentUICulture;

        public UiCulture(string name)
        {
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(name);
        }

        public void Dispose()
        {
            Thread.CurrentThread.CurrentUICulture = previous;
        }
    }
}
