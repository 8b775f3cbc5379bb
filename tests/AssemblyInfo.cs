using Xunit;

// The game keeps its models and scene in static state, as the engine does: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
