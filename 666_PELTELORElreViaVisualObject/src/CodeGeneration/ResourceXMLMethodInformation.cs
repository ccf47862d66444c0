/*
 * Reads a method description from an XML element into an object holding its name, declaration,
 * event, return type and local variables. Template identifier placeholders in text and type values
 * are replaced through LanguageModelUtils as each item is read. FromXml returns null unless both a
 * declaration and a variables section were found.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Xml;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    internal class ResourceXMLMethodInformation
    {
        /// <summary>
        /// Taken from the name attribute, which yields an empty string rather than null when the
        /// attribute is missing.
        /// </summary>
        string _stMethodName; // only quasi info
        string _stDeclaration;
        /// <summary>
        /// Null unless an event element is present, in which case AccordingEvent falls back to the
        /// method name.
        /// </summary>
        string _stAccordingEvent; // if not set use method name
        string _stReturnType;
        IEnumerable<VarInfo> _variables;

        /// <summary>
        /// Child elements are matched by name case-insensitively; elements with other names are
        /// ignored, and a repeated element overwrites the earlier value.
        /// </summary>
        public static ResourceXMLMethodInformation FromXml(ILibraryIdentifiers idents, XmlElement elem, bool bGenerateAccessRightsCode = false)
        {
            Debug.Assert(idents != null);
            ResourceXMLMethodInformation mi = new ResourceXMLMethodInformation();
            mi._stMethodName = elem.GetAttribute("name");

            List<VarInfo> listVars = new List<VarInfo>();

		    foreach(XmlNode childElementNode in elem.ChildNodes)
		    {
		        if(childElementNode.NodeType != XmlNodeType.Element)
	                continue;
            	
                // internal declaration like '{internals}' of EXTENDS line necessary
                if (string.Compare(childElementNode.Name, "declaration", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    // without statement ending ';' !!
                    mi._stDeclaration = LanguageModelUtils.ReplaceXMLTemplateIdentifierPlaceholders(idents, childElementNode.InnerText, bGenerateAccessRightsCode, mi._stMethodName);
                }
                else if (string.Compare(childElementNode.Name, "event", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    // Unlike the declaration, event and return type are resolved without the
                    // access rights flag and with an empty method name.
                    mi._stAccordingEvent = LanguageModelUtils.ReplaceXMLTemplateIdentifierPlaceholders(idents, childElementNode.InnerText, false, string.Empty);
                }
                else if (string.Compare(childElementNode.Name, "returntype", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    mi._stReturnType = LanguageModelUtils.ReplaceXMLTemplateIdentifierPlaceholders(idents, childElementNode.InnerText, false, string.Empty);
                }

                // variables of method
                else if (string.Compare(childElementNode.Name, "variables", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    // Only element children named variable count; comments, text and other
                    // elements inside the section are ignored.
                    foreach (XmlNode variableNode in childElementNode.ChildNodes)
                    {
                        if (variableNode.NodeType == XmlNodeType.Element
                            && string.Compare(variableNode.Name, "variable", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            // Attributes can appear in any order and unknown ones are skipped; a
                            // variable lacking an attribute keeps that field's default from
                            // VarInfo.Create.
                            VarInfo varInfo = VarInfo.Create();
                            foreach(XmlAttribute xmlatt in variableNode.Attributes)
                            {
                                if(string.Compare(xmlatt.Name, "name", StringComparison.OrdinalIgnoreCase) == 0)
                                {
                                    varInfo.name = xmlatt.Value;
                                }
                                else if (string.Compare(xmlatt.Name, "type", StringComparison.OrdinalIgnoreCase) == 0)
                                {
                                    varInfo.type = LanguageModelUtils.ReplaceXMLTemplateIdentifierPlaceholders(idents, xmlatt.Value, false, string.Empty);
                                }
                                else if (string.Compare(xmlatt.Name, "variabletype", StringComparison.OrdinalIgnoreCase) == 0)
                                {
                                    // An unrecognized value maps to Operator.None.
                                    varInfo.vartype = GetVariableType(xmlatt.Value);
                                }
                            }
                            listVars.Add(varInfo);
                        }
                    }
                    // listVars is shared by every variables section, so a second section appends
                    // to the same list instead of replacing it.
                    mi._variables = listVars;
                }
            }
            // An empty variables section still counts, since it sets an empty list.
            if (mi._stDeclaration != null && mi._stMethodName != null && mi._variables != null)
                return mi;
            else
                return null;
        }

        public string MethodName
        {
            get { return _stMethodName; }
        }

        public string ReturnType
        {
            get { return _stReturnType; }
        }

        public IEnumerable<VarInfo> Variables
        {
            get { return _variables; }
        }

        public string Declaration
        {
            get { return _stDeclaration; }
        }

        public string AccordingEvent
        {
            get
            {
                // An event element with empty text gives an empty string, not the method name.
                if (_stAccordingEvent != null)
                    return _stAccordingEvent;
                return MethodName;
            }
        }

        /// <summary>
        /// True whenever an event element was read, even one with empty text.
        /// </summary>
        public bool HasEvent
        {
            get { return _stAccordingEvent != null; }
        }
        /// <summary>
        /// Case-insensitive: "var_input" maps to Var_Input, and anything unlisted maps to None.
        /// </summary>
        static Operator GetVariableType(string st)
        {
            if (0 == string.Compare(st, "VAR_INPUT", StringComparison.OrdinalIgnoreCase))
            {
                return Operator.Var_Input;
            }
            if (0 == string.Compare(st, "VAR", StringComparison.OrdinalIgnoreCase))
            {
                return Operator.Var;
            }
            if (0 == string.Compare(st, "VAR_OUTPUT", StringComparison.OrdinalIgnoreCase))
            {
                return Operator.Var_Output;
            }
            if (0 == string.Compare(st, "VAR_IN_OUT", StringComparison.OrdinalIgnoreCase))
            {
                return Operator.Var_In_Out;
            }
            return Operator.None;
        }
    }
}
