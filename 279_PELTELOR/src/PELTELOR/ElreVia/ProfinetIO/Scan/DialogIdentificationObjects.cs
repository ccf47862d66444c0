/*
 * Turns the response bytes of an IO-Link identification command into profile and function class ID
 * lists plus identification strings, or into an error message. `DialogIdentificationObjects` takes
 * those lists and an identification object, and reports which tags may be written and which are
 * flagged as updated. `IPAddressCellEditor` edits tree-table cells through `IpTextBox`, a text box
 * whose native window is the Windows IP address control.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ProfinetIO.IOLink;

namespace PELTELOR.ElreVia.ProfinetIO.Scan
{
	/// <summary>
	/// Holds either the parsed identification data or `error` with `errorMessage`. On any failure,
	/// `IdentificationObjects` stays null and both ID lists stay all zero.
	/// </summary>
	class IoLinkCommandResult
	{
		internal ushort[] FunctionClassIDList = new ushort[32];
		internal ushort[] ProfileIDList = new ushort[32];
		internal bool error;
		internal string errorMessage;
		internal IOL_IdentificationObjects IdentificationObjects;
		internal const int MaxNumProfileID = 32;
		private readonly uint Status;
		internal IoLinkCommand cmd;

		internal IoLinkCommandResult() { }
		/// <summary>
		/// Checks run in this order: service error code, then presence of at least 16 response
		/// bytes, then target status. A successful parse reads 715 bytes: 8 bytes of header, 128
		/// for the two ID lists, 8 for the vendor ID, padding and device ID, and 571 for the
		/// strings.
		/// </summary>
		internal IoLinkCommandResult(IoLinkCommand cmd, PELTELOR.ElreVia.Core.Online.TargetByteOrder responseByteOrder)
		{
			this.cmd = cmd;
			if (cmd.error == 0)
			{
				if (null != cmd.responseBytes && 16 <= cmd.responseBytes.Length)
				{
					ByteData byteData = new ByteData(cmd.responseBytes, responseByteOrder);
					uint clearOperationResult = byteData.ReadUInt32(); // dummy read, clearOperationResult
					Status = byteData.ReadUInt32();
					// A nonzero status stops parsing, so none of the fields after it are read.
					if (0 != Status) // error on target
					{
						error = true;
						string decodedStatus = PELTELOR.ElreVia.ProfinetIO.PNStructures.PNIOStatusDecoder.Decode(Status);
						errorMessage = string.Format("Error reading data:\n {0} !", decodedStatus);
					}
					else
					{
						for (int i = 0; i < MaxNumProfileID; i++)
							ProfileIDList[i] = byteData.ReadUInt16();

						for (int i = 0; i < MaxNumProfileID; i++)
							FunctionClassIDList[i] = byteData.ReadUInt16();

						IOL_IdentificationObjects info = new IOL_IdentificationObjects();
						info.VendorID = byteData.ReadUInt16();
						ushort fill = byteData.ReadUInt16(); // dummy, padding
						info.DeviceID = byteData.ReadUInt32();
						info.VendorName = ReadString(byteData, 64);
						info.VendorText = ReadString(byteData, 64);
						info.ProductName = ReadString(byteData, 64);
						info.ProductID = ReadString(byteData, 64);
						info.ProductText = ReadString(byteData, 64);
						info.SerialNumber = ReadString(byteData, 16);
						info.HardwareRevision = ReadString(byteData, 64);
						info.FirmwareRevision = ReadString(byteData, 64);
						info.ApplicationSpecificTag = ReadString(byteData, 32);
						info.LocationTag = ReadString(byteData, 32);
						info.FunctionTag = ReadString(byteData, 32);

						IdentificationObjects = info;
					}
				}
				else
				{
					error = true;
					errorMessage = "Online Service failed: No Data !";
				}
			}
			else
			{
				error = true;
				// Falls back to the raw error code in hex when the online system has no text for
				// it.
				if (!APEnvironment.OnlineUtilitySystemInstance.TryGetServiceErrorString(cmd.error, out errorMessage))
					errorMessage = string.Format("Unkown Service-Error: {0:x}", cmd.error);
			}
		}

		/// <summary>
		/// Every string field takes `len` + 1 bytes, because one padding byte follows the text. The
		/// text is cut at the first zero byte. For example, the bytes 'A','B',0,'C' give "AB".
		/// </summary>
		private string ReadString(ByteData byteData, uint len)
		{
			byte[] array = byteData.ReadBytes(len);
			byte fill = byteData.ReadByte(); // dummy, padding
			int zero = Array.FindIndex(array, delegate(byte b) { return b == 0; });
			if (zero >= 0)
				Array.Resize<byte>(ref array, zero);
			string s = System.Text.Encoding.ASCII.GetString(array);
			return s;
		}
	}

	class IOL_IdentificationObjects
	{
		internal string ApplicationSpecificTag;
		internal ushort VendorID;
		internal uint DeviceID;
		internal string VendorName;
		internal string VendorText;
		internal string ProductName;
		internal string ProductID;
		internal string ProductText;
		internal string SerialNumber;
		internal string HardwareRevision;
		internal string FirmwareRevision;
		internal string LocationTag;
		internal string FunctionTag;
	}

	/// <summary>
	/// The `In` properties and `Updated` flags are only stored here; callers set them.
	/// </summary>
	class DialogIdentificationObjects : IOL_IdentificationObjects
	{
		internal ushort[] ProfileIDList = new ushort[32];
		internal ushort[] FunctionClassIDList = new ushort[32];

		internal string ApplicationSpecificTagIn { get; set; }
		internal string LocationTagIn { get; set; }
		internal string FunctionTagIn { get; set; }

		public bool ApplicationSpecificTagUpdated { get; set; }
		public bool LocationTagUpdated { get; set; }
		public bool FunctionTagUpdated { get; set; }

		public DialogIdentificationObjects(ushort[] ProfileIDList, ushort[] FunctionClassIDList, IOL_IdentificationObjects identObjects)
		{
			// Arrays are reference types, so these fields share the caller's arrays instead of
			// keeping the 32-element arrays from the initializers.
			this.ProfileIDList = ProfileIDList;
			this.FunctionClassIDList = FunctionClassIDList;

			this.VendorID = identObjects.VendorID;
			this.DeviceID = identObjects.DeviceID;
			this.VendorName = identObjects.VendorName;
			this.VendorText = identObjects.VendorText;
			this.ProductName = identObjects.ProductName;
			this.ProductID = identObjects.ProductID;
			this.ProductText = identObjects.ProductText;
			this.SerialNumber = identObjects.SerialNumber;
			this.HardwareRevision = identObjects.HardwareRevision;
			this.FirmwareRevision = identObjects.FirmwareRevision;
			this.ApplicationSpecificTag = identObjects.ApplicationSpecificTag;
			this.LocationTag = identObjects.LocationTag;
			this.FunctionTag = identObjects.FunctionTag;
		}

		/// <summary>
		/// The application-specific tag is always writable. The location and function tags are
		/// writable only when 0x8100 appears in `FunctionClassIDList`. Every other property returns
		/// false.
		/// </summary>
		internal bool CanUpdate(IOLinkProperty propertyType)
		{
			switch (propertyType)
			{
				case IOLinkProperty.ApplicationSpecificTag:
					return true;
				case IOLinkProperty.LocationTag:
				case IOLinkProperty.FunctionTag:
					return Array.Exists<ushort>(FunctionClassIDList, delegate(ushort d) { return d == 0x8100; });
				default:
					return false;
			}
		}

		internal bool IsUpdated(IOLinkProperty propertyType)
		{
			switch (propertyType)
			{
				case IOLinkProperty.ApplicationSpecificTag:
					return ApplicationSpecificTagUpdated;
				case IOLinkProperty.LocationTag:
					return LocationTagUpdated;
				case IOLinkProperty.FunctionTag:
					return FunctionTagUpdated;
				default:
					return false;
			}
		}
	}

	/// <summary>
	/// `AcceptEdit` returns the edited text, or an empty string when the control is not a
	/// `TextBox`.
	/// </summary>
	class IPAddressCellEditor : ITreeTableViewEditor
	{
		public object AcceptEdit(TreeTableViewNode node, System.Windows.Forms.Control control)
		{
			TextBox textBox = control as TextBox;
			if (null != textBox)
				return textBox.Text;
			return string.Empty;
		}

		/// <summary>
		/// The column is widened so that it is at least 16 pixels wider than the editor. Only then
		/// is the editor placed on the cell's edit bounds, so the bounds reflect the new width.
		/// </summary>
		public System.Windows.Forms.Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			TreeTableView view = node.View;
			ITreeTableNode modelNode = view.GetModelNode(node);
			object value = modelNode.GetValue(nColumnIndex);

			IpTextBox textBox = new IpTextBox();
			textBox.BackColor = view.BackColor;
			textBox.Font = view.Font;
			textBox.ForeColor = view.ForeColor;
			textBox.Text = "255.255.255.255";

			System.Windows.Forms.ColumnHeader columnHeader = node.View.Columns[nColumnIndex];
			if (columnHeader.Width < textBox.Width + 16)
				columnHeader.Width = textBox.Width + 16;
			textBox.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.EditBounds);

			// Replaces the placeholder text with the cell value; a value that is not a string
			// yields null.
			textBox.Text = value as string;
			return textBox;
		}

		/// <summary>
		/// Returns false for every cell.
		/// </summary>
		public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
		{
			return false;
		}
	}

	public class IpTextBox : System.Windows.Forms.TextBox
	{
		const int WM_NOTIFY = 0x004e;
		const int WM_KEYDOWN = 256;
		const int KF_EXTENDED = 0x01000000;

		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams pm = base.CreateParams;
				// Switches the native window class to the common-controls IP address control while
				// keeping the `TextBox` wrapper.
				pm.ClassName = "SysIPAddress32";
				pm.Style = 0x50010080;
				pm.ExStyle = 0x00000204;
				return pm;
			}
		}

		protected override bool IsInputKey(Keys keyData)
		{
			// Marking Left and Right as input keys sends them to the control instead of letting
			// the form use them for focus navigation.
			if ((keyData == Keys.Left) || (keyData == Keys.Right))
				return true;
			else
				return base.IsInputKey(keyData);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
		}

		protected override bool ProcessDialogKey(Keys keyData)
		{
			return base.ProcessDialogKey(keyData);
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// An Enter key-down is raised as `KeyDown` with `Keys.Return`. Returning true stops
			// further processing, so the form does not also handle Enter.
			if ((WM_KEYDOWN == msg.Msg) && (Keys.Return == keyData))
			{
				this.OnKeyDown(new KeyEventArgs(Keys.Return));
				return true;
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}
	}
}
