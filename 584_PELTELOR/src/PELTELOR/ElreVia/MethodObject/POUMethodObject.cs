/*
 * Models a method with both a declaration part, inherited from the base class, and a stored
 * implementation part; the attributes mark both for serialization and iterative duplication.
 * Setting Implementation stores the object and then calls UpdateImplementation so its OwnerObject
 * points back to this method, as setting MetaObject in the base class also does. EmbeddedObjects
 * exposes both parts, and TypeGuid reads the guid from the class's own TypeGuid attribute.
 */
using System;

using PELTELOR.ElreVia.Core;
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
    /// Represents a POU method.
    /// </summary>
    [TypeGuid("{F8A58466-D7F6-439f-BBB8-D4600E41D099}")]
    [StorageVersion("3.3.0.0")]
    public class POUMethodObject : AbstractMethodObject, IPOUMethodObject
    {
        #region IMethodObject Members

        #region Serialization, Duplication and Resources

        /// ----------------------------------------------------------------------------
        /// <summary>
        /// Implementation.
        /// </summary>
        /// ----------------------------------------------------------------------------
        [DefaultSerializationAttribute("Implementation")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Iterative)]
        public override IImplementationObject Implementation
        {
            get { return _implementation; }
            set
            {
                // The field must be set before UpdateImplementation, which reads the
                // Implementation getter; in the other order the previous object would be re-owned
                // instead.
                _implementation = value;
                // A null value is stored as is and UpdateImplementation then skips the owner
                // update.
                UpdateImplementation();
            }
        }
        private IImplementationObject _implementation;
        #endregion
        #endregion

        #region IClassMethodObject Members

        /// ----------------------------------------------------------------------------
        /// <summary>
        /// Get the type guid of this object.
        /// </summary>
        /// ----------------------------------------------------------------------------
        public static Guid TypeGuid
        {
            // Reads the first TypeGuid attribute declared directly on POUMethodObject, ignoring
            // inherited ones, by reflection on every call.
            get { return ((TypeGuidAttribute)typeof(POUMethodObject).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid; }
        }

        #endregion

        #region IEmbeddedObject Members

        /// ----------------------------------------------------------------------------
        /// <summary>
        /// Embedded Objects
        /// </summary>
        /// ----------------------------------------------------------------------------
        public override IEmbeddedObject[] EmbeddedObjects
        {
            // Order is declaration part then implementation part; if no implementation is set, the
            // second entry is null.
            get { return new IEmbeddedObject[] { Interface, Implementation }; }
        }
        #endregion
    }
}
