using PELTELOR.ElreVia;
using System;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.CFCObject;
using _3S.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.Core.Selection;
namespace AlleTro
{
    /// <summary>
    /// Raised when a function block is removed.
    /// </summary>
    public delegate void RemoveFunctionBlockEventHandler(object sender, RemoveFunctionBlockEventArgs e);

	/// <summary>
	/// Event arguments for removing a FunctionBlock.
	/// </summary>
	public class RemoveFunctionBlockEventArgs : System.EventArgs
	{
		/// <summary>
		/// Field defaults are overwritten by the constructor, so FunctionBlock and Parent are null
		/// only if a null was passed in.
		/// </summary>
		private FunctionBlockWrapper _fbw = null;
		private TaskObjectWrapper _parent = null;
		private int _nIdx = 0;

		/// <summary>
		/// Returns the removed FunctionBlock
		/// </summary>
		public FunctionBlockWrapper FunctionBlock
		{
			get{return _fbw;}
		}

		/// <summary>
		/// Returns the parent object, the FunctionBlock is removed from
		/// </summary>
		public TaskObjectWrapper Parent
		{
			get{return _parent;}
		}

		/// <summary>
		/// Returns the position in parents array, where FunctionBlock was located
		/// </summary>
		public int Idx
		{
			get{return _nIdx;}
		}

		/// <summary>
		/// Initilizes the event argument
		/// </summary>
		/// <param name="fbw">Removed FunctionBlock</param>
		/// <param name="parent">Parent object</param>
		/// <param name="nIdx">Index of FunctionBlock in parents array</param>
		public RemoveFunctionBlockEventArgs(FunctionBlockWrapper fbw, TaskObjectWrapper parent, int nIdx)
		{
			_fbw = fbw;
			_parent = parent;
			// The index is stored as given without bounds checks; it describes the position before
			// removal, so handlers should not expect that slot to still hold the block.
			_nIdx = nIdx;
		}
	}

	/// <summary>
	/// Event arguments for adding a FunctionBlock.
	/// </summary>
	public class AddFunctionBlockEventArgs : System.EventArgs
	{
		private FunctionBlockWrapper _fbw = null;
		/// <summary>
		/// Parent is typed object here, unlike the remove event where it is a TaskObjectWrapper, so
		/// handlers must cast and check the actual type before use.
		/// </summary>
		private object _parent = null;
		private int _nIdx = 0;

		/// <summary>
		/// Returns the added FunctionBlock
		/// </summary>
		public FunctionBlockWrapper FunctionBlock
		{
			get{return _fbw;}
		}

		/// <summary>
		/// Returns the parent object, the FunctionBlock is added to
		/// </summary>
		public object Parent
		{
			get{return _parent;}
		}

		/// <summary>
		/// Returns the position in parents array, where FunctionBlock is located
		/// </summary>
		public int Idx
		{
			get{return _nIdx;}
		}

		/// <summary>
		/// Initilizes the event argument
		/// </summary>
		/// <param name="fbw">Added FunctionBlock</param>
		/// <param name="parent">Parent object</param>
		/// <param name="nIdx">Index of FunctionBlock in parents array</param>
		public AddFunctionBlockEventArgs(FunctionBlockWrapper fbw, object parent, int nIdx)
		{
			_fbw = fbw;
			_parent = parent;
			// Idx is the position the block now occupies in the parent's array, stored unchecked
			// as passed by the caller.
			_nIdx = nIdx;
		}
	}
}
