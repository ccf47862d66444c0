using System.Runtime.CompilerServices;

// The visual editor's tests hand the hotkeys editor the provider of a visualization's hotkeys, as the compound editor does.
[assembly: InternalsVisibleTo("VisualEditor.Tests")]
// The editor tests that need the element repository's installed elements (host state) run in their own assembly.
[assembly: InternalsVisibleTo("VisualObjectEditing.Tests")]
