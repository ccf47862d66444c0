// The loader's tests load implementations into and start the one static SystemManager, so they run
// one after another; the simulation adapter's WCF host outlives them, and Mono cannot unload a test
// AppDomain with it running (xunit.runner.json runs the tests without one).
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace ApplicationLoader.Tests
{
    /// <summary>Marks the test assembly, whose folder holds the loader's implementations.</summary>
    internal static class TestFolder
    {
    }
}
