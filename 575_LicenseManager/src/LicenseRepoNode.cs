/*
 * Wraps one ticket license as a leaf row of a tree table. Column 0 shows a red or green icon,
 * chosen by whether the license can still be activated, plus the license name. The constructor
 * keeps the last entry of the license's activation list. The internal properties turn license
 * fields and details of that activation into display strings, falling back to empty strings when
 * there is no activation. The node has no parent or children and refuses edits.
 */
using System;
using System.Drawing;
using System.Linq;

namespace LicenseManager
{
	using PELTELOR.ElreVia.Controls.Controls;
	using PELTELOR.ElreVia.CodeMeter;

	class LicenseRepoNode : ITreeTableNode
	{
		/// <summary>
		/// Both images are built once from resource icons and shared by every node.
		/// </summary>
		private static readonly Image IMAGE_GREEN =
			Bitmap.FromHicon(Properties.Resources.Green.Handle);
		private static readonly Image IMAGE_RED =
			Bitmap.FromHicon(Properties.Resources.Red.Handle);

		private ITicketLicense _license;
		private ILicenseActivation _activation;

		internal LicenseRepoNode(ITicketLicense license)
		{
			_license = license;
			try
			{
				// Takes the last activation, so with three activations it reads index 2. Any
				// exception while reading leaves _activation null, and the activation-based
				// properties then return empty strings.
				if (_license.Activations != null && _license.Activations.Count > 0)
					_activation = (ILicenseActivation)_license.Activations[_license.Activations.Count - 1];
			}
			catch (Exception)
			{
			}
		}

		#region ITreeTableNode members

		public object GetValue(int nColumnIndex)
		{
			if (nColumnIndex != 0)
				throw new ArgumentOutOfRangeException("nColumnIndex");

			Image img;
			// A license that can still be activated shows red; one that cannot shows green.
			if (_license.CanBeActivated)
				img = IMAGE_RED;
			else
				img = IMAGE_GREEN;

            return new IconLabelTreeTableViewCellData(img, _license.Name);
		}

		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public void SetValue(int nColumnIndex, object value)
		{
			throw new InvalidOperationException("This node is read-only.");
		}

		public void SwapChildren(int nChildIndex1, int nChildIndex2)
		{
			throw new ArgumentOutOfRangeException("nChildIndex1");
		}

		public bool HasChildren
		{
			get { return false; }
		}

		public int ChildCount
		{
			get { return 0; }
		}

		public ITreeTableNode Parent
		{
			get { return null; }
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			throw new ArgumentOutOfRangeException("nIndex");
		}

		#endregion

		#region Properties

		internal int LicenseId
		{
			get { return _license.TicketLicenseId; }
		}

		internal string Name
		{
			get { return _license.Name; }
		}

		internal string ItemNumber
		{
			get { return _license.ItemIdentification; }
		}

		internal bool ReturnAllowed
		{
			get { return _license.ReturnAllowed; }
		}

		internal bool CanBeActivated
		{
			get { return _license.CanBeActivated; }
		}

		internal int ActivationCount
		{
			get { return _license.ActivationCountCurrent; }
		}

		internal string ActivationDate
		{
			get
			{
				if (_activation != null)
				{
					// Parses the stored date text and rewrites it in the short date pattern of the
					// current UI culture, so the shown date follows the user's UI language.
					return DateTime.Parse(_activation.ActivationDate).ToString(
						System.Threading.Thread.CurrentThread.CurrentUICulture.DateTimeFormat.
						ShortDatePattern);
				}
				return string.Empty;
			}
		}

		internal string ContainerSerial
		{
			get { return _activation != null ? _activation.CmBoxSerial : string.Empty; }
		}

		internal string Comment
		{
			get { return _activation != null ? _activation.Comment : string.Empty; }
		}

		internal ITicketLicense TicketLicense
		{
			get { return _license; }
		}

		internal string FirmCodes
		{
			get
			{
				// Joins the distinct firm codes of all licensing systems with commas. For example,
				// codes 10, 10 and 20 give "10, 20".
				return string.Join(", ", _license.LicensingSystems.Select(subsys => subsys.FirmCode.ToString()).Distinct());
			}
		}

		internal string ActivationStatus
		{
			get
			{
				if (_activation != null)
					return _activation.ActivationStatus;
				return string.Empty;
			}
		}

		#endregion
	}
}
