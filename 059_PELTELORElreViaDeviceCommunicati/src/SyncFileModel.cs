/*
 * Shows the files synchronised with a device as a read-only tree table. Refill strips the PLC
 * logic placeholder from each file's runtime path and creates one folder node per path segment,
 * reusing folders through a dictionary keyed by partial path. It then hangs a file node under the
 * deepest folder. All entries are SyncFileNode objects, whose cell values are selected by the
 * column constants declared here. GetImage gives each file node a shell icon, falling back to a
 * stock file image.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Online;
using System.Drawing;
using System.IO;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ModuleUtilities;
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    internal class SyncFileModel : AbstractTreeTableModel
    {
        /// <summary>
        /// Shell function that fills the SHFILEINFO structure in place through the ref parameter;
        /// its return value is not used here.
        /// </summary>
        [DllImport("Shell32.dll", CharSet = CharSet.Ansi, SetLastError=false)]
        [System.Security.SuppressUnmanagedCodeSecurity]
        static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref PELTELOR.ElreVia.PInvoke.SHFILEINFO psfi, uint cbSizeFileInfo, uint uFlags);

        /// <summary>
        /// The OK image marks the "no files found" entry and the error image marks any other
        /// message entry; SyncFileNode makes that choice.
        /// </summary>
        internal static readonly Image IMAGE_FOLDER = Strings.FolderFlat;
        internal static readonly Image IMAGE_FILE = Strings.FileFlat;
        internal static readonly Image IMAGE_OK = Strings.Lic_Ok;
        internal static readonly Image IMAGE_ERROR = Strings.Lic_NotAvailable;

        /// <summary>
        /// These indices must follow the order of the AddColumn calls in the constructor, because
        /// SyncFileNode.GetValue maps them to cell contents.
        /// </summary>
        internal const int COLUMN_ICON_NAME = 0;
        internal const int COLUMN_HOST_PATH = 1;
        internal const int COLUMN_TIMING = 2;
        internal const int COLUMN_DESCRIPTION = 3;
        internal const int COLUMN_PROVIDER_NAME = 4;

        /// <summary>
        /// Removed together with the slash after it wherever it occurs in a runtime path, so files
        /// below it appear at the top of the tree.
        /// </summary>
        readonly string PLC_LOGIC_PLACEHOLDER = "$PlcLogic$";

        /// <summary>
        /// Needed to suspend drawing during Refill and to reach a new root folder's view node so it
        /// can be expanded.
        /// </summary>
        private TreeTableView _tree = null;
        internal SyncFileModel(TreeTableView tree)
        {
            _tree = tree;

            UnderlyingModel.AddColumn(Strings.SyncFilesColumnFile, HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false); 
            UnderlyingModel.AddColumn(Strings.SyncFilesColumnHostPath, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.SyncFilesColumnTiming, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.SyncFilesColumnInformation, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.SyncFilesColumnProvider, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
        }

        /// <summary>
        /// Rebuilds the whole tree from the given list. bFilesOnDemandAvailable becomes true once
        /// any file that is processed has OnDemand timing.
        /// </summary>
        internal void Refill(IList<ISyncOnlineFile> files, out bool bFilesOnDemandAvailable)
        {
            bFilesOnDemandAvailable = false;

            this.UnderlyingModel.ClearRootNodes();
            // Maps each folder path built during this call, such as "a" and "a/b", to its node, so
            // files in the same folder share one node.
            LDictionary<string, SyncFileNode> dictFolders = new LDictionary<string, SyncFileNode>();

            // A null or empty list gives a single entry with the OK image. This branch returns
            // before BeginUpdate, so no EndUpdate is needed.
            if (files == null || files.Count == 0)
            {
                UnderlyingModel.AddRootNode(new SyncFileNode(null, Strings.SyncFilesNoFilesFound, true, true, null));
                return;
            }

            _tree.BeginUpdate();
            try
            {
                foreach (ISyncOnlineFile file in files)
                {
                    if (file.Timing == SyncOnlineFileTiming.OnDemand)
                        bFilesOnDemandAvailable = true;
                    // A file with an empty runtime path is placed directly at the top level.
                    if (file.RtsFilePath == string.Empty)
                    {
                        UnderlyingModel.AddRootNode(new SyncFileNode(null, file.Name, false, false, file));
                        continue;
                    }
                    SyncFileNode parent = null;
                    // Example: "$PlcLogic$/a/b" becomes "a/b". If that exact path already has a
                    // folder node, it is found here and the segment walk below is skipped.
                    string path = file.RtsFilePath.Replace(PLC_LOGIC_PLACEHOLDER + "/", "");
                    if (!dictFolders.TryGetValue(path, out parent))
                    {
                        SyncFileNode curr = null;
                        string[] parts = path.Split(new char[] { '/' });
                        if (parts == null || parts.Length == 0)
                        {
                            UnderlyingModel.AddRootNode(new SyncFileNode(null, file.Name, false, false, file));
                            continue;
                        }
                        // The first segment is a root folder. A new root is added through the
                        // underlying model and expanded if the view already has a node for it.
                        if (!dictFolders.TryGetValue(parts[0], out curr))
                        {
                            SyncFileNode root = new SyncFileNode(null, parts[0], true, false, null);
                            dictFolders.Add(parts[0], root);
                            UnderlyingModel.AddRootNode(root);
                            curr = root;
                            TreeTableViewNode viewNode = _tree.GetViewNode(root);
                            if (viewNode != null)
                                viewNode.Expand();
                        }
                        string partPath = parts[0];
                        // For "a/b/c" this looks up "a/b" and then "a/b/c", creating each missing
                        // folder under the current one. Each creation is announced to the view
                        // with the new child's last index.
                        for (int i = 1; i < parts.Length; i++)
                        {
                            partPath += "/" + parts[i];
                            SyncFileNode subNode = null;
                            if (!dictFolders.TryGetValue(partPath, out subNode))
                            {
                                SyncFileNode sub = new SyncFileNode(curr, parts[i], true, false, null);
                                curr.AddChildNode(sub);
                                this.RaiseInserted(new TreeTableModelEventArgs(curr, curr.ChildCount - 1, sub));
                                dictFolders.Add(partPath, sub);
                                curr = sub;
                            }
                            else
                            {
                                curr = subNode;
                            }
                        }
                        // The deepest folder becomes the parent, and because its full path is now
                        // in the dictionary, later files in it skip the walk.
                        parent = curr;
                    }
                    // The file is appended as the parent's last child, and the view is told its
                    // index, ChildCount - 1.
                    SyncFileNode fileNode = new SyncFileNode(parent, file.Name, false, false, file);
                    parent.AddChildNode(fileNode);
                    this.RaiseInserted(new TreeTableModelEventArgs(parent, parent.ChildCount - 1, fileNode));
                }
            }
            catch (Exception ex)
            {
                // On any exception the partly built tree is discarded and the exception text is
                // shown as the only entry, with the error image. The finally block still ends the
                // update.
                UnderlyingModel.ClearRootNodes();
                UnderlyingModel.AddRootNode(new SyncFileNode(null, ex.Message, true, true, null));
            }
            finally
            {
                _tree.EndUpdate();
            }
        }

        /// <summary>
        /// Retrieves the associated icon for the given synchronized file.
        /// </summary>
        /// <param name="file">The synchronized file</param>
        /// <returns>The associated icon or the default file image, if the file doesn't exist</returns>
        internal static Image GetImage(ISyncOnlineFile file)
        {
            if (file == null || file.IsDynamicStream)
                return IMAGE_FILE; // no permissions to access files from another (session) user!
            try
            {
                // The host path is stored with forward slashes, so it is converted before
                // combining. For example, "C:/x" and "a.txt" give "C:\x\a.txt".
                string stFile = Path.Combine(file.HostFilePath.Replace("/", "\\"), file.Name);
                if (!AuthFile.Exists(stFile))
                    return IMAGE_FILE;

                PELTELOR.ElreVia.PInvoke.SHFILEINFO shinfo = new PELTELOR.ElreVia.PInvoke.SHFILEINFO();
                #region flags
                // SHGFI_ICON                = 0x100 // get icon
                // SHGFI_DISPLAYNAME        = 0x200 // get display name
                // SHGFI_TYPENAME            = 0x400 // get type name
                // SHGFI_ATTRIBUTES            = 0x800 // get attributes
                // SHGFI_ICONLOCATION        = 0x1000 // get icon location
                // SHGFI_EXETYPE            = 0x2000 // return exe type
                // SHGFI_SYSICONINDEX        = 0x4000 // get system icon
                // SHGFI_LINKOVERLAY        = 0x8000 // put a link overlay
                // SHGFI_SELECTED            = 0x10000 // show icon in selected state
                // SHGFI_LARGEICON        = 0x0 // get large icon
                // SHGFI_SMALLICON        = 0x1 // get small icon
                // SHGFI_OPENICON            = 0x2 // get open icon
                // SHGFI_SHELLICONSIZE    = 0x4 // get size according to user preferences
                // SHGFI_USEFILEATTRIBUTES    = 0x10 // use passed dwFileAttribute
                // SHGFI_ADDOVERLAYS        = 0x20 // apply system overlays for the corresponding file type
                // SHGFI_OVERLAYINDEX        = 0x40 // return index of system overlay image
                #endregion
                uint flags = 0x100 + 0x10 + 0x1; // 0x10=SHGFI_USEFILEATTRIBUTES, 0x1=SHGFI_SMALLICON

                // 0x100 is SHGFI_ICON, so the combined value 0x111 asks for a small icon handle.
                // With SHGFI_USEFILEATTRIBUTES and attributes of 0, the shell chooses the icon
                // from the name instead of opening the file.
                SHGetFileInfo(stFile, 0, ref shinfo, (uint)Marshal.SizeOf(shinfo), flags);
                if (shinfo.hIcon != System.IntPtr.Zero)
                {
                    // The caller owns the returned handle. The icon is cloned before DestroyIcon
                    // frees the handle, so the bitmap does not depend on a destroyed handle.
                    Icon ic = (Icon)System.Drawing.Icon.FromHandle(shinfo.hIcon).Clone();
                    PELTELOR.ElreVia.PInvoke.User32.DestroyIcon(shinfo.hIcon);
                    return ic.ToBitmap();
                }
            }
            catch
            {
            }
            // Reached when the shell returns no icon or when any step above throws, since the
            // exception is swallowed.
            return IMAGE_FILE;
        }
    }
}
