using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.AutoDeclare
{
	/// <summary>
	/// ISmartTagsProvider for AutoDeclare.
	/// </summary>
	[TypeGuid("{F05E594C-121E-47EF-B770-E30C0D6F8A5E}")]
	[SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", Justification = "Further reduction of class coupling will lead to unreasonably splitting this class.")]
	public partial class AutoDeclareSmartTagProvider : ISmartTagsProvider
	{
		/// <summary>
		/// TID_IDENTIFIER
		/// </summary>
		public const byte IDENTIFIER = 0x16;

		/// <summary>
		/// TID_WHITESPACE
		/// </summary>
		public const byte WHITESPACE = 0xFD;

		#region ISmartTagsProvider Members

		/// <summary>
		/// Returns an array of smart tags according to the specified smart tag context.
		/// </summary>
		public ISmartTag[] GetSmartTags(ISmartTagContext context, Control control)
		{
			// Any exception produces an empty array, so a failure never reaches the editor.
			try
			{
				return GetSmartTags_Unsafe(context, control);
			}
			catch // Exceptions that were not caught elsewhere.
			{
				return Array.Empty<ISmartTag>();
			}
		}

		/// <summary>
		/// The smart tags for the identifier at the caret: none where the caret stands on no identifier.
		/// </summary>
		private ISmartTag[] GetSmartTags_Unsafe(ISmartTagContext context, Control control)
		{
			if (context == null || !TryGetSelectedIdentifierRange(context, control, out int nBefore, out int nLineStartOffset, out int nWordEnd, out int nWordStart))
			{
				return Array.Empty<ISmartTag>();
			}

			IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(context.ProjectHandle, context.ObjectGuid);
			Guid appGuid = Common.GetAncestorApplicationGuid(mos);
			if (appGuid == Guid.Empty)
			{
				appGuid = Common.GetAncestorPlcLogicGuid(mos);
			}

			// The tag stands after the word where the caret does.
			var smartTagCreationParameters = new SmartTagCreationParameters
			{
				Context = context,
				Position = (nBefore == 0) ? SmartTagPosition.AfterWord : SmartTagPosition.OnWord,
				Offset = nLineStartOffset + nWordStart,
				Length = nWordEnd - nWordStart
			};

			// The position of the word: the id of its line and its offset within the line.
			ITextDocument textDocument = context.TextDocument;
			long lPosition = (textDocument != null) ? textDocument.GetLineId(textDocument.FindLineByOffset(nLineStartOffset)) : 0;
			var result = new LList<ISmartTag>();
			return DetermineSmartTags(context, appGuid, smartTagCreationParameters, result, lPosition, (short)nWordStart).ToArray();
		}

		/// <summary>
		/// Returns an enumerator that iterates through the possible smari-tags for the given context
		/// </summary>
		internal static IEnumerable<ISmartTag> DetermineSmartTags(
			ISmartTagContext context,
			Guid appGuid,
			SmartTagCreationParameters smartTagCreationParameters,
			LList<ISmartTag> result,
			long lPosition,
			short sPositionOffset)
		{
			// Combine position and position offset.
			long lPositionCombination = PositionHelper.CombinePosition(lPosition, sPositionOffset);

			// To add or not to add the smart tag which opens the Auto Declare dialog.
			if (CanAddOpenAutodeclareDialogSmarttag(context, context.ProjectHandle, context.ObjectGuid, out IDeclarationInfo declInfo))
			{
				// Add smart tag to open dialog.
				result.Add(new AutoDeclareSmartTag(smartTagCreationParameters));
			}

			// declInfo can be null here. DeterminePossibleSmartTags handles that by giving no
			// instance variable suggestion.
			foreach (DeclareInfo declareInfo in ObjectAnalyzer.Instance.DeterminePossibleSmartTags(
				context.ProjectHandle,
				appGuid,
				context.ObjectGuid,
				declInfo
				))
			{
				// The same parameter object is reused for every suggestion. Each smart tag is
				// created right after its DeclareInfo is set.
				smartTagCreationParameters.DeclareInfo = declareInfo;
				AddSmartTag(context, smartTagCreationParameters, result, lPositionCombination);
			}
			return result;
		}

		/// <summary>
		/// Returns true if the context is not part of a structure member declaration. False otherwise.
		/// </summary>
		private static bool CanAddOpenAutodeclareDialogSmarttag(ISmartTagContext context, int nProjectHandle, Guid guidObject, out IDeclarationInfo declarationInfo)
		{
			// Get the declaration object for the current cursor position.
			declarationInfo = Common.GetDeclarationInfos(nProjectHandle, guidObject, context.Line, out IAutoDeclareInformationProvider informationProvider, out IPreCompileContext precomContext, out string currentIdentifier, out string namespaceFullQualifiedName).FirstOrDefault();
			// Only the first declaration info on the line is used.
			if (null == declarationInfo)
			{
				// The default is to present the Smart Tag.
				return true;
			}

			// Check if we are inside a structure declaration, as no smart tag shall be preseneted then.
			if (VarFlag.StructMember == declarationInfo.VarFlag)
				return false;

			// Otherwise the smart tag shall be presented
			return true;
		}

		/// <summary>
		/// Adds a smart tag for the given char range
		/// </summary>
		/// <param name="context">Smarttag context</param>
		/// <param name="smartTagCreationParameters">parameter for smart tag creation</param>
		/// <param name="result">List of smart tag candidates</param>
		/// <param name="lPositionCombination">Combination of position and position offset.</param>
		private static void AddSmartTag(
			ISmartTagContext context,
			SmartTagCreationParameters smartTagCreationParameters,
			LList<ISmartTag> result,
			long lPositionCombination)
		{
			IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(context.ProjectHandle, context.ObjectGuid);
			// If no auto declare item can be built for the line, no declare smart tag is added.
			if (!(AutoDeclareService.CreateAutoDeclareItem(context.Line, null, mos, lPositionCombination) is AutoDeclare autoDeclare))
			{
				return;
			}
			smartTagCreationParameters.AutoDeclare = autoDeclare;

			switch (smartTagCreationParameters.DeclareInfo.KindOf)
			{
				case EDeclareInfo.VarLocal:
					result.Add(new DeclareVarLocalSmartTag(smartTagCreationParameters));
					break;
				case EDeclareInfo.InstanceVar:
					result.Add(new DeclareInstanceVarSmartTag(smartTagCreationParameters));
					break;
				case EDeclareInfo.StructureMember:
					result.Add(new DeclareStructureMemberSmartTag(smartTagCreationParameters));
					break;
				case EDeclareInfo.VarInput:
					result.Add(new DeclareVarInputSmartTag(smartTagCreationParameters));
					break;
				default:
					break;
			}
		}

		private bool IsIdentNotDefinedMessage(IMessage4 msg)
		{
			return "C" == msg.Prefix && (uint?)CompileMessageIds.IdentNotDefined == msg.Number;
		}

		private bool IsMessageInRange(IMessage4 msg, ITextDocument textDocument, int nLineStartOffset, int nWordStart)
		{
			// The message counts only if it is on the caret's line and its column matches the
			// start of the word exactly.
			int nLine = textDocument.FindLineById(msg.Position);
			int nMsgLineStart = textDocument.GetLineStartOffset(nLine);
			return nMsgLineStart == nLineStartOffset && nMsgLineStart + msg.PositionOffset == nLineStartOffset + nWordStart;
		}

		/// <summary>
		/// Try to get the range of the identifier which is currently selected.
		/// </summary>
		private bool TryGetSelectedIdentifierRange(ISmartTagContext context, Control control, out int nBefore, out int nLineStartOffset, out int nWordEnd, out int nWordStart)
		{
			// nBefore is 1 when the caret is inside the token and 0 when the token before the
			// caret is used. It shifts the word end search by one.
			nBefore = 1;
			nLineStartOffset = context.LineStart;
			nWordEnd = 0;
			nWordStart = 0;
			String line = context.Line;
			if (0 == line.Length)
				return false;

			// Query for the current token
			int nCaretPos = context.CaretPosition;

			// Get the identifier on the current location.
			// Use reflection to keep the compatibility to older Controls.dll that have not this method.
			bool bOk = GetControlDataViaReflection(control, nCaretPos, out byte TokenId, out int TokenOffset, out int TokenLength);
			// When the caret is just after a word, the token under it is whitespace, so the token
			// one character to the left is tried instead.
			if (!bOk || (AutoDeclareSmartTagProvider.WHITESPACE == TokenId && 0 < nCaretPos))
			{
				// If there is no chunk found or the chunk is a white space look whether the chunk before 
				// the caret position is an identifier. If this is the case use this chunk
				GetControlDataViaReflection(control, --nCaretPos, out TokenId, out TokenOffset, out TokenLength);
				nBefore = 0;
			}

			if (AutoDeclareSmartTagProvider.IDENTIFIER != TokenId)
				return false;

			// If the user explicitly selects an identifier, e.g. double clicks on the identifier,
			// we want to use exactly this identifier for the Auto Declare, too.
			if (context.SelectionEnd > context.SelectionStart && nCaretPos >= context.SelectionStart)
			{
				// Selection values are absolute, so subtracting the line start turns them into
				// column offsets within the line.
				int nSelectionStart = context.SelectionStart - nLineStartOffset;
				int nSelectionEnd = context.SelectionEnd - nLineStartOffset;
				if (0 > nSelectionStart)
					return false; // Don't know how that could happen. I saw selection in the middle of a WSTRING(10.

				nWordStart = TextUtilities.FindWordStart(line, nCaretPos - nLineStartOffset, string.Empty);
				nWordEnd = TextUtilities.FindWordEnd(line, nCaretPos - nLineStartOffset + nBefore, string.Empty);

				if (nSelectionStart != nWordStart || nSelectionEnd != nWordEnd)
					return false; // Selection is part of the identifier but does not exactly equal the identifier.
			}
			else
			{
				// Determine word start and end directly by using the identifiers offsets
				try
				{
					// TokenOffset and TokenLength stay at -1 if the chunk does not expose them,
					// which gives a word start of -1 and an end of -2.
					nWordStart = TokenOffset;
					nWordEnd = TokenOffset + TokenLength;
				}
				catch // Should never happen
				{
				}
			}

			return true;
		}

		private bool GetControlDataViaReflection(Control control, int caretPos, out byte TokenId, out int TokenOffset, out int TokenLength)
		{
			TokenId = 0;
			TokenOffset = -1;
			TokenLength = -1;
			// The token is read through reflection so that controls without GetToken(int) still
			// work. In that case the result is false.
			MethodInfo methodInfoGetToken = control.GetType().GetMethod("GetToken", new Type[] { typeof(int) });
			if (methodInfoGetToken != null && methodInfoGetToken.GetParameters().Length == 1)
			{
				object token = methodInfoGetToken.Invoke(control, new object[] { caretPos });
				// Only the Chunk type is recognised. Any other token object gives false, with
				// TokenId left at 0.
				if (token != null && token.GetType().FullName == "PELTELOR.ElreVia.Controls.Controls.Chunk")
				{
					PropertyInfo propertyInfo = token.GetType().GetProperty("Id", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
					if (propertyInfo != null)
					{
						MethodInfo methodInfo = propertyInfo.GetGetMethod(true);
						TokenId = (Byte)methodInfo.Invoke(token, new object[] { });
					}

					propertyInfo = token.GetType().GetProperty("Offset", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
					if (propertyInfo != null)
					{
						MethodInfo methodInfo = propertyInfo.GetGetMethod(true);
						TokenOffset = (int)methodInfo.Invoke(token, new object[] { });
					}
					propertyInfo = token.GetType().GetProperty("Length", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
					if (propertyInfo != null)
					{
						MethodInfo methodInfo = propertyInfo.GetGetMethod(true);
						TokenLength = (int)methodInfo.Invoke(token, new object[] { });
					}
					return true;
				}
			}
			return false;
		}

		#endregion
	}
}
