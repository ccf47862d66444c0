namespace PELTELOR.ElreVia.VisualObject.VisualizationChecking
{
    /// <summary>
    /// The weight a variable counts with when the visual manager counts the variables its visualizations use (written
    /// from the manager's callers): each name is its factor. A plain variable counts once; the numpad/keypad and
    /// the special dialogs count five; the user management's provider twenty; zero leaves the variable out.
    /// </summary>
    internal enum VariableFactor
    {
        _0 = 0,
        _1 = 1,
        _5 = 5,
        _20 = 20,
    }
}
