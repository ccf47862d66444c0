			/*
			 * Holds a code list whose children are code templates, codes and one parameter set
			 * definition. CreateChild builds these from element names, and IsAllowedChildType
			 * checks them against an exact-type list. Lookups scan the child list in order and
			 * return the first match or null. Write emits the list only when it has children and
			 * puts templates by name and codes by number, whatever order the child list holds.
			 * SortChildElements gives the child list the same order through the nested comparer.
			 */
			using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace DorsaVo
{
	public class LXDCodeList : LXDElement
	{
		public const string LXD_CODELIST = "CodeList";

		public LXDCodeList (LXDElement parentLXDElement) : base (parentLXDElement)
		{
			_elementName			= LXD_CODELIST;
		}

		/// <summary>
		/// The test is exact type equality, so a subclass of one of these three types is rejected
		/// like any other type.
		/// </summary>
		protected override bool IsAllowedChildType (Type typeOfChild)
		{
			if (typeOfChild == typeof (LXDCodeTemplate) ||
				typeOfChild == typeof (LXDCode) ||
                typeOfChild == typeof (LXDParameterSetDefinition))
				return true;

			return false;
		}

		//////////////////////////////////////////////////////////////////////////////
		// Public getter/setter methods                                             //
		//////////////////////////////////////////////////////////////////////////////
		public ICollection<LXDCode> Codes
		{
			get {
				// Capacity is the total child count, an upper bound. The returned list is new on
				// every call, so adding to or removing from it leaves the children unchanged.
				List <LXDCode> codeList = new List<LXDCode>(_childList.Count);
				foreach (LXDElement lxdElement in _childList)
				{
					LXDCode lxdCode = lxdElement as LXDCode;
					if (lxdCode != null)
						codeList.Add (lxdCode);
				}
				return codeList;
			}
		}

		public ICollection<LXDCodeTemplate> CodeTemplates
		{
			get {
				List <LXDCodeTemplate> codeTemplateList = new List<LXDCodeTemplate>(_childList.Count);
				foreach (LXDElement lxdElement in _childList)
				{
					LXDCodeTemplate lxdCodeTemplate = lxdElement as LXDCodeTemplate;
					if (lxdCodeTemplate != null)
						codeTemplateList.Add (lxdCodeTemplate);
				}
				return codeTemplateList;
			}
		}

		public LXDParameterSetDefinition ParameterSetDefinition
		{
			get {
				// The lookup is by element name, and the as cast yields null when the child found
				// is not an LXDParameterSetDefinition.
				return GetFirstChildWith ("ParameterSetDefinition") as LXDParameterSetDefinition;
			}
		}

		//
		//////////////////////////////////////////////////////////////////////////////

		//////////////////////////////////////////////////////////////////////////////
		// Public methodes                                                          //
		//////////////////////////////////////////////////////////////////////////////

		public LXDCode GetCode (int number)
		{
			// This is a linear scan in child order: with duplicate numbers the first one wins, and
			// null means no code has that number.
			foreach (LXDElement lxdElement in _childList)
			{
				LXDCode lxdCode = lxdElement as LXDCode;
				if (lxdCode != null && lxdCode.Number == number)
					return lxdCode;
			}
			return null;
		}

		public LXDCodeTemplate GetCodeTemplate (string name)
		{
			foreach (LXDElement lxdElement in _childList)
			{
				LXDCodeTemplate lxdCodeTemplate = lxdElement as LXDCodeTemplate;
				if (lxdCodeTemplate != null)
				{
					// The comparison is exact and case-sensitive, and the first template in child
					// order with that name is returned.
					if (lxdCodeTemplate.Name.Equals (name))
						return lxdCodeTemplate;
				}
			}
			return null;
		}

		public void SortChildElements()
		{
			// List.Sort is not stable, so elements the comparer treats as equal may change their
			// relative order.
			LXDCodeListChildElementComparer comparer = new LXDCodeListChildElementComparer ();
			_childList.Sort (comparer);
		}

		//
		//////////////////////////////////////////////////////////////////////////////

		//////////////////////////////////////////////////////////////////////////////
		// Internal methodes                                                        //
		//////////////////////////////////////////////////////////////////////////////
		internal override LXDElement CreateChild (string childElementName)
		{
			LXDElement newLXDElement;
		
			// The element name picks the type: "Code" gives LXDCode, the template constant gives
			// LXDCodeTemplate, and any name not listed goes to the base implementation.
			switch (childElementName)
			{
				case "Code":
					newLXDElement = (LXDElement) new LXDCode (this);
					break;
				case LXDCodeTemplate.LXD_CODETEMPLATE:
					newLXDElement = (LXDElement) new LXDCodeTemplate (this);
					break;
                case "ParameterSetDefinition":
                    newLXDElement = (LXDElement)new LXDParameterSetDefinition(this);
                    break;
				default:
					newLXDElement = base.CreateChild(childElementName);
					break;
			}
			return newLXDElement;
		}

		internal override void Write (XmlWriter xmlWriter, CultureInfo culture)
		{
			// An empty code list produces no element at all, not even an empty start and end tag.
			if (ChildCount == 0) return;

			xmlWriter.WriteStartElement (_elementName);
			
			// Attributes go out before text, CDATA and children because XmlWriter refuses
			// attributes once element content has started.
			foreach (string attributeName in _attributes.Keys)
				xmlWriter.WriteAttributeString (attributeName, _attributes[attributeName]);

			if (_text != null)
				xmlWriter.WriteString (_text);
			if (_cdata != null)
				xmlWriter.WriteCData (_cdata);

			// CodeTemplates are sorted by name, Codes are sorted by number!
			SortedDictionary<string,LXDCodeTemplate> codeTemplates = new SortedDictionary<string,LXDCodeTemplate> ();
			SortedDictionary<string,LXDCode> codes = new SortedDictionary<string,LXDCode> ();
			// Add throws on a duplicate template name or code number, so a list with duplicates
			// cannot be written. The parameter set definition is written after the codes; other
			// children that are neither templates nor codes are not written by this method.
			foreach (LXDElement lxdElement in _childList)
			{
				LXDCodeTemplate lxdCodeTemplate = lxdElement as LXDCodeTemplate;
				if (lxdCodeTemplate != null)
					codeTemplates.Add (lxdCodeTemplate.Name, lxdCodeTemplate);

				LXDCode lxdCode = lxdElement as LXDCode;
				if (lxdCode != null)
					codes.Add (lxdCode.Number.ToString().PadLeft(5, '0'), lxdCode);
			}

			// Templates come out in the SortedDictionary's default string order and codes in
			// padded-number order, regardless of the child list order.
			foreach (LXDCodeTemplate lxdCodeTemplate in codeTemplates.Values)
				lxdCodeTemplate.Write (xmlWriter, culture);
			foreach (LXDCode lxdCode in codes.Values)
				lxdCode.Write (xmlWriter, culture);
			LXDParameterSetDefinition parameterSetDefinition = ParameterSetDefinition;
			if (parameterSetDefinition != null)
				parameterSetDefinition.Write (xmlWriter, culture);

			xmlWriter.WriteEndElement();
		}

		//
		//////////////////////////////////////////////////////////////////////////////

		internal class LXDCodeListChildElementComparer : IComparer<LXDElement>
		{
			/// <summary>
			/// Templates come first, then codes, then the parameter set definition. Templates
			/// compare by name and codes by number, and any pairing involving another type returns
			/// 0.
			/// </summary>
			public int Compare (LXDElement x, LXDElement y)
			{
				if (x is LXDCodeTemplate)
				{
					if (y is LXDCodeTemplate)
					{
						LXDCodeTemplate lxdCodeTemplateX = x as LXDCodeTemplate;
						LXDCodeTemplate lxdCodeTemplateY = y as LXDCodeTemplate;
						// String.CompareTo is culture-sensitive, as is the default string comparer
						// of the SortedDictionary in Write, so both put templates in the same
						// order.
						return lxdCodeTemplateX.Name.CompareTo (lxdCodeTemplateY.Name);
					}
					else if (y is LXDCode)
						return -1;
					else if (y is LXDParameterSetDefinition)
						return -1;
					else
						return 0;
				}
				else if (x is LXDCode)
				{
					if (y is LXDCodeTemplate)
						return 1;
					else if (y is LXDCode)
					{
						LXDCode lxdCodeX = x as LXDCode;
						LXDCode lxdCodeY = y as LXDCode;
						// The numbers compare as integers, so 3 goes before 12, unlike a plain
						// string comparison of "3" and "12".
						return lxdCodeX.Number.CompareTo (lxdCodeY.Number);
					}
					else if (y is LXDParameterSetDefinition)
						return -1;
					else
						return 0;
				}
                else if (x is LXDParameterSetDefinition)
                {
                    if (y is LXDCodeTemplate)
                        return 1;
                    else if (y is LXDCode)
                        return 1;
                    else
                        return 0;
                }
                else
				    return 0;
			}
		}
	}
}
