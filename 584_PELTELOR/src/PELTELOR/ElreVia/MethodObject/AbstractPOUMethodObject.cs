/*
 * Defines a method that has a declaration part but no implementation part, and reuses the base
 * method logic for naming, search, refactoring and language model output. Because Implementation
 * is always null, those base operations act only on the Interface object. The declaration snippet
 * gains an abstract attribute line when the compiler version is at least 3.5.21.0.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Compiling;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.MethodObject.Wizard;
using PELTELOR.ElreVia.ObjectsObject;
using PELTELOR.ElreVia.ObjectsWinObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.MethodObject
{
    /// ----------------------------------------------------------------------------
    /// <summary>
    /// Represents a abstract POU method. 
    /// </summary>
    /// ----------------------------------------------------------------------------
    [TypeGuid("{62EBFD1C-D342-43E5-8EFB-F22B6D8E4A04}")]
    [StorageVersion("3.5.13.0")]
    public class AbstractPOUMethodObject : AbstractMethodObject, IPOUMethodObject, IAbstractPOUMethodObject
    {
        #region IClassMethodObject Members

        public override IImplementationObject Implementation
        {
            // Always null, so base members such as Supports, Perform and GetLanguageModel take
            // their interface-only path.
            get { return null; }
            // The value is discarded, so assigning an implementation has no effect.
            set { }
        }
        #endregion

        #region IEmbeddedObject Members

        public override IEmbeddedObject[] EmbeddedObjects
        {
            // A new one-element array on each call, holding only the declaration part.
            get { return new IEmbeddedObject[] { Interface }; }
        }
        #endregion

        #region overrides

        internal override string GetInterfaceDeclarationSnippet()
        {
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 21, 0))
            {
                return String.Format("{{attribute '{0}'}}", "abstract") + Environment.NewLine
                    + base.GetInterfaceDeclarationSnippet();
            }
            else
            {
                return base.GetInterfaceDeclarationSnippet();
            }
        }
        #endregion
    }
}
