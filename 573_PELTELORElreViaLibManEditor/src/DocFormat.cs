namespace PELTELOR.ElreVia.LibManEditor
{
    // Declared by no part; written from the documentation view factory, which reads a library's "DocFormat" project
    // information into it.

    /// <summary>The markup a library's documentation is written in.</summary>
    internal enum DocFormat
    {
        Unknown,
        RestructuredText
    }
}
