using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.VisualElem.XYChart
{
	/// <summary>
	/// The input assistant of an image id text box: opens the input assistant for the project and object it was
	/// initialized with, writes the chosen id into the working text box and reports it through IntelliSenseDone.
	/// The XY chart's axis and background pages create it; the visual object's properties page through its provider.
	/// </summary>
	[TypeGuid("{5C1E2B7A-3D84-4F61-9A0E-7B2C4D9E1F30}")]
	internal class InputAssistantImagePoolEditor : IInputAssistantImagePoolEditor
	{
		private int _nProjectHandle;
		private Guid _objectGuid;
		private event EventHandler IntelliSenseDone;
		private event EventHandler TextBoxKeyPressDone;

		public InputAssistantImagePoolEditor()
		{
		}

		public InputAssistantImagePoolEditor(int nProjectHandle, Guid objectGuid)
		{
			Initialize(nProjectHandle, objectGuid);
		}

		public TextBox TextBoxWorking { get; set; }

		public void Initialize(int nProjectHandle, Guid objectGuid)
		{
			_nProjectHandle = nProjectHandle;
			_objectGuid = objectGuid;
		}

		public string OpenImagePoolInputAssistantDialog(IWin32Window owner, Control control, string stValue)
		{
			string stResult = APEnvironment.CreateInputAssistantService().Invoke(new IInputAssistantCategory[0], null, null, null, null, null,
				_nProjectHandle, InputAssistantUtilities.GetApplicationGuid(_nProjectHandle, _objectGuid), owner);
			if (string.IsNullOrEmpty(stResult))
				return null;
			if (TextBoxWorking != null)
				TextBoxWorking.Text = stResult;
			IntelliSenseDone?.Invoke(this, EventArgs.Empty);
			return stResult;
		}

		/// <summary>A character typed into the working text box: reported to those registered for key presses.</summary>
		public void TextBoxCharacterHandler(char ch)
		{
			TextBoxKeyPressDone?.Invoke(TextBoxWorking, EventArgs.Empty);
		}

		public void RegisterIntelliSenseDoneEvent(EventHandler eventH)
		{
			IntelliSenseDone += eventH;
		}

		public void UnregisterIntelliSenseDoneEvent(EventHandler eventH)
		{
			IntelliSenseDone -= eventH;
		}

		public void RegisterTextBoxKeyPressDoneEvent(EventHandler eventH)
		{
			TextBoxKeyPressDone += eventH;
		}

		public void UnregisterTextBoxKeyPressDoneEvent(EventHandler eventH)
		{
			TextBoxKeyPressDone -= eventH;
		}

		public void SetWorkingTextBox(TextBox tbox)
		{
			TextBoxWorking = tbox;
		}
	}

	/// <summary>
	/// The input assistant of a text list id text box: offers the text lists the filter admits (by default the
	/// project's text lists with the global one, libraries included), writes the chosen name into the working text
	/// box and reports it through IntelliSenseDone, with the text box as sender.
	/// </summary>
	[TypeGuid("{8A4F0C2D-6E13-4B7A-B5D9-2E8F1C3A7D64}")]
	internal class InputAssistantTextListEditor : IInputAssistantTextListEditor
	{
		private int _nProjectHandle;
		private Guid _objectGuid;
		private TextBox _textBox;
		private TextListSearchFilter _filter = new TextListSearchFilter(true, true, false, true);
		private event EventHandler IntelliSenseDone;

		public InputAssistantTextListEditor()
		{
		}

		public InputAssistantTextListEditor(TextBox textBox, int nProjectHandle, Guid objectGuid)
		{
			_textBox = textBox;
			Initialize(nProjectHandle, objectGuid);
		}

		public void Initialize(int nProjectHandle, Guid objectGuid)
		{
			_nProjectHandle = nProjectHandle;
			_objectGuid = objectGuid;
		}

		public string OpenTextListInputAssistantDialog(IWin32Window owner)
		{
			return OpenInputAssistantDialog(owner, _filter);
		}

		/// <summary>The input assistant over the text lists the filter admits; the chosen name, or null.</summary>
		public string OpenInputAssistantDialog(IWin32Window owner, TextListSearchFilter filter)
		{
			Guid gdApplication = InputAssistantUtilities.GetApplicationGuid(_nProjectHandle, _objectGuid);
			IInputAssistantCategory[] categories = InputAssistantUtilities.CollectTextListInputAssistantCategory(_nProjectHandle, gdApplication, filter).ToArray();
			string stResult = APEnvironment.CreateInputAssistantService().Invoke(categories, null, null, null, null, null,
				_nProjectHandle, gdApplication, owner);
			if (string.IsNullOrEmpty(stResult))
				return null;
			if (_textBox != null)
				_textBox.Text = stResult;
			IntelliSenseDone?.Invoke(_textBox, EventArgs.Empty);
			return stResult;
		}

		/// <summary>
		/// A character typed into the working text box: where exactly one text list that the filter admits starts
		/// with the text typed so far, the text box is completed to its name (the project's own, and libraries' where
		/// the filter names them) and IntelliSenseDone reported.
		/// </summary>
		public void TextBoxCharacterHandler(char ch, TextListSearchFilter filter)
		{
			if (_textBox == null || _textBox.Text.Length == 0)
				return;
			Guid gdApplication = InputAssistantUtilities.GetApplicationGuid(_nProjectHandle, _objectGuid);
			string stMatch = null;
			foreach (PELTELOR.ElreVia.Core.Objects.IMetaObjectStub textList in TextLibSearcher.GetAllTextLists(_nProjectHandle, gdApplication, filter))
			{
				if (!textList.Name.StartsWith(_textBox.Text, StringComparison.OrdinalIgnoreCase))
					continue;
				if (stMatch != null)
					return;
				stMatch = textList.Name;
			}
			if (stMatch != null && stMatch != _textBox.Text)
			{
				_textBox.Text = stMatch;
				_textBox.SelectionStart = stMatch.Length;
				IntelliSenseDone?.Invoke(_textBox, EventArgs.Empty);
			}
		}

		public void RegisterIntelliSenseDoneEvent(EventHandler eventH)
		{
			IntelliSenseDone += eventH;
		}

		public void UnregisterIntelliSenseDoneEvent(EventHandler eventH)
		{
			IntelliSenseDone -= eventH;
		}

		public void SetWorkingTextBox(TextBox tbox)
		{
			_textBox = tbox;
		}

		/// <summary>Which text lists are offered; hidden and not downloaded ones are never found by the text list search.</summary>
		public void SetTextListFilter(bool xIncludeGlobal, bool xIncludeLibraries, bool xIncludeHidden, bool xIncludeNotDownloaded, bool xExcludeVisuLibraries)
		{
			_filter = new TextListSearchFilter(xIncludeGlobal, true, false, xIncludeLibraries);
		}
	}
}
