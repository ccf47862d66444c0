/*
 * Provides the base WinForms control for IEC text editors and implements the input assistant,
 * online help and editor facade interfaces with virtual defaults that derived editors override.
 * Most members return null, zero, empty or fixed flags, so until an override exists the control
 * has no document, no selection and no IntelliSense items. GetOnlineHelpKeyword is the one member
 * that combines others: it reads GetTextDocument(false) and GetSelection, then returns either the
 * selected text or the word at the caret. The argument formatter properties build their formatters
 * through APEnvironment each time they are read.
 */
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.LanguageModel;
using System;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace _3S.ElreVia.IECTextEditor
{
	public class AbstractIECTextEditorBase : System.Windows.Forms.UserControl, PELTELOR.ElreVia.InputAssistant.IInputAssistantTarget4, PELTELOR.ElreVia.Core.OnlineHelp.IHasAssociatedOnlineHelpTopic, PELTELOR.ElreVia.IECTextEditor.IIECTextEditorFacade
	{
		public AbstractIECTextEditorBase()
		{
		}

		/// <summary>
		/// Null by default, meaning no inline monitoring; derived editors supply one by overriding.
		/// </summary>
		public virtual InlineMonitoring InlineMonitoring
		{
			get { return null; }
		}

		//
		// IIECTextEditorFacade
		//

		public virtual PELTELOR.ElreVia.TextDocument.ITextDocument GetTextDocument(bool bToModify)
		{
			// If this is not overridden, GetOnlineHelpKeyword gets this null and returns no
			// keyword.
			return null; // default implementation
		}

		/// <summary>
		/// The default is an empty selection at offset 0, which GetOnlineHelpKeyword treats as a
		/// caret with no selected text.
		/// </summary>
		public virtual void GetSelection(out int nOffset, out int nLength)
		{
			// default implementation
			nOffset = 0;
			nLength = 0;
		}

		public virtual PELTELOR.ElreVia.Controls.Controls.IntelliSenseItem[] GetIntelliSenseItems(string stAccessPath, bool bParameter, out bool bIncludeKeywordsIfAppropriate)
		{
			bIncludeKeywordsIfAppropriate = false;
			return null; // default implementation
		}

		internal virtual IntelliSenseItem[] GetIntelliSenseItems(string stAccessPath, bool bParameter, out bool bIncludeKeywordsIfAppropriate, string stDeclarationSnippet)
		{
			// Drops the declaration snippet and forwards to the public overload, so a subclass
			// that ignores snippets only has to override that one.
			return GetIntelliSenseItems(stAccessPath, bParameter, out bIncludeKeywordsIfAppropriate);
		}

		public virtual AutoIndent AutoIndent
		{
			get { return AutoIndent.None; }
		}

		public virtual int IndentSize
		{
			get { return 0; }
		}

		public virtual bool EnableIntelliSense
		{
			get { return true; }
		}

		public virtual bool EnableCoolIntelliSense
		{
			get { return true; }
		}

		public virtual bool EnableAutoTransformDeclLine
		{
			get { return false; }
		}

		//
		// IInputAssistantTarget
		//

		public virtual PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory[] GetInputAssistantCategories()
		{
			// Returns an empty array instead of null.
			return new PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory[0]; // default implementation
		}

		public virtual PELTELOR.ElreVia.InputAssistant.IInputAssistantArgumentsFormatter ActionArgumentsFormatter
		{
			// Each read creates a new formatter, and the function, function block, method and
			// program formatters below do the same.
			get { return APEnvironment.CreateSTActionArgumentsFormatter(); }
		}

		public virtual PELTELOR.ElreVia.InputAssistant.IInputAssistantArgumentsFormatter FunctionArgumentsFormatter
		{
			get { return APEnvironment.CreateSTFunctionArgumentsFormatter(); }
		}

		public virtual PELTELOR.ElreVia.InputAssistant.IInputAssistantArgumentsFormatter FunctionBlockArgumentsFormatter
		{
			get { return APEnvironment.CreateSTFunctionBlockArgumentsFormatter(); }
		}

		public virtual PELTELOR.ElreVia.InputAssistant.IInputAssistantArgumentsFormatter MethodArgumentsFormatter
		{
            get { return APEnvironment.CreateSTMethodArgumentsFormatter(); }
		}


        public virtual PELTELOR.ElreVia.InputAssistant.IInputAssistantArgumentsFormatter ProgramArgumentsFormatter
        {
            get { return APEnvironment.CreateSTProgramArgumentsFormatter(); }
        }
        
        public virtual void InputAssistantCompleted(string stText)
        {
            // default implementation
        }

        public virtual void InputAssistantCompleted(string stItem, string stArguments, IInputAssistantCategory2 category)
        {
            // default implementation
        }

        public virtual void InputAssistantCompleted(string stItem, string stArguments, IInputAssistantCategory2 category, IInputAssistantItem item)
        {
            // default implementation
        }

        public virtual bool IsEnabled
        {
            get { return true; }
        }

        public virtual Guid InputAssistantGuid
        {
            get { return Guid.Empty; }
            // The setter discards the value, so the getter keeps returning Guid.Empty.
            set {}
        }

		public virtual bool IsDeclarationEditor()
		{
			return false;
		}

		public virtual string GetOnlineHelpKeyword()
		{
			// The document is read without intent to modify; a null document means there is no
			// keyword.
			ITextDocument doc = GetTextDocument(false);
			if (doc == null)
			{
				return null;
			}
            int nOffset, nLength;
			GetSelection(out nOffset, out nLength);
			// A negative offset from an override counts as having no valid position.
			if (nOffset < 0)
			{
                return null;
			}
            // Any exception thrown while reading the document is caught and turns into a null
            // keyword.
            try
            {
                // With no selection, the word at the caret is used: if the line starts at offset
                // 100 and the caret is at 107, the word search runs at column 7, and the word
                // bounds it returns are shifted by 100 to read the text from the document.
                if (nLength == 0)
                {
                    int nLine = doc.FindLineByOffset(nOffset);
                    if (nLine < 0 || nLine >= doc.LineCount)
                    {
                        return null;
                    }
                    string stLine = doc.GetLineText(nLine);
                    int nLineStart = doc.GetLineStartOffset(nLine);
                    int nWordStart = TextUtilities.FindWordStart(stLine, nOffset - nLineStart, string.Empty);
                    int nWordEnd = TextUtilities.FindWordEnd(stLine, nOffset - nLineStart, string.Empty);
                    return (doc.GetText(nLineStart + nWordStart, nWordEnd - nWordStart));
                }
                else
                {
                    // With a selection, the selected text is returned unchanged as the keyword.
                    return (doc.GetText(nOffset, nLength));
                }
            }
            catch
            {
                // may occur in rare cases (e.g. if text document is in a bad status)
                return null;
            }
		}

        // needed by interface
        public string GetOnlineHelpUrl()
        {
            // Always null; this class provides only the keyword.
            return null;
        }

		//
		// other methods
		//

		public virtual PELTELOR.ElreVia.Controls.Controls.QuickTipData GetQuickTipData(string accessPath, out PELTELOR.ElreVia.Core.LanguageModel.ISignature sign)
		{
			// By default both the out signature and the tip data are null.
			sign = null;
			return null;
		}

		internal virtual PELTELOR.ElreVia.Controls.Controls.QuickTipData GetQuickTipDataFBInit(string stAccessPath)
		{
			return null; // default implementation
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
            // 
            // AbstractIECTextEditorBase
            // 
            this.Name = "AbstractIECTextEditorBase";
			this.ResumeLayout(false);
        }

        public virtual string LastSelectedComponent(string stInstancePath, PELTELOR.ElreVia.Controls.Controls.IntelliSenseItem[] initRet)
        {
            // Returns an empty string by default, not null.
            return string.Empty;
        }

        public virtual PELTELOR.ElreVia.Controls.Controls.ThemeProperties GetThemeForIntellisense()
        {
            return null;
        }

        public virtual bool NoTabs
        {
            // Takes its value from the global editor option and not from a fixed value.
            get { return OptionsHelper.NoTabs; }
        }

        public virtual bool IsDeclarationIceTextEditor(out bool bReturnValueInCaseOfFailure)
        {
            // Returns false and sets the out value to true; an override has to assign both.
            bReturnValueInCaseOfFailure = true;
            return false;
        }
	}
}
