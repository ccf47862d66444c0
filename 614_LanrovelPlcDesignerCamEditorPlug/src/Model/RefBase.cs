using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ApplicationObject;
using System.Xml;
using System.Globalization;
using System.IO;
using System.Xml.Serialization;

using Lanrovel.PlcDesigner.CamEditor.Contracts;

namespace Lanrovel.PlcDesigner.CamEditor.Plugin.Model
{
    #region Class RefBase
    /// <summary>
    /// Base class of the reference objects that provide a language model representation.
    /// </summary>
    public abstract class RefBase : GenericObject2, ILanguageModelProviderBuildPropertiesControl, ILanguageModelProvider
    {
        /// <summary>
        /// Each instance has its own id generator, which UniqueIdGenerator returns.
        /// </summary>
        private readonly IUniqueIdGenerator uniqueIdGeneratorLocal = new LocalUniqueIdGenerator();

        protected RefBase()
        {
        }

        #region IObject Members

        /// <summary>
        /// The default check only requires a valid identifier; TappetRef also checks that the name
        /// is unique.
        /// </summary>
        public virtual bool CheckName(string name)
        {
            return Common.IsValidIdentifier(name);
        }

        public virtual void HandleRenamed()
        {
        }

        public virtual string GetPositionText(long nPosition)
        {
            return String.Empty;
        }

        public virtual string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            return String.Empty;
        }

        /// <summary>
        /// Only folders that implement IProfileReferenceFolder may hold references, and since
        /// AcceptsChildObject returns false, references never have children.
        /// </summary>
        public virtual bool AcceptsParentObject(IObject parentObject)
        {
            return parentObject is IProfileReferenceFolder;
        }

        public virtual bool AcceptsChildObject(Type childObjectType)
        {
            return false;
        }

