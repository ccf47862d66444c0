using System;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

using ElviLia.Properties;


namespace ElviLia.Model
{
    /// <summary>
    /// Base node of the XML object model: an element name, attributes, ordered child elements, text
    /// and CDATA, plus a link to its parent and to the enclosing LDADocument.
    /// </summary>
    public class LDAElement
    {
        /// <summary>
        /// NameValueCollection keeps insertion order, and Add on an existing name appends a second
        /// value rather than replacing it, so AddAttribute can produce comma-joined values where
        /// SetAttribute replaces.
        /// </summary>
        protected NameValueCollection attributes = new NameValueCollection();

        protected List<LDAElement> childListVar = new List<LDAElement>();

        public const string RidAttributeName = "RID";

        public LDAElement()
        {
        }

        /// <summary>
        /// Attaching to the parent happens here, so every constructed element is already a child of
        /// its parent; CloneTo and CreateChild rely on this and never add the new element
        /// themselves.
        /// </summary>
        public LDAElement(LDAElement parentLdaElement)
        {
            Parent = parentLdaElement;
            attributes = new NameValueCollection();
            childListVar = new List<LDAElement>();
            if (Parent != null)
            {
                // The document is inherited from the parent at construction; an element created
                // without a parent has no EnclosingDocument unless it is itself an LDADocument.
                EnclosingDocument = Parent.EnclosingDocument;
                Parent.childListVar.Add(this);
            }
            // This check runs after the parent branch, so a document always refers to itself, even
            // when it has a parent.
            if (this is LDADocument)
            {
                EnclosingDocument = this as LDADocument;
            }
        }

        /// <summary>
        /// Konstruktor bei dem auch der Name des Elements gesetzt wird.
        /// </summary>
        public LDAElement(LDAElement parentLdaElement, string elementName)
            : this(parentLdaElement)
        {
            ElementName = elementName;
        }

        /// <summary>
        /// Liefert die Anzahl der Attribute des Elements.
        /// </summary>
        public int AttributesCount
        {
            get { return attributes.Count; }
        }

        /// <summary>
        /// Liefert oder setzt den CDATA-Inhalt des Elements.
        /// </summary>
        public string Cdata
        {
            get;
            set;
        }

        /// <summary>
        /// Liefert die Anzahl der Kindelemente.
        /// </summary>
        public int ChildCount
        {
            get { return childListVar.Count; }
        }

        /// <summary>
        /// Liefert die Schachtelungstiefe.
        /// </summary>
        public int Depth
        {
            // Recursive walk up the parent chain: the root is 0, its children 1, their children 2.
            get
            {
                if (Parent == null)
                {
                    return 0;
                }
                else
                {
                    return Parent.Depth + 1;
                }
            }
        }

        /// <summary>
        /// Liefert bzw. setzt das umschließende LDADocument.
        /// </summary>
        public LDADocument EnclosingDocument
        {
            get;
            protected set;
        }

