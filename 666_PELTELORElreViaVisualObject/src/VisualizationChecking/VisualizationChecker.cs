/*
 * Collects every IEC expression configured in a visualization's elements and hotkeys, parses and
 * type checks it against the checked application, and reports the outcome to a caller-supplied
 * reporter. An Initialize overload must run first: it stores the object to check, the compile
 * context and the reporter, and for visual objects also builds the placeholder replacer and the
 * typifier scope. Check then creates a CheckingContext whose checks-only type node collector
 * gathers, per element or hotkey, the assignments, input snippets, frame references and
 * trace/chart/alarm variables into a CheckingResult. ProcessResult turns each gathered string into
 * a parsed expression and applies the VisualizationChecks flags through one of two visitors.
 * Expressions, frame references and messages then go to the reporter.
 */
using System;
using PELTELOR.ElreVia.Core;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.MessageStorage;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.RuntimeStorage;
using PELTELOR.ElreVia.UserManagement;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisuGenerated;


namespace PELTELOR.ElreVia.VisualObject.VisualizationChecking
{
	[global::PELTELOR.ElreVia.Core.Components.TypeGuid("{B384ACD6-759E-4b0c-84C4-A754C27EAD6E}")]
	public partial class VisualizationChecker : IVisualizationChecker
	{
		#region Nested classes

		/// <summary>
		/// Buffer for one element or one hotkey. CheckingContext fills it and ProcessResult reads
		/// it once, in the order the items were added.
		/// </summary>
		private class CheckingResult
		{
			/// <summary>
			/// Messages queued here may carry Guid.Empty and project handle -1. ProcessResult
			/// rebinds such messages to the checked visualization before they are forwarded.
			/// </summary>
			private List<IMessage> _lstMessagesForVisu = new List<IMessage>();
			/// <summary>
			/// Expression infos are processed by ProcessExprement in insertion order, so the order
			/// of the Add calls decides the order of reports.
			/// </summary>
			private List<IExprementInfo> _lstAllExprements = new List<IExprementInfo>();
			/// <summary>
			/// Filled both from the node processor's frame references and from input actions that
			/// open a visualization with parameters; ProcessResult hands these on only to an
			/// IVisualizationCheckerResultReporter3.
			/// </summary>
			private List<IFrameVisualizationReferenceInfo> _lstAllFrameVisualizationReferenceInfos = new List<IFrameVisualizationReferenceInfo>();

			#region constructor

			public CheckingResult()
			{
			}

			#endregion

			#region functions

			public void AddMessage(IMessage msg)
			{
				Debug.Assert(msg != null, "msg != null");

				_lstMessagesForVisu.Add(msg);
			}

			#endregion

			#region properties

			public IEnumerable<IMessage> MessagesForVisu
			{
				get { return _lstMessagesForVisu; }
			}

			public IEnumerable<IExprementInfo> AllExprements
			{
				get { return _lstAllExprements; }
			}

			public IEnumerable<IFrameVisualizationReferenceInfo> AllFrameVisualizationReferenceInfos
			{
				get { return _lstAllFrameVisualizationReferenceInfos; }
			}

			#endregion


			#region Different units

			/// <summary>
			/// Trace variables skip GeneralAssignmentCheck and the ExpressionAllowed test. The raw
			/// variable string is stored with an editor position that the caller has already
			/// calculated.
			/// </summary>
			internal void AddTraceVariable(IVisualizationElementReference elem, string stVariable,
				EEditorPosition eEditorPosition)
			{
				_lstAllExprements.Add(new TraceVariableExpressionInfo(elem, stVariable, eEditorPosition));
			}

			/// <summary>
			/// All init assignments are added before all update assignments, each tagged with the
			/// same complex input name. Each one passes the same filtering as a normal element
			/// assignment.
			/// </summary>
			public void AddComplexInputInfo(string stComplexInputName, IVisualizationElementReference elem,
				IAssignment[] initAssigns, IUpdateAssignment[] updateAssigns)
			{
				Debug.Assert(stComplexInputName != null, "stComplexInputName != null");
				Debug.Assert(initAssigns != null, "initAssigns != null");
				Debug.Assert(updateAssigns != null, "updateAssigns != null");

				// Each assignment that fails GeneralAssignmentCheck only adds a warning, and the
				// loop continues with the next one.
				foreach (IAssignment assign in initAssigns)
				{
					AddComplexInputAssignment(stComplexInputName, elem, assign);
				}
				// An IUpdateAssignment is handled through its IAssignment part here, exactly like
				// an init assignment.
				foreach (IAssignment assign in updateAssigns)
				{
					AddComplexInputAssignment(stComplexInputName, elem, assign);
				}
			}

			/// <summary>
			/// Goes through AddAssignmentHelp, so a complex input assignment is recorded only if it
			/// implements IAssignment2, has a non-null Value and has ExpressionAllowed set.
			/// </summary>
			private void AddComplexInputAssignment(string stComplexInputName, IVisualizationElementReference elem,
				IAssignment assign)
			{
				// The delegate captures the complex input name and the element, so the info it
				// creates can place the expression inside that complex input.
				AddAssignmentHelp(assign, elem, delegate(IAssignment2 assign2)
				{
					return new ComplexInputExpressionInfo(assign2, elem, stComplexInputName);
				}
				);
			}

			/// <summary>
			/// Gibt eine Methode an, die ein Exprement-Info-Objekt erstellt
			/// </summary>
			/// <param name="assign"></param>
			/// <returns></returns>
			private delegate IExprementInfo CreateExpressionInfoDelegate(IAssignment2 assign);

			/// <summary>
			/// Frame parameter assignments are stored without any IAssignment2 check. The element
			/// index is kept so positions can refer to the right element.
			/// </summary>
			public void AddFrameParamAssignment(FrameParameterAssignmentInfo assign, IVisualizationElementReference elem, int iElemIndex)
			{
				_lstAllExprements.Add(new FrameExpressionInfo(assign, elem, iElemIndex));
			}

			/// <summary>
			/// No filtering: each reference info passed in becomes one entry for the
			/// IVisualizationCheckerResultReporter3 callback.
			/// </summary>
			public void AddFrameVisualizationAssignment(IFrameVisualizationReferenceInfo assign)
			{
				_lstAllFrameVisualizationReferenceInfos.Add(assign);
			}

			/// <summary>
			/// Returns the assignment as IAssignment2 when it can be checked, or null after
			/// queueing a warning. Both warnings use Guid.Empty and -1, so ProcessResult later
			/// moves them onto the visualization being checked.
			/// </summary>
			private IAssignment2 GeneralAssignmentCheck(IAssignment assign)
			{
				Debug.Assert(assign != null, "assign != null");

				IAssignment2 assign2 = assign as IAssignment2;

				// An assignment without IAssignment2 cannot be checked; its Value text appears in
				// the warning so the user can find it.
				if (assign2 == null)
				{
					_lstMessagesForVisu.Add(new VisualMessage(Guid.Empty, -1,
						String.Format(
							"Internal error: IAssignment2 not implemented, value '{0}' is ígnored",
							assign.Value),
						Severity.Warning)
					);
					return null;
				}
				// A null Value has no text to parse. The warning keeps the assignment's
				// SourcePosition, so the message still points to the right place.
				if (assign2.Value == null)
				{
					_lstMessagesForVisu.Add(new VisualMessage(Guid.Empty, -1,
						"Internal error: Unexpected expression value <null>",
						Severity.Warning,
						0,
						assign2.SourcePosition)
					);
					return null;
				}
				return assign2;
			}

			/// <summary>
			/// Common path for element and complex input assignments. infoCreator runs only after
			/// GeneralAssignmentCheck passes and ExpressionAllowed is true; an assignment with
			/// ExpressionAllowed false is dropped without any message.
			/// </summary>
			private void AddAssignmentHelp(IAssignment assign, IVisualizationElementReference elem, CreateExpressionInfoDelegate infoCreator)
			{
				Debug.Assert(assign != null, "assign != null");
				Debug.Assert(elem != null, "elem != null");

				// A null result means a warning has already been queued, so returning here is
				// enough.
				IAssignment2 assign2 = GeneralAssignmentCheck(assign);
				if (assign2 == null)
					return;

				Debug.Assert(assign2.Value != null, "assign2.Value != null");

				// Only assignments that allow an expression yield an info. Other assignments hold
				// fixed values and produce nothing to check.
				if (assign2.ExpressionAllowed)
				{
					IExprementInfo info = infoCreator(assign2);
					Debug.Assert(info != null, "info != null");
					_lstAllExprements.Add(info);
				}
			}

			/// <summary>
			/// Chooses the info type from the assignment's Value. An IVariableWithConversion gets
			/// VariableWithConversionExprementInfo with the assignment Id; anything else gets
			/// NormalElemExpressionInfo. Both go through AddAssignmentHelp.
			/// </summary>
			public void AddAssignment(IAssignment assign, IVisualizationElementReference elem)
			{
				// assign.Value is read before GeneralAssignmentCheck runs, so assign must be
				// non-null on entry.
				if (assign.Value is IVariableWithConversion)
				{
					AddAssignmentHelp(assign, elem, delegate(IAssignment2 assign2)
					{
						// The closure reads Value and Id from the original assignment and passes
						// assign2 along, so the conversion info sees both views of the same
						// object.
						return new VariableWithConversionExprementInfo((IVariableWithConversion)assign.Value, assign.Id, elem, assign2);
					});
					return;
				}

				AddAssignmentHelp(assign, elem, delegate(IAssignment2 assign2)
				{
					Debug.Assert(assign2 != null, "assign2 != null");
					return new NormalElemExpressionInfo(assign2, elem);
				}
				);
			}

			#region Input actions

			/// <summary>
			/// Fügt eine Meldung in den internen Meldungspuffer ein, dass Input-Actions momentan
			/// vom Checker nicht überprüft werden
			/// </summary>
			/// <param name="action"></param>
			internal void AddIgnoredInputActionMessage(IInputAction action)
			{
				// Name used in the warning: LocalizedName when the action implements
				// IInputAction2, otherwise the CLR type name of the action.
				string stActionType;
				IInputAction2 action2 = action as IInputAction2;
				if (action2 != null)
					stActionType = action2.LocalizedName;
				else
					stActionType = action.GetType().Name;

				// The warning carries Guid.Empty and -1 like the other queued warnings, and it has
				// no source position.
				AddMessage(
					new VisualMessage(
					Guid.Empty,
					-1,
					String.Format(Strings.VisuCheck_IgnoredInputAction, stActionType),
					Severity.Warning)
				);
			}

			/// <summary>
			/// The three indices place the snippet: the element index, the event's position in
			/// InputEvents, and the action's position within that event's Actions.
			/// </summary>
			internal void AddInputActionExprement(IInputCodeSnippet snippet,
				IVisualizationElementReference elem, int iElemIndex,
				int iEventNr, int iActionIndex)
			{
				Debug.Assert(elem != null, "elem != null");
				Debug.Assert(snippet != null, "snippet != null");

				_lstAllExprements.Add(new InputActionExprementInfo(snippet, elem, iElemIndex, iEventNr, iActionIndex));
			}

			/// <summary>
			/// Hotkey snippets have no element. The hotkey Id locates them instead of an element
			/// index.
			/// </summary>
			internal void AddHotkeyInputExprement(IInputCodeSnippet snippet, long lHotkeyId)
			{
				Debug.Assert(snippet != null, "snippet != null");
				_lstAllExprements.Add(new HotkeyInputActionExprementInfo(snippet, lHotkeyId));
			}

			#endregion

			#endregion
		}

		private partial class CheckingContext
		{

			/// <summary>
			/// Reference to the parent element that also carries a sub-element's instance name, so
			/// reports point at the parent while naming the sub-element.
			/// </summary>
			private class SubElementReference : ElementReference, IVisualizationSubElementReference
			{
				private string _stSubElemInstName;

