using System;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;


namespace DorsaVo
{
    /// <summary>
    /// Based class for all LXD* element classes.
    /// </summary>
    public class LXDElement
    {
        #region LXDElement: Members

        // The name of this element (without any namespace and prefix)
        protected string _elementName;

        // The CDATA value of this LXDElement
        protected string _cdata;

        // The Text value of this LXDElement
        protected string _text;

        // reference to the parent LXD element
        private readonly LXDElement _parent;

        // reference to the enclosing LXD document
        private readonly LXD _enclosingLXD;

        // List that holds all attributes of this lxd element
        protected NameValueCollection _attributes;

        // List that holds all child lxd elements of this lxd element
        protected List<LXDElement> _childList;

        // this object may hold a reference of a user-defined object
        private object tag;

        #endregion

        #region LXDElement: Methods

        /// <summary>
        /// This method evaluates if an element of type 'typeOfChild' is allowed to be a child element of this element. Derivates of this class may overwrite this method
        /// and determine which kind of child elements are allowed for the specific LXD* element class.
        /// The default behaviour is to return false, which means that no kind of child element is allowed. 
        /// </summary>
        /// <param name="typeOfChild">The child type to create derivative of LXDElement for</param>
        /// <returns>True, if that type is allowed as child element, otherwise False</returns>
        protected virtual bool IsAllowedChildType(System.Type typeOfChild)
        {
            return (false);
        }
        #endregion

        #region LXDElement: Constructors

        /// <summary>
        /// Constructor of LXDElement.
        /// Creates a new instance of LXDElement.
        /// </summary>
        /// <param name="parentLXDElement">The parent LXD element or null</param>
        public LXDElement(LXDElement parentLXDElement)
        {
            // The parent link is fixed at construction and never changes; the element can only be
            // re-parented by cloning it into a new parent.
            _parent = parentLXDElement;
            _attributes = new NameValueCollection();
            _childList = new List<LXDElement>(); 

            // The enclosing document is inherited from the parent, so an element built without a
            // parent has no enclosing document unless it is itself an LXD.
            if (_parent != null)
            {
                _enclosingLXD = _parent._enclosingLXD;
                // Construction alone adds this element to the parent's child list, so every
                // derived constructor also attaches itself; callers must not add the new element a
                // second time.
                _parent._childList.Add(this);
            }

            // This runs after the parent branch, so an LXD that has a parent still treats itself,
            // not the parent's document, as its enclosing document.
            if (this is LXD)
            {
                _enclosingLXD = this as LXD;
            }
        }

        /// <summary>
        /// Creates a new instance of LXDElement.
        /// </summary>
        /// <param name="parentLXDElement">The parent LXD element</param>
        public LXDElement(LXDElement parentLXDElement, String name) : this(parentLXDElement)
        {
            _elementName = name;
        }
        #endregion

        /// <summary>
        /// Adds the name/value pair to this lxd element.
        /// </summary>
        /// <param name="name">The attribute name to add</param>
        /// <param name="value">The attribute value to add</param>
        public void AddAttribute(String name, String value)
        {
            _attributes.Add(name, value);
        }

        /// <summary>
        /// Creates an new instance with exactly the same type, CDATA, textual value, attributes and child list as 'this' instance. This also applies to 
        /// all child lxd elements, if any.
        /// </summary>
        /// <param name="parentOfClone">The parent of the cloned LXD element</param>
        public virtual LXDElement CloneTo(LXDElement parentOfClone)
        {
            // create clone
            LXDElement lxdClone = Activator.CreateInstance(this.GetType(), new object[] { parentOfClone }) as LXDElement;
            // Activator.CreateInstance needs a public constructor that takes only the parent; a
            // derived type without one throws before this check is reached.
            if (lxdClone == null)
            {
                throw new System.ApplicationException("Error while creating clone for type " + this.GetType().Name);
            }

            // assign values
            lxdClone._cdata = this._cdata;
            // The element name is copied after construction, so the clone keeps the source name
            // even where the derived constructor set a default one.
            lxdClone._elementName = this._elementName;
            lxdClone._text = this._text;

            // add attributes
            lxdClone._attributes = new NameValueCollection();
            // Keys with several values are collapsed here, because the indexer returns them joined
            // by commas and only that joined string is copied.
            foreach (String attrKey in _attributes.AllKeys)
            {
                lxdClone._attributes.Add(attrKey, _attributes[attrKey]);
            }

            // add child elements
            lxdClone._childList = new List<LXDElement>();
            // Each child clone attaches itself to lxdClone through the base constructor, so the
            // list built just above fills up in the original order.
            foreach (LXDElement lxdElement in _childList)
            {
                lxdElement.CloneTo(lxdClone);    // implicit adding to child collection
            }

            // finished successfully
            return (lxdClone);
        }

