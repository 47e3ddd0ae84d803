using Xunit;

// The data model's connection settings are static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
