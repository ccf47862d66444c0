/*
 * Renders the rights of every user group across the whole device object tree as a printable text
 * report. The constructor builds the full report once into a string, with one section per
 * permission in the order View, Modify, Execute, AddRemoveChildren. Each line carries a prefix:
 * "*" for section headers, "+++", "---" or "xxx" for a group's granted, denied or undefined state,
 * and none for object names. PrintPage then reads that text line by line from a shared
 * StringReader, turns the prefix into colour and weight, and stops at the page bottom, so each
 * call continues where the last page ended.
 */
namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    using Core;
    using Core.Online;
    using Core.Printing;
    using System;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Text;
    using System.Windows.Forms;

    /// <summary>
    /// Internal class that prepares and prints rights management information 
    /// </summary>
    internal class RightsManagementPrintPainter : IPrintPainter
    {
        #region Fields

        /// <summary>
        /// Helper string reader to handle pagination
        /// </summary>
        private readonly StringReader _reader;

        #endregion

        #region Constructors

        /// <summary>
        /// Create a new <see cref="RightsManagementPrintPainter"/> instance
        /// </summary>
        /// <param name="userMgmt">The user management directory</param>
        /// <param name="rightsMgmt">The rights management directory</param>
        internal RightsManagementPrintPainter(IDeviceUserManagement userMgmt, IDeviceRightsManagement rightsMgmt)
        {
            if (userMgmt is null)
            {
                throw new ArgumentNullException(nameof(userMgmt));
            }

            if (rightsMgmt is null)
            {
                throw new ArgumentNullException(nameof(rightsMgmt));
            }

            StringBuilder sb = new StringBuilder();

            // Each section walks the full tree from the top-level objects, so every object appears
            // four times in the report.
            BuildString(sb, DevicePermissions.View, Strings.PermissionView, rightsMgmt.TopLevelObjects, 0, userMgmt);
            BuildString(sb, DevicePermissions.Modify, Strings.PermissionModify, rightsMgmt.TopLevelObjects, 0, userMgmt);
            BuildString(sb, DevicePermissions.Execute, Strings.PermissionExecute, rightsMgmt.TopLevelObjects, 0, userMgmt);
            BuildString(sb, DevicePermissions.AddRemoveChildren, Strings.PermissionAddRemoveChildren, rightsMgmt.TopLevelObjects, 0, userMgmt);
            // Pagination state is only this reader's position; the reader is never reset here, so
            // the report prints through once.
            this._reader = new StringReader(sb.ToString());
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Writes a section header (the "*" marker, indentation and the permission name) and then
        /// the objects one level deeper; with nIndent 0 the header is "*" followed directly by the
        /// name.
        /// </summary>
        private static void BuildString(StringBuilder sb, DevicePermissions permission, string stPermission, IDeviceRightsObject[] objects, int nIndent, IDeviceUserManagement userMgmt)
        {
            Debug.Assert(sb != null);
            Debug.Assert(stPermission != null);

            sb.Append("*");
            for (int i = 0; i < nIndent; i++)
            {
                sb.Append("     ");
            }
            sb.AppendLine(stPermission);

            BuildString(sb, permission, objects, nIndent + 1, userMgmt);
        }

        /// <summary>
        /// Writes each object's name, then one line for each group in userMgmt.GroupList with its
        /// state for this permission, then recurses into the object's children one level deeper. A
        /// null object array ends the recursion.
        /// </summary>
        private static void BuildString(StringBuilder sb, DevicePermissions permission, IDeviceRightsObject[] objects, int nIndent, IDeviceUserManagement userMgmt)
        {
            Debug.Assert(sb != null);
            Debug.Assert(userMgmt != null);

            if (objects != null)
            {
                foreach (IDeviceRightsObject ro in objects)
                {
                    for (int i = 0; i < nIndent; i++)
                    {
                        sb.Append("     ");
                    }
                    // Object lines carry five spaces per level and no marker, so PrintPage draws
                    // them in plain black.
                    sb.AppendLine(ro.Name);
                    foreach (IDeviceGroup group in userMgmt.GroupList)
                    {
                        {
                            string message;
                            // A permission counts only if all its bits are in the mask, and
                            // granted is tested first, so a permission that is both granted and
                            // denied prints "+++". Objects that report no entries for the group
                            // also print "xxx".
                            if (ro.GetPermissions(group.Name, out DevicePermissions explicitGranted, out DevicePermissions explicitDenied))
                            {
                                if ((explicitGranted & permission) == permission)
                                {
                                    message = "+++";
                                }
                                else if ((explicitDenied & permission) == permission)
                                {
                                    message = "---";
                                }
                                else
                                {
                                    message = "xxx";
                                }
                            }
                            else
                            {
                                message = "xxx";
                            }
                            sb.Append(message);

                            // Group lines sit one level deeper than their object; for example, at
                            // nIndent 1 the line is the marker, then ten spaces, then the
                            // formatted group text.
                            for (int i = 0; i < nIndent + 1; i++)
                            {
                                sb.Append("     ");
                            }
                            sb.AppendLine(string.Format(Strings.Group, group.Name));
                        }
                    }
                    BuildString(sb, permission, ro.ChildObjects, nIndent + 1, userMgmt);
                }
            }
        }

        #endregion Methods

        #region IPrintPainter Members

        /// <exclude />
        public bool PrintPage(Graphics g, Rectangle pageRect, out int nConsumedHeight)
        {
            using (Font f = new Font(FontFamily.GenericSansSerif, 8.25f))
            {
                using (var bf = new Font(f, FontStyle.Bold))
                {
                    const string stCharacters = @"ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789_";
                    // Line height is the measured height of a sample string plus one pixel, and it
                    // stays fixed for the whole page.
                    int nLineHeight = g.MeasureString(stCharacters, f).ToSize().Height + 1;
                    int nTop = pageRect.Top;
                    while (this._reader.Peek() >= 0)
                    {
                        // When the next line would cross the page bottom, the page ends by
                        // returning true with the height used, asking for another page; the unread
                        // line stays in the reader.
                        if (nTop + nLineHeight > pageRect.Bottom)
                        {
                            // line does not fit into page rectangle
                            nConsumedHeight = nTop - pageRect.Top;
                            return true;
                        }

                        string stLine = this._reader.ReadLine();
                        Brush b;
                        bool bBold;
                        // The marker is removed and the state text appended; for example, "+++"
                        // followed by the indented group text becomes that text followed by ": "
                        // and Strings.Granted, drawn in green.
                        if (stLine.StartsWith("+++"))
                        {
                            stLine = stLine.Substring(3) + ": " + Strings.Granted;
                            b = Brushes.Green;
                            bBold = false;
                        }
                        else if (stLine.StartsWith("---"))
                        {
                            stLine = stLine.Substring(3) + ": " + Strings.Denied;
                            b = Brushes.Red;
                            bBold = false;
                        }
                        else if (stLine.StartsWith("xxx"))
                        {
                            stLine = stLine.Substring(3) + ": " + Strings.NotDefined;
                            b = Brushes.Gray;
                            bBold = false;
                        }
                        else if (stLine.StartsWith("*"))
                        {
                            // Section headers lose their "*" and are drawn bold.
                            stLine = stLine.Substring(1);
                            b = Brushes.Black;
                            bBold = true;
                        }
                        else
                        {
                            b = Brushes.Black;
                            bBold = false;
                        }

                        g.DrawString(stLine, bBold ? bf : f, b, pageRect.Left, nTop);
                        nTop += nLineHeight;
                    }

                    // All text has been consumed, so the used height and false signal the last
                    // page; further calls draw nothing and also return false.
                    nConsumedHeight = nTop - pageRect.Top;
                    return false;
                }
            }
        }

        #endregion
    }
}
