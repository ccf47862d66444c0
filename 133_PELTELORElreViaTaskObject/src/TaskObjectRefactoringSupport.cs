/*
 * Lets renames reach the names a task object stores as text. Supports accepts signature, object
 * and variable renames aimed at a plain TaskObject, and Perform wraps the task in
 * RefactoringTextProvider, a minimal line-based text document, so the shared rename helper can
 * edit its call entries and event expression in place. ProvideDependentRefactorings adds, for each
 * renamed task, a rename of its internal POU, whose name is the task name behind the CallTask__
 * prefix, unless the batch already holds that exact rename.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.TaskObject
{
    [TypeGuidAttribute("{E37F7732-9EF0-4BBB-ADC7-81505CB95ED9}")]
    public class TaskObjectRefactoringSupport : ISupportExternalRefactoring, IProvideDependentRefactorings
    {
        /// <summary>
        /// Internal POU names are this prefix plus the task name, compared without regard to case;
        /// its length of 10 feeds the exact-length checks below.
        /// </summary>
        private const string TASK_POU_PREFIX = "CallTask__";

        private static IRefactoringHelper s_Helper { get { return APEnvironment.RefactoringService.Helper; } }

        public bool Supports(Type operation, Type objectType, Type[] embeddedObjectTypes)
        {
            // Any embedded object type rules the request out, as does any operation type outside
            // the three rename kinds.
            if (objectType == typeof(TaskObject) && (embeddedObjectTypes == null || embeddedObjectTypes.Length == 0)
				&& (typeof(IRefactoringRenameSignatureOperation).IsAssignableFrom(operation) || typeof(IRefactoringRenameLanguageModelProvidingObjectOperation).IsAssignableFrom(operation) || typeof(IRefactoringRenameVariableOperation).IsAssignableFrom(operation)))
			{
				return true;
			}
			return false;
        }

        public bool Perform(RefactoringExecutionPerformerEventArgs refactoringEvent, IMetaObject mo, ICrossRefCollection crossReferences)
        {
            bool hasChanged = false;
            var taskObject = (TaskObject)mo.Object;
            var dummy = taskObject.POUs; // ensure internal task pou is generated if missing
            // The same provider is passed as both text arguments to the helper; edits go straight
            // into the task's POU names or event text, and the helper's result reports whether
            // anything changed.
            var textProvider = new RefactoringTextProvider(taskObject);
            // task calls
            hasChanged |= s_Helper.PerformRenameInText(crossReferences, textProvider, textProvider);
            return hasChanged;
        }

        public void ProvideDependentRefactorings(RefactoringCollectDependingRefactoringsEventArgs args)
        {
            // Keyed by object GUID so that a later signature rename whose Signature.ObjectGuid
            // matches can be paired with its task rename.
            var renamedTasks = new Dictionary<Guid, IRefactoringRenameLanguageModelProvidingObjectOperation>();
            foreach (var renameObject in args.Operation.OfType<IRefactoringRenameLanguageModelProvidingObjectOperation>())
            {
                IMetaObjectStub mos = renameObject.MetaObjectStub;
                if (typeof(TaskObject).Equals(mos.ObjectType))
                {
                    renamedTasks[mos.ObjectGuid] = renameObject;
                }
            }
            IRefactoringRenameLanguageModelProvidingObjectOperation renameTask;
            foreach (var renameSignature in args.Operation.OfType<IRefactoringRenameSignatureOperation>())
            {
                // A signature rename counts as the generated one only when both names are exactly
                // prefix plus task name: for a task renamed Fast to Slow, CallTask__Fast (10 + 4 =
                // 14 characters) to CallTask__Slow matches, while CallTask__MyFast fails the
                // length check.
                if (renameSignature.OldName.StartsWith(TASK_POU_PREFIX, StringComparison.OrdinalIgnoreCase)
                    && renameSignature.NewName.StartsWith(TASK_POU_PREFIX, StringComparison.OrdinalIgnoreCase)
                    && renamedTasks.TryGetValue(renameSignature.Signature.ObjectGuid, out renameTask)
                    && renameSignature.OldName.EndsWith(renameTask.OldName, StringComparison.OrdinalIgnoreCase)
                    && renameSignature.OldName.Length == TASK_POU_PREFIX.Length + renameTask.OldName.Length
                    && renameSignature.NewName.EndsWith(renameTask.NewName, StringComparison.OrdinalIgnoreCase)
                    && renameSignature.NewName.Length == TASK_POU_PREFIX.Length + renameTask.NewName.Length)
                {
                    renamedTasks.Remove(renameSignature.Signature.ObjectGuid);
                }
            }
            // Starts null and is passed by ref to every FindSignature call in the loop, so
            // whatever one call stores is handed to the next.
            IPreCompileContext preCompileContext = null;
            foreach (var renameTaskOperation in renamedTasks.Values)
            {
                string description = string.Format(Resources.RefactoringRenameInternalPouForTaskX0, renameTaskOperation.NewName);
                // A rename is added only when the language model has a signature for the task
                // object's GUID; tasks without one get no dependent operation.
                if (APEnvironment.LanguageModelMgr.FindSignature(renameTaskOperation.MetaObjectStub.ObjectGuid, ref preCompileContext) != null)
                {
                    IRefactoringRenameSignatureOperation renamePouOperation = APEnvironment.RefactoringService.Factories.CreateRenameSignatureOperation(renameTaskOperation.MetaObjectStub.ObjectGuid, description, TASK_POU_PREFIX + renameTaskOperation.NewName);
                    args.AddOperation(renamePouOperation);
                }
            }
        }

        [TypeGuidAttribute("{e08389a6-92c4-4108-af76-28a7a91cd6fa}")]
        [StorageVersionAttribute("3.5.5.0")]
        private class RefactoringTextProvider : GenericObject2, ITextDocument
        {
            private readonly TaskObject _taskObject;
            private readonly LList<AbstractTextGetSet> _taskList;
	        /// <summary>
	        /// Maps line ids, which are POU ids or the fixed id of the event line, to their entries
	        /// for FindLineById and GetContentString.
	        /// </summary>
	        private readonly Dictionary<long, AbstractTextGetSet> _byId;

            public RefactoringTextProvider()
            {
            }

            public RefactoringTextProvider(TaskObject taskObject)
            {
                _taskObject = taskObject;
	            _taskList = new LList<AbstractTextGetSet>(_taskObject.POUs.Count+1);
		        _byId = new Dictionary<long, AbstractTextGetSet>(_taskObject.POUs.Count);
                // Line numbers must fit in the 16 bits FindLineByOffset extracts, so more than
                // 65535 entries are refused before any line is added.
                if (_taskObject.POUs.Count > 65535)
                {
                    throw new InvalidOperationException("To much task calls: " + _taskList.Count);
                }
                for (int i = 0; i < _taskObject.POUs.Count; i++)
                {
                    IPouObject pouObject = _taskObject.POUs[i];
                    var taskNameTextGetSet = new TaskNameTextGetSet(i, pouObject);
	                _byId[pouObject.Id] = taskNameTextGetSet;
		            _taskList.Add(taskNameTextGetSet);
        		    Trace.Assert(ReferenceEquals(_taskList[i], taskNameTextGetSet));
	                // 65533 characters plus the shift of 2 still fits the 16-bit in-line part of
	                // an offset; a longer name throws.
	                if (pouObject.Name.Length > 65533)
	                {
	                    throw new InvalidOperationException("Task call expression to long: " + pouObject.Name);
	                }
                }
                // Only event and status tasks expose their Event text as a renamable line; its
                // line number equals the POU count, right after the last call entry.
                if (_taskObject.KindOf == KindOfTask.Event || _taskObject.KindOf == KindOfTask.Status)
                {
					var fakeTask = new EventFakePouObject(_taskList.Count, _taskObject);
	                _byId[fakeTask.Id] = fakeTask;
                    _taskList.Add(fakeTask);
        		    Trace.Assert(ReferenceEquals(_taskList[fakeTask.LineNumber], fakeTask));
                    if (fakeTask.Name.Length > 65533)
                    {
                        throw new InvalidOperationException("Event or status expression to long: " + fakeTask.Name);
                    }
                }
            }

            public void SetUniqueIdGenerator(IUniqueIdGenerator idGen)
            {
            }

            /// <summary>
            /// Derived from the packed offsets, not a character count: with two lines and a last
            /// name of 4 characters it is (1 &lt;&lt; 16) + 4 + 2 = 65542.
            /// </summary>
            public int Length { get { return GetLineEndOffset(_taskList.Count - 1) + 2; } }

            public int LineCount { get { return _taskList.Count; } }

            public int FindLineByOffset(int nOffset)
            {
                // Upper 16 bits of the offset; the mask keeps the result in 0..65535 even for a
                // negative offset.
                return (nOffset >> 16) & 0xFFFF;
            }

            public int GetLineStartOffset(int nLine)
            {
                return nLine << 16;
            }

            public int GetLineEndOffset(int nLine)
            {
                return GetLineStartOffset(nLine) + GetLineLength(nLine);
            }

            public int GetLineLength(int nLine)
            {
                return _taskList[nLine].Name.Length;
            }

            public string GetLineText(int nLine)
            {
                return _taskList[nLine].Name;
            }

            public string GetText(int nOffset, int nLength)
            {
                int nLine = FindLineByOffset(nOffset);
                int nStartOffset = GetLineStartOffset(nLine);
                int nInLineOffset = nOffset - nStartOffset - 2;
                return GetLineText(nLine).Substring(nInLineOffset, nLength);
            }

            public void Insert(int nOffset, string stText)
            {
                int nLine = FindLineByOffset(nOffset);
                int nStartOffset = GetLineStartOffset(nLine);
                int nInLineOffset = nOffset - nStartOffset - 2;
                AbstractTextGetSet name = _taskList[nLine];
                string newName = name.Name.Insert(nInLineOffset, stText);
                // Assigning Name writes through to the POU or to the task's Event, so the edit
                // changes the task object itself.
                name.Name = newName;
            }

            public void AppendEmptyLine(long nLineId)
            {
                throw new NotImplementedException();
            }

            public void Remove(int nOffset, int nLength)
            {
                int nLine = FindLineByOffset(nOffset);
                int nStartOffset = GetLineStartOffset(nLine);
                int nInLineOffset = nOffset - nStartOffset - 2;
                AbstractTextGetSet name = _taskList[nLine];
                var newName = name.Name.Remove(nInLineOffset, nLength);
                name.Name = newName;
            }

            public string Text
            {
                get { throw new NotImplementedException(); }
                set { throw new NotImplementedException(); }
            }

            public long GetLineId(int nLine)
            {
	            return _taskList[nLine].Id;
            }

            public int FindLineById(long nLineId)
            {
                if (_byId.ContainsKey(nLineId))
                {
                    return _byId[nLineId].LineNumber;
                }
                return -1;
            }

            public IArchivable GetLineTag(int nLine)
            {
                throw new NotImplementedException();
            }

            public void SetLineTag(int nLine, IArchivable tag)
            {
                throw new NotImplementedException();
            }

            public IObject OwnerObject
            {
                get { return _taskObject; }
                set { throw new NotImplementedException(); }
            }

		    /// <summary>
		    /// Common view of one line: LineNumber is fixed at construction, Name reads and writes
		    /// the underlying text, and Id is the line id.
		    /// </summary>
		    private abstract class AbstractTextGetSet
		    {
				internal readonly int LineNumber;

				internal AbstractTextGetSet(int lineNumber)
				{
					LineNumber = lineNumber;
				}

				internal abstract string Name { get; set; }
				internal abstract long Id { get; }
		    }

			private class TaskNameTextGetSet : AbstractTextGetSet
		    {
		        private readonly IPouObject _pouObject;

		        internal TaskNameTextGetSet(int lineNumber, IPouObject pouObject)
					: base(lineNumber)
		        {
					_pouObject = pouObject;
		        }

				internal override long Id
				{
					get { return _pouObject.Id; }
				}

		        internal override string Name
		        {
		            get
		            {
		                return _pouObject.Name;
		            }
		            set
		            {
		                // A null value is stored as an empty name, so the line never holds null
		                // text.
		                _pouObject.Name = (value ?? "");
		            }
		        }
		    }

			private class EventFakePouObject : AbstractTextGetSet
			{
				private readonly TaskObject _taskObject;

				public EventFakePouObject(int lineNumber, TaskObject _taskObject)
					: base(lineNumber)
				{
					this._taskObject = _taskObject;
				}

				internal override string Name
				{
					get
					{
						return _taskObject.Event;
					}
					set
					{
						_taskObject.Event = (value ?? "");
					}
				}

				internal override long Id
				{
					get { return 7; } // hardcoded, because we don't want a referrer translation.
				}
			}

			public string GetPositionText(long nPosition)
            {
                throw new NotImplementedException();
            }

            /// <summary>
            /// Splits the position into line id and in-line offset through PositionHelper, minus
            /// the same shift of 2. With a nonzero length it returns that substring; with length 0
            /// it widens the request to the word around the position, or to the whole line when
            /// bWord is false, and writes the widened start and length back through the ref
            /// parameters.
            /// </summary>
            public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
            {
                try
                {
                    long nLineId;
                    short nInLineOffset;

                    PositionHelper.SplitPosition(nPosition, out nLineId, out nInLineOffset);

                    nInLineOffset -= 2;

                    string stLine = _byId[nLineId].Name;

                    if (nLength == 0)
                    {
                        if (bWord)
                        {
                            int wStart, wEnd;

                            wStart = TextUtilities.FindWordStart(stLine, nInLineOffset, null);
                            wEnd = TextUtilities.FindWordEnd(stLine, nInLineOffset + 1, null);

                            // The word start gets the shift of 2 added back before packing, so
                            // returned positions have the same form as incoming ones.
                            nPosition = PositionHelper.CombinePosition(nLineId, (short)(wStart + 2));
                            nLength = wEnd - wStart;
                            return stLine.Substring(wStart, nLength);
                        }
                        nPosition = PositionHelper.CombinePosition(nLineId, 2);
                        nLength = stLine.Length;
                        return stLine;
                    }
                    return stLine.Substring(nInLineOffset, nLength);
                }
                catch
                {
                    return null;
                }
            }
        }
    }
}