				/// <summary>
				/// The instance name must be non-null; AddSubElementExpressions passes
				/// elemSub.InstanceName.
				/// </summary>
				public SubElementReference(IVisualElem elem, string stSubElemInstName)
					: base(elem)
				{
					Debug.Assert(stSubElemInstName != null, "stSubElemInstName != null");
					_stSubElemInstName = stSubElemInstName;
				}

				public string SubElementInstanceName
				{
					get { return _stSubElemInstName; }
				}
			}

			/// <summary>
			/// One collector serves every element and hotkey of a Check run, because the context is
			/// created once per Check call.
			/// </summary>
			private ITypeNodeCollector3 _collector;
			private VisualizationChecks _checksTodo;
			/// <summary>
			/// Receives the collector's callbacks during CollectAssignments. Its frame reference
			/// list is cleared by Reset, so each collection starts with Reset and is read right
			/// after it finishes.
			/// </summary>
			private VisuNodeProcessorDelegate _visuNodeProcessor;
			/// <summary>
			/// Back-reference used to reach the object being checked, its compile context and
			/// ElementNotInstalledError.
			/// </summary>
			private VisualizationChecker _checker;

			/// <summary>
			/// The checks to do, and a collector that only checks: it gets the create arguments of
			/// the object to check in the checked application, and hands frame references to the
			/// node processor.
			/// </summary>
			public CheckingContext(VisualizationChecker checker, VisualizationChecks checksToDo)
			{
				Debug.Assert(checker != null, "checker != null");
				_checker = checker;
				_checksTodo = checksToDo;

				// Uses the visual object's metadata when one is set, and the manager object's
				// otherwise. The create arguments then name the project, the object and the
				// checked application.
				IMetaObject mo = checker._visuToCheck != null ? checker._visuToCheck.MetaObject : checker._vmoToCheck.MetaObject;
				IVisualisationFactoryCreateArguments createArguments = APEnvironment.CreateVisualisationFactoryCreateArgumentsBuilder()
					.CreateInstance(mo.ProjectHandle, mo.ObjectGuid, checker._comconForCheck.ApplicationGuid);
				// The dynamic array processor gets the same create arguments, so array sizes are
				// resolved for the same application.
				IDynamicArrayProcessorDelegate dynamicArrayProcessor = APEnvironment.CreateDynamicArrayProcessorDelegate();
				dynamicArrayProcessor.Initialize(createArguments);

				// Created before the collector so that the same instance can be handed to
				// Initialize and read later by AddSimpleExpressions.
				_visuNodeProcessor = new VisuNodeProcessorDelegate();
				_collector = APEnvironment.CreateTypeNodeCollectorChecksOnly();
				// The search algorithm is passed cast to IVisualObjectSearchAlgorithms2, and the
				// complex element delegate accepts every instance.
				_collector.Initialize(createArguments, VisualizationAlgorithmFactory.CreateAlgorithm() as IVisualObjectSearchAlgorithms2,
					null, dynamicArrayProcessor, _visuNodeProcessor, new ComplexElementCallProcessorDelegate());
			}

			/// <summary>
			/// Flags used by both visitors to decide which language constructs raise errors.
			/// </summary>
			public VisualizationChecks ChecksToDo
			{
				get { return _checksTodo; }
			}

			#region TraceMgr
			/// <summary>
			/// Gathers one element's expressions in a fixed order: plain assignments, input
			/// configuration, sub-elements, then variables specific to the element kind chosen by
			/// ElementName. The kinds are Trace or Trend, XYChart, and AlarmTable or AlarmBanner,
			/// each matched with case-sensitive Equals.
			/// </summary>
			public CheckingResult CollectExpressions(IVisualElem elem, ITypeNodeTree tntElem, int iElemIndex)
			{
				Debug.Assert(elem != null, "elem != null");
				Debug.Assert(tntElem != null, "tntElem != null");

				CheckingResult result = new CheckingResult();

				// A single reference object is shared by every expression of this element,
				// including the trace, chart and alarm variables.
				ElementReference elemRef = new ElementReference(elem);

				AddSimpleExpressions(elemRef, elem, tntElem, iElemIndex, result);
				AddInputExpressions(elemRef, elem, tntElem, iElemIndex, result);
				// Sub-elements use SubElementReference instead of elemRef, so their reports name
				// the sub-element instance.
				AddSubElementExpressions(elem, iElemIndex, result);

				if (elem.ElementName.Equals("Trace") || elem.ElementName.Equals("Trend"))
				{
					// If the element has no Trace member holding a packet container, the whole
					// trace part is skipped.
					ITraceMgrPacket packet = GetTraceMgrPacket(elem);
					if (packet != null)
					{
						ITraceMgrVariable[] packetvars = packet.Variables;
						IDiagramSettings5 diag = packet.Appearance?.Diagram as IDiagramSettings5;
						IList<ITrendVariableDisplayInfo> varGrpSettings = diag?.VariableSettings;

						// Y-axis limit variables are added with index 0; AddTraceVariable drops
						// empty names on its own as well.
						IAxisSettings5 yAxis = packet?.Appearance.YAxisCommon as IAxisSettings5;
						IDiagramSettings4 diagram = packet?.Appearance.Diagram as IDiagramSettings4;

						if (yAxis != null)
						{
							if (!string.IsNullOrEmpty(yAxis.MinimumVariable))
							{
								AddTraceVariable(result, elemRef, yAxis.MinimumVariable, EEditorPosition.TraceYMin, 0);
							}
							if (!string.IsNullOrEmpty(yAxis.MaximumVariable))
							{
								AddTraceVariable(result, elemRef, yAxis.MaximumVariable, EEditorPosition.TraceYMax, 0);
							}
						}

						// Only IDiagramSettings4 exposes additional axes. Each axis that
						// implements IAxisSettings5 adds its minimum and maximum variable.
						if (diagram != null)
						{
							IAxisSettings[] additionalAxes = diagram.AdditionalYAxes;

							// Every additional axis uses TraceYMin or TraceYMax with index 0, so
							// all of them get the same calculated editor position.
							for (int i = 0; i < additionalAxes.Length; i++)
							{
								IAxisSettings5 additionalAxis = additionalAxes[i] as IAxisSettings5;
								if (additionalAxis != null)
								{
									if (!string.IsNullOrEmpty(additionalAxis.MinimumVariable))
									{
										AddTraceVariable(result, elemRef, additionalAxis.MinimumVariable, EEditorPosition.TraceYMin, 0);
									}
									if (!string.IsNullOrEmpty(additionalAxis.MaximumVariable))
									{
										AddTraceVariable(result, elemRef, additionalAxis.MaximumVariable, EEditorPosition.TraceYMax, 0);
									}
								}
							}
						}

						// Trend elements also report each packet variable's name, visibility
						// variable and record condition with the variable's array index ii. The
						// search for trend recording managers follows.
						if (elem.ElementName.Equals("Trend"))
						{
							// Re-read because the assignment at the top of the block is not used
							// in between.
							packetvars = packet.Variables;
							if (packetvars != null)
							{
								for (int ii = 0; ii < packetvars.Length; ii++)
								{
									if (!string.IsNullOrEmpty(packetvars[ii].VariableName))
									{
										AddTraceVariable(result, elemRef, packetvars[ii].VariableName, EEditorPosition.TrendVariableName, ii);
									}
									ITraceMgrVariable3 var3 = packetvars[ii] as ITraceMgrVariable3;
									if (var3 != null && !string.IsNullOrEmpty(var3.VisibilityVariableName))
									{
										AddTraceVariable(result, elemRef, var3.VisibilityVariableName, EEditorPosition.TrendVisibilityVariable, ii);
									}

									ITraceMgrVariable8 variable8 = packetvars[ii] as ITraceMgrVariable8;
									if (variable8 != null && !string.IsNullOrEmpty(variable8.RecordCondition))
									{
										AddTraceVariable(result, elemRef, variable8.RecordCondition, EEditorPosition.TrendRecordCondition, ii);
									}
								}
							}
							// Enumerates every ITrendRecordingManagerObject3 in the checked
							// application. This reads _visuToCheck, which is only set when a
							// visual object is being checked.
							IEnumerator<IMetaObjectStub> tenued = Utilities.
								FindApplicationObjectsByType(
									_checker._visuToCheck.MetaObject.ProjectHandle,
									typeof(PELTELOR.ElreVia.RuntimeStorage.ITrendRecordingManagerObject3),
									_checker._comconForCheck.ApplicationGuid).
								GetEnumerator();
							// The finally block disposes the enumerator even when a manager cannot
							// be read.
							try
							{
								while (tenued.MoveNext())
								{
									IMetaObjectStub item = tenued.Current;

									// The packet may be replaced by a recording manager's packet
									// with the same PacketName. If several managers match, the
									// last one wins, and the trigger, condition and variable loops
									// below use that packet.
									packet = CollectFromTrendRecordingMgr(result, elemRef, packet, item);

								}
							}
							finally
							{
								if (tenued != null)
								{
									tenued.Dispose();
								}
							}
						}

						// Trigger and condition are passed index -1 to the editor position
						// calculator, not a variable's index.
						int _iMacro = -1;
						AddTraceVariable(result, elemRef, packet.TriggerVariable, EEditorPosition.TraceTrigger, _iMacro);
						AddTraceVariable(result, elemRef, packet.Condition, EEditorPosition.TraceCondition, _iMacro);

						// Variables are read from the packet as it stands now, which for a Trend
						// element may be the recording manager's packet found above.
						packetvars = packet.Variables;
						if (packetvars != null)
						{
							// Each index ii goes to the position calculator, so a problem in the
							// third variable, for example, is placed with index 2.
							for (int ii = 0; ii < packetvars.Length; ii++)
							{
								if (!string.IsNullOrEmpty(packetvars[ii].VariableName))
								{
									AddTraceVariable(result, elemRef, packetvars[ii].VariableName, EEditorPosition.TrendVariableName, ii);
								}
								ITraceMgrVariable3 var3 = packetvars[ii] as ITraceMgrVariable3;
								if (var3 != null && !string.IsNullOrEmpty(var3.VisibilityVariableName))
								{
									AddTraceVariable(result, elemRef, var3.VisibilityVariableName, EEditorPosition.TrendVisibilityVariable, ii);
								}

								ITraceMgrVariable8 variable8 = packetvars[ii] as ITraceMgrVariable8;
								if (variable8 != null && !string.IsNullOrEmpty(variable8.RecordCondition))
								{
									AddTraceVariable(result, elemRef, variable8.RecordCondition, EEditorPosition.TrendRecordCondition, ii);
								}

							}
						}
					}
				}

				if (elem.ElementName.Equals("XYChart"))
				{
					// XYChart: one Y data expression per curve. A curve with path "Prog.data" and
					// element "y" gives "Prog.data.y", reported with the curve's position 0, 1, 2
					// and so on.
					IXYChartPropertiesPacket packet = GetXYChartPropertiesPacket(elem);
					if (packet != null)
					{
						IXYChartPropertiesCurve[] arrCurves = packet.Curves;

						// Counts curves in array order and is independent of the variable text.
						int iCurveIndex = 0;
						foreach (IXYChartPropertiesCurve xyChartPropertiesCurve in arrCurves)
						{
							IXYChartPropertiesCurve2 currentCurve = xyChartPropertiesCurve as IXYChartPropertiesCurve2;
							AddTraceVariable(result, elemRef, currentCurve.DataYVariablePath + "." + currentCurve.DataYVariableElement, EEditorPosition.TrendVariableName, iCurveIndex);
							iCurveIndex++;
						}
					}
				}

				// Alarm elements: the expression is the instance name joined to the data source.
				// An instance "Alarms1" with no data source set gives "Alarms1.LocalApplication".
				if (elem.ElementName.Equals("AlarmTable") || elem.ElementName.Equals("AlarmBanner"))
				{
					// Null-conditional reads: a missing member or null value gives null, which the
					// next test treats like an empty string.
					string stConfigurationInstancePath = elem.GetVisualElemMember("m_sDatasource")?.Value?.ToString();

					if (string.IsNullOrEmpty(stConfigurationInstancePath))
					{
						stConfigurationInstancePath = "LocalApplication";
					}
					string stVariable = elem.InstanceName + "." + stConfigurationInstancePath;
					AddTraceVariable(result, elemRef, stVariable, EEditorPosition.TrendVariableName, 0);
				}

				return result;
			}

