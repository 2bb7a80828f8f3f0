using Xunit;

// The game runs in one scene with app-wide singletons, as under Unity: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
