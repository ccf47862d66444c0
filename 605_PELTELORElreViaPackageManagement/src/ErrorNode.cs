/*
 * Read-only leaf node that shows one line of text with an error icon in the first column, used
 * where a list has no real rows, as TargetProfileListModel does when no profiles are available. It
 * has no children and no parent. Any column index other than 0 throws, and every edit throws
 * InvalidOperationException. The icon is built once from a resource and shared by all instances.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.PackageManagement;
using PELTELOR.ElreVia.PackageManagementUI.Properties;
using PELTELOR.ElreVia.Utilities;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.PackageManagementUI
{
    internal class ErrorNode : ITreeTableNode
    {
        internal ErrorNode(string stText)
        {
            _stText = stText;
        }

        public int ChildCount
        {
            get { return 0; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            throw new ArgumentOutOfRangeException("nIndex");
        }

        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        public object GetValue(int nColumnIndex)
        {
            // Returns icon-plus-label data, so the column needs an icon-label renderer.
            if (nColumnIndex == 0)
                return new IconLabelTreeTableViewCellData(IMAGE_ERROR, _stText);
            else
                throw new ArgumentOutOfRangeException("nColumnIndex");
        }

        public bool HasChildren
        {
            get { return false; }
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
            throw new InvalidOperationException("This node is read-only.");
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            throw new ArgumentOutOfRangeException("nIndex1");
        }

        private static Image IMAGE_ERROR = Bitmap.FromHicon(Resources.Ico_Error.Handle);

        private string _stText;
    }
}
