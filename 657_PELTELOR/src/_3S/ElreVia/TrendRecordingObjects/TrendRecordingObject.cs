/*
 * Generates language-model code for a trend recording object: an optional BeforeCreatingPacket
 * method, the FB_Init method and a function block that blocks online change.
 * AddMethodBeforeCreationgPacket emits code that creates a cyclic task while the stored task
 * handle is still invalid, but only in interval mode on VisuElemBase 4.1 or later; otherwise it
 * removes any model kept under the same name-based guid. GetFbInitMethod builds FB_Init from
 * helper steps in a fixed order: declarations, packet-related code, the copy loop, the register
 * call and remove-handle support. AddFbPreventOnlineChange declares constants taken from the
 * packet data.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.TrendRecordingObjects.CodeGeneration;
using APExtensionMethods;

namespace PELTELOR.ElreVia.TrendRecordingObjects
{
	internal sealed partial class TrendRecordingObject: AbstractTrendRecordingObject
	{
		private void AddMethodBeforeCreationgPacket(ILanguageModelBuilder lmbuilder, IFunctionBlockBuilder fb)
		{
			// If the object does not implement ITrendRecordingObject3, the method neither
			// generates nor removes anything.
			ITrendRecordingObject3 TROHelper = this._metaObject.Object as ITrendRecordingObject3;

			if(TROHelper != null)
			{
				string name = "BeforeCreatingPacket";
				// A version-5 name-based guid from the plugin guid, the object guid and the method
				// name is the same on every run for the same object, which lets the else branch
				// find and remove a method generated earlier.
				Guid guid = GuidHelper.CreateNameBasedGuid(TrendRecordingObject.PLUGIN_GUID, this.MetaObject.ObjectGuid, name, GuidHelper.UUIDVersion.v5);

				if(this.RecordingMode == ETrendRecordingMode.INTERVAL && Utilities.GetCurrentVisuElemBaseVersion() >= new Version(4, 1, 0, 0))
				{
					IMethodBuilder method = APEnvironment.CreateMethodBuilder();
					method.Initialize(lmbuilder, guid, this._metaObject.ObjectGuid);
					method.Name = name;

					#region declaration
					// Declares an in-out BOOL named like the method, and a local udiResult that
					// IecTaskCreate2 writes through its address.
					method.AddVariableDeclaration(null, VarFlag.InOut, name, TypeClass.BOOL);
					method.AddVariableDeclaration(null, VarFlag.Local, "udiResult", TypeClass.UDINT);
					#endregion declaration

					#region execution

					// The same list is passed to both sequence statements.
					List<IStatement> notUsedStatements = new List<IStatement>();

					#region Create call instance for function AppGetApplicationByAreaAddress
					// Becomes the body of the outer IF on s_hTrendIntervalTask, holding the
					// application lookup followed by the IF that guards task creation.
					ISequenceStatement2 ifSequenceForApp = lmbuilder.CreateSequenceStatement(null, notUsedStatements);

					List<IAssignmentExpression> inputParameters = new List<IAssignmentExpression>();
					List<IAssignmentExpression> outputParameters = new List<IAssignmentExpression>();

					// Passes THIS as pAddress, so the application is looked up from this
					// instance's address.
					inputParameters.Add(lmbuilder.CreateAssignmentExpression(null,
							lmbuilder.CreateVariableExpression(null, "pAddress"),
							lmbuilder.CreateThisExpression(null)));

					// Stores the lookup result in pApp, which IecTaskCreate2 receives below.
					outputParameters.Add(lmbuilder.CreateAssignmentExpression(null,
							lmbuilder.CreateVariableExpression(null, "AppGetApplicationByAreaAddress"),
							lmbuilder.CreateVariableExpression(null, "pApp")));

					ICallExpression2 ifCallExprForApp = lmbuilder.CreateCallExpression(
						null,
						lmbuilder.CreateCompoAccessExpression(
							null,
							lmbuilder.CreateCompoAccessExpression(
								null,
								lmbuilder.CreateCompoAccessExpression(
									null,
									lmbuilder.CreateVariableExpression(null, "VisuTrendStorageAccess"),
									lmbuilder.CreateVariableExpression(null, "CmpIecTask")
								),
								lmbuilder.CreateVariableExpression(null, "CmpApp")
							),
							lmbuilder.CreateVariableExpression(null, "AppGetApplicationByAreaAddress")
						),
						null,
						null,
						inputParameters,
						outputParameters
					);

					ifSequenceForApp.AddStatement(lmbuilder.CreateExpressionStatement(ifCallExprForApp));
					#endregion

					#region Create call instance for function IecTaskCreate2
					// These statements run only inside the IF that tests udiResult against ERR_OK.
					ISequenceStatement2 ifSequenceForInterval = lmbuilder.CreateSequenceStatement(null, notUsedStatements);

					ifSequenceForInterval.AddStatement(lmbuilder.CreateAssignmentStatement(
						null,
						lmbuilder.CreateVariableExpression(null, "szTaskName"),
						lmbuilder.CreateLiteralExpression(null, TrendRecordingObject.TREND_INTERVAL_MODE_TASK_NAME)
					));

					// The default task group depends on multicore support and on the primary
					// project's active application, and it is written into the generated code as a
					// literal.
					bool isMulticoreSupported = CheckIfMulticoreIsSupported();
					string defaultTaskGroup = APEnvironment.ObjectMgr.GetDefaultTaskGroup(APEnvironment.Engine.Projects.PrimaryProject.Handle, APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication, isMulticoreSupported);

					ifSequenceForInterval.AddStatement(lmbuilder.CreateAssignmentStatement(
					   null,
					   lmbuilder.CreateVariableExpression(null, "szTaskGroupName"),
					   lmbuilder.CreateLiteralExpression(null, defaultTaskGroup)
					));

					// pszName takes the address of szTaskName, so szTaskName must be assigned
					// first, as done above.
					ifSequenceForInterval.AddStatement(lmbuilder.CreateAssignmentStatement(
					 null,
					 lmbuilder.CreateCompoAccessExpression(
						   null,
						   lmbuilder.CreateVariableExpression(null, "TaskInfo"),
						   lmbuilder.CreateVariableExpression(null, "pszName")),
					 lmbuilder.CreateOperatorExpression(
					   null,
					   Operator.AddressOf,
					   lmbuilder.CreateVariableExpression(null, "szTaskName")
					   )
				   ));

					// Only priorities 0 to 31 inclusive are written into TaskInfo.nPriority; a
					// value such as 32 or -1 adds an error to the sequence instead, and no
					// priority is assigned.
					if(TROHelper.IntervalTaskPriority >= 0 && TROHelper.IntervalTaskPriority <= 31)
					{
						ifSequenceForInterval.AddStatement(lmbuilder.CreateAssignmentStatement(
							null,
							lmbuilder.CreateCompoAccessExpression(
								  null,
								  lmbuilder.CreateVariableExpression(null, "TaskInfo"),
								  lmbuilder.CreateVariableExpression(null, "nPriority")),
							lmbuilder.CreateLiteralExpression(null, (long)TROHelper.IntervalTaskPriority)
						));
					}
					else
					{
						ifSequenceForInterval.AddError(Strings.TrendRecording_wrongTaskPrio);
					}

					ifSequenceForInterval.AddStatement(lmbuilder.CreateAssignmentStatement(
					   null,
					   lmbuilder.CreateCompoAccessExpression(
							 null,
							 lmbuilder.CreateVariableExpression(null, "TaskInfo"),
							 lmbuilder.CreateVariableExpression(null, "KindOfTask")),
					   lmbuilder.CreateCompoAccessExpression(
						   null,
						   lmbuilder.CreateCompoAccessExpression(
							   null,
							   lmbuilder.CreateCompoAccessExpression(
								   null,
								   lmbuilder.CreateVariableExpression(null, "VisuTrendStorageAccess"),
								   lmbuilder.CreateVariableExpression(null, "CmpIecTask")),
							   lmbuilder.CreateVariableExpression(null, "TaskType")),
						   lmbuilder.CreateVariableExpression(null, "TaskCyclic")
					   )
				   ));

					// The task entry is the address of the callback function named by
					// TASK_CALLBACK_FCT.
					ifSequenceForInterval.AddStatement(lmbuilder.CreateAssignmentStatement(
					   null,
					   lmbuilder.CreateCompoAccessExpression(
						   null,
						   lmbuilder.CreateVariableExpression(null, "TaskInfo"),
						   lmbuilder.CreateVariableExpression(null, "dwTaskEntryFunctionPointer")),
					 lmbuilder.CreateOperatorExpression(
					   null,
					   Operator.AddressOf,
					   lmbuilder.CreateVariableExpression(null, TrendRecordingObject.TASK_CALLBACK_FCT)
					   )
				   ));

					// dwInterval is a fixed literal; the configured interval time is turned into
					// an every-N-cycles count in GetFbInitMethod instead.
					ifSequenceForInterval.AddStatement(lmbuilder.CreateAssignmentStatement(
					   null,
					   lmbuilder.CreateCompoAccessExpression(
						   null,
						   lmbuilder.CreateVariableExpression(null, "TaskInfo"),
						   lmbuilder.CreateVariableExpression(null, "dwInterval")),
					 lmbuilder.CreateLiteralExpression(null, 10000L)
				   ));

					// IecTaskCreate2 gets pApp, the address of TaskInfo, the address of udiResult
					// and the task group name, and its result goes to s_hTrendIntervalTask.
					List<IAssignmentExpression> inputParametersForCallCastFunc = new List<IAssignmentExpression>();
					List<IAssignmentExpression> outputParametersForCallCastFunc = new List<IAssignmentExpression>();

					inputParametersForCallCastFunc.Add(lmbuilder.CreateAssignmentExpression(null,
							lmbuilder.CreateVariableExpression(null, "pApp"),
							lmbuilder.CreateVariableExpression(null, "pApp")));

					inputParametersForCallCastFunc.Add(lmbuilder.CreateAssignmentExpression(null,
							lmbuilder.CreateVariableExpression(null, "pTaskInfo"),
							lmbuilder.CreateOperatorExpression(
								null,
								Operator.AddressOf,
								lmbuilder.CreateVariableExpression(null, "TaskInfo"))));

					inputParametersForCallCastFunc.Add(lmbuilder.CreateAssignmentExpression(null,
							lmbuilder.CreateVariableExpression(null, "pResult"),
							lmbuilder.CreateOperatorExpression(
								null,
								Operator.AddressOf,
								lmbuilder.CreateVariableExpression(null, "udiResult"))));

					inputParametersForCallCastFunc.Add(lmbuilder.CreateAssignmentExpression(null,
							lmbuilder.CreateVariableExpression(null, "psTaskGroup"),
							lmbuilder.CreateVariableExpression(null, "szTaskGroupName")));

					outputParametersForCallCastFunc.Add(lmbuilder.CreateAssignmentExpression(null,
							lmbuilder.CreateVariableExpression(null, "IecTaskCreate2"),
							lmbuilder.CreateVariableExpression(null, "s_hTrendIntervalTask")));

					ICallExpression2 ifCallExprForInterval = lmbuilder.CreateCallExpression(
						null,
						lmbuilder.CreateCompoAccessExpression(
							null,
							lmbuilder.CreateCompoAccessExpression(
								null,
								lmbuilder.CreateVariableExpression(null, "VisuTrendStorageAccess"),
								lmbuilder.CreateVariableExpression(null, "CmpIecTask")
							),
							lmbuilder.CreateVariableExpression(null, "IecTaskCreate2")
						),
						null,
						null,
						inputParametersForCallCastFunc,
						outputParametersForCallCastFunc
					);

					ifSequenceForInterval.AddStatement(lmbuilder.CreateExpressionStatement(ifCallExprForInterval));
					#endregion

					#region Check if error of create instance for function IecTaskCreate2
					// Builds the path VisuElems.VisuElemBase.CmpErrors.Errors, through which
					// ERR_OK is reached.
					ICompoAccessExpression errorCmpAccCreationRequestInfo = lmbuilder.CreateCompoAccessExpression(
						null,
						lmbuilder.CreateCompoAccessExpression(
							null,
							lmbuilder.CreateCompoAccessExpression(
								null,
								lmbuilder.CreateVariableExpression(null, "VisuElems"),
								lmbuilder.CreateVariableExpression(null, "VisuElemBase")
							),
							lmbuilder.CreateVariableExpression(null, "CmpErrors")
						),
						lmbuilder.CreateVariableExpression(null, "Errors")
					);

					IExpression checkErrorExpres = lmbuilder.CreateOperatorExpression(
						null,
						Operator.Equal,
						lmbuilder.CreateVariableExpression(null, "udiResult"),
						lmbuilder.CreateCompoAccessExpression(null,
							errorCmpAccCreationRequestInfo,
							lmbuilder.CreateVariableExpression(null, "ERR_OK")
						)
					);

					// Nests task creation under the result check, giving: IF handle is invalid
					// THEN look up app; IF udiResult = ERR_OK THEN create task.
					ifSequenceForApp.AddStatement(lmbuilder.CreateIfStatement(null, checkErrorExpres, ifSequenceForInterval));
					#endregion

					IExpression checkInvalidHandleExpres = lmbuilder.CreateOperatorExpression(
						null,
						Operator.Equal,
						lmbuilder.CreateVariableExpression(null, "s_hTrendIntervalTask"),
						lmbuilder.CreateCompoAccessExpression(
							null,
							lmbuilder.CreateVariableExpression(null, "VisuTrendStorageAccess"),
							lmbuilder.CreateVariableExpression(null, "RTS_INVALID_HANDLE")
						)
					);

					// Once s_hTrendIntervalTask holds a valid handle, later calls skip the whole
					// block, so the task is created only while the handle is invalid.
					method.AddStatement(null, lmbuilder.CreateIfStatement(null, checkInvalidHandleExpres, ifSequenceForApp));
					#endregion execution

					// The method is added to the function block only in this branch.
					fb.AddMethod(method);
				}
				else
				{
					// Outside interval mode or below VisuElemBase 4.1, the model stored under this
					// guid is removed, so a method generated in an earlier run does not remain.
					APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(this.MetaObject.ProjectHandle, guid);
				}
			}
		}

		/// <summary>
		/// Builds FB_Init; when packet is null, only the declarations, the copy loop (if any
		/// variables are counted), the register call and remove-handle support are added.
		/// </summary>
		private IMethodBuilder GetFbInitMethod(ILanguageModelBuilder lmbuilder, ITraceMgrPacket packet, TrendRecordingObject.PacketData packetData)
		{
			IMethodBuilder method = APEnvironment.CreateMethodBuilder();

			this.AddDeclarationToFbInit(method, lmbuilder);

			if(packet != null)
			{
				// The packet's task name and cycle count are defaults that interval mode replaces
				// below.
				string szTaskName = packet.TaskName;
				UInt32 eveyNCycles = packet.EveryNCycles;

				AddMessagesToFbInit(method, lmbuilder, packetData);
				AddPragmaIfToFbInit(method, lmbuilder);

				if(Utilities.GetCurrentVisuElemBaseVersion() >= new Version(4, 1, 0, 0))
				{
					ITrendRecordingObject3 thh = this._metaObject.Object as ITrendRecordingObject3;
					if(thh != null && this.RecordingMode == ETrendRecordingMode.INTERVAL)
					{
						szTaskName = TrendRecordingObject.TREND_INTERVAL_MODE_TASK_NAME;
						// Converts the interval time value and unit into a cycle count for the
						// generated interval task, overwriting the packet's EveryNCycles.
						Utilities.CalculateValueEveryNCycles(thh.IntervalTimeValue, thh.IntervalTimeUnit, out eveyNCycles);
					}
				}

				// Receives either the packet's task and cycle values or the interval-mode
				// replacements.
				AddCodeForPacketToFbInit(method, lmbuilder, packet, szTaskName, eveyNCycles);

				if(packet.Variables != null)
				{
					AddCodeForVariablesToFbInit(method, lmbuilder, packet.Variables);
				}
			}

			// With zero variables no copy loop is generated.
			if(0 < packetData.CountVariables)
			{
				method.AddStatement(null, this.CreateCopyForLoopStatement(lmbuilder, packetData.CountVariables));
			}

			// The register call and remove-handle support are added whether or not a packet
			// exists.
			method.AddStatement(null, this.CreateCallRegisterStatement(lmbuilder, packetData));

			this.AddCodeForSupportRemoveHandle(method, lmbuilder);

			return method;
		}

		/// <summary>
		/// Builds a separate function block, under the stored instance guid, flagged to inhibit
		/// online change and holding constants derived from the packet data.
		/// </summary>
		private void AddFbPreventOnlineChange(ILanguageModelBuilder lmbuilder, ILanguageModel languageModel, ITraceMgrPacket packet, string stFbNameInhibitOnlineChange, PacketData packetData)
		{
			IFunctionBlockBuilder fb = APEnvironment.CreateFunctionBlockBuilder();
			fb.Initialize(lmbuilder, this._trendRecordingLanguageModelData.FbInhibitOnlineChangeInstanceGuid, this._metaObject.ObjectGuid);
			fb.Name = stFbNameInhibitOnlineChange;
			fb.SetInhibitOnlineChange(true);

			ILiteralExpression initMaxNumberOfVariables = lmbuilder.CreateLiteralExpression(null, (long)packetData.MaxNumberOfVariables);

			fb.AddVariableDeclaration(
				null,
				VarFlag.Constant,
				"m_byMaxNumberOfVariables",
				TypeClass.BYTE,
				initMaxNumberOfVariables
			);

			// CountVariables is narrowed to byte before being widened to long, so the literal fits
			// the BYTE declaration.
			ILiteralExpression initCountVariables = lmbuilder.CreateLiteralExpression(null, (long)(byte)packetData.CountVariables);

			fb.AddVariableDeclaration(
				null,
				VarFlag.Constant,
				"m_byCountVariables",
				TypeClass.BYTE,
				initCountVariables
			);

			// packet is passed on unchecked; the count helper reads packet.Variables when the
			// compiler version check holds, so packet must be non-null there.
			this.AddVariableDeclarationCountVariablesToFbPreventOnlineChange(lmbuilder, fb, packet);
			this.AddVariableDeclarationLineSettingToFbPreventOnlineChange(lmbuilder, fb, packet);
			this.AddVariableDeclarationAreaChartToFbPreventOnlineChange(lmbuilder, fb, packet);

			// The function block is added to the language model only after all declarations are in
			// place.
			fb.AddToLanguageModel(null, languageModel);
		}

		/// <summary>
		/// Declares m_iCountVariablesWithDescription only for compiler 3.5.7 or later, counting
		/// variables that implement ITraceMgrVariable4 with a non-empty DescriptionTextID; for
		/// example, three variables where one lacks a description and one is not ITraceMgrVariable4
		/// give 1, and null Variables give 0.
		/// </summary>
		private void AddVariableDeclarationCountVariablesToFbPreventOnlineChange(ILanguageModelBuilder lmbuilder, IFunctionBlockBuilder fb, ITraceMgrPacket packet)
		{
			if(CompilerVersions.GE_V35_7)
			{
				short initCountVariablesWithDescription = 0;
				if(packet.Variables != null)
				{
					for(int i = 0; i < packet.Variables.Length; i++)
					{
						ITraceMgrVariable4 tm4 = packet.Variables[i] as ITraceMgrVariable4;
						if(tm4 != null && !string.IsNullOrEmpty(tm4.DescriptionTextID))
						{
							initCountVariablesWithDescription++;
						}
					}
				}
				
				ILiteralExpression literal = lmbuilder.CreateLiteralExpression(null, (long)initCountVariablesWithDescription);

				fb.AddVariableDeclaration(null,	VarFlag.Constant, "m_iCountVariablesWithDescription", TypeClass.INT, literal);
			}
		}
	}
}
