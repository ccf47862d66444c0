/*
 * Loads a parameter XML file into a list of controls, each holding the parameters declared beneath
 * it. ReadXML takes every element named Control anywhere in the document and reads its Name
 * attribute. It then scans that element's grandchildren for Parameter elements, copying six
 * attributes and turning any missing attribute into an empty string.
 */
using System.Xml;
using System.Collections.Generic;

namespace Lanrovel.Gui.ParameterDialogs
{
    internal class Parameter
    {
        public string ParameterId { get; set; }
        public string ParameterIndex { get; set; }
        public string ParameterSubIndex { get; set; }
        public string ParameterDisplayCode { get; set; }
        public string ParameterName { get; set; }
        public string ParameterFullName { get; set; }
    }
    internal class ParamControl
    {
        public string ControlName { get; set; }
        public List<Parameter> ParameterList { get; set; }
    }
    internal class ParamSearch
    {
        public ParamSearch()
        {
            //Nothing to be done
        }
        public List<ParamControl> ReadXML(string paramXmlFile)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, the loader does not fetch external resources such as a DTD.
            doc.XmlResolver = null;
            doc.Load(paramXmlFile);
            List<ParamControl> paramControlList = new List<ParamControl>();
            foreach (XmlNode node in doc.GetElementsByTagName("Control"))
            {
                ParamControl paramControl = new ParamControl();
                // A Control without a Name attribute makes GetNamedItem return null, and reading
                // Value then throws.
                paramControl.ControlName = node.Attributes.GetNamedItem("Name").Value;
                foreach (XmlNode node2 in node.ChildNodes)
                {
                    // One list serves all child nodes of the control: the first child creates it
                    // and later children append to it, so parameters from several groups merge
                    // into one list. A control with no child nodes keeps ParameterList null.
                    List<Parameter> parameterList = paramControl.ParameterList ?? new List<Parameter>();
                    foreach (XmlNode node3 in node2.ChildNodes)
                    {
                        // Only grandchildren named Parameter are read; other nodes at this depth
                        // and anything nested deeper are skipped.
                        if (node3.Name == "Parameter")
                        {
                            Parameter parameter = new Parameter();
                            parameter.ParameterId = (node3.Attributes.GetNamedItem("ParameterId") != null) ? node3.Attributes.GetNamedItem("ParameterId").Value : "";
                            parameter.ParameterIndex = (node3.Attributes.GetNamedItem("Index") != null) ? node3.Attributes.GetNamedItem("Index").Value : "";
                            parameter.ParameterSubIndex = (node3.Attributes.GetNamedItem("Subindex") != null) ? node3.Attributes.GetNamedItem("Subindex").Value : "";
                            parameter.ParameterDisplayCode = (node3.Attributes.GetNamedItem("DisplayCode") != null) ? node3.Attributes.GetNamedItem("DisplayCode").Value : "";
                            parameter.ParameterName = (node3.Attributes.GetNamedItem("Name") != null) ? node3.Attributes.GetNamedItem("Name").Value : "";
                            parameter.ParameterFullName = (node3.Attributes.GetNamedItem("FullName") != null) ? node3.Attributes.GetNamedItem("FullName").Value : "";
                            parameterList.Add(parameter);
                        }
                    }
                    paramControl.ParameterList = parameterList;
                }
                paramControlList.Add(paramControl);
            }
            return paramControlList;
        }
    }
}
