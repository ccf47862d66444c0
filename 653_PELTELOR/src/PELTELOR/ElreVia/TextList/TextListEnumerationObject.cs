using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DUTObject;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.TextList
{
    /// <summary>
    /// A text-list enumeration: an enumeration data type (its declaration in Interface) with a text
    /// list that holds a text per enumeration value (ID the member, Default its value). It is a
    /// data type in the namespace of the data types, and holds its text list as a container.
    /// </summary>
    [TypeGuid("{C861E4AB-CB81-4148-ACB5-2513A62A9C18}")]
    [StorageVersion("3.5.9.0")]
    public class TextListEnumerationObject : GenericObject2, ITextListEnumerationObject2, ITextListObjectContainer
    {
        [DefaultSerialization("Interface")]
        [StorageVersion("3.5.9.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private IVarDeclObject _interface;

        [DefaultSerialization("TextList")]
        [StorageVersion("3.5.9.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private ITextListObject _textList;

        private IMetaObject _metaObject;

        private LocalUniqueIdGenerator _idGen = new LocalUniqueIdGenerator();

        public TextListEnumerationObject()
        {
            Interface = APEnvironment.CreateVarDeclObject();
            _textList = new TextListEnumerationTextListObject();
        }

        /// <summary>
        /// The namespace of the names of text-list enumerations: that of the data types.
        /// </summary>
        public static Guid NamespaceGuid
        {
            get { return PELTELOR.ElreVia.DUTObject.DUTObject.NamespaceGuid; }
        }

        public Guid Namespace
        {
            get { return NamespaceGuid; }
        }

        #region ITextListEnumerationObject

        public ITextListObject TextListObject
        {
            get { return _textList; }
            set { _textList = value; }
        }

        /// <summary>
        /// The declaration; an assigned declaration belongs to this object from then on.
        /// </summary>
        public IVarDeclObject Interface
        {
            get { return _interface; }
            set
            {
                _interface = value;
                _interface.OwnerObject = this;
            }
        }

        /// <summary>
        /// Removes the language model this object gave, before a data type takes its place.
        /// </summary>
        public void CleanUpLanguageModelAfterSwitchToDut()
        {
            if (_metaObject != null)
                APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(_metaObject.ProjectHandle, _metaObject.ObjectGuid);
        }

        #endregion

        #region ITextListObjectContainer

        /// <summary>
        /// The one text list of the enumeration, named like the enumeration.
        /// </summary>
        public IEnumerable<ITextListObjectImplementation> TextListObjectImplementations
        {
            get { yield return new TextListImplementation(_metaObject != null ? _metaObject.Name : null, _textList); }
        }

        private sealed class TextListImplementation : ITextListObjectImplementation
        {
            internal TextListImplementation(string stTextListName, ITextListObject textList)
            {
                TextListName = stTextListName;
                TextListObject = textList;
            }

            public ITextListObject TextListObject { get; }

            public string TextListName { get; }
        }

        #endregion

        #region IObject

        public IMetaObject MetaObject
        {
            get { return _metaObject; }
            set
            {
                _metaObject = value;
                _textList.MetaObject = value;
            }
        }

        /// <summary>
        /// Hands out the ids of the declaration's parts.
        /// </summary>
        public IUniqueIdGenerator UniqueIdGenerator
        {
            get { return _idGen; }
        }

        public IEmbeddedObject[] EmbeddedObjects
        {
            get { return new IEmbeddedObject[] { _interface }; }
        }

        public string GetPositionText(long nPosition)
        {
            return _interface.GetPositionText(nPosition);
        }

        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            return _interface.GetContentString(ref nPosition, ref nLength, bWord);
        }

        public bool CanRename
        {
            get { return true; }
        }

        public void HandleRenamed()
        {
            _interface.HandleRenamed();
        }

        public bool CheckName(string stName)
        {
            return Utilities.CheckTextListObjectName(stName);
        }

        public bool AcceptsParentObject(IObject parentObject)
        {
            return Common.AcceptsParentObject(parentObject);
        }

        public bool AcceptsChildObject(Type childObjectType)
        {
            return false;
        }

        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            return childObjects == null || childObjects.Length == 0 ? 0 : -1;
        }

        #endregion

        #region ILanguageModelProvider

        /// <summary>
        /// The enumeration as a data type of its application, its declaration marked with the
        /// attribute textlistenumeration.
        /// </summary>
        public string GetLanguageModel()
        {
            if (_metaObject == null)
                throw new InvalidOperationException("This object does not belong to a meta object.");

            Guid gdApplication;
            Guid gdDevice;
            ObjectUtilities.GetDeviceAndAppGuid(_metaObject.ProjectHandle, _metaObject.ObjectGuid, out gdApplication, out gdDevice);

            StringWriter sw = new StringWriter();
            XmlWriter writer = new XmlTextWriter(sw);
            writer.WriteStartElement("language-model");
            if (gdApplication != Guid.Empty)
                writer.WriteAttributeString("application-id", gdApplication.ToString());
            writer.WriteAttributeString("object-id", _metaObject.ObjectGuid.ToString());
            writer.WriteStartElement("data-type");
            writer.WriteAttributeString("id", XmlConvert.ToString(_metaObject.ObjectGuid));
            writer.WriteAttributeString("name", _metaObject.Name);
            string stInterface = ((ILanguageModelSnippetProvider)_interface).GetDeclarationSnippet();
            if (stInterface != null)
                writer.WriteElementString("interface", "{attribute 'textlistenumeration'}" + stInterface);
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.Close();
            return sw.ToString();
        }

        #endregion
    }
}
