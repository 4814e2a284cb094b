using Xunit;

// The host stand-in's application, hospice and heap are process-wide: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
