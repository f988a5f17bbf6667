using Xunit;

// Windows Forms objects created in parallel crash Mono or hang the test host.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