			/// <summary>
			/// Opens the manager for reading and walks its TrendRecord entries. It returns the
			/// packet whose PacketName matches, or the packet passed in if none does. Each
			/// ITrendRecordingObject4 adds its MeasureSlowdownFactor at index 0, whether or not its
			/// name matched.
			/// </summary>
			private ITraceMgrPacket CollectFromTrendRecordingMgr(CheckingResult result, ElementReference elemRef, ITraceMgrPacket packet, IMetaObjectStub mosTrendMgr)
			{
				IObjectHandle ohTrendMgr = APEnvironment.ObjectMgr.GetObjectToRead(mosTrendMgr.ProjectHandle, mosTrendMgr.ObjectGuid);
				ITrendRecordingManagerObject3 trendRecMgr = ohTrendMgr.Object as ITrendRecordingManagerObject3;

				foreach (ITrendRecordingObject2 trendRecord in trendRecMgr.TrendRecord)
				{
					// The names are compared with == on the packet name, so the match is exact and
					// case-sensitive.
					if (trendRecord.Packet.PacketName == packet.PacketName)
					{
						packet = trendRecord.Packet;
					}
					ITrendRecordingObject4 tro4 = trendRecord as ITrendRecordingObject4;
					if (tro4 != null)
					{
						AddTraceVariable(result, elemRef, tro4.MeasureSlowdownFactor, EEditorPosition.MeasureSlowdownFactor, 0);
					}
				}

				return packet;
			}

			/// <summary>
			/// Follows the member "Trace", then its ITraceMgrPacketContainer, then Packet. Null is
			/// returned as soon as any link is missing or of another type.
			/// </summary>
			private static ITraceMgrPacket GetTraceMgrPacket(IVisualElem elem)
			{
				ITraceMgrPacket packet = null;
				IVisualElemMember member = elem.GetVisualElemMember("Trace");
				ITraceMgrPacketContainer container = null;
				if (member != null && member.Value != null)
				{
					container = member.Value as ITraceMgrPacketContainer;
				}
				if (container != null)
					packet = container.Packet;
				return packet;
			}

			/// <summary>
			/// Same chain as GetTraceMgrPacket, for the "XYChart" member and
			/// IXYChartPropertiesPacketContainer. The is test already excludes a null Value.
			/// </summary>
			private static IXYChartPropertiesPacket GetXYChartPropertiesPacket(IVisualElem elem)
			{
				IXYChartPropertiesPacket packet = null;
				IVisualElemMember member = elem.GetVisualElemMember("XYChart");
				if (member != null && member.Value is IXYChartPropertiesPacketContainer)
				{
					packet = (member.Value as IXYChartPropertiesPacketContainer).Packet;
				}
				return packet;
			}

			
			
			/// <summary>
			/// Null or empty variables are dropped without a message. Otherwise the final editor
			/// position is derived from the base position plus the index by the environment's
			/// EditorPositionCalculator.
			/// </summary>
			private void AddTraceVariable(CheckingResult result, IVisualizationElementReference elem, string stVariable,
				EEditorPosition eEditorPosition, int iVariableIndex)
			{
				if (!string.IsNullOrEmpty(stVariable))
				{
					EEditorPosition eEditorPosition2 = APEnvironment.EditorPositionCalculator.CalculateEditorPosition(eEditorPosition, iVariableIndex);
					result.AddTraceVariable(elem, stVariable, eEditorPosition2);
				}
			}
			#endregion

			/// <summary>
			/// Only hotkeys whose action is an IExecuteStandardAction produce anything. Any other
			/// hotkey action yields an empty result and no message.
			/// </summary>
			public CheckingResult CollectHotkeyExpressions(IHotkeyInput hkInput)
			{
				Debug.Assert(hkInput != null, "hkInput != null");

				CheckingResult result = new CheckingResult(); ;
				IExecuteStandardAction execStdAction = hkInput.InputAction as IExecuteStandardAction;
				if (execStdAction != null)
				{
					// The wrapped action needs IInputAction4 to expose ST snippets. Without it a
					// single ignored-action warning is queued instead.
					IInputAction4 stdAction = execStdAction.InputAction as IInputAction4;
					if (stdAction != null)
					{
						foreach (IInputCodeSnippet snippet in stdAction.STSnippets)
						{
							result.AddHotkeyInputExprement(snippet, hkInput.Id);
						}
					}
					else
					{
						result.AddIgnoredInputActionMessage(execStdAction.InputAction);
					}
				}

				return result;
			}

			/// <summary>
			/// Collects the element's init and update assignments through the collector, then reads
			/// what the node processor gathered during that same collection: frame reference infos
			/// and messages.
			/// </summary>
			private void AddSimpleExpressions(IVisualizationElementReference elemRef,
				IVisualElem elemToCheck, ITypeNodeTree tntElem, int iElemIndex, CheckingResult result)
			{
				Debug.Assert(elemRef != null, "elemRef != null");
				Debug.Assert(elemToCheck != null, "elemToCheck != null");
				Debug.Assert(tntElem != null, "tntElem != null");
				Debug.Assert(result != null, "result != null");

				// Clears the frame references left by the previous collection, so the list read
				// below holds only this element's references.
				_visuNodeProcessor.Reset();

				// The collector fills both arrays; init assignments are added first, then update
				// assignments, and both use the same element reference.
				IAssignment[] initAssigns;
				IUpdateAssignment[] updateAssigns;
				((ITypeNodeCollector)_collector).CollectAssignments(tntElem, iElemIndex,
					out initAssigns, out updateAssigns);

				foreach (IAssignment assign in initAssigns)
				{
					result.AddAssignment(assign, elemRef);
				}

				foreach (IAssignment assign in updateAssigns)
				{
					result.AddAssignment(assign, elemRef);
				}

				// Frame references come from ProcessVisualizationParameters callbacks that the
				// collector made during the collection above.
				if (_visuNodeProcessor.FrameVisualizationReferenceInfos != null)
				{
					int i = 0;

					foreach (FrameVisualizationReferenceInfo info in _visuNodeProcessor.FrameVisualizationReferenceInfos)
					{
						// RefListIndex is numbered only when there is more than one reference.
						// Three references get 0, 1 and 2; a single reference keeps its default.
						if (_visuNodeProcessor.FrameVisualizationReferenceInfos.Count > 1)
						{
							info.RefListIndex = i++;
						}
						// The element's Id is read through the IVisualElem9 and IVisualElem6
						// casts, so the element must implement both interfaces.
						info.ElementId = ((IVisualElem6)((IVisualElem9)elemToCheck)).Id;
						result.AddFrameVisualizationAssignment(info);
					}
				}

				// Copies the node processor's warnings, such as a missing
				// IFrameParameterAssignment3, into this element's result.
				foreach (IMessage msg in _visuNodeProcessor.Messages)
				{
					result.AddMessage(msg);
				}
			}

			/// <summary>
			/// Builds a description tree whose node CRC ids include the prefix, for example
			/// "Lamp1." for a sub-element named Lamp1. Without IVisualElem11 it returns the
			/// unprefixed DescriptionTree with one warning; it returns null when the element gives
			/// no prefixed tree.
			/// </summary>
			private ITypeNodeTree GetPrefixedDescriptionTree(IVisualElem elem, string stPrefix,
				out IEnumerable<string> warnings)
			{
				Debug.Assert(elem != null, "elem != null");

				IVisualElem11 elem11 = elem as IVisualElem11;
				if (elem11 == null)
				{
					warnings = new string[]{
						"Internal warning: Interface IVisualElem11 not implemented, " +
						"some configurations are not converted"};
					return elem.DescriptionTree;
				}

				List<string> lstWarnings = new List<string>();
				warnings = lstWarnings;

				// VisualTargetType.Undefined is passed with the prefix, so the tree is not built
				// for any particular target type.
				ITypeNodeTree tnt = elem11.GetDescriptionTreeWithPrefix(VisualTargetType.Undefined, stPrefix);
				if (tnt == null)
					return null;

				// Each node must implement ITypeNode3 so its CRC id can be rewritten with the
				// prefix. Each node that does not adds one warning, and that node keeps its old
				// id.
				foreach (ITypeNode node in tnt.TypeNodes)
				{
					ITypeNode3 node3 = node as ITypeNode3;
					if (node3 != null)
						node3.UpdateCRCIdNumberWithPrefix(stPrefix);
					else
					{
						lstWarnings.Add("Internal warning: Interface ITypeNode3 not implemented, " +
							"some configurations are not converted");
					}
				}

				return tnt;
			}

			/// <summary>
			/// For each sub-element of an IVisualElem8, this collects assignments twice, first from
			/// the prefixed tree and then from the plain DescriptionTree. Both sets are filtered to
			/// members the sub-element owns, and then the sub-element's input configuration is
			/// added.
			/// </summary>
			private void AddSubElementExpressions(IVisualElem elem, int iElemIndex, CheckingResult result)
			{
				Debug.Assert(elem != null, "elem != null");
				Debug.Assert(result != null, "result != null");

				// Elements without IVisualElem8 have no sub-elements, and nothing is added for
				// them.
				IVisualElem8 elem8 = elem as IVisualElem8;
				if (elem8 != null)
				{
					foreach (IVisualElem elemSub in elem8.GetSubElements())
					{
						// All reports for this sub-element name the parent element together with
						// the sub-element's instance name.
						SubElementReference reference = new SubElementReference(elem, elemSub.InstanceName);
						IAssignment[] initAssigns;
						IUpdateAssignment[] updateAssigns;

						IEnumerable<string> lstWarnings;
						// The prefix is the instance name followed by a dot, so node ids differ
						// from those of the parent and of sibling sub-elements.
						ITypeNodeTree tnt = GetPrefixedDescriptionTree(elemSub, elemSub.InstanceName + ".",
							out lstWarnings);
						foreach (string stWarning in lstWarnings)
						{
							result.AddMessage(new VisualMessage(Guid.Empty, -1, stWarning, Severity.Warning));
						}

						// A missing tree is reported as a not-installed error carrying the
						// parent's Id. The return then stops the loop, so any remaining
						// sub-elements are not collected.
						if (tnt == null)
						{
							_checker.ElementNotInstalledError(elemSub.ElementName,
								((IVisualElem6)(IVisualElem9)elem8).Id);
							return;
						}

						// Reset before each collection so that frame references from the parent or
						// earlier sub-elements are not carried over.
						_visuNodeProcessor.Reset();
						((ITypeNodeCollector)_collector).CollectAssignments(tnt, iElemIndex,
							out initAssigns, out updateAssigns);

						// Keeps only assignments whose Id matches a member of the sub-element, so
						// entries that come from elsewhere in the tree are dropped.
						AddSubElementAssignmentIfContained(elemSub, result, reference, initAssigns, updateAssigns);

						// at second time: collect visual element specific expressions too
						tnt = elemSub.DescriptionTree;
						Debug.Assert(tnt != null, "tnt != null");
						// Second pass on the unprefixed tree to pick up expressions specific to
						// the element. The same member filter applies to this pass.
						_visuNodeProcessor.Reset();
						((ITypeNodeCollector)_collector).CollectAssignments(tnt, iElemIndex,
							out initAssigns, out updateAssigns);

						AddSubElementAssignmentIfContained(elemSub, result, reference, initAssigns,
							updateAssigns);

						// Input actions are read from the unprefixed tree and reported against the
						// sub-element reference.
						AddInputExpressions(reference, elemSub, tnt, iElemIndex, result);
					}
				}
			}

