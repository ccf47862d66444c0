using System;
using System.Reflection;
using System.Xml;
using System.Collections.Generic;

namespace DcdDocument
{
    /// <summary>
    /// The element represents a generic object in the drive commissioning
    /// data file.
    /// <para>
    /// Elements can be nested for building a
    /// hierarchical document tree.
    /// </para>
    /// </summary>
    public class Element
    {
        /// <summary>
        /// Represents the standard element name.
        /// </summary>
        public const string ConstElement = "Element";


        #region == instance fields =========================================

        /// <summary>
        /// Represents the CDATA for this element instance.
        /// </summary>
        protected string _cdata;

        /// <summary>
        /// Represents the xml element name for this element instance.
        /// </summary>
        protected string _elementName;

        /// <summary>
        /// Represents the text for this element instance.
        /// </summary>
        protected string _text;

        /// <summary>
        /// Represents the parent element of this instance.
        /// </summary>
        private readonly Element _parent;

        /// <summary>
        /// Represents the list of xml attributes for this element instance.
        /// </summary>
        protected Dictionary<string, string> _attributes;

        /// <summary>
        /// Represents the list of children elements.
        /// </summary>
        protected List<Element> _childList;

        /// <summary>
        /// Represents a client defined tag.
        /// </summary>
        protected object tag = null;

        #endregion

        #region == construction ============================================

        /// <summary>
        /// Determines whether the specified type of element is allowed
        /// as a direct child of the current element.
        /// </summary>
        /// <param name="typeOfChild">Type of the child element.</param>
        /// <returns></returns>
        protected virtual bool IsAllowedChildType(Type typeOfChild)
        {
            /* this is the default value
             * override in derived class */
            return false;
        }

        /// <summary>
        /// Creates a new object of this class with the
        /// specified parent.
        /// </summary>
        /// <param name="parentElement">The parent of this element.</param>
        internal Element(Element parentElement)
        {
            // The parent is fixed at construction and cannot change, so a subtree is moved by
            // cloning it under a new parent.
            _parent = parentElement;
            if (_parent != null)
            {
                // The root reference is taken from the parent, so every element in a tree points
                // to the same Dcd.
                EnclosingRootElement = _parent.EnclosingRootElement;
                // Registering with the parent here means every child created, whether by the
                // factories or the clone, is appended in creation order.
                _parent.AddChild(this);
            }

            // A Dcd has no parent, so it points to itself; this is done last so it is not
            // overwritten by the parent branch.
            if (this is Dcd)
            {
                EnclosingRootElement = (this as Dcd);
            }
        }

        /// <summary>
        /// Creates a new object of this class with the
        /// specified parent and
        /// the specified name.
        /// <para>
        /// The name is set to be the element name of this element.
        /// </para>
        /// </summary>
        /// <param name="parentElement">The parent of this element.</param>
        /// <param name="name">The element name of this element.</param>
        internal Element(Element parentElement, string name)
            : this(parentElement)
        {
            // Set after the base constructor has added this element to its parent, so for a short
            // time the child has no name.
            _elementName = name;
        }

        #endregion

        #region == public methods ==========================================

        /// <summary>
        /// Adds the specified name/value pair to the attribute
        /// list of this element. If a pair with the specified
        /// name already exists the value will be replaced.
        /// </summary>
        /// <param name="name">The name of the attribute.</param>
        /// <param name="value">The value of the attribute.</param>
        public void AddAttribute(string name,
                                 string value)
        {
            if (_attributes == null)
            {
                _attributes = new Dictionary<string, string>();
            }

            // The indexer adds or replaces, so a duplicate name keeps its last value and the count
            // grows only for new names.
            _attributes[name] = value;
        }

