using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisuGenerated.PluginAccess;
using PELTELOR.ElreVia.VisuGenerated.Messages;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisuGenerated.I18N
{
	internal sealed class LanguageObject
	{
		private string _stLanguage;
		private Dictionary<string, Textlist> _htTextlists = new Dictionary<string, Textlist>();
		private Guid _appGuid = Guid.Empty;

		/// <param name="stLanguage">string.Empty shall be passed for english default language</param>
		internal LanguageObject(string stLanguage, Guid appGuid)
		{
			Language = stLanguage;
			_appGuid = appGuid;
		}

		internal string Language
		{
			get
			{
				return _stLanguage;
			}
			set
			{
				_stLanguage = value;
			}
		}

		internal string GetNameSpace(IObject obj, IVisualObjectSearchAlgorithms3 searchAlgos)
		{
			Debug.Assert(searchAlgos != null, "searchAlgos != null");
			if (obj != null)
			{
				int iPrimHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
				string stObjectPath = searchAlgos.GetObjectPathWithContext(obj.MetaObject.ProjectHandle, obj.MetaObject.ObjectGuid, iPrimHandle, _appGuid);
				// The namespace is everything before the last dot; a path with no dot, or one
				// starting with a dot, gives an empty namespace. For "App.Lists.Errors" it is
				// "App.Lists".
				if (stObjectPath.IndexOf('.') > 0)
				{
					return stObjectPath.Substring(0, stObjectPath.LastIndexOf('.'));
				}
			}
			return string.Empty;
		}

		internal void AddTextlist(ITextListObject textListObject, IVisualObjectSearchAlgorithms3 searchAlgos)
		{
			ITextListObject tlo = textListObject;
			string stNameSpace = this.GetNameSpace(textListObject, searchAlgos);
			string stTextlistName = ((IObject)tlo).MetaObject.Name;

			this.AddTextlist(textListObject, stNameSpace, stTextlistName);
		}
		
		/// <summary>
		/// Adds textListObject and all its content implementations (TextListObjectImplementations) as textlists.
		/// </summary>
		internal void AddTextlist(ITextListObjectOrContainer textListObjectOrContainer, IVisualObjectSearchAlgorithms3 searchAlgos)
		{
			if (null != textListObjectOrContainer.TextListObject)
			{
				this.AddTextlist(textListObjectOrContainer.TextListObject, searchAlgos);
			}
			else if (null != textListObjectOrContainer.TextListObjectContainer)
			{
				IObject textlistObjectContainer = textListObjectOrContainer.TextListObjectContainer as IObject;
				foreach (ITextListObjectImplementation impl
					in textListObjectOrContainer.TextListObjectContainer.TextListObjectImplementations)
				{
					// The namespace comes from the container, so every implementation is
					// registered as "<container namespace>.<TextListName>".
					string stNameSpace = this.GetNameSpace(textlistObjectContainer, searchAlgos);
					if ((null != textlistObjectContainer && null != textlistObjectContainer.MetaObject) &&
						impl.TextListObject is ITextListEnumerationTextListObject)
					{
						ITextListObject evaluatedImpl = this.EvalutateTextListEnumerationTextListObject(textlistObjectContainer.MetaObject.ProjectHandle, impl.TextListObject, textlistObjectContainer.MetaObject.ObjectGuid);
						AddTextlist(evaluatedImpl, stNameSpace, impl.TextListName);
					}
					else
					{
						this.AddTextlist(impl.TextListObject, stNameSpace, impl.TextListName);
					}
				}
			}
		}

		private void AddTextlist(ITextListObject textListObject, string stNameSpace, string stTextlistName)
		{
			if (!string.IsNullOrEmpty(stNameSpace))
			{
				stTextlistName = string.Format("{0}.{1}", stNameSpace, stTextlistName);
			}

			Textlist tl = new Textlist(stTextlistName);
			
			int cnt = textListObject.Count;
			ITextListRow row = null;
			
			// Only an exact empty string means default language; null does not and is then
			// searched for in Languages.
			bool bDefaultLanguage = string.Empty.Equals(_stLanguage);
			int idxLang = -1;
			if (false == bDefaultLanguage)
			{
				idxLang = 0;
				bool bLanguageFound = false;
				System.Collections.ArrayList langs = textListObject.Languages;
				while ((false == bLanguageFound) && (idxLang < langs.Count))
				{
					if (langs[idxLang].ToString().Equals(_stLanguage))
					{
						bLanguageFound = true;
						break;
					}
					++idxLang;
				}
				
				// A textlist lacking the language is skipped entirely, so lookups in it report not
				// found rather than falling back to Default.
				if (!bLanguageFound)
				{
					// if the language is not in the list it will not be added
					return;
				}
			}

			for (int i = 0; i < cnt; ++i)
			{
				row = textListObject.GetTextListRowAt(i);
				if (bDefaultLanguage)
				{
					tl.AddText(row.ID, row.Default);
				}
				else
				{
					tl.AddText(row.ID, row.LanguageTexts[idxLang].ToString());
				}
			}
			// The first textlist registered under a name wins; later ones with the same qualified
			// name are dropped, so callers must add in search order.
			if (!_htTextlists.ContainsKey(stTextlistName))
			{
				_htTextlists.Add(stTextlistName, tl);
			}
		}

		/// <summary>
		/// Creates an evaluated copy of textListObject.
		/// The ID element of the rows are recalculated if they are literal constants or constants.
		/// If the evaluation of the ID element fails a consecutive number is used as ID.
		/// This method makes TextList enumerations unambiguous.
		/// </summary>
		private ITextListObject EvalutateTextListEnumerationTextListObject(int nProjectHandle, ITextListObject textObj, Guid objGuid)
		{
			ITextListObject2 tlo = APEnvironment.CreateTextListObject();
			foreach (string stLang in textObj.Languages)
			{
				tlo.AddLanguage(stLang);
			}

			IPSNode appNode = APEnvironment.ObjectMgr.GetProjectStructure(nProjectHandle).FindNode(objGuid, true).ParentNode;
			IEvaluationContext context = DetermineEvaluationContext(nProjectHandle,objGuid, appNode);

			IConstantEvaluator constEvaluator = APEnvironment.LanguageModelUtilities.PreCompileUtils.CreateConstantEvaluator(context);
			// increment id at each row
			long id = -1;
			// The source's last row is the empty row every text list keeps for new entries; the
			// new list has its own, so rows are copied up to Count-1.
			for (int i = 0; i < textObj.Count-1; ++i)
			{
				ITextListRow newRow = APEnvironment.CreateTextListRow();
				ITextListRow oldRow = textObj.GetTextListRowAt(i);

				// ID and Default are swapped in the copy: the old Default becomes the expression
				// evaluated as ID, and the old ID is kept as the text.
				newRow.ID = oldRow.Default;
				newRow.Default = oldRow.ID;
				foreach (string stLangText in oldRow.LanguageTexts)
				{
					newRow.LanguageTexts.Add(stLangText);
				}

				if (string.IsNullOrEmpty(newRow.ID))
				{
					++id;
				}
				else
				{
					try
					{
						EvaluateTextListEnumerationDetermineLiteralId(constEvaluator, newRow, ref id);
					}
					catch //in case of any syntax errors
					{
						EvaluateTextListEnumerationWithSyntaxError(newRow, ref id);
					}
				}
				newRow.ID = id.ToString();
				tlo.InsertRow(newRow, i);
			}

			return tlo;
		}

		private static void EvaluateTextListEnumerationWithSyntaxError(ITextListRow evalRow, ref long id)
		{
			long nId;
			if (long.TryParse(evalRow.ID, out nId))
			{
				id = nId;
			}
			else //not a valid number
			{
				++id;
			}
		}
		
		/// <summary>
		/// Id shall always be a literal value.
		/// Therefore an attempt to evaluate the id is made.
		/// If the evaluation yields a signed or unsigned value it is used as id.
		/// </summary>
		private static void EvaluateTextListEnumerationDetermineLiteralId(IConstantEvaluator constEvaluator, ITextListRow evalRow, ref long id)
		{
			ILiteralValue literalValue = constEvaluator.Evaluate(evalRow.ID);
			// Any literal kind other than signed or unsigned leaves id unchanged, so such a row
			// reuses the previous id.
			switch (literalValue.KindOf)
			{
				case KindOfLiteral.Signed:
					literalValue.GetSignedLong(out id);
					break;
				case KindOfLiteral.Unsigned:
					ulong uid;
					literalValue.GetUnsignedLong(out uid);
					// Unsigned values above long.MaxValue wrap to negative ids in this unchecked
					// cast.
					id = (long)uid;
					break;
			}
		}
		
		private static IEvaluationContext DetermineEvaluationContext(int nProjectHandle, Guid objGuid, IPSNode appNode)
		{
			IEvaluationContext context = null;
			// With an application node the context is application specific; otherwise a
			// project-level context against the primary project is used.
			if (null != appNode)
			{
				IPreCompileUtilities5 pc = (IPreCompileUtilities5)APEnvironment.LanguageModelUtilities.PreCompileUtils;
				context = pc.CreateAppSpecificContext3(nProjectHandle, APEnvironment.Engine.Projects.PrimaryProject.Handle, appNode.ObjectGuid, objGuid,
					pc.CreateBufferLibInfo());
			}
			else //No context object
			{
				Debug.Assert(APEnvironment.Engine.Projects.PrimaryProject != null, "APEnvironment.Engine.Projects.PrimaryProject != null");
				IPreCompileUtilities4 pc = (IPreCompileUtilities4)APEnvironment.LanguageModelUtilities.PreCompileUtils;
				context = pc.CreateContext3(nProjectHandle, APEnvironment.Engine.Projects.PrimaryProject.Handle, objGuid, pc.CreateBufferLibInfo());
			}
			return context;
		}

		#region Texts

		internal string GetText(string stTextlist, string stId, out bool bTextFound)
		{
			// save whether a text is found or not
			bTextFound = false;
			string stText = null;
			// Single quotes are stripped from both keys, so "'Errors'" and "Errors" find the same
			// entry.
			stTextlist = stTextlist.Replace("'", string.Empty);
			stId = stId.Replace("'", string.Empty);

			if (_htTextlists.ContainsKey(stTextlist))
			{
				stText = _htTextlists[stTextlist].GetText(stId);
				// bTextFound is false both for an unknown textlist and an unknown id; an empty
				// text still counts as found.
				bTextFound = (null != stText);
			}
			return stText;
		}
		#endregion
	}
	
	internal sealed class Textlist
	{
		private string _stName;
		private Dictionary<string, string> _htTexts = new Dictionary<string, string>();

		internal Textlist(string stName)
		{
			_stName = stName;
		}
		
		internal void AddText(string stId, string stText)
		{
			// Duplicate IDs keep the first text.
			if (!_htTexts.ContainsKey(stId))
			{
				_htTexts.Add(stId, stText);
			}
		}
		
		/// <returns>Null if the textlist does not contain a text with the passed id.
		/// Otherwise the text which could be an empty string depending on the usage of _stLanguage.</returns>
		internal string GetText(string stId)
		{
			string stValue;
			if (_htTexts.TryGetValue(stId, out stValue))
			{
				return stValue;
			}
			else
			{
				return null;
			}
		}
		
		/// <summary>
		/// Textlists compare by name only.
		/// </summary>
		public override int GetHashCode()
		{
			return _stName.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			if (obj is Textlist)
			{
				Textlist tl = (Textlist)obj;
				return _stName.Equals(tl._stName);
			}
			return false;
		}
	}
}
