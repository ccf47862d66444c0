// The connect page's address rules are internal; the part's tests read them.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("HMIProjectWizard.Tests")]
