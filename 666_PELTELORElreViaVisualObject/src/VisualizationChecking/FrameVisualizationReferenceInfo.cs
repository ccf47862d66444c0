/*
 * Holds serializable data that describes a frame's reference to a visualization: the reference
 * text, a list of parameter assignments, an element id and a reference-list index.
 * FrameParameterAssignmentInfo pairs a parameter name with its value and can also carry type node
 * ids. The assignments are exposed as IFrameParameterAssignmentInfo, the form that
 * ExprementPlaceholderReplacer's frame-parameter constructors consume. Clone copies the parameter
 * list entry by entry.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Text;
using PELTELOR.ElreVia.Core.Messages;
using System.Diagnostics;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.VisualObject.VisualizationChecking
{
	#region FrameVisualizationReferenceInfo class implementation

	/// <summary>
	/// Utility class to come up with a simple visu usage reference type instance in code. 
	/// Can be queried about referenced visualization instance references and values assigned to its parameters.
	/// </summary>
	[TypeGuid("{14ACE16B-2E86-4BA4-AD18-E97539F34FD5}")]
	[StorageVersion("4.0.0.0")]
	public class FrameVisualizationReferenceInfo : GenericObject2, IFrameVisualizationReferenceInfo2
	{
		[DefaultSerialization("VisualizationReference"), StorageVersion("4.0.0.0")]
		[DefaultDuplication(DuplicationMethod.New), StorageIgnorable()]
		private string _stVisualizationReference = string.Empty;

		[DefaultSerialization("VisualizationParameters"), StorageVersion("4.0.0.0")]
		[DefaultDuplication(DuplicationMethod.New), StorageIgnorable()]
		private List<FrameParameterAssignmentInfo> _frameVisualizationParameters =
			new List<FrameParameterAssignmentInfo>();

		/// <summary>
		/// Defaults to -1, the value also used when data stored without this field is loaded.
		/// </summary>
		[DefaultSerialization("VisualizationElementId"), StorageVersion("4.2.0.0"), StorageDefaultValue(-1)]
		[DefaultDuplication(DuplicationMethod.New)]
		private int _iElementId = -1;

		[DefaultSerialization("VisualizationReferenceListIndex"), StorageVersion("4.2.0.0"), StorageDefaultValue(-1)]
		[DefaultDuplication(DuplicationMethod.New)]
		private int _iRefListIndex = -1;

		public int ElementId
		{
			get { return _iElementId; }
			set { _iElementId = value; }
		}

		public int RefListIndex
		{
			get { return _iRefListIndex; }
			set { _iRefListIndex = value; }
		}

		public FrameVisualizationReferenceInfo()
		{}

		/// <summary>
		/// Stores the caller's list by reference, so later changes the caller makes to that list
		/// show up here; Clone is the way to get an independent copy.
		/// </summary>
		public FrameVisualizationReferenceInfo(string stVisualizationReference,
			List<FrameParameterAssignmentInfo> frameVisualizationParameters)
		{
			Debug.Assert(stVisualizationReference != null, "stVisualizationReference != null");
			Debug.Assert(frameVisualizationParameters != null, "frameVisualizationParameters != null");

			_stVisualizationReference = stVisualizationReference;
			_frameVisualizationParameters = frameVisualizationParameters;
		}

		/// <summary>
		/// Copies the parameter list deeply using the two-argument constructor, so each copied
		/// assignment has TypeNodeId and TypeNodeCRCId reset to 0.
		/// </summary>
		public override object Clone()
		{
			FrameVisualizationReferenceInfo result = new FrameVisualizationReferenceInfo();
			
			result._stVisualizationReference = _stVisualizationReference;
			result._iElementId = _iElementId;
			result._iRefListIndex = _iRefListIndex;


			List<FrameParameterAssignmentInfo> list = new List<FrameParameterAssignmentInfo>();
			foreach(FrameParameterAssignmentInfo fpai in _frameVisualizationParameters)
				list.Add(new FrameParameterAssignmentInfo(fpai.Parameter, fpai.Value));

			result._frameVisualizationParameters = list;
			return result;
		}

		#region IFrameVisualizationReferenceInfo2 Members

		public string VisualizationReference
		{
			get { return _stVisualizationReference; }
		}

		/// <summary>
		/// Exposes the internal list directly, typed only as an enumerable.
		/// </summary>
		public IEnumerable<IFrameParameterAssignmentInfo> VisualizationParameters
		{
			get { return _frameVisualizationParameters; }
		}

		#endregion

	}

	#endregion

	#region FrameParameterAssignmentInfo class implementation

	/// <summary>
	/// Utility class to come up with a simple visu usage parameter assignment in code. 
	/// Can be queried about the corresponding parameter name and the value assigned to it.
	/// </summary>
	[TypeGuid("{DF84B3DC-5D04-4912-95F4-C316CB0C7958}")]
	[StorageVersion("4.0.0.0")]
	public class FrameParameterAssignmentInfo : GenericObject2, IFrameParameterAssignmentInfo
	{
		[DefaultSerialization("ParameterValue"), StorageVersion("4.0.0.0")]
		[DefaultDuplication(DuplicationMethod.New), StorageIgnorable()]
		private string _stValue;

		[DefaultSerialization("ParameterName"), StorageVersion("4.0.0.0")]
		[DefaultDuplication(DuplicationMethod.New), StorageIgnorable()]
		private string _stParameter;

		/// <summary>
		/// These fields carry no serialization attributes, so they are 0 after loading, after Clone
		/// and with the two-argument constructor; only the four-argument constructor sets them.
		/// </summary>
		private long _lTypeNodeCRCId;
		private short _sTypeNodeId;

		public FrameParameterAssignmentInfo()
		{}

		public FrameParameterAssignmentInfo(string stParameter, string stValue)
		{
			Debug.Assert(!string.IsNullOrEmpty(stParameter), "!string.IsNullOrEmpty(stParameter)");
			Debug.Assert(!string.IsNullOrEmpty(stValue), "!string.IsNullOrEmpty(stValue)");

			_stParameter = stParameter;
			_stValue = stValue;
		}

		public FrameParameterAssignmentInfo(string stParameter, string stValue, short sNodeId, long lCRCId)
		{
			Debug.Assert(!string.IsNullOrEmpty(stParameter), "!string.IsNullOrEmpty(stParameter)");
			Debug.Assert(!string.IsNullOrEmpty(stValue), "!string.IsNullOrEmpty(stValue)");

			_stParameter = stParameter;
			_stValue = stValue;
			_sTypeNodeId = sNodeId;
			_lTypeNodeCRCId = lCRCId;
		}

		#region IFrameParameterAssignmentInfo Members

		public string Parameter
		{
			get { return _stParameter; }
		}

		/// <summary>
		/// Unlike Parameter, the value can be changed after construction; the replacer strips
		/// spaces from its own copy and leaves the stored value as it is.
		/// </summary>
		public string Value
		{
			get { return _stValue; }
			set { _stValue = value; }
		}

		public long TypeNodeCRCId
		{
			get { return _lTypeNodeCRCId; }
		}

		public short TypeNodeId
		{
			get { return _sTypeNodeId; }
		}

		#endregion
	}
	#endregion
}