        /// <summary>
        /// Creates a new instance of LXDElement as child, and adds it to the child collection of this LXD element.
        /// </summary>
        /// <param name="childElementName">The element name of the child LXDElement</param>
        /// <returns>The new instance of LXDElement with the given element name</returns>
        internal virtual LXDElement CreateChild(String childElementName)
        {
            return (new LXDElement(this, childElementName));
        }

        /// <summary>
        /// Creates a new instance of type T as child, and adds it to the child collection of this LXD element.
        /// </summary>
        /// <param name="args">Additional arguments to constructor</param>
        /// <returns>The new instance of T</returns>
        public virtual T CreateChild<T>(params object[] args) where T : LXDElement
        {
            System.Type childType = typeof(T);  // first, get the type

            // The check uses the exact type T, so a subclass of an allowed type is refused unless
            // it is listed by name.
            if (!this.IsAllowedChildType(childType))    // we throw an exception here if an child element is to be added of the wrong type
            {
                throw new System.ApplicationException(string.Format("Creating child elements with type '{0}' is not supported by '{1}'.", 
                    childType.Name, this.GetType().Name));
            }

            // 'this' is the parent for the new child element
            object[] argumentList = new object[args.Length + 1];
            // The parent goes first so that CreateInstance matches a constructor of the form
            // (parent, args...); with no args, T needs a constructor that takes only the parent.
            argumentList[0] = this;     // the parent is 'this'

            // Set the given arguments to the argumens array: This is a kind of juggling
            args.CopyTo(argumentList, 1);    // the other values of args are stored behind the 'this' parent element

            // The constructor has already added the child to this element, so the returned
            // reference is only for convenience.
            return (Activator.CreateInstance(childType, argumentList) as T);    // create and return the instance
        }

        /// <summary>
        /// Returns the attribute key at the specified index.
        /// </summary>
        /// <param name="index">The index to get the attribute key from</param>
        /// <returns>The attribute key at the specified index</returns>
        public String GetAttributeKey(int index)
        {
            // Keys are kept in insertion order, so this index follows the order in which
            // attributes were added or read.
            return (_attributes.GetKey(index));
        }

        /// <summary>
        /// Returns the attribute value at the specified index.
        /// </summary>
        /// <param name="index">The index to get the attribute value from</param>
        /// <returns>The attribute value at the specified index</returns>
        public String GetAttributeValue(int index)
        {
            return (_attributes.Get(index));
        }

        /// <summary>
        /// Returns the attribute value associated with the specified name.
        /// </summary>
        /// <param name="name">The attribute name to get value from</param>
        /// <returns>The attribute value associated with the specified name.</returns>
        public String GetAttributeValue(String name)
        {
            // Returns null when the attribute is missing, and returns all values joined by commas
            // when several were added under the same name.
            return (_attributes.Get(name));
        }

        /// <summary>
        /// Gets a child LXDElement at the specified index.
        /// </summary>
        /// <param name="index">The index of the LXDElement to get</param>
        /// <returns>The LXDElement at the specified index</returns>
        public LXDElement GetChild(int index)
        {
            return (_childList[index]);
        }

