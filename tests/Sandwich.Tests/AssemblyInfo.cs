using Xunit;

// Controls and the engine's background services share one Mono process: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