        /// <summary>
        /// Gibt an ob das Element Attribute besitzt.
        /// </summary>
        public bool HasAttributes
        {
            get
            {
                if (attributes.Count > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Gibt an, ob das Element Kindelemente besitzt.
        /// </summary>
        public bool HasChilds
        {
            get
            {
                if (childListVar.Count > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Liefert oder setzt den Name des Elements. (Tag-Name)
        /// </summary>
        public string ElementName
        {
            get;
            set;
        }

        /// <summary>
        /// Liefert bzw. setzt das Owner-Element.
        /// </summary>
        public LDAElement Parent
        {
            get;
            protected set;
        }

        public string Text
        {
            get;
            set;
        }

        public object Tag
        {
            get;
            set;
        }

        /// <summary>
        /// Default denies every type, so the generic CreateChild throws unless a subclass lists the
        /// type it accepts.
        /// </summary>
        protected virtual bool IsAllowedChildType(Type typeOfChild)
        {
            return false;
        }

        /// <summary>
        /// Legt ein Attribute fest.
        /// </summary>
        /// <param name="name">Attribut-Name.</param>
        /// <param name="value">Attribut-Wert.</param>
        public void AddAttribute(string name, string value)
        {
            attributes.Add(name, value);
        }

        /// <summary>
        /// Erstellt eine Kopie des Elements unterhalb von <paramref name="parentOfClone"/>.
        /// </summary>
        /// <remarks>
        /// Falls vorhanden werden auch alle Kindelemente inkl. Attribute und 
        /// deren CDATA-Inhalte mit geklont.
        /// </remarks>
        /// <param name="parentOfClone">Parent-Element für den Klon.</param>
        /// <returns></returns>
        public virtual LDAElement CloneTo(LDAElement parentOfClone)
        {
            // The runtime type must have a public constructor taking a single parent element; that
            // constructor already appends the clone to parentOfClone.
            LDAElement elementClone = Activator.CreateInstance(this.GetType(), parentOfClone) as LDAElement;
            if (elementClone == null)
            {
                throw new ApplicationException("Error while creating clone for type " + GetType().Name);
            }

            // Übertragung der Variablen
            elementClone.Cdata = this.Cdata;
            elementClone.ElementName = this.ElementName;
            elementClone.Text = this.Text;

            // Attribute klonen
            elementClone.attributes = new NameValueCollection();
            foreach (string currentKey in this.attributes.AllKeys)
            {
                // Reading by key returns all values of a repeated name joined with commas, so
                // duplicate attribute names come out of the clone as one value.
                elementClone.attributes.Add(currentKey, this.attributes[currentKey]);
            }

            // Kindlemente rekursiv klonen
            elementClone.childListVar = new List<LDAElement>();
            foreach (LDAElement child in this.childListVar)
            {
                // Each child's constructor appends it to elementClone, so child order is kept
                // without adding anything here.
                child.CloneTo(elementClone);
            }

            return elementClone;
        }

        /// <summary>
        /// Erstellt ein Kindelement mit dem angegebenen Namen.
        /// </summary>
        internal virtual LDAElement CreateChild(string childElementName)
        {
            // Base fallback produces a plain LDAElement; subclasses override this to create typed
            // children by tag name when reading.
            return new LDAElement(this, childElementName);
        }

        /// <summary>
        /// Constructor arguments are the parent followed by args, for example
        /// CreateChild&lt;LDAProperty&gt;() calls new LDAProperty(this).
        /// </summary>
        public virtual T CreateChild<T>(params object[] args) where T : LDAElement
        {
            Type type = typeof(T);

            if (!this.IsAllowedChildType(type))
            {
                throw new ApplicationException(
                    String.Format("Creating child elements with type '{0}' is not supported by '{1}'.",
                    type.Name, GetType().Name));
            }
            object[] list = new object[args.Length + 1];
            list[0] = this;
            args.CopyTo(list, 1);
            return Activator.CreateInstance(type, list) as T;
        }

        /// <summary>
        /// Gibt den Name für den Index eines bestimmten Attributes zurück.
        /// </summary>
        /// <param name="index">Index.</param>
        public string GetAttributeKey(int index)
        {
            return attributes.GetKey(index);
        }

        /// <summary>
        /// Gibt den Wert für den Index eines bestimmten Attributes zurück.
        /// </summary>
        /// <param name="index">Index.</param>
        public string GetAttributeValue(int index)
        {
            return attributes.Get(index);
        }

        /// <summary>
        /// Gibt den Wert für den Namen eines bestimmten Attributes zurück.
        /// </summary>
        /// <param name="name">Attribut-Name.</param>
        public string GetAttributeValue(string name)
        {
            return attributes.Get(name);
        }

        /// <summary>
        /// Liefert das Kindelement an der Stelle <paramref name="index"/>.
        /// </summary>
        /// <param name="index">Index des Kindelements.</param>
        /// <returns>Das Kindelement.</returns>
        public LDAElement GetChild(int index)
        {
            return childListVar[index];
        }

        /// <summary>
        /// Liefert ein Kindelement am der Stelle <paramref name="index"/>
        /// das mit Name <paramref name="name"/> vorhanden ist.
        /// </summary>
        /// <remarks>
        /// Wird kein Kindelement mit <paramref name="name"/> gefunden, wird null returned.
        /// </remarks>
        /// <param name="name">Name für die gesucht wird.</param>
        /// <param name="index">Index innerhalb der gefundenen Namen.</param>
        /// <returns>Gesuchtes Kindlement oder null.</returns>
        public LDAElement GetChildByNameAndIndex(string name, int index)
        {
            LDAElement element = null;

            // n counts matches of name only, so index 1 means the second child with that name,
            // whatever its position among all children.
            int n = -1;
            for (int i = 0; i < childListVar.Count; i++)
            {
                // Throws NullReferenceException when a child has no ElementName; only
                // GetFirstChildWith checks for that.
                if (childListVar[i].ElementName.Equals(name))
                {
                    n++;
                    if (n == index)
                    {
                        element = childListVar[i];
                        break;
                    }
                }
            }

            return element;
        }

        public List<LDAElement> GetChilds(string name)
        {
            // Returns null rather than an empty list when nothing matches, so callers must check
            // for null.
            List<LDAElement> childList = null;
            foreach (LDAElement child in childListVar)
            {
                if (child.ElementName.Equals(name))
                {
                    if (childList == null)
                    {
                        childList = new List<LDAElement>();
                    }
                    childList.Add(child);
                }
            }
            return childList;
        }

        /// <summary>
        /// Liefert das erste Kindelement mit dem angegebenen Name.
        /// </summary>
        /// <param name="name">Name des Kindelements.</param>
        /// <returns>Gesuchtes Kindelement oder null falls nicht vorhanden.</returns>
        public LDAElement GetFirstChildWith(string name)
        {
            LDAElement foundElement = null;
            foreach (LDAElement child in childListVar)
            {
                if (child.ElementName != null && child.ElementName.Equals(name))
                {
                    foundElement = child;
                    break;
                }
            }

            return foundElement;
        }

        /// <summary>
        /// Gibt den Index (0-basiert) des Kindelements <paramref name="ldaChildElement"/> an.
        /// </summary>
        /// <remarks>
        /// Handelt es sich bei <paramref name="ldaChildElement"/> nicht um ein Kindelement, so wird -1 zurückgegeben.
        /// </remarks>
        /// <param name="ldaChildElement">Element, dessen Index zurückgegeben werden soll.</param>
        /// <returns>Index von <paramref name="ldaChildElement"/></returns>
        public int IndexOfChild(LDAElement ldaChildElement)
        {
            return childListVar.IndexOf(ldaChildElement);
        }

        /// <summary>
        /// Gibt an ob das Element ein Attribute mit dem Namen <paramref name="name"/> hat.
        /// </summary>
        /// <param name="name">Name des Attributes.</param>
        public bool HasAttribute(string name)
        {
            // An attribute that is present but null-valued also counts as missing here.
            if (attributes[name] != null)
            {
                return true;
            }
            return false;
        }

        public bool HasChild(String name)
        {
            bool hasChild = false;
            foreach (LDAElement child in childListVar)
            {
                if (child.ElementName.Equals(name))
                {
                    hasChild = true;
                    break;
                }
            }
            return hasChild;
        }

        /// <summary>
        /// Löscht ein Attribute.
        /// </summary>
        /// <param name="name">Name des Attributes.</param>
        public void RemoveAttribute(string name)
        {
            attributes.Remove(name);
        }

        /// <summary>
        /// Löscht ein Kindelement.
        /// </summary>
        /// <param name="ldaElement">Kindelement, das entfernt werden soll.</param>
        public void RemoveChild(LDAElement ldaElement)
        {
            childListVar.Remove(ldaElement);
        }

        /// <summary>
        /// Löscht ein Kindelement an der Stelle <paramref name="index"/>.
        /// </summary>
        /// <param name="index">Index vom zu entfernenden Element.</param>
        public void RemoveChild(int index)
        {
            childListVar.RemoveAt(index);
        }

        /// <summary>
        /// Löscht das erste Kindelement mit dem angegebenen Namen.
        /// </summary>
        /// <param name="name">Name des Kindelements.</param>
        public void RemoveFirstChildWith(string name)
        {
            // Leaving the loop right after Remove avoids the exception the enumerator would throw
            // once the list has changed.
            foreach (LDAElement child in childListVar)
            {
                if (child.ElementName.Equals(name))
                {
                    childListVar.Remove(child);
                    break;
                }
            }
        }

        public void RemoveChilds(string name)
        {
            for (int i = 0; i < childListVar.Count; i++)
            {
                if (childListVar[i].ElementName.Equals(name))
                {
                    // i-- moves back one step so the element that slid into position i is checked
                    // on the next pass.
                    childListVar.RemoveAt(i--);
                }
            }
        }

        /// <summary>
        /// Durchsucht das Element anhand eines Pfades.
        /// </summary>
        /// <param name="selectPath">Pfad geteilt duch ein "/".</param>
        public LDAElement SelectSingleElement(string selectPath)
        {
            string[] splitSelectPath = selectPath.Split('/');
            return SelectSingleElement(splitSelectPath);
        }

        /// <summary>
        /// Only the first child matching each path segment is followed; a deeper match under a
        /// later sibling with the same name is never searched. An empty segment array gives null.
        /// </summary>
        public LDAElement SelectSingleElement(string[] splitSelectPath)
        {
            LDAElement foundElement = null;
            if (splitSelectPath.Length > 0)
            {
                foreach (LDAElement child in childListVar)
                {
                    if (child.ElementName.Equals(splitSelectPath[0]))
                    {
                        if (splitSelectPath.Length == 1)
                        {
                            foundElement = child;
                            break;
                        }
                        string[] childRoute = new string[splitSelectPath.Length - 1];
                        for (int i = 1; i < splitSelectPath.Length; i++)
                        {
                            childRoute[i - 1] = splitSelectPath[i];
                        }

                        foundElement = child.SelectSingleElement(childRoute);
                        break;
                    }
                }
            }
            return foundElement;
        }

        public void SetIndexOfChild(LDAElement ldaChildElement, int newIndex)
        {
            if (!childListVar.Contains(ldaChildElement))
            {
                throw new ArgumentException("Element is not contained in child list.", "ldaChildElement");
            }

            // The index is used after the removal, so Count is one beyond the last valid slot.
            if (newIndex < 0 || childListVar.Count <= newIndex)
            {
                throw new ArgumentException("Index out of valid range.", "newIndex");
            }

            if (childListVar.Remove(ldaChildElement))
            {
                childListVar.Insert(newIndex, ldaChildElement);
            }
        }


        /// <summary>
        /// Deep structural comparison; attributes match by name regardless of order, children must
        /// match in the same order, and null differs from an empty string.
        /// </summary>
        public virtual bool IdenticalWith(LDAElement otherLdaElement)
        {
            if (otherLdaElement == null)
            {
                return false;
            }

            // Bei ungleichen Strings oder der Differenz zwischen Null und Empty
            // ist der Vergleich gescheitert.
            if ((ElementName == null) && (otherLdaElement.ElementName != null) ||
                ((ElementName != null) && (otherLdaElement.ElementName == null)))
            {
                return false;
            }

            if (ElementName != null && !ElementName.Equals(otherLdaElement.ElementName))
            {
                return false;
            }

            // Anzahl der Attrbute vergleichen
            if (attributes.Count != otherLdaElement.attributes.Count)
            {
                return false;
            }

            // Attribute vergleichen
            for (int i = 0; i < attributes.Count; i++)
            {
                string key = attributes.GetKey(i);
                string otherValue = otherLdaElement.attributes[key];
                if (otherValue == null)
                {
                    return false;
                }

                // attributes[i] is the value at position i, compared against the other element's
                // value for the same name.
                if (!attributes[i].Equals(otherValue))
                {
                    return false;
                }
            }

            // Cdata vergleichen
            if ((Cdata == null) && (otherLdaElement.Cdata != null) ||
                ((Cdata != null) && (otherLdaElement.Cdata == null)))
            {
                return false;
            }

            if (Cdata != null && !Cdata.Equals(otherLdaElement.Cdata))
            {
                return false;
            }

            // Text vergleichen
            if ((Text == null) && (otherLdaElement.Text != null) ||
                ((Text != null) && (otherLdaElement.Text == null)))
            {
                return false;
            }

            if (Text != null && !Text.Equals(otherLdaElement.Text))
            {
                return false;
            }

            // Anzahl der Kindelemente vergleichen
            if (childListVar.Count != otherLdaElement.childListVar.Count)
            {
                return false;
            }

            // Kindelemente vergleichen:
            for (int i = 0; i < childListVar.Count; i++)
            {
                if (!childListVar[i].IdenticalWith(otherLdaElement.childListVar[i]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Liest das Element aus einem Xml-Stream.
        /// </summary>
        /// <param name="xmlReader">Xml-Reader Objekt.</param>
        /// <remarks>
        /// Wenn das aktuelle LDAElement ein leeres Element ist (IsEmptyElement = true)
        /// wird keine weitere Suche nach Kindlementen ausgeführt. Es ist 
        /// davon auszugehen, dass die Suche bereits auf einer höheren Methodeninstanz
        /// ausgeführt wird (Zeit-Optimierung).
        /// </remarks>
        internal virtual void Read(XmlReader xmlReader)
        {
            // On entry the reader is positioned on this element's start tag; Name may include a
            // prefix, whereas children below are created from LocalName.
            ElementName = xmlReader.Name;
            // Must be read before the attribute loop, because MoveToNextAttribute moves the reader
            // off the element node.
            bool isEmptyElement = xmlReader.IsEmptyElement;

            if (xmlReader.HasAttributes)
            {
                while (xmlReader.MoveToNextAttribute())
                {
                    attributes.Add(xmlReader.LocalName, xmlReader.Value);
                }
            }

            if (isEmptyElement)
            {
                return;
            }

            bool breakReading = false;
            // Stops at the first EndElement, which is this element's own end tag because every
            // nested element consumes its own end tag in its recursive Read.
            while (!breakReading && xmlReader.Read())
            {
                switch (xmlReader.NodeType)
                {
                    case XmlNodeType.Element:
                        CreateChild(xmlReader.LocalName).Read(xmlReader);
                        break;

                    case XmlNodeType.EndElement:
                        breakReading = true;
                        break;

                    case XmlNodeType.Text:
                        // Only the last text or CDATA node is kept when an element contains
                        // several.
                        Text = xmlReader.Value;
                        break;

                    case XmlNodeType.CDATA:
                        Cdata = xmlReader.Value;
                        break;
                }
            }
        }

        protected void ReadWithPreview(XmlReader xmlReader)
        {
            ElementName = xmlReader.Name;
            bool isEmptyElement = xmlReader.IsEmptyElement;

            if (xmlReader.HasAttributes)
            {
                while (xmlReader.MoveToNextAttribute())
                {
                    attributes.Add(xmlReader.LocalName, xmlReader.Value);
                }
            }

            if (isEmptyElement)
            {
                return;
            }

            bool breakReading = false;
            while (!breakReading && xmlReader.Read())
            {
                switch (xmlReader.NodeType)
                {
                    case XmlNodeType.Element:
                        CreateChild(xmlReader.LocalName).Read(xmlReader);
                        break;

                    case XmlNodeType.EndElement:
                        breakReading = true;
                        break;

                    case XmlNodeType.Text:
                        Text = xmlReader.Value;
                        break;

                    case XmlNodeType.CDATA:
                        Cdata = xmlReader.Value;
                        break;

                }

                // The check runs after every node read at this level; a derived class can stop
                // early once enough has been read for a preview, leaving the rest of the element
                // unread. EnclosingDocument must be set or this throws.
                if (EnclosingDocument.IsPreviewOnly && ReadingPreviewCompleted())
                {
                    breakReading = true;
                }
            }
        }

        protected virtual bool ReadingPreviewCompleted()
        {
            return false;
        }

        /// <summary>
        /// Schreibt das Element und seine Kindelementen in einem Xml-TextStream.
        /// </summary>
        /// <param name="xmlWriter">Xml-Writer Objekt.</param>
        /// <param name="culture">Ländereinstellungen.</param>
        internal virtual void Write(XmlWriter xmlWriter, CultureInfo culture)
        {
            xmlWriter.WriteStartElement(ElementName);

            // The write order is attributes, then text, CDATA, then children; any mixed content
            // read from a file is written back in this order.
            foreach (string key in attributes.Keys)
            {
                xmlWriter.WriteAttributeString(key, attributes[key]);
            }

            if (Text != null)
            {
                xmlWriter.WriteString(Text);
            }

            if (Cdata != null)
            {
                xmlWriter.WriteCData(Cdata);
            }

            foreach (LDAElement child in childListVar)
            {
                child.Write(xmlWriter, culture);
            }

            xmlWriter.WriteEndElement();
        }

        protected IEnumerable<LDAElement> ChildList
        {
            get { return childListVar; }
        }

        protected string GetAttribute(string attributeName)
        {
            return attributes[attributeName];
        }

        /// <summary>
        /// Sets or replaces a single value, unlike AddAttribute, which appends.
        /// </summary>
        protected void SetAttribute(string attributeName, string value)
        {
            if (attributes[attributeName] == null)
            {
                attributes.Add(attributeName, value);
            }
            else
            {
                attributes[attributeName] = value;
            }
        }

        /// <summary>
        /// Stores a version in four-part form, missing build and revision as 0; throws for null.
        /// </summary>
        protected void SetVersionAttribute(string attributeName, Version value)
        {
            SetAttribute(attributeName, new Version(value.Major, value.Minor, Math.Max(value.Build, 0), Math.Max(value.Revision, 0)).ToString(4));
        }

        /// <summary>
        /// Produces a child such as &lt;name
        /// RID="ridValue"&gt;&lt;![CDATA[content]]&gt;&lt;/name&gt;.
        /// </summary>
        protected void AddLocalizedStringChild(string childElementName, string ridValue, string content)
        {
            LDAElement localizedChild = CreateChild(childElementName);
            localizedChild.AddAttribute(RidAttributeName, ridValue);
            localizedChild.Cdata = content;
        }
    }
}
