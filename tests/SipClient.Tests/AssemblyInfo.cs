using Xunit;

// Several tests use the one settings folder, the engine stand-in's process table and the one
// SignalR service.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
