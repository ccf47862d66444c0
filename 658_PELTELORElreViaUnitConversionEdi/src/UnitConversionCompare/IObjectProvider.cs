using PELTELOR.ElreVia.Core.Objects;
namespace PELTELOR.ElreVia.UnitConversionEditor.UnitConversionCompare
{
    /// <summary>
    /// Provides methodes for getting the object to modify.
    /// </summary>
    internal interface IObjectProvider
    {
        /// <summary>
        /// Opens it but doesn't change the other one. 
        /// </summary>
        /// <returns>The UnitConversionObject.</returns>
        IObject GetToRead();
        /// <summary>
        /// If there exist both, this will raise the change.
        /// </summary>
        /// <returns>The UnitConversionObject.</returns>
        IObject GetToModify();
    }
}
