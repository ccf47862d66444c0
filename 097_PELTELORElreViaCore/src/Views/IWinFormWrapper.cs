using System;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	/// <summary>
	/// This interface wraps the methods used from Forms in the framework.
	/// </summary>
    /// <remarks>
	/// This allows plugins to provide their own implementations.
	/// </remarks>
[ReleasedInterface]
	public interface IWinFormWrapper : IWin32Window
	{
		void Activate();

		void Focus();

		void BringToFront();

		string Text { get; set; }

		Cursor Cursor { get; set; }

		/// <summary>
		/// True when the caller is not on the window's thread; marshal through Invoke before
		/// touching the window.
		/// </summary>
		bool InvokeRequired { get; }

		void Invoke(Delegate dlgt, params object[] args);

		void Close();
	}
	
[ReleasedInterface]
    public interface IWinFormWrapper2 : IWinFormWrapper, IWin32Window
	{
		/// <summary>
		/// Reports the scaling dimensions so dialogs can match the window's DPI.
		/// </summary>
		SizeF CurrentAutoScaleDimensions { get; }
	}
}