			/// <summary>
			/// Adds init assignments and then update assignments, but only those whose Id belongs
			/// to a member of elemSub. Assignments that fail the test are skipped silently.
			/// </summary>
			private void AddSubElementAssignmentIfContained(IVisualElem elemSub,
				CheckingResult result, IVisualizationElementReference elemRef,
				IAssignment[] initAssigns, IUpdateAssignment[] updateAssigns)
			{
				Debug.Assert(elemSub != null, "elemSub != null");
				Debug.Assert(result != null, "result != null");
				Debug.Assert(elemRef != null, "elemRef != null");
				Debug.Assert(initAssigns != null, "initAssigns != null");
				Debug.Assert(updateAssigns != null, "updateAssigns != null");

				foreach (IAssignment assign in initAssigns)
				{
					if (ContainsVisualElemMember(elemSub, assign.Id))
						result.AddAssignment(assign, elemRef);
				}
				foreach (IAssignment assign in updateAssigns)
				{
					if (ContainsVisualElemMember(elemSub, assign.Id))
						result.AddAssignment(assign, elemRef);
				}
			}

			/// <summary>
			/// Linear search through the element's MemberList via an IVisualElem5 cast. It returns
			/// false for an empty list.
			/// </summary>
			private bool ContainsVisualElemMember(IVisualElem elem, long lID)
			{
				foreach (IVisualElemMember member in ((IVisualElem5)elem).MemberList)
				{
					if (member.Id == lID)
						return true;
				}
				return false;
			}

			/// <summary>
			/// Adds one element's input expressions: each complex input collected from its own
			/// description tree, then every action of every input event. Actions that cannot be
			/// checked add a warning instead.
			/// </summary>
			private void AddInputExpressions(IVisualizationElementReference elemRef,
				IVisualElem elemToCheck, ITypeNodeTree tntElem, int iElemIndex, CheckingResult result)
			{
				Debug.Assert(elemRef != null, "elemRef != null");
				Debug.Assert(elemToCheck != null, "elemToCheck != null");
				Debug.Assert(tntElem != null, "tntElem != null");
				Debug.Assert(result != null, "result != null");

				IInputConfiguration inputConfig;
				// IVisualElem4 derives the input configuration from the given tree, so a prefixed
				// or sub-element tree yields the matching configuration. Other elements use their
				// stored InputConfiguration.
				IVisualElem4 inputConfiguration = elemToCheck as IVisualElem4;
				if (inputConfiguration != null)
					inputConfig = inputConfiguration.GetInputConfiguration(tntElem);
				else
					inputConfig = elemToCheck.InputConfiguration;

				Debug.Assert(inputConfig != null, "inputConfig != null");

				foreach (IComplexInput input in inputConfig.ComplexInputs)
				{
					// Each complex input has its own description tree, so the node processor is
					// reset before collecting from it.
					_visuNodeProcessor.Reset();

					IAssignment[] initAssigns;
					IUpdateAssignment[] updateAssigns;
					((ITypeNodeCollector)_collector).CollectAssignments(input.DescriptionTree,
						iElemIndex, out initAssigns, out updateAssigns);

					result.AddComplexInputInfo(input.Name, elemRef, initAssigns, updateAssigns);
				}
				// The loop positions become the event and action numbers stored with each snippet,
				// for example event 1 and action 0 for the first action of the second event.
				for (int iEventNr = 0; iEventNr < inputConfig.InputEvents.Length; iEventNr++)
				{
					IInputEvent ev = inputConfig.InputEvents[iEventNr];
					for (int iActionIndex = 0; iActionIndex < ev.Actions.Length; iActionIndex++)
					{
						IInputAction4 snippet = ev.Actions[iActionIndex] as IInputAction4;

						if (snippet != null)
						{
							// An action that opens a visualization with parameters yields one
							// frame reference when it names exactly one visualization and has a
							// non-null parameter list. Pairs with an empty key or value are left
							// out: names ["Dlg"] with (p, x) and (q, "") give one reference to Dlg
							// holding only p := x.
							if ((snippet as IInputActionReferencesVisualizationsWithParameters) != null)
							{
								string[] vizNames = (snippet as IInputActionReferencesVisualizationsWithParameters).ReferencedVisuNames;
								IEnumerable<KeyValuePair<string, string>> parameters = (snippet as IInputActionReferencesVisualizationsWithParameters).Parameters;
								List<FrameParameterAssignmentInfo> parameterInfoList = new List<FrameParameterAssignmentInfo>();

								if (parameters != null && vizNames.Length == 1)
								{
									foreach (KeyValuePair<string, string> parameter in parameters)
									{
										if (!string.IsNullOrEmpty(parameter.Key) && !string.IsNullOrEmpty(parameter.Value))
										{
											parameterInfoList.Add(new FrameParameterAssignmentInfo(parameter.Key, parameter.Value));
										}
									}

									FrameVisualizationReferenceInfo refInfo = new FrameVisualizationReferenceInfo(vizNames[0], parameterInfoList);

									result.AddFrameVisualizationAssignment(refInfo);

								}
							}

							// ST snippets are added for every IInputAction4, including the
							// frame-opening actions handled above.
							foreach (IInputCodeSnippet theSnippet in snippet.STSnippets)
							{
								result.AddInputActionExprement(theSnippet, elemRef, iElemIndex,
									iEventNr, iActionIndex);
							}

						}
						else
						{
							// Actions without IInputAction4 are not checked; the warning names
							// their type.
							result.AddIgnoredInputActionMessage(ev.Actions[iActionIndex]);
						}
					}
				}
			}
		}

		/// <summary>
		/// Node processor callback for the checks-only collector. It creates no real
		/// visualizations. It records each referenced visualization's frame parameter assignments
		/// for AddSimpleExpressions and queues warnings.
		/// </summary>
		private class VisuNodeProcessorDelegate : IVisualizationNodeProcessorDelegate2
		{
			/// <summary>
			/// Setzt interne Zustände zurück (für den Start einer neuen Verarbeitung)
			/// </summary>
			public void Reset()
			{
				// Only the reference list is cleared. The message list is not touched by Reset.
				_frameVisualizationReferenceInfos.Clear();
			}

			#region IVisualizationNodeProcessorDelegate Members

			public void Initialize(IVisualisationFactory visualisationFactory,
				IVisualisationFactoryCreateArguments createArguments)
			{
			}

			/// <summary>
			/// The array callbacks return plain objects so that the collector can walk
			/// visualization arrays without building them. StoreArrayElement expects the object[]
			/// that CreateArray returned.
			/// </summary>
			public object CreateArray(int iChildCount)
			{
				return new object[iChildCount];
			}

			public object CreateArrayElement(object array, int iIndex, int iProjectHandle, Guid gdVisualObject, string stVisualizationName)
			{
				object obj = new object();

				return obj;
			}

			/// <summary>
			/// This overload records the reference with an empty visualization name.
			/// </summary>
			public void ProcessVisualizationParameters(IVisualisationIEC referencingVisualisation, object referencedVisualisation, IVisualisationParameters2 visualisationParameters)
			{
				ProcessVisualizationParameters(referencingVisualisation, referencedVisualisation, string.Empty, visualisationParameters);
			}

			/// <summary>
			/// Adds exactly one FrameVisualizationReferenceInfo per call, even when no assignment
			/// qualifies and the parameter list is empty.
			/// </summary>
			public void ProcessVisualizationParameters(IVisualisationIEC referencingVisualisation, object referencedVisualisation, string stReferencedVisualisationName, IVisualisationParameters2 visualisationParameters)
			{
				Debug.Assert(visualisationParameters != null, "visualisationParameters != null");
				Debug.Assert(visualisationParameters.Assignments != null, "visualisationParameters.Assignments != null");

				List<FrameParameterAssignmentInfo> lstFPAs = new List<FrameParameterAssignmentInfo>();

				foreach (IFrameParameterAssignment assignment in visualisationParameters.Assignments)
				{
					// Instance path assignments and assignments with empty values are skipped. The
					// rest need IFrameParameterAssignment3 to supply the type node id and its CRC
					// id.
					if (!(assignment is IInstancePathFrameParameterAssignment) && !string.IsNullOrEmpty(assignment.Value)) //ignore instance path assignments
					{
						IFrameParameterAssignment3 fpa3 = assignment as IFrameParameterAssignment3;
						if (fpa3 != null)
						{
							lstFPAs.Add(new FrameParameterAssignmentInfo(assignment.Parameter, assignment.Value,
								fpa3.TypeNodeId, fpa3.TypeNodeCRCId));
						}
						else
						{
							// An assignment without those ids is left out of the parameter list; a
							// warning with Guid.Empty and -1 records that.
							_lstMessages.Add(new VisualMessage(Guid.Empty, -1,
								"Internal warning: IFrameParameterAssignment3 not implemented, " +
								"parameters might be assigned incorrectly", Severity.Warning));
						}
					}
				}

				_frameVisualizationReferenceInfos.Add(new FrameVisualizationReferenceInfo(stReferencedVisualisationName, lstFPAs));
			}

			public void StoreArrayElement(object array, int iIndex, object arrayElement)
			{
				((object[])array)[iIndex] = arrayElement;
			}

			private readonly List<FrameVisualizationReferenceInfo> _frameVisualizationReferenceInfos = new List<FrameVisualizationReferenceInfo>();

			#endregion

			public List<FrameVisualizationReferenceInfo> FrameVisualizationReferenceInfos
			{
				get { return _frameVisualizationReferenceInfos; }
			}

			private readonly List<IMessage> _lstMessages = new List<IMessage>();

			public IEnumerable<IMessage> Messages
			{
				get { return _lstMessages; }
			}
		}

		#endregion

		/// <summary>
		/// Accepts every instance unchanged, so the collector never rejects complex element calls
		/// during checking.
		/// </summary>
		private class ComplexElementCallProcessorDelegate : IComplexElementCallProcessorDelegate
		{
			public bool IsValidInstance(ref object obj)
			{
				return true;
			}
		}

		/// <summary>
		/// Visitor used when no typed exprement is needed. It walks a parsed statement or
		/// expression, collects accesses that need a report (untyped variables, index accesses and
		/// component accesses), and records an error for each construct that the
		/// VisualizationChecks flags forbid.
		/// </summary>
		private class ExprementVisitor : IExprVisitor
		{
			private VisualizationChecks _checks;
			private ICompileContextCommon _comcon;
			private List<string> _lstErrors = new List<string>();
			private List<IExprement> _lstExprements = new List<IExprement>();

			/// <summary>
			/// A null compile context is rejected at once because the library-global check needs
			/// it.
			/// </summary>
			public ExprementVisitor(VisualizationChecks checks, ICompileContextCommon comcon)
			{
				if (comcon == null)
					throw new ArgumentNullException("comcon");

				_checks = checks;
				_comcon = comcon;
			}

			public IEnumerable<IExprement> Exprements
			{
				get { return _lstExprements; }
			}
			#region IExprVisitor Members

			public void visit(IWhileStatement whilst)
			{
				whilst.Condition.AcceptVisitor(this);
				whilst.Controlled.AcceptVisitor(this);
			}

			public void visit(IRepeatStatement repeat)
			{
				repeat.Condition.AcceptVisitor(this);
				repeat.Controlled.AcceptVisitor(this);
			}

			public void visit(IForStatement forloop)
			{
				forloop.Counter.AcceptVisitor(this);
				forloop.UpperBound.AcceptVisitor(this);
				if (forloop.By != null)
				{
					forloop.By.AcceptVisitor(this);
				}
				forloop.Controlled.AcceptVisitor(this);
			}

			public void visit(IExitStatement exit)
			{
			}

			public void visit(IContinueStatement cont)
			{
			}

			public void visit(ISequenceStatement seq)
			{
				foreach (IStatement statement in seq.Statements)
					statement.AcceptVisitor(this);
			}

			public void visit(IAssignmentExpression assign)
			{
				assign.LValue.AcceptVisitor(this);
				assign.RValue.AcceptVisitor(this);
			}

			public void visit(IIfStatement ifst)
			{
				ifst.Condition.AcceptVisitor(this);
				ifst.IfThen.AcceptVisitor(this);
				if (ifst.ElseIf != null)
				{
					foreach (IElseIf elseif in ifst.ElseIf)
					{
						elseif.Condition.AcceptVisitor(this);
						elseif.Controlled.AcceptVisitor(this);
					}
				}
				if (ifst.IfElse != null)
				{
					ifst.IfElse.AcceptVisitor(this);
				}
			}

