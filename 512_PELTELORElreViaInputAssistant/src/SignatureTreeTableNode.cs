/*
 * Adapts one ISignature to ITreeTableNode as a single childless, parentless, read-only row for
 * SelectPrototypeDialog. The constructor computes the icon and label once, and GetValue returns
 * that cell data for the only column.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.InputAssistant
{
	/// <summary>
	/// A 'TreeTableNode' without children, used as root node in the model of the SelectPrototypeDialog.
	/// </summary>
	internal class SignatureTreeTableNode : ITreeTableNode
	{
		private ISignature _signature;
        private IconLabelTreeTableViewCellData _data;

		#region constructor

        /// <summary>
        /// Creates a SignatureTreeTableNode based on IPreCompileContext and ISignature.
        /// </summary>
        /// <param name="pcc">The <see cref="IPreCompileContext"/>.</param>
        /// <param name="signature">The <see cref="ISignature"/>.</param>
        /// <param name="assistantScope">The <see cref="InputAssistantScope"/>.</param>
		public SignatureTreeTableNode(IPreCompileContext pcc, ISignature signature, InputAssistantScope assistantScope)
		{
			if (pcc == null)
				throw new ArgumentNullException("pcc");
			if (signature == null)
				throw new ArgumentNullException("signature");

			_signature = signature;

            // The scope may return no icon, in which case the cell shows the label without an
            // image.
            Icon icon = assistantScope.GetIcon(signature);
            Bitmap iconImage = icon != null ? Bitmap.FromHicon(icon.Handle) : null;
            int nProjectHandle = assistantScope.GetProjectHandle(_signature);

			// The label is the object's full name in the project given by the scope, with the
			// library path appended when present: name N with path P gives "N (P)".
			string stText = APEnvironment.ObjectMgr.GetFullName(nProjectHandle, signature.ObjectGuid);
			if (!string.IsNullOrEmpty(signature.LibraryPath))
				stText += string.Format(" ({0})", signature.LibraryPath);
            _data = new IconLabelTreeTableViewCellData(iconImage, stText);
		}
		#endregion

		#region Public properties
		public ISignature Signature
		{
			get { return _signature; }
		}
		#endregion
		#region ITreeTableNode interface
		public bool HasChildren
		{
			get { return false; }
		}

		public int ChildCount
		{
			get { return 0; }
		}

		public object GetValue(int nColumnIndex)
		{
			// Only column 0 exists, matching the single column the dialog adds to its model.
			if (nColumnIndex != 0)
				throw new ArgumentOutOfRangeException("nColumnIndex");
			return _data;
		}

		public void SetValue(int nColumnIndex, object value)
		{
			// Never expected to be called, since IsEditable returns false for every column.
			throw new InvalidOperationException("This node is read-only.");
		}

		public int GetIndex(ITreeTableNode node)
		{
			// With no children, no node can be found, so -1 is the not-found result.
			return -1;
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			// ChildCount is 0, so every index is out of range.
			throw new ArgumentOutOfRangeException("nIndex");
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			throw new ArgumentOutOfRangeException("nIndex");
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public ITreeTableNode Parent
		{
            get { return null; }
		}
		#endregion
	}
}
