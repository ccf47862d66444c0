/*
 * Edits a shared-memory driver's name and forced address through data binding; assigning ShmDrv
 * rebinds both text boxes and the error provider to that driver.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig;

public class SharedMemoryPage : UserControl
{
	private ShmDrv _shmDrv;

	private IContainer components;

	private BindingSource shmDrvBindingSource;

	private TextBox nameTextBox;

	private ErrorProvider errorProvider;

	private TextBox forcedAddressTextBox;

	private Label forcedAddressLabel;

	internal ShmDrv ShmDrv
	{
		get
		{
			return _shmDrv;
		}
		set
		{
			_shmDrv = value;
			shmDrvBindingSource.DataSource = _shmDrv;
			errorProvider.DataSource = shmDrvBindingSource;
		}
	}

	public SharedMemoryPage()
	{
		InitializeComponent();
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Both text boxes write back to the driver on every property change, not only when focus
	/// leaves them.
	/// </summary>
	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SharedMemoryPage));
		System.Windows.Forms.Label label = new System.Windows.Forms.Label();
		this.nameTextBox = new System.Windows.Forms.TextBox();
		this.shmDrvBindingSource = new System.Windows.Forms.BindingSource(this.components);
		this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
		this.forcedAddressLabel = new System.Windows.Forms.Label();
		this.forcedAddressTextBox = new System.Windows.Forms.TextBox();
		((System.ComponentModel.ISupportInitialize)this.shmDrvBindingSource).BeginInit();
		((System.ComponentModel.ISupportInitialize)this.errorProvider).BeginInit();
		base.SuspendLayout();
		resources.ApplyResources(label, "nameLabel");
		label.Name = "nameLabel";
		this.nameTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.shmDrvBindingSource, "Name", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
		resources.ApplyResources(this.nameTextBox, "nameTextBox");
		this.nameTextBox.Name = "nameTextBox";
		this.shmDrvBindingSource.DataSource = typeof(PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig.ShmDrv);
		this.errorProvider.ContainerControl = this;
		resources.ApplyResources(this.forcedAddressLabel, "forcedAddressLabel");
		this.forcedAddressLabel.Name = "forcedAddressLabel";
		this.forcedAddressTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.shmDrvBindingSource, "ForcedAddress", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
		resources.ApplyResources(this.forcedAddressTextBox, "forcedAddressTextBox");
		this.forcedAddressTextBox.Name = "forcedAddressTextBox";
		base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
		base.Controls.Add(this.forcedAddressTextBox);
		base.Controls.Add(this.forcedAddressLabel);
		base.Controls.Add(label);
		base.Controls.Add(this.nameTextBox);
		base.Name = "SharedMemoryPage";
		resources.ApplyResources(this, "$this");
		((System.ComponentModel.ISupportInitialize)this.shmDrvBindingSource).EndInit();
		((System.ComponentModel.ISupportInitialize)this.errorProvider).EndInit();
		base.ResumeLayout(false);
		base.PerformLayout();
	}
}
