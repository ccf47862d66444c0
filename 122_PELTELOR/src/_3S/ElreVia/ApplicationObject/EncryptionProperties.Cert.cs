/*
 * Lists X.509 certificates in a flat tree table for selection. CertSelectionModel sets up six
 * columns whose order matches the COLUMN_ constants of CertNode. Refill replaces all rows with one
 * leaf node per certificate. Each CertNode checks its certificate once when it is built, through
 * the security manager's provider, and fixes its icon and display name at that point. GetValue
 * later reads names, dates and the thumbprint from the certificate on demand.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.Controls;

namespace PELTELOR.ElreVia.ApplicationObject
{
	public class CertSelectionModel : AbstractTreeTableModel
	{
		#region Construction

		internal CertSelectionModel()
		{
			// The first column has an empty header and holds the icon cell with the friendly name,
			// and five text columns follow in the order of CertNode's COLUMN_ constants, so adding
			// or moving a column means changing both places.
			UnderlyingModel.AddColumn(
				string.Empty,
				System.Windows.Forms.HorizontalAlignment.Left,
				IconLabelTreeTableViewRenderer.NormalString,
				IconTextBoxTreeTableViewEditor.TextBox,
				false);
			UnderlyingModel.AddColumn(
				APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), @"EncIssuedFor"),
				System.Windows.Forms.HorizontalAlignment.Left,
				LabelTreeTableViewRenderer.NormalString,
				TextBoxTreeTableViewEditor.TextBox,
				false);
			UnderlyingModel.AddColumn(
				APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), @"EncIssuedBy"),
				System.Windows.Forms.HorizontalAlignment.Left,
				LabelTreeTableViewRenderer.NormalString,
				TextBoxTreeTableViewEditor.TextBox,
				false);
			UnderlyingModel.AddColumn(
				APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), @"EncValidFrom"),
				System.Windows.Forms.HorizontalAlignment.Left,
				LabelTreeTableViewRenderer.NormalString,
				TextBoxTreeTableViewEditor.TextBox,
				false);
			UnderlyingModel.AddColumn(
				APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), @"EncValidUntil"),
				System.Windows.Forms.HorizontalAlignment.Left,
				LabelTreeTableViewRenderer.NormalString,
				TextBoxTreeTableViewEditor.TextBox,
				false);
			UnderlyingModel.AddColumn(
				APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), @"EncThumbprint"),
				System.Windows.Forms.HorizontalAlignment.Left,
				LabelTreeTableViewRenderer.NormalString,
				TextBoxTreeTableViewEditor.TextBox,
				false);
		}
		
		#endregion
		
		/// <summary>
		/// Clears all rows first, so a null collection leaves the table empty; otherwise each
		/// certificate becomes one root node in enumeration order.
		/// </summary>
		internal void Refill(X509Certificate2Collection certs)
		{
			UnderlyingModel.ClearRootNodes();
			if (certs != null)
			{
				X509Certificate2Enumerator coll = certs.GetEnumerator();
				while (coll.MoveNext())
				{
					CertNode node = new CertNode(coll.Current);
					UnderlyingModel.AddRootNode(node);
				}
			}
		}
	}
	
	internal class CertNode : ITreeTableNode
	{
		#region Construction		
		
		/// <summary>
		/// Display text for the icon column; it gets a parenthesised expiry note in front when the
		/// provider reports that the certificate has expired.
		/// </summary>
		private string _stFriendlyName;
		private readonly string _stThumbprint = string.Empty;
		private readonly X509Certificate2 _cert = null;
		private readonly IconLabelTreeTableViewCellData _iconData;
		public X509Certificate2 Certificate
		{
			get { return _cert; }
		}
		public CertNode(X509Certificate2 cert)
		{
			_cert = cert;
			_stFriendlyName = _cert.FriendlyName;
			
			bool certValid = true;
			// Validation happens only when the provider implements IX509CertificateProvider2;
			// otherwise certValid stays true and no expiry note is added.
			if (APEnvironment.SecurityMgr.X509CertificateProvider is IX509CertificateProvider2)
			{
				bool isExpired;
				bool isNotValidAsCA;
				certValid = ((IX509CertificateProvider2)APEnvironment.SecurityMgr.X509CertificateProvider).VerifyCertificate(X509UseCase.Validate, cert, DateTime.Now, out isExpired, out isNotValidAsCA);
				if (isExpired)
				{
					_stFriendlyName = "(" + APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), @"Error_CertificateExpired") + ") " + _stFriendlyName;
				}
			}
			
			// A failed validation shows the untrusted icon even when the certificate has a private
			// key; a valid certificate shows the private key icon when it has a key and the plain
			// certificate icon when it does not.
			if (!certValid)
			{
				_iconData = new IconLabelTreeTableViewCellData(EncryptionProperties.BITMAP_CERT_UNTRUSTED, _stFriendlyName);
			}
			else if (cert.HasPrivateKey)
			{
				_iconData = new IconLabelTreeTableViewCellData(EncryptionProperties.BITMAP_CERT_PRIVKEY, _stFriendlyName);
			}
			else
			{
				_iconData = new IconLabelTreeTableViewCellData(EncryptionProperties.BITMAP_CERT, _stFriendlyName);
			}
		}

		#endregion

		#region ITreeTableNode Members

		/// <summary>
		/// Always a leaf with no children and no parent, so the model stays a flat list of root
		/// nodes.
		/// </summary>
		public int ChildCount
		{
			get
			{
				return 0;
			}
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			return null;
		}

		public int GetIndex(ITreeTableNode node)
		{
			return 0;
		}

		internal const int COLUMN_ICON = 0;
		internal const int COLUMN_COMMON_NAME = 1;
		internal const int COLUMN_ISSUER_NAME = 2;
		internal const int COLUMN_VALID_FROM = 3;
		internal const int COLUMN_VALID_TO = 4;
		internal const int COLUMN_THUMBPRINT = 5;

		/// <summary>
		/// Column 1 gives the subject's simple name and column 2 the issuer's, because the second
		/// GetNameInfo argument selects the issuer. Columns 3 and 4 give the validity dates as
		/// strings, and any other index gives an empty string.
		/// </summary>
		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case COLUMN_ICON:
					{
						return _iconData;
					}
				case COLUMN_COMMON_NAME:
					{
						return (_cert != null) ? _cert.GetNameInfo(X509NameType.SimpleName, false) : string.Empty;
					}
				case COLUMN_ISSUER_NAME:
					{
						return (_cert != null) ? _cert.GetNameInfo(X509NameType.SimpleName, true) : string.Empty;
					}
				case COLUMN_VALID_FROM:
					{
						return (_cert != null) ? _cert.GetEffectiveDateString() : string.Empty;
					}
				case COLUMN_VALID_TO:
					{
						return (_cert != null) ? _cert.GetExpirationDateString() : string.Empty;
					}
				case COLUMN_THUMBPRINT:
					{
						return (_cert != null) ? _cert.Thumbprint : _stThumbprint;
					}
				default:
					{
						break;
					}
			}
			return string.Empty;
		}

		public bool HasChildren
		{
			get
			{
				return false;
			}
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public ITreeTableNode Parent
		{
			get { return null; }
		}

		public void SetValue(int nColumnIndex, object value)
		{
			// not supported because not editable
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			// not supported
		}

		#endregion
	}	
}
