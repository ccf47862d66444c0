/*
 * Draws the text of the license-server table. An empty or null value shows a prompt string instead
 * of blank text. In a row backed by a LicenseServerNode, the first column is italic when the URL
 * is empty or the server is inactive.
 */
using System.Drawing;

namespace LicenseManager
{
	using PELTELOR.ElreVia.Controls.Controls;

	class LicenseManagerTreeTableViewRenderer : LabelTreeTableViewRenderer
	{

		#region Constructors
		public LicenseManagerTreeTableViewRenderer() : base(true)
		{

		}
		#endregion

		private static string ENTER_NEW_LICENSE_SERVER_HERE =
			Strings.LicenseManagerEnterNewLicenseServerHere;

		protected override string ConvertToString(object value)
		{
			if (value == null || value is string && ((string)value).Length == 0)
				return ENTER_NEW_LICENSE_SERVER_HERE;
			return value.ToString();
		}

		protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
		{
			LicenseServerNode LicServerNode = node.View.GetModelNode(node) as LicenseServerNode;
			if (LicServerNode != null && nColumnIndex == 0)
			{
				// Placeholder and inactive rows are both italic, for example the blank row that
				// LicenseServerModel appends at the end.
				if (LicServerNode.ServerUrl.Length == 0 || LicServerNode.Active == false)
					return FontStyle.Italic;
			}
			return FontStyle.Regular;
		}
	}
}
