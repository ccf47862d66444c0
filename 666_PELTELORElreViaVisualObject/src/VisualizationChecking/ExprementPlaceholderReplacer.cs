/*
 * Walks an expression tree through the ST generator base visitor and rewrites the leftmost
 * variable names that match known placeholders into replacement text. It records each replaced
 * position and whether any replacement happened. Placeholders come from a visualization's
 * interface variables, which become typed dummy casts and have duplicate names reported as
 * interface messages, or from frame parameter assignments, which become their space-stripped
 * values. A table INDEX placeholder can be mapped to "1" for a while and then restored.
 * ReplacePlaceholders resets the output and the recorded state for each expression.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Text;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.VisualizationChecking
{
	internal class ExprementPlaceholderReplacer : ExprementSTGeneratorBase
	{
		private interface IReplacementInfo
		{
			string GetReplacement();
		}
		
		private List<IMessage> _Interfacemessages = new List<IMessage>();
		/// <summary>
		/// Keys ignore case, so "Speed" and "SPEED" count as the same placeholder; in the
		/// frame-parameter constructors Dictionary.Add throws on such a duplicate.
		/// </summary>
		private Dictionary<string, IReplacementInfo> _dictParam2Replacements =
			new Dictionary<string, IReplacementInfo>(StringComparer.OrdinalIgnoreCase);
		private List<long> _lstReplacements = new List<long>();
		private bool _bReplacementDone;

		private IMetaObject _moMessageDest;
		private const string TABLE_INDEX_PLACEHOLDER = "INDEX";
		/// <summary>
		/// Keeps mappings that ActivateTablePlaceholder shadowed, so DeactivateTablePlaceholder can
		/// put them back.
		/// </summary>
		private List<KeyValuePair<string, IReplacementInfo>> _lstOverriddenPlaceholders =
			new List<KeyValuePair<string, IReplacementInfo>>();
		
		private class VisualizationInterfaceVarReplacementInfo : IReplacementInfo
		{
			private IVisualInterfaceVariable _itfVar;
			private string _stReplacement;

			public VisualizationInterfaceVarReplacementInfo(IVisualInterfaceVariable itfVar)
			{
				Debug.Assert(itfVar != null, "itfVar != null");
				_itfVar = itfVar;
			}

			public VisualizationInterfaceVarReplacementInfo(string stReplacement)
			{
				Debug.Assert(stReplacement != null, "stReplacement != null");
				_stReplacement = stReplacement;
			}

			/// <summary>
			/// A non-empty explicit string wins. An entry built from a string returns that string
			/// as it is, even when it is empty. An interface-variable entry yields a cast of 1 to
			/// the variable's type, e.g. type INT gives "__CAST(1, INT)".
			/// </summary>
			public string GetReplacement()
			{
				if(_itfVar == null || !string.IsNullOrEmpty(_stReplacement))
					return _stReplacement;

				return string.Format("__CAST(1, {0})", _itfVar.Type);
			}


		}

		private class TableIndexReplacementInfo : IReplacementInfo
		{
			public string GetReplacement()
			{
				return "1";
			}
		}

		/// <summary>
		/// Only this constructor sets the message destination; the frame-parameter constructors
		/// leave it unset and add no messages.
		/// </summary>
		public ExprementPlaceholderReplacer(IVisualObject vo)
		{
			Debug.Assert(vo != null, "vo != null");
			Debug.Assert(vo.MetaObject != null, "vo.MetaObject != null");

			_moMessageDest = vo.MetaObject;
			VisualInterfaceService viService = new VisualInterfaceService();
			viService.Initialize(vo);
			BuildMessages(viService.GetErrorMessages());
			IVisualInterfaceVariable[] vars = viService.GetVariables(GetVariablesRequest.DropOmittedSupportedVars);
			Debug.Assert(vars != null, "vars != null");
			foreach(IVisualInterfaceVariable itfVar in vars)
			{
				if(_dictParam2Replacements.ContainsKey(itfVar.Name))
					AddMessage(string.Format(Strings.VisuCheck_AmbigousInterfaceVars, itfVar.Name),
						Severity.Error, 0);
				else
					_dictParam2Replacements.Add(itfVar.Name, new VisualizationInterfaceVarReplacementInfo(itfVar));
			}
		}

		public ExprementPlaceholderReplacer(IEnumerable<IFrameParameterAssignmentInfo> frameParams)
		{
			foreach(IFrameParameterAssignmentInfo paramInfo in frameParams)
			{
				string stReplace = paramInfo.Value;
				if(!string.IsNullOrEmpty(stReplace))
				{
					// Removes every space character, e.g. "a . b" becomes "a.b"; other whitespace
					// such as tabs is kept.
					while(stReplace.Contains(" "))
						stReplace = stReplace.Replace(" ", "");
				}

				_dictParam2Replacements.Add(paramInfo.Parameter, new VisualizationInterfaceVarReplacementInfo(stReplace));
			}
		}

		public ExprementPlaceholderReplacer(IFrameParameterAssignmentInfo parameterInfo)
		{
			string stReplace = parameterInfo.Value;
			if(!string.IsNullOrEmpty(stReplace))
			{
				while(stReplace.Contains(" "))
					stReplace = stReplace.Replace(" ", "");
			}

			_dictParam2Replacements.Add(parameterInfo.Parameter,
				new VisualizationInterfaceVarReplacementInfo(stReplace));
		}

		public void ReplacePlaceholders(IExprement expr)
		{
			Debug.Assert(expr != null, "expr != null");
            // Clears the output buffer, positions and flag from the previous expression, so the
            // properties describe only the current one.
            _sbResult.Remove(0, _sbResult.Length);
			_lstReplacements.Clear();

			_bReplacementDone = false;
			
            expr.AcceptVisitor(this);
		}

		/// <summary>
		/// Saves any existing INDEX mapping before overwriting it, so a frame parameter named INDEX
		/// is not lost while table mode is active.
		/// </summary>
		public void ActivateTablePlaceholder()
		{
			IReplacementInfo existingMapping;
			if (_dictParam2Replacements.TryGetValue(TABLE_INDEX_PLACEHOLDER, out existingMapping)) {
				_lstOverriddenPlaceholders.Add(
					new KeyValuePair<string, IReplacementInfo>(TABLE_INDEX_PLACEHOLDER, existingMapping));
			}
			_dictParam2Replacements[TABLE_INDEX_PLACEHOLDER] = new TableIndexReplacementInfo();
		}

		/// <summary>
		/// Default(KeyValuePair) has a null key, which signals that nothing was saved; in that case
		/// INDEX simply stays removed.
		/// </summary>
		public void DeactivateTablePlaceholder()
		{
			_dictParam2Replacements.Remove(TABLE_INDEX_PLACEHOLDER);
			KeyValuePair<string, IReplacementInfo> mappingToRestore =
				_lstOverriddenPlaceholders.Find(IsTableIndexEntry);
			if (mappingToRestore.Key != null) {
				_dictParam2Replacements[TABLE_INDEX_PLACEHOLDER] = mappingToRestore.Value;
				_lstOverriddenPlaceholders.RemoveAll(IsTableIndexEntry);
			}
		}

		private bool IsTableIndexEntry(KeyValuePair<string, IReplacementInfo> entry)
		{
			return entry.Key == TABLE_INDEX_PLACEHOLDER;
		}


		public ICollection<long> ReplacePositions
		{
			get { return _lstReplacements; }
		}

		public bool ReplacementDone
		{
			get { return _bReplacementDone; }
		}

		private void BuildMessages(IVisualInterfaceErrorMessage[] messages)
		{
			Debug.Assert(messages != null, "messages != null");

			foreach (IVisualInterfaceErrorMessage errMessage in messages)
				AddMessage(errMessage.Message, errMessage.Severity, errMessage.SourcePosition);

		}

		private void AddMessage(string stText, Severity sev, long sourcePos)
		{
			_Interfacemessages.Add(new VisualMessage(_moMessageDest.ObjectGuid, _moMessageDest.ProjectHandle,
				 stText, sev, 0 , sourcePos));
		}

		#region Members of IExprVisitor

		/// <summary>
		/// Only the leftmost name of an expression is replaced; any other variable, or one with no
		/// mapping, is emitted by the base generator unchanged.
		/// </summary>
		public override void visit(IVariableExpression variable)
		{
			IReplacementInfo info;
			if (LeftMost && _dictParam2Replacements.TryGetValue(variable.Name, out info)) {
				_bReplacementDone = true;
				Debug.Assert(variable.Position != null, "variable.Position != null");
				_lstReplacements.Add(variable.Position.PositionCombination);
				_sbResult.Append(info.GetReplacement());
			} else {
				base.visit(variable);
			}
		}
		#endregion


		public ICollection<IMessage> InterfaceMessages
		{
			get { return _Interfacemessages; }
		}
	}
}
