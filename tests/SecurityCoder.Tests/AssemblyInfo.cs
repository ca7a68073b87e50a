// One reader stand-in serves every test: run the tests one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
