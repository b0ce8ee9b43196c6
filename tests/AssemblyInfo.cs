using Xunit;

// One database and one site serve every test: no test class runs beside another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
