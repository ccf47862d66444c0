using System;
using System.Drawing;
using System.IO;
using System.Text;

using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Controls.Controls;
using System.Diagnostics;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>
	/// Prints all users and groups.
	/// </summary>
	internal class UserManagementPrintPainter : IPrintPainter
	{
		#region Fields

		private StringReader _reader; //The data to print.

		#endregion

		internal UserManagementPrintPainter(IDeviceUserManagement userMgmt)
		{
            //Fill model with data.
			StringBuilder sb = new StringBuilder();
			// A leading asterisk marks a caption line that PrintPage draws bold and prints without
			// the asterisk.
			sb.AppendLine("*" + Strings.UsersCaption);

			// Models built without a view only to produce the node trees that are walked into
			// text.
			UserListModel listModel1 = new UserListModel(null, userMgmt);
            listModel1.Refill();
			BuildString(sb, listModel1.Sentinel, 0);
			sb.AppendLine();

			sb.AppendLine("*" + Strings.GroupsCaption);
            GroupListModel listModel2 = new GroupListModel(null, userMgmt);
            listModel2.Refill();
            BuildString(sb, listModel2.Sentinel, 0);
			sb.AppendLine();

			_reader = new StringReader(sb.ToString());
		}

		/// <summary>
		/// Depth-first walk writing one line per node, indented five spaces per level below the
		/// root's children.
		/// </summary>
		private static void BuildString(StringBuilder sb, ITreeTableNode node, int nIndent)
		{
			Debug.Assert(sb != null);
			Debug.Assert(node != null);

			for (int i = 0; i < node.ChildCount; i++)
			{
				for (int j = 0; j < nIndent; j++)
					sb.Append("     ");

				ITreeTableNode childNode = node.GetChild(i);
				string stText = ((IconLabelTreeTableViewCellData)childNode.GetValue(0)).Label.ToString();

				sb.AppendLine(stText);
				BuildString(sb, childNode, nIndent + 1);
			}
		}

		#region IPrintPainter Members

        /// <summary>
        /// Prints one page.
        /// </summary>
        /// <param name="g">Graphic to use for printing.</param>
        /// <param name="pageRect">Rectangle for printing.</param>
        /// <param name="nConsumedHeight">Height consumed on this page.</param>
        /// <returns>True, if more pages follow.</returns>
		public bool PrintPage(Graphics g, Rectangle pageRect, out int nConsumedHeight)
		{
			// _reader is consumed across calls, so each call resumes at the first line not yet
			// printed and the content can be printed only once per painter.
			using (Font font = new Font(FontFamily.GenericSansSerif, 8.25F))
			using (Font fontBold = new Font(font, FontStyle.Bold))
			{
				//Calculate the height of a single line.
				const string stSampleString = @"ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789_";
				// Line height comes from measuring a sample string plus one pixel of spacing, and
				// every line advances by this fixed amount.
				int nHeightOneLine = g.MeasureString(stSampleString, font).ToSize().Height + 1;
				int nHeightActual = pageRect.Top;

				while (_reader.Peek() >= 0)
				{
					//Check, if one line would exceed the borders of the page.
    				if (nHeightActual + nHeightOneLine > pageRect.Bottom)
					{
						//Stop printing
						nConsumedHeight = nHeightActual - pageRect.Top;
						return true;
					}
					else
					{
						//Draw one line.
						string stLine = _reader.ReadLine();
						bool bBold = false;

						if (stLine.StartsWith("*"))
						{
							bBold = true;
							stLine = stLine.Substring(1);
						}

						g.DrawString(stLine, (bBold) ? fontBold : font, Brushes.Black, pageRect.Left, nHeightActual);
						nHeightActual += nHeightOneLine;
					}
				}

				nConsumedHeight = nHeightActual - pageRect.Top;
				return false;
			}
		}

		#endregion
	}
}
