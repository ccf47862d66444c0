namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// The remote target visualization client's places that the refactoring renames, by the position id its cross
    /// references carry (as the web and target visualization clients number them: 1 is the start visualization).
    /// </summary>
    internal static class RemoteTargetVisualizationHelper
    {
        internal enum RemoteTargetView : long
        {
            StartVisu = 1
        }
    }
}