        /// <summary>
        /// Gets a child LXDElement by name and index.
        /// </summary>
        /// <param name="name">The element name of the LXDElement to get</param>
        /// <param name="index">The index of the LXDElement to get</param>
        /// <returns>The LXDElement with the specified name at the specified index</returns>
        public LXDElement GetChildByNameAndIndex(String name, int index)
        {
            LXDElement elementToGet = null;

            // The index counts only children with a matching name, so index 1 is the second child
            // called name and not the child at position 1.
            int matchingElementIndex = -1;
            for (int childIndex = 0; childIndex < _childList.Count; childIndex++)
            {
                // A child whose element name is null makes this call throw; the same holds for
                // every name-based lookup and removal below.
                if (_childList[childIndex]._elementName.Equals(name))   // this element will be a valid child
                {
                    matchingElementIndex++;
                    if (matchingElementIndex == index)
                    {
                        elementToGet = _childList[childIndex];
                        break;
                    }
                }
            }
            // Returns null when fewer than index + 1 children carry that name.
            return (elementToGet);
        }

        /// <summary>
        /// Returns the list of all child LXDElements that match the specified element name. If there is no child with the specified name, the function
        /// returns null.
        /// </summary>
        /// <param name="name">The element name of the LXDElement to search</param>
        /// <returns>A list of child LXDElements</returns>
        public List<LXDElement> GetChilds(String name)
        {
            List<LXDElement> childsToBeFound = null;

            foreach (LXDElement lxdChild in _childList)
            {
                if (lxdChild._elementName.Equals(name))
                {
                    if (childsToBeFound == null)
                    {
                        childsToBeFound = new List<LXDElement>();
                    }
                    childsToBeFound.Add(lxdChild);
                }
            }
            // Callers have to check for null, because no empty list is ever returned.
            return (childsToBeFound);
        }

        /// <summary>
        /// Gets the first child LXDElement by name.
        /// </summary>
        /// <param name="name">The element name of the LXDElement to get</param>
        /// <returns>The first child LXDElement with the specified name</returns>
        public LXDElement GetFirstChildWith(String name)
        {
            LXDElement firstChildFound = null;

            foreach (LXDElement lxdChild in _childList)
            {
                if (lxdChild._elementName.Equals(name))
                {
                    firstChildFound = lxdChild;
                    break;
                }
            }
            return (firstChildFound);
        }

        /// <summary>
        /// Returns the index within the list of child LXDElement elements of a specific LXDElement or -1, if the specified LXD element is not contained
        /// in the list.
        /// </summary>
        /// <param name="lxdChildElement">The LXD element to search for</param>
        /// <returns>The index of the LXD element or -1, if the LXDElement is not contained</returns>
        public int IndexOfChild(LXDElement lxdChildElement)
        {
            return (_childList.IndexOf(lxdChildElement));
        }

        /// <summary>
        /// Returns true, if an attribute of the given name exists.
        /// </summary>
        /// <param name="name">The attribute name to get to know if it exists</param>
        /// <returns>True, if the specified attribute name exists, otherwise false</returns>
        public bool HasAttribute(String name)
        {
            // An attribute added with a null value counts as missing here.
            if (_attributes[name] != null)
            {
                return (true);
            }
            return (false);
        }

        /// <summary>
        /// Returns true, if a child element of the give name exists.
        /// </summary>
        /// <param name="name">The LXDElement element name to get if it exists</param>
        /// <returns>True, if the specified LXDElement element name exists, otherwise false</returns>
        public bool HasChild(String name)
        {
            bool childFound = false;

            foreach (LXDElement lxdChild in _childList)
            {
                if (lxdChild._elementName.Equals(name))
                {
                    childFound = true;
                    break;
                }
            }
            return (childFound);
        }

        /// <summary>
        /// Removes an attribute from this lxd element.
        /// </summary>
        /// <param name="name">The attribute to remove</param>
        public void RemoveAttribute(String name)
        {
            _attributes.Remove(name);
        }

