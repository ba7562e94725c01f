// The engine stand-in keeps global state (live objects, scenes, time), so tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
