/*
 * A diff node for one named argument of an open-dialog action, shown as "name := value". Its value
 * is a private Content object holding both strings, and AssignValue takes such an object and
 * rewrites the action's parameter collection with the new value under this node's name. Two
 * strengths of equality are offered: AreArgumentsIdentical compares names only, while EqualsFlat
 * also compares values.
 */
using System.Diagnostics;
using System.Collections.Generic;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualElem
{
	internal class InputOpenDialogDiffNodeParameter : InputActionSimpleValueAssignmentNodeBase,
													  IDiffGenericListMemberNode,
													  IInputActionDiffBehaviourOverrideNode
	{
		#region Class Content
		/// <summary>
		/// Immutable name/value pair, both strings asserted non-empty; GetString on name Mode and
		/// value Edit gives "Mode := Edit".
		/// </summary>
		private class Content
		{
			private readonly string _argName;
			private readonly string _argValue;

			internal Content(string argName, string argValue)
			{
				Debug.Assert(!string.IsNullOrEmpty(argName), "!string.IsNullOrEmpty(argName)");
				Debug.Assert(!string.IsNullOrEmpty(argValue), "!string.IsNullOrEmpty(argValue)");

				_argName = argName;
				_argValue = argValue;
			}

			internal string ArgName
			{ get { return _argName; } }
			internal string Value
			{ get { return _argValue; } }

			internal string GetString()
			{
				return string.Format("{0} := {1}", _argName, _argValue);
			}
		}
		#endregion //end Class Content

		/// <summary>
		/// Mutable list position set through VirtualIndex; this class only stores it.
		/// </summary>
		private int _virtualIndex;
		private readonly Content _content;
		private readonly InputOpenDialogDiffBehaviourOverride _behvaviourOverride;

		internal InputOpenDialogDiffNodeParameter(InputActionsDiffSnippetProviderBase provider,
												  IDiffGenericSnippetContext ctx,
												  InputOpenDialogDiffBehaviourOverride behaviourOverride,
												  string argName, string argValue)
		:
			base(provider, ctx)
		{
			this._behvaviourOverride = behaviourOverride;
			this._content = new Content(argName, argValue);
		}

		/// <summary>
		/// Compares names only, so a pair whose values differ still passes; the override's
		/// CanAcceptSingle relies on this to allow accepting a changed value.
		/// </summary>
		internal bool AreArgumentsIdentical(InputOpenDialogDiffNodeParameter other)
		{
			Debug.Assert(other != null, "other != null");

			return this._content.ArgName == other._content.ArgName;
		}

		internal KeyValuePair<string, string> ValueAsArg2ValuePair
		{
			get { return new KeyValuePair<string, string>(this._content.ArgName, this._content.Value); }
		}

		#region InputActionSimpleValueAssignmentNodeBase overrides
		public override object Value
		{
			get { return this._content; }
		}
		public override void AssignValue(IObject modifiableObject, object value)
		{
			InputOpenDialogAction action = GetInputAction(modifiableObject) as InputOpenDialogAction;
			Debug.Assert(action != null, "action != null");

			// The incoming value must be a Content, as returned by another parameter node's Value,
			// with the same argument name.
			Content content = value as Content;
			Debug.Assert(content != null, "content != null");
			Debug.Assert(content.ArgName == this._content.ArgName, "content.ArgName == _content.ArgName");
			// The action's parameters are keyed by name; Add throws ArgumentException if two of
			// them share a name.
			Dictionary<string, KeyValuePair<string, string>> argName2ValuePair = 
				new Dictionary<string, KeyValuePair<string, string>>();
			foreach (KeyValuePair<string, string> value2 in action.Parameters)
			{
				argName2ValuePair.Add(value2.Key, value2);
			}
			Debug.Assert(argName2ValuePair.ContainsKey(this._content.ArgName), "argName2argNameAndValue.ContainsKey(_content.ArgName)");
			// Only this node's entry changes; e.g. parameters {A=1, B=2}, node B and incoming
			// value 5 give {A=1, B=5}. If the name were absent, the indexer would add it as a new
			// entry.
			argName2ValuePair[this._content.ArgName] = new KeyValuePair<string,string>(this._content.ArgName, content.Value);
			action.Parameters = argName2ValuePair.Values;
		}

		public override bool EqualsFlat(IDiffGenericNode other_)
		{
			InputOpenDialogDiffNodeParameter other = other_ as InputOpenDialogDiffNodeParameter;
			return other != null && other._content.ArgName == this._content.ArgName && other._content.Value == this._content.Value;
		}

		public override string GetString()
		{
			return this._content.GetString();
		}
		#endregion

		#region IDiffGenericListMemberNode implementation
		public int VirtualIndex
		{
			get { return this._virtualIndex; }
			set { this._virtualIndex = value; }
		}
		#endregion

		#region IInputActionDiffBehaviourOverrideNode implementation
		public IInputActionDiffBehaviourOverride BehaviourOverride
		{
			get { return this._behvaviourOverride; }
		}
		#endregion
	}
}
