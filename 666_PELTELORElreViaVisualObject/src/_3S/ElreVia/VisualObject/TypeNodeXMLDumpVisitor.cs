/*
 * Writes the subtree below one type node as nested XML elements into whatever element the shared
 * XmlTextWriter currently has open. Visit dispatches each direct child through Accept to the
 * matching visit overload. That overload opens an element named after the node kind, lets
 * HelpVisit add a pathHelp attribute and recurse into the children, then closes the element. The
 * starting node itself gets no element of its own.
 */
namespace PELTELOR.ElreVia.VisualObject
{
	#region Using directives
	using System.Xml;
	using System.Windows.Forms;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.AP;
	using PELTELOR.ElreVia.VisualElem;
	#endregion

	/// <summary>
	/// Helper class for <see cref="DumpAllVisualizations"/> command
	/// </summary>
	internal class TypeNodeXMLDumpVisitor : ITypeNodeVisitor
	{
		XmlTextWriter _xmlwriter;
		TypeNodeIDToPathVisitor _pathVisitor;
		ITypeNode _typeNode;

		#region Construction

		internal TypeNodeXMLDumpVisitor(XmlTextWriter xmlwriter, TypeNodeIDToPathVisitor pathVisitor, ITypeNode typeNode) 
		{
			_xmlwriter = xmlwriter;
			_pathVisitor = pathVisitor;
			_typeNode = typeNode;
		}
		#endregion

		#region Operations

		/// <summary>
		/// Visits the <see cref="ITypeNode"/>
		/// </summary>
		internal void Visit()
		{ foreach (object subNode in _typeNode) (subNode as ITypeNode).Accept(this); }

		/// <summary>
		/// Helper visit, writing the path attribute followed by visiting the children.
		/// </summary>
		/// <param name="node">Typenode to visit.</param>
		private void HelpVisit(ITypeNode node)
		{
			_xmlwriter.WriteAttributeString("pathHelp", node.CompletePath);

			// The attribute is written before the children recurse, because once a child element
			// starts no attribute can be added to this one.
			foreach (object subNode in node) (subNode as ITypeNode).Accept(this);
		}
		#endregion

		#region Implementation of ITypeNodeVisitor

		public void visit(IStructuredTypeNode node)
		{
			_xmlwriter.WriteStartElement("IStructuredTypeNode");
			HelpVisit(node);
			_xmlwriter.WriteEndElement();
		}

		public void visit(IArrayTypeNode node)
		{
			_xmlwriter.WriteStartElement("IArrayTypeNode");
			HelpVisit(node);
			_xmlwriter.WriteEndElement();
		}

		public void visit(IPointerTypeNode node)
		{
			_xmlwriter.WriteStartElement("IPointerTypeNode");
			HelpVisit(node);
			_xmlwriter.WriteEndElement();
		}

		public void visit(IBasicTypeNode node)
		{
			_xmlwriter.WriteStartElement("IBasicTypeNode");

			// Basic nodes are the only kind given a value attribute; a null value is written as
			// the text null.
			if (node.Value != null)
				_xmlwriter.WriteAttributeString("value", node.Value.ToString());
			else
				_xmlwriter.WriteAttributeString("value", "null");

			HelpVisit(node);
			_xmlwriter.WriteEndElement();
		}

		public void visit(IDynamicArrayNode node)
		{
			_xmlwriter.WriteStartElement("IDynamicArrayNode");
			HelpVisit(node);
			_xmlwriter.WriteEndElement();
		}

		public void visit(IVisualizationNode node)
		{
			_xmlwriter.WriteStartElement("IVisualizationNode");
			HelpVisit(node);
			_xmlwriter.WriteEndElement();
		}

		#endregion
	}
}
