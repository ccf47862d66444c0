using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.IECCodeConverter
{
    /// <summary>
    /// Extends the type data with the library path.
    /// </summary>
    [ReleasedInterface]
    public interface ITypeInformation2 : ITypeInformation
    {
        /// <summary>
        /// full name of a type
        /// </summary>
        string LibraryPath
        {
            // Returns the full path to the library that contains the type.
            get;
        }


    }
}
