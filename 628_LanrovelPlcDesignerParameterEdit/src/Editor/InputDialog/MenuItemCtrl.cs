using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.Resources;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Model;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputDialog
{
	/// <summary>
	/// This user control shows the menu item selections of the actual parameter (Input control or input dialog) and allows that selections to be edited
	/// </summary>
	internal class MenuItemCtrl : UserControl
	{
		/// <summary>
		/// Suppresses IsChanged while the combo box is refilled or reselected from code.
		/// </summary>
		private bool ignoreDataChanged;

		private IContainer components;
		private ComboBox cbMenu;
		private ErrorProvider errorProvider;

        /// <summary>
        /// Raised when the error state of the menu item selection is set or reset
        /// </summary>
        public event EventHandler InputError;

		/// <summary>
		/// Constructs a new instance of MenuItemCtrl
		/// </summary>
		public MenuItemCtrl()
		{
			InitializeComponent();
		}
		
		/// <summary>
		/// Initialization
		/// </summary>
		/// <param name="parTemplExt">Parameter template extension holding the selected menu item</param>
		/// <param name="paramExist">Existing parameter holding the menu item list</param>
		internal void Init(LanrovelParamTemplateExt parTemplExt, LanrovelParamExist paramExist)
		{
			// If either argument is null, the combo box keeps its previous entries and selection.
			if (parTemplExt == null || paramExist == null)
			{
				return;
			}
			// fill the combo box with all menu items of the parameter element and select the combo box entry of the actual parameter
			UpdateOnNewMenuList(paramExist.MenuItemAttrValue, parTemplExt.MenuItem);
		}

		/// <summary>
		/// Fill the combo box with all menu items of the parameter element and select the combo box entry of the actual parameter
		/// </summary>
		/// <param name="menuItemAttrValue">All selection entries of the current parameter of the parameter groups XML element type</param>
		internal void UpdateOnNewMenuList(string menuItemAttrValue)
		{
			// Reselects the current value in the new list. If that value is missing from the new
			// list, an error is shown.
			UpdateOnNewMenuList(menuItemAttrValue, SelMenuIndex);
		}
		
		/// <summary>
		/// Fill the combo box with all menu items of the parameter element and select the combo box entry of the actual parameter
		/// </summary>
		/// <param name="menuItemAttrValue">All selection entries of the current parameter of the parameter groups XML element type</param>
		/// <param name="menuItem">Index of the menu item to be selected</param>
		internal void UpdateOnNewMenuList(string menuItemAttrValue, string menuItem)
		{
			// Clearing and selecting raise SelectedValueChanged. This flag keeps those from
			// counting as user changes.
			ignoreDataChanged = true;
			// Delete all selection entries of the combobox
			cbMenu.Items.Clear();
			// This raises InputError even when no error was set before.
			ResetError();

			// Add the first entry for not selected (= default)
			cbMenu.Items.Add("---");

			int selMenuItem;
			// On a parse failure selMenuItem is 0 and HasError is set, so no entry gets selected
			// and the error is set again below, since 0 is not -1.
			if (!int.TryParse(menuItem, out selMenuItem))
			{
				SetError(string.Format(ResourcesEditor.ErrorMenuItem_UnValidSelNumber, menuItem));
			}
			LanrovelParamExist.MenuListEntry sourceToSelect = null;
			foreach (var item in LanrovelParamExist.ConvertMenuList(menuItemAttrValue))
			{   
				cbMenu.Items.Add(item);

				if (!HasError && item.Value == selMenuItem) 
				{
					// this is the actual selection
					sourceToSelect = item;
				}
			}

			if (sourceToSelect != null)
			{
				cbMenu.SelectedItem = sourceToSelect;
			}
			else
			{
				cbMenu.SelectedIndex = 0; // not selected
				// -1 means "not selected" and is not an error. If the stored value is "3" and no
				// entry has value 3, the placeholder is selected and an error is shown.
				if (selMenuItem != -1)
				{
					SetError(string.Format(ResourcesEditor.ErrorMenuItem_UnValidSelNumber, menuItem));
				}
			}
			ignoreDataChanged = false;
		}
		
		/// <summary>
		/// Gets the index of the selected menu item due to the parameter element which uses this menu selection
		/// </summary>
		internal string SelMenuIndex
		{
			get
			{
				if (cbMenu.SelectedIndex <= 0)
				{
					return "-1"; // not selected
				}
				// Returns the entry's Value, not its position in the list, so entry values need
				// not be consecutive.
				return ((LanrovelParamExist.MenuListEntry)cbMenu.SelectedItem).Value.ToString();
			}
		}

		/// <summary>
		/// Gets the error status, which is true, if an data error is detected
		/// </summary>
		internal bool HasError { get; private set; }

		/// <summary>
		/// Gets the changed status, which is true, if any menu item selection value were changed
		/// </summary>
		public bool IsChanged { get; private set; }

		/// <summary>
		/// Shows an error, when an error occurs.
		/// </summary>
		/// <param name="errorMessage">Error text to be shown</param>
		private void SetError(string errorMessage)
		{
			HasError = true;
			// The box is narrowed by the icon width plus 3 pixels so the error icon fits within
			// the control. ResetError restores the full width.
			cbMenu.Width = Width - errorProvider.Icon.Width - 3;
			errorProvider.SetError(cbMenu, errorMessage);
            OnInputError(new EventArgs()); 
		}

		/// <summary>
		/// Resets an error, when the error is not any longer occurring
		/// </summary>
		private void ResetError()
		{
			HasError = false;
			cbMenu.Width = Width;
			errorProvider.Clear();
			OnInputError(new EventArgs()); 
		}

        protected virtual void OnInputError(EventArgs e)
        {
            InputError?.Invoke(this, e);
        }
		
		private void cbMenu_SelectedValueChanged(object sender, EventArgs e)
		{
			if (ignoreDataChanged)
			{
				return;
			}
			// A user selection clears any error, including the one for an unmatched stored value.
			IsChanged = true;
			ResetError();
		}

		/// <summary>
		/// Releases the used resources
		/// </summary>
		/// <param name="disposing">True, if managed resources are to be released</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new Container();
			cbMenu = new ComboBox();
			errorProvider = new ErrorProvider(components);
			((ISupportInitialize)errorProvider).BeginInit();
			SuspendLayout();
			// 
			// cbMenu
			// 
			cbMenu.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			cbMenu.FormattingEnabled = true;
			cbMenu.Location = new Point(0, 0);
			cbMenu.Name = "cbMenu";
			cbMenu.Size = new Size(312, 21);
			cbMenu.TabIndex = 38;
			cbMenu.SelectedValueChanged += new EventHandler(cbMenu_SelectedValueChanged);
			// 
			// errorProvider
			// 
			errorProvider.ContainerControl = this;
			// 
			// MenuItemCtrl
			// 
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(cbMenu);
			Name = "MenuItemCtrl";
			Size = new Size(312, 21);
			((ISupportInitialize)errorProvider).EndInit();
			ResumeLayout(false);
		}
	}
}
