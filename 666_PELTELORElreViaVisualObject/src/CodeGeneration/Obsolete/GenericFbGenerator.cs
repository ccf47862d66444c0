/*
 * Builds function block models that carry the visualisation interface methods, from two templates
 * cached in static fields. The templates are parsed once from an embedded XML resource, with
 * identifier placeholders filled from the current library identifiers and methods filtered by
 * major language model version. They are rebuilt when the requested version differs from the
 * cached one or when the library identifiers change. The Create methods clone a template, set the
 * name, and pass the copy through AdaptFbToDescription, which aligns the block and method Guids
 * with a GenericFbDescription.
 */
using System;
using System.Xml;
using System.IO;
using System.Reflection;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;
using System.Diagnostics;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
    public class GenericFbGenerator
    {
        /// <summary>
        /// Both templates stay null until the first fill and are replaced wholesale on each
        /// rebuild.
        /// </summary>
        static FbHelper s_EmptyIVisualisationTemplate = null;
        static FbHelper s_EmptyIVisualisationDialogTemplate = null;
        /// <summary>
        /// The version the templates were last built for; it is reused when the identifiers change.
        /// </summary>
        static MajorLanguageModelVersion s_CurrentLanguageModelVersion = MajorLanguageModelVersion.Version_1;

        static GenericFbGenerator()
        {
            // Subscribed once per process, so every identifier change rebuilds the templates.
            LibraryIdentifiersFactory.LibraryIdentifersChanged += OnLibraryIdentifiersChanged;
        }

        static void OnLibraryIdentifiersChanged(object sender, EventArgs e)
        {
            FillIVisualisationTemplate(s_CurrentLanguageModelVersion);
        }

        private static void FillIVisualisationTemplate(MajorLanguageModelVersion version)
        {
            Stream st = Assembly.GetAssembly(typeof(InputsFbUtil)).
                    GetManifestResourceStream("PELTELOR.ElreVia.VisualObject.Resources.IVisualisationMethods.xml");

            string stVisuMethods = new StreamReader(st).ReadToEnd();

            ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers(null);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(stVisuMethods);
            // Without a template root element nothing is assigned, so the templates keep their
            // previous values, which are null on the first run.
            XmlElement elmTemplate = doc["template"];
            if (elmTemplate != null && elmTemplate.NodeType == XmlNodeType.Element)
            {
                string stPouName = string.Empty;
                string stAttrPouName = elmTemplate.GetAttribute("name");
                if (!string.IsNullOrEmpty(stAttrPouName))
                    stPouName = stAttrPouName;
                // Both templates share the root's name, or an empty name when that attribute is
                // missing or empty.
                s_EmptyIVisualisationTemplate = new FbHelper(stPouName);
                s_EmptyIVisualisationDialogTemplate = new FbHelper(stPouName);

                foreach (XmlNode xnInterface in elmTemplate.ChildNodes)
                {
                    XmlElement elmInterface = (XmlElement)xnInterface;

                    // could also be done to methods...but not necessary (all methods are visu methods anyway)
                    if (elmInterface.HasAttribute("requiredCompiler"))
                    {
                        string stRequiredCompiler = elmInterface.GetAttribute("requiredCompiler");
                        if (stRequiredCompiler != string.Empty)
                        {
                            // Interfaces whose requiredCompiler is newer than the compiler in use
                            // are skipped entirely.
                            if (APEnvironment.CompilerVersionMgr.CompilerVersionToUse() < new Version(stRequiredCompiler))
                            {
                                continue;
                            }
                        }
                    }
                    
                    string stIName = elmInterface.GetAttribute("name");
                    FbHelper fb = null;
                    // Interfaces are routed by substring. A name containing "ITargetVisuLight"
                    // fills a throwaway block, so its methods are parsed but never reach either
                    // template. Any other name goes to the base template.
                    if (stIName.Contains("IVisualisationDialog"))
                    {
                        fb = s_EmptyIVisualisationDialogTemplate;
                    }
                    else if (stIName.Contains("ITargetVisuLight"))
                    {
                        fb = new FbHelper("dummy");
                    }
                    else
                    {
                        fb = s_EmptyIVisualisationTemplate;
                    }
                    foreach (XmlNode xnSubNode in elmInterface.ChildNodes)
                    {
                        if (xnSubNode.NodeType == XmlNodeType.Element)
                        {
                            if (String.Compare(xnSubNode.Name, "inheritance", StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                // If several interfaces routed to the same template give an
                                // inheritance, the last one wins.
                                fb.Inheritance = LanguageModelUtils.ReplaceXMLTemplateIdentifierPlaceholders(idents,
                                    xnSubNode.InnerText, false, string.Empty);
                            }
                            else if (string.Compare(xnSubNode.Name, "methods", StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                foreach (XmlNode xnMethod in xnSubNode.ChildNodes)
                                {
                                    if (xnMethod.NodeType == XmlNodeType.Element
                                        && String.Compare(xnMethod.Name, "method", StringComparison.OrdinalIgnoreCase) == 0)
                                    {
                                        XmlAttribute majorLMVersion = xnMethod.Attributes["majorlmversion"];
                                        // Methods without a majorlmversion attribute are allowed
                                        // for every version.
                                        if (majorLMVersion == null || LanguageModelUtils.IsMethodAllowedForMajorLMVersion(
                                                majorLMVersion, version))
                                        {
                                            ResourceXMLMethodInformation method = ResourceXMLMethodInformation.FromXml(idents,
                                                (XmlElement)xnMethod, false);
                                            // Methods that FromXml cannot build, returning null,
                                            // are left out silently.
                                            if (method != null)
                                            {
                                                MethodHelper mh = new MethodHelper(method.MethodName, method.ReturnType);
                                                foreach(VarInfo vi in method.Variables)
                                                    mh.Declaration.AddVariable(vi);
                                                fb.AddMethod(mh);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        static bool IsAllowedForMajorLMVersion(XmlAttribute attr, MajorLanguageModelVersion version)
        {
            Debug.Assert(attr != null);
            // Takes a comma-separated list of version numbers. Entries that do not parse as int
            // are skipped. The result is true if any entry, cast to the enum, equals the requested
            // version. Example: "1,x,3" matches the version whose value is 3.
            string[] strAllowedVersions = attr.Value.Split(',');
            foreach (string strAllowedVersion in strAllowedVersions)
            {
                int temp;
                if (int.TryParse(strAllowedVersion, out temp))
                {
                    if ((MajorLanguageModelVersion)temp == version)
                        return true;
                }
            }
            return false;
        }

        private static void FillIVisualisationTemplatesIfNecessary(MajorLanguageModelVersion version)
        {
            // Rebuilds if either template is missing or was built for another version. The version
            // is recorded afterwards, so the identifier-change handler rebuilds for the last
            // requested version.
            if (s_EmptyIVisualisationDialogTemplate == null
                || s_EmptyIVisualisationTemplate == null
                || s_CurrentLanguageModelVersion != version)
            {
                FillIVisualisationTemplate(version);
            }

            s_CurrentLanguageModelVersion = version;
        }

        public static FbHelper CreateEmptyIVisualisationDialogFb(string stName, GenericFbDescription desc, 
            MajorLanguageModelVersion version)
        {
            FillIVisualisationTemplatesIfNecessary(version);
            Debug.Assert(s_EmptyIVisualisationDialogTemplate != null);
            Debug.Assert(s_EmptyIVisualisationTemplate != null);

            // Cloning leaves the cached templates untouched by the renaming and Guid changes that
            // follow.
            FbHelper copy = s_EmptyIVisualisationDialogTemplate.Clone();
            FbHelper copyBase = s_EmptyIVisualisationTemplate.Clone();

            copy.Name = stName;

            // Base interface methods are added on top of the dialog ones; a method with the same
            // name replaces the dialog version.
            foreach (MethodHelper mh in copyBase.Methods)
            {
                copy.AddMethod(mh);
            }
            // AdaptFbToDescription sets the name again from desc.FbName, so that value is the one
            // the result keeps.
            AdaptFbToDescription(copy, desc);
            return copy;
        }

        public static FbHelper CreateEmptyIVisualisationFb(string stName, GenericFbDescription desc,
            MajorLanguageModelVersion version)
        {
            FillIVisualisationTemplatesIfNecessary(version);
            Debug.Assert(s_EmptyIVisualisationTemplate != null);
            FbHelper copy = s_EmptyIVisualisationTemplate.Clone();
            copy.Name = stName;
            AdaptFbToDescription(copy, desc);
            return copy;
        }

        /// <summary>
        /// Gives the block the description's name and Guid. Each method's ParentGuid is refreshed,
        /// since AddMethod captured the Guid the block had before.
        /// </summary>
        public static void AdaptFbToDescription(FbHelper fb, GenericFbDescription desc)
        {
            fb.Name = desc.FbName;
            fb.Guid = desc.FbGuid;
            foreach (MethodHelper mh in fb.Methods)
            {
                mh.ParentGuid = fb.Guid;
                // Known method names take their stored Guid. An unknown name keeps its freshly
                // generated Guid, and that Guid is written into desc.Methods so later calls with
                // the same description reuse it.
                if (desc.Methods.ContainsKey(mh.Name))
                    mh.Guid = (Guid)desc.Methods[mh.Name];
                else
                {
                    //avoid duplicate errors; cf. Bug 3560
                    //but do not prevent compilation!
                    desc.Methods[mh.Name] = mh.Guid;
                    Debug.WriteLine(string.Format("Error: Generating a new Guid for the visualization method '{0}'; problems with login without online change might be the result", mh.Name));
                }
            }
        }
    }
}
