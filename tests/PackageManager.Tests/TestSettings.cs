// The package tests install into and read from the one package folder of the customization, so they
// run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
