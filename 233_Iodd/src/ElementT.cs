using System;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;

namespace Iodd
{
	/// <summary>
	/// Generic XML element node: name, attributes, text, CDATA and ordered children. Subclasses
	/// choose wrapper types by name in CreateChild and restrict CreateChild&lt;T&gt; through
	/// IsAllowedChildType.
	/// </summary>
	public class ElementT
	{
		public const string ConstElement = "Element";

		protected string _cdata;
		protected string _elementName;
		protected string _text;

		private Dictionary<string, string> _attributes;
		private List<ElementT> _childList;
		private readonly ElementT _parent;
		private object tag;

		protected virtual bool IsAllowedChildType (Type typeOfChild)
		{
			return false;
		}

		/// <summary>
		/// Constructing an element appends it to its parent's child list, so every creation path,
		/// cloning included, links into the tree by itself.
		/// </summary>
		public ElementT (ElementT parentElement)
		{
			// Set the parent element.
			_parent = parentElement;

			if (_parent != null)
			{
				// We have a parent: Let the parent determine the document root object.
				EnclosingRootElement = _parent.EnclosingRootElement;

				// Insert this element as a child.
				_parent.AddChild(this);
			}
			// Runs after the parent branch, so a root element given a parent is still its own
			// root.
			if (this is RootElementBase)
			{
				// Set the document root object (that is this element), if no parent was passed.
				EnclosingRootElement = this as RootElementBase;
			}
		}

		public ElementT (ElementT parentElement, string name)
			: this (parentElement)
		{
			_elementName = name;
		}


		public void AddAttribute (string name, string value)
		{
			if (_attributes == null)
			{
				_attributes = new Dictionary<string, string>();
			}

			// Indexer assignment, so adding an existing name replaces the value and never throws
			// on duplicates.
			_attributes [name] = value;
		}

		public virtual ElementT CloneTo (ElementT parentOfClone)
		{
			// Requires every subclass to have a public constructor taking just the parent element;
			// the clone attaches itself to parentOfClone.
			var eClone = Activator.CreateInstance(GetType(), parentOfClone) as ElementT;
			if (eClone == null)
			{
				throw new ApplicationException("Error while creating clone for type " + GetType().Name);
			}
			eClone._cdata = _cdata;
			eClone._elementName = _elementName;
			eClone._text = _text;
			if (_attributes != null && _attributes.Count > 0)
			{
				eClone._attributes = new Dictionary<string, string>();
				foreach (var att in _attributes.Keys)
				{
					eClone._attributes.Add(att, _attributes[att]);
				}
			}
			if (_childList != null && _childList.Count > 0)
			{
				// Clones of children add themselves to this list through their constructor, so it
				// must exist before the loop, and the order of the children is kept.
				eClone._childList = new List<ElementT>();
				foreach (var child in _childList)
				{
					child.CloneTo(eClone);
				}
			}
			return eClone;
		}

		public void AddChild (ElementT element)
		{
			// Create an array when needed.
			if (_childList == null)
			{
				_childList = new List<ElementT>();
			}

			// Store the element.
			_childList.Add(element);
		}

		public IEnumerable<ElementT> Children
		{
			get
			{
				return _childList;
			}
		}

		public IEnumerable<T> GetChildren<T>(string elementName = null)
			where T : ElementT
		{
			// Returns null rather than an empty list when the element has never had children;
			// callers must check.
			if (_childList == null)
			{
				return null;
			}

			var listChilds = new List<T>();
			foreach (var child in _childList)
			{
				var tChild = child as T;
				if (tChild != null)
				{
					// A null name matches every child of type T.
					if (elementName == null || elementName.Equals(child.ElementName))
					{
						listChilds.Add(tChild);
					}
				}
			}
			return listChilds;
		}

		internal virtual ElementT CreateChild (string childElementName)
		{
			return new ElementT(this, childElementName);
		}

		/// <summary>
		/// The extra arguments follow the parent in the constructor call, e.g.
		/// CreateChild&lt;TextRefT&gt;("Name") calls new TextRefT(this, "Name").
		/// </summary>
		public virtual T CreateChild<T>(params object[] args)
			where T : ElementT
		{
			var tType = typeof(T);
			if (!IsAllowedChildType(tType))
			{
				throw new ApplicationException("Creating child elements with type '" + tType.Name +
					"' is not supported by '" + GetType().Name + "'.");
			}

			var aArgs = new object[args.Length + 1];
			aArgs[0] = this;
			args.CopyTo(aArgs, 1);
			return Activator.CreateInstance(tType, aArgs) as T;
		}

