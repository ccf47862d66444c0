/*
 * Two creators for trace display elements: one holds a trace object, and the runtime one holds an
 * application, a packet and a set of control-variable expressions. Neither uses helper creators;
 * each stores its values in fields and writes them itself, so GetUnderlyingCreators returns an
 * empty array. Position is the only value guarded by a flag. It is written as four static position
 * members only after being assigned, and reading it before then throws. Every other field is
 * written on each call whether or not it was set, so fields never assigned go out as null or
 * false.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common;

namespace PELTELOR.ElreVia.VisualElem.ElementCreation.Elements
{
	#region TraceCreator

		internal sealed class TraceCreator : AbstractVisualElemCreator, ITraceCreator
		{
		#region Fields

		private Rectangle _position;
		private INameGuidObject _trace;
		private bool _bShowCursor;
		/// <summary>
		/// This flag is needed because Rectangle is a struct: an all-zero rectangle cannot be told
		/// apart from one that was never set.
		/// </summary>
		private bool _bPositionSet;

		#endregion



		#region AbstractVisualElemCreator members

		protected override string TypeName
		{
			get { return "VisuFbElemTrace"; }
		}

		/// <summary>
		/// For example, Position = (10, 20, 300, 200) writes iX 10, iY 20, iWidth 300 and iHeight
		/// 200. If Position was never assigned, those four members stay untouched, but Trace and
		/// ShowCursor are written anyway.
		/// </summary>
		protected override void SetVisualElementMembers(GenericVisualElem genericVisualElem)
		{
			if (_bPositionSet)
			{
				SetVisualElementMember(genericVisualElem, "m_StaticPosition.iX", _position.X);
				SetVisualElementMember(genericVisualElem, "m_StaticPosition.iY", _position.Y);
				SetVisualElementMember(genericVisualElem, "m_StaticPosition.iWidth", _position.Width);
				SetVisualElementMember(genericVisualElem, "m_StaticPosition.iHeight", _position.Height);
			}
			SetVisualElementMember(genericVisualElem, "Trace", _trace);
			SetVisualElementMember(genericVisualElem, "ShowCursor", _bShowCursor);
		}

		protected override IEnumerable<object> GetUnderlyingCreators()
		{
			return new object[] { };
		}

		#endregion

		#region IRectangularElementCreator Members

		public Rectangle Position
		{
			// Reading Position before it is assigned throws InvalidOperationException instead of
			// returning an empty rectangle.
			get { if (_bPositionSet) return _position; throw new InvalidOperationException(); }
			set { _position = value; _bPositionSet = true; }
		}

		#endregion

		#region ITraceCreator Members

		public INameGuidObject Trace
		{
			get{ return _trace; }
			set { _trace = value; }
		}

		public bool ShowCursor
		{
			get{ return _bShowCursor; }
			set { _bShowCursor = value; }
		}

		#endregion
	}

	#endregion
	#region RuntimeTraceCreator

		/// <summary>
		/// Uses the same flagged position handling as TraceCreator and writes eleven further
		/// members on every call.
		/// </summary>
		internal sealed class RuntimeTraceCreator : AbstractVisualElemCreator, IRuntimeTraceCreator
		{
		#region Fields

		private Rectangle _position;
		private INameGuidObject _application;
		/// <summary>
		/// Written to the element's Trace member, the same path TraceCreator uses for its trace
		/// object.
		/// </summary>
		private ITraceMgrPacketContainer _packet;
		private bool _bShowCursor;
		private bool _bOverwriteExistingTrace;
		/// <summary>
		/// These strings are variable expressions for the trace controls. Each one goes to a
		/// ControlVariables member path and is written as null if never set.
		/// </summary>
		private string _stResetTriggerVariable;
		private string _stStartTraceVariable;
		private string _stStopTraceVariable;
		/// <summary>
		/// The store fields go to the saveConfiguration paths and the restore fields to the
		/// loadConfiguration paths.
		/// </summary>
		private string _stStoreTraceVariable;
		private string _stStoreTraceFilenameVariable;
		private string _stRestoreTraceVariable;
		private string _stRestoreTraceFilenameVariable;
		private bool _bPositionSet;

		#endregion

		#region AbstractVisualElemCreator members

		protected override string TypeName
		{
			get { return "VisuFbElemRuntimeTrace"; }
		}

		/// <summary>
		/// The application goes to m_sApplication and the packet to Trace, then the flags, then the
		/// seven control variables.
		/// </summary>
		protected override void SetVisualElementMembers(GenericVisualElem genericVisualElem)
		{
			if (_bPositionSet)
			{
				SetVisualElementMember(genericVisualElem, "m_StaticPosition.iX", _position.X);
				SetVisualElementMember(genericVisualElem, "m_StaticPosition.iY", _position.Y);
				SetVisualElementMember(genericVisualElem, "m_StaticPosition.iWidth", _position.Width);
				SetVisualElementMember(genericVisualElem, "m_StaticPosition.iHeight", _position.Height);
			}

			SetVisualElementMember(genericVisualElem, "m_sApplication", _application);
			SetVisualElementMember(genericVisualElem, "Trace", _packet);
			SetVisualElementMember(genericVisualElem, "ShowCursor", _bShowCursor);
			SetVisualElementMember(genericVisualElem, "m_xOverwriteExistingTrace", _bOverwriteExistingTrace);
			SetVisualElementMember(genericVisualElem, "ControlVariables.pVarResetTrigger", _stResetTriggerVariable);
			SetVisualElementMember(genericVisualElem, "ControlVariables.pVarStartTrace", _stStartTraceVariable);
			SetVisualElementMember(genericVisualElem, "ControlVariables.pVarStopTrace", _stStopTraceVariable);
			SetVisualElementMember(genericVisualElem, "ControlVariables.saveConfiguration.pVarSaveTrace", _stStoreTraceVariable);
			SetVisualElementMember(genericVisualElem, "ControlVariables.saveConfiguration.pVarSaveTraceFilename", _stStoreTraceFilenameVariable);
			SetVisualElementMember(genericVisualElem, "ControlVariables.loadConfiguration.pVarLoadTrace", _stRestoreTraceVariable);
			SetVisualElementMember(genericVisualElem, "ControlVariables.loadConfiguration.pVarLoadTraceFilename", _stRestoreTraceFilenameVariable);
		}

		protected override IEnumerable<object> GetUnderlyingCreators()
		{
			return new object[] { };
		}

		#endregion

		#region IRectangularElementCreator Members

		public Rectangle Position
		{
			// As in TraceCreator, assigning Position raises the flag that lets it be read and
			// written.
			get { if (_bPositionSet) return _position; throw new InvalidOperationException(); }
			set { _position = value; _bPositionSet = true; }
		}

		#endregion

		#region IRuntimeTraceCreator Members

		public ITraceMgrPacketContainer Packet
		{
			get { return _packet; }
			set { _packet = value; }
		}

		public INameGuidObject Application
		{
			get { return _application; }
			set { _application = value; }
		}

		public bool ShowCursor
		{
			get { return _bShowCursor; }
			set { _bShowCursor = value; }
		}

		public bool OverwriteExistingTrace
		{
			get { return _bOverwriteExistingTrace; }
			set { _bOverwriteExistingTrace = value; }
		}

		public string ResetTriggerVariable
		{
			get { return _stResetTriggerVariable; }
			set { _stResetTriggerVariable = value; }
		}

		public string StartTraceVariable
		{
			get { return _stStartTraceVariable; }
			set { _stStartTraceVariable = value; }
		}

		public string StopTraceVariable
		{
			get { return _stStopTraceVariable; }
			set { _stStopTraceVariable = value; }
		}

		public string StoreTraceVariable
		{
			get { return _stStoreTraceVariable; }
			set { _stStoreTraceVariable = value; }
		}

		public string StoreTraceFilenameVariable
		{
			get { return _stStoreTraceFilenameVariable; }
			set { _stStoreTraceFilenameVariable = value; }
		}

		public string RestoreTraceVariable
		{
			get { return _stRestoreTraceVariable; }
			set { _stRestoreTraceVariable = value; }
		}

		public string RestoreTraceFilenameVariable
		{
			get { return _stRestoreTraceFilenameVariable; }
			set { _stRestoreTraceFilenameVariable = value; }
		}

		#endregion
	}

	#endregion
}
