/*
 * Builds the IEC language-model parts of a trend recording. These are a function block that
 * extends a visualization trend base and holds arrays sized by the variable count, a GVL that
 * holds its instances and constants, and methods that report the object version and the measure
 * slowdown factor. Each builder comes from APEnvironment, is initialized with a GUID plus the
 * owning object GUID, is filled, and is then added to the function block or the language model.
 * Which declarations and attributes are emitted depends on compiler version checks, the visu
 * element base version, the recording mode and whether code is generated for an HMI.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Xml.Schema;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.TrendRecordingObjects.CodeGeneration;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.TrendRecordingObjects
{
	internal sealed partial class TrendRecordingObject : AbstractTrendRecordingObject, ITrendRecordingObject4, IFindReplace3
	{

		/// <summary>
		/// Emits a GetInitializeVersion method whose result is ObjectVersion as a UDINT literal.
		/// Assigning to the variable named like the method sets the IEC return value.
		/// </summary>
		private void AddMethodGetInitializeVersion(ILanguageModelBuilder lmbuilder, IFunctionBlockBuilder fb)
		{
			IMethodBuilder mb = APEnvironment.CreateMethodBuilder();
			mb.Initialize(lmbuilder, _trendRecordingLanguageModelData.FbGetInitializeVersionInstanceGuid, _metaObject.ObjectGuid);
			mb.Name = "GetInitializeVersion";
			mb.SetReturnType(TypeClass.UDINT);
			uint objectVersion = (uint)ObjectVersion;
			mb.AddStatement(null, lmbuilder.CreateAssignmentStatement(null,
				lmbuilder.CreateVariableExpression(null, "GetInitializeVersion"),
				lmbuilder.CreateLiteralExpression(null, objectVersion)));
			fb.AddMethod(mb);
		}

		private void AddMethodGetUpdatableSettings(ILanguageModelBuilder lmbuilder, IFunctionBlockBuilder fb)
		{
			IMethodBuilder mb = APEnvironment.CreateMethodBuilder();
			// The GUID is name-based (UUID version 5), built from the plugin GUID, the object GUID
			// and the method name, so it comes out the same each time this object is regenerated.
			mb.Initialize(lmbuilder, GuidHelper.CreateNameBasedGuid(PLUGIN_GUID, MetaObject.ObjectGuid, "GetUpdatableSettings", GuidHelper.UUIDVersion.Five), _metaObject.ObjectGuid);
			mb.Name = "GetUpdatableSettings";
			mb.AddVariableDeclaration(null, VarFlag.VAR_OUTPUT, "measureSlowdownFactor", TypeClass.UDINT);
			// With a factor set, the output is the parsed factor converted to UDINT, combined by
			// Operator.Rang with the literals 1 and int.MaxValue.
			if (MeasureSlowdownFactorUsed)
			{
				mb.AddStatement(null, lmbuilder.CreateAssignmentStatement(null, 
					lmbuilder.CreateVariableExpression(null, "measureSlowdownFactor"),
					lmbuilder.CreateOperatorExpression(null, Operator.Rang, new List<IExpression>
					{
						lmbuilder.CreateLiteralExpression(null, 1L),
						MeasureSlowdownFactorExprWithPosition(lmbuilder),
						lmbuilder.CreateLiteralExpression(null, int.MaxValue)
					})));
			}
			else
			{
				// Without a factor, the output is fixed at 1.
				mb.AddStatement(null, lmbuilder.CreateAssignmentStatement(null,
					lmbuilder.CreateVariableExpression(null, "measureSlowdownFactor"),
					lmbuilder.CreateLiteralExpression(null, 1L)));
			}
			fb.AddMethod(mb);
		}

		private bool MeasureSlowdownFactorUsed
		{
			get
			{
				// Only a null or empty string counts as unused; any other text, whitespace
				// included, is parsed as an expression.
				return !string.IsNullOrEmpty(_measureSlowdownFactor);
			}
		}

		private IExpression MeasureSlowdownFactorExprWithPosition(ILanguageModelBuilder lmbuilder)
		{
			System.Diagnostics.Debug.Assert(lmbuilder != null, "lmbuilder != null");

			// The doubled braces are format escapes, so a factor of "5" becomes the text "{p 10}5"
			// before parsing.
			IExpression measureSlowdownUdintExpr = lmbuilder.ParseExpression(
				string.Format("{{p {0}}}{1}", 10, _measureSlowdownFactor));

			// The parsed expression is wrapped in an ANYNUM to UDINT conversion so that the output
			// variable's type matches.
			return lmbuilder.CreateConversionExpression(null, TypeClass.ANYNUM, TypeClass.UDINT, measureSlowdownUdintExpr);
		}

		private void AddGvlToLanguageModel(ILanguageModelBuilder lmbuilder, ILanguageModel languageModel, bool bCodegenerationForHMI, string stFbName, string stFbNameInhibitOnlineChange, int iCountVariables, string stPacketName)
		{
			IGVLBuilder2 gvlbuilder = APEnvironment.CreateGVLBuilder();
			gvlbuilder.Initialize(lmbuilder, _metaObject.ObjectGuid, _metaObject.ObjectGuid);
			gvlbuilder.Name = GetGvlName(_metaObject.Name);
			// For HMI code generation, the function block instances, init slot, signature flag and
			// attributes are skipped, and only the constants and the online-change detection
			// variable are declared.
			if (!bCodegenerationForHMI)
			{
				// Define attribute DataSourceIgnore only if IEC is pre 3.5.17.0.
				if (!CompilerVersions.GE_V35_17)
				{
					// The attribute is added immediately before each instance declaration it
					// belongs with.
					gvlbuilder.AddAttribute(null, VarFlag.VAR_GLOBAL, "DataSourceIgnore");
				}
				// Instance names derive from the object name: for "Trend1" they are
				// g_TrendRecording_Trend1 and g_TrendRecording_Trend1_InhibitOnlineChange.
				gvlbuilder.AddVariableDeclaration(null, VarFlag.VAR_GLOBAL, string.Format("g_TrendRecording_{0}", _metaObject.Name), stFbName);
				// Define attribute DataSourceIgnore only if IEC is pre 3.5.17.0.
				if (!CompilerVersions.GE_V35_17)
				{
					gvlbuilder.AddAttribute(null, VarFlag.VAR_GLOBAL, "DataSourceIgnore");
				}
				gvlbuilder.AddVariableDeclaration(null, VarFlag.VAR_GLOBAL, string.Format("g_TrendRecording_{0}_InhibitOnlineChange", _metaObject.Name), stFbNameInhibitOnlineChange);
			}
			gvlbuilder.AddVariableDeclaration(null, VarFlag.CONSTANT | VarFlag.VAR_GLOBAL, "g_iCountVariables", TypeClass.INT, lmbuilder.CreateLiteralExpression(null, iCountVariables));
			// The STRING length is the packet name length plus one, e.g. "Pkt" gives STRING(4).
			gvlbuilder.AddVariableDeclaration(null, VarFlag.CONSTANT | VarFlag.VAR_GLOBAL, "g_sPacketName", string.Format("STRING({0})", stPacketName.Length + 1), lmbuilder.CreateLiteralExpression(null, stPacketName));
			if (CompilerVersions.GE_V35_11_20)
			{
				// The variable name embeds ObjectVersion, e.g. version 3 gives g_ocdetection_3, so
				// a version change produces a differently named global.
				gvlbuilder.AddVariableDeclaration(null, VarFlag.VAR_GLOBAL, string.Format("g_ocdetection_{0}", ObjectVersion), TypeClass.BOOL);
			}
			if (!bCodegenerationForHMI)
			{
				gvlbuilder.SetGlobalInitSlot("60000");
				gvlbuilder.SetSignatureFlag(SignatureFlag.ForceSignature);
				// Define attribute DataSourceForceSignature only if IEC is pre 3.5.17.0.
				if (!CompilerVersions.GE_V35_17)
				{
					gvlbuilder.AddAttribute("DataSourceForceSignature");
				}
				gvlbuilder.AddAttribute("TrendRecording");
				string stObjectGuid = _metaObject.ObjectGuid.ToString();
				// Braces are stripped from the GUID text before it is used as an attribute value.
				stObjectGuid = stObjectGuid.Replace("{", string.Empty).Replace("}", string.Empty);
				// Define attribute DataSourceLanguageModelProvider only if IEC is pre 3.5.17.0.
				if (!CompilerVersions.GE_V35_17)
				{
					gvlbuilder.AddAttribute("DataSourceLanguageModelProvider", stObjectGuid);
				}
			}
			gvlbuilder.AddToLanguageModel(null, languageModel);
		}

		/// <summary>
		/// Returns the builder without adding it to any model, so the caller must add methods and
		/// attach it.
		/// </summary>
		private IFunctionBlockBuilder CreateFbForLanguageModel(ILanguageModelBuilder lmbuilder, string stFbName, string stApplication, int iCountVariables)
		{
			IFunctionBlockBuilder fb = APEnvironment.CreateFunctionBlockBuilder();
			fb.Initialize(lmbuilder, _trendRecordingLanguageModelData.FbInstanceGuid, _metaObject.ObjectGuid);
			fb.Name = stFbName;

			fb.SetExtends(null, "VisuTrendStorageAccess", "TrendFbTrendRecordingLocal");

			// Both arrays run 0..iCountVariables, giving one element more than the count, e.g. 4
			// variables give 5 elements.
			fb.AddVariableDeclaration(null, VarFlag.PRIVATE, "arrItfTraceMgrVariables", string.Format("ARRAY [0..{0}] OF VisuTrendStorageAccess.ITraceMgrVariable", iCountVariables));
			fb.AddVariableDeclaration(null, VarFlag.PRIVATE, "arrTraceMgrVariablesImpl", string.Format("ARRAY [0..{0}] OF VisuTrendStorageAccess.VisuFbTraceMgrVariable", iCountVariables));
			fb.AddVariableDeclaration(null, VarFlag.PRIVATE, "sApplicationForTraceRecording", string.Format("STRING({0})", stApplication.Length + 1), lmbuilder.CreateLiteralExpression(null, stApplication));
			fb.AddVariableDeclaration(null, VarFlag.PRIVATE, "traceMgrPacket", "VisuTrendStorageAccess.VisuFbTraceMgrPacket");
			// for these variables use the defined trendLanguageModel version >= 3.5.14.0
			if (CompilerVersions.GE_V35_14)
			{
				fb.AddVariableDeclaration(null, VarFlag.PRIVATE, "gradientStru", "VisuTrendStorageAccess.VisuFbTraceGradientColor");
			}
			// for these variables use the defined trendLanguageModel version >= 4.1.0.0
			if (Utilities.GetCurrentVisuElemBaseVersion() >= new Version(4, 1, 0, 0) && RecordingMode == ETrendRecordingMode.ETrendRecording_Cyclic)
			{
				fb.AddVariableDeclaration(null, VarFlag.PRIVATE, "TaskInfo", "VisuTrendStorageAccess.CmpIecTask.Task_Info2");
				fb.AddVariableDeclaration(null, VarFlag.PRIVATE, "szTaskName", TypeClass.STRING);
				fb.AddVariableDeclaration(null, VarFlag.PRIVATE, "szTaskGroupName", TypeClass.STRING);
				fb.AddVariableDeclaration(null, VarFlag.PRIVATE, "pApp", "POINTER TO VisuTrendStorageAccess.CmpIecTask.CmpApp.APPLICATION");
			}

			return fb;
		}

		/// <summary>
		/// Derives the GUID with the same name-based scheme used for GetUpdatableSettings, keyed by
		/// "FB_Exit", and removes the language model stored under it.
		/// </summary>
		private void RemoveMethodFbExit()
		{
			string FB_EXIT = "FB_Exit";
			Guid guidFbExit = GuidHelper.CreateNameBasedGuid(PLUGIN_GUID, MetaObject.ObjectGuid, FB_EXIT, GuidHelper.UUIDVersion.Five);
			APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(MetaObject.ProjectHandle, guidFbExit);
		}

		private bool CheckIfMulticoreIsSupported()
		{
			// Multicore support is read from the target settings of the owning device; the result
			// is false when no owning device is found or it cannot be read.
			IMetaObjectStub deviceMetaStub = APEnvironment.ObjectMgrUtilities.FindOwningObject(_metaObject.ProjectHandle, _metaObject.ObjectGuid, typeof(IDeviceObject));
			if (deviceMetaStub != null)
			{
				Guid guidDevice = deviceMetaStub.ObjectGuid;
				IMetaObject metaDevice = APEnvironment.ObjectMgr.GetObjectToRead(MetaObject.ProjectHandle, guidDevice);
				if (metaDevice != null)
				{
					// Target settings are looked up by the device identification without
					// simulation.
					ITargetSettings ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById((metaDevice.Object as IDeviceObject5).DeviceIdentificationNoSimulation);
					return LocalTargetSettings.SupportMulticore.GetBoolValue(ts);
				}
			}
			return false;
		}

	}

}