			public void visit(IReturnStatement returnst)
			{
				if (returnst.Condition != null)
				{
					returnst.Condition.AcceptVisitor(this);
				}
			}

			public void visit(IJumpStatement gotost)
			{
				if (gotost.Condition != null)
				{
					gotost.Condition.AcceptVisitor(this);
				}
			}

			// Label
			public void visit(ILabelStatement label)
			{
			}

			// Anweisung in einem IDE Kommentar
			public void visit(ICommentStatement comment)
			{
			}

			public void visit(IPragmaStatement pragma)
			{
			}

			public void visit(IExpressionStatement expstat)
			{
				expstat.Expr.AcceptVisitor(this);
			}

			/// <summary>
			/// A call counts once as an error when calls are forbidden, and the callee, its
			/// condition and all input and output assignments are still visited.
			/// </summary>
			public void visit(ICallExpression call)
			{
				if (CallsForbidden)
				{
					_lstErrors.Add(String.Format(Strings.ExprCheck_CallsNotAlllowed, call));
				}
				call.Callee.AcceptVisitor(this);
				if (call.Condition != null)
					call.Condition.AcceptVisitor(this);
				foreach (IAssignmentExpression expr in call.InputAssigns)
					expr.AcceptVisitor(this);
				foreach (IAssignmentExpression expr in call.OutputAssigns)
					expr.AcceptVisitor(this);
			}

			public void visit(IOperatorExpression op)
			{
				foreach (IExpression expr in op.Operands)
					expr.AcceptVisitor(this);
			}

			public void visit(IConversionExpression conv)
			{
				conv.Exp.AcceptVisitor(this);
			}

			/// <summary>
			/// THIS and SUPER count as pointer use, so both raise the pointer message when
			/// PointerUsed is set.
			/// </summary>
			public void visit(IThisExpression thisexp)
			{
				if (PointerForbidden)
				{
					_lstErrors.Add(
						String.Format(Strings.ExprCheck_PointersNotAllowed, "THIS"));
				}
			}

			public void visit(IBaseExpression baseexp)
			{
				if (PointerForbidden)
				{
					_lstErrors.Add(
						String.Format(Strings.ExprCheck_PointersNotAllowed, "SUPER"));
				}
			}

			public void visit(ILiteralExpression literal)
			{
			}

			public void visit(IAddressExpression address)
			{
				if (DirectAddressesForbidden)
					_lstErrors.Add(
						String.Format(Strings.ExprCheck_DirectAddressesNotAllowed, address));
			}

			/// <summary>
			/// A variable without a type gets a type error and is still added to Exprements so it
			/// can be reported. A typed variable is only tested against the reference and
			/// library-global rules and is not added to the list.
			/// </summary>
			public void visit(IVariableExpression variable)
			{
				if (variable.Type == null)
				{
					_lstErrors.Add(
						String.Format(Strings.VisuCheck_TypeErrorInExprement, variable));
					_lstExprements.Add(variable);
					return;
				}

				AddErrorIfVariableIsReferenceAndReferencesAreForbidden(variable);
				// The library-global test needs valid variable and signature ids and a full
				// ICompileContext; with only a pre-compile context it is skipped.
				if (LibraryGlobalsForbidden && variable.VariableId != -1 &&
					variable.SignatureId != -1 && _comcon is ICompileContext)
				{
					ISignature sig = (_comcon as ICompileContext).GetSignatureById(variable.SignatureId);
					Debug.Assert(sig != null, string.Format("Internal error: No signature found for expression '{0}'", variable));

					// Only signatures with a non-empty LibraryPath belong to a library.
					if (!string.IsNullOrEmpty(sig.LibraryPath))
					{
						IVariable var = sig[variable.VariableId];
						Debug.Assert(sig != null, string.Format("Internal error: No variable found in signature for expression '{0}'", variable));

						// Public library variables are flagged unless they carry the attribute
						// "preventlibraryusagecheck". The message shows the signature's OrgName
						// and the variable name joined by a dot.
						if (var.HasFlag(VarFlag.Public) && !var.HasAttribute("preventlibraryusagecheck"))
						{
							string stVarPath = sig.OrgName + "." + variable.Name;
							_lstErrors.Add(String.Format(Strings.VisuCheck_LibraryGlobalsNotSupported,
								stVarPath, sig.LibraryPath));
						}
					}
				}
			}

			/// <summary>
			/// At most one array error per access, however many indices are non-literal: a[i, j]
			/// gives one message. Every index is visited, the base variable is not, and the whole
			/// access is recorded.
			/// </summary>
			public void visit(IIndexAccessExpression indexaccess)
			{
				bool bArrayErrorAdded = false;
				foreach (IExpression expr in indexaccess.Accesses)
				{
					if (!(expr is ILiteralExpression) && VariableIndicesForbidden && !bArrayErrorAdded)
					{
						bArrayErrorAdded = true;
						_lstErrors.Add(String.Format(Strings.ExprCheck_NonConstantArrayAccessNotAllowed,
							indexaccess));
					}
					expr.AcceptVisitor(this);
				}
				_lstExprements.Add(indexaccess);
			}

			public void visit(ICompoAccessExpression compo)
			{
				// The whole component access is recorded as one exprement, and its parts are not
				// visited.
				_lstExprements.Add(compo);
			}

			public void visit(IDeRefAccessExpression deref)
			{
				if (PointerForbidden)
				{
					_lstErrors.Add(
						String.Format(Strings.ExprCheck_PointersNotAllowed, deref));
				}
				deref.Base.AcceptVisitor(this);
			}

			public void visit(IGlobalScopeExpression globexp)
			{
				globexp.Base.AcceptVisitor(this);
			}

			public void visit(IEmptyStatement empty)
			{
			}

			public void visit(ICaseRangeExpression caserange)
			{
				caserange.Low.AcceptVisitor(this);
				caserange.High.AcceptVisitor(this);
			}

			public void visit(ICaseLabelStatement caselabel)
			{
				foreach (IExpression cas in caselabel.cases)
					cas.AcceptVisitor(this);
			}

			public void visit(ICaseStatement casest)
			{
				casest.Switch.AcceptVisitor(this);
				foreach (ICase _case in casest.Cases)
				{
					_case.Label.AcceptVisitor(this);
					_case.Controlled.AcceptVisitor(this);
				}
				if (casest.Else != null)
					casest.Else.AcceptVisitor(this);
			}

			public void visit(IBreakPointStatement bpstate)
			{
			}

			public void visit(IDefineReference defref)
			{
			}

			public void visit(IVariableReference varref)
			{
			}

			public void visit(ITypeReference typeref)
			{
			}

			public void visit(IPouReference pouref)
			{
			}

			public void visit(IDefinedExpression defexp)
			{
			}

			public void visit(IPragmaOperatorExpression popexp)
			{
			}

			public void visit(IPragmaIfStatement pifst)
			{
			}

			public void visit(IDefineStatement defstate)
			{
			}

			public void visit(IHasTypeExpression hastype)
			{
			}

			public void visit(IHasAttributeExpression hasattribute)
			{
			}

			public void visit(IHasValueExpression hasvalue)
			{
			}

			public void visit(IPragmaAssertion assertion)
			{
			}

			#endregion

			#region private functions

			/// <summary>
			/// Adds the reference error when the variable's type class is Reference and
			/// ReferenceUsed is set.
			/// </summary>
			private void AddErrorIfVariableIsReferenceAndReferencesAreForbidden(IVariableExpression variable)
			{
				if (variable.Type.Class == TypeClass.Reference && ReferencesForbidden)
				{
					_lstErrors.Add(String.Format(Strings.ExprCheck_ReferencesNotAllowed,
						variable));
				}
			}

			#endregion

			#region properties

			/// <summary>
			/// Each flag property tests one bit of the VisualizationChecks value given to the
			/// constructor; a zero value forbids nothing.
			/// </summary>
			private bool CallsForbidden
			{
				get { return ((_checks & VisualizationChecks.CallUsed) != 0); }
			}

			private bool PointerForbidden
			{
				get { return ((_checks & VisualizationChecks.PointerUsed) != 0); }
			}

			private bool ReferencesForbidden
			{
				get { return ((_checks & VisualizationChecks.ReferenceUsed) != 0); }
			}

			private bool VariableIndicesForbidden
			{
				get { return ((_checks & VisualizationChecks.NonConstantArrayAccess) != 0); }
			}

			private bool LibraryGlobalsForbidden
			{
				get { return ((_checks & VisualizationChecks.LibraryGlobalVariablesUsed) != 0); }
			}

			private bool DirectAddressesForbidden
			{
				get { return ((_checks & VisualizationChecks.DirectAddressUsed) != 0); }
			}

			#endregion
		}

		/// <summary>
		/// Visitor for the typed path. It applies the same rules as ExprementVisitor but only
		/// collects error texts, and it also descends into index bases and both sides of component
		/// accesses. Any error it reports keeps ProcessExprementWithParsedExpression from reporting
		/// the expression as found.
		/// </summary>
		private class ExprementChecker : IExprVisitor
		{
			private VisualizationChecks _checks;
			private ICompileContextCommon _comcon;
			private List<string> _lstErrors = new List<string>();

			public ExprementChecker(VisualizationChecks checks, ICompileContextCommon comcon)
			{
				if (comcon == null)
					throw new ArgumentNullException("comcon");

				_checks = checks;
				_comcon = comcon;
			}

			public IEnumerable<string> ErrorMessages
			{
				get { return _lstErrors; }
			}

			#region IExprVisitor Members

			public void visit(IWhileStatement whilst)
			{
				whilst.Condition.AcceptVisitor(this);
				whilst.Controlled.AcceptVisitor(this);
			}

			public void visit(IRepeatStatement repeat)
			{
				repeat.Condition.AcceptVisitor(this);
				repeat.Controlled.AcceptVisitor(this);
			}

			public void visit(IForStatement forloop)
			{
				forloop.Counter.AcceptVisitor(this);
				forloop.UpperBound.AcceptVisitor(this);
				if (forloop.By != null)
				{
					forloop.By.AcceptVisitor(this);
				}
				forloop.Controlled.AcceptVisitor(this);
			}

			public void visit(IExitStatement exit)
			{
			}

			public void visit(IContinueStatement cont)
			{
			}

			public void visit(ISequenceStatement seq)
			{
				foreach (IStatement statement in seq.Statements)
					statement.AcceptVisitor(this);
			}

			public void visit(IAssignmentExpression assign)
			{
				assign.LValue.AcceptVisitor(this);
				assign.RValue.AcceptVisitor(this);
			}

			public void visit(IIfStatement ifst)
			{
				ifst.Condition.AcceptVisitor(this);
				ifst.IfThen.AcceptVisitor(this);
				if (ifst.ElseIf != null)
				{
					foreach (IElseIf elseif in ifst.ElseIf)
					{
						elseif.Condition.AcceptVisitor(this);
						elseif.Controlled.AcceptVisitor(this);
					}
				}
				if (ifst.IfElse != null)
				{
					ifst.IfElse.AcceptVisitor(this);
				}
			}

			public void visit(IReturnStatement returnst)
			{
				if (returnst.Condition != null)
				{
					returnst.Condition.AcceptVisitor(this);
				}
			}

			public void visit(IJumpStatement gotost)
			{
				if (gotost.Condition != null)
				{
					gotost.Condition.AcceptVisitor(this);
				}
			}

			// Label
			public void visit(ILabelStatement label)
			{
			}

			// Anweisung in einem IDE Kommentar
			public void visit(ICommentStatement comment)
			{
			}

			public void visit(IPragmaStatement pragma)
			{
			}

			public void visit(IExpressionStatement expstat)
			{
				expstat.Expr.AcceptVisitor(this);
			}

			public void visit(ICallExpression call)
			{
				if (CallsForbidden)
				{
					_lstErrors.Add(String.Format(Strings.ExprCheck_CallsNotAlllowed, call));
				}
				call.Callee.AcceptVisitor(this);
				if (call.Condition != null)
					call.Condition.AcceptVisitor(this);
				foreach (IAssignmentExpression expr in call.InputAssigns)
					expr.AcceptVisitor(this);
				foreach (IAssignmentExpression expr in call.OutputAssigns)
					expr.AcceptVisitor(this);
			}

