// The programs under test keep process-wide state (settings files beside the test assembly, static
// JSON defaults, static sessions), so the test classes run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
