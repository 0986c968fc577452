using Xunit;

// The engine stand-in's Host is one static session, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