		/// <summary>
		/// Get the attribute value of the current element.
		/// </summary>
		/// <param name="name">name of the attribute we want</param>
		/// <returns>The attribute value or null if we have no such attribute.</returns>
		public string GetAttributeValue (string name)
		{
			if (_attributes != null && _attributes.TryGetValue(name, out string value))
			{
				return value;
			}
			return null;
		}

		public ElementT GetChild (int index)
		{
			return _childList[index];
		}

		/// <summary>
		/// Returns null when nothing matches, and throws when the element has no child list.
		/// </summary>
		public List<ElementT> GetChildren (string name)
		{
			List<ElementT> result = null;
			foreach (var child in _childList)
			{
				if (child._elementName != null && child._elementName.Equals(name))
				{
					if (result == null)
					{
						result = new List<ElementT>();
					}
					result.Add(child);
				}
			}
			return result;
		}

		/// <summary>
		/// Compares against the stored name, not ElementName, so a child created without a name is
		/// never matched here.
		/// </summary>
		public ElementT GetFirstChildWith (string name)
		{
			ElementT result = null;
			if (_childList != null)
			{
				foreach (var child in _childList)
				{
					if (child._elementName != null && child._elementName.Equals(name))
					{
						result = child;
						break;
					}
				}
			}
			return result;
		}

		public int IndexOfChild (ElementT childElement)
		{
			return _childList.IndexOf(childElement);
		}

		public bool HasAttribute (string name)
		{
			if (GetAttributeValue(name) != null)
			{
				return true;
			}

			return false;
		}

		public bool HasChild (string name)
		{
			var bReturnStatus = false;
			if (_childList == null)
			{
				return bReturnStatus;
			}

			foreach (var child in _childList)
			{
				if (child._elementName != null && child._elementName.Equals(name))
				{
					bReturnStatus = true;
					break;
				}
			}

			return bReturnStatus;
		}

		public void RemoveAttribute (string name)
		{
			_attributes.Remove(name);
		}

		public void RemoveChild (ElementT element)
		{
			_childList.Remove(element);
		}

		/// <summary>Remove the child element with the specified index.</summary>
		public void RemoveChild (int index)
		{
			_childList.RemoveAt(index);
		}

		public void RemoveFirstChildWith (string name)
		{
			if (_childList == null)
			{
				return;
			}
			// Remove the element.
			foreach (var child in _childList)
			{
				if (child._elementName != null && child._elementName.Equals(name))
				{
					_childList.Remove(child);
					break;
				}
			}
		}

		/// <summary>
		/// Remove all child elements with the specified name.
		/// </summary>
		/// <param name="name"></param>
		public void RemoveChildren (string name)
		{
			if (_childList == null)
			{
				return;
			}
			// Stepping i back after RemoveAt makes the next pass look at the element that moved
			// into the freed slot; with children A, A, B both A entries are removed.
			for (var i = 0; i < _childList.Count; ++i)
			{
				var element = _childList[i];

				// Remove the element.
				if (element._elementName != null && element._elementName.Equals(name))
				{
					_childList.RemoveAt(i--); // removes element; set to an index below to prevent skipping child
				}
			}
		}

		/// <summary>
		/// Path is relative to this element, e.g. "A/B" finds the first child A, then its first
		/// child B; only the first child A is searched, even if B lies under a later A.
		/// </summary>
		public ElementT SelectSingleElement (string selectPath)
		{
			var pathSplit = selectPath.Split(new char[] { '/' });
			return SelectSingleElement(pathSplit);
		}

