// The tests share one engine (static scene and clock), so they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