        /// <summary>
        /// Removes the specified lxd child element from the child collection of this lxd element.
        /// (warning: use only to remove one element of the collection or the enumeration may fail!)
        /// </summary>
        /// <param name="lxdElement">The child lxd element to remove</param>
        public void RemoveChild(LXDElement lxdElement)
        {
            _childList.Remove(lxdElement);
        }

        /// <summary>
        /// Removes the child LXDElement at the specified index.
        /// (warning: use only to remove one element of the collection or the enumeration may fail!)
        /// </summary>
        /// <param name="index">The index of the LXDElement to remove</param>
        public void RemoveChild(int index)
        {
            _childList.RemoveAt(index);
        }

        /// <summary>
        /// Removes the child LXDElement with the given name.
        /// (warning: use only to remove one element of the collection or the enumeration may fail!)
        /// </summary>
        /// <param name="name">The element name of the LXDElement to remove</param>
        public void RemoveFirstChildWith(String name)
        {
            // The loop ends right after Remove, which is why changing the list inside the foreach
            // does not throw.
            foreach (LXDElement lxdChild in _childList)
            {
                if (lxdChild._elementName.Equals(name))
                {
                    _childList.Remove(lxdChild);
                    break;
                }
            }
        }

        /// <summary>
        /// Removes all child LXDElements with the given name.
        /// </summary>
        /// <param name="name">The element name of the LXDElements to remove</param>
        public void RemoveChilds(String name)
        {
            for (int childIndex = 0; childIndex < _childList.Count; childIndex++)
            {
                if (_childList[childIndex]._elementName.Equals(name))
                {
                    // The post-decrement steps the index back so the loop next looks at the
                    // element that moved into the freed slot.
                    _childList.RemoveAt(childIndex--);
                }
            }
        }

        /// <summary>
        /// Retrieves the first child LXDElement object that matches the specified path expression.
        /// </summary>
        /// <param name="selectPath">A slash-separated path string containing the path to the LXDElement node.</param>
        /// <returns>An LXDElement node that matches the specified path expression. If no matching node is found, null is returned.</returns>
        public LXDElement SelectSingleElement(String selectPath)
        {
            // A leading or doubled slash gives an empty segment that matches no element name, so
            // "/A" and "A//B" both return null.
            String[] splitPath = selectPath.Split(new char[] { '/' });
            return (this.SelectSingleElement(splitPath));
        }

        /// <summary>
        /// Retrieves the first child LXDElement object that matches the specified array of path parts. This method will
        /// be called by the public SelectSingleElement(string) method after splitting the path actually SelectSingleElement method is called recursivly for the children
        /// of this object. Note: the splited select path will shrink on every call.
        /// </summary>
        /// <param name="selectPathSplit">The splitted path string containing the path to the LXDElement node.</param>
        /// <returns>An LXDElement node that matches the specified path expression. If no matching node is found, null is returned.</returns>
        public LXDElement SelectSingleElement(String[] selectPathSplit)
        {
            // Only the first child matching each segment is followed; if the rest of the path
            // fails below it, same-named siblings are not tried.
            LXDElement elemFound = null;

            if (selectPathSplit.Length > 0)
            {
                foreach (LXDElement lxdChild in _childList)
                {
                    if (lxdChild._elementName.Equals(selectPathSplit[0]))
                    {
                        if (selectPathSplit.Length == 1)  // last element found?
                        {
                            elemFound = lxdChild;
                            break;
                        }
                        else
                        {   // search for next child in selectPath array
                            // Copies all segments after the first; for ["A","B","C"] the next
                            // level gets ["B","C"].
                            String[] shortenedSelectPath = new String[selectPathSplit.Length - 1];
                            for (int indexOfSplitedpath = 1; indexOfSplitedpath < selectPathSplit.Length; indexOfSplitedpath++)
                            {
                                shortenedSelectPath[indexOfSplitedpath - 1] = selectPathSplit[indexOfSplitedpath];
                            }
                            elemFound = lxdChild.SelectSingleElement(shortenedSelectPath);
                            break;
                        }
                    }
                }
            }
            return (elemFound);
        }