			public void visit(IOperatorExpression op)
			{
				foreach (IExpression expr in op.Operands)
					expr.AcceptVisitor(this);
			}

			public void visit(IConversionExpression conv)
			{
				conv.Exp.AcceptVisitor(this);
			}

			public void visit(IThisExpression thisexp)
			{
				if (PointerForbidden)
				{
					_lstErrors.Add(
						String.Format(Strings.ExprCheck_PointersNotAllowed, "THIS"));
				}
			}

			public void visit(IBaseExpression baseexp)
			{
				if (PointerForbidden)
				{
					_lstErrors.Add(
						String.Format(Strings.ExprCheck_PointersNotAllowed, "SUPER"));
				}
			}

			public void visit(ILiteralExpression literal)
			{
			}

			public void visit(IAddressExpression address)
			{
				if (DirectAddressesForbidden)
					_lstErrors.Add(
						String.Format(Strings.ExprCheck_DirectAddressesNotAllowed, address));
			}

			/// <summary>
			/// Unlike ExprementVisitor, it collects nothing for an untyped variable and only
			/// records the type error.
			/// </summary>
			public void visit(IVariableExpression variable)
			{
				if (variable.Type == null)
				{
					_lstErrors.Add(
						String.Format(Strings.VisuCheck_TypeErrorInExprement, variable));
					return;
				}

				if (variable.Type.Class == TypeClass.Reference && ReferencesForbidden)
				{
					_lstErrors.Add(String.Format(Strings.ExprCheck_ReferencesNotAllowed,
						variable));
				}
				if (LibraryGlobalsForbidden && variable.VariableId != -1 &&
					variable.SignatureId != -1 && _comcon is ICompileContext)
				{
					ISignature sig = (_comcon as ICompileContext).GetSignatureById(variable.SignatureId);
					Debug.Assert(sig != null, string.Format("Internal error: No signature found for expression '{0}'", variable));

					if (!string.IsNullOrEmpty(sig.LibraryPath))
					{
						IVariable var = sig[variable.VariableId];
						Debug.Assert(sig != null, string.Format("Internal error: No variable found in signature for expression '{0}'", variable));

						if (var.HasFlag(VarFlag.Public) && !var.HasAttribute("preventlibraryusagecheck"))
						{
							string stVarPath = sig.OrgName + "." + variable.Name;
							_lstErrors.Add(String.Format(Strings.VisuCheck_LibraryGlobalsNotSupported,
								stVarPath, sig.LibraryPath));
						}
					}
				}
			}

			public void visit(IIndexAccessExpression indexaccess)
			{
				bool bArrayErrorAdded = false;
				foreach (IExpression expr in indexaccess.Accesses)
				{
					if (!(expr is ILiteralExpression) && VariableIndicesForbidden && !bArrayErrorAdded)
					{
						bArrayErrorAdded = true;
						_lstErrors.Add(String.Format(Strings.ExprCheck_NonConstantArrayAccessNotAllowed,
							indexaccess));
					}
					expr.AcceptVisitor(this);
				}
				// The base of an indexed access is visited too, so the variable rules also apply
				// to a[i]'s a.
				indexaccess.Var.AcceptVisitor(this);
			}

			public void visit(ICompoAccessExpression compo)
			{
				// Both sides are checked, right first, so forbidden constructs inside x.y are
				// caught on either side.
				compo.Right.AcceptVisitor(this);
				compo.Left.AcceptVisitor(this);
			}

			public void visit(IDeRefAccessExpression deref)
			{
				if (PointerForbidden)
				{
					_lstErrors.Add(
						String.Format(Strings.ExprCheck_PointersNotAllowed, deref));
				}
				deref.Base.AcceptVisitor(this);
			}

			public void visit(IGlobalScopeExpression globexp)
			{
				globexp.Base.AcceptVisitor(this);
			}

			public void visit(IEmptyStatement empty)
			{
			}

			public void visit(ICaseRangeExpression caserange)
			{
				caserange.Low.AcceptVisitor(this);
				caserange.High.AcceptVisitor(this);
			}

			public void visit(ICaseLabelStatement caselabel)
			{
				foreach (IExpression cas in caselabel.cases)
					cas.AcceptVisitor(this);
			}

			public void visit(ICaseStatement casest)
			{
				casest.Switch.AcceptVisitor(this);
				foreach (ICase _case in casest.Cases)
				{
					_case.Label.AcceptVisitor(this);
					_case.Controlled.AcceptVisitor(this);
				}
				if (casest.Else != null)
					casest.Else.AcceptVisitor(this);
			}

			public void visit(IBreakPointStatement bpstate)
			{
			}

			public void visit(IDefineReference defref)
			{
			}

			public void visit(IVariableReference varref)
			{
			}

			public void visit(ITypeReference typeref)
			{
			}

			public void visit(IPouReference pouref)
			{
			}

			public void visit(IDefinedExpression defexp)
			{
			}

			public void visit(IPragmaOperatorExpression popexp)
			{
			}

			public void visit(IPragmaIfStatement pifst)
			{
			}

			public void visit(IDefineStatement defstate)
			{
			}

			public void visit(IHasTypeExpression hastype)
			{
			}

			public void visit(IHasAttributeExpression hasattribute)
			{
			}

			public void visit(IHasValueExpression hasvalue)
			{
			}

			public void visit(IPragmaAssertion assertion)
			{
			}

			#endregion
			#region private functions

			private bool CallsForbidden
			{
				get { return ((_checks & VisualizationChecks.CallUsed) != 0); }
			}

			private bool PointerForbidden
			{
				get { return ((_checks & VisualizationChecks.PointerUsed) != 0); }
			}

			private bool ReferencesForbidden
			{
				get { return ((_checks & VisualizationChecks.ReferenceUsed) != 0); }
			}

			private bool VariableIndicesForbidden
			{
				get { return ((_checks & VisualizationChecks.NonConstantArrayAccess) != 0); }
			}

			private bool LibraryGlobalsForbidden
			{
				get { return ((_checks & VisualizationChecks.LibraryGlobalVariablesUsed) != 0); }
			}

			private bool DirectAddressesForbidden
			{
				get { return ((_checks & VisualizationChecks.DirectAddressUsed) != 0); }
			}

			#endregion
		}

		/// <summary>
		/// Finds the signature id that sets the typifier's scope when the visualization lives in a
		/// library project rather than in the primary project.
		/// </summary>
		private class ScopeHelper
		{
			private ICompileContextCommon _comcon;
			private IMetaObject _moContext;
			private string _stLibraryId;

			public ScopeHelper(ICompileContextCommon comcon, IObject objContext)
			{
				Debug.Assert(comcon != null, "comcon != null");
				Debug.Assert(objContext != null, "objContext != null");
				Debug.Assert(objContext.MetaObject != null, "objContext.MetaObject != null");

				_comcon = comcon;
				_moContext = objContext.MetaObject;
				IProject pro = APEnvironment.Engine.Projects.GetProjectByHandle(_moContext.ProjectHandle);
				Debug.Assert(pro != null, "pro != null");
				// The project's Id is later compared with each signature's LibraryPath to decide
				// whether the signature belongs to this project.
				_stLibraryId = pro.Id;
			}

			public int GetScopeSignatureId()
			{
				// Returns -1 for objects in the primary project. Otherwise it tries, in order, the
				// signature of the object's guid, the signature named "<projectId>.<visu type
				// name>", and the first signature among all signatures whose library is this
				// project; -1 if none matches.
				Debug.Assert(APEnvironment.Engine.Projects.PrimaryProject != null, "APEnvironment.Engine.Projects.PrimaryProject != null");

				// nicht für das Hauptprojekt brauchen
				if (_moContext.ProjectHandle == APEnvironment.Engine.Projects.PrimaryProject.Handle)
					return -1;

				ISignature sign = _comcon.GetSignature(_moContext.ObjectGuid);
				if (IsValidScopeSignature(sign))
					return sign.Id;

				sign = _comcon.GetSignature(String.Format("{0}.{1}", _stLibraryId, Common.GetVisuTypename(_moContext.Name)));
				if (IsValidScopeSignature(sign))
					return sign.Id;

				// Last resort: any signature from the same library serves as scope, and the first
				// one found in AllSignatures wins.
				foreach (ISignature s in _comcon.AllSignatures)
				{
					if (IsValidScopeSignature(s))
						return s.Id;
				}

				return -1;
			}

			/// <summary>
			/// Accepts a signature only if it is non-null, has a non-empty LibraryPath and that
			/// path equals the project Id, ignoring case.
			/// </summary>
			private bool IsValidScopeSignature(ISignature sign)
			{
				if (sign == null)
					return false;
				if (sign.LibraryPath == String.Empty)
					return false;
				return sign.LibraryPath.Equals(_stLibraryId, StringComparison.OrdinalIgnoreCase);
			}
		}

		/// <summary>
		/// Walks a description tree depth first in pre-order and passes every node to the type node
		/// reporter. A reporter returning false cancels the rest of the walk, including later root
		/// nodes.
		/// </summary>
		private class TypeNodeReportingVisitor : ITypeNodeVisitor
		{
			private IVisualizationElementReference _elemRef;
			private ITypeNodeTree _tree;
			private IVisualizationCheckerResultReporterForTypeNodes _reporter;

			/// <summary>
			/// Once set, every further HelpVisit call returns at once; nothing resets it, so each
			/// instance walks a tree only once.
			/// </summary>
			private bool _cancelled;

			internal TypeNodeReportingVisitor(IVisualizationElementReference elemRef, ITypeNodeTree tree,
				IVisualizationCheckerResultReporterForTypeNodes reporter)
			{
				Debug.Assert(elemRef != null, "elemRef != null");
				Debug.Assert(tree != null, "tree != null");
				Debug.Assert(reporter != null, "reporter != null");

				_elemRef = elemRef;
				_tree = tree;
				_reporter = reporter;
			}

			internal void Visit()
			{
				foreach (ITypeNode root in _tree.TypeNodes)
				{
					HelpVisit(root);
				}
			}

			private void HelpVisit(ITypeNode node)
			{
				if (!_cancelled)
				{
					// The node is reported before its children, and the children are visited only
					// when the reporter returns true.
					if (_reporter.TypeNodeFound(_elemRef, node))
					{
						foreach (ITypeNode child in node)
						{
							HelpVisit(child);
							// Stops the sibling loop as soon as a child's subtree cancelled the
							// walk.
							if (_cancelled)
							{
								return; // executing children may have set cancelled...
							}
						}
					}
					else
					{
						_cancelled = true;
					}
				}
			}

			#region ITypeNodeVisitor Members

			/// <summary>
			/// The ITypeNodeVisitor callbacks all lead into the same reporting walk.
			/// </summary>
			public void visit(IStructuredTypeNode node)
			{
				HelpVisit(node);
			}

			public void visit(IArrayTypeNode node)
			{
				HelpVisit(node);
			}

			public void visit(IPointerTypeNode node)
			{
				HelpVisit(node);
			}

			public void visit(IBasicTypeNode node)
			{
				HelpVisit(node);
			}

			public void visit(IDynamicArrayNode node)
			{
				HelpVisit(node);
			}

			public void visit(IVisualizationNode node)
			{
				HelpVisit(node);
			}

			#endregion
		}

		#region fields
		/// <summary>
		/// Set by the Initialize overload that receives a visual object. Element checks, trend
		/// manager lookup and message positions depend on it.
		/// </summary>
		private IVisualObject _visuToCheck;
		/// <summary>
		/// Set by the manager-object overload; then only hotkeys are checked.
		/// </summary>
		private IVisualManagerObject _vmoToCheck;
		private ICompileContextCommon _comconForCheck;
		/// <summary>
		/// Scope for the typifier, computed by ScopeHelper in Initialize2; -1 means the primary
		/// project.
		/// </summary>
		private int _typifierScopeSignatureId;
		/// <summary>
		/// When true, no typification runs, and ExprementVisitor collects the accesses to report
		/// instead of ExprementChecker validating a typed tree.
		/// </summary>
		private bool _noTypedExprementNeeded;

