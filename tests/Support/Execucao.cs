// The tests share one running site and database: they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
