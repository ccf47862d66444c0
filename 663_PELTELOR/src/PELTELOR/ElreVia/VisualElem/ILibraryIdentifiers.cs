namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// The names of the visual element library (VisuElems) that the element model's input actions write into generated
    /// code; <see cref="LibraryIdentifiersFactory"/> gives the form for the project's compiler version. In no part:
    /// written from its two implementers (PublishSymbolsLibraryIdentifiers, NamespacePrefixedLibraryIdentifiers), which
    /// hold these members, and its callers. The code generator's identifiers (666) are another set.
    /// </summary>
    public interface ILibraryIdentifiers
    {
        ILibraryInputTagIdentifiers InputTagIdentifiers { get; }
        ILibraryVersionVariables VersionIdentifiers { get; }
        string VisuStructClientData { get; }
        string IVisualisationDialog { get; }
        string IDialogManager { get; }
        string IDialogManagerSupportsCallingElement { get; }
        string IFrameManager { get; }
        string Visu_InternCommandParameters { get; }
        string Visu_FctInvalidateAll { get; }
        string Visu_FctSetByteFlag { get; }
        string Visu_InputFlags { get; }
        string InternCommandManagerInst { get; }
        string VisuManagerItf { get; }
        string Visu_StateFlags { get; }
        string Visu_DialogResult { get; }
        string EditBoxSuccess { get; }
        string Visu_FctSetLrealEditBoxInputMax { get; }
        string Visu_FctSetLrealEditBoxInputMin { get; }
        string Visu_FctLogoutUser { get; }
        string VisuStructSimpleRectangle { get; }
        string VisuHandleInputEditboxOrDialog1 { get; }
        string VisuHandleInputEditboxOrDialog2 { get; }
        string VisuHandleInputEditboxOrDialog4 { get; }
        string VisuHandleInputEditboxOrDialog5 { get; }
        string VisuFctChangeLanguage { get; }
    }
}
