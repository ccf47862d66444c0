// The editor's cells are internal; the tests of the safety NWL parts reach them as the editor does.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("SafetyNwl.Tests")]