		public ElementT SelectSingleElement (string[] selectPathSplit)
		{
			ElementT result = null;
			if (selectPathSplit.Length == 0 || _childList == null)
			{
				return null;
			}
			foreach (var child in _childList)
			{
				if (child._elementName != null && child._elementName.Equals(selectPathSplit[0]))
				{
					if (selectPathSplit.Length == 1)
					{
						result = child;
						break;
					}
					else
					{
						var restPath = new string[selectPathSplit.Length - 1];
						for (var i = 1; i < selectPathSplit.Length; ++i)
						{
							restPath[i - 1] = selectPathSplit[i];
						}
						result = child.SelectSingleElement(restPath);
						break;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Unlike AddAttribute, this does not create the dictionary, so it throws on an element
		/// with no attributes yet.
		/// </summary>
		public void SetAttribute (string name, string value)
		{
			_attributes[name] = value;
		}

		public void SetIndexOfChild (ElementT childElement, int newIndex)
		{
			if (!_childList.Contains(childElement))
			{
				throw new ArgumentException("Element is not contained in child list.", "childElement");
			}
			// The element is removed before inserting, so the list then holds Count-1 elements and
			// index Count-1 means moving to the end.
			if (newIndex < 0 || newIndex >= _childList.Count)
			{
				throw new ArgumentException("Index out of valid range.", "newIndex");
			}

			if (_childList.Remove(childElement))
			{
				_childList.Insert(newIndex, childElement);
			}
		}

		public virtual bool IdenticalWith (ElementT otherElement)
		{
			if (otherElement == null)
			{
				return false;
			}

			// Compare for equal names.
			if ((_elementName == null && otherElement._elementName != null)
			 || (_elementName != null && otherElement._elementName == null))
			{
				return false;
			}
			if (_elementName != null && !_elementName.Equals(otherElement._elementName))
			{
				return false;
			}

			// Compare for same number of attributes.
			if (AttributesCount != otherElement.AttributesCount)
			{
				return false;
			}

			// Compare for equal attributes -- only done if attribute counts match.
			foreach (var name in AttributeNames ?? new List<string>())
			{
				if (!otherElement._attributes.ContainsKey(name))
				{
					return false;
				}

				var thisValue = _attributes[name];
				var otherValue = otherElement._attributes[name];

				if (thisValue == null && otherValue != null)
				{
					return false;
				}
				if (thisValue != null && otherValue == null)
				{
					return false;
				}
				if (thisValue != null && !thisValue.Equals(otherValue))
				{
					return false;
				}
			}

			// Now we know that the attribute lists of each element is identical.

			// Compare the CDATA section of both elements.
			if ((_cdata == null && otherElement._cdata != null)
			 || (_cdata != null && otherElement._cdata == null))
			{
				return false;
			}
			if (_cdata != null && !_cdata.Equals(otherElement._cdata))
			{
				return false;
			}

			// Compare the text sections of both elements.
			if ((_text == null && otherElement._text != null)
			 || (_text != null && otherElement._text == null))
			{
				return false;
			}
			if (_text != null && !_text.Equals(otherElement._text))
			{
				return false;
			}

			// Compare for the number of child elements.
			if (ChildCount != otherElement.ChildCount)
			{
				return false;
			}

			// Compare for equal child elements -- only done if child element counts match.
			for (var i = 0; i < ChildCount; ++i)
			{
				if (!_childList[i].IdenticalWith(otherElement._childList[i]))
				{
					return false;
				}
			}

			// Now we know that the two elements are identical -- at least as far as we can
			// be sure.

			return true;
		}

		internal virtual void Read (XmlReader xmlReader)
		{
			// Record the name of the element.
			_elementName = xmlReader.Name;

			// Read and parse the attributes if there are some.
			var isEmpty = xmlReader.IsEmptyElement;
			if (xmlReader.HasAttributes)
			{
				while (xmlReader.MoveToNextAttribute())
				{
					// Uses the qualified name, so prefixed attributes keep their prefix;
					// ReadWithPreview stores the local name instead.
					AddAttribute(xmlReader.Name, xmlReader.Value);
				}
			}

			// Return early, if this is an EmptyElement.
			if (isEmpty)
			{
				return;
			}

			// Read and parse child elements and text.
			var done = false;
			while (!done && xmlReader.Read())
			{
				switch (xmlReader.NodeType)
				{
					case XmlNodeType.Element:
						// The child consumes the reader up to and including its own end tag, so
						// the next EndElement seen here belongs to this element.
						CreateChild(xmlReader.LocalName).Read(xmlReader);
						break;

					case XmlNodeType.EndElement:
						done = true;
						break;

					case XmlNodeType.Text:
						// Only the last text node is kept; text split by a comment or a child
						// element loses the earlier parts.
						_text = xmlReader.Value;
						break;

					case XmlNodeType.CDATA:
						_cdata = xmlReader.Value;
						break;

					case XmlNodeType.Attribute:
						break;	// should not occur here, as we already have read all attributes
				}
			}
		}

		/// <summary>
		///   Call this method from your overridden elements instead of @see @Read. <br />
		///   It does the same as @see @Read, except that the function returns 
		///   when there is nothing of interest to read anymore. (e.g. in case of previewing an
		///   oversized IODD file).
		/// </summary>
		protected void ReadWithPreview (XmlReader xmlReader)
		{
			// Record the name of the element.
			_elementName = xmlReader.Name;

			// Read and parse the attributes if there are some.
			var isEmpty = xmlReader.IsEmptyElement;
			if (xmlReader.HasAttributes)
			{
				while (xmlReader.MoveToNextAttribute())
				{
					AddAttribute(xmlReader.LocalName, xmlReader.Value);
				}
			}

			// Return early, if this is an EmptyElement.
			if (isEmpty)
			{
				return;
			}

			// Read and parse child elements and text.
			var done = false;
			while (!done && xmlReader.Read())
			{
				switch (xmlReader.NodeType)
				{
					case XmlNodeType.Element:
						// Children are read with the full Read, so the preview check only happens
						// between direct children of this element.
						CreateChild(xmlReader.LocalName).Read(xmlReader);
						break;

					case XmlNodeType.EndElement:
						done = true;
						break;

					case XmlNodeType.Text:
						_text = xmlReader.Value;
						break;

					case XmlNodeType.CDATA:
						_cdata = xmlReader.Value;
						break;

					case XmlNodeType.Attribute:
						break;	// should not occur here, as we already have read all attributes
				}

				// If we only preview an oversized file and if we have 
				// already found all requested information, return.
				var rootElementBase = EnclosingRootElement as IoDevice;
				// Only stops early for an IoDevice root flagged for preview; the unread rest of
				// the element stays in the reader.
				if (rootElementBase != null && rootElementBase.IsPreviewOnly && ReadingPreviewCompleted())
				{
					done = true;
				}
			}
		}

		protected virtual bool ReadingPreviewCompleted ()
		{
			return false;
		}

		internal virtual void Write (XmlWriter xmlWriter,
			System.Globalization.CultureInfo culture)
		{
			xmlWriter.WriteStartElement(_elementName);

			// Write the attributes.
			if (_attributes != null)
			{
				// Attribute order follows the dictionary, not necessarily the order they had in
				// the file.
				foreach (var name in _attributes.Keys)
				{
					xmlWriter.WriteAttributeString(name, _attributes[name]);
				}
			}

			// Write the text.
			if (_text != null)
			{
				xmlWriter.WriteString(_text);
			}

			// Write the CDATA section.
			if (_cdata != null)
			{
				xmlWriter.WriteCData(_cdata);
			}

			// Write the child elements.
			if (_childList != null)
			{
				foreach (var child in _childList)
				{
					child.Write(xmlWriter, culture);
				}
			}

			xmlWriter.WriteEndElement();
		}

		public IEnumerable<string> AttributeNames
		{
			get
			{
				if (_attributes == null)
				{
					return null;
				}

				return _attributes.Keys;
			}
		}

		public virtual string ElementName
		{
			get
			{
				if (_elementName != null)
				{
					return _elementName;
				}

				return ConstElement;
			}
		}

		public int AttributesCount
		{
			get
			{
				if (_attributes == null)
				{
					return 0;
				}
				else
				{
					return _attributes.Count;
				}
			}
		}

		public string CDATA
		{
			get
			{
				return _cdata;
			}
			set
			{
				_cdata = value;
			}
		}

		public int ChildCount
		{
			get
			{
				if (_childList == null)
				{
					return 0;
				}
				else
				{
					return _childList.Count;
				}
			}
		}

		public int Depth
		{
			get
			{
				if (_parent == null)
				{
					return 0;
				}
				else
				{
					return _parent.Depth + 1;
				}
			}
		}

		/// <summary>
		/// Fixed at construction; an element never changes document.
		/// </summary>
		public RootElementBase EnclosingRootElement { get; }

		public bool HasAttributes
		{
			get { return _attributes != null && _attributes.Count > 0; }
		}

		public bool HasChildren
		{
			get
			{
				if (_childList != null && _childList.Count > 0)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
		}

		public ElementT Parent
		{
			get
			{
				return _parent;
			}
		}

		public string Text
		{
			get
			{
				return _text;
			}
			set
			{
				_text = value;
			}
		}

		public object Tag
		{
			get
			{
				return tag;
			}
			set
			{
				tag = value;
			}
		}
	}                       // end: class ElementT
}