        /// <summary>
        /// Creates a copy of this element under the if the
        /// current parent element.
        /// <para>
        /// All children elements will be copied as well.
        /// </para>
        /// </summary>
        /// <param name="parentOfClone"></param>
        /// <returns></returns>
        public virtual Element CloneTo(Element parentOfClone)
        {
            // Each subtype needs a constructor taking just the parent; creating it under
            // parentOfClone already adds the clone to that parent.
            Element toReturn = Activator.CreateInstance(GetType(),
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                null, new object[] { parentOfClone }, null) as Element;
            if (toReturn == null)
            {
                throw new ApplicationException("Error while creating clone for type "
                    + GetType().Name);
            }
            toReturn._cdata = _cdata;
            toReturn._elementName = _elementName;
            toReturn._text = _text;

            if (_attributes != null
                && 0 < _attributes.Count)
            {
                // A fresh dictionary gives the clone its own attribute set; the string values are
                // shared, which is harmless since strings are immutable.
                toReturn._attributes = new Dictionary<string, string>();
                foreach (string name in _attributes.Keys)
                {
                    toReturn._attributes.Add(name, _attributes[name]);
                }
            }

            if (_childList != null
                && 0 < _childList.Count)
            {
                // The clone's list is created here, before the children are cloned, so each child
                // added by its constructor lands in this list.
                toReturn._childList = new List<Element>();
                foreach (Element child in _childList)
                {
                    // Each cloned child attaches itself to toReturn through its constructor, so
                    // the return value is not needed.
                    child.CloneTo(toReturn);
                }
            }
            return toReturn;
        }

        /// <summary>
        /// Adds the specified object to the child elements list.
        /// </summary>
        /// <param name="element">
        /// The element to add to the child list.
        /// </param>
        public void AddChild(Element element)
        {
            if (_childList == null)
            {
                _childList = new List<Element>();
            }

            _childList.Add(element);
        }

        /// <summary>
        /// Returns the child element at the specified index of the
        /// list of child elements.
        /// </summary>
        /// <param name="index">
        /// The position of the child element in the list.
        /// </param>
        /// <returns>
        /// The child element at the specified index of the list.
        /// </returns>
        public Element GetChild(int index)
        {
            // Throws ArgumentOutOfRangeException for a bad index, and NullReferenceException when
            // there are no children at all.
            return _childList[index];
        }

        /// <summary>
        /// Returns a list of child element with the specified name.
        /// <para>
        /// If there are no childs with this name <c>null</c> is returned.
        /// NOTE: This is ment for backward compability DO NOT USE ANYMORE
        /// </para>
        /// </summary>
        /// <param name="name">
        /// The name of the child elements to look for.
        /// </param>
        public List<Element> GetChildren(string name)
        {
            List<Element> toReturn = null;
            // No children gives null, since no child can match.
            if (_childList == null)
            {
                return null;
            }
            foreach (Element child in _childList)
            {
                // Compares the raw field, so a child with a null name makes Equals throw.
                if (child._elementName.Equals(name))
                {
                    if (toReturn == null)
                    {
                        toReturn = new List<Element>();
                    }
                    toReturn.Add(child);
                }
            }

            return toReturn;
        }

        /// <summary>
        /// Returns the first child element in the list of child elements
        /// with the specified name.
        /// <para>
        /// If there is no child this name <code>null</code> is returned.
        /// </para>
        /// </summary>
        /// <param name="name">
        /// The name of the first child element to look for.
        /// </param>
        public Element GetFirstChildWith(string name)
        {
            Element toReturn = null;

            // No children yields null rather than an exception, as in the other lookups.
            if (_childList == null)
            {
                return null;
            }
            foreach (Element child in _childList)
            {
                // Matches the name read from the file, so a typed element created in code without
                // a name set will never match here.
                if (child._elementName.Equals(name))
                {
                    toReturn = child;
                    break;
                }
            }
            return toReturn;
        }

        /// <summary>
        /// Returns the index of the first occurrence of the specified child
        /// element in the list of child elements.
        /// </summary>
        /// <param name="childElement">
        /// The child element to find in the child list.
        /// </param>
        /// <returns>
        /// The index of the first occurrence of the specified child element, 
        /// or -1 if the child element is not in the list of child elements.
        /// </returns>
        public int IndexOfChild(Element childElement)
        {
            // No child list gives -1.
            return _childList?.IndexOf(childElement) ?? -1;
        }

        /// <summary>
        /// Determines whether the element's attribute list contains
        /// a specified name.
        /// </summary>
        /// <param name="name">
        /// The name of the attribute to look for.
        /// </param>
        /// <returns><c>true</c> if an attribute with this name could be found;
        /// otherwise <c>false</c></returns>
        public bool HasAttribute(string name)
        {
            string value;
            // An attribute stored with a null value counts as absent here, while AttributesCount
            // still counts it.
            return _attributes != null && _attributes.TryGetValue(name, out value) && value != null;
        }

