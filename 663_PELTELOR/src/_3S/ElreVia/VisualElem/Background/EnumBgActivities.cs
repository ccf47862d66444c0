namespace PELTELOR.ElreVia.VisualElem.Background
{
    /// <summary>
    /// Kinds of background drawing.
    /// </summary>
    public enum EnumBgActivities
    {
        NotValid = 0,
        NoBackground = 1,
        DrawBackground = 2,
        Gradient = 3,
        FromStyle = 4,
        Image = 5
    }
}
