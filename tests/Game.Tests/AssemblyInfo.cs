using Xunit;

// The stand-in engine is one player with static state (objects, time, input): tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
