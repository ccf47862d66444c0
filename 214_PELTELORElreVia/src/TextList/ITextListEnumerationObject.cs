using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.TextList
{
    #region ITextListEnumerationObject

    /// <summary>
    /// An object for a nonconvertible differentiation of enumerations and textlist enumerations
    /// </summary>
    [ReleasedInterface]
    public interface ITextListEnumerationObject : IObject, IGenericObject, IArchivable, ICloneable, IComparable, ILanguageModelProvider
    {
        /// <summary>
        /// Reference to the corresponding textlist object
        /// </summary>
        ITextListObject TextListObject 
        {
            // Settable, so the link to the list can be changed after creation.
            get;
            set;
        }

        /// <summary>
        /// Reference to the containing variable declaration interface object
        /// </summary>
        IVarDeclObject Interface 
        {
            // The declaration interface object is settable as well, and the two links are set
            // independently.
            get;
            set;
        }

    }

    #endregion

    #region ITextListEnumerationObject2

    /// <summary>
    /// An object for a nonconvertible differentiation of enumerations and textlist enumerations
    /// </summary>
    [ReleasedInterface]
    public interface ITextListEnumerationObject2 : ITextListEnumerationObject
    {
        /// <summary>
        /// Cleans up the language model after the textlist enumeration has been switched back to an enumeration.
        /// </summary>
        void CleanUpLanguageModelAfterSwitchToDut();
    }

    #endregion
}
