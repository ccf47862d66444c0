/*
 * Builds the XML language-model wrapper for an alarm configuration object and supplies
 * version-gated data-source attributes for generated code. The constructor resolves the object's
 * owning application once and keeps its GUID. GetLanguageModel then writes a language-model root
 * element carrying application, object, optional PLC-logic and optional library identifiers, and
 * places inside it the text returned by the subclass's GenerateLanguageModel. The two attribute
 * properties here, like the inherited OriginalDataSourceType and hidden-item ones, yield text only
 * for compilers from V3.5.1 up to but not including V3.5.17.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceIdentification;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.TargetSettings;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    /// <summary>
    /// Abstract generator for DataServer Language models.
    /// </summary>
    internal abstract class AbstractDataSourceLanguageModelProvider : OriginalDataSourceTypeGenerator
    {
        /// <summary>
        /// The object the model describes; its project handle and GUID drive every lookup in this
        /// class.
        /// </summary>
        private IObject _obj;
        private Guid _gdApplicationObject;

        /// <summary>
        /// Supplied by each subclass; its result is inserted unescaped, so it must already be
        /// well-formed XML content for the language-model element.
        /// </summary>
        protected abstract string GenerateLanguageModel(List<List<String>> codeTables);

        internal static string AlarmConfigurationGvlName
        {
            // Evaluates to "__Alm__GVL", because the format adds one underscore after the "__Alm_"
            // prefix.
            get { return String.Format("{0}_GVL", "__Alm_"); }
        }

        protected AbstractDataSourceLanguageModelProvider(IObject obj)
        {
            _obj = obj;
            int iHandle = obj.MetaObject.ProjectHandle;
            Type tp = typeof(IApplicationObject);
            // Walks up from the object to its nearest owning IApplicationObject; when none exists
            // the stored GUID is Guid.Empty, and GetLanguageModel still writes it as
            // application-id.
            IMetaObjectStub metaObject = APEnvironment.ObjectMgrUtilities.FindOwningObject(iHandle, obj.MetaObject.ObjectGuid, tp);
            if (metaObject != null)
                _gdApplicationObject = metaObject.ObjectGuid;
            else
                _gdApplicationObject = Guid.Empty;
        }

        protected string CompatibilityAttributeDataserverLanguageModelProvider
        {
            get
            {
                string attrib = String.Empty;
                // Outside the range V3.5.1 inclusive to V3.5.17 exclusive the property returns an
                // empty string, so callers can embed it unconditionally.
                if (CompilerVersions.GE_V35_1 && !CompilerVersions.GE_V35_17)
                {
                    string objGuid = _obj.MetaObject.ObjectGuid.ToString();
                    // Strips any braces so the attribute value is the bare GUID form.
                    objGuid = objGuid.Replace("{", String.Empty).Replace("}", String.Empty);
                    attrib = String.Format("{{attribute '{0}' := '{1}'}}", "DataSourceLanguageModelProvider", objGuid);
                }
                return attrib;
            }
        }

        protected string CompatibilityAttributeDataserverIgnoreParent
        {
            get
            {
                string attrib = String.Empty;
                if (CompilerVersions.GE_V35_1 && !CompilerVersions.GE_V35_17)
                {
                    attrib = String.Format("{{attribute '{0}'}}", "DataSourceIgnoreParent");
                }
                return attrib;
            }
        }

        public Guid ApplicationGuid
        {
            get { return _gdApplicationObject; }
        }

        internal virtual string GetLanguageModel(List<List<string>> codeTables)
        {
            StringWriter stringWriter = null;
            XmlTextWriter xmlWriter = null;
            try
            {
                stringWriter = new StringWriter();
                xmlWriter = new XmlTextWriter(stringWriter);
                Guid gdDeviceObject, gdPlcLogicObject;
                AlarmCommon.GetDeviceAndAppGuid(_obj.MetaObject.ProjectHandle, _obj.MetaObject.ObjectGuid, out gdDeviceObject, out gdPlcLogicObject);
                xmlWriter.WriteStartElement("language-model");
                xmlWriter.WriteAttributeString("application-id", _gdApplicationObject.ToString());
                xmlWriter.WriteAttributeString("object-id", _obj.MetaObject.ObjectGuid.ToString());
                if (gdPlcLogicObject != Guid.Empty)
                    xmlWriter.WriteAttributeString("plclogic-id", gdPlcLogicObject.ToString());
                // A project flagged as a library adds its Id as library-id; other projects omit
                // that attribute.
                IProject curProject = ((IEngine)APEnvironment.Engine).Projects.GetProjectByHandle(_obj.MetaObject.ProjectHandle);
                if (curProject.Library == true)
                    xmlWriter.WriteAttributeString("library-id", curProject.Id);

                // WriteRaw does no escaping, so the subclass text becomes the element's content
                // exactly as returned.
                xmlWriter.WriteRaw(GenerateLanguageModel(codeTables));

                xmlWriter.WriteEndElement(); //end LanguageModel
            }
            finally
            {

                // Closing the XmlTextWriter flushes its buffered output into the StringWriter, so
                // the returned string is complete; if generation throws, both writers are still
                // closed and the exception propagates.
                if (xmlWriter != null)
                    xmlWriter.Close();
                if (stringWriter != null)
                    stringWriter.Close();
            }
            return stringWriter.ToString();
        }
    }
}
