using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.IECCodeConverter
{
    /// <summary>
    /// Type data used while producing cast code, for example by IPou.GetObjectCast.
    /// </summary>
    [ReleasedInterface]
    public interface ITypeInformation
    {
        /// <summary>
        /// short name of a type
        /// </summary>
        string Name
        {
            // Returns the short name, without the library path.
            get;
        }

        /// <summary>
        /// return true if type has attribute 
        /// </summary>
        bool HasAttribute(string stAttribute);
    }
}
