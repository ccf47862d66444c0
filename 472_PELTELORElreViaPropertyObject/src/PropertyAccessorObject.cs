/*
 * Models a property accessor with both a declaration and a body. It stores an implementation
 * object, which is serialized, deep-copied on duplication and embedded next to the interface. It
 * supplies the body for the language model from that implementation's snippet. ObjectFactory picks
 * the get or set accessor factory from the accessor's direction.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.ImplementationObject;

namespace PELTELOR.ElreVia.PropertyObject
{
    /// <summary>
    /// TypeGuid of PropertyAccessorObject
    /// </summary>
    [TypeGuid("{792f2eb6-721e-4e64-ba20-bc98351056db}")]
    [StorageVersion("3.3.0.0")]
    public class PropertyAccessorObject : AbstractPropertyAccessorObject, IPropertyAccessorObject
    {

        #region Implementation

        private IImplementationObject m_implementation = null;

        /// <summary>
        /// The embedded implementation object
        /// </summary>
        [DefaultSerialization("Implementation")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public override IImplementationObject Implementation
        {
            get { return m_implementation; }
            set
            {
                // The field is assigned before UpdateImplementation runs, so that call sees the
                // new value.
                m_implementation = value;
                UpdateImplementation();
            }
        }

        /// <summary>
        /// The body of the accessor for the language model: the implementation's snippet, or null
        /// without an implementation.
        /// </summary>
        public override string GetLanguageModelImplementation()
        {
            if (Implementation == null)
                return null;
            // The cast requires the implementation to also implement
            // ILanguageModelSnippetProvider; otherwise it throws InvalidCastException.
            return ((ILanguageModelSnippetProvider)Implementation).GetImplementationSnippet();
        }

        #endregion

        #region EmbeddedObjects

        /// <summary>
        /// Returns the embedded Interface object
        /// </summary>
        public override IEmbeddedObject[] EmbeddedObjects
        {
            // Implementation is included even when it is null, so the array always has two
            // entries.
            get { return new IEmbeddedObject[] { Interface, Implementation }; }
        }

        #endregion

        #region TypeGuid

        /// <summary>
        /// Guid of the object's type
        /// </summary>
        public static System.Guid TypeGuid
        {
            get
            {
                return ((TypeGuidAttribute)typeof(PropertyAccessorObject).GetCustomAttributes(
                    typeof(TypeGuidAttribute), false)[0]).Guid;
            }
        }

        #endregion


        #region ObjectFactory
        /// <summary>
        /// The factory of the object
        /// </summary>
        public override IObjectFactory ObjectFactory
        {
            get
            {
                // The direction comes from _bGet, and the chosen factory type's guid is looked up
                // in the object manager's factory manager.
                System.Guid typegGuid = TypeGuidAttribute.FromType(_bGet ? typeof(GetAccessorFactory) : typeof(SetAccessorFactory)).Guid;
                return APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactory(typegGuid);
            }
        }
        #endregion

        #region Build

        public bool ShowPropertiesDialog
        {
            get
            {
                return true;
            }
        }

        public bool ExcludeFromBuildEnabled
        {
            get { return true; }
        }

        public bool ExternalEnabled
        {
            get { return true; }
        }

        public bool EnableSystemCallEnabled
        {
            get { return true; }
        }

        public bool LinkAlwaysEnabled
        {
            get { return true; }
        }

        public bool CompilerDefinesEnabled
        {
            get
            {
                bool allow = false;
                // Unlike the interface accessor, this depends on the OEM setting
                // AllowDefinesInInterface. bool.TryParse leaves allow false for a missing or
                // non-boolean value, so only text such as true or True enables it.
                bool.TryParse(APEnvironment.Engine.OEMCustomization.GetStringValue("LanguageModelManager", "AllowDefinesInInterface"), out allow);
                return allow;
            }
        }
        #endregion

    }
}
