/*
 * Decides which PLCopen XML body elements this importer accepts and turns them into NWL
 * implementation objects. FBD bodies are built through the FBD reader, while IL and LD bodies both
 * go through the LD reader. Each reader fills a new NWLImplementationObject. Whether LD is
 * accepted depends on whether another ladder importer is available from the environment.
 */
namespace _3S.ElreVia.NWLObject.PLCopenXML
{
	using PELTELOR.ElreVia.NWLObject.PLCopenXML;
    using System;
    using System.Xml;
    using System.Resources;

    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.ImplementationObject;
    using PELTELOR.ElreVia.PLCopenXML;

    [TypeGuid("{6551B71A-58E6-4E9F-8669-AB8D80CAB98A}")]
    public class PLCopenXMLBodyImporter : IPLCopenXMLBodyImporter
    {
        const bool AmIPreferredLadder = false;

        #region IPLCopenXMLBodyImporter Members

        public bool CanImportBody(XmlElement element, IObject owningObject)
        {
            switch (element.Name)
            {
                case "FBD":
                case "IL": 
                    return true;

                case "LD":
                    // When no other ladder importer is available, every LD body is accepted.
                    // Otherwise only bodies marked with the LD1 object version are accepted.
                    if (APEnvironment.PlcOpenXmlBodyImporterLadder2OrNull == null)
                    {
                        return true;
                    }
                    else
                    {
                        if (element.ChildNodes != null)
                        {
                            // Only the first XML comment child whose trimmed text starts with
                            // ObjectVersion: (ignoring case) decides the result. For example, "
                            // objectversion: ld1 " is accepted, "ObjectVersion: LD2" is rejected,
                            // and a body with no such comment is rejected. Because the whole
                            // trimmed text is compared, "ObjectVersion:LD1" without the space is
                            // also rejected.
                            foreach (XmlNode item in element.ChildNodes)
                            {
                                XmlComment xmlComment = item as XmlComment;
                                if (xmlComment == null)
                                {
                                    continue;
                                }
                                else
                                {
                                    if (!xmlComment.Value.Trim().ToUpper().StartsWith(("ObjectVersion:").ToUpper()))
                                    {
                                        continue;
                                    }
                                    else
                                    {
                                        if (xmlComment.Value.Trim().ToUpper() == ("ObjectVersion: LD1").ToUpper())
                                        {
                                            return true;
                                        }
                                        else
                                        {
                                            return false;
                                        }
                                    }
                                }
                            }
                        }
                        return false;
                    }

            }
            return false;
        }

        public IImplementationObject ImportBody(XmlElement element, IObject owningObject, IPLCopenXMLImportReporter reporter)
        {
            switch (element.Name)
            {
                case "FBD":
                    NWLImplementationObject fbdImplObj = new NWLImplementationObject();
                    NWLObject.PLCopenXML.FBD fbd = new NWLObject.PLCopenXML.FBD(element, owningObject, reporter);
                    fbd.Build(fbdImplObj, reporter);
                    return fbdImplObj;

                case "IL":
                // IL bodies are read by the same LD reader as ladder bodies.
                case "LD":
                    NWLImplementationObject ldImplObj = new NWLImplementationObject();
                    LD ld = new LD(element, owningObject, reporter);
                    ld.Build(ldImplObj, reporter);
                    return ldImplObj;

            }
            // Element names other than FBD, IL and LD yield null.
            return null;
        }
        #endregion
    }
}
