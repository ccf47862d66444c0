/*
 * Models an interface method that owns only a declaration part. Implementation reads null and
 * ignores assignment, so base-class search, replace, refactoring and language model generation see
 * only the Interface object.
 */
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
    /// <summary>
    /// Represents a interface method of an interface (only interface part, no implementation part).
    /// </summary>
    [TypeGuid("{F89F7675-27F1-46b3-8ABB-B7DA8E774FFD}")]
    [StorageVersion("3.3.0.0")]
    public class InterfaceMethodObject : AbstractMethodObject, IInterfaceMethodObject
    {
        #region IClassMethodObject Members

        public override IImplementationObject Implementation
        {
            // Null means GetPositionText and GetContentString never fall back to an
            // implementation.
            get { return null; }
            // Assignments are ignored; no implementation can be attached.
            set { }
        }
        #endregion

        #region IEmbeddedObject Members

        public override IEmbeddedObject[] EmbeddedObjects
        {
            // Only the declaration part is embedded.
            get { return new IEmbeddedObject[] { Interface }; }
        }
        #endregion
    }
}
