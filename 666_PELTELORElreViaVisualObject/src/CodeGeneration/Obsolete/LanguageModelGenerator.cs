/*
 * Visitor that writes methods and function blocks as XML pou or method elements, each with
 * interface and body children. When constructed with a code list table, the statement text of each
 * method body is gathered in a MultipleStringBuilder and stored as a new table entry, which the
 * body element references by index. Otherwise all statement text is written inline into the XML.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
	#region class LanguageModelGenerator //---------------------------------

	public class LanguageModelGenerator : IStGeneratorVisitor
	{
		#region members

		private XmlWriter m_writer;
		private string _stMessageGuid;
		private List<List<string>> _codeListTable;
		private MultipleStringBuilder _codeStringBuilder;

		#endregion

		#region construction

		public LanguageModelGenerator(XmlWriter xml, List<List<string>> codeListTable)
		{
			m_writer = xml;
			_codeListTable = codeListTable;
			_codeStringBuilder = new MultipleStringBuilder();
		}

		public LanguageModelGenerator(XmlWriter xml)
		{
			// This constructor leaves both the table and the builder null, so statement text
			// always goes straight to the writer.
			m_writer = xml;
		}

		#endregion

		#region public methods

		public void visit(IStStatement elem)
		{
			// Table mode needs both fields, and only the table-taking constructor sets them.
			if (_codeStringBuilder != null && _codeListTable != null)
			{
				_codeStringBuilder.Append(elem.GenerateST());
				return;
			}
			m_writer.WriteString(elem.GenerateST());
		}

		public void visit(MethodHelper mh)
		{
			// An empty ParentGuid marks a standalone POU, which is written as a pou element
			// without a pou-id attribute.
			bool bIsMethod = mh.ParentGuid != Guid.Empty;
			m_writer.WriteStartElement(bIsMethod ? "method" : "pou");
			m_writer.WriteAttributeString("id", mh.Guid.ToString());
			if (bIsMethod)
			{
				m_writer.WriteAttributeString("pou-id", mh.ParentGuid.ToString());
			}
			m_writer.WriteAttributeString("name", mh.Name);
			m_writer.WriteStartElement("interface");
			AppendMessageGuid(false);
			m_writer.WriteString(mh.Prototype);
			mh.Declaration.Generate(this);
			m_writer.WriteEndElement();
			m_writer.WriteStartElement("body");
			if (_codeListTable != null)
			{
				// The reference is the table's count before this body's entry is added, which is
				// the index that entry will get. Example: with two entries already present, the
				// body gets reference "2" and its text is stored at index 2.
				m_writer.WriteAttributeString("string-table-reference", _codeListTable.Count.ToString());
			}
			AppendMessageGuid(true);
			mh.Statements.Generate(this);
			if (_codeStringBuilder != null && _codeListTable != null)
			{
				// Stores the text gathered for this body as the next table entry, after all
				// statements have been visited.
				_codeListTable.Add(_codeStringBuilder.Release());
			}
			m_writer.WriteEndElement();
			m_writer.WriteEndElement();
		}

		public void visit(FbHelper fb)
		{
			m_writer.WriteStartElement("pou");
			m_writer.WriteAttributeString("id", fb.Guid.ToString());
			m_writer.WriteAttributeString("name", fb.Name);
			m_writer.WriteStartElement("interface");
			AppendMessageGuid(false);
			m_writer.WriteString(fb.Prototype);
			fb.Declaration.Generate(this);
			m_writer.WriteEndElement();
			m_writer.WriteStartElement("body");
			// A function block body is only ';' and is written inline, even in table mode. Its
			// methods become sibling elements written after the pou element closes.
			AppendMessageGuid(false);
			m_writer.WriteString(";");
			m_writer.WriteEndElement();
			m_writer.WriteEndElement();
			foreach (MethodHelper method in fb.Methods)
			{
				method.Generate(this);
			}
		}

		public void visit(DeclarationHelper dh)
		{
			m_writer.WriteString(dh.GenerateST());
		}

		public string MessageGuidPragma
		{
			get { return _stMessageGuid; }
			set { _stMessageGuid = value; }
		}

		#endregion

		#region private functionality

		private void AppendMessageGuid(bool bToCodeList)
		{
			if (_stMessageGuid != null)
			{
				if (bToCodeList && _codeStringBuilder != null)
				{
					_codeStringBuilder.Append(_stMessageGuid);
					return;
				}
				m_writer.WriteString(_stMessageGuid);
			}
		}

		#endregion
	}

	#endregion class LanguageModelGenerator //----------------------------
}
