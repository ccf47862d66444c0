using System;
using System.Collections;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;

using static PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration.Utils;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
	/// <summary>
	/// Abstract alarm class object. Covers alarm class and alarm class template
	/// </summary>
	/// <reqpirement type="functional">
	///		<id>TQ-2_ALSystem-4.2.4-001</id>
	///		<description>Alarm class</description>
	/// </reqpirement>
	/// <reqpirement type="functional">
	///		<id>TQ-2_ALSystem-4.2.9-001</id>
	///		<description>Usage in Projects</description>
	/// </reqpirement>
	/// <remarks>
	///		<ul>
	///			<li>identified as item Wq_ALSystem_17</li>
	///		</ul>
	/// </remarks>
	internal abstract class AbstractAlarmClassObject : AlarmConfigurationChildObject, IAlarmClassObject3, IFindReplace3, IUpdateableGuids
	{
		#region Construction and Deconstruction
		/// <summary>
		/// Initializes a new instance of the <see cref="AbstractAlarmClassObject"/> class.
		/// </summary>
		/// <reqpirement type="functional">
		///		<id>TQ_PROJ_0014-B-001</id>
		///		<description>Cluster: Constructor, destructor</description>
		/// </reqpirement>
		/// <remarks>
		///		<ul>
		///			<li>identified as item Wq_ALSystem_17</li>
		///		</ul>
		/// </remarks>
		public AbstractAlarmClassObject()
		{
			// Every instance subscribes to a shared static event, so the event source holds a
			// reference to each alarm class object for as long as the handler stays attached.
			APEnvironment.LanguageModelMgr.SignatureChanged += OnSignatureChanged;
		}

		/// <summary>
		/// Deconstructor.
		/// </summary>
		~AbstractAlarmClassObject()
		{
			// A new delegate over the same method and target compares equal to the one added, so
			// this removes the subscription made in the constructor.
			APEnvironment.LanguageModelMgr.SignatureChanged -= OnSignatureChanged;
		}

		/// <summary>
		/// Called when a signature was changed.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="Core.LanguageModel.SignatureChangedEventArgs"/> instance containing the event data.</param>
		/// <reqpirement type="functional">
		///		<id>TQ_PROJ_0014-B-001</id>
		///		<description>Cluster: Constructor, destructor</description>
		/// </reqpirement>
		/// <remarks>
		///		<ul>
		///			<li>identified as item Wq_ALSystem_17</li>
		///		</ul>
		/// </remarks>
		private void OnSignatureChanged(object sender, SignatureChangedEventArgs e)
		{
			//// ConstStringReplaceable.OnSignatureChanged() assumes that only functions will be changed.
			if (Operator.Function == e.OldSignature.POUType)
			{
				//// Test for any notifiaction action.
				bool bUsesParameter = false;
				// Only the first action that uses the old signature matters; the flag is
				// overwritten per action, so the break below must stay to keep a true result from
				// being reset by a later action.
				foreach (IAlarmNotificationAction alarmNotificationAction in NotificationActions)
				{
					CallNotifiable callNotifiable = alarmNotificationAction.Executable as CallNotifiable;
					if (null != callNotifiable)
					{
						// Actions whose executable is not a CallNotifiable are skipped without
						// changing the flag.
						bUsesParameter = callNotifiable.UsesAdditionalParameterStructure(e.OldSignature);
					}
					if (bUsesParameter)
					{
						break;
					}
				}

				//// Update
				if (bUsesParameter && null != _metaObject)
				{
					IMetaObject metaObject = null;
					try
					{
						// An instance already open for modification is edited in place; otherwise
						// a modifiable copy is fetched by project handle and guid.
						if (null != _metaObject && _metaObject.IsToModify)
						{
							metaObject = _metaObject;
						}
						else
						{
							// Any failure to obtain the modifiable object is swallowed, leaving
							// metaObject null so no update is attempted.
							metaObject = APEnvironment.ObjectMgr.GetObjectToModify(_metaObject.ProjectHandle, _metaObject.ObjectGuid);
						}
					}
					catch (Exception)
					{
						//// Do nothing.
					}

					if (null != metaObject)
					{
						// Works on the alarm class held by the modifiable object, not on this
						// instance, so that the change goes through the object manager.
						IAlarmClassObject alarmClass = (IAlarmClassObject)metaObject.Object;
						foreach (IAlarmNotificationAction alarmNotificationAction in alarmClass.NotificationActions)
						{
							CallNotifiable callNotifiable = alarmNotificationAction.Executable as CallNotifiable;
							// Every matching action is updated here, unlike the detection loop
							// above, which stops at the first match.
							if (null != callNotifiable && callNotifiable.UsesAdditionalParameterStructure(e.OldSignature))
							{
								callNotifiable.UpdateAdditionalParameterStructure(e.OldSignature, e.NewSignature);
							}
						}
						// Writes the modified object back; without this the updated parameter
						// structures would be lost.
						APEnvironment.ObjectMgr.SetObject(metaObject, true, null);
					}
				}
			}
		}
		#endregion

		#region IAlarmClassObject Members

		/// <summary>
		/// Gets the namespace.
		/// </summary>
		/// <value>The namespace.</value>
		public abstract Guid Namespace { get; }

		/// <summary>
		/// Gets or sets the internal id.
		/// </summary>
		/// <value>The internal id.</value>
		/// <reqpirement type="functional">
		///		<id>TQ-2_ALSystem-4.4.2-001</id>
		///		<description>Alarm class identifier</description>
		/// </reqpirement>
		/// <remarks>
		///		<ul>
		///			<li>identified as item Wq_ALSystem_17</li>
		///		</ul>
		/// </remarks>
		public uint InternalID
		{
			get { return _uiID; }
			set { _uiID = value; }
		}

		/// <summary>
		/// Gets or sets the priority.
		/// </summary>
		/// <value>The priority.</value>
		/// <reqpirement type="functional">
		///		<id>TQ-2_ALSystem-4.4.4-001</id>
		///		<description>Priority</description>
		/// </reqpirement>
		/// <remarks>
		///		<ul>
		///			<li>identified as item Wq_ALSystem_17</li>
		///		</ul>
		/// </remarks>
		public byte Priority
		{
			get { return _byPriority; }
			set { _byPriority = value; }
		}

		/// <summary>
		/// Gets or sets the acknowledge method.
		/// </summary>
		/// <value>The acknowledge method.</value>
		/// <reqpirement type="functional">
		///		<id>TQ-2_ALSystem-4.4.5-001</id>
		///		<description>Acknowledge method</description>
		/// </reqpirement>
		/// <remarks>
		///		<ul>
		///			<li>identified as item Wq_ALSystem_17</li>
		///		</ul>
		/// </remarks>
		public AcknowledgeMethod AcknowledgeMethod
		{
			get { return _acknowledgeMethod; }
			set { _acknowledgeMethod = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether to acknowledge separately.
		/// </summary>
		/// <value>
		/// <c>true</c> if to acknowledge separately; otherwise, <c>false</c>.
		/// </value>
		/// <reqpirement type="functional">
		///		<id>TQ-2_ALSystem-4.4.6-001</id>
		///		<description>Acknowledge separately</description>
		/// </reqpirement>
		/// <remarks>
		///		<ul>
		///			<li>identified as item Wq_ALSystem_17</li>
		///		</ul>
		/// <para>True if Communication Service is used</para>
		/// </remarks>
		public bool AcknowledgeSeparately
		{
			get { return _bAcknowledgeSeparately; }
			set { _bAcknowledgeSeparately = value; }
		}

		/// <summary>
		/// Defines whether RTU should reset the alarm status variable if a digital alarm signals an incoming event or not.
		/// </summary>
		/// <value>
		/// <c>true</c> if alarm status variable will be reset automatically; otherwise, <c>false</c>.
		/// </value>
		public bool AutoResetDigitalAlarms
		{
			get { return _bAutoResetDigitalAlarms; }
			set { _bAutoResetDigitalAlarms = value; }
		}

		/// <summary>
		/// Defines whether RTU should use the acknowledge method for the confirm step.
		/// </summary>
		/// <value>
		/// <c>true</c> if alarm status variable should be used instead of the confirm step acknowledge method; otherwise, <c>false</c>.
		/// </value>
		public bool AckInsteadOfConfirm
		{
			get { return _bAckInsteadOfConfirm; }
			set { _bAckInsteadOfConfirm = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether to archive.
		/// </summary>
		/// <value><c>true</c> if to archive; otherwise, <c>false</c>.</value>
		/// <reqpirement type="functional">
		///		<id>TQ-2_ALSystem-4.4.7-001</id>
		///		<description>Archiving</description>
		/// </reqpirement>
		/// <remarks>
		///		<ul>
		///			<li>identified as item Wq_ALSystem_17</li>
		///		</ul>
		/// </remarks>
		public bool Archiving
		{
			get { return _bArchiving; }
			set { _bArchiving = value; }
		}

		/// <summary>
		/// Gets the notification actions.
		/// </summary>
		/// <value>The notification actions.</value>
		/// <reqpirement type="functional">
		///		<id>TQ-2_ALSystem-4.4.8-001</id>
		///		<description>Notification actions</description>
		/// </reqpirement>
		/// <remarks>
		///		<ul>
		///			<li>identified as item Wq_ALSystem_17</li>
		///		</ul>
		/// </remarks>
		public IAlarmNotificationAction[] NotificationActions
		{
			get
			{
				// Returns a fresh array on each call, so adding to or reordering it does not
				// change the stored list.
				IAlarmNotificationAction[] alarmNotificationActions = new IAlarmNotificationAction[_notificationActions.Count];
				for (int i = 0; i < _notificationActions.Count; ++i)
				{
					alarmNotificationActions[i] = (IAlarmNotificationAction)_notificationActions[i];
				}
				return alarmNotificationActions;
			}
		}

		/// <summary>
		/// Adds the notification action.
		/// </summary>
		/// <param name="alarmNotificationAction">The alarm notification action.</param>
		/// <reqpirement type="functional">
		///		<id>TQ-2_ALSystem-4.4.8.1-001</id>
		///		<description>Notification actions</description>
		/// </reqpirement>
		/// <remarks>
		///		<ul>
		///			<li>identified as item Wq_ALSystem_17</li>
		///		</ul>
		/// </remarks>
		public void AddNotificationAction(IAlarmNotificationAction alarmNotificationAction)
		{
			_notificationActions.Add(alarmNotificationAction);
		}

		/// <summary>
		/// Removes the notification action.
		/// </summary>
		/// <param name="alarmNotificationAction">The alarm notification action.</param>
		/// <reqpirement type="functional">
		///		<id>TQ-2_ALSystem-4.4.8.2-001</id>
		///		<description>Notification actions</description>
		/// </reqpirement>
		/// <remarks>
		///		<ul>
		///			<li>identified as item Wq_ALSystem_17</li>
		///		</ul>
		/// </remarks>
		public void RemoveNotificationAction(IAlarmNotificationAction alarmNotificationAction)
		{
			// Removing an action that is not in the list does nothing.
			_notificationActions.Remove(alarmNotificationAction);
		}

		/// <summary>
		/// Removes the notification action at the specified index.
		/// </summary>
		/// <param name="iIndex">The index.</param>
		/// <reqpirement type="functional">
		///		<id>TQ-2_ALSystem-4.4.8.3-001</id>
		///		<description>Notification actions</description>
		/// </reqpirement>
		/// <remarks>
		///		<ul>
		///			<li>identified as item Wq_ALSystem_17</li>
		///		</ul>
		/// </remarks>
		public void RemoveNotificationActionAt(int iIndex)
		{
			// An index out of range is ignored instead of throwing.
			if (0 <= iIndex && iIndex < _notificationActions.Count)
			{
				_notificationActions.RemoveAt(iIndex);
			}
		}

		/// <summary>
		/// Inserts the notification action at the specified index.
		/// </summary>
		/// <param name="alarmNotificationAction">The alarm notification action.</param>
		/// <param name="iIndex">The index.</param>
		/// <reqpirement type="functional">
		///		<id>TQ-2_ALSystem-4.4.8.4-001</id>
		///		<description>Notification actions</description>
		/// </reqpirement>
		/// <remarks>
		///		<ul>
		///			<li>identified as item Wq_ALSystem_17</li>
		///		</ul>
		/// </remarks>
		public void InsertNotificationActionAt(IAlarmNotificationAction alarmNotificationAction, int iIndex)
		{
			// An index equal to Count appends; any other out-of-range index silently does nothing.
			if (0 <= iIndex && iIndex < _notificationActions.Count)
			{
				_notificationActions.Insert(iIndex, alarmNotificationAction);
			}
			else if (iIndex == _notificationActions.Count)
			{
				_notificationActions.Add(alarmNotificationAction);
			}
		}

		/// <summary>
		/// Gets the display options for the specified state.
		/// </summary>
		/// <param name="alarmState">State of the alarm.</param>
		/// <returns>The display options for the specified state. Or <c>null</c>, if none are defined.</returns>
		/// <reqpirement type="functional">
		///		<id>TQ-2_ALSystem-4.4.11-001</id>
		///		<description>Display options</description>
		/// </reqpirement>
		/// <remarks>
		///		<ul>
		///			<li>identified as item Wq_ALSystem_17</li>
		///		</ul>
		/// </remarks>
		public IDisplayOptions GetDisplayOptions(AlarmState alarmState)
		{
			IDisplayOptions displayOptions = null;
			// A state with no entry yields null rather than throwing.
			if (_htDisplayOptions.ContainsKey(alarmState))
			{
				displayOptions = (IDisplayOptions)(_htDisplayOptions[alarmState]);
			}
			return displayOptions;
		}

		/// <summary>
		/// Sets the display options for the specified state to the passed value. 
		/// </summary>
		/// <param name="alarmState">State of the alarm.</param>
		/// <param name="displayOptions">The display options.</param>
		/// <reqpirement type="functional">
		///		<id>TQ-2_ALSystem-4.4.11.1-001</id>
		///		<description>Display options</description>
		/// </reqpirement>
		/// <remarks>
		///		<ul>
		///			<li>identified as item Wq_ALSystem_17</li>
		///		</ul>
		/// </remarks>
		public void SetDisplayOptions(AlarmState alarmState, IDisplayOptions displayOptions)
		{
			// Removing first lets Add succeed even when the state already has options;
			// Hashtable.Add throws on a duplicate key.
			RemoveDisplayOptions(alarmState);

			_htDisplayOptions.Add(alarmState, displayOptions);
		}

		/// <summary>
		/// Removes the display options for the specified state.
		/// </summary>
		/// <param name="alarmState">State of the alarm.</param>
		/// <reqpirement type="functional">
		///		<id>TQ-2_ALSystem-4.4.11.2-001</id>
		///		<description>Display options</description>
		/// </reqpirement>
		/// <remarks>
		///		<ul>
		///			<li>identified as item Wq_ALSystem_17</li>
		///		</ul>
		/// </remarks>
		public void RemoveDisplayOptions(AlarmState alarmState)
		{
			if (_htDisplayOptions.ContainsKey(alarmState))
			{
				_htDisplayOptions.Remove(alarmState);
			}
		}

		/// <summary>
		/// ReAlarmTime used only for AUTO_RESET_BY_DIRECTION_CHANGE_WITH_ACK and AUTO_RESET_BY_INPUT_VARIABLE_CHANGE_WITH_ACK
		/// </summary>
		public string ReAlarmTime
		{
			get { return _realarmTime; }
			set
			{
				// Null is rejected so that search and replace can always work on a string; an
				// empty string is allowed and is the stored default.
				if (value == null)
				{
					throw new ArgumentNullException("ReAlarmTime");
				}
				_realarmTime = value;
			}
		}

		/// <summary>
		/// Is ReAlarmTime relevant?
		/// </summary>
		/// <param name="method">Acknoledge method</param>
		/// <returns></returns>
		public bool IsReAlarmTimeRelevant(AcknowledgeMethod method)
		{
			// Only the two auto-reset methods that include an acknowledgement use a realarm time.
			return (AcknowledgeMethod.AutoResetByDirectionChangeWithAck == method || AcknowledgeMethod.AutoResetByInputVariableChangeWithAck == method);
		}

		/// <summary>
		/// Is AutoResetDigitalAlarms relevant?
		/// </summary>
		/// <param name="method">Acknoledge method</param>
		/// <returns></returns>
		public bool IsAutoResetDigitalAlarmsRelevant(AcknowledgeMethod method)
		{
			// Auto reset of digital alarms applies only to the normal method and to auto reset by
			// direction change with acknowledgement.
			return (AcknowledgeMethod.AutoResetByDirectionChangeWithAck == method || AcknowledgeMethod.Normal == method);
		}

		/// <summary>
		/// Is AckInsteadOfConfirm relevant?
		/// </summary>
		/// <param name="method">Acknoledge method</param>
		/// <returns></returns>
		public bool IsAckInsteadOfConfirmRelevant(AcknowledgeMethod method)
		{
			// Auto reset by direction change without acknowledgement is the only listed auto-reset
			// method left out here.
			return ((AcknowledgeMethod.Normal == method) ||
					(AcknowledgeMethod.AutoResetByDirectionChangeWithAck == method) ||
					(AcknowledgeMethod.AutoResetByInputVariableChangeWithAck == method) ||
					(AcknowledgeMethod.AutoResetByInputVariableChange == method));
		}
		#endregion

		#region IObject Members

		/// <summary>
		/// Gets the searchable text blocks.
		/// </summary>
		/// <param name="nPosition">Unused.</param>
		/// <param name="nLength">Unused.</param>
		/// <returns>The searchable text blocks.</returns>
		/// <reqpirement type="functional">
		///		<id>TQ_PROJ_0014-B-020</id>
		///		<description>Search for searchText (otherwise return null), replace step by step every occurring searchText with the declaration element in replaceText</description>
		/// </reqpirement>
		/// <remarks>
		///		<ul>
		///			<li>identified as item Wq_ALSystem_17</li>
		///		</ul>
		/// </remarks>
		public SearchableTextBlock[] GetSearchableTextBlocks(long nPosition, int nLength)
		{
			return GetSearchableTextBlocks();
		}

		/// <summary>
		/// Adds the searchable text blocks.
		/// </summary>
		/// <param name="result">The result.</param>
		/// <reqpirement type="functional">
		///		<id>TQ-2_ALSystem-4.2.4.4.1-001</id>
		///		<description>Array Index search</description>
		/// </reqpirement>
		/// <remarks>
		///		<ul>
		///			<li>identified as item Wq_ALSystem_17</li>
		///		</ul>
		/// </remarks>
		protected override void AddSearchableTextBlocks(List<SearchableTextBlock> result)
		{
			// Priority is searched as its decimal text, so a priority of 5 is found as "5".
			AddSearchableTextBlock(result, _byPriority.ToString(), EditorPosition.AlarmClassPriority);
			AddSearchableTextBlock(result, _realarmTime, EditorPosition.ReAlarmTime);
			AddNotificationActionSearchableTextBlocs(result);
			AddDisplayOptionsSearchableTextBlocs(result);
		}

		/// <summary>
		/// Adds the notification action searchable text blocs.
		/// </summary>
		/// <param name="result">The result.</param>
		/// <reqpirement type="functional">
		///		<id>TQ-2_ALSystem-4.2.4.4.1-001</id>
		///		<description>Array Index search</description>
		/// </reqpirement>
		/// <remarks>
		///		<ul>
		///			<li>identified as item Wq_ALSystem_17</li>
		///		</ul>
		/// </remarks>
		private void AddNotificationActionSearchableTextBlocs(List<SearchableTextBlock> result)
		{
			for (int i = _notificationActions.Count, j = 0; j < i; ++j)
			{
				IAlarmNotificationAction alarmNotificationAction = (IAlarmNotificationAction)_notificationActions[j];
				// The column layout depends on the number of transitions in each action's state
				// graph, so the shared column table is re-initialised for every row before a
				// column index is looked up.
				APEnvironment.AlarmNotificationTableColumns.Initialize(alarmNotificationAction.StateGraph.Transitions.Length);

				int nColumn		= APEnvironment.AlarmNotificationTableColumns.GetColumnIndex(AlarmNotificationActionProperty.Action);
				// The row index j and the column index together address one cell of the
				// notification table; the same position is later decoded by
				// DetermineAlarmNotificationAction.
				EditorPosition editorPosition = EditorPositionCalculator.CalculateEditorPosition(EmbeddedSubelement.AlarmNotificationActions, j, (byte)nColumn);

				if (null != alarmNotificationAction.Executable)
				{
					SearchableTextBlock[] searchableTextBlocks = alarmNotificationAction.Executable.GetSearchableTextBlocks(editorPosition, j);
					if (null != searchableTextBlocks && 0 != searchableTextBlocks.Length)
					{
						result.AddRange(searchableTextBlocks);
					}
				}

				// The deactivation text is searched only when it is non-empty.
				if (false == String.IsNullOrEmpty(alarmNotificationAction.Deactivation))
				{
					nColumn			= APEnvironment.AlarmNotificationTableColumns.GetColumnIndex(AlarmNotificationActionProperty.Deactivation);
					editorPosition  = EditorPositionCalculator.CalculateEditorPosition(EmbeddedSubelement.AlarmNotificationActions, j, (byte)nColumn);
					AddSearchableTextBlock(result, alarmNotificationAction.Deactivation, editorPosition);
				}
			}
		}

		/// <summary>
		/// Adds the display options searchable text blocs.
		/// </summary>
		/// <param name="result">The result.</param>
		/// <reqpirement type="functional">
		///		<id>TQ-2_ALSystem-4.2.4.4.1-001</id>
		///		<description>Array Index search</description>
		/// </reqpirement>
		/// <remarks>
		///		<ul>
		///			<li>identified as item Wq_ALSystem_17</li>
		///		</ul>
		/// </remarks>
		private void AddDisplayOptionsSearchableTextBlocs(List<SearchableTextBlock> result)
		{
			foreach (object key in _htDisplayOptions.Keys)
			{
				// Non-AlarmState keys are skipped rather than cast.
				if (key is AlarmState)
				{
					AlarmState alarmState = (AlarmState)key;
					IDisplayOptions displayOptions = (IDisplayOptions)_htDisplayOptions[key];
					if (null != displayOptions && null != displayOptions.BitmapID)
					{
						int nColumn = APEnvironment.DisplayOptionsTableColumns.GetColumnIndex(DisplayOptionsProperty.Bitmap);
						// Display option rows are addressed by the numeric value of the alarm
						// state, not by a list index.
						EditorPosition editorPosition = EditorPositionCalculator.CalculateEditorPosition(EmbeddedSubelement.DisplayOptions, (int)alarmState, (byte)nColumn);
						AddSearchableTextBlock(result, displayOptions.BitmapID, editorPosition);
					}
				}
			}
		}

		/// <summary>
		/// Replaces the specified text in the object.
		/// 
		/// Replace all occurring searchText declaration items by replaceText
		/// </summary>
		/// <param name="nPosition">Unused.</param>
		/// <param name="nLength">Length of search text</param>
		/// <param name="stReplacement">replacement</param>
		/// <reqpirement type="functional">
		///		<id>TQ_PROJ_0014-B-021</id>
		///		<description>Replace all occurring searchText declaration items by replaceText</description>
		/// </reqpirement>
		/// <remarks>
		///		<ul>
		///			<li>identified as item Wq_ALSystem_17</li>
		///		</ul>
		/// </remarks>
		public void Replace(long nPosition, int nLength, string stReplacement)
		{
			// The position argument is forwarded; the base class Replace2 decides which element it
			// refers to.
			Replace2(nPosition, nLength, stReplacement);
		}
		#endregion

		#region IUpdateableGuids Members

		/// <summary>
		/// Updates the guids.
		/// </summary>
		/// <reqpirement type="functional">
		///		<id>TQ-2_ALSystem-4.2.1.1-001</id>
		///		<description>Object deletion and correction of references</description>
		/// </reqpirement>
		/// <remarks>
		///		<ul>
		///			<li>identified as item Wq_ALSystem_17</li>
		///		</ul>
		/// </remarks>
		public virtual void UpdateGuids()
		{
		}
		#endregion

		#region Convenience
		#region GetContentString()
		/// <summary>
		/// Gets the content string for the specified editor position.
		/// </summary>
		/// <param name="position">The editor position.</param>
		/// <returns>The content string.</returns>
		/// <reqpirement type="functional">
		///		<id>TQ-2_ALSystem-4.2.4.3.2-001</id>
		///		<description>ToolTips</description>
		///	</reqpirement>
		/// <remarks>
		///		<ul>
		///			<li>identified as item Wq_ALSystem_17</li>
		///		</ul>
		/// </remarks>
		protected override string GetContentString(EditorPosition position)
		{
			string stText = String.Empty;

			switch (position)
			{
			case EditorPosition.AlarmClassPriority:
				stText = _byPriority.ToString();
				break;

			case EditorPosition.ReAlarmTime:
				stText = _realarmTime;
				break;
			}

			return stText;
		}

		/// <summary>
		/// Gets the content string for the specified editor position.
		/// </summary>
		/// <param name="subElement">The subelement.</param>
		/// <param name="iRowIdentifier">The alarm state.</param>
		/// <param name="byCol">The column index.</param>
		/// <param name="position">The editor position.</param>
		/// <returns>The content string.</returns>
		/// <reqpirement type="functional">
		///		<id>TQ-2_ALSystem-4.2.4.3.2-001</id>
		///		<description>ToolTips</description>
		///	</reqpirement>
		/// <remarks>
		///		<ul>
		///			<li>identified as item Wq_ALSystem_17</li>
		///		</ul>
		/// </remarks>
		protected override string GetContentString(EmbeddedSubelement subElement, int iRowIdentifier, byte byCol, EditorPosition position)
		{
			string stText = String.Empty;

			switch (subElement)
			{
			case EmbeddedSubelement.AlarmNotificationActions:
			{
				IAlarmNotificationAction alarmNotificationAction;
				// For an unknown row the property is NONE and the action stays null, so neither
				// case below runs.
				AlarmNotificationActionProperty property = DetermineAlarmNotificationAction(iRowIdentifier, byCol, out alarmNotificationAction);
				switch (property)
				{
				case AlarmNotificationActionProperty.Action:
					// Assumes the executable is set whenever the callable-object column is
					// addressed; a null executable throws here.
					stText = alarmNotificationAction.Executable.GetContentString(position);
					break;

				case AlarmNotificationActionProperty.Deactivation:
					stText = alarmNotificationAction.Deactivation;
					break;
				}
			}
				break;

			case EmbeddedSubelement.DisplayOptions:
			{
				IDisplayOptions displayOptions;
				DisplayOptionsProperty property = DetermineDisplayOptions(iRowIdentifier, byCol, out displayOptions);
				// The display options are non-null whenever a property other than NONE is
				// returned, so the dereference is reached only after a successful lookup.
				if (DisplayOptionsProperty.Bitmap == property && null != displayOptions.BitmapID)
				{
					stText = displayOptions.BitmapID;
				}
			}
				break;

			case EmbeddedSubelement.AdditionalParameterStructure:
			{
				// For this subelement the editor position carries the notification action index
				// instead of a real position.
				int nNotificationAction = (int)position;
				IAlarmNotificationAction alarmNotificationAction;
				// Column 0 is passed only to locate the action; the returned property is not used.
				AlarmNotificationActionProperty property = DetermineAlarmNotificationAction(nNotificationAction, 0, out alarmNotificationAction);
				if (null != alarmNotificationAction && null != alarmNotificationAction.Executable)
				{
					EditorPosition position2 = EditorPositionCalculator.CalculateEditorPosition(EmbeddedSubelement.AdditionalParameterStructure, iRowIdentifier, byCol);
					stText = alarmNotificationAction.Executable.GetContentString(position2);
				}
			}
				break;
			}

			return stText;
		}
		#endregion

		#region Replace()
		/// <summary>
		/// Replaces the specified text segment in the content string for the specified editor position.
		/// </summary>
		/// <param name="nPosition">The position.</param>
		/// <param name="position">The editor position.</param>
		/// <param name="nPositionOffset">The position offset.</param>
		/// <param name="nLength">Length of the segment.</param>
		/// <param name="stReplacement">The replacement.</param>
		/// <returns>The message.</returns>
		/// <reqpirement type="functional">
		///		<id>TQ_PROJ_0014-B-023</id>
		///		<description>Replace the specified text segment in the content string for the specified editor position.</description>
		///	</reqpirement>
		/// <remarks>
		///		<ul>
		///			<li>identified as item Wq_ALSystem_17</li>
		///		</ul>
		/// </remarks>
		protected override IMessage Replace(long nPosition, EditorPosition position, short nPositionOffset, int nLength, string stReplacement)
		{
			switch (position)
			{
			case EditorPosition.AlarmClassPriority:
			{
				string stPriority = _byPriority.ToString();
				// The edit is made on the text form of the priority; if the result does not parse
				// as 0 to 255, for example "300" or "", the value stays unchanged and an error
				// message is returned.
				AlarmCommon.Replace(ref stPriority, nPositionOffset, nLength, stReplacement);
				byte byPriority;
				if (Byte.TryParse(stPriority, out byPriority))
				{
					_byPriority = byPriority;
				}
				else
				{
					return new AlarmManagementMessage(Strings.NoReplacePriority_Error, _metaObject.ProjectHandle, _metaObject.ObjectGuid, nPosition, Severity.Error);
				}
			}
				break;

			case EditorPosition.ReAlarmTime:
				// Edits the realarm time in place, without the null check that the property setter
				// makes.
				AlarmCommon.Replace(ref _realarmTime, nPositionOffset, nLength, stReplacement);
				break;
			}
			return null;
		}

		/// <summary>
		/// Replaces the specified text segment in the content string for the specified editor position.
		/// </summary>
		/// <param name="nPosition">The position.</param>
		/// <param name="subElement">The subelement.</param>
		/// <param name="iRowIdentifier">The alarm state or the notification action.</param>
		/// <param name="byCol">The column index.</param>
		/// <param name="position">The editor position.</param>
		/// <param name="nPositionOffset">The position offset.</param>
		/// <param name="nLength">Length of the segment.</param>
		/// <param name="stReplacement">The replacement.</param>
		/// <returns>The message.</returns>
		/// <reqpirement type="functional">
		///		<id>TQ_PROJ_0014-B-023</id>
		///		<description>Replace the specified text segment in the content string for the specified editor position.</description>
		///	</reqpirement>
		/// <remarks>
		///		<ul>
		///			<li>identified as item Wq_ALSystem_17</li>
		///		</ul>
		/// </remarks>
		protected override IMessage Replace(long nPosition, EmbeddedSubelement subElement, int iRowIdentifier, byte byCol, EditorPosition position, short nPositionOffset, int nLength, string stReplacement)
		{
			IMessage message = null;

			switch (subElement)
			{
			case EmbeddedSubelement.AlarmNotificationActions:
			{
				IAlarmNotificationAction alarmNotificationAction;
				AlarmNotificationActionProperty property = DetermineAlarmNotificationAction(iRowIdentifier, byCol, out alarmNotificationAction);
				// Assumes the row identifies an existing action; for an unknown row the action is
				// null and this call throws.
				message = alarmNotificationAction.Replace(property, position, nPositionOffset, nLength, stReplacement);
			}
				break;

			case EmbeddedSubelement.DisplayOptions:
			{
				IDisplayOptions displayOptions;
				DisplayOptionsProperty property = DetermineDisplayOptions(iRowIdentifier, byCol, out displayOptions);
				if (DisplayOptionsProperty.Bitmap == property)
				{
					// Bitmap IDs are searchable but cannot be replaced; the attempt is reported as
					// a fatal message.
					message = new AlarmManagementMessage(Strings.NoReplaceBitmapId_Error, _metaObject.ProjectHandle, _metaObject.ObjectGuid, nPosition, Severity.Fatal);
				}
			}
				break;

			case EmbeddedSubelement.AdditionalParameterStructure:
			{
				// As in GetContentString, the editor position carries the action index for this
				// subelement.
				int nNotificationAction = (int)position;
				IAlarmNotificationAction alarmNotificationAction;
				DetermineAlarmNotificationAction(nNotificationAction, 0, out alarmNotificationAction);
				if (null != alarmNotificationAction && null != alarmNotificationAction.Executable)
				{
					EditorPosition position2 = EditorPositionCalculator.CalculateEditorPosition(EmbeddedSubelement.AdditionalParameterStructure, iRowIdentifier, byCol);
					message = alarmNotificationAction.Replace(AlarmNotificationActionProperty.Action, position2, nPositionOffset, nLength, stReplacement);
				}
			}
				break;
			}
			return message;
		}
		#endregion

		#region DetermineAlarmNotificationAction()
		/// <summary>
		/// Determines the alarm notification action.
		/// </summary>
		/// <param name="iRowIdentifier">The alarm notification action identifier.</param>
		/// <param name="byCol">The column.</param>
		/// <param name="alarmNotificationAction">The alarm notification action.</param>
		/// <returns>The alarm notification action property.</returns>
		/// <reqpirement type="functional">
		///		<id>TQ_PROJ_0014-B-023</id>
		///		<description>Replace the specified text segment in the content string for the specified editor position.</description>
		///	</reqpirement>
		/// <remarks>
		///		<ul>
		///			<li>identified as item Wq_ALSystem_17</li>
		///		</ul>
		/// </remarks>
		private AlarmNotificationActionProperty DetermineAlarmNotificationAction(int iRowIdentifier, byte byCol, out IAlarmNotificationAction alarmNotificationAction)
		{
			alarmNotificationAction = null;

			// Rows outside the list give NONE and a null action.
			if (0 <= iRowIdentifier && iRowIdentifier < _notificationActions.Count)
			{
				alarmNotificationAction = (IAlarmNotificationAction)_notificationActions[iRowIdentifier];
				// The column table must be initialised for this action's transition count before a
				// column can be mapped to a property.
				APEnvironment.AlarmNotificationTableColumns.Initialize(alarmNotificationAction.StateGraph.Transitions.Length);
				return APEnvironment.AlarmNotificationTableColumns.GetProperty(byCol);
			}
			return AlarmNotificationActionProperty.Undefined;
		}
		#endregion

		#region DetermineDisplayOptions()
		/// <summary>
		/// Determines the display options.
		/// </summary>
		/// <param name="iRowIdentifier">The alarm state.</param>
		/// <param name="byCol">The column index.</param>
		/// <param name="displayOptions">The display options.</param>
		/// <returns>The display options property.</returns>
		/// <reqpirement type="functional">
		///		<id>TQ_PROJ_0014-B-024</id>
		///		<description>Determines the display options.</description>
		///	</reqpirement>
		/// <remarks>
		///		<ul>
		///			<li>identified as item Wq_ALSystem_17</li>
		///		</ul>
		/// </remarks>
		private DisplayOptionsProperty DetermineDisplayOptions(int iRowIdentifier, byte byCol, out IDisplayOptions displayOptions)
		{
			displayOptions = null;
			DisplayOptionsProperty displayOptionsProperty = DisplayOptionsProperty.Undefined;
			// The row identifier is cast directly to an alarm state; a value with no display
			// options entry yields NONE.
			AlarmState alarmState = (AlarmState)iRowIdentifier;
			if (_htDisplayOptions.ContainsKey(alarmState))
			{
				displayOptions = (IDisplayOptions)_htDisplayOptions[alarmState];
				displayOptionsProperty = APEnvironment.DisplayOptionsTableColumns.GetProperty(byCol);
			}

			return displayOptionsProperty;
		}
		#endregion

		#region Copy()
		/// <summary>
		/// Copies all members from 'source' to 'target'.
		/// </summary>
		/// <param name="source">The source.</param>
		/// <param name="target">The target.</param>
		/// <reqpirement type="functional">
		///		<id>TQ_PROJ_0014-B-009D</id>
		///		<description>Copy members from source to target.</description>
		///	</reqpirement>
		/// <remarks>
		///		<ul>
		///			<li>identified as item Wq_ALSystem_17</li>
		///		</ul>
		/// </remarks>
		protected void Copy(AbstractAlarmClassObject source, AbstractAlarmClassObject target)
		{
			// The source is cloned first so that the target gets its own lists and tables; the
			// clone is cast to AlarmClassTemplateObject, so a source of any other runtime type
			// makes this throw.
			AbstractAlarmClassObject copy = (AlarmClassTemplateObject)source.Clone();
			target._byPriority					= copy._byPriority;
			target._bArchiving					= copy._bArchiving;
			target._acknowledgeMethod			= copy._acknowledgeMethod;
			target._bAcknowledgeSeparately		= copy._bAcknowledgeSeparately;
			target._bAutoResetDigitalAlarms     = copy._bAutoResetDigitalAlarms;
			target._bAckInsteadOfConfirm        = copy._bAckInsteadOfConfirm;
			// The target takes over the clone's collections by reference, which is safe only
			// because the clone is not used afterwards.
			target._notificationActions			= copy._notificationActions;
			target._realarmTime					= copy._realarmTime;
			target._htDisplayOptions			= copy._htDisplayOptions;
		}
		#endregion
		#endregion

		#region Storage
        /// <summary>
        /// Internal to external mapping of serialized properties by use of the DefaultSerializationAttribute.
        /// </summary>
        [DefaultSerialization("InternalID")]
        [StorageVersion("3.4.4.0")]
        [StorageDefaultValue((uint)0)]
        [DefaultDuplication(DuplicationMethod.ReferenceCopy)]
        protected uint _uiID;

        /// <summary>
        /// Internal to external mapping of serialized properties by use of the DefaultSerializationAttribute.
        /// </summary>
        [DefaultSerialization("Priority")]
        [StorageVersion("3.4.3.0")]                          // AlarmConfig V3.4.3.0
        [StorageDefaultValue((byte)0)]
        [DefaultDuplication(DuplicationMethod.ReferenceCopy)]
        protected byte _byPriority;

        /// <summary>
        /// Internal to external mapping of serialized properties by use of the DefaultSerializationAttribute.
        /// </summary>
        [DefaultSerialization("Archiving")]
        [StorageVersion("3.4.3.0")]                          // AlarmConfig V3.4.3.0
        [StorageDefaultValue(false)]
        [DefaultDuplication(DuplicationMethod.ReferenceCopy)]
        protected bool _bArchiving;

        /// <summary>
        /// Fields with an older storage version are read from all stored data of that version or
        /// later; the default is used when the value is missing.
        /// </summary>
        [DefaultSerialization("AcknowledgeMethod")]
        [StorageVersion("3.4.3.0")]                          // AlarmConfig V3.4.3.0
        [StorageDefaultValue(AcknowledgeMethod.Normal)]
        [DefaultDuplication(DuplicationMethod.ReferenceCopy)]
        protected AcknowledgeMethod _acknowledgeMethod = AcknowledgeMethod.Normal;

        [DefaultSerialization("AcknowledgeSeparately")]
        [StorageVersion("3.4.3.0")]                          // AlarmConfig V3.4.3.0
        [StorageDefaultValue(false)]
        [DefaultDuplication(DuplicationMethod.ReferenceCopy)]
        protected bool _bAcknowledgeSeparately;

        /// <summary>
        /// Fields added at a later storage version fall back to their default when older data is
        /// loaded.
        /// </summary>
        [DefaultSerialization("AutoResetDigitalAlarms")]
        [StorageVersion("4.6.0.0")]                                              // AlarmConfig V4.6.0.0
        [StorageDefaultValue(false)]
        [DefaultDuplication(DuplicationMethod.ReferenceCopy)]
        protected bool _bAutoResetDigitalAlarms;

        [DefaultSerialization("AckInsteadOfConfirm")]
        [StorageVersion("4.6.0.0")]                                              // AlarmConfig V4.6.0.0
        [StorageDefaultValue(false)]
        [DefaultDuplication(DuplicationMethod.ReferenceCopy)]
        protected bool _bAckInsteadOfConfirm;

        /// <summary>
        /// The list holds IAlarmNotificationAction items; reads cast each element, so anything else
        /// stored here makes those casts throw.
        /// </summary>
        [DefaultSerialization("NotificationActions")]
        [StorageVersion("3.4.3.0")]                          // AlarmConfig V3.4.3.0
        [DefaultDuplication(DuplicationMethod.DeepCopy)]
        protected ArrayList _notificationActions = new ArrayList();

        /// <summary>
        /// Keys are AlarmState values and values IDisplayOptions; the searchable text walk skips
        /// other key types.
        /// </summary>
        [DefaultSerialization("DisplayOptions")]
        [StorageVersion("3.4.3.0")]                          // AlarmConfig V3.4.3.0
        [DefaultDuplication(DuplicationMethod.DeepCopy)]
        protected Hashtable _htDisplayOptions = new Hashtable();

        /// <summary>
        /// ReAlarmTime
        /// 
        /// Refer to description of member _realarmTime.
        /// </summary>
        /// <reqpirement type="functional">
        ///		<id>TQ-2_ALSystem-4.4.9-001</id>
        ///		<description>Realarm time</description>
        /// </reqpirement>
        /// <remarks>
        ///		<ul>
        ///			<li>identified as item Wq_ALSystem_17</li>
        ///		</ul>
        /// </remarks>
        [DefaultSerialization("ReAlarmTime")]
        [StorageVersion("4.6.0.0")]                          // AlarmConfig V4.6.0.0
        [StorageDefaultValue("")]
        [DefaultDuplication(DuplicationMethod.DeepCopy)]
        protected string _realarmTime = "";
		#endregion
	}
}
