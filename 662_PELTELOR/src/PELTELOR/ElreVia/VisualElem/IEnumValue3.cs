namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Defines that a class has value with optional display name and display name type id.
    /// Value with and visibility attribute value and a display name.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute]
    public interface IEnumValue3 : IEnumValue2, IEnumValue
    {
        /// <summary>
        /// Gets the display name which exists as well as <see cref="DisplayTextId"/> or instead of it.
        /// </summary>
        /// <value>The display name.</value>
        string DisplayName
        {
            // May exist together with DisplayTextId or in place of it, so a consumer should check
            // both before falling back to ValueName.
            get;
        }
    }
}
