/*
 * Persistent pair of a font size expression and its unit, both plain strings serialized under
 * their own names with duplication by reference. The two-argument constructor only fills both
 * properties.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElem
{
    [TypeGuid("{FE19822D-E88B-4F99-A013-64F8F2A23582}")]
    [StorageVersion("3.5.9.30")]
    public class FontSizeObject : GenericObject2, IFontSizeObject
    {
        public FontSizeObject() : base() { }
        public FontSizeObject(string expression, string unit) : base()
        {
            Expression = expression;
            Unit = unit;
        }

        #region public members

        [DefaultSerialization("Expression"), DefaultDuplication(DuplicationMethod.Reference), StorageVersion("3.5.9.30")]
        public string Expression { get; set; }

        [DefaultSerialization("Unit"), DefaultDuplication(DuplicationMethod.Reference), StorageVersion("3.5.9.30")]
        public string Unit { get; set; }
        #endregion
    }
}
