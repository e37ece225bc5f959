using Xunit;

// The engine stand-in and the game's dispatcher are process-wide singletons: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
