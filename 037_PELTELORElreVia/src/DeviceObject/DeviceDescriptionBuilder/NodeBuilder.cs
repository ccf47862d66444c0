using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	/// <summary>
	/// Creates a Node for DeviceDescriptionBuilder.
	/// </summary>
	internal class NodeBuilder : IEnumerable
	{
		/// <summary>
		/// Children form a list: _child is the first child, each child's _next points onward and
		/// ends in null, and the first child's _prev is used to find the last one.
		/// </summary>
		private NodeBuilder _parent;
		private NodeBuilder _next;
		private NodeBuilder _prev;
		private NodeBuilder _child;

		private string _stName;
		private readonly string _stContent;
		/// <summary>
		/// A node with XML content is written as that content. All editing operations on such a
		/// node throw InvalidOperationException.
		/// </summary>
		private readonly XmlElement _xmlContent;

		private LDictionary<string, string> _attributes;

		/// <summary>
		/// Creates an object of Node.
		/// </summary>
		/// <param name="stName">Name of the node.</param>
		public NodeBuilder(string stName)
			: this(stName, null, null)
		{
		}

		/// <summary>
		/// Creates an object of Node with string content.
		/// </summary>
		/// <param name="stName">Name of the node.</param>
		/// <param name="stContent">The content.</param>
		public NodeBuilder(string stName, string stContent)
			: this(stName, stContent, null)
		{
		}

		/// <summary>
		/// Creates an object of Node with an XML content.
		/// </summary>
		/// <param name="stName">Name of the node.</param>
		/// <param name="xmlContent">The content.</param>
		public NodeBuilder(string stName, XmlElement xmlContent)
			: this(stName, null, xmlContent)
		{
		}

		private NodeBuilder(string stName, string stContent, XmlElement xmlContent)
		{
			_stName = stName;

			_stContent = stContent;

			if (xmlContent != null)
			{
				// The XML is deep-copied, so later changes to the caller's element do not affect
				// this node.
				_xmlContent = (XmlElement)xmlContent.CloneNode(true);
			}
			else
			{
				_xmlContent = null;
			}

			_next = null;
			_prev = null;
			_parent = null;
			_child = null;
			_attributes = null;
		}

		/// <summary>
		/// Renames the node's name.
		/// </summary>
		/// <param name="stNewName">New name of the node.</param>
		public void Rename(string stNewName)
		{
			_stName = stNewName;
		}

		/// <summary>
		/// Renames the children which are the same as the old name with the new name.
		/// </summary>
		/// <param name="stOldName">The name which should be renamed.</param>
		/// <param name="stNewName">New name of the node.</param>
		public void ChildRename(string stOldName, string stNewName)
		{
			if (_xmlContent != null)
			{
				throw new InvalidOperationException("Not valid operation for a node with an xml content");
			}

			for (NodeBuilder child = _child; child != null; child = child._next)
			{
				if (child._stName == stOldName)
				{
					child._stName = stNewName;
				}
			}
		}

		/// <summary>
		/// Gets the value of an attribute.
		/// </summary>
		/// <param name="stName">Name of the attribute.</param>
		/// <returns>Value of the attribute.</returns>
		public string GetAttribute(string stName)
		{
			if (_xmlContent != null)
			{
				throw new InvalidOperationException("Not valid operation for a node with an xml content");
			}

			if (_attributes != null && _attributes.ContainsKey(stName))
			{
				return _attributes[stName];
			}

			return null;
		}

		/// <summary>
		/// Adds a bool attribute.
		/// </summary>
		/// <param name="stName">Name of the attribute.</param>
		/// <param name="bValue">The value of the attribute.</param>
		public void AddBoolAttribute(string stName, bool bValue)
		{
			if (_xmlContent != null)
			{
				throw new InvalidOperationException("Not valid operation for a node with an xml content");
			}

			string stValue = "false";

			if (bValue)
			{
				stValue = "true";
			}

			AddStringAttribute(stName, stValue);
		}

		/// <summary>
		/// Adds an attribute.
		/// </summary>
		/// <param name="stName">Name of the attribute.</param>
		/// <param name="stValue">The value of the attribute.</param>
		public void AddStringAttribute(string stName, string stValue)
		{
			if (_xmlContent != null)
			{
				throw new InvalidOperationException("Not valid operation for a node with an xml content");
			}

			if (_attributes == null)
			{
				_attributes = new LDictionary<string, string>();
			}

			// Remove before Add makes this an overwrite, so a repeated name replaces the old value
			// instead of throwing.
			_attributes.Remove(stName);
			_attributes.Add(stName, stValue);
		}
	
		/// <summary>
		/// Prepends the transferred node as first child.
		/// </summary>
		/// <param name="child">The child which is inserted as first child.</param>
		public void PrependChild(NodeBuilder child)
		{
			if (_xmlContent != null)
			{
				throw new InvalidOperationException("Not valid operation for a node with an xml content");
			}

			child._parent = this;

			if (_child != null)
			{
				child._prev = _child._prev;
				_child._prev = child;
				child._next = _child;
				_child = child;
			}
			else
			{
				_child = child;
				// A sole child points _prev to itself, since it is both first and last.
				_child._prev = child;
			}
		}
		
		/// <summary>
		/// Appends the transferred node with the transferred name.
		/// </summary>
		/// <param name="stName">Name of the node with which can be inserted.</param>
		/// <returns>The added node.</returns>
		public NodeBuilder AppendChild(string stName)
		{
			if (_xmlContent != null)
			{
				throw new InvalidOperationException("Not valid operation for a node with an xml content");
			}

			NodeBuilder child = new NodeBuilder(stName);
			AppendChild(child);

			return child;
		}

		/// <summary>
		/// Appends the transferred node with the transferred name and content.
		/// </summary>
		/// <param name="stName">Name of the node.</param>
		/// <param name="stContent">Content of the node.</param>
		/// <returns>The added node.</returns>
		public NodeBuilder AppendChild(string stName, string stContent)
		{
			if (_xmlContent != null)
			{
				throw new InvalidOperationException("Not valid operation for a node with an xml content");
			}

			NodeBuilder child = new NodeBuilder(stName, stContent);
			AppendChild(child);

			return child;
		}

		/// <summary>
		/// Appends the transferred node.
		/// </summary>
		/// <param name="child">The child which is inserted as an element.</param>
		public void AppendChild(NodeBuilder child)
		{
			if (_xmlContent != null)
			{
				throw new InvalidOperationException("Not valid operation for a node with an xml content");
			}

			if (child._parent != null || child._prev != null || child._next != null)
			{
				for (NodeBuilder node = _child; node != null; node = node._next)
				{
					if (node == child)
					{
						throw new InvalidOperationException("child is already in list, loop may occurr");
					}
				}
			}

			child._parent = this;

			if (_child != null)
			{
				// _child._prev may lag behind after InsertAfter, so it is walked forward to the
				// real last child before appending.
				if (_child._prev != null)
				{
					while (_child._prev._next != null)
					{
						_child._prev = _child._prev._next;
					}
				}

				child._prev = _child._prev;
				_child._prev._next = child;
				_child._prev = child;
			}
			else
			{
				_child = child;
				_child._prev = child;
			}
		}

		/// <summary>
		/// Inserts a new child after a refChild. If refChild is null, the insert it before the first node.
		/// </summary>
		/// <param name="newChild">The new child element.</param>
		/// <param name="refChild">The child referenz element. The new child is inserted after this element.</param>
		public void InsertAfter(NodeBuilder newChild, NodeBuilder refChild)
		{
			if (_xmlContent != null)
			{
				throw new InvalidOperationException("Not valid operation for a node with an xml content");
			}

			newChild._parent = this;
			// refChild must not be null; the list's tail pointer is not updated here, and
			// AppendChild repairs it later.
			newChild._next = refChild._next;
			newChild._prev = refChild;
			newChild._prev._next = newChild;
			if (newChild._next != null)
			{
				newChild._next._prev = newChild;
			}
		}

		/// <summary>
		/// Inserts a new child before a refChild.
		/// </summary>
		/// <param name="newChild">The new child element.</param>
		/// <param name="refChild">The child referenz element. The new child is inserted before this element.</param>
		public void InsertBefore(NodeBuilder newChild, NodeBuilder refChild)
		{
			if (_xmlContent != null)
			{
				throw new InvalidOperationException("Not valid operation for a node with an xml content");
			}

			newChild._parent = this;
			newChild._next = refChild;

			// When the new node becomes the first child, it takes over the tail back-link from
			// refChild.
			if (refChild == _child)
			{
				_child = newChild;
				newChild._prev = refChild._prev;
				refChild._prev = newChild;
			}
			else
			{
				newChild._prev = refChild._prev;
				newChild._next._prev = newChild;
				newChild._prev._next = newChild;
			}
		}

		/// <summary>
		/// Clone the current node and it childs.
		/// The name of the node remains unchanged.
		/// </summary>
		/// <returns>The cloned node.</returns>
		public NodeBuilder CloneNode()
		{
			if (_xmlContent != null)
			{
				throw new InvalidOperationException("Not valid operation for a node with an xml content");
			}
			return CloneNode(null);
		}

		/// <summary>
		/// Clone the current node and it childs.
		/// The name of the node will changed.
		/// </summary>
		/// <param name="stNewName">New name of the node.</param>
		/// <returns>The cloned node.</returns>
		public NodeBuilder CloneNode(string stNewName)
		{
			if (_xmlContent != null)
			{
				throw new InvalidOperationException("Not valid operation for a node with an xml content");
			}

			string stName;

			if (stNewName == null)
			{
				stName = _stName;
			}
			else
			{
				stName = stNewName;
			}

			// Content and attributes are copied and children are cloned recursively, so the clone
			// shares no nodes with the original.
			NodeBuilder clone = new NodeBuilder(stName, _stContent);

			if (_attributes != null)
			{
				clone._attributes = new LDictionary<string, string>();
				foreach (KeyValuePair<string, string> pair in _attributes)
				{
					clone._attributes.Add(pair.Key, pair.Value);
				}
			}

			// Each child is cloned under its own name; only the top node is renamed.
			for (NodeBuilder child = _child; child != null; child = child._next)
			{
				clone.AppendChild(child._xmlContent != null ? new NodeBuilder(child._stName, child._xmlContent) : child.CloneNode());
			}

			return clone;
		}

		/// <summary>
		/// Gets a boolean value that indicates whether the node's children has childnodes.
		/// </summary>
		public bool HasChildNodes
		{
			get
			{
				return (_child != null);
			}
		}

		/// <summary>
		/// Gets a boolean value that indicates whether the node's contains attributes.
		/// </summary>
		public bool HasAttributes
		{
			get
			{
				return (_attributes != null && _attributes.Count > 0);
			}
		}

		/// <summary>
		/// Writes the children using the transferred XML Writer.
		/// </summary>
		/// <param name="writer">The XML Writer which should be used.</param>
		public void DumpData(XmlWriter writer)
		{
			if (_xmlContent != null)
			{
				_xmlContent.WriteTo(writer);
			}
			else
			{
				writer.WriteStartElement(_stName);

				if (_attributes != null && _attributes.Count > 0)
				{
					foreach (KeyValuePair<string, string> pair in _attributes)
					{
						writer.WriteAttributeString(pair.Key, pair.Value);
					}
				}

				// Content that starts with a CDATA marker is written raw so the marker is not
				// escaped; any other text is escaped by WriteString.
				if (!String.IsNullOrEmpty(_stContent))
				{
					if (_stContent.StartsWith("<![CDATA["))
					{
						writer.WriteRaw(_stContent);
					}
					else
					{
						writer.WriteString(_stContent);
					}
				}

				if (_child != null)
				{
					// Dump on the first child writes it and all of its following siblings.
					_child.Dump(writer);
				}

				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Writes the complete sequence using the transferred XML Writer.
		/// </summary>
		/// <param name="writer">The XML Writer which should be used.</param>
		public void Dump(XmlWriter writer)
		{
			this.DumpData(writer);
			// Dump writes this node and every later sibling, not the earlier ones.
			for (NodeBuilder node = _next; node != null; node = node._next)
			{
				node.DumpData(writer);
			}
		}
		
		/// <summary>
		/// Gets the node's name.
		/// </summary>
		public string Name
		{
			get
			{
				return _stName;
			}
		}

		#region IEnumerable Members

		/// <summary>
		/// Returns an enumerator for this instance.
		/// </summary>
		/// <returns>A new enumerator.</returns>
		public IEnumerator GetEnumerator()
		{
			if (_xmlContent != null)
			{
				throw new InvalidOperationException("Not valid operation for a node with an xml content");
			}
			return new ChildEnumerator(this);
		}

		#endregion

		private sealed class ChildEnumerator : IEnumerator
		{
			private readonly NodeBuilder _node;
			private NodeBuilder _current;

			internal ChildEnumerator(NodeBuilder node)
			{
				_node = node;
			}

			#region IEnumerator Members

			public void Reset()
			{
				_current = null;
			}

			public object Current
			{
				get
				{
					return _current;
				}
			}

			public bool MoveNext()
			{
				// A null _current means the enumeration has not started, so the first call moves
				// to the first child.
				if (_current == null)
				{
					_current = _node._child;
				}
				else
				{
					_current = _current._next;
				}

				return (_current != null);
			}

			#endregion

		}
	}
}
