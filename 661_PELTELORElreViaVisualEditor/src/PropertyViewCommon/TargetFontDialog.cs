/*
 * Lets the user pick a target font, a style, a size and a color, plus a character set and effects
 * for target fonts that offer them. The dialog edits a cloned ColorFontView. Assigning
 * ColorFontView fills the font list from the IVisualTargetFonts given to the constructor and
 * preselects entries that match the current font. Every list selection then goes through
 * ChangeSelection, which refills the dependent lists and calls SelectFont to rebuild the preview
 * Font. The _bInInit flag stops re-entrant selection events while lists are refilled. Weight and
 * effect choices that FontStyle cannot express are kept in AdditionalFontStyle, and the chosen
 * character set in ScriptIdentification; both are finalized when the form closes with OK.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualPaintCommands;
using System.Windows.Forms.VisualStyles;

namespace PELTELOR.ElreVia.VisualEditor.PropertyViewCommon
{
	#region TargetFontDialog class

	/// <summary>
	/// Summary description for TargetFontDialog.
	/// </summary>
	[SuppressMessage("AP.Patterns", "Pat002", Justification="No F1 help required")]
	[SuppressMessage("Automation Platform", "AP0001:AssociatedOnlineHelpTopicSpecification", Scope="type", Target="PELTELOR.ElreVia.PropertyView.TargetFontDialog", Justification="No F1 help available")]
	public class TargetFontDialog : System.Windows.Forms.Form
	{
		/// <summary>
		/// Kinds of selection change passed to ChangeSelection; only INIT and FONT_LIST refill the
		/// size, style and script lists.
		/// </summary>
		static public readonly int INIT = 0;
		static public readonly int FONT_LIST = 1;
		static public readonly int FONT_STYLE_LIST = 2;
		static public readonly int FONT_SIZE_LIST = 3;

		private System.Windows.Forms.Button _okButton;
		private System.Windows.Forms.Button _cancelButton;
		private System.Windows.Forms.ListBox _lbvFont;
		private System.Windows.Forms.Label _lbFont;
		private System.Windows.Forms.Label _lbFontStyle;
		private System.Windows.Forms.ListBox _lbvFontStyle;
		private System.Windows.Forms.Label _lbFontSize;
		private System.Windows.Forms.ListBox _lbvFontSize;
		private System.Windows.Forms.GroupBox _gbExample;
		private System.Windows.Forms.TextBox _tbExample;
		private PELTELOR.ElreVia.Controls.Controls.ColorPicker _colorPicker;
		private System.Windows.Forms.GroupBox _gbColor;
		private ColorFontView _colorFont;
		/// <summary>
		/// Preview text shown in the example box in the selected font.
		/// </summary>
		string _stExample = "AaBbYyZz";
		IVisualTargetFonts _fonts;
		/// <summary>
		/// Light, medium, black, italic and effect flags that FontStyle cannot represent;
		/// GetFontStyle resets it whenever a style entry is selected.
		/// </summary>
		FontStyleFlags _additionalFontStyle;
		int _iScriptIdentification;
		/// <summary>
		/// Character set identifications in the same order as the _cbScript items, so a combo index
		/// maps to an id.
		/// </summary>
		List<int> _scriptIds = new List<int>();
		/// <summary>
		/// True while lists are being filled by code, so the SelectedIndexChanged handlers return
		/// instead of re-entering ChangeSelection.
		/// </summary>
		bool _bInInit;
		private System.Windows.Forms.GroupBox _gbScript;
		private System.Windows.Forms.ComboBox _cbScript;
		private System.Windows.Forms.CheckBox _cbInverted;
		private System.Windows.Forms.CheckBox _cbCrossedOut;
		private System.ComponentModel.Container components;

		/// <summary>
		/// Script and effect controls start hidden; ChangeSelection shows them once a target font
		/// asks for them. A null or empty color array keeps the picker's own colors.
		/// </summary>
		public TargetFontDialog(IVisualTargetFonts fonts,Color[] colors) : base()
		{
			_fonts = fonts;
			InitializeComponent();
			if(colors != null && colors.Length != 0)
			{
				_colorPicker.Colors = colors;
			}
			_tbExample.Text = _stExample;
			// Caps the example box height at 35 while keeping its designed width.
			_tbExample.MaximumSize = new Size(_tbExample.Width,35);

			_lbvFont.Items.Clear();

			_gbScript.Visible = false;
			_cbScript.Visible = false;
			_cbInverted.Visible = false;
			_cbCrossedOut.Visible = false;
		}
		
		public FontStyleFlags AdditionalFontStyle
		{
			get{return _additionalFontStyle;}
			set{_additionalFontStyle = value;}
		}

		public int ScriptIdentification
		{
			get{return _iScriptIdentification;}
			set{_iScriptIdentification = value;}
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TargetFontDialog));
            this._okButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this._lbvFont = new System.Windows.Forms.ListBox();
            this._lbFont = new System.Windows.Forms.Label();
            this._lbFontStyle = new System.Windows.Forms.Label();
            this._lbvFontStyle = new System.Windows.Forms.ListBox();
            this._lbFontSize = new System.Windows.Forms.Label();
            this._lbvFontSize = new System.Windows.Forms.ListBox();
            this._gbExample = new System.Windows.Forms.GroupBox();
            this._tbExample = new System.Windows.Forms.TextBox();
            this._gbColor = new System.Windows.Forms.GroupBox();
            this._colorPicker = new PELTELOR.ElreVia.Controls.Controls.ColorPicker();
            this._gbScript = new System.Windows.Forms.GroupBox();
            this._cbScript = new System.Windows.Forms.ComboBox();
            this._cbInverted = new System.Windows.Forms.CheckBox();
            this._cbCrossedOut = new System.Windows.Forms.CheckBox();
            this._gbExample.SuspendLayout();
            this._gbColor.SuspendLayout();
            this._gbScript.SuspendLayout();
            this.SuspendLayout();
            // 
            // _okButton
            // 
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.Name = "_okButton";
            // 
            // _cancelButton
            // 
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.Name = "_cancelButton";
            // 
            // _lbvFont
            // 
            resources.ApplyResources(this._lbvFont, "_lbvFont");
            this._lbvFont.Name = "_lbvFont";
            this._lbvFont.SelectedIndexChanged += new System.EventHandler(this._lbvFont_SelectedIndexChanged);
            // 
            // _lbFont
            // 
            resources.ApplyResources(this._lbFont, "_lbFont");
            this._lbFont.Name = "_lbFont";
            // 
            // _lbFontStyle
            // 
            resources.ApplyResources(this._lbFontStyle, "_lbFontStyle");
            this._lbFontStyle.Name = "_lbFontStyle";
            // 
            // _lbvFontStyle
            // 
            resources.ApplyResources(this._lbvFontStyle, "_lbvFontStyle");
            this._lbvFontStyle.Name = "_lbvFontStyle";
            this._lbvFontStyle.SelectedIndexChanged += new System.EventHandler(this._lbvFontStyle_SelectedIndexChanged);
            // 
            // _lbFontSize
            // 
            resources.ApplyResources(this._lbFontSize, "_lbFontSize");
            this._lbFontSize.Name = "_lbFontSize";
            // 
            // _lbvFontSize
            // 
            resources.ApplyResources(this._lbvFontSize, "_lbvFontSize");
            this._lbvFontSize.Name = "_lbvFontSize";
            this._lbvFontSize.SelectedIndexChanged += new System.EventHandler(this._lbvFontSize_SelectedIndexChanged);
            // 
            // _gbExample
            // 
            this._gbExample.Controls.Add(this._tbExample);
            resources.ApplyResources(this._gbExample, "_gbExample");
            this._gbExample.Name = "_gbExample";
            this._gbExample.TabStop = false;
            // 
            // _tbExample
            // 
            resources.ApplyResources(this._tbExample, "_tbExample");
            this._tbExample.Name = "_tbExample";
            // 
            // _gbColor
            // 
            this._gbColor.Controls.Add(this._colorPicker);
            resources.ApplyResources(this._gbColor, "_gbColor");
            this._gbColor.Name = "_gbColor";
            this._gbColor.TabStop = false;
            // 
            // _colorPicker
            // 
            this._colorPicker.Color = System.Drawing.Color.Black;
            resources.ApplyResources(this._colorPicker, "_colorPicker");
            this._colorPicker.Name = "_colorPicker";
            this._colorPicker.SelectedNamedColor = new object[] {
        System.Drawing.Color.Black,
        "Black",
        "Black"};
            this._colorPicker.ToolTip = "";
            this._colorPicker.SelectedColorChanged += new System.EventHandler(this._colorPicker_SelectedColorChanged);
            // 
            // _gbScript
            // 
            this._gbScript.Controls.Add(this._cbScript);
            resources.ApplyResources(this._gbScript, "_gbScript");
            this._gbScript.Name = "_gbScript";
            this._gbScript.TabStop = false;
            // 
            // _cbScript
            // 
            this._cbScript.FormattingEnabled = true;
            resources.ApplyResources(this._cbScript, "_cbScript");
            this._cbScript.Name = "_cbScript";
            // 
            // _cbInverted
            // 
            resources.ApplyResources(this._cbInverted, "_cbInverted");
            this._cbInverted.Name = "_cbInverted";
            this._cbInverted.UseVisualStyleBackColor = true;
            // 
            // _cbCrossedOut
            // 
            resources.ApplyResources(this._cbCrossedOut, "_cbCrossedOut");
            this._cbCrossedOut.Name = "_cbCrossedOut";
            this._cbCrossedOut.UseVisualStyleBackColor = true;
            // 
            // TargetFontDialog
            // 
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._cbCrossedOut);
            this.Controls.Add(this._cbInverted);
            this.Controls.Add(this._gbScript);
            this.Controls.Add(this._gbColor);
            this.Controls.Add(this._gbExample);
            this.Controls.Add(this._lbFontSize);
            this.Controls.Add(this._lbvFontSize);
            this.Controls.Add(this._lbFontStyle);
            this.Controls.Add(this._lbvFontStyle);
            this.Controls.Add(this._lbFont);
            this.Controls.Add(this._lbvFont);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._okButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TargetFontDialog";
            this.ShowInTaskbar = false;
            this._gbExample.ResumeLayout(false);
            this._gbExample.PerformLayout();
            this._gbColor.ResumeLayout(false);
            this._gbScript.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#region Private Methods

		private void ChangeSelection(int nType)
		{
			// on Init or font list changed, update rest of window
			if(nType == FONT_LIST || nType == INIT)
			{
				// The font list is filled only the first time; later FONT_LIST calls reuse it, so
				// list indexes stay aligned with _fonts.TargetFonts.
				if(_lbvFont.Items.Count == 0)
				{
					bool bFontSet = false;
					foreach(IVisualTargetFont visualTargetFont in _fonts.TargetFonts)
					{
						_lbvFont.Items.Add(visualTargetFont.FontName);
						if(visualTargetFont.FontName.Equals(_colorFont.FontName))
						{
							// Selects by exact target font name; if several fonts match, the last
							// one wins.
							_lbvFont.SelectedIndex = _lbvFont.Items.Count - 1;
							bFontSet = true;
						}
						// Any target font that asks for them makes these controls visible, not
						// only the selected font, and nothing here hides them again.
						if (visualTargetFont is IVisualTargetFont3)
						{
							IVisualTargetFont3 vTarget3 = visualTargetFont as IVisualTargetFont3;
							if ((visualTargetFont as IVisualTargetFont3).ShowCharacterSets)
							{
								_gbScript.Visible = true;
								_cbScript.Visible = true;
							}
							if (vTarget3.ShowEffects)
							{
								_cbInverted.Visible = true;
								_cbCrossedOut.Visible = true;
								_cbInverted.Checked = (_additionalFontStyle & FontStyleFlags.Inverted) == FontStyleFlags.Inverted;
								_cbCrossedOut.Checked = (_additionalFontStyle & FontStyleFlags.CrossedOut) == FontStyleFlags.CrossedOut;
							}
						}
					}
					// The current name may be a Windows font name, so it is matched against each
					// target font's Windows equivalent and the first hit is selected.
					if(bFontSet == false)
					{
						int nIndex = 0;
						foreach(IVisualTargetFont visualTargetFont in _fonts.TargetFonts)
						{
							if(visualTargetFont.WindowsMatchingFontName.Equals(_colorFont.FontName))
							{
								_lbvFont.SelectedIndex = nIndex;
								break;
							}
							nIndex++;
						}
					}
				}
				
				if(_lbvFont.SelectedIndex >= 0)
				{
					// Indexing TargetFonts by the list index works because the list was filled in
					// that same order.
					IVisualTargetFont visualTargetFont = _fonts.TargetFonts[_lbvFont.SelectedIndex];
					// Passing true makes each refill preselect the entry that matches the current
					// size, style and script.
					FillSizes(visualTargetFont.Sizes,true);
					FillStyles(visualTargetFont.Styles,true);
					
					if(visualTargetFont is IVisualTargetFont3 )
					{
						FillScripts((visualTargetFont as IVisualTargetFont3).CharacterSets,true);
					}
				}
			}
			// OK is enabled only once a font, a style and a size are all selected.
			if(_lbvFont.SelectedIndex >= 0 && _lbvFontStyle.SelectedIndex >= 0 && _lbvFontSize.SelectedIndex >= 0)
			{
				_okButton.Enabled = true;
			}
			SelectFont();
		}

		/// <summary>
		/// Compares the selected style's display text case-insensitively with the localized Strings
		/// entries. Bold and italic variants go into the returned FontStyle, while light, medium
		/// and black variants return Regular and set _additionalFontStyle instead. For example, the
		/// light italic entry returns Regular and leaves Light | Italic in the field. With no
		/// selection the field is left unchanged.
		/// </summary>
		private FontStyle GetFontStyle()
		{
			FontStyle fStyle = FontStyle.Regular;
			if(_lbvFontStyle.SelectedItem != null)
			{
				String stFontStyle = _lbvFontStyle.SelectedItem.ToString();
				_additionalFontStyle = FontStyleFlags.Regular;
				if(String.Compare(stFontStyle,Strings.font_bold,true) == 0)
				{
					fStyle = FontStyle.Bold;
				}
				else if(String.Compare(stFontStyle,Strings.font_italic,true) == 0)
				{
					fStyle = FontStyle.Italic;
				}
				else if(String.Compare(stFontStyle,Strings.font_bold_italic,true) == 0)
				{
					fStyle = FontStyle.Bold | FontStyle.Italic;
				}
				else if(String.Compare(stFontStyle,Strings.font_light,true) == 0)
				{
					_additionalFontStyle = FontStyleFlags.Light;
				}
				else if(String.Compare(stFontStyle,Strings.font_light_italic,true) == 0)
				{
					_additionalFontStyle = FontStyleFlags.Light | FontStyleFlags.Italic;
				}
				else if(String.Compare(stFontStyle,Strings.font_medium,true) == 0)
				{
					_additionalFontStyle = FontStyleFlags.Medium;
				}
				else if(String.Compare(stFontStyle,Strings.font_medium_italic,true) == 0)
				{
					_additionalFontStyle = FontStyleFlags.Medium | FontStyleFlags.Italic;
				}
				else if(String.Compare(stFontStyle,Strings.font_black,true) == 0)
				{
					_additionalFontStyle = FontStyleFlags.Black;
				}
				else if (String.Compare(stFontStyle, Strings.font_black_italic, true) == 0)
				{
					_additionalFontStyle = FontStyleFlags.Black | FontStyleFlags.Italic;
				}
			}
			return fStyle;
		}

		private void SelectFont()
		{
			// Default size when nothing is selected; an entry that fails to parse also leaves 10.
			float size = 10;

			if(_lbvFontSize.SelectedItem != null)
			{
				try
				{
					size = float.Parse(_lbvFontSize.SelectedItem.ToString());
				}
				catch
				{}
			}
			
			// Default face name when no font is selected.
			String stFont = "Arial";
			if(_lbvFont.SelectedItem != null)
			{
				stFont = _lbvFont.SelectedItem.ToString();
			}

			String stWindowsName = string.Empty;
			// Called for its side effect: it refreshes _additionalFontStyle from the style list
			// before the weight checks below.
			GetFontStyle();

			// proof for additional font styles

			bool bItalic = false;
			foreach(IVisualTargetFont visualTargetFont in _fonts.TargetFonts)
			{
				// Only the first target font with the selected name is used; if none matches,
				// _colorFont keeps its previous names.
				if(visualTargetFont.FontName.Equals(stFont))
				{
					_colorFont.FontName = visualTargetFont.FontName;
					_colorFont.WindowsFontName = visualTargetFont.WindowsMatchingFontName;

					// Light, medium and black each pick a dedicated Windows face, checked in that
					// order. Italic is tracked separately because GetFontStyle returns Regular for
					// these entries.
					if(_additionalFontStyle != FontStyleFlags.Regular && visualTargetFont is IVisualTargetFont2)
					{
                        if((_additionalFontStyle & FontStyleFlags.Light) == FontStyleFlags.Light)
						{
							stWindowsName = (visualTargetFont as IVisualTargetFont2).WindowsMatchingFontNameLight;
						}
                        else if ((_additionalFontStyle & FontStyleFlags.Medium) == FontStyleFlags.Medium)
						{
							stWindowsName = (visualTargetFont as IVisualTargetFont2).WindowsMatchingFontNameMedium;
						}
                        else if ((_additionalFontStyle & FontStyleFlags.Black) == FontStyleFlags.Black)
						{
							stWindowsName = (visualTargetFont as IVisualTargetFont2).WindowsMatchingFontNameBlack;
						}
                        if ((_additionalFontStyle & FontStyleFlags.Italic) == FontStyleFlags.Italic)
						{
							bItalic = true;
						}
					}
					break;
				}
			}
			// Font creation order: the weight-specific Windows face, else the target font's
			// Windows face, else the target font name itself.
			if(String.IsNullOrEmpty(_colorFont.WindowsFontName) == false)
			{
				if(String.IsNullOrEmpty(stWindowsName) == false)
				{
					FontStyle lStyle = GetFontStyle();
					if(bItalic)
					{
						lStyle |= FontStyle.Italic;
					}
					
					// If creating the weight face with this style throws, it is retried as Bold
					// (keeping italic), then the base Windows face is used with the selected
					// style.
					try
					{
						_colorFont.Font = new Font(stWindowsName,size,lStyle,GraphicsUnit.Point);
					}
					catch
					{
						lStyle = FontStyle.Bold;
						if(bItalic)
						{
							lStyle |= FontStyle.Italic;
						}
						try
						{
							_colorFont.Font = new Font(stWindowsName,size,lStyle,GraphicsUnit.Point);
						}
						catch
						{
							// third try for default with selected values
							_colorFont.Font = new Font(_colorFont.WindowsFontName,size,GetFontStyle(),GraphicsUnit.Point);
						}
					}
				}
				else
				{
					_colorFont.Font = new Font(_colorFont.WindowsFontName,size,GetFontStyle(),GraphicsUnit.Point);
				}
			}
			else
			{
				_colorFont.Font = new Font(_colorFont.FontName,size,GetFontStyle(),GraphicsUnit.Point);
			}
			// The example box previews whichever font was built.
			_tbExample.Font = _colorFont.Font;
		}

		/// <summary>
		/// Sizes arrive as one '|'-separated string. On init, an entry is selected when it equals
		/// the current point size or that size rounded, and a later match overrides an earlier one.
		/// For example, with a 10.5 pt font and '8|10|12', nothing matches exactly; Math.Round
		/// gives 10 (midpoint to even), so '10' is selected. Entries that do not parse are listed
		/// but never preselected.
		/// </summary>
		private void FillSizes(String stSizes,bool bInit)
		{
			String[] sizes = stSizes.Split('|');
			_lbvFontSize.Items.Clear();
			foreach(String stSize in sizes)
			{
				_lbvFontSize.Items.Add(stSize);
				double fSize = 0;
				if(double.TryParse(stSize,out fSize) == true)
				{
					if(bInit == true && Math.Abs(fSize - _colorFont.Font.SizeInPoints) < 0.0001)
					{
						_lbvFontSize.SelectedIndex = _lbvFontSize.Items.Count - 1;
					}
					else if(bInit == true && Math.Abs(fSize - Math.Round(_colorFont.Font.SizeInPoints)) < 0.0001)
					{
						_lbvFontSize.SelectedIndex = _lbvFontSize.Items.Count - 1;
					}
				}
			}
		}

		/// <summary>
		/// Returns the localized text for an id in Strings; callers treat a null or empty result as
		/// no translation and show the raw name instead.
		/// </summary>
		private string GetResourceString(String id)
		{
			return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), id);
		}

		/// <summary>
		/// Builds a key from the current font to preselect a style. Bold | Italic gives 'Bold,
		/// Italic'; removing commas and turning spaces into underscores gives 'Bold_Italic', which
		/// is matched case-insensitively against each raw style name. A set weight or effect flag
		/// replaces that key, so Medium | Italic becomes 'medium_italic'.
		/// </summary>
		private void FillStyles(String stStyles,bool bInit)
		{
			String[] styles = stStyles.Split('|');
			_lbvFontStyle.Items.Clear();
			
			String stStyle = String.Empty;
			if(bInit)
			{
				stStyle = _colorFont.Font.Style.ToString();
				stStyle = stStyle.Replace(",","");
				stStyle = stStyle.Replace(" ","_");
				if(_additionalFontStyle != FontStyleFlags.Regular)
				{
                    if((_additionalFontStyle & FontStyleFlags.Light) == FontStyleFlags.Light)
					{
						stStyle = "light";
					}
                    else if ((_additionalFontStyle & FontStyleFlags.Medium) == FontStyleFlags.Medium)
					{
						stStyle = "medium";
					}
                    else if ((_additionalFontStyle & FontStyleFlags.Black) == FontStyleFlags.Black)
					{
						stStyle = "black";
					}
                    else if ((_additionalFontStyle & FontStyleFlags.CrossedOut) == FontStyleFlags.CrossedOut)
                    {
                        stStyle = "CrossedOut";
                    }
                    else if ((_additionalFontStyle & FontStyleFlags.Inverted) == FontStyleFlags.Inverted)
                    {
                        stStyle = "Inverted";
                    }
                    else if ((_additionalFontStyle & FontStyleFlags.FlashInverted) == FontStyleFlags.FlashInverted)
                    {
                        stStyle = "FlashInverted";
                    }
                    else if ((_additionalFontStyle & FontStyleFlags.FlashHidden) == FontStyleFlags.FlashHidden)
                    {
                        stStyle = "FlashHidden";
                    }
                    if ((_additionalFontStyle & FontStyleFlags.Italic) == FontStyleFlags.Italic)
                    {
                        stStyle += "_italic";
                    }
				}
			}
			foreach(String stStyle2 in styles)
			{
				String display = stStyle2;
                // The list shows the 'font_' resource text, and GetFontStyle later compares that
                // displayed text, not the raw name.
                string strFontChange = GetResourceString("font_" + stStyle2);

                display = String.IsNullOrEmpty(strFontChange) ? stStyle2 : strFontChange;
				
				_lbvFontStyle.Items.Add(display);
				
				if(bInit == true && String.Compare(stStyle2,stStyle,true) == 0)
				{
					_lbvFontStyle.SelectedIndex = _lbvFontStyle.Items.Count - 1;
				}
			}
		}

		private void FillScripts(IEnumerable<ICharacterSet> charSets,bool bInit)
		{
			// Lists character sets by their "script_" resource or raw name; on init the one of
			// ScriptIdentification is selected.
			_cbScript.Items.Clear();
			_scriptIds.Clear();

			foreach (ICharacterSet charSet in charSets)
			{
				String stScript2 = GetResourceString("script_" + charSet.Name);
				String display = String.IsNullOrEmpty(stScript2) ? charSet.Name : stScript2;
				
				_cbScript.Items.Add(display);
				// Kept parallel with the combo items so OnFormClosing can map the selected index
				// back to an identification.
				_scriptIds.Add(charSet.Identification);
				if(bInit && charSet.Identification == _iScriptIdentification)
				{
					_cbScript.SelectedIndex = _cbScript.Items.Count - 1;
				}
			}
		}
		
		#endregion

		#region Public Methods/Properties

		/// <summary>
		/// get- or set method for the font view to edit
		/// </summary>
		public ColorFontView ColorFontView
		{
			get{return _colorFont;}
			set
			{
				// The dialog edits a clone, so the caller's object changes only if the caller
				// reads ColorFontView back.
				_colorFont = (ColorFontView)value.Clone();	
				if(String.IsNullOrEmpty(_colorFont.FontName))
				{
					// An empty FontName falls back to the Font's own name so the list lookup has
					// something to match.
					_colorFont.FontName = _colorFont.Font.Name;
				}
				// The guard stops selections made during the fill from running their handlers. The
				// color is applied afterwards, once _colorFont is set for the color change
				// handler.
				_bInInit = true;
				ChangeSelection(INIT);
				_colorPicker.Color = _colorFont.Color;
				_bInInit = false;
			}
		}

		public bool HideFontColor
		{
			set
			{
				// This only hides the controls; assigning false leaves their visibility unchanged.
				if (value)
				{
					_colorPicker.Visible = false;
					_gbColor.Visible = false;
				}
			}
		}

		public ColorFontView ColorFontViewInPixels
		{
			get
			{
				ColorFontView fontView = (ColorFontView)_colorFont.Clone();
				// Point sizes are converted to pixel units with Utilities.FontSizePt2Px; fonts in
				// any other unit are returned as cloned.
				if(fontView.Font.Unit == GraphicsUnit.Point)
				{
					fontView.Font = new Font(fontView.Font.Name,Utilities.FontSizePt2Px(fontView.Font.Size),fontView.Font.Style,GraphicsUnit.Pixel);
				}
				
				return fontView;
			}
		}		
		#endregion

		#region Event Handlers

		private void _lbvFont_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(_bInInit == true)
			{
				return;
			}
			
			// Set here because ChangeSelection refills the style, size and script lists, and their
			// selection events must not recurse.
			_bInInit = true;
			ChangeSelection(FONT_LIST);
			_bInInit = false;
		}

		private void _lbvFontStyle_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_bInInit == true)
			{
				return;
			}

			// Style and size changes only re-check OK and rebuild the preview; they refill no
			// lists, so no guard is set.
			ChangeSelection(FONT_STYLE_LIST);
		}

		private void _lbvFontSize_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_bInInit == true)
			{
				return;
			}

			ChangeSelection(FONT_SIZE_LIST);
		}

		private void _colorPicker_SelectedColorChanged(object sender, System.EventArgs e)
		{
			// The picker can fire before ColorFontView has been assigned.
			if(_colorFont != null)
			{
				_colorFont.Color = _colorPicker.Color;
			}
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			// Effects are written back only on OK and only when shown: both bits are cleared
			// first, then set from the check boxes, and other flags are kept.
			if(DialogResult == DialogResult.OK && _cbInverted.Visible)
			{
				_additionalFontStyle &= ~(FontStyleFlags.Inverted | FontStyleFlags.CrossedOut);
				if(_cbInverted.Checked)
				{
					_additionalFontStyle |= FontStyleFlags.Inverted;
				}
				if(_cbCrossedOut.Checked)
				{
					_additionalFontStyle |= FontStyleFlags.CrossedOut;
				}
			}
			if(DialogResult == DialogResult.OK && _cbScript.Visible && _cbScript.SelectedIndex >= 0)
			{
				// _scriptIds runs parallel to the combo items, so the selected index yields the
				// chosen identification.
				_iScriptIdentification = _scriptIds[_cbScript.SelectedIndex];
			}
			base.OnFormClosing(e);
		}
		#endregion		
	}	
	#endregion
}
