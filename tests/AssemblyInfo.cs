// The engine stand-in keeps static state (scene, time, settings): tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
