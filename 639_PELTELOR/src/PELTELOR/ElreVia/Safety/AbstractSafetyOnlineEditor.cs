using System;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.Safety
{
	/// <summary>
	/// Represents an editor in online mode or bulk online mode.
	/// </summary>
	[AssociatedOnlineHelpTopic("ELREVIA_Safety.chm::/d6e50.htm")]
	[SuppressMessage("AP.Naming", "AbstractClassName")]
	public class AbstractSafetyOnlineEditor : AbstractSafetyEditor, IHasOnlineMode2, IHasOnlineMode
	{
		#region protected members
		/// <summary> 
		/// The user defined online state of this editor. 
		/// </summary> 
		[SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
		protected OnlineState _onlineState;
		#endregion
		#region private members
		private bool _bOnlineMode = false;
		#endregion
		#region constructors/destructors
		public AbstractSafetyOnlineEditor() 
			: base()
		{}
		#endregion
		#region IHasOnlineMode2 Members

		/// <summary> 
		/// Not used for safety.
		/// </summary> 
		public bool ShowOnlineView
		{
			get
			{
				return _bOnlineMode;
			}
			set
			{
				_bOnlineMode = value;
			}
		}

		#endregion

		/// <summary>
		/// Determines whether the specified System.Object is equal to the current AbstractOnlineEditor
		/// by comparing the output of the ObjectGuid property and the ObjectGuid.
		/// </summary>
		/// <param name="obj">The System.Object to compare with the current AbstractOnlineEditor .</param>
		/// <returns>
		/// true if the specified System.Object is equal to the current AbstractOnlineEditor ; otherwise, false.
		/// </returns>
		public override bool Equals(object obj)
		{
			AbstractSafetyOnlineEditor editor = obj as AbstractSafetyOnlineEditor;

			// Also needs an equal online state, so an offline and an online editor of one object
			// stay different.
			return base.Equals(obj) && editor != null && OnlineState.Equals(editor.OnlineState);
		}

		/// <summary>
		/// Serves as a hash function for a specific type, suitable for use in hashing algorithms
		/// and data structures like a hash table.
		/// </summary>
		/// <returns>
		/// A hash code for the current AbstractOnlineEditor.
		/// </returns>
		public override int GetHashCode()
		{
			// The online state's hash throws if the state was never set, as long as it is a null
			// reference.
			int value = base.GetHashCode() ^ this._onlineState.GetHashCode();
			return value;
		}

		/// <summary>
		/// Always false for editors.
		/// </summary>
		/// <returns></returns>
		public virtual bool NotifyOnly()
		{
			return false;
		}

		/// <summary>
		/// A state selection is unsupported for editors. This just calls the underlying method of the engine with the mandatory parameter data. 
		/// </summary> 
		/// <param name="uiServices">The engine to which the selection is passed.</param> 
		/// <param name="onlineState">The selected online state, see OnlineState for further explanations.</param> 
		/// <returns>true if the application has been put successfully in login state, false otherwise.</returns> 
		public virtual bool SelectOnlineState(IOnlineUIServices uiServices, out OnlineState onlineState)
		{
			if (uiServices == null)
			{
				throw new ArgumentNullException("uiServices");
			}

			// The choice is passed on to the UI services together with this editor's project and
			// object.
			bool result = uiServices.SelectOnlineState(this._nProjectHandle, this._objectGuid, out onlineState);
			return result;
		}

		/// <summary> 
		/// Sets the online state of the view for an editor. 
		/// This means that starting from now, only this online state is queried, and no user dependend creation of an OnlineState object is possible. 
		/// </summary> 
		public virtual OnlineState OnlineState
		{
			get
			{
				return _onlineState;
			}
			set
			{
				_onlineState = value;
				// The online state is stored first, so it holds even if entering online mode
				// throws.
				object obj = GetObjectToRead().Object;
				// Assumes the object derives from AbstractSafetyCodeObject; ShowOnlineView then
				// reports whether entering online mode succeeded.
				_bOnlineMode = ((AbstractSafetyCodeObject)obj).EnterOnlineMode(_onlineState);
			}
		}
	}
}
