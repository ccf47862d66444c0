/*
 * Models a property accessor that has a declaration but no body. It has no implementation and
 * embeds only its interface. On newer compilers the base class builds its language model
 * declaration; on older ones it composes that declaration from the parent property's type.
 * ObjectFactory maps the accessor's direction to the interface get or set factory, and every build
 * flag returns true.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.ImplementationObject;

namespace PELTELOR.ElreVia.PropertyObject
{
    /// <summary>
    /// TypeGuid of InterfacePropertyAccessorObject
    /// </summary>
    [TypeGuid("{28747452-a93d-4b34-8d05-d2c6018edd7d}")]
    [StorageVersion("3.3.0.0")]
    public class InterfacePropertyAccessorObject : AbstractPropertyAccessorObject, IInterfacePropertyAccessorObject
    {

        #region Implementation

        /// <summary>
        /// Defaultimplementation: null
        /// </summary>
        public override IImplementationObject Implementation 
        { 
            // The getter returns null and the setter discards the value, so assigning an
            // implementation has no effect.
            get 
            {
                return null;
            }
            set 
            {                
            }
        }     

        /// <summary>
        /// Not implemented.
        /// </summary>
        /// <returns>Returns null.</returns>
        public override string GetLanguageModelImplementation()
        {
            return null;
        }

        #endregion

        #region EmbeddedObjects

        /// <summary>
        /// Returns the embedded Interface object
        /// </summary>
        public override IEmbeddedObject[] EmbeddedObjects
        {
            // Only the interface is embedded, since there is no implementation object to store.
            get { return new IEmbeddedObject[] { Interface}; }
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
                // Reads the TypeGuid attribute of this class by reflection on each call.
                return ((TypeGuidAttribute)typeof(InterfacePropertyAccessorObject).GetCustomAttributes(
                    typeof(TypeGuidAttribute), false)[0]).Guid;
            }
        }

        #endregion


        /// <summary>
        /// Getinterface as string
        /// </summary>
        public override string GetLanguageModelInterfaceRaw()
        {
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,10,0))
            {
                return base.GetLanguageModelInterfaceRaw(true);
            }

            // Returns null when there is no meta object, no parent guid, or a parent that is not a
            // PropertyObject, because the type comes from that parent.
            if (_metaObject == null)
                return null;
            if (_metaObject.ParentObjectGuid == Guid.Empty)
                return null;


            IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);
            Debug.Assert(mo != null);
            PropertyObject prop = mo.Object as PropertyObject;

            if (prop == null)
                return null;

            string comment;

            ICompiledType t = prop.GetTypeDefinition(out comment);
            // A missing type definition falls back to INT. A reference is written from its base
            // type, so a reference whose base type prints as DINT gives REFERENCE TO DINT.
            string propertyType = t == null ? "INT" : t.ToString();
            if (t != null && t.Class == TypeClass.T_REFERENCE)
            {
                propertyType = "REFERENCE TO " + t.BaseType.ToString();
            }

            // Only the get accessor is composed here, as METHOD, the comment from the type
            // definition, the name, the type, an empty VAR block and the interface's declaration
            // snippet; the set accessor takes the base text.
            if (IsGetAccessor)
            {
                return string.Format(
                    "\r\n\t\t\t\tMETHOD {3} {0} : {1}\r\n\t\t\t\tVAR\r\n\t\t\t\tEND_VAR\r\n\t\t\t\t{2}\r\n\t\t\t\t",
                                     GetLanguageModelName(),
                                     propertyType,
                                     Interface.GetDeclarationSnippet(),
                                     comment);


            }
            else
            {
                return base.GetLanguageModelInterfaceRaw();
            }

        }

        #region ObjectFactory
        /// <summary>
        /// The factory of the object
        /// </summary>
        public override IObjectFactory ObjectFactory
        {
            get
            {
                System.Guid typegGuid = TypeGuidAttribute.FromType(_bGet ? typeof(InterfaceGetAccessorFactory) : typeof(InterfaceSetAccessorFactory)).Guid;
                return APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactory(typegGuid);
            }
        }
        #endregion

        #region Build

        /// <summary>
        /// Like the five flags after it, this returns true unconditionally, so none of these
        /// settings is disabled for this accessor.
        /// </summary>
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
            get { return true; }
        }
        #endregion

        protected override string DecorateWithAbstractAttribute(string stLanguageModelInterfaceRaw, bool bParentIsPOUObject, Guid gdPropertyObject)
        {
            // Only when the parent is a POU object is the text prefixed with the abstract
            // attribute and a propertyobject-guid attribute holding gdPropertyObject, each on its
            // own line; otherwise it is returned unchanged.
            if (bParentIsPOUObject)
            {
                string abstractString = string.Format("{{attribute '{0}'}}", "abstract");
                string templateAttr = string.Format("{{attribute '{0}' := '{1}'}}","propertyobject-guid", gdPropertyObject);
                return abstractString + Environment.NewLine + templateAttr + Environment.NewLine + stLanguageModelInterfaceRaw;
            }

            return stLanguageModelInterfaceRaw;
        }
    }
}