		private IVisualizationCheckerResultReporter _reporter;
		/// <summary>
		/// The optional reporter interfaces are resolved once by casting the reporter; null when it
		/// does not implement them.
		/// </summary>
		private IVisualizationCheckerResultReporter2 _reporter2;
		private IVisualizationCheckerResultReporterForTypeNodes _optTypeNodeReporter;
		/// <summary>
		/// Created only for visual objects. When it is null, ReplacePlaceholders hands back the
		/// parsed expression unchanged.
		/// </summary>
		private ExprementPlaceholderReplacer _replacer;
		#endregion

		#region Component code 
		/// <summary>
		/// Pre-compile variant for a visual object. The typed or untyped mode is set after the
		/// shared initialization.
		/// </summary>
		internal void Initialize(IVisualObject visuToCheck, IPreCompileContext comconForCheck, IVisualizationCheckerResultReporter reporter, bool noTypedExprementNeeded)
		{
			Initialize2(visuToCheck, comconForCheck, reporter);
			_noTypedExprementNeeded = noTypedExprementNeeded;
		}

		/// <summary>
		/// Manager-object variant: it applies the same argument checks but builds no placeholder
		/// replacer and does not compute a scope signature.
		/// </summary>
		internal void Initialize(IVisualManagerObject vmoToCheck, IPreCompileContext comconForCheck, IVisualizationCheckerResultReporter reporter, bool noTypedExprementNeeded)
		{
			if (vmoToCheck == null)
				throw new ArgumentNullException("vmoToCheck");
			if (vmoToCheck.MetaObject == null)
				throw new ArgumentNullException("vmoToCheck.MetaObject");
			if (comconForCheck == null)
				throw new ArgumentNullException("comconForCheck");
			if (reporter == null)
				throw new ArgumentNullException("reporter");

			// Checks need the primary project, so initialization fails without one.
			if (APEnvironment.Engine.Projects.PrimaryProject == null)
				throw new InvalidOperationException("Primary project is necessary for visualization checks");

			_vmoToCheck = vmoToCheck;
			_comconForCheck = comconForCheck;
			_reporter = reporter;

			_reporter2 = reporter as IVisualizationCheckerResultReporter2;
			_optTypeNodeReporter = reporter as IVisualizationCheckerResultReporterForTypeNodes;
			_noTypedExprementNeeded = noTypedExprementNeeded;
		}

		/// <summary>
		/// Public variant with a full compile context. It leaves _noTypedExprementNeeded as it was,
		/// false on a fresh instance, so expressions are typified.
		/// </summary>
		public void Initialize(IVisualObject visuToCheck, ICompileContext comconForCheck, IVisualizationCheckerResultReporter reporter)
		{
			Initialize2(visuToCheck, comconForCheck, reporter);
		}

		/// <summary>
		/// Shared setup for visual objects. It validates the arguments, creates the replacer,
		/// forwards the replacer's interface messages and computes the typifier scope.
		/// </summary>
		private void Initialize2(IVisualObject visuToCheck, ICompileContextCommon comconForCheck, IVisualizationCheckerResultReporter reporter)
		{
			if (visuToCheck == null)
				throw new ArgumentNullException("visuToCheck");
			if (visuToCheck.MetaObject == null)
				throw new ArgumentNullException("visuToCheck.MetaObject");
			if (comconForCheck == null)
				throw new ArgumentNullException("comconForCheck");
			if (reporter == null)
				throw new ArgumentNullException("reporter");
			if (APEnvironment.Engine.Projects.PrimaryProject == null)
				throw new InvalidOperationException("Primary project is necessary for visualization checks");

			_visuToCheck = visuToCheck;
			_comconForCheck = comconForCheck;
			_reporter = reporter;

			_reporter2 = reporter as IVisualizationCheckerResultReporter2;
			_optTypeNodeReporter = reporter as IVisualizationCheckerResultReporterForTypeNodes;

			_replacer = new ExprementPlaceholderReplacer(_visuToCheck);
			// The replacer's interface messages go to the reporter right away, before any element
			// is checked.
			foreach (IMessage msg in _replacer.InterfaceMessages)
			{
				_reporter.MessageNotification(msg);
			}

			ScopeHelper scope = new ScopeHelper(_comconForCheck, visuToCheck);
			_typifierScopeSignatureId = scope.GetScopeSignatureId();

		}

		/// <summary>
		/// Elements are checked before hotkeys, both with the same context and collector; an
		/// Initialize overload must have run first.
		/// </summary>
		public void Check(VisualizationChecks checksToDo)
		{
			CheckingContext ctx = new CheckingContext(this, checksToDo);

			CheckElements(ctx);
			CheckHotkeys(ctx);
		}

		private void CheckHotkeys(CheckingContext ctx)
		{
			Debug.Assert(ctx != null, "ctx != null");

			IVisualObject4 visuToCheck4 = _visuToCheck as IVisualObject4;
			IVisualManagerObject2 vmoToCheck2 = _vmoToCheck as IVisualManagerObject2;
			
			// Hotkeys come from the visual object if it implements IVisualObject4 and has a
			// configuration, otherwise from the manager object.
			IHotkeysConfiguration hkConfig = visuToCheck4?.Hotkeys ?? vmoToCheck2?.Hotkeys;
			if (hkConfig != null)
			{
				foreach (IHotkeyInput hkInput in hkConfig.ConfiguredHotkeys)
				{
					CheckingResult result = ctx.CollectHotkeyExpressions(hkInput);
					ProcessResult(ctx, result);
				}
			}
		}

		private void CheckElements(CheckingContext ctx)
		{
			// Only a visual object has elements; a manager object skips this step.
			if (_visuToCheck != null) // can be null for runtime TargetVisu...
			{
				// Each entry of the flattened list supplies the element and the index or id that
				// is used for positions and collection.
				FlatVisualElementList elemsToCheck = new FlatVisualElementList(_visuToCheck.VisualElemList);
													 
				foreach (FlatVisualElementEntry entry in elemsToCheck)
				{
					CheckElement(entry.Element, entry.ElementIndexOrID._iElemIndexOrID, ctx);
				}
			}
		}

		/// <summary>
		/// Reports a found expression. A PlaceholderExpressionInfo is used only when the
		/// replacement positions are non-empty and the replaced expression exists and is a
		/// different object; otherwise a plain ExprementInfo without a message.
		/// </summary>
		private void CallTypeNodeExprementFound(IExprement expr,
			IExprement exprReplaced, bool bCompiledCorrectly,
			ICollection<long> replacePositions, IVisualizationExprementContext ctx)
		{
			Debug.Assert(expr != null, "expr != null");
			Debug.Assert(ctx != null, "ctx != null");

			ExprementInfo info;
			if (replacePositions != null && replacePositions.Count > 0
					&& exprReplaced != null && expr != exprReplaced)
			{
				info = new PlaceholderExpressionInfo(expr, bCompiledCorrectly, exprReplaced, null, replacePositions);
			}
			else
			{
				info = new ExprementInfo(expr, bCompiledCorrectly, null);
			}
			_reporter.ExprementFound(info, ctx);
		}

		/// <summary>
		/// Reports an expression as found with a failed flag and an error message. The message is
		/// placed at the info's position and length inside the checked visualization.
		/// </summary>
		private void CallTypeNodeExprementError(IExprement expr, string stMsg, IExprementInfo exprInfo)
		{
			Debug.Assert(expr != null, "expr != null");
			Debug.Assert(stMsg != null, "stMsg != null");
			Debug.Assert(exprInfo != null, "exprInfo != null");

			IMessage msg = new VisualMessage(_visuToCheck.MetaObject.ObjectGuid,
				_visuToCheck.MetaObject.ProjectHandle, stMsg,
				Severity.Error, exprInfo.PositionLength, exprInfo.Position);

			ExprementInfo info = new ExprementInfo(expr, false, msg);
			_reporter.ExprementFound(info, exprInfo.ExprementContext);
		}

		/// <summary>
		/// Wraps the text into a message bound to the checked visual object, then forwards it.
		/// </summary>
		private void CallMessageNotification(string stText, long lSourcePos, short sPosLength,
			Severity sev)
		{
			Debug.Assert(stText != null, "stText != null");

			VisualMessage msg = new VisualMessage(_visuToCheck.MetaObject.ObjectGuid,
				_visuToCheck.MetaObject.ProjectHandle,
				stText, sev, sPosLength, lSourcePos);
			CallMessageNotification(msg);
		}

		private void CallMessageNotification(IMessage msg)
		{
			Debug.Assert(msg != null, "msg != null");

			_reporter.MessageNotification(msg);
		}

		/// <summary>
		/// Compares the element name with "Table", case-sensitive.
		/// </summary>
		private bool IsTableElement(IVisualElem elem)
		{
			Debug.Assert(elem != null, "elem != null");
			return elem.ElementName == "Table";
		}

		/// <summary>
		/// Checks one element. An element without a description tree is reported as not installed.
		/// Otherwise the optional reporters hear about the element and its type nodes before its
		/// expressions are collected and processed.
		/// </summary>
		private void CheckElement(IVisualElem elem, int iIndexOrID, CheckingContext ctx)
		{
			Debug.Assert(elem != null, "elem != null");
			Debug.Assert(ctx != null, "ctx != null");

			ITypeNodeTree descTreeTyped = elem.DescriptionTree;
			if (descTreeTyped != null)
			{
				ElementReference typedElemRef = new ElementReference(elem);

				// IVisualizationCheckerResultReporter2 learns of each element before any of its
				// expressions.
				IVisualizationCheckerResultReporter2 optReporter2 = _reporter2;
				if (optReporter2 != null)
					optReporter2.ElementFound(typedElemRef);

				IVisualizationCheckerResultReporterForTypeNodes optTreeReporter =
					_optTypeNodeReporter;
				if (optTreeReporter != null)
				{
					// The node walk happens before expression collection, and cancelling it does
					// not stop the expression checks.
					TypeNodeReportingVisitor vis = new TypeNodeReportingVisitor(typedElemRef,
						descTreeTyped, optTreeReporter);
					vis.Visit();
				}

				CheckingResult result = ctx.CollectExpressions(elem, descTreeTyped, iIndexOrID);

				// The table placeholder is active only while this element's result is processed,
				// and it is switched off again afterwards so other elements are not affected.
				if (IsTableElement(elem))
				{
					// Here 'typename(c1) = typename(c2)' is special, every type could be wrong
					_replacer.ActivateTablePlaceholder();
				}

				ProcessResult(ctx, result);
				if (IsTableElement(elem))
				{
					_replacer.DeactivateTablePlaceholder();
				}
			}
			else
			{
				ElementNotInstalledError(elem.ElementName, iIndexOrID);
			}
		}

		/// <summary>
		/// Forwards a result in three steps: expressions first, then frame references, and last the
		/// queued messages.
		/// </summary>
		private void ProcessResult(CheckingContext ctx, CheckingResult result)
		{
			Debug.Assert(result != null, "result != null");

			foreach (IExprementInfo exprInfo in result.AllExprements)
			{
				Debug.Assert(exprInfo != null, "exprInfo != null");

				ProcessExprement(exprInfo, ctx);
			}
			IEnumerable<IFrameVisualizationReferenceInfo> frameRefInfos = result.AllFrameVisualizationReferenceInfos;

			// Frame references reach only a reporter that implements
			// IVisualizationCheckerResultReporter3; other reporters never see them.
			var v = _reporter as IVisualizationCheckerResultReporter3;
			if (v != null)
			{
				foreach (IFrameVisualizationReferenceInfo frameRefInfo in frameRefInfos)
				{
					v.FrameVisualizationReferenceInfoFound(frameRefInfo);
				}
			}
			foreach (IMessage msg in result.MessagesForVisu)
			{
				IMessage msgToNotify = msg;
				// A message with an empty object guid or a negative project handle is rebuilt on
				// the checked visual object, keeping its text, severity, length and position.
				if (msg.ObjectGuid == Guid.Empty || msg.ProjectHandle < 0)
				{
					msgToNotify = new VisualMessage(_visuToCheck.MetaObject.ObjectGuid,
						_visuToCheck.MetaObject.ProjectHandle,
						msg.Text, msg.Severity, msg.Length, msg.Position
					);
				}
				CallMessageNotification(msgToNotify);
			}
		}

