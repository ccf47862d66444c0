// The 8400 BaseLine logbook page (005) takes each BaseLine logbook item's raw data, as the first commit's page reader did.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Lanrovel.AddIn.Device8400")]