        /// <summary>
        /// Sets the attribute and value.
        /// </summary>
        /// <param name="name">The attribute name</param>
        /// <param name="value">The attribute value</param>
        public void SetAttribute(String name, String value)
        {
            // The indexer replaces all earlier values of that name with a single value, and adds
            // the attribute when it is missing.
            _attributes[name] = value;
        }

        /// <summary>
        /// Sets the index of a specific child element in the child element collection to a new one.
        /// </summary>
        /// <param name="lxdChildElement">The child element of this element to set the new index</param>
        /// <param name="newIndex">The new index of the child element</param>
        public void SetIndexOfChild(LXDElement lxdChildElement, int newIndex)
        {
            if (!_childList.Contains(lxdChildElement))
            {
                throw new ArgumentException("Element is not contained in child list.", "lxdChildElement");
            }

            // The index is used after the removal, when the list is one shorter, so Count itself is
            // out of range.
            if ((newIndex < 0) || (_childList.Count <= newIndex))
            {
                throw new ArgumentException("Index out of valid range.", "newIndex");
            }

            if (_childList.Remove(lxdChildElement))
            {
                _childList.Insert(newIndex, lxdChildElement);
            }
        }

        /// <summary>
        /// Returns true, if the given LXD element is identical with this LXD element.
        /// For being identical, the element names, the text, attributes and the child collection must have identical entries.
        /// </summary>
        /// <param name="otherLXDElement">The LXD element to compare with</param>
        public virtual bool IdenticalWith(LXDElement otherLXDElement)
        {
            if (otherLXDElement == null)
            {
                return (false);
            }

            if (((_elementName == null) && (otherLXDElement._elementName != null)) || ((_elementName != null) && (otherLXDElement._elementName == null)))
            {
                return (false);
            }
            if ((_elementName != null) && (!_elementName.Equals(otherLXDElement._elementName)))
            {
                return (false);
            }
            if (_attributes.Count != otherLXDElement._attributes.Count)
            {
                return (false);
            }

            // Attributes are matched by name and not by position, so a different order still
            // counts as identical.
            for (int attrIndex = 0; attrIndex < _attributes.Count; attrIndex++)
            {
                String attrKey = _attributes.GetKey(attrIndex);
                String otherAttrValue = otherLXDElement._attributes[attrKey];

                if (otherAttrValue == null)
                {
                    return (false);
                }

                // The value at attrIndex is the comma-joined string when a name holds several
                // values; a null value here throws.
                if (!_attributes[attrIndex].Equals(otherAttrValue))
                {
                    return (false);
                }
            }

            if (((_cdata == null) && (otherLXDElement._cdata != null)) || ((_cdata != null) && (otherLXDElement._cdata == null)))
            {
                return (false);
            }
            if ((_cdata != null) && (!_cdata.Equals(otherLXDElement._cdata)))
            {
                return (false);
            }

            if (((_text == null) && (otherLXDElement._text != null)) || ((_text != null) && (otherLXDElement._text == null)))
            {
                return (false);
            }
            if ((_text != null) && (!_text.Equals(otherLXDElement._text)))
            {
                return (false);
            }
            if (_childList.Count != otherLXDElement._childList.Count)
            {
                return (false);
            }

            // Children are compared in order, so the same children in a different order make the
            // elements not identical.
            for (int childIndex = 0; childIndex < this._childList.Count; childIndex++)
            {
                if (!_childList[childIndex].IdenticalWith(otherLXDElement._childList[childIndex]))
                {
                    return (false);
                }
            }

            return (true);
        }