		/// <summary>
		/// Reports an error for an element type that is not installed, positioned at the element
		/// given by its index or id.
		/// </summary>
		private void ElementNotInstalledError(string stElemType, int iIndexOrID)
		{
			string stMsg = String.Format(Strings.VisuElemNotInstalled_Pattern, stElemType);

			VisualElemIndexOrID elemIndexOrID = new VisualElemIndexOrID();
			elemIndexOrID._iElemIndexOrID = iIndexOrID;
			CallMessageNotification(stMsg, GetElementPosition(elemIndexOrID), 0, Severity.Error);
		}

		private long GetElementPosition(VisualElemIndexOrID elemIndexOrID)
		{
			VisualSourcePosition sourcePos = VisualSourcePosition.GetCompilePositionForElement(elemIndexOrID);
			// AnyGeneratedMethod is set before the position is read, so the position does not
			// depend on which generated method the element code lands in.
			sourcePos.AnyGeneratedMethod = true;
			return sourcePos.Position;
		}

		/// <summary>
		/// Parses the info's text as a statement or expression. A null parse result becomes a
		/// syntax error at the info's position; a parsed literal produces no report.
		/// </summary>
		private void ProcessExprement(IExprementInfo exprInfo, CheckingContext ctx)
		{
			Debug.Assert(exprInfo != null, "exprInfo != null");

			IExprement expr = ParseExprement(exprInfo.Exprement, exprInfo.IsStatement);
			if (expr != null)
			{
				// Non-expression statements and non-literal expressions go on to type checking.
				IExpression literal = expr as IExpression;
				if (literal == null || !literal.IsLiteral)
				{
					ProcessExprementWithParsedExpression(exprInfo, ctx, expr);
				}
			}
			else
			{
				CallMessageNotification(
					String.Format(Strings.VisuCheck_SyntaxErrorInExprement, exprInfo.Exprement),
					exprInfo.Position, exprInfo.PositionLength, Severity.Error);
			}
		}

		/// <summary>
		/// Type checks one parsed expression. The first out argument receives the method's compile
		/// flag and the second its placeholders-replaced flag. In untyped mode the compile flag is
		/// always true, and the returned expression is the parsed one.
		/// </summary>
		private void ProcessExprementWithParsedExpression(IExprementInfo exprInfo, CheckingContext ctx, IExprement expr)
		{
			bool bCorrectlyCompiled, bPlaceholdersReplaced;
			ICollection<long> replacePositions;

			IExprement exprReplaced = TypeCheckExprementAndReplacePlaceholders(expr,
				exprInfo.IsStatement,
				out bPlaceholdersReplaced, out bCorrectlyCompiled, out replacePositions);

			// When this flag is false, the expression is reported with a type error message.
			if (bPlaceholdersReplaced)
			{
				if (_noTypedExprementNeeded)
				{
					ProcessExprementNoTypedExprementNeeded(exprInfo, ctx,
						bCorrectlyCompiled, replacePositions, exprReplaced);
				}
				else
				{
					// Typed path: the checker runs on the returned expression, but every error is
					// reported against the parsed original so positions stay on the text the user
					// wrote.
					ExprementChecker checker = new ExprementChecker(ctx.ChecksToDo, _comconForCheck);
					exprReplaced.AcceptVisitor(checker);
					bool bErrorEncountered = false;
					foreach (string stError in checker.ErrorMessages)
					{
						CallTypeNodeExprementError(expr, stError, exprInfo);
						bErrorEncountered = true;
					}
					// The expression is reported as found only when the checker recorded no error.
					if (!bErrorEncountered)
					{
						CallTypeNodeExprementFound(expr, exprReplaced, !bCorrectlyCompiled,
							replacePositions, exprInfo.ExprementContext);
					}
				}
			}
			else
			{
				CallTypeNodeExprementError(
					expr,
					String.Format(Strings.VisuCheck_TypeErrorInExprement, exprInfo.Exprement),
					exprInfo);
			}
		}

		/// <summary>
		/// Untyped path. Two fixed texts are skipped. Every access collected by ExprementVisitor is
		/// reported; if none was collected and the whole expression is a PartialAccessExpression,
		/// that expression is reported. In addition, every top-level operand of an operator
		/// expression that is a PartialAccessExpression is reported.
		/// </summary>
		private void ProcessExprementNoTypedExprementNeeded(IExprementInfo exprInfo, CheckingContext ctx,
			bool bPlaceholdersReplaced, ICollection<long> replacePositions, IExprement exprReplaced)
		{
			// Both comparisons are exact, case-sensitive string matches on the info's text.
			if (exprInfo.Exprement.Equals("<toggle/tap variable>") || exprInfo.Exprement.ToString().Equals("PELTELOR.ElreVia.VisualElem.RendererEditor.XYChart.XYElementPacketBundle"))
				return; // never to check, checked elsewhere

			ExprementVisitor vis = new ExprementVisitor(ctx.ChecksToDo, _comconForCheck);
			exprReplaced.AcceptVisitor(vis);

			// If the visitor collected nothing, the whole expression may still be a partial access
			// that needs a report.
			if (vis.Exprements.Any())
			{
				foreach (IExprement e in vis.Exprements)
				{
					CallTypeNodeExprementFound(e, exprReplaced, !bPlaceholdersReplaced, replacePositions, exprInfo.ExprementContext);
				}
			}
			else if (exprReplaced.GetType().Name == "PartialAccessExpression")
			{
				CallTypeNodeExprementFound(exprReplaced, exprReplaced, !bPlaceholdersReplaced, replacePositions, exprInfo.ExprementContext);
			}

			// Only the direct operands of a top-level operator are inspected; deeper partial
			// accesses are not searched.
			var op = exprReplaced as IOperatorExpression;

			if (op != null)
			{
				foreach (IExpression pae in op.Operands)
				{
					if (pae.GetType().Name == "PartialAccessExpression")
						CallTypeNodeExprementFound(pae, exprReplaced, !bPlaceholdersReplaced, replacePositions, exprInfo.ExprementContext);
				}
			}
		}

		/// <summary>
		/// Parses and type checks expressions
		/// </summary>
		/// <param name="expr"></param>
		/// <param name="bCorrectlyCompiled"></param>
		/// <returns>null in case of critical error</returns>
		private IExprement TypeCheckExprementAndReplacePlaceholders(IExprement expr, bool bIsStatement,
			out bool bCorrectlyCompiled, out bool bPlaceholdersReplaced,
			out ICollection<long> replacedPositions)
		{
			Debug.Assert(expr != null, "expr != null");

			bPlaceholdersReplaced = false;
			IExprement exprReplaced = ReplacePlaceholders(expr, bIsStatement, out replacedPositions);
			// A null result from the replacer path falls back to the parsed expression.
			if (exprReplaced == null)
				exprReplaced = expr;
			// Replacement is detected by reference: a re-parsed text always gives a new object, so
			// any ReplacementDone counts.
			if (exprReplaced != null && exprReplaced != expr)
			{
				bPlaceholdersReplaced = true;
			}

			// Untyped mode stops before any typification and hands back the original parse, not
			// the replaced one.
			if (_noTypedExprementNeeded)
			{
				bCorrectlyCompiled = true;
				return expr;
			}

			IExpressionTypifier2 typifier = GetTypifier();
			Debug.Assert(typifier != null, "typifier != null");

			IEnumerable<IMessage> msgs;
			// The replaced expression is typified; only its messages decide the compile flag.
			Typifiy(typifier, exprReplaced, bIsStatement, out msgs);

			bCorrectlyCompiled = true;
			foreach (IMessage msg in msgs)
			{
				// Any Error or Fatal message marks the expression as not compiled; warnings and
				// lower do not.
				if (msg.Severity == Severity.Error || msg.Severity == Severity.Fatal)
					bCorrectlyCompiled = false;
			}

			if (bPlaceholdersReplaced)
			{
				// When a replacement happened, the original is typified too. Its messages are
				// discarded, and the replaced expression is returned.
				Typifiy(typifier, expr, bIsStatement, out msgs);
				return exprReplaced;
			}

			return expr;
		}

		/// <summary>
		/// Typifies a statement or an expression according to bIsStatement. Only
		/// IExpressionTypifier3 returns messages.
		/// </summary>
		private void Typifiy(IExpressionTypifier2 typifier, IExprement expr, bool bIsStatement,
			out IEnumerable<IMessage> msgs)
		{
			Debug.Assert(typifier != null, "typifier != null");
			Debug.Assert(expr != null, "expr != null");

			IExpressionTypifier3 typifier3 = typifier as IExpressionTypifier3;
			if (typifier3 != null)
			{
				if (bIsStatement)
				{
					Debug.Assert(expr is IStatement, "expr is IStatement");
					typifier3.TypifyStatement((IStatement)expr, out msgs);
				}
				else
				{
					Debug.Assert(expr is IExpression, "expr is IExpression,");
					typifier3.TypifyExpression((IExpression)expr, out msgs);
				}
			}
			else
			{
				// The older typifier reports no messages, so the caller counts every expression it
				// typifies as compiled.
				msgs = new IMessage[0];
				if (bIsStatement)
				{
					Debug.Assert(expr is IStatement, "expr is IStatement");
					typifier.TypifyStatement((IStatement)expr);
				}
				else
				{
					Debug.Assert(expr is IExpression, "expr is IExpression,");
					typifier.TypifyExpression((IExpression)expr);
				}
			}
		}

		/// <summary>
		/// Runs the replacer on the expression and, if it replaced anything, re-parses its Result
		/// text. The replace positions come from the replacer whether or not a replacement was
		/// done.
		/// </summary>
		private IExprement ReplacePlaceholders(IExprement expr, bool bIsStatement,
			out ICollection<long> replacedPositions)
		{
			Debug.Assert(expr != null, "expr != null");

			if (_replacer != null)
			{
				_replacer.ReplacePlaceholders(expr);
				replacedPositions = _replacer.ReplacePositions;

				if (_replacer.ReplacementDone)
				{
					// If re-parsing fails, null is returned;
					// TypeCheckExprementAndReplacePlaceholders then falls back to the original.
					return ParseExprement(_replacer.Result, bIsStatement);
				}
			}
			else
			{
				// Without a replacer there are no positions, so CallTypeNodeExprementFound creates
				// a plain ExprementInfo.
				replacedPositions = null;
			}

			return expr;
		}

		private IExpressionTypifier2 GetTypifier()
		{
			// A new typifier is created for each expression, bound to the checked application and
			// the scope signature computed at initialization.
			IExpressionTypifier2 typifier = APEnvironment.LanguageModelMgr
				.CreateTypifier(_comconForCheck.ApplicationGuid,
				_typifierScopeSignatureId, false, true) as IExpressionTypifier2;
			if (typifier == null)
				throw new InvalidOperationException("Implementation of IExpressionTypifier2 necessary");
			return typifier;
		}

		/// <summary>
		/// Builds a scanner and an IParser2 for the text and parses it as a statement or an
		/// expression. ProcessExprement treats a null result as a syntax error.
		/// </summary>
		private IExprement ParseExprement(string stExpr, bool bIsStatment)
		{
			Debug.Assert(stExpr != null, "stExpr != null");

			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stExpr, false, false,
				false, false);
			// Only IParser2 is accepted here; any other parser implementation causes an
			// InvalidOperationException.
			IParser2 parser = APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser2;
			if (parser == null)
				throw new InvalidOperationException("IParser2 necessary");

			if (bIsStatment)
				return parser.ParseStatement();
			else
				return parser.ParseExpression();
		}
		#endregion
	}
}
