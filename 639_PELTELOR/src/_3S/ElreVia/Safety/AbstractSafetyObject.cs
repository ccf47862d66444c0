using System;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using _3S.ElreVia.SafetyEditor;

namespace _3S.ElreVia.Safety
{
    /// <summary>
    /// Abstract Base Class for Safety Objects
    /// </summary>
    public abstract class AbstractSafetyObject : GenericObject2, IObject, IGenericObject, IArchivable, ICloneable, IComparable
    { 
        public abstract bool CheckName(string stName);

        public AbstractSafetyObject()
        {
        }

        /// <summary>
        /// Namespace guid for deterministic guid generation
        /// </summary>
        static public Guid NamespaceGuid
        {
            get { return ObjectsCommon.GUID_POUNAMESPACE; }
        }
        /// <summary>
        /// Type-Guid
        /// </summary>
        public virtual Guid TypeGuid
        {
            // Requires the concrete type to carry TypeGuidAttribute. Without it, indexing [0]
            // throws.
            get { return ((PELTELOR.ElreVia.Core.Components.TypeGuidAttribute)(GetType().GetCustomAttributes(typeof(PELTELOR.ElreVia.Core.Components.TypeGuidAttribute), false)[0])).Guid; }
        }
        [SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
        protected IMetaObject? _metaObject = null;
        
        private LocalUniqueIdGenerator _idGen = new LocalUniqueIdGenerator();

        /// <summary>
        /// Access to the associated IMetaObject.
        /// </summary>
        public virtual IMetaObject? MetaObject
        {
            get
            {
                return _metaObject;
            }
            set
            {
                // Assigning null is ignored, so once set, the meta object cannot be cleared
                // through this property.
                if (value != null)
                {
                    _metaObject = value;
                    
                }
            }
        }        
        /// <summary>
        /// The POU namespace id.
        /// </summary>
        [SuppressMessage("AP.Naming", "AvoidReservedWords")]
        public virtual Guid Namespace
        {
            get
            {
                return NamespaceGuid;
            }
        }

        /// <summary>
        /// enable rename command, override if object shall not be renamed
        /// </summary>
        public virtual bool CanRename
        {
            get { return true; }
        }

        /// <summary>
        /// Callback called by the object manager after renaming the object
        /// </summary>
        public virtual void HandleRenamed(){}

        /// <summary>
        /// Gets the text describing the element at the given position. 
        /// Return null for invalid position/element.
        /// Used publicly for the selection feature.
        /// </summary>
        /// <param name="nPosition"></param>
        /// <returns></returns>
        public virtual string? GetPositionText(long nPosition)
        {
            // These fixed positions with offset 0 mark the description, declaration and
            // implementation sections. Callers must build positions the same way for them to
            // match.
            long nPouDescriptionPosition = PositionHelper.CombinePosition(281462091808769L, (short)0);
            long nDeclarationPosition = PositionHelper.CombinePosition(281462091808770L, (short)0);
            long nImplementationPosition = PositionHelper.CombinePosition(281462091808771L, (short)0);
            if (nPosition == nPouDescriptionPosition)
                return StringsSafety.PropertiesDialogTabDescription;
            if (nPosition == nDeclarationPosition)
                return StringsSafety.Decl;
            if (nPosition == nImplementationPosition)
                return StringsSafety.Impl;            
            // Any other position has no text, so null is returned.
            return null;
        }        
        /// <summary>
        /// Gets the content of the document at the given position with the given length
        /// </summary>
        /// <param name="nPosition">Position from which content should be taken
        /// NOTE: is changed to ActualPosition by call
        /// </param>
        /// <param name="nLength">Length of the requested content
        /// NOTE: is changed to ActualLength by call</param>
        /// <param name="bWord">true means, that the string at the position should be fetched, i.e. the word at the position</param>
        /// <returns>Content string</returns>
        public virtual string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            string stGlobalText = string.Empty;
            // The base returns empty text and leaves nPosition and nLength unchanged. Derived
            // types override this for real content.
            return stGlobalText;
        }

        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        public virtual IEmbeddedObject[] EmbeddedObjects
        {
            get
            {
                // no embedded objects as default
                return new IEmbeddedObject[0];
            }
        }
        public virtual IUniqueIdGenerator UniqueIdGenerator
        {
            get { return _idGen; }
        }

        /// <summary>
        /// controls whether the given parentObject may be set as parent object
        /// </summary>
        /// <param name="parentObject"></param>
        /// <returns></returns>
        public virtual bool AcceptsParentObject(IObject? parentObject)
        {
            // no parent allowed as default
            return (parentObject == null);
        }
        /// <summary>
        /// returns true, if the object accepts objects of the given type as a child
        /// </summary>
        /// <param name="childObjectType"></param>
        /// <returns></returns>
        public virtual bool AcceptsChildObject(Type childObjectType)
        {
            // no childs allowed as default
            return false;
        }
        /// <summary>
        /// Returns 0 only for a root object. The child objects are not examined in the base.
        /// </summary>
        public virtual int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            if (parentObject == null)
            {
                return 0;
            }
            return -1;

        }
    }
}