        /// <summary>
        /// Reads this element and all its child elements.
        /// </summary>
        /// <param name="xmlReader">The XmlReader to read from</param>
        internal virtual void Read(XmlReader xmlReader)
        {
            // LocalName drops any prefix, as do the attributes and children below, so a
            // prefixed element is stored under its local name.
            _elementName = xmlReader.LocalName;
            // IsEmptyElement has to be read before MoveToNextAttribute moves the reader off the
            // element node.
            bool isEmpty = xmlReader.IsEmptyElement;

            // read attributes
            if (xmlReader.HasAttributes)
            {
                while (xmlReader.MoveToNextAttribute())
                {
                    // Namespace declarations also appear as attributes here and are stored under
                    // their local names.
                    _attributes.Add(xmlReader.LocalName, xmlReader.Value);
                }
            }

            if (isEmpty)
            {
                return;
            }

            // read child elements
            bool completed = false;
            // Each child's Read call consumes that child up to its own end tag, so the EndElement
            // seen here is this element's own end tag.
            while (!completed && xmlReader.Read())
            {
                switch (xmlReader.NodeType)
                {
                    case XmlNodeType.Element:   // create and read a child element
                        this.CreateChild(xmlReader.LocalName).Read(xmlReader);
                        break;

                    case XmlNodeType.EndElement:    // end reached
                        completed = true;
                        break;

                    case XmlNodeType.Text:
                        // Only the last text node is kept; text split by child elements or
                        // comments loses its earlier parts.
                        _text = xmlReader.Value;
                        break;

                    case XmlNodeType.CDATA:
                        // Only the last CDATA section is kept when there are several.
                        _cdata = xmlReader.Value;
                        break;

                    case XmlNodeType.Attribute:
                        // never occurs here because attributes are read in the top of this method
                        break;
                }
            }
        }

        /// <summary>
        /// Reads this element and all its child elements. Additionally checks if preview ist complete and reading can be completed to optimize speed.
        /// </summary>
        /// <param name="xmlReader">The XmlReader to read from</param>
        protected void ReadWithPreview(XmlReader xmlReader)
        {
            _elementName = xmlReader.LocalName;
            bool isEmpty = xmlReader.IsEmptyElement;

            // read attributes
            if (xmlReader.HasAttributes)
            {
                while (xmlReader.MoveToNextAttribute())
                {
                    _attributes.Add(xmlReader.LocalName, xmlReader.Value);
                }
            }

            if (isEmpty)
            {
                return;
            }

            // read child elements
            bool completed = false;
            while (!completed && xmlReader.Read())
            {
                switch (xmlReader.NodeType)
                {
                    case XmlNodeType.Element:   // create and read a child element
                        // Children are read with the full Read and not with ReadWithPreview, so
                        // the early stop applies only at this level.
                        this.CreateChild(xmlReader.LocalName).Read(xmlReader);
                        break;

                    case XmlNodeType.EndElement:    // end reached
                        completed = true;
                        break;

                    case XmlNodeType.Text:
                        _text = xmlReader.Value;
                        break;

                    case XmlNodeType.CDATA:
                        _cdata = xmlReader.Value;
                        break;

                    case XmlNodeType.Attribute:
                        // never occurs here because attributes are read in the top of this method
                        break;
                }

                // EnclosingLXD is null for an element that has no parent and is not an LXD, and
                // this line then throws.
                if ((EnclosingLXD.IsPreviewOnly) && (ReadingPreviewCompleted()))
                {
                    // Stopping here leaves the reader inside this element, before its end tag, so
                    // the rest of the input is never consumed.
                    completed = true;   // must be completed if preview is complete
                }
            }
        }

        /// <summary>
        /// May be overridden: Check if all subelements are read from a preview version.
        /// </summary>
        protected virtual bool ReadingPreviewCompleted()
        {
            // The base version never ends a preview early, so the whole element is read.
            return false;
        }

