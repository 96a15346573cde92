using UnityEngine;
using Xunit;

// The engine stand-in is one static world, as Unity's is: tests take turns with it.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    // Each test starts in an empty scene at time 0.
    public abstract class HostTest
    {
        protected HostTest()
        {
            // xUnit builds a new instance for each test, so this reset runs before every one.
            Host.Reset();
        }
    }
}
