// The glyphs, the paint layers and the options helper are internal: their tests reach them.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("LadderEditor.Tests")]