        /// <summary>
        /// Writes this element and all its child elements.
        /// </summary>
        /// <param name="xmlWriter">The XmlWriter to write to</param>
        internal virtual void Write(XmlWriter xmlWriter, CultureInfo culture)
        {
            // The name is written without a namespace, and a null name makes this call throw.
            xmlWriter.WriteStartElement(_elementName);

            foreach (String key in _attributes.Keys)
            {
                // The culture parameter is not used at this level; it is only passed on to the
                // children, where derived types may use it.
                xmlWriter.WriteAttributeString(key, _attributes[key]);
            }
            // When both are set, text comes before CDATA, and both come before the children,
            // whatever their order was when read.
            if (_text != null)
            {
                xmlWriter.WriteString(_text);
            }
            if (_cdata != null)
            {
                xmlWriter.WriteCData(_cdata);
            }

            foreach (LXDElement lxdElement in _childList)
            {
                lxdElement.Write(xmlWriter, culture);
            }

            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Adds a child element to this element that stores a generic localized text with its non-localized (english) CDATA
        /// </summary>
        /// <param name="childElementName">The element name, e.g. "DeviceFamily"</param>
        /// <param name="ridValue">The RID (Resource ID) that identifies the localized CDATA, e.g. "7e1b5fa5-37d9-49b9-9940-5e68473d7936"</param>
        /// <param name="content">The text content (also known as CDATA) in english</param>
        protected void AddLocalizedStringChild(String childElementName, String ridValue, String content)
        {
            LXDElement lxdElement = this.CreateChild(childElementName);
            lxdElement.AddAttribute("RID", ridValue);
            // The CDATA is stored as given; the RID attribute names the localized version.
            lxdElement.CDATA = content;
        }

        #region LXDElement: Properties

        /// <summary>
        /// Gets the number of attributes that are attached to this element.
        /// </summary>
        public int AttributesCount
        {
            get
            {
                return (_attributes.Count);
            }
        }

        /// <summary>
        /// Gets or sets the CDATA value of this element.
        /// </summary>
        public String CDATA
        {
            get
            {
                return (_cdata);
            }
            set
            {
                _cdata = value;
            }
        }

        /// <summary>
        /// Gets the number of child lxd elements of this lxs element.
        /// </summary>
        public int ChildCount
        {
            get
            {
                return (_childList.Count);
            }
        }

        /// <summary>
        /// Gets the depth of this lxd element. The value of the depth is calculated as 1 + depth of the parent, recursivley.
        /// </summary>
        public int Depth
        {
            get
            {
                if (_parent == null)
                {
                    // The root has depth 0, so a direct child of the root has depth 1.
                    return (0);
                }
                else
                {
                    return (_parent.Depth + 1);
                }
            }
        }

        /// <summary>
        /// Gets the enclosing LXD document.
        /// </summary>
        public LXD EnclosingLXD
        {
            get
            {
                return (_enclosingLXD);
            }
        }

        /// <summary>
        /// Gets true if at least one attribute is attached to this element.
        /// </summary>
        public bool HasAttributes
        {
            get
            {
                if (_attributes.Count > 0)
                {
                    return (true);
                }
                return (false);
            }
        }

        /// <summary>
        /// Gets true if at least one child lxd element is attached to this element.
        /// </summary>
        public bool HasChilds
        {
            get
            {
                if (_childList.Count > 0)
                {
                    return (true);
                }
                return (false);
            }
        }

        /// <summary>
        /// Gets or sets the name of this element, no namespace, no prefixes.
        /// </summary>
        public String ElementName
        {
            get
            {
                return (_elementName);
            }
            set
            {
                _elementName = value;
            }
        }

        /// <summary>
        /// Gets the parent element.
        /// </summary>
        /// <value>The parent element.</value>
        public LXDElement Parent
        {
            get
            {
                return (_parent);
            }
        }

        /// <summary>
        /// Gets or sets the textual content of the current node.
        /// </summary>
        public String Text
        {
            get
            {
                return (_text);
            }
            set
            {
                _text = value;
            }
        }

        /// <summary>
        /// Gets or sets a user-defined object. Use it, for example, to store extra information that speeds up your setter and getter algorithms.
        /// </summary>
        public Object Tag
        {
            get
            {
                return (tag);
            }
            set
            {
                tag = value;
            }
        }
        #endregion
    }
}
