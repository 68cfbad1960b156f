using System;
using Xunit;

namespace BrameTia.Tests
{
    /// <summary>The program started once on one stand-in balance, for the tests of the jobs done on a balance.</summary>
    public sealed class OneBalance : IDisposable
    {
        /// <summary>
        /// One balance with no load, started once for the collection and disposed after its last
        /// test.
        /// </summary>
        public readonly App App = new App(1, 0);

        public void Dispose() => App.Dispose();
    }

    [CollectionDefinition("One balance")]
    public class OneBalanceCollection : ICollectionFixture<OneBalance>
    {
    }
}
