namespace PELTELOR.ElreVia.DataSourcesObject.Provider
{
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// Descriptor of a font.
    /// </summary>
    [ReleasedInterface]
    public interface IFontInfo
    {
        /// <summary>
        /// Font name.
        /// </summary>
        string Name
        {
            get;
        }

        /// <summary>
        /// Font size.
        /// </summary>
        float Size
        {
            get;
        }

        /// <summary>
        /// Font style.
        /// </summary>
        int Style
        {
            // Style is a plain int, not an enum, so any combination of style bits can be carried.
            get;
        }
    }

}
