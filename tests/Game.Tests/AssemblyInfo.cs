using Xunit;

// The engine stand-in is one process-wide world, as the game's singletons are: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
