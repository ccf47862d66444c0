// Written from its caller (VarAssignGeneratorVisitor_Textual): no part held it. The textual form of
// VisuBlobInitCodeBuilder: the element's structure initialisation as ST text.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
	internal class VisuBlobInitCodeBuilder_Textual
	{
		private readonly IStructuredTypeNode _node;
		private readonly int _typeId;
		private readonly ILocalCodegenTypesMap _optTypesMap;
		private string _result = null;

		// Per open structure: the index into _initExprs where its member assignments start, and its member name.
		private readonly Stack<Tuple<int, string>> _structStack = new Stack<Tuple<int, string>>();
		private readonly List<string> _initExprs = new List<string>();

		internal VisuBlobInitCodeBuilder_Textual(IStructuredTypeNode node, ILocalCodegenTypesMap optTypesMap)
		{
			Debug.Assert(node != null, "node != null");
			_node = node;
			// The node must carry a VisuBlobInit attribute holding an integer; otherwise int.Parse throws.
			_typeId = int.Parse(_node.Attributes.GetAttributeValue("VisuBlobInit"));
			_optTypesMap = optTypesMap;
		}

		public void AppendAssignment(string lvalue, string rvalue)
		{
			Debug.Assert(lvalue != null, "lvalue != null");
			Debug.Assert(rvalue != null, "rvalue != null");
			_initExprs.Add(lvalue + " := " + rvalue);
		}

		public void OpenStruct(string memberVar)
		{
			// The outermost structure needs no member name; any nested one must have one.
			if (_structStack.Count > 0 && memberVar == null)
				throw new ArgumentNullException("memberVar", "For inner structures, a member var is mandatory");
			_structStack.Push(new Tuple<int, string>(_initExprs.Count, _structStack.Count > 0 ? memberVar : null));
		}

		public void CloseStruct()
		{
			Debug.Assert(_structStack.Count > 0, "_structStack.Count > 0");
			Tuple<int, string> str = _structStack.Pop();
			int iCount = _initExprs.Count - str.Item1;
			List<string> members = _initExprs.GetRange(str.Item1, iCount);
			_initExprs.RemoveRange(str.Item1, iCount);
			string init = "(" + string.Join(", ", members) + ")";
			// Inner structures become a member assignment within the parent; the outermost one is the result.
			if (str.Item2 != null)
				_initExprs.Add(str.Item2 + " := " + init);
			else
				_result = init;
		}

		public string ElementInitResult { get { return _result; } }

		public IStructuredTypeNode Node { get { return _node; } }

		public int TypeId { get { return _typeId; } }

		public string StructureType
		{
			get { return Utilities.GetTypeWithOptionalNamespacePrefix(_node, _optTypesMap); }
		}
	}
}
