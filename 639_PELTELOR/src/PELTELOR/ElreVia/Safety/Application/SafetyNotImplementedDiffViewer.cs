using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.Safety.Application
{
	/// <summary>
	/// implements an IEmbeddedDiffViewer for objects that have no compare view of their own.
	/// The viewer shows no differences and offers no navigation or accept actions.
	/// </summary>
	public class SafetyNotImplementedDiffViewer : UserControl, IEmbeddedDiffViewer
	{
		/// <summary>
		/// Initialize an instance of the class <see cref="SafetyNotImplementedDiffViewer"/>
		/// </summary>
		public SafetyNotImplementedDiffViewer()
		{
		}

		/// <summary>
		/// Update the control's contents.
		/// </summary>
		/// <param name="bOpposeChanges">
		/// If <code>true</code>, changes calculated to make the right project equal to the left project will be used. Otherwise, changes to make the left project equal to the right project will be used. Ignored if the control does not support opposing changes.
		/// </param>
		public void UpdateContents(bool bOpposeChanges)
		{
		}

		/// <summary>
		/// Finish the diff-viewing process (Close display), optionally committing the changes into the target project.
		/// </summary>
		/// <param name="bCommit"><code>true</code> to apply the changes, <code>false</code> to stop the diff-viewing process without applying changes.</param>
		public void Finish(bool bCommit)
		{
		}

		/// <summary>
		/// Returns the control with which the interface is implemented. (returns <b>this</b>)
		/// </summary>
		/// <value>This displaying class</value>
		public Control EmbeddedControl
		{
			get
			{ 
				// The control is its own embedded control and single pane; the host places this
				// instance directly.
				return this;
			}
		}

		/// <summary>
		/// Return a visible part of the control as an array. This is usually a single control.
		/// </summary>
		/// <value>Array with the control itself</value>
		[SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
		public Control[] Panes
		{
			get
			{ 
				// A new array is built on each call, so callers that change it do not affect the
				// viewer.
				Control[] ctrls = {this};
				return ctrls;
			}
		}

		/// <summary>
		/// Returns whether the next differences can be called.
		/// </summary>
		/// <value>The current Value</value>
		public bool CanNextDiff
		{
			get
			{ 
				// All navigation flags are false because this viewer holds no differences to step
				// through.
				bool value = false; 
				return value;
			}
		}
		
		/// <summary>
		/// Search the next difference in the control contents.
		/// </summary>
		public void NextDiff()
		{
		}

		/// <summary>
		/// Returns whether the previous differences can be called.
		/// </summary>
		/// <value>The current Value</value>
		public bool CanPreviousDiff
		{
			get
			{ 
				bool value = false; 
				return value;
			}
		}

		/// <summary>
		/// Search the previous difference in the control contents.
		/// </summary>
		public void PreviousDiff()
		{
		}

		/// <summary>
		/// Returns whether a single block of changes can be accepted.
		/// </summary>
		/// <value>The current Value</value>
		public bool CanAcceptBlock
		{
			get
			{ 
				// Accept actions stay disabled, so Finish with commit has nothing to apply and
				// leaves the target project unchanged.
				bool value = false; 
				return value;
			}
		}
		
		/// <summary>
		/// Accepts a single block of changes.
		/// </summary>
		public void AcceptBlock()
		{
		}

		/// <summary>
		/// Returns whether a single change can be accepted.
		/// </summary>
		public bool CanAcceptSingle
		{
			get
			{ 
				bool value = false; 
				return value;
			}
		}
		
		/// <summary>
		/// Accepts a single change.
		/// </summary>
		public void AcceptSingle()
		{
		}

		/// <summary>
		/// Returns whether properties can be accepted.
		/// </summary>
		public bool CanAcceptProperties
		{
			get
			{ 
				bool value = false; 
				return value;
			}
		}
		
		/// <summary>
		/// Accepts the properties
		/// </summary>
		public void AcceptProperties()
		{
		}
		
		/// <summary>
		/// Returns whether opposing changes is possible.
		/// </summary>
		/// <remarks>
		/// Opposing changes means to calculate changes to make the other project equal to the original one.
		/// </remarks>
		public bool CanOpposeChanges
		{
			get
			{
				// Opposing changes is unsupported, so the flag passed to UpdateContents is
				// ignored.
				bool value = false;
				return value;
			}
		}
		
		/// <summary>
		/// Returns the left control's label text.
		/// </summary>
		/// <value>Empty string.</value>
		public string LeftLabel
		{
			get
			{ 
				// Empty labels, because this viewer has no left or right pane to name.
				string value = string.Empty;
				return value;
			}
		}

		/// <summary>
		/// Returns the right control's label text.
		/// </summary>
		/// <value>Empty string.</value>
		public string RightLabel
		{
			get
			{ 
				string value = string.Empty;
				return value;
			}
		}
		
		/// <summary>
		/// Shows whether the viewer is capable of ignoring whitespace.
		/// </summary>
		public bool CanHandleIgnoreWhitespace
		{
			get
			{ 
				// The ignore options are reported as unsupported, so toggling them in the host
				// cannot change what this viewer shows.
				bool value = false;
				return value;
			}
		}

		/// <summary>
		/// Shows whether the viewer is capable of ignoring comments.
		/// </summary>
		public bool CanHandleIgnoreComments
		{
			get
			{ 
				bool value = false;
				return value;
			}
		}

		/// <summary>
		/// Shows whether the viewer is capable of ignoring object properties.
		/// </summary>
		public bool CanHandleIgnoreProperties
		{
			get
			{ 
				bool value = false;
				return value;
			}
		}

		/// <summary>
		/// Returns the number of additions.
		/// </summary>
		public int AdditionsCount
		{
			get 
			{
				// Each count is 1 rather than 0, so the object is still reported as different even
				// though no detail can be shown.
				int value = 1; 
				return value;
			}
		}

		/// <summary>
		/// Returns the number of deletions.
		/// </summary>
		public int DeletionsCount
		{
			get
			{
				// Kept at 1 for the same reason as AdditionsCount.
				int value = 1;
				return value;
			}
		}

		/// <summary>
		/// Returns the number of changes.
		/// </summary>
		public int ChangesCount
		{
			get
			{
				// Kept at 1 for the same reason as AdditionsCount.
				int value = 1;
				return value;
			}
		}

		/// <summary>
		/// Returns whether the application object is dirty.
		/// </summary>
		/// <returns><code>false</code></returns>
		public bool IsDirty()
		{
			// Never dirty, since nothing here can be edited or accepted.
			bool value = false;
			return value;
		}
	}  // IEmbeddedDiffViewer
}