        /// <summary>
        /// Determines whether the specified element has a child element
        /// with the specified name.
        /// </summary>
        /// <param name="name">
        /// The name of the child element to look for.
        /// </param>
        /// <returns><c>true</c> if a child element with this name exists;
        /// otherwise <c>false</c>.</returns>
        public bool HasChild(string name)
        {
            bool result = false;
            // An element without children has no such child.
            if (_childList == null)
            {
                return false;
            }
            foreach (Element child in _childList)
            {
                if (child._elementName.Equals(name))
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Removes the attribute with the specified name
        /// from the attribute list.
        /// </summary>
        /// <param name="name">
        /// The name of the attribute to remove.
        /// </param>
        public void RemoveAttribute(string name)
        {
            // An unknown name, or no attributes at all, is ignored.
            _attributes?.Remove(name);
        }

        /// <summary>
        /// Removes the first occurrence of a child element from the list of child
        /// elements.
        /// </summary>
        /// <param name="element">
        /// The child element to remove from the list.
        /// </param>
        public void RemoveChild(Element element)
        {
            _childList.Remove(element);
        }

        /// <summary>
        /// Removes the child element at the specified index of
        /// the list of child elements.
        /// </summary>
        /// <param name="index"></param>
        public void RemoveChild(int index)
        {
            _childList.RemoveAt(index);
        }

        /// <summary>
        /// Removes the first child element from within the list of child elements with the specified name.
        /// </summary>
        /// <param name="name">The name of the child element to remove.</param>
        public void RemoveFirstChildWith(string name)
        {
            // Returns straight after removing, so the list is not changed while the loop is still
            // enumerating it.
            foreach (Element child in _childList)
            {
                if (child._elementName.Equals(name))
                {
                    _childList.Remove(child);
                    return;
                }
            }
        }

        /// <summary>
        /// Returns the first element under this element that matches the
        /// specified path.
        /// </summary>
        /// <param name="selectPath">
        /// Path of the element to look for, the path is similar to
        /// xpath statements but without predicates and without leading '/'.
        /// </param>
        /// <returns>The first element that matches the specified path or null.</returns>
        public Element SelectSingleElement(string selectPath)
        {
            // Splitting "Motor/Feedback" gives ["Motor", "Feedback"]; an empty segment such as
            // from a leading slash never matches a real name.
            string[] pathSplit = selectPath.Split(new char[] { '/' });
            return SelectSingleElement(pathSplit);
        }

        /// <summary>
        /// Returns the first element under this element that matches the
        /// specified path.
        /// </summary>
        /// <param name="selectPathSplit">
        /// Path of the element to look for, the path is given as
        /// array of element names.
        /// </param>
        /// <returns>The first element that matches the specified path or null.</returns>
        public Element SelectSingleElement(string[] selectPathSplit)
        {
            Element toReturn = null;
            // An empty path yields null rather than this element.
            if (selectPathSplit.Length == 0 || _childList == null)
            {
                return null;
            }
            foreach (Element child in _childList)
            {
                // Only the first child with a matching name is followed, so a matching deeper path
                // under a later sibling of the same name is not found.
                if (child._elementName.Equals(selectPathSplit[0]))
                {
                    if (selectPathSplit.Length == 1)
                    {
                        toReturn = child;
                    }
                    else
                    {
                        // Drops the first step; for ["A","B","C"] the child is searched with
                        // ["B","C"].
                        string[] newPathSplit = new string[selectPathSplit.Length - 1];
                        for (int i = 1; i < selectPathSplit.Length; i++)
                        {
                            newPathSplit[i - 1] = selectPathSplit[i];
                        }
                        toReturn = child.SelectSingleElement(newPathSplit);
                    }
                    break;
                }
            }

            return toReturn;
        }

        /// <summary>
        /// Sets the specified attribute value at the specified attribute name.
        /// <para>
        /// If no attribute with the specified name could be found it is added.
        /// </para>
        /// </summary>
        /// <param name="name">The name of the attribute to replace.</param>
        /// <param name="value">The new value for the attribute.</param>
        public void SetAttribute(string name,
                                 string value)
        {
            // Same as AddAttribute, which creates the attribute dictionary when needed.
            AddAttribute(name, value);
        }

        /// <summary>
        /// Sets the index of the child element at the specified position
        /// in the child element list to be the new index of the child
        /// element specified by newIndex.
        /// </summary>
        /// <param name="childElement">
        /// The element whose index should be changed.
        /// </param>
        /// <param name="newIndex">
        /// The new index for the child element.
        /// </param>
        /// <exception cref="ArgumentException">
        /// If the specified child element is not part of the child element list
        /// or the new child index is out of range then an ArgumentException
        /// is thrown.
        /// </exception>
        public void SetIndexOfChild(Element childElement,
                                    int newIndex)
        {
            if (!_childList.Contains(childElement))
            {
                throw new ArgumentException("Element is not contained in child list.",
                    "childElement");
            }
            // The range is checked against the current count, before removal; with 3 children,
            // valid indices are 0 to 2.
            if (newIndex < 0 || _childList.Count <= newIndex)
            {
                throw new ArgumentException("Index out of valid range.", "newIndex");
            }

            // Removal happens before insertion, so moving index 0 to 2 among three children places
            // it last.
            if (_childList.Remove(childElement))
            {
                _childList.Insert(newIndex, childElement);
            }
        }

        /// <summary>
        /// Determines whether this instance and another specified Element 
        /// object have the same value (deep equals).
        /// </summary>
        /// <param name="otherElement">The Element to test for equality.</param>
        /// <returns><c>true</c> if the Element is deep equal with this instance; otherwise <c>false</c>.</returns>
        public virtual bool IdenticalWith(Element otherElement)
        {
            if (otherElement == null)
            {
                return false;
            }
            // Names are compared by the raw field, so an unnamed element differs from one read
            // with the default name.
            if ((_elementName == null && otherElement._elementName != null)
                || (_elementName != null && otherElement._elementName == null))
            {
                return false;
            }
            if (_elementName != null && !_elementName.Equals(otherElement._elementName))
            {
                return false;
            }

            /* compare attributes */
            if (AttributesCount != otherElement.AttributesCount)
            {
                return false;
            }
            if (_attributes != null)
            {
                foreach (string key in _attributes.Keys)
                {
                    if (!otherElement._attributes.ContainsKey(key))
                    {
                        return false;
                    }
                    string thisValue = _attributes[key];
                    string otherValue = otherElement._attributes[key];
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
            }

            if ((_cdata == null && otherElement._cdata != null)
                || (_cdata != null && otherElement._cdata == null))
            {
                return false;
            }
            if (_cdata != null && !_cdata.Equals(otherElement._cdata))
            {
                return false;
            }

            if ((_text == null && otherElement._text != null)
                || (_text != null && otherElement._text == null))
            {
                return false;
            }
            if (_text != null && !_text.Equals(otherElement._text))
            {
                return false;
            }

            if (ChildCount != otherElement.ChildCount)
            {
                return false;
            }
            // Children must be equal in order as well as content; the same children in a different
            // order are not identical.
            for (int i = 0; i < ChildCount; i++)
            {
                if (!_childList[i].IdenticalWith(otherElement._childList[i]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Reads the data from an XmlReader into the
        /// properties of this element.
        /// <para>
        /// This method does this recursively for all children as well.
        /// </para>
        /// </summary>
        /// <param name="xmlReader">
        /// The XmlReader instance to read from.
        /// </param>
        internal virtual void Read(XmlReader xmlReader)
        {
            // The name is taken from the reader, so after reading ElementName returns the file's
            // name, prefix included.
            _elementName = xmlReader.Name;

            // Read before moving to the attributes; on an attribute node IsEmptyElement no longer
            // refers to the element.
            bool emptyElement = xmlReader.IsEmptyElement;

            if (xmlReader.HasAttributes)
            {
                while (xmlReader.MoveToNextAttribute())
                {
                    AddAttribute(xmlReader.Name, xmlReader.Value);
                }
            }

            // A self-closing element has no end tag to wait for.
            if (emptyElement)
            {
                return;
            }

            bool endReached = false;
            while (!endReached && xmlReader.Read())
            {
                switch (xmlReader.NodeType)
                {
                    case XmlNodeType.Element:
                        // The child is created by name and reads its own subtree, so the next node
                        // seen here comes after the child's end tag.
                        Element child = CreateChild(xmlReader.LocalName);
                        child.Read(xmlReader);
                        break;
                    case XmlNodeType.EndElement:
                        endReached = true;
                        break;
                    case XmlNodeType.Text:
                        // Only the last text or CDATA node is kept; several text nodes separated
                        // by children overwrite each other.
                        _text = xmlReader.Value;
                        break;
                    case XmlNodeType.CDATA:
                        _cdata = xmlReader.Value;
                        break;
                    case XmlNodeType.Attribute:
                        break;
                }

                // Stops each level as soon as the root reports preview completion, so all open
                // elements unwind without reading more.
                if (EnclosingRootElement != null &&
                    EnclosingRootElement.IsPreviewOnly &&
                    EnclosingRootElement.PreviewCompleted)
                {
                    endReached = true;
                }
            }
        }

        /// <summary>
        /// Writes the data of this instance to
        /// the specified XmlWriter instance.
        /// <para>
        /// This method writes all children
        /// of this instance as well.
        /// </para>
        /// </summary>
        /// <param name="xmlWriter">
        /// The XmlWriter instance to write to.
        /// </param>
        internal virtual void Write(XmlWriter xmlWriter)
        {
            // Attributes are written without namespace handling here, unlike the root, so prefixed
            // attributes below the root are written by their plain name.
            xmlWriter.WriteStartElement(_elementName);

            if (_attributes != null)
            {
                foreach (string key in _attributes.Keys)
                {
                    xmlWriter.WriteAttributeString(key, _attributes[key]);
                }
            }

            if (_text != null)
            {
                xmlWriter.WriteString(_text);
            }

            if (_cdata != null)
            {
                xmlWriter.WriteCData(_cdata);
            }

            if (_childList != null)
            {
                foreach (var child in _childList)
                {
                    child.Write(xmlWriter);
                }
            }

            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Returns a list of child element of type T with the specified element name.
        /// If the specified element name is null, all children of type T are returned.
        /// If this element has no child elements at all, null is returned.
        /// </summary>
        /// <param name="elementName">The element name of the child.</param>
        /// <typeparam name="T">The desired type of the child.</typeparam>
        public IList<T> GetChildren<T>(string elementName) where T : Element
        {
            // Null only when there are no children at all; children that all fail to match give an
            // empty list.
            if (_childList == null)
            {
                return null;
            }

            var toReturn = new List<T>();
            foreach (var child in _childList)
            {
                var childOfSpecifiedType = child as T;
                // Compares against ElementName, which falls back to the type default, unlike the
                // raw-field lookups elsewhere.
                if (childOfSpecifiedType == null
                    || (elementName != null && !elementName.Equals(child.ElementName)))
                {
                    continue;
                }
                toReturn.Add(childOfSpecifiedType);
            }

            return toReturn;
        }

        /// <summary>
        /// Creates a child by the name of type instance.
        /// </summary>
        /// <returns>a instance of the spcified type</returns>
        /// <param name="childElementName">the name(type) of the child instance</param>
        internal virtual Element CreateChild(string childElementName)
        {
            // Unknown names still become elements, so content with no specific class is kept and
            // written back unchanged.
            return new Element(this, childElementName);
        }

        /// <summary>
        /// Creates a child of the specified type.
        /// </summary>
        /// <param name="args">
        /// Optional arguments for the constructur of the new child instance.
        /// </param>
        /// <typeparam name="T">
        /// The element type to create.
        /// <para>This type has to be an allowed child type.</para>
        /// </typeparam>
        /// <returns>A new instance of the specified child type.</returns>
        /// <exception cref="ApplicationException">
        /// The specified type specifies the type of a child element that is not
        /// allowed for the current element.
        /// </exception>
        public virtual T CreateChild<T>(params object[] args) 
            where T : Element
        {
            var typeOfChild = typeof(T);
            // Checked before construction so a disallowed type is never added to the child list.
            if (!IsAllowedChildType(typeOfChild))
            {
                throw new ApplicationException("Creating child elements with type '"
                                               + typeOfChild.Name
                                               + "' is not supported by '"
                                               + GetType().Name
                                               + "'.");
            }

            // The parent is put in front of the caller's arguments, so the constructor called has
            // the parent as its first parameter.
            var newArgs = new object[args.Length + 1];
            newArgs[0] = this;
            args.CopyTo(newArgs, 1);

            // The constructors are internal, so non-public constructors are searched too; the
            // new child is already attached by its constructor.
            return Activator.CreateInstance(typeOfChild,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                null, newArgs, null) as T;
        }

        /// <summary>
        /// Retrieves the specified attribute value.
        /// </summary>
        /// <param name="name">The name of the attribute value to retrieve.</param>
        /// <returns>
        /// The specified attribute value or
        /// <c>null</c> if such attribute does not exist.
        /// </returns>
        public string GetAttributeValue(string name)
        {
            string value;
            // An absent attribute and an absent dictionary both give null.
            if (_attributes == null || !_attributes.TryGetValue(name, out value))
            {
                return null;
            }
            return value;
        }

        #endregion

        #region == public properties =======================================

        /// <summary>
        /// Returns the list of attribute keys as IEnumerable.
        /// </summary>
        public IEnumerable<string> AttributeNames
        {
            get
            {
                // Null when the element has no attributes, not an empty sequence.
                return _attributes?.Keys;
            }
        }

        /// <summary>
        /// Retrieves/Sets the xml element name of this element.
        /// <para>
        /// If the element name is null the return value will be
        /// the <see cref="Element.ConstElement">
        /// standard element name</see>
        /// of a
        /// <see cref="Element"/>.
        /// </para>
        /// </summary>
        public virtual string ElementName
        {
            get
            {
                return _elementName ?? ConstElement;
            }
        }

        /// <summary>
        /// Returns the number of attributes of this element.
        /// </summary>
        public int AttributesCount
        {
            get
            {
                return _attributes == null ? 0 : _attributes.Count;
            }
        }

        /// <summary>
        /// Retrieves/Sets the CDATA value for this instance.
        /// <para>
        /// This value will be written as CDATA textnode on writing
        /// the element. 
        /// </para>
        /// </summary>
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

        /// <summary>
        /// Retrieves the list of child elements or <c>null</c>
        /// if this element has no child elements.
        /// </summary>
        public IList<Element> Children
        {
            get
            {
                return _childList;
            }
        }

        /// <summary>
        /// Retrieves the number of child elements.
        /// </summary>
        public int ChildCount
        {
            get
            {
                return _childList?.Count ?? 0;
            }
        }

        /// <summary>
        /// Retrieves the depth of this element in the documenttree.
        /// </summary>
        public int Depth
        {
            get
            {
                // The root has depth 0; a Motor under DriveSolution under Dcd has depth 2.
                return _parent == null ? 0 : _parent.Depth + 1;
            }
        }

        /// <summary>
        /// Returns the document element that is owning this element.
        /// </summary>
        public Dcd EnclosingRootElement { get; }

        /// <summary>
        /// Determines whether this element has any attribute(s).
        /// </summary>
        public bool HasAttributes
        {
            get
            {
                // AttributesCount covers the case where no attribute has ever been added.
                return AttributesCount > 0;
            }
        }

        /// <summary>
        /// Determines whether this element has any child elements,
        /// </summary>
        public bool HasChildren
        {
            get
            {
                // ChildCount covers the case where the element has no children.
                return ChildCount > 0;
            }
        }

        /// <summary>
        /// Retrieves the parent element of this instance.
        /// <para>
        /// If this element has no parent, <c>null</c> is returned.
        /// </para>
        /// </summary>
        public Element Parent
        {
            get
            {
                return _parent;
            }
        }

        /// <summary>
        /// Retrieves/Sets the text value of this instance.
        /// </summary>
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

        /// <summary>
        /// Gets or sets the tag.
        /// </summary>
        /// <value>The client defined tag of this instance.</value>
        public object Tag
        {
            get
            {
                return tag;
            }
            set
            {
                this.tag = value;
            }
        }

        #endregion
    }
}
