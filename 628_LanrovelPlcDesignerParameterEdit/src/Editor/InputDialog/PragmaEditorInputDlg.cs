using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.Resources;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Model;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Properties;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputDialog
{
  internal partial class PragmaEditorInputDlg : Form
  {
    /// <summary>
    /// Make it possible to change the state of control for different access types (read / write).
    /// </summary>
    private bool ignoreDataChanged;
    /// <summary>
    /// Stores the state of control element to detect a change
    /// </summary>
    private bool oldSelectionLimit, oldSelectionEnum, oldSelectionBitCoded;
    /// <summary>
    /// control, which stores the unitfactor
    /// </summary>
    private IScaleFactor scaleFactor;
    //--------------------------
    // store original position of controls for access type read / write

    /// <summary>
    /// Receive the original position of pnIndex to change it
    /// </summary>
    private System.Drawing.Point posPnIndexRwAccess;
		/// <summary>
		/// Receive the original position of picArrowIndex to change it
		/// </summary>
		private System.Drawing.Point posPicArrowIndexRwAccess;
		/// <summary>
		/// Receive the original position of picArrowVariable to change it
		/// </summary>
		private System.Drawing.Point posPicArrowVariableRwAccess;
    /// <summary>
    /// Receive the original position of pnDefaultValue to change it
    /// </summary>
    private System.Drawing.Point posPnDefaultValueRwAccess;
		/// <summary>
		/// Receive the original position of pnFactor to change it
		/// </summary>
		private System.Drawing.Point posPnFactorRwAccess;
		/// <summary>
		/// Receive the original position of pnParaType to change it
		/// </summary>
		private System.Drawing.Point posPnParaTypeRwAccess;
    //----------------

    #region ValidateInput
    bool hasErrorDefaultValue;
    bool hasErrorIndexOffset;
    bool hasErrorSubIndex;
    #endregion
    //----------------

    #region SetMenuItem
    string[] enumsMenu;
    #endregion

    private bool dialogIsDisabled;

    internal LanrovelParamTemplateExt ParTemplExt { get; private set; }
    internal LanrovelParamExist ParamExist { get; private set; }

    /// <summary>
    /// Constructor of this class
    /// </summary>
    public PragmaEditorInputDlg()
    {
      InitializeComponent();
      gbAttributeInternal.Visible = Common.LanrovelHelper.Is_TaLanrovelOn_ArgSet();
    }

    /// <summary>
    /// Initilize the Dialog with the data that belongs to the selected parameterobject
    /// </summary>
    /// <param name="enabled"></param>
    /// <param name="parTemplExt">Informations of the Parametertemplate</param>
    /// <param name="paramExist">Informations of the Parameter</param>
    /// <param name="allVariableNamesFromDutOrFb">List with the possible variables
    /// that could be associated with the Parameter</param>
    internal void Init(bool enabled, LanrovelParamTemplateExt parTemplExt, LanrovelParamExist paramExist, List<string> allVariableNamesFromDutOrFb)
    {
      dialogIsDisabled = enabled == false;
      if (parTemplExt == null)
        return;
      ParTemplExt = parTemplExt;
      ParamExist = paramExist;
      // receive original position of controls
      posPnIndexRwAccess = pnIndex.Location;
      // Together with pnIndex above, these positions must be captured before the access switch
      // below. The read-only case moves the controls, and SetControlsToWriteAccess later restores
      // exactly these values.
      posPicArrowIndexRwAccess = picArrowIndex.Location;
      posPicArrowVariableRwAccess = picArrowVariable.Location;
      posPnDefaultValueRwAccess = pnDefaultValue.Location;
      posPnFactorRwAccess = pnFactor.Location;
      posPnParaTypeRwAccess = pnParaType.Location;

      // Both arrows share one spot, so the access layouts only toggle their visibility to swap the
      // image.
      picArrowVarUp.Location = picArrowVarDown.Location;

      try
      {
        // While this flag is set, ContentChanged, ParameterType_CheckedChanged and
        // cbAccess_SelectedIndexChanged do nothing, and SetButtonOkState returns early, so filling
        // the fields does not count as a user change.
        ignoreDataChanged = true;
        // Set the fields in the dialog
        tbDisplayName.Text = ParTemplExt.DisplayName;
        tbDisplayNameDE.Text = ParTemplExt.DisplayName_DE;

        // IndexOffset und SubIndex
        // WORD, Min 0, Max 255
        tbIndexOffset.InitWithCheck("WORD", "0", "255", ParTemplExt.IndexOffset);
        tbIndexOffset.Text = ParTemplExt.IndexOffset;
        tbSubIndex.InitWithCheck("BYTE", "0", "255", ParTemplExt.SubIndex);
        tbSubIndex.Text = ParTemplExt.SubIndex;

        //Set DefaultValue with Min/Max-Values
        Helper.GetLimitsOfVariableType(out double minValue, out double maxValue, ParTemplExt.OriginalType);
        // Limits are formatted with en-US culture, matching the culture passed for parsing, so a
        // limit such as 1.5 is written with a dot on any system culture.
        tbDefaultValue.InitWithCheck(ParTemplExt.OriginalType.ToString().ToUpper(),
                                     minValue.ToString(Helper.CultureInfoEnUs),
                                     maxValue.ToString(Helper.CultureInfoEnUs),
                                     ParTemplExt.DefaultValue,
                                     Helper.CultureInfoEnUs);
        tbDefaultValue.Text = ParTemplExt.DefaultValue;

        tbDataType.Text = ParTemplExt.OriginalType.ToString();

        tbUnit.Text = ParTemplExt.Unit;
        tbUnitDE.Text = ParTemplExt.Unit_DE;

        if (enabled)
        {
          variableInputCtrl.Init(APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, ParTemplExt.ObjectGuid),
                                 allVariableNamesFromDutOrFb, ParTemplExt.VariableName);
        }
        else
        {
          // In a disabled dialog the variable picker is swapped for a plain TextBox that only
          // shows the stored name.
          var txtBox = new TextBox()
          {
            Left = variableInputCtrl.Left,
            Top = variableInputCtrl.Top,
            Width = variableInputCtrl.Width,
            Height = variableInputCtrl.Height,
            Text = ParTemplExt.VariableName
          };
          // replace Control varibale
          var parent = variableInputCtrl.Parent;
          parent.Controls.Remove(variableInputCtrl);
          parent.Controls.Add(txtBox);
        }

        // This only checks boxes and never clears them, so it relies on all attribute boxes
        // starting unchecked.
        Attributes = ParTemplExt.Attributes;

        cbAccess.DrawItem += CbAccess_DrawItem;
        // select access type
        switch (ParTemplExt.Access.ToLower())
        {
          // read / write
          case "rw":
          // "wo" is shown as read/write, and OnClosed saves index 0 as "rw", so a "wo" access
          // becomes "rw" once the dialog is confirmed.
          case "wo":
            cbAccess.SelectedIndex = 0;
            break;

          // read only
          case "ro":
            cbAccess.SelectedIndex = 1;
            // Called directly because cbAccess_SelectedIndexChanged is suppressed during Init. It
            // must run after Attributes is set above, since it unchecks ch_P and a stored P
            // attribute is dropped for read-only parameters.
            SetControlsToReadAccess();
            break;

          // default => read / write
          default:
            cbAccess.SelectedIndex = 0;
            break;
        }

        //LimitationEditor initialisieren
        limitationCtrl.Init(ParTemplExt.OriginalType, ParTemplExt.MinLimit, ParTemplExt.MaxLimit);

        //BitCodedInfo initialisieren
        tabBitCodedCtrl.Init(ParTemplExt.OriginalType, Helper.GetBitSize(ParTemplExt.OriginalType), new string[] { ParTemplExt.BitCoded, ParTemplExt.BitCoded_DE });

        //Enums initialisieren
        tabEnumInfo.Init(ParTemplExt.OriginalType, new string[] { ParTemplExt.EnumInfo, ParTemplExt.EnumInfo_DE });

        //Jeweils welcher TabPage die ausgewaehlten Optionen hat
        if (!string.IsNullOrEmpty(ParTemplExt.EnumInfo))
        {
          // Priority is enums, then bit-coded, then limits. Exactly one box is checked here,
          // because the mutual-exclusion handler is suppressed during Init.
          chEnumsEnable.Checked = true;
          tabCtrl.SelectedIndex = 1;
        }
        else if (!string.IsNullOrEmpty(ParTemplExt.BitCoded))
        {
          chBitcodedEnable.Checked = true;
          tabCtrl.SelectedIndex = 2;
        }
        else
        {
          chLimitsEnabled.Checked = true;
          tabCtrl.SelectedIndex = 0;
        }

        //Anzeigen oder Verstecken der einzelnen (evt. bearbeiteten) Controls
        limitationCtrl.Visible = oldSelectionLimit = chLimitsEnabled.Checked;
        // The initial selections are kept so OnClosed can treat switching the option type as a
        // change even if no values were edited.
        tabEnumInfo.Visible = oldSelectionEnum = chEnumsEnable.Checked;
        tabBitCodedCtrl.Visible = oldSelectionBitCoded = chBitcodedEnable.Checked;

        // Examples: "1/10" gives "1" and "10"; "5" gives "5" and "1"; empty gives "1" and "1". A
        // part that does not parse is passed on as raw text so the control can show it. The
        // returned validity is not used here.
        CalculateUnitFactor(ParTemplExt.UnitFactor, out string num, out string denom);

        Control selCtrl;
        // The simple control is used only for a numerator of exactly "1" with a denominator it
        // accepts; everything else uses the detailed control.
        if (num == "1" && ScaleFactorSimpleCtrl.IsDenominatorValid(denom))
        {
          selCtrl = new ScaleFactorSimpleCtrl();
        }
        else
        {
          selCtrl = new ScaleFactorDetailsCtrl();
        }

        selCtrl.Dock = DockStyle.Fill;
        pnFactor.Controls.Add(selCtrl);
        scaleFactor = selCtrl as IScaleFactor;

        if (scaleFactor != null)
        {
          // The limits state is passed on, and it is updated again in
          // ParameterType_CheckedChanged.
          scaleFactor.Init(num, denom, chLimitsEnabled.Checked);
          scaleFactor.InputError += ScaleFactor_InputError;
        }

        //----------------------------
        // MenuIndex
        if (ParamExist != null)
        {
          // enumsMenu is only filled when ParamExist exists. Otherwise the menu button is
          // disabled, so btEditMenu_Click and the menu write-back in OnClosed only run with
          // ParamExist set.
          enumsMenu = new[] { ParamExist.MenuItemAttrValue, ParamExist.MenuItemAttrValue_DE };
          menuItem.Init(parTemplExt, paramExist);
          menuItem.InputError += MenuItem_InputError;
        }
        else
          btEditMenu.Enabled = false;

        //Als read-only anzeigen
        if (enabled == false)
        {
          // Read-only view: every top-level control except OK is disabled. Inside pnParaType
          // everything except tabCtrl is disabled, and the three pages are disabled individually,
          // so the tabs can still be switched for viewing.
          foreach (Control ct in Controls)
          {
            // ok-Button is not affected
            if (ct == btOk)
              continue;
            if (pnParaType != null && ct == pnParaType)
            {
              foreach (Control ctParaType in pnParaType.Controls)
              {
                // tabCtrl have to be checked in the following foreach loops
                if (ctParaType != tabCtrl)
                  ctParaType.Enabled = false;
              }
              continue;
            }
            ct.Enabled = false;
          }

          tabPageBitCoded.Enabled = false;
          tabPageLimits.Enabled = false;
          tabPageEnums.Enabled = false;
        }
        ignoreDataChanged = false;
        // Must follow the flag reset, because SetButtonOkState does nothing while
        // ignoreDataChanged is true.
        SetButtonOkState();
      }
      catch (Exception ex)
      {
        APEnvironment.Engine.MessageService.Error(
          string.Format("Sorry: An error occurs in methode PragmaEditorInputDlg.OnHandleCreated\n\nError Message:\n{0}", ex.Message));
      }
    }

    void CbAccess_DrawItem(object sender, DrawItemEventArgs e)
    {
      e.Graphics.DrawString("Hello", cbAccess.Font, SystemBrushes.ControlText, e.Bounds);
    }

    protected override void OnClosed(EventArgs e)
    {
      // Only OK writes back. Any other result leaves ParTemplExt and ParamExist untouched.
      if (DialogResult != DialogResult.OK)
      {
        base.OnClosed(e);
        return;
      }

      try
      {
        if (oldSelectionLimit != chLimitsEnabled.Checked || oldSelectionEnum != chEnumsEnable.Checked || oldSelectionBitCoded != chBitcodedEnable.Checked)
          IsChanged = true;

        ParTemplExt.DisplayName = tbDisplayName.Text;
        ParTemplExt.DisplayName_DE = tbDisplayNameDE.Text;
        // no further check needed here; would have been in the validating part of the textbox
        ParTemplExt.IndexOffset = tbIndexOffset.Text;
        ParTemplExt.SubIndex = tbSubIndex.Text;

        // Always stored as "numerator/denominator", for example "3/4", and also "1/1" for no
        // scaling.
        ParTemplExt.UnitFactor = scaleFactor.Numerator + "/" + scaleFactor.Denominator;
        if (scaleFactor.IsChanged)
          IsChanged = true;

        ParTemplExt.DefaultValue = tbDefaultValue.Text;
        ParTemplExt.Unit = tbUnit.Text;
        ParTemplExt.Unit_DE = tbUnitDE.Text;

        ParTemplExt.VariableName = variableInputCtrl.Variable;

        ParTemplExt.Attributes = Attributes;

        // Limits, enums and bit-coded values are exclusive. A checked option keeps its previous
        // values unless its control reports a change, and an unchecked option is cleared to empty
        // strings.
        if (chLimitsEnabled.Checked)
        {
          if (limitationCtrl.IsChanged)
          {
            string minLimitNew, maxLimitNew;
            limitationCtrl.GetLimitValues(out minLimitNew, out maxLimitNew);
            ParTemplExt.MinLimit = minLimitNew;
            ParTemplExt.MaxLimit = maxLimitNew;
            IsChanged = true;
          }
        }
        else
        {
          ParTemplExt.MinLimit = "";
          ParTemplExt.MaxLimit = "";
        }


        if (chEnumsEnable.Checked)
        {
          if (tabEnumInfo.IsChanged)
          {
            string[] enums = tabEnumInfo.GetEnumValues();
            ParTemplExt.EnumInfo = enums[0];
            ParTemplExt.EnumInfo_DE = enums[1];

            IsChanged = true;
          }
        }
        else
        {
          ParTemplExt.EnumInfo = "";
          ParTemplExt.EnumInfo_DE = "";
        }

        if (chBitcodedEnable.Checked)
        {
          if (tabBitCodedCtrl.IsChanged)
          {
            string[] bitCoded = tabBitCodedCtrl.GetBitCodedValues();

            ParTemplExt.BitCoded = bitCoded[0];
            ParTemplExt.BitCoded_DE = bitCoded[1];
            IsChanged = true;
          }
        }
        else
        {
          ParTemplExt.BitCoded = "";
          ParTemplExt.BitCoded_DE = "";
        }

        // Any index other than 0, including -1, is saved as "ro".
        ParTemplExt.Access = cbAccess.SelectedIndex == 0 ? "rw" : "ro";

        // A menu edit sets only IsChangedMenu, not IsChanged, so callers have to check both.
        if (IsChangedMenu)
        {
          ParamExist.MenuItemAttrValue = enumsMenu[0];
          ParamExist.MenuItemAttrValue_DE = enumsMenu[1];
        }

        if (menuItem.IsChanged)
        {
          IsChanged = true;
          ParTemplExt.MenuItem = menuItem.SelMenuIndex;
        }
      }
      catch (Exception ex)
      {
        APEnvironment.Engine.MessageService.Error(
          string.Format("Sorry: An error occurs in methode PragmaEditorInputDlg.OnClose\n\nError Message:\n{0}", ex.Message));
      }

      base.OnClosed(e);
    }

    public bool IsChanged { get; private set; }
    public bool IsChangedMenu { get; private set; }

    /// <summary>
    /// Erstellt den Attributsstring anhand der ausgewählten Attribute
    /// </summary>
    public String Attributes
    {
      get
      {
        return GetAttributesFromCheckBoxes();
      }
      private set
      {
        SetAttributeCheckBoxes(value);
      }
    }  //propertyAttributes


    /// <summary>
    /// Erstellt den Attributsstring aus den Checkboxen
    /// </summary>
    /// <returns></returns>
    private string GetAttributesFromCheckBoxes()
    {
      String strAttributes = "";

      // The output order is fixed as C;I;P;E;F;O;R;T;M;U;D, whatever the input order was. Example:
      // C, P and T checked gives "C;P;T". With nothing checked the result is "".
      if (ch_C.Checked) strAttributes += ";C";
      if (ch_I.Checked) strAttributes += ";I";
      if (ch_P.Checked) strAttributes += ";P";
      if (ch_E.Checked) strAttributes += ";E";
      if (ch_F.Checked) strAttributes += ";F";
      if (ch_O.Checked) strAttributes += ";O";
      if (ch_R.Checked) strAttributes += ";R";
      if (ch_T.Checked) strAttributes += ";T";
      if (ch_M.Checked) strAttributes += ";M";
      if (ch_U.Checked) strAttributes += ";U";
      if (ch_D.Checked) strAttributes += ";D";
      if (strAttributes.Length > 0 && strAttributes[0] == ';')
        strAttributes = strAttributes.Substring(1);

      return strAttributes;

    }  //strGetAttributesFromCheckboxes


    /// <summary>
    /// Setzt die CheckBoxen in Abhängigkeit des Attributsstrings
    /// </summary>
    /// <param name="attributes"></param>
    private void SetAttributeCheckBoxes(string attributes)
    {
      if (attributes == null)
        return;
      // Spaces are removed and matching ignores case, so "c; p" checks C and P. Empty or unknown
      // tokens are ignored.
      attributes = attributes.Replace(" ", null);
      var attrSplitted = attributes.Split(';');
      foreach (var attr in attrSplitted)
      {
        switch (attr.ToUpper())
        {
          case "C":
            ch_C.Checked = true;
            break;
          case "I":
            ch_I.Checked = true;
            break;
          case "P":
            ch_P.Checked = true;
            break;
          case "E":
            ch_E.Checked = true;
            break;
          case "F":
            ch_F.Checked = true;
            break;
          case "O":
            ch_O.Checked = true;
            break;
          case "R":
            ch_R.Checked = true;
            break;
          case "T":
            ch_T.Checked = true;
            break;
          case "M":
            ch_M.Checked = true;
            break;
          case "U":
            ch_U.Checked = true;
            break;
          case "D":
            ch_D.Checked = true;
            break;
          default:
            break;
        }//switch
      }//foreach
    }

    /// <summary>
    /// Erstellt aus Zähler und Nenner den TPC-Parameterskalierungsfaktor.
    /// </summary>
    /// <param name="num"></param>
    /// <param name="denom"></param>
    /// <returns></returns>
    private static string ScaleFactor(string num, string denom)
    {
      // Returns "" unless both parts are unsigned integers and the denominator is not 0. Examples:
      // 1/4 gives "0.250000", 10/2 gives "5", and 1/10000000 gives "0" because six decimals round
      // it to zero.
      UInt32 numerator, denominator;
      if (!UInt32.TryParse(num, out numerator) || !UInt32.TryParse(denom, out denominator) || denominator == 0)
        return "";
      double result = (double)numerator / denominator;
      var strResult = string.Format("{0:0.000000}", result);
      if (strResult.EndsWith("000000"))
        return ((UInt32)result).ToString();
      else
        return strResult;
    }

    /// <summary>
    /// UInt32 parsing tolerates surrounding whitespace and normalizes values, so " 03/ 4" yields
    /// "3" and "4". Text without exactly one '/' is parsed whole as the numerator, with "1" as the
    /// denominator. Parsed values are returned only when both parts are valid; for example "abc/4"
    /// yields "abc" and "1" with false.
    /// </summary>
    private bool CalculateUnitFactor(string strValue, out string numerator, out string denorminator)
    {
      numerator = "1";
      denorminator = "1";
      if (string.IsNullOrEmpty(strValue))
        return true;
      var valid = true;
      UInt32 num = 1;
      UInt32 denom = 1;
      var facOperands = strValue.Split('/');

      if (facOperands.Length != 2)
      {
        if (!UInt32.TryParse(strValue, out num))
        {
          numerator = strValue;
          return false;
        }
      }
      else
      {
        if (!UInt32.TryParse(facOperands[0], out num))
        {
          numerator = facOperands[0];
          valid = false;
        }
        if (!UInt32.TryParse(facOperands[1], out denom))
        {
          denorminator = facOperands[1];
          valid = false;
        }
      }

      if (valid == true)
      {
        numerator = num.ToString();
        denorminator = denom.ToString();
      }

      return valid;
    }

    /// <summary>
    /// Positions were changed after loaded components (constructor?)
    /// => position of controls depended on access type read / write
    /// </summary>
    private void SetControlsToWriteAccess()
    {
			// Restores the positions captured in Init and re-anchors to top-left. pnParaType keeps
			// its anchor.
			pnIndex.Location = posPnIndexRwAccess;
			pnIndex.Anchor = AnchorStyles.Top | AnchorStyles.Left;

			picArrowIndex.Location = posPicArrowIndexRwAccess;
			picArrowIndex.Anchor = AnchorStyles.Top | AnchorStyles.Left;

			picArrowVariable.Location = posPicArrowVariableRwAccess;
			picArrowVariable.Anchor = AnchorStyles.Top | AnchorStyles.Left;

			pnDefaultValue.Location = posPnDefaultValueRwAccess;
      pnDefaultValue.Anchor = AnchorStyles.Top | AnchorStyles.Left;

			pnFactor.Location = posPnFactorRwAccess;
			pnFactor.Anchor = AnchorStyles.Top | AnchorStyles.Left;

			pnParaType.Location = posPnParaTypeRwAccess;

      // show only suitable pictures
      picArrowVarDown.Visible = true;
      picArrowVarUp.Visible = !picArrowVarDown.Visible;
		}


		/// <summary>
		/// Positions were changed after loaded components (constructor?)
		/// => position of controls depended on access type read-only
		/// </summary>
		private void SetControlsToReadAccess()
    {
		// The read-only layout chains the controls left to right from the access combo, with
		// 4-pixel gaps and right anchors. pnDefaultValue is right-aligned with pnIndex.
		pnParaType.Left = cbAccess.Left;

		picArrowVariable.Left = pnParaType.Right + 4;
		picArrowVariable.Anchor = AnchorStyles.Top | AnchorStyles.Right;

		pnFactor.Left = picArrowVariable.Right + 4;
		pnFactor.Anchor = AnchorStyles.Top | AnchorStyles.Right;

		picArrowIndex.Left = pnFactor.Right + 4;
		picArrowIndex.Anchor = AnchorStyles.Top | AnchorStyles.Right;

		pnIndex.Left = picArrowIndex.Right + 4;
		pnIndex.Anchor = AnchorStyles.Top | AnchorStyles.Right;

		pnDefaultValue.Left = pnIndex.Right - pnDefaultValue.Width;
		pnDefaultValue.Anchor = AnchorStyles.Top | AnchorStyles.Right;

		// show only suitable pictures
		picArrowVarDown.Visible = false;
      picArrowVarUp.Visible = !picArrowVarDown.Visible;

			// a readonly parameter can't be a write parameter => deselect this checkbox
			ch_P.Checked = false;
    }

    /// <summary>
    /// Diese Prozedur dient zur Kontrolle, ob sich die ausgewählten
    /// Checkboxen auf der File-Tab verändert haben. Da sich diese
    /// direkt auf die Sichtbarkeit der einzelnen Controls (Eingabefelder)
    /// auswirken, muss die Veränderung an die Drop-Down-Boxen weiter gegeben werden
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void ParameterType_CheckedChanged(object sender, EventArgs e)
    {
	  // Setting the other boxes re-enters this handler, and the flag stops the recursion.
	  // Unchecking the active box leaves all three unchecked, and OK then clears limits, enums and
	  // bit-coded values.
	  if (ignoreDataChanged)
	    return;
	  ignoreDataChanged = true;
	  if (sender == chBitcodedEnable)
	  {
	    chLimitsEnabled.Checked = chEnumsEnable.Checked = false;
	  }
	  else if (sender == chEnumsEnable)
	  {
	    chLimitsEnabled.Checked = chBitcodedEnable.Checked = false;
	  }
	  else
	  {
	    chBitcodedEnable.Checked = chEnumsEnable.Checked = false;
	  }

	  //Anzeigen oder Verstecken der einzelnen (evt. bearbeiteten) Controls
	  limitationCtrl.Visible = chLimitsEnabled.Checked;
	  tabEnumInfo.Visible = chEnumsEnable.Checked;
	  tabBitCodedCtrl.Visible = chBitcodedEnable.Checked;
	  scaleFactor.SetLimitsEnabled(chLimitsEnabled.Checked);
	  SetButtonOkState();
	  ignoreDataChanged = false;
    }


    /// <summary>
    /// Checks changes and set field "IsChanged" to true
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void ContentChanged(object sender, EventArgs e)
    {
      if (ignoreDataChanged)
        return;
      IsChanged = true;
    }

    private void cbAccess_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (ignoreDataChanged)
        return;

      IsChanged = true;

      // A selection of -1 falls to the read-only layout.
      switch (cbAccess.SelectedIndex)
      {
        case 0: // read / write
          SetControlsToWriteAccess();
          break;

        default: // read only
          SetControlsToReadAccess();
          break;
      }
    }

    /// <summary>
    /// Init ConfigForm and fill a Listbox with the EnumString of the menu attribute value
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void btEditMenu_Click(object sender, EventArgs e)
    {
      var configMenuForm = new ConfigMenuForm();
      configMenuForm.Init(btEditMenu.Text, enumsMenu);
      configMenuForm.ShowDialog();
      // The edited list is adopted only on OK with a real change. The menu item list is refreshed
      // from the first-language entry.
      if (configMenuForm.DialogResult == DialogResult.OK && configMenuForm.IsChanged)
      {
        IsChangedMenu = true;
        enumsMenu = configMenuForm.GetEnumValues();
        menuItem.UpdateOnNewMenuList(enumsMenu[0]);
      }
    }

    /// <summary>
    /// Prüft beim Beenden der Eingabe im Textfeld DefaultValue, ob dieser Wert innerhalb des Min- und Max-Limits liegt.
    /// Ist dies nicht der Fall wird ein ErrorProvider angeboten
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnValidateInput_DefaultValue(object sender, Common.Gui.TextBoxElreViaStyle.EventArgsValidateInput e)
    {
      // e.IsValid covers the textbox's own type and range check. The limit or enum cross-check
      // below can only add an error, and it is skipped during Init.
      hasErrorDefaultValue = !e.IsValid;
      if (!ignoreDataChanged)
      {
        if (chLimitsEnabled.Checked)
        {
          limitationCtrl.GetCurrentTexts(out var minLimit, out var maxLimit);
          string strValue = tbDefaultValue.CurrentDisplayText;

          // Bool values are compared as "0" and "1", so "TRUE" within limits 0 and 1 passes.
          if (ParTemplExt.OriginalType == TypeClass.Bool)
          {
            strValue = GetDecValueForBoolValue(strValue);
            minLimit = GetDecValueForBoolValue(minLimit);
            maxLimit = GetDecValueForBoolValue(maxLimit);
          }

          if (!Helper.CheckValueOutOfRange(strValue, minLimit, maxLimit, out var strMessage))
          {
            // The external message is set only when the textbox has no error of its own, so its
            // own message is not replaced.
            if (tbDefaultValue.IsValid)
              tbDefaultValue.SetExternalErrorProvider(strMessage);
            hasErrorDefaultValue = true;
          }
          else
            tbDefaultValue.ClearExternalErrorProvider();
        }
        else if (chEnumsEnable.Checked)
        {
          if (!CheckEnumsForDefaultValue())
            hasErrorDefaultValue = true;
        }
      }
      SetButtonOkState();
    }

    private void tbIndexOffset_OnValidateInput(object sender, Common.Gui.TextBoxElreViaStyle.EventArgsValidateInput e)
    {
      hasErrorIndexOffset = !e.IsValid;
      SetButtonOkState();

    }

    private void tbSubIndex_OnValidateInput(object sender, Common.Gui.TextBoxElreViaStyle.EventArgsValidateInput e)
    {
      hasErrorSubIndex = !e.IsValid;
      SetButtonOkState();

    }

    private void ScaleFactor_InputError(object sender, EventArgs e)
    {
      SetButtonOkState();
    }

    private void MenuItem_InputError(object sender, EventArgs e)
    {
      SetButtonOkState();
    }

    private void variableInputCtrl_InputError(object sender, EventArgs e)
    {
      SetButtonOkState();
    }

    private void variableInputCtrl_VariableInputChanged(object sender, EventArgs e)
    {
      IsChanged = true;
      SetButtonOkState();
    }

    private void SetButtonOkState()
    {
      // In a disabled dialog the OK state is never recalculated, and OK keeps its designer state.
      if (ignoreDataChanged || dialogIsDisabled)
        return;

      // Errors of the limits, enum and bit-coded controls count only for the checked option. An
      // empty variable name also blocks OK.
      if (tabEnumInfo.HasError && chEnumsEnable.Checked ||
          tabBitCodedCtrl.HasError && chBitcodedEnable.Checked ||
          limitationCtrl.HasError && chLimitsEnabled.Checked ||
          hasErrorDefaultValue || hasErrorIndexOffset || hasErrorSubIndex ||
          scaleFactor != null && scaleFactor.HasError ||
          menuItem.HasError ||
          variableInputCtrl.HasError ||
          string.IsNullOrEmpty(variableInputCtrl.Variable))
      {
        btOk.Enabled = false;
      }
      else
      {
        btOk.Enabled = true;
      }
    }

    /// <summary>
    /// Prüft beim Beenden der Eingabe im Textfeld DefaultValue, ob bei gesetztem Limits der
    /// DefaultValue innerhalb der Grenzen liegt. Wird die Grenze überschritten, dann wird
    /// eine Errormeldung im Textfeld DefaultValue angezeigt.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void limitationCtrl_InputError(object sender, EventArgs e)
    {
      if (ignoreDataChanged)
        return;

      // Changing the limits re-checks the current default value against them.
      limitationCtrl.GetCurrentTexts(out var minLimit, out var maxLimit);
      string strValue = tbDefaultValue.CurrentDisplayText;

      if (ParTemplExt.OriginalType == TypeClass.Bool)
      {
        //bei TypeClass.BOOL muss der Wert für das Prüfen erst angepasst werden
        //er steht zunächst in UpperCase "FALSE", "TRUE"
        strValue = GetDecValueForBoolValue(strValue);
        minLimit = GetDecValueForBoolValue(minLimit);
        maxLimit = GetDecValueForBoolValue(maxLimit);
      }

      if (!Helper.CheckValueOutOfRange(strValue, minLimit, maxLimit, out var strMessage))
      {
        if (tbDefaultValue.IsValid)
          tbDefaultValue.SetExternalErrorProvider(strMessage);
        hasErrorDefaultValue = true;
      }
      else
      {
        tbDefaultValue.ClearExternalErrorProvider();
        hasErrorDefaultValue = !tbDefaultValue.IsValid;
      }
      SetButtonOkState();
    }

    private void TabEnumInfo_InputError(object sender, EventArgs e)
    {
      if (ignoreDataChanged)
        return;

      hasErrorDefaultValue = !CheckEnumsForDefaultValue();
      SetButtonOkState();
    }

    private bool CheckEnumsForDefaultValue()
    {
      bool found = false;
      // Matching is an exact string compare after trimming, so "05" does not match an enum value
      // "5".
      string strDefaultValue = tbDefaultValue.CurrentDisplayText.Trim(' ');

      if (ParTemplExt.OriginalType == TypeClass.Bool)
        //bei TypeClass.BOOL muss der Wert für das Prüfen erst angepasst werden
        //er steht zunächst in UpperCase "FALSE", "TRUE"
        strDefaultValue = GetDecValueForBoolValue(strDefaultValue);

      foreach (var num in tabEnumInfo.GetSelectionNumbers())
      {
        var checkValue = num;
        if (ParTemplExt.OriginalType == TypeClass.Bool)
          checkValue = GetDecValueForBoolValue(num);
        if (strDefaultValue == checkValue)
        {
          found = true;
          break;
        }//if
      }//foreach
      if (found)
        tbDefaultValue.ClearExternalErrorProvider();
      else
      {
        if (tbDefaultValue.IsValid)
          tbDefaultValue.SetExternalErrorProvider(ResourcesEditor.ErrWrongDefaultValueForEnum);
      }
      return found;
    }

    private static string GetDecValueForBoolValue(string strValue)
    {
      // Anything that is not 0, 1, false or true, including "", maps to "-1", which fails both the
      // range and the enum checks.
      switch (strValue.Trim().ToLower())
      {
        case "0":
          return "0";
        case "1":
          return "1";
        case "false":
          return "0";
        case "true":
          return "1";
        default:
          return "-1";
      }
    }
  }
}
