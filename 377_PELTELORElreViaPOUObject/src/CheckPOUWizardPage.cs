using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.POUObject
{
	#region CheckPOUWizardPage

	/// <summary>
	/// Wizards for CMImplicitChecks.
	/// </summary>
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_f_obj_pous_implicit_check.htm")]
	[AssociatedOnlineHelpTopic("core.frame.overview.chm::/POUs_for_implicit_checks.htm")]
	public class CheckPOUWizardPage : System.Windows.Forms.UserControl, IValidateableControl
	{
		#region data members

		/// <summary>
		/// Frame that holds the five check boxes; InitializeComponent adds them to it and applies
		/// its layout from the resources.
		/// </summary>
		private System.Windows.Forms.GroupBox _typeGroupBox;
		/// <summary>
		/// Read-only text box whose content and placement come from the resources applied in
		/// InitializeComponent; no other code here touches it.
		/// </summary>
		private System.Windows.Forms.TextBox textBox1;
		/// <summary>
		/// One box for all four division functions together; it is disabled only once all four
		/// exist, and SelectedItems expands it into just the variants still missing.
		/// </summary>
		private System.Windows.Forms.CheckBox _cbDivisionChecks;
		/// <summary>
		/// Box for the single bounds function; CheckOfCheckBoxes disables and clears it as soon as
		/// a signature with the bounds attribute is found.
		/// </summary>
		private System.Windows.Forms.CheckBox _cbBoundChecks;
		/// <summary>
		/// Box for the single pointer function; it is disabled and cleared once the pointer
		/// attribute is found on any signature.
		/// </summary>
		private System.Windows.Forms.CheckBox _cbPointerChecks;
		/// <summary>
		/// Box for the signed and unsigned range pair; it stays enabled while either variant is
		/// missing.
		/// </summary>
		private System.Windows.Forms.CheckBox _cbRangeChecks;
		/// <summary>
		/// Designer container; InitializeComponent never assigns it, so it stays null and Dispose
		/// skips it.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Created here rather than in InitializeComponent and never added to Controls; it is
		/// hidden and only holds the name passed to SetName, which ObjectNameControl hands out.
		/// </summary>
		private System.Windows.Forms.Label _nameLabel = new System.Windows.Forms.Label();
		/// <summary>
		/// Box for the signed and unsigned LRange pair; it stays enabled while either variant is
		/// missing.
		/// </summary>
		private System.Windows.Forms.CheckBox _cbLRangeChecks;
		/// <summary>
		/// Maps each of the ten check attribute names to whether some signature of the application
		/// already carries it. CheckOfCheckBoxes writes all ten keys and SelectedItems reads them;
		/// a key that was never written makes the indexer throw KeyNotFoundException.
		/// </summary>
		private Dictionary<string, bool> _existingFunctions = new Dictionary<string, bool>();
        #endregion data members

        #region Constructor, dispose

        /// <summary>
        /// Constructor
        /// </summary>
        public CheckPOUWizardPage()
		{
            // Builds the designer controls; _nameLabel already exists at this point because field
            // initializers run before the constructor body.
            InitializeComponent();
			// The label is not part of the visible layout; it only serves as the object name
			// holder for IValidateableControl.
			_nameLabel.Hide ();
		}

        /// <summary>
        /// Enables the check boxes for the check functions that are not yet declared
        /// in the application.
        /// </summary>
        /// <param name="guidApplication"></param>
        /// <returns></returns>
        public bool CheckOfCheckBoxes(Guid guidApplication)
        {
            // Without a precompile context or a signature list nothing can be compared, so every
            // box is disabled and cleared and false tells the caller that no check function can be
            // offered. This path leaves _existingFunctions as it was, either empty or holding the
            // results of an earlier call.
            IPreCompileContext compileContext = APEnvironment.LanguageModelMgr.GetPrecompileContext(guidApplication);
            if (compileContext == null || compileContext.AllSignatures == null)
            {
                _cbBoundChecks.Enabled = false;
                _cbBoundChecks.Checked = false;
                _cbDivisionChecks.Enabled = false;
                _cbDivisionChecks.Checked = false;
                _cbPointerChecks.Enabled = false;
                _cbPointerChecks.Checked = false;
                _cbRangeChecks.Enabled = false;
                _cbRangeChecks.Checked = false;
                _cbLRangeChecks.Enabled = false;
                _cbLRangeChecks.Checked = false;
                return false;
            }

            // Starts from all boxes enabled and unchecked and all ten attributes marked absent, so
            // a second call for another application keeps nothing from the first.
            _cbBoundChecks.Enabled = true;
            _cbBoundChecks.Checked = false;
            _cbDivisionChecks.Enabled = true;
            _cbDivisionChecks.Checked = false;
            _cbPointerChecks.Enabled = true;
            _cbPointerChecks.Checked = false;
            _cbRangeChecks.Enabled = true;
            _cbRangeChecks.Checked = false;
            _cbLRangeChecks.Enabled = true;
            _cbLRangeChecks.Checked = false;
            _existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_BOUNDS] = false;
            _existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_DIV_INT32] = false;
            _existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_DIV_INT64] = false;
            _existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_DIV_REAL32] = false;
            _existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_DIV_REAL64] = false;
            _existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_POINTER] = false;
            _existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_RANGE_SIGNED] = false;
            _existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_RANGE_UNSIGNED] = false;
            _existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_LRANGE_SIGNED] = false;
            _existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_LRANGE_UNSIGNED] = false;

            // The else-if chain credits each signature only to the first matching attribute in
            // this order. A signature that carries both the bounds attribute and a division
            // attribute marks only bounds.
            foreach (ISignature s in compileContext.AllSignatures)
            {
                if (s.HasAttribute(CompileAttributes.ATTRIBUTE_CHECK_BOUNDS))
                {
                    _existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_BOUNDS] = true;
                }
                else if (s.HasAttribute(CompileAttributes.ATTRIBUTE_CHECK_DIV_INT32))
                {
                    _existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_DIV_INT32] = true;
                }
                else if (s.HasAttribute(CompileAttributes.ATTRIBUTE_CHECK_DIV_INT64))
                {
                    _existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_DIV_INT64] = true;
                }
                else if (s.HasAttribute(CompileAttributes.ATTRIBUTE_CHECK_DIV_REAL32))
                {
                    _existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_DIV_REAL32] = true;
                }
                else if (s.HasAttribute(CompileAttributes.ATTRIBUTE_CHECK_DIV_REAL64))
                {
                    _existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_DIV_REAL64] = true;
                }
                else if (s.HasAttribute(CompileAttributes.ATTRIBUTE_CHECK_POINTER))
                {
                    _existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_POINTER] = true;
                }
                else if (s.HasAttribute(CompileAttributes.ATTRIBUTE_CHECK_RANGE_SIGNED))
                {
                    _existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_RANGE_SIGNED] = true;
                }
                else if (s.HasAttribute(CompileAttributes.ATTRIBUTE_CHECK_RANGE_UNSIGNED))
                {
                    _existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_RANGE_UNSIGNED] = true;
                }
                else if (s.HasAttribute(CompileAttributes.ATTRIBUTE_CHECK_LRANGE_SIGNED))
                {
                    _existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_LRANGE_SIGNED] = true;
                }
                else if (s.HasAttribute(CompileAttributes.ATTRIBUTE_CHECK_LRANGE_UNSIGNED))
                {
                    _existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_LRANGE_UNSIGNED] = true;
                }
            }

            // Single-function checks are disabled as soon as their one function exists.
            if (_existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_BOUNDS] == true)
            {
                _cbBoundChecks.Enabled = false;
                _cbBoundChecks.Checked = false;
            }
            // Division stays available while any of the four variants is missing. For example, if
            // only DIV_INT32 and DIV_REAL32 are found, the box stays enabled, and SelectedItems
            // later yields CheckDivLInt and CheckDivLReal.
            if (_existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_DIV_INT32] == true && _existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_DIV_INT64] == true && _existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_DIV_REAL32] == true && _existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_DIV_REAL64] == true)
            {
                _cbDivisionChecks.Enabled = false;
                _cbDivisionChecks.Checked = false;
            }
            if (_existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_POINTER] == true)
            {
                _cbPointerChecks.Enabled = false;
                _cbPointerChecks.Checked = false;
            }
            // The range pair is disabled only when both signed and unsigned exist. With just the
            // signed one present the box remains, and SelectedItems adds only CheckRangeUnsigned.
            if (_existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_RANGE_SIGNED] == true && _existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_RANGE_UNSIGNED] == true)
            {
                _cbRangeChecks.Enabled = false;
                _cbRangeChecks.Checked = false;
            }
            // Same pairing rule for the LRange variants; each pair must be complete before its box
            // is turned off.
            if (_existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_LRANGE_SIGNED] == true && _existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_LRANGE_UNSIGNED] == true)
            {
                _cbLRangeChecks.Enabled = false;
                _cbLRangeChecks.Checked = false;
            }

            // True when at least one box is still enabled, that is, when at least one check
            // function could still be created for the application.
            return (_cbBoundChecks.Enabled == true || _cbDivisionChecks.Enabled == true || _cbPointerChecks.Enabled == true ||
                    _cbRangeChecks.Enabled == true || _cbRangeChecks.Enabled == true || _cbLRangeChecks.Enabled == true);
        }

		/// <summary>
		/// Builds a new list on each read, in the order bounds, division, pointer, range, LRange.
		/// Within the division group the order is DInt, LInt, Real, LReal, and in the range groups
		/// signed comes before unsigned.
		/// </summary>
		internal List<CheckFunctionSelection> SelectedItems
		{
			get 
			{
				List<CheckFunctionSelection> items = new List<CheckFunctionSelection>();
				// Bounds and pointer need no dictionary lookup, because their boxes are cleared
				// and disabled once the function exists.
				if (_cbBoundChecks.Checked == true)
				{
					items.Add(CheckFunctionSelection.CheckBounds);
				}
				// These lookups need the keys written by CheckOfCheckBoxes; a ticked division box
				// read before that method has passed its null check makes the indexer throw.
				if (_cbDivisionChecks.Checked == true)
				{
                    if (_existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_DIV_INT32] == false)
                    {
                        items.Add(CheckFunctionSelection.CheckDivDInt);
                    }

                    if (_existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_DIV_INT64] == false)
                    {
                        items.Add(CheckFunctionSelection.CheckDivLInt);
                    }

                    if (_existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_DIV_REAL32] == false)
                    {
                        items.Add(CheckFunctionSelection.CheckDivReal);
                    }

                    if (_existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_DIV_REAL64] == false)
                    {
                        items.Add(CheckFunctionSelection.CheckDivLReal);
                    }
				}
				if(_cbPointerChecks.Checked == true)
				{
					items.Add(CheckFunctionSelection.CheckPointer);
				}
				// Same expansion as division: a ticked range box with the signed variant already
				// present yields only CheckRangeUnsigned.
				if(_cbRangeChecks.Checked == true)
				{
                    if (_existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_RANGE_SIGNED] == false)
                    {
                        items.Add(CheckFunctionSelection.CheckRangeSigned);
                    }

                    if (_existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_RANGE_UNSIGNED] == false)
                    {
                        items.Add(CheckFunctionSelection.CheckRangeUnsigned);
                    }
				}
				if(_cbLRangeChecks.Checked == true)
				{
                    if (_existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_LRANGE_SIGNED] == false)
                    {
                        items.Add(CheckFunctionSelection.CheckLRangeSigned);
                    }

                    if (_existingFunctions[CompileAttributes.ATTRIBUTE_CHECK_LRANGE_UNSIGNED] == false)
                    {
                        items.Add(CheckFunctionSelection.CheckLRangeUnsigned);
                    }
				}
				return items;
			}
		}

        #region IValidateableControl Members

        /// <summary>
        /// validate a wizard-page
        /// </summary>
        /// <param name="stMessage"></param>
        /// <param name="failedControl"></param>
        /// <returns></returns>
        public bool Validate(ref string stMessage, ref Control failedControl)
        {
            // The page holds no input that could be invalid, so it accepts every time and leaves
            // stMessage and failedControl untouched.
            return true;
        }

        /// <summary>
        /// ObjectNameControl
        /// </summary>
        public Control ObjectNameControl
        {
            get
            {
                // Returns the hidden label, whose text is whatever SetName last stored.
                return _nameLabel;
            }
        }

		/// <summary>
		/// SetName
		/// </summary>
		/// <param name="stName"></param>
		public void SetName (string stName)
		{
			// Only stores the text on the hidden label; nothing else on the page reacts to it.
			_nameLabel.Text = stName;
		}
        #endregion


        #endregion Constructor, dispose and IValidatable Members

        #region Dispose and designer code

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose ( bool disposing )
		{
			// The container is released only on an explicit Dispose call, where disposing is true;
			// the base call runs in both cases.
			if ( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        /// <summary>
        /// OnLoad
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            // Adds nothing to the base behaviour, so the Load event is raised as usual.
            base.OnLoad(e);
        }

		#region Component Designer generated code
        /// <summary>
        /// Initialize the component
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CheckPOUWizardPage));
            this._typeGroupBox = new System.Windows.Forms.GroupBox();
            this._cbLRangeChecks = new System.Windows.Forms.CheckBox();
            this._cbPointerChecks = new System.Windows.Forms.CheckBox();
            this._cbRangeChecks = new System.Windows.Forms.CheckBox();
            this._cbDivisionChecks = new System.Windows.Forms.CheckBox();
            this._cbBoundChecks = new System.Windows.Forms.CheckBox();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this._typeGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // _typeGroupBox
            // 
            this._typeGroupBox.Controls.Add(this._cbLRangeChecks);
            this._typeGroupBox.Controls.Add(this._cbPointerChecks);
            this._typeGroupBox.Controls.Add(this._cbRangeChecks);
            this._typeGroupBox.Controls.Add(this._cbDivisionChecks);
            this._typeGroupBox.Controls.Add(this._cbBoundChecks);
            resources.ApplyResources(this._typeGroupBox, "_typeGroupBox");
            this._typeGroupBox.Name = "_typeGroupBox";
            this._typeGroupBox.TabStop = false;
            // 
            // _cbLRangeChecks
            // 
            resources.ApplyResources(this._cbLRangeChecks, "_cbLRangeChecks");
            this._cbLRangeChecks.Name = "_cbLRangeChecks";
            this._cbLRangeChecks.UseVisualStyleBackColor = true;
            // 
            // _cbPointerChecks
            // 
            resources.ApplyResources(this._cbPointerChecks, "_cbPointerChecks");
            this._cbPointerChecks.Name = "_cbPointerChecks";
            this._cbPointerChecks.UseVisualStyleBackColor = true;
            // 
            // _cbRangeChecks
            // 
            resources.ApplyResources(this._cbRangeChecks, "_cbRangeChecks");
            this._cbRangeChecks.Name = "_cbRangeChecks";
            this._cbRangeChecks.UseVisualStyleBackColor = true;
            // 
            // _cbDivisionChecks
            // 
            resources.ApplyResources(this._cbDivisionChecks, "_cbDivisionChecks");
            this._cbDivisionChecks.Name = "_cbDivisionChecks";
            this._cbDivisionChecks.UseVisualStyleBackColor = true;
            // 
            // _cbBoundChecks
            // 
            resources.ApplyResources(this._cbBoundChecks, "_cbBoundChecks");
            this._cbBoundChecks.Name = "_cbBoundChecks";
            this._cbBoundChecks.UseVisualStyleBackColor = true;
            // 
            // textBox1
            // 
            resources.ApplyResources(this.textBox1, "textBox1");
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            // 
            // CheckPOUWizardPage
            // 
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this._typeGroupBox);
            resources.ApplyResources(this, "$this");
            this.Name = "CheckPOUWizardPage";
            this._typeGroupBox.ResumeLayout(false);
            this._typeGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion

        #endregion

        #region Customization

        /// <summary>
        /// declaration names for the functions
        /// </summary>
        /// <param name="cfs"></param>
        /// <returns></returns>
        internal static string GetFunctionName(CheckFunctionSelection cfs)
        {
            // Maps each selection to the function name that the FUNCTION lines of GetInterfaceText
            // declare; a value not listed yields an empty string.
            switch (cfs)
            {
                case CheckFunctionSelection.CheckBounds:
                    return "CheckBounds";
                case CheckFunctionSelection.CheckPointer:
                    return "CheckPointer";
                case CheckFunctionSelection.CheckRangeUnsigned:
                    return "CheckRangeUnsigned";
                case CheckFunctionSelection.CheckRangeSigned:
                    return "CheckRangeSigned";
                case CheckFunctionSelection.CheckLRangeUnsigned:
                    return "CheckLRangeUnsigned";
                case CheckFunctionSelection.CheckLRangeSigned:
                    return "CheckLRangeSigned";
                case CheckFunctionSelection.CheckDivLReal:
                    return "CheckDivLReal";
                case CheckFunctionSelection.CheckDivReal:
                    return "CheckDivReal";
                case CheckFunctionSelection.CheckDivLInt:
                    return "CheckDivLInt";
                case CheckFunctionSelection.CheckDivDInt:
                    return "CheckDivDInt";
                default:
                    return "";
            }
        }

        private static string FormatAttribute(string stName)
        {
            return string.Format("attribute '{0}'", stName);
        }

        private static string FormatAttribute(string stName, string stValue)
        {
            return string.Format("attribute '{0}' := '{1}'", stName, stValue);
        }

        /// <summary>
        /// Lazily yields two attributes per selection: the signature-flag attribute carrying
        /// AllowFlags as an integer, then the check attribute that CheckOfCheckBoxes searches for.
        /// A selection not listed yields nothing. The pairing of selections to attributes here must
        /// match the keys used in CheckOfCheckBoxes and SelectedItems, or a created function would
        /// not be found on the next scan.
        /// </summary>
        private static IEnumerable<string> _GetInterfaceAttributes(CheckFunctionSelection cfs)
        {
            switch (cfs)
            {
                case CheckFunctionSelection.CheckBounds:
                    yield return FormatAttribute(CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG,
                        ((int)SignatureFlags.AllowFlags).ToString());
                    yield return FormatAttribute(CompileAttributes.ATTRIBUTE_CHECK_BOUNDS);
                    break;
                case CheckFunctionSelection.CheckPointer:
                    yield return FormatAttribute(CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG,
                        ((int)SignatureFlags.AllowFlags).ToString());
                    yield return FormatAttribute(CompileAttributes.ATTRIBUTE_CHECK_POINTER);
                    break;
                case CheckFunctionSelection.CheckRangeUnsigned:
                    yield return FormatAttribute(CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG,
                        ((int)SignatureFlags.AllowFlags).ToString());
                    yield return FormatAttribute(CompileAttributes.ATTRIBUTE_CHECK_RANGE_UNSIGNED);
                    break;
                case CheckFunctionSelection.CheckRangeSigned:
                    yield return FormatAttribute(CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG,
                        ((int)SignatureFlags.AllowFlags).ToString());
                    yield return FormatAttribute(CompileAttributes.ATTRIBUTE_CHECK_RANGE_SIGNED);
                    break;
                case CheckFunctionSelection.CheckLRangeUnsigned:
                    yield return FormatAttribute(CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG,
                        ((int)SignatureFlags.AllowFlags).ToString());
                    yield return FormatAttribute(CompileAttributes.ATTRIBUTE_CHECK_LRANGE_UNSIGNED);
                    break;
                case CheckFunctionSelection.CheckLRangeSigned:
                    yield return FormatAttribute(CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG,
                        ((int)SignatureFlags.AllowFlags).ToString());
                    yield return FormatAttribute(CompileAttributes.ATTRIBUTE_CHECK_LRANGE_SIGNED);
                    break;
                case CheckFunctionSelection.CheckDivLReal:
                    yield return FormatAttribute(CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG,
                        ((int)SignatureFlags.AllowFlags).ToString());
                    yield return FormatAttribute(CompileAttributes.ATTRIBUTE_CHECK_DIV_REAL64);
                    break;
                case CheckFunctionSelection.CheckDivReal:
                    yield return FormatAttribute(CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG,
                        ((int)SignatureFlags.AllowFlags).ToString());
                    yield return FormatAttribute(CompileAttributes.ATTRIBUTE_CHECK_DIV_REAL32);
                    break;
                case CheckFunctionSelection.CheckDivLInt:
                    yield return FormatAttribute(CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG,
                        ((int)SignatureFlags.AllowFlags).ToString());
                    yield return FormatAttribute(CompileAttributes.ATTRIBUTE_CHECK_DIV_INT64);
                    break;
                case CheckFunctionSelection.CheckDivDInt:
                    yield return FormatAttribute(CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG,
                        ((int)SignatureFlags.AllowFlags).ToString());
                    yield return FormatAttribute(CompileAttributes.ATTRIBUTE_CHECK_DIV_INT32);
                    break;
            }
        }

        /// <summary>
        /// declaration with attribute for the function
        /// </summary>
        /// <param name="cfs"></param>
        /// <returns></returns>
        internal static string GetInterfaceAttributes(CheckFunctionSelection cfs)
        {
            string stAttrib = string.Empty;
            foreach (string stAttribute in _GetInterfaceAttributes(cfs))
            {
                stAttrib += '{' + stAttribute + "}\r\n";
            }
            return stAttrib;
        }

        internal static IEnumerable<IStatement> GetInterfaceAttributes(ILanguageModelBuilder3 builder, CheckFunctionSelection cfs)
        {
            foreach (string stAttribute in _GetInterfaceAttributes(cfs))
            {
                yield return builder.CreatePragmaStatement2(null, stAttribute);
            }
        }

        /// <summary>
        /// OEMCustomization key for the declaration part
        /// </summary>
        /// <param name="cfs"></param>
        /// <returns></returns>
        internal static string GetCheckFunctionInterfaceCustomizationKey(CheckFunctionSelection cfs)
        {
            // Key in the "POUObject" customization section that GetInterfaceText uses to find a
            // replacement declaration. The division keys name the data width, so CheckDivDInt maps
            // to the Int32 key and CheckDivLReal to the Real64 key.
            switch (cfs)
            {
                case CheckFunctionSelection.CheckBounds:
                    return "CheckBoundsInterface";
                case CheckFunctionSelection.CheckPointer:
                    return "CheckPointerInterface";
                case CheckFunctionSelection.CheckRangeUnsigned:
                    return "CheckRangeUnsignedInterface";
                case CheckFunctionSelection.CheckRangeSigned:
                    return "CheckRangeSignedInterface";
                case CheckFunctionSelection.CheckLRangeUnsigned:
                    return "CheckLRangeUnsignedInterface";
                case CheckFunctionSelection.CheckLRangeSigned:
                    return "CheckLRangeSignedInterface";
                case CheckFunctionSelection.CheckDivLReal:
                    return "CheckDivReal64Interface";
                case CheckFunctionSelection.CheckDivReal:
                    return "CheckDivReal32Interface";
                case CheckFunctionSelection.CheckDivLInt:
                    return "CheckDivInt64Interface";
                case CheckFunctionSelection.CheckDivDInt:
                    return "CheckDivInt32Interface";
                default:
                    return "";
            }
        }

        /// <summary>
        /// OEMCustomization key for the implementation part
        /// </summary>
        /// <param name="cfs"></param>
        /// <returns></returns>
        internal static string GetCheckFunctionImplementationCustomizationKey(CheckFunctionSelection cfs)
        {
            // Implementation counterpart of the interface keys, read by
            // GetDefaultImplementationText with the same width naming for division.
            switch (cfs)
            {
                case CheckFunctionSelection.CheckBounds:
                    return "CheckBoundsImplementation";
                case CheckFunctionSelection.CheckPointer:
                    return "CheckPointerImplementation";
                case CheckFunctionSelection.CheckRangeUnsigned:
                    return "CheckRangeUnsignedImplementation";
                case CheckFunctionSelection.CheckRangeSigned:
                    return "CheckRangeSignedImplementation";
                case CheckFunctionSelection.CheckLRangeUnsigned:
                    return "CheckLRangeUnsignedImplementation";
                case CheckFunctionSelection.CheckLRangeSigned:
                    return "CheckLRangeSignedImplementation";
                case CheckFunctionSelection.CheckDivLReal:
                    return "CheckDivReal64Implementation";
                case CheckFunctionSelection.CheckDivReal:
                    return "CheckDivReal32Implementation";
                case CheckFunctionSelection.CheckDivLInt:
                    return "CheckDivInt64Implementation";
                case CheckFunctionSelection.CheckDivDInt:
                    return "CheckDivInt32Implementation";
                default:
                    return "";
            }
        }

        /// <summary>
        /// interface part of the specified implicit check function
        /// </summary>
        /// <param name="cfs"></param>
        /// <returns></returns>
        /// <remarks>
        /// CheckPointer
        /// signature starts with 'FUNCTION CheckPointer : POINTER TO BYTE\r\n'
        /// </remarks>
        internal static string GetInterfaceText(CheckFunctionSelection cfs)
        {
            // A customized declaration replaces the whole text, including the warning header that
            // every built-in variant starts with.
            if(APEnvironment.Engine.OEMCustomization.HasValue("POUObject", GetCheckFunctionInterfaceCustomizationKey(cfs)))
            {
                return APEnvironment.Engine.OEMCustomization.GetStringValue("POUObject", GetCheckFunctionInterfaceCustomizationKey(cfs));
            }
            // Every built-in declaration below begins with this localized line followed by CRLF.
            string stMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ImplicitWarning") + "\r\n";
			switch (cfs)
			{
				case CheckFunctionSelection.CheckBounds:
                    // Only the declaration is returned; the body comes separately from
                    // GetDefaultImplementationText.
                    return stMessage + "FUNCTION CheckBounds : DINT\r\nVAR_INPUT\r\n\tindex, lower, upper: DINT;\r\nEND_VAR\r\n";
				
				case CheckFunctionSelection.CheckPointer:
                    // The four placeholders sit in line comments after each input and are filled
                    // with localized descriptions. A literal brace added to this format would have
                    // to be doubled for string.Format.
                    string stFormat = "FUNCTION CheckPointer : POINTER TO BYTE\r\nVAR_INPUT \r\n\tptToTest : POINTER TO BYTE; // {0}\r\n\tiSize : DINT;\t\t        // {1}\r\n\tiGran : DINT;\t\t        // {2}\r\n\tbWrite: BOOL;\t\t        // {3}\r\nEND_VAR\r\n";
                    string stPtToTest = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CP_Comment_ptToTest");
                    string stSize = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CP_Comment_iSize");
                    string stGran = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CP_Comment_iGran");
                    string stWrite = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CP_Comment_bWrite");
                    string stCheckPointer = string.Format(stFormat, stPtToTest, stSize, stGran, stWrite);
                    return stMessage + stCheckPointer;

				case CheckFunctionSelection.CheckRangeUnsigned:
					return stMessage + "FUNCTION CheckRangeUnsigned : UDINT\r\nVAR_INPUT\r\n\tvalue, lower, upper: UDINT;\r\nEND_VAR";

				case CheckFunctionSelection.CheckRangeSigned:
					return stMessage + "FUNCTION CheckRangeSigned : DINT\r\nVAR_INPUT\r\n\tvalue, lower, upper: DINT;\r\nEND_VAR";

                case CheckFunctionSelection.CheckLRangeUnsigned:
                    return stMessage + "FUNCTION CheckLRangeUnsigned : ULINT\r\nVAR_INPUT\r\n\tvalue, lower, upper: ULINT;\r\nEND_VAR";

                case CheckFunctionSelection.CheckLRangeSigned:
                    return stMessage + "FUNCTION CheckLRangeSigned : LINT\r\nVAR_INPUT\r\n\tvalue, lower, upper: LINT;\r\nEND_VAR";

				case CheckFunctionSelection.CheckDivLReal:
					return stMessage + "FUNCTION CheckDivLReal : LREAL\r\nVAR_INPUT\r\n\tdivisor:LREAL;\r\nEND_VAR";

				case CheckFunctionSelection.CheckDivReal:
					return stMessage + "FUNCTION CheckDivReal : REAL\r\nVAR_INPUT\r\n\tdivisor:REAL;\r\nEND_VAR";

				case CheckFunctionSelection.CheckDivLInt:
                    return stMessage + "FUNCTION CheckDivLInt : LINT\r\nVAR_INPUT\r\n\tdivisor:LINT;\r\nEND_VAR";

                case CheckFunctionSelection.CheckDivDInt:
                    return stMessage + "FUNCTION CheckDivDInt : DINT\r\nVAR_INPUT\r\n\tdivisor:DINT;\r\nEND_VAR";

                // A selection not listed gives an empty string, without the warning header.
                default:
					return "";
			}
		}

		/// <summary>
		/// implementation part of the specified implicit check function
		/// </summary>
		/// <param name="cfs"></param>
		/// <returns></returns>
        internal static string GetDefaultImplementationText(CheckFunctionSelection cfs)
		{
            // Same override rule as GetInterfaceText, but with the implementation key.
            if(APEnvironment.Engine.OEMCustomization.HasValue("POUObject", GetCheckFunctionImplementationCustomizationKey(cfs)))
            {
                return APEnvironment.Engine.OEMCustomization.GetStringValue("POUObject", GetCheckFunctionImplementationCustomizationKey(cfs));
            }
            // All three localized strings are fetched before the switch. Each case appends its own
            // text to at most one of them, and CheckPointer uses a fourth resource instead of the
            // general suggestion.
            string stSuggestion = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ImplementationSuggestion") + "\r\n";
            string stAdditionalSuggestionBounds = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "AdditionalImplementationSuggestionForCheckBounds") + "\r\n";
            string stAdditionalSuggestionPointer = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "AdditionalImplementationSuggestionForCheckPointer") + "\r\n";

			switch (cfs)
			{
				case CheckFunctionSelection.CheckBounds:
                    // Clamps index into lower..upper; with lower 0 and upper 9, index 12 returns 9
                    // and index -1 returns 0. The block after (* is commented out in the generated
                    // code, so the exception variant has no effect until the user enables it and
                    // adds the named libraries.
                    return stSuggestion + "IF  index < lower THEN\r\n\tCheckBounds := lower;\r\nELSIF  index > upper THEN\r\n\tCheckBounds := upper;\r\nELSE  \r\n\tCheckBounds := index;\r\nEND_IF\r\n\r\n(*" + stAdditionalSuggestionBounds + "Add CmpApp.library, SysExcept.library and SysTypes2_Itf as newest.\r\nDeclaration:\r\nVAR\r\n    _pApp : POINTER TO CmpApp.APPLICATION;\r\n    _result   : SysTypes.RTS_IEC_RESULT;\r\nEND_VAR\r\n\r\nImplementation:\r\n_pApp := AppGetCurrent(pResult:=ADR(_result));\r\nIF  index < lower THEN\r\n\t\t// one approach would be to simply use the lower bound...\r\n        CheckBounds := lower;\r\n\t\t// ...another approach would be to throw an exception\r\n        IF _pApp <> 0 THEN\r\n                AppGenerateException(pApp:=_pApp, ulException:=RtsExceptions.RTSEXCPT_ARRAYBOUNDS);\r\n        END_IF\r\nELSIF  index > upper THEN\r\n        CheckBounds := upper;\r\n        IF _pApp <> 0 THEN\r\n                AppGenerateException(pApp:=_pApp,   ulException:=RtsExceptions.RTSEXCPT_ARRAYBOUNDS);\r\n        END_IF\r\nELSE  \r\n        CheckBounds := index;\r\nEND_IF\r\n*)\r\n";

				case CheckFunctionSelection.CheckPointer:
                    // Starts with the PointerText resource instead of the suggestion header. The
                    // body returns the pointer unchanged, and the commented block only offers a
                    // place for a breakpoint when the pointer is zero.
                    return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PointerText") + "\r\nCheckPointer := ptToTest;\r\n(*" + stAdditionalSuggestionPointer + "IF ptToTest = 0 THEN\r\n\tptToTest := 0; // You can set a breakpoint at this dummy assignment\r\nEND_IF\r\n*)\r\n";

				case CheckFunctionSelection.CheckRangeUnsigned:
					// Range variants clamp value the same way as CheckBounds; for example value
					// 300 with bounds 0 and 255 returns 255.
					return stSuggestion + "IF (value < lower) THEN\r\n\tCheckRangeUnsigned := lower;\r\nELSIF(value > upper) THEN\r\n\tCheckRangeUnsigned := upper;\r\nELSE\r\n\tCheckRangeUnsigned := value;\r\nEND_IF";

				case CheckFunctionSelection.CheckRangeSigned:
					return stSuggestion + "IF (value < lower) THEN\r\n\tCheckRangeSigned := lower;\r\nELSIF(value > upper) THEN\r\n\tCheckRangeSigned := upper;\r\nELSE\r\n\tCheckRangeSigned := value;\r\nEND_IF";

                case CheckFunctionSelection.CheckLRangeUnsigned:
                    return stSuggestion + "IF (value < lower) THEN\r\n\tCheckLRangeUnsigned := lower;\r\nELSIF(value > upper) THEN\r\n\tCheckLRangeUnsigned := upper;\r\nELSE\r\n\tCheckLRangeUnsigned := value;\r\nEND_IF";

                case CheckFunctionSelection.CheckLRangeSigned:
                    return stSuggestion + "IF (value < lower) THEN\r\n\tCheckLRangeSigned := lower;\r\nELSIF(value > upper) THEN\r\n\tCheckLRangeSigned := upper;\r\nELSE\r\n\tCheckLRangeSigned := value;\r\nEND_IF";

				case CheckFunctionSelection.CheckDivLReal:
					// Division variants return 1 for a zero divisor and the divisor itself
					// otherwise; for example 0 gives 1 and 4 gives 4.
					return stSuggestion + "IF divisor = 0 THEN\r\n\tCheckDivLReal:=1;\r\nELSE\r\n\tCheckDivLReal:=divisor;\r\nEND_IF;";

				case CheckFunctionSelection.CheckDivReal:
					return stSuggestion + "IF divisor = 0 THEN\r\n\tCheckDivReal:=1;\r\nELSE\r\n\tCheckDivReal:=divisor;\r\nEND_IF;";

				case CheckFunctionSelection.CheckDivLInt:
                    return stSuggestion + "IF divisor = 0 THEN\r\n\tCheckDivLInt:=1;\r\nELSE\r\n\tCheckDivLInt:=divisor;\r\nEND_IF;";

                case CheckFunctionSelection.CheckDivDInt:
                    return stSuggestion + "IF divisor = 0 THEN\r\n\tCheckDivDInt:=1;\r\nELSE\r\n\tCheckDivDInt:=divisor;\r\nEND_IF;";

                // A selection not listed gives an empty string, without the suggestion header.
                default:
					return "";
			}
		}
        #endregion
    }
	#endregion
}
