/*
 * Creates and holds alarm notification actions. The factory asks an AlarmStateGraphFactory for the
 * graph that fits the acknowledge method and wraps it in a new AlarmNotificationAction. Given an
 * AlarmNotificationAction as template, it copies the executable, the deactivation text and those
 * relevant transitions that exist in the new graph. The action keeps the notifiable to run, the
 * graph, a deactivation expression and a set of relevant transitions. It supports text
 * replacement, refactoring of the deactivation column and expression collection.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
	[TypeGuid("{A8EA5042-02A0-4953-8709-91E7BF1B297E}")]
	sealed class AlarmNotificationActionFactory : IAlarmNotificationActionFactory
	{
		/// <summary>
		/// Create an alarm notification action
		/// </summary>
		/// <param name="acknowledgeMethod">Acknowledge method that determines the state graph of alarms.</param>
		/// <returns>New instance of an <see cref="IAlarmNotificationAction"/>.</returns>
		public IAlarmNotificationAction CreateInstance(AcknowledgeMethod acknowledgeMethod)
		{
			// With no template, the result has only its state graph: no executable, no
			// deactivation and no relevant transitions.
			return CreateInstance(acknowledgeMethod, null);
		}

		/// <summary>
		/// Create an alarm notification action based on template.
		/// </summary>
		/// <param name="acknowledgeMethod">Acknowledge method that determines the state graph of alarms.</param>
		/// <param name="template">Action whose settings are taken over, or null.</param>
		/// <returns>New instance of an <see cref="IAlarmNotificationAction"/>.</returns>
		public IAlarmNotificationAction CreateInstance(AcknowledgeMethod acknowledgeMethod, IAlarmNotificationAction template)
		{
			IAlarmStateGraph stateGraph = _alarmStateGraphFactory.CreateInstance(acknowledgeMethod);
			AlarmNotificationAction alarmNotificationAction = new AlarmNotificationAction(stateGraph);
			// A template of any other IAlarmNotificationAction type is ignored, giving the same
			// result as passing null.
			if ((null != template) && (template is AlarmNotificationAction))
			{
				AlarmNotificationAction templateAction = (AlarmNotificationAction)template;
				// The setter stores the reference as given, so the new action and the template
				// point to the same notifiable object.
				alarmNotificationAction.Executable = templateAction.Executable;
				alarmNotificationAction.Deactivation = templateAction.Deactivation;
				bool bAddedRelevantTransition = false;
				if (null != stateGraph && null != stateGraph.Transitions)
				{
					// Only transitions of the new graph are tested, so template transitions absent
					// from it are dropped.
					foreach (AlarmStateTransition eTransition in stateGraph.Transitions)
					{
						if (templateAction.IsRelevantTransition(eTransition))
						{
							bAddedRelevantTransition = true;
							alarmNotificationAction.AddRelevantTransition(eTransition);
						}
					}
				}
				// If nothing was carried over, Activate is added. For example, a template whose
				// only relevant transition is missing from the new graph yields {Activate}. This
				// fallback applies only when a template was used.
				if (false == bAddedRelevantTransition)
				{
					alarmNotificationAction.AddRelevantTransition(AlarmStateTransition.Activate);
				}
			}
			return alarmNotificationAction;
		}

		AlarmStateGraphFactory _alarmStateGraphFactory = new AlarmStateGraphFactory();
	}

	[TypeGuid("{1AA8B1D5-5E2A-4113-936F-DE0EC0B5C6F0}")]
    [StorageVersionAttribute("3.4.3.0")]
    sealed class AlarmNotificationAction : GenericObject2, IAlarmNotificationAction, IUpdateableGuids, Refactoring.ISupportsRefactoringRenameOperation, Refactoring.ISupportsRefactoringRemoveOperation, Refactoring.ISupportsGenericRefactoringOperation, IHasExpression
	{
		#region Constructors (public) ..........................................

        /// <summary>
        /// Deep duplication gives a copied action its own notifiable instance.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersionAttribute("3.4.3.0")]
        [DefaultSerialization("Notifiable")]
        IAlarmNotifiable _executable;

        /// <summary>
        /// Shallow duplication makes copies share one graph object.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Shallow)]
        [StorageVersionAttribute("3.4.3.0")]
        [DefaultSerialization("StateGraph")]
        IAlarmStateGraph _stateGraph;

        [DefaultDuplication(DuplicationMethod.Shallow)]
        [StorageVersionAttribute("3.4.3.0")]
        [DefaultSerialization("Deactivation")]
        string _stDeactivation;

        /// <summary>
        /// Used as a set: each transition is stored as both key and value.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersionAttribute("3.4.3.0")]
        [DefaultSerialization("RelevantTransitions")]
        System.Collections.Hashtable _relevantTransitions = new System.Collections.Hashtable();

		/// <summary>
		/// Leaves _stateGraph null. Both Rename with a column index and Refactor read
		/// _stateGraph.Transitions, so they need a graph to be present.
		/// </summary>
		public AlarmNotificationAction()
		{
		}

		internal AlarmNotificationAction(IAlarmStateGraph stateGraph)
		{
			this._stateGraph = stateGraph;
		}
		#endregion

		#region IAlarmNotificationAction members

		public IAlarmNotifiable Executable
		{
			get { return _executable; }
			set { _executable = value; }
		}

		public IAlarmStateGraph StateGraph
		{
			get { return _stateGraph; }
		}

		/// <summary>
		/// The check keeps duplicates out, since Hashtable.Add throws on an existing key.
		/// </summary>
		public void AddRelevantTransition(AlarmStateTransition alarmStateTransition)
		{
			if (!_relevantTransitions.ContainsKey(alarmStateTransition))
			{
				_relevantTransitions.Add(alarmStateTransition, alarmStateTransition);
			}
		}

		/// <summary>
		/// A transition not in the set is left alone, and nothing happens.
		/// </summary>
		public void RemoveRelevantTransition(AlarmStateTransition alarmStateTransition)
		{
			if (_relevantTransitions.ContainsKey(alarmStateTransition))
			{
				_relevantTransitions.Remove(alarmStateTransition);
			}
		}

		public bool IsRelevantTransition(AlarmStateTransition alarmStateTransition)
		{
			return _relevantTransitions.ContainsKey(alarmStateTransition);
		}

		public string Deactivation
		{
			get { return _stDeactivation; }
			set { _stDeactivation = value; }
		}

		/// <summary>
		/// The Action property delegates to the executable and returns its message, or null when
		/// there is no executable. Deactivation edits the string and returns null. Any other
		/// property changes nothing and returns null.
		/// </summary>
		public ElreVia.Core.Messages.IMessage Replace(AlarmNotificationActionProperty prop, EditorPosition position, short nPositionOffset, int nLength, string stReplacement)
		{
			ElreVia.Core.Messages.IMessage message = null;
			switch (prop)
			{
				case AlarmNotificationActionProperty.Action:
					if (null != _executable)
					{
						message = _executable.Replace(position, nPositionOffset, nLength, stReplacement);
					}
					break;
				case AlarmNotificationActionProperty.Deactivation:
					// The deactivation text is changed in place through the ref parameter.
					AlarmCommon.Replace(ref _stDeactivation, nPositionOffset, nLength, stReplacement);
					break;
			}
			return message;
		}

		#endregion
        
        #region Methods (public) ................................................

        public void UpdateGuids()
        {   
        }

        #endregion

        #region Refactoring members

        /// <summary>
        /// Rename action of a <see cref="AlarmNotificationAction"/> object
        /// </summary>
        /// <param name="renameOperation">The <see cref="IRefactoringRenameOperation"/> of the parent (for streaming back new names)</param>
        /// <param name="node">The <see cref="ICrossReferenceNode"/> with rename information</param>
        /// <returns>boolean indicating success of the operation</returns>
        public bool Rename(IRefactoringRenameOperation renameOperation, ICrossReferenceNode node)
        {
            // This overload always reports failure and changes nothing.
            return false;
        }

        /// <summary>
        /// Rename method for subelements ot this object
        /// </summary>
        /// <param name="renameOperation">IRefactoringRenameOperation</param>
        /// <param name="node">Node to rename</param>
        /// <param name="byCol">Number of subelement</param>
        /// <returns>Success</returns>
        public bool Rename(IRefactoringRenameOperation renameOperation, ICrossReferenceNode node, byte byCol)
        {
            // The column table is sized from this graph's transition count before the deactivation
            // column index is looked up, so the index matches this action's layout.
            APEnvironment.AlarmNotificationTableColumns.Initialize(_stateGraph.Transitions.Length);
            if (byCol == APEnvironment.AlarmNotificationTableColumns.GetColumnIndex(AlarmNotificationActionProperty.Deactivation))
            {
                // Only the deactivation column is renamed. Any other column returns false
                // untouched.
                _stDeactivation = AlarmCommon.Replace(_stDeactivation, renameOperation, node);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Remove method for this element
        /// </summary>
        /// <returns>Success</returns>
        public bool Remove(IRefactoringHelper3 refactoringHelper3, RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences, Guid objectGuid, ICrossReferenceNode node, out bool bDeleteObject)
        {
            // Removal never asks for the whole action to be deleted and only refactors the
            // deactivation text.
            bDeleteObject = false;
            return Refactor(refactoringHelper3, refactoringEvent, crossReferences, objectGuid, node);
        }

        /// <summary>
        /// Remove method for subelement of a alarm notification action.
        /// (only used for deactivation; not be relevant to "execute specified action" right now)
        /// </summary>
        /// <returns>true if the referenced symbol was correctly removed</returns>
        public bool Refactor(IRefactoringHelper3 refactoringHelper3, RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences, Guid objectGuid, ICrossReferenceNode node)
        {
            bool success = false;
            EmbeddedSubelement subelement = EmbeddedSubelement.NoSubelement;
            int iRowIndex = 0;
            byte columnIndex = 0;
            EditorPosition nodeEditorPos = (EditorPosition)node.Position;
            // The node position is decoded into subelement, row and column. Only the column is
            // used below.
            ElreVia.AlarmConfigurationObjects.CodeGeneration.Utils.EditorPositionCalculator.DetermineEditorPosition(nodeEditorPos, out subelement, out iRowIndex, out columnIndex);
            APEnvironment.AlarmNotificationTableColumns.Initialize(_stateGraph.Transitions.Length);
            if (columnIndex == APEnvironment.AlarmNotificationTableColumns.GetColumnIndex(AlarmNotificationActionProperty.Deactivation))
            {
                string oldValue = this._stDeactivation;
                long newPos = node.Position;
                // An empty or null deactivation skips the helper, so success stays false.
                if (!String.IsNullOrEmpty(oldValue))
                {
                    // The helper may rewrite oldValue through ref. The field is updated only when
                    // it reports success.
                    success = refactoringHelper3.PerformStandardOperationForTextSnippet(refactoringEvent, crossReferences, objectGuid, newPos, ref oldValue);
                }
                if (success)
                {   // new ID has been assigned : assign it, too
                    this._stDeactivation = oldValue;
                }
            }
            return success;
        }

        /// <summary>
        /// Collect all expressions (like parameters in a task or call notifiable)
        /// </summary>
        /// <returns>All expressions</returns>
        public System.Collections.Generic.ICollection<string> DetermineExpressions()
        {
            System.Collections.Generic.List<string> result = new System.Collections.Generic.List<string>();

            // The executable's expressions come first, and the deactivation text is appended last.
            IHasExpression potentialNotifiableWithExpressions = this._executable as IHasExpression;
            if (potentialNotifiableWithExpressions != null)
            {   //collect expressions if we can get them
                result.AddRange(potentialNotifiableWithExpressions.DetermineExpressions());
            }

            // An empty or null deactivation adds nothing.
            if (!String.IsNullOrEmpty(_stDeactivation))
            {
                result.Add(_stDeactivation);
            }
            return result;
        }

        #endregion     
    }
}