        public virtual int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            return 0;
        }

        public virtual IMetaObject MetaObject { get; set; }

        public virtual Guid Namespace
        {
            get
            {
                return Guid.Empty;
            }
        }

        public virtual bool CanRename
        {
            get
            {
                return true;
            }
        }

        public virtual IEmbeddedObject[] EmbeddedObjects
        {
            get
            {
                return null;
            }
        }

        public virtual IUniqueIdGenerator UniqueIdGenerator
        {
            get
            {
                return uniqueIdGeneratorLocal;
            }
        }

        /// <summary>
        /// The name lives in the meta object, not in this class. Reading while detached gives an
        /// empty string and writing while detached has no effect. Otherwise the object manager
        /// renames the stored object, and the getter then reflects the new name.
        /// </summary>
        public virtual string Name
        {
            get
            {
                if (MetaObject == null)
                {
                    return String.Empty;
                }
                return MetaObject.Name;
            }
            set
            {
                if (MetaObject != null)
                {
                    Common.ObjectManager.RenameObject(MetaObject.ProjectHandle, MetaObject.ObjectGuid, value);
                }
            }
        }

        #endregion

        #region Properties

        [DefaultDuplication(DuplicationMethod.ByCopy)]
        [DefaultSerialization("DefaultTrackfileName")]
        [StorageVersion("3.9.0.0")]
        public virtual string DefaultTrackfileName { get; set; }

        /// <summary>
        /// Backing store for the default track's GUID, persisted under DefaultTrackGuid; TappetRef
        /// exposes it as TappetTrackGuid.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.ByCopy)]
        [DefaultSerialization("DefaultTrackGuid")]
        [StorageVersion("3.9.0.0")]
        internal Guid DefaultTrackGuid { get; set; }

        /// <summary>
        /// Returns null while detached. Otherwise it asks Common for the motion data container that
        /// encloses this object; TappetRef uses that container to limit the scope of its name
        /// uniqueness check.
        /// </summary>
        internal virtual IMetaObject MotionDataContainer
        {
            get
            {
                if (MetaObject != null)
                {
                    return Common.GetMotionDataContainer(MetaObject.ProjectHandle, MetaObject.ObjectGuid);
                }
                return null;
            }
        }

        #endregion

        #region Source Code

        /// <summary>
        /// Returns empty in the base class, in which case GetLanguageModel writes no interface
        /// element for the global interface.
        /// </summary>
        internal virtual string GetDeclarationSourceCode()
        {
            return String.Empty;
        }

        internal virtual string GetImplementationSourceCode()
        {
            return String.Empty;
        }

        #endregion

        #region ILanguageModelProvider Members

        /// <summary>
        /// Throws InvalidOperationException when there is no meta object. It writes a
        /// language-model element with object-id. An application-id is added only when a parent
        /// application object is found, and a library-id only when the project is a library.
        /// </summary>
        public string GetLanguageModel()
        {
            if (MetaObject == null)
            {
                throw new InvalidOperationException("This object does not belong to a meta object.");
            }

            Guid applicationGuid = Guid.Empty;
            IMetaObject application = Common.FindParentApplication(MetaObject.ProjectHandle, MetaObject.ObjectGuid);
            if (application != null && application.Object is IApplicationObject)
            {
                applicationGuid = application.ObjectGuid;
            }

            StringWriter stringWriter = new StringWriter(CultureInfo.InvariantCulture);
            XmlTextWriter xmlWriter = new XmlTextWriter(stringWriter);
            xmlWriter.WriteStartElement("language-model");
            if (applicationGuid != Guid.Empty)
            {
                xmlWriter.WriteAttributeString("application-id", applicationGuid.ToString());
            }
            xmlWriter.WriteAttributeString("object-id", XmlConvert.ToString(MetaObject.ObjectGuid));

            // The project is used without a null check, so the handle must belong to a loaded
            // project.
            IProject project = SystemInstances.Engine.Projects.GetProjectByHandle(MetaObject.ProjectHandle);
            if (project.Library)
            {
                xmlWriter.WriteAttributeString("library-id", project.Id);
            }

            xmlWriter.WriteStartElement("global-interface");
            xmlWriter.WriteAttributeString("id", XmlConvert.ToString(MetaObject.ObjectGuid));
            // The global interface is named after the object with GVL appended, so an object named
            // Cam1 gives Cam1GVL.
            xmlWriter.WriteAttributeString("name", String.Format("{0}GVL", MetaObject.Name));
            // When the declaration text is empty, no interface child is written.
            string declaration = GetDeclarationSourceCode();
            if (declaration.Length > 0)
            {
                xmlWriter.WriteElementString("interface", declaration);
            }
            xmlWriter.WriteEndElement();

            Version compilerVersion = Common.CompilerVersionManager.CompilerVersionToUse();
            if (compilerVersion >= new Version(3, 4, 0, 0) && Common.CompilerVersionManager.CompilerVersionToUse() < new Version(3, 4, 4, 0))
            {
                // The POU id is derived from the object GUID by incrementing byte 10, the first
                // byte of the GUID's last group. This keeps it deterministic yet different from
                // the global interface id: for example ...-3F12... becomes ...-4012..., and 0xFF
                // wraps to 0x00.
                byte[] pouGuidBytes = MetaObject.ObjectGuid.ToByteArray();
                pouGuidBytes[10]++;
                xmlWriter.WriteStartElement("pou");
                xmlWriter.WriteAttributeString("id", XmlConvert.ToString(new Guid(pouGuidBytes)));
                xmlWriter.WriteAttributeString("name", MetaObject.Name);
                // The interface is a PROGRAM named after the object plus _POU, with an empty VAR
                // block; for example, Cam1 gives Cam1_POU.
                string pouInterface = String.Format(CultureInfo.InvariantCulture, "\r\n        PROGRAM {0}_POU\r\n    VAR\r\n    END_VAR\r\n    ", MetaObject.Name);
                xmlWriter.WriteElementString("interface", pouInterface);
                xmlWriter.WriteElementString("body", GetImplementationSourceCode());
                xmlWriter.WriteEndElement();
            }

            // This closes language-model. Closing the writer flushes it, so the StringWriter then
            // holds the whole document.
            xmlWriter.WriteEndElement();
            xmlWriter.Close();
            return stringWriter.ToString();
        }

        #endregion

        #region ILanguageModelProviderBuildPropertiesControl Members

        /// <summary>
        /// Subclasses may override these flags; in the base class only this one and
        /// ExcludeFromBuildEnabled return true.
        /// </summary>
        public virtual bool ShowPropertiesDialog
        {
            get
            {
                return true;
            }
        }

        public virtual bool ExcludeFromBuildEnabled
        {
            get
            {
                return true;
            }
        }

        public virtual bool ExternalEnabled
        {
            get
            {
                return false;
            }
        }

        public virtual bool EnableSystemCallEnabled
        {
            get
            {
                return false;
            }
        }

        public virtual bool LinkAlwaysEnabled
        {
            get
            {
                return false;
            }
        }

        public virtual bool CompilerDefinesEnabled
        {
            get
            {
                return false;
            }
        }

        #endregion
    }
    #endregion
}
