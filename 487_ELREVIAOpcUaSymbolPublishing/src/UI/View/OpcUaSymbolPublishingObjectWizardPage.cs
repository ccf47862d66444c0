/*
 * Wizard page that asks for an object name and an information model. Each time its visibility
 * changes, it refills the model combo box from all repository sources and keeps the earlier choice
 * when it is still offered. Validate rejects the page when no model exists or when the name is not
 * a valid IEC identifier.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using ELREVIA.OpcUaInformationModelRepository;
using ELREVIA.OpcUaSymbolPublishing.Infrastructure;
using ELREVIA.OpcUaSymbolPublishing.Resources;

namespace ELREVIA.OpcUaSymbolPublishing.UI.View
{
	public class OpcUaSymbolPublishingObjectWizardPage : UserControl, IValidateableControl, IWizardPageHasDefaultSize, IWizardPageCanAllowResize
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox _tbName;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ComboBox _cbInformationModel;
		private System.Windows.Forms.ErrorProvider _errorProvider;

		public OpcUaSymbolPublishingObjectWizardPage()
		{
			InitializeComponent();
			VisibleChanged += OnVisibleChanged;
		}

		private void OnVisibleChanged( object sender, EventArgs e )
		{
			InitializeInformationModelSelection();
		}

		private void InitializeInformationModelSelection()
		{
			// The previous selection is read before Items.Clear, which would drop it.
			var previousModelId = ( _cbInformationModel.SelectedItem as InformationModelIdListBoxItem )?.ModelId;
			int selectedIndex = -1;
			_cbInformationModel.Items.Clear();

			var comparer = APEnvironment.CreateOpcUaInformationModelIdentificationComparer();
			foreach( var modelSource in APEnvironment.OpcUaInformationModelRepository.Sources )
			{
				var informationModels = APEnvironment.OpcUaInformationModelRepository.GetAllInformationModels( modelSource )
					.ToArray();
				// Models are sorted within each source, while sources keep repository order, so
				// the list ends up grouped by source.
				Array.Sort( informationModels, comparer );
				foreach( var informationModel in informationModels )
				{
					_cbInformationModel.Items.Add( new InformationModelIdListBoxItem( informationModel ) );
					// Only the first match is kept. For example, if the old model is the fifth
					// entry added, selectedIndex becomes 4.
					if( selectedIndex < 0 && previousModelId != null && comparer.Compare( informationModel, previousModelId ) == 0 )
						selectedIndex = _cbInformationModel.Items.Count - 1;
				}
			}

			// With no previous match the first entry is selected. With an empty list nothing is
			// selected, and Validate reports that.
			if( _cbInformationModel.Items.Count > 0 )
				_cbInformationModel.SelectedIndex = Math.Max( selectedIndex, 0 );
		}

		public Control NameControl => _tbName;

		/// <summary>
		/// Relies on an item being selected, which the refill ensures whenever the list is
		/// non-empty.
		/// </summary>
		public IOpcUaInformationModelIdentification InformationModelId =>
			( (InformationModelIdListBoxItem)_cbInformationModel.SelectedItem ).ModelId;

		public bool AllowResize => true;

		public Size AllowedMaximumSize => Size.Empty;

		Size IWizardPageHasDefaultSize.DefaultSize => new Size( 380, 320 );

		public bool Validate( ref string stMessage, ref Control failedControl )
		{
			if( _cbInformationModel.Items.Count == 0 )
			{
				stMessage = Strings.InformationModelRepositoryEmpty;
				failedControl = _cbInformationModel;
				return false;
			}

			if( !ObjectNameConflictChecker.IsObjectNameValidIEC( NameControl.Text ) )
			{
				stMessage = Strings.ObjectName_NotValidIecIdentifier;
				failedControl = NameControl;
				return false;
			}

			return true;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && ( components != null ) )
			{
				components.Dispose();
			}

			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( OpcUaSymbolPublishingObjectWizardPage ) );
			this.label1 = new System.Windows.Forms.Label();
			this._tbName = new System.Windows.Forms.TextBox();
			this._errorProvider = new System.Windows.Forms.ErrorProvider( this.components );
			this.label2 = new System.Windows.Forms.Label();
			this._cbInformationModel = new System.Windows.Forms.ComboBox();
			( (System.ComponentModel.ISupportInitialize)( this._errorProvider ) ).BeginInit();
			this.SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources( this.label1, "label1" );
			this.label1.Name = "label1";
			// 
			// _tbName
			// 
			resources.ApplyResources( this._tbName, "_tbName" );
			this._errorProvider.SetIconPadding( this._tbName, ( (int)( resources.GetObject( "_tbName.IconPadding" ) ) ) );
			this._tbName.Name = "_tbName";
			// 
			// _errorProvider
			// 
			this._errorProvider.ContainerControl = this;
			// 
			// label2
			// 
			resources.ApplyResources( this.label2, "label2" );
			this.label2.Name = "label2";
			// 
			// _cbInformationModel
			// 
			resources.ApplyResources( this._cbInformationModel, "_cbInformationModel" );
			this._cbInformationModel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._cbInformationModel.FormattingEnabled = true;
			this._cbInformationModel.Name = "_cbInformationModel";
			// 
			// OpcUaDataModelObjectWizardPage
			// 
			this.Controls.Add( this._cbInformationModel );
			this.Controls.Add( this.label2 );
			this.Controls.Add( this._tbName );
			this.Controls.Add( this.label1 );
			resources.ApplyResources( this, "$this" );
			this.Name = "OpcUaDataModelObjectWizardPage";
			( (System.ComponentModel.ISupportInitialize)( this._errorProvider ) ).EndInit();
			this.ResumeLayout( false );
			this.PerformLayout();

		}
	}
}
