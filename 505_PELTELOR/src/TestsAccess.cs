// The tests open and save a control through the editor's file commands' helper and its control-and-model pair, which
// are internal to the program.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("VisualElemRepository.Tests")]
