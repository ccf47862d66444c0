// The pin utilities and the safety code writer are internal: their tests reach them.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("SafetyNwl.Tests")]
