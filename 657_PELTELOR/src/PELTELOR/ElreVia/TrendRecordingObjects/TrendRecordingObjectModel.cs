using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Xml.Serialization;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.ApplicationObject;
using ChecksumTools;
using PELTELOR.ElreVia.Core.Compilation;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceIdentification;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.LibraryManagement;
using PELTELOR.ElreVia.MessageService;
using PELTELOR.ElreVia.ObjectManager;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.RuntimeStorage;
using PELTELOR.ElreVia.TaskConfigUtilities;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.TrendRecordingObjects.CodeGeneration;

namespace PELTELOR.ElreVia.TrendRecordingObjects
{
	internal sealed partial class TrendRecordingObject : AbstractTrendRecordingObject
	{
		private void AddSingleVariableActivateWarningdd(
			IMethodBuilder fbInitMethod, ILanguageModelBuilder lmbuilder,
			VisuFbTraceMgrVariableAssignmentBuilder traceMgrVariableAssignmentBuilder,
			int i, ITraceMgrVariable variable, ITraceMgrVariable2 variable2)
		{
			// The compiler version decides which warning flag is written: from 3.5.14 it is the
			// minimum-warning flag, otherwise the maximum-warning flag. m_rMinWarningArea is
			// assigned in both cases, cast to Double.
			if (CompilerVersions.GE_V35_14)
			{
				fbInitMethod.AddStatement(null, (IStatement) traceMgrVariableAssignmentBuilder.CreateAssignment(i, "m_xActivateMinWarning",
						lmbuilder.CreateLiteralExpression(null, variable.ActivateMinWarning)));
			}
			else
			{
				fbInitMethod.AddStatement(null, (IStatement) traceMgrVariableAssignmentBuilder.CreateAssignment(i, "m_xActivateMaxWarning",
						lmbuilder.CreateLiteralExpression(null, variable.ActivateMaxWarning)));
			}
			fbInitMethod.AddStatement(null, (IStatement) traceMgrVariableAssignmentBuilder.CreateAssignment(i, "m_rMinWarningArea",
				lmbuilder.CreateLiteralExpression(null, (Double) variable.MinWarningArea)));

			// A named style colour from the second interface wins over the plain MinColor value.
			// The plain value is emitted as a DWORD literal in base 16.
			if (variable2 != null && null != variable2.MinStyleColor)
			{
				AddStyleColorAssignment(lmbuilder, traceMgrVariableAssignmentBuilder, fbInitMethod, variable2.MinStyleColor, "arrTraceMgrVariablesImpl", i, "m_diMinColor");
			}
			else
			{
				IExpression value = lmbuilder.CreateLiteralExpression(null, (UInt32) variable.MinColor, TypeClass.DWord, 16);
				// From 3.5.8 the DWORD literal is wrapped in a DWORD-to-DINT conversion, so the
				// value assigned to m_diMinColor is a DINT expression rather than a raw DWORD.
				if (CompilerVersions.GE_V35_8)
				{
					value = lmbuilder.CreateConversionExpression(null, TypeClass.DWord, TypeClass.DInt, value);
				}
				fbInitMethod.AddStatement(null, (IStatement) traceMgrVariableAssignmentBuilder.CreateAssignment(i, "m_diMinColor",
					value));
			}
		}

		private void AddSingleVariableNamesAndYAxis(
			IMethodBuilder fbInitMethod, ILanguageModelBuilder lmbuilder,
			VisuFbTraceMgrVariableAssignmentBuilder traceMgrVariableAssignmentBuilder,
			int i, ITraceMgrVariable4 variable4)
		{
			// Nothing is emitted unless both the 3.5.7 compiler check passes and the fourth
			// variable interface is available. The display-name flag is always included inside the
			// guarded sequence.
			if (CompilerVersions.GE_V35_7 && variable4 != null)
			{
				var conditionTarget = lmbuilder.CreateCompoAccessExpression(null, lmbuilder.CreateVariableExpression(null, "VisuTrendStorageAccess"),
					lmbuilder.CreateVariableExpression(null, "_TRACEMANAGERUTILS_VERSION_LARGEROREQUAL_3_5_7_0_"));
				var condition = lmbuilder.CreateVariableReference(null, conditionTarget);
				var cond = lmbuilder.CreateDefinedExpression(null, condition);

				var then = lmbuilder.CreateSequenceStatement(null);

				//1998346: DescriptionTextID must be first, so translation file can be generated.
				if (!string.IsNullOrEmpty(variable4.DescriptionTextID))
				{
					then.AddStatement(traceMgrVariableAssignmentBuilder.CreateAssignment(i, "m_sDescriptionTextID", 
						lmbuilder.CreateLiteralExpression(null, variable4.DescriptionTextID)));
				}

				then.AddStatement(traceMgrVariableAssignmentBuilder.CreateAssignment(i, "m_xDisplayVariableName",
					lmbuilder.CreateLiteralExpression(null, variable4.DisplayVariableName)));

				var attachedYAxis = variable4.AttachedYAxis;
				// The Y-axis binding is not a plain assignment but a call to SetYAxisDescription
				// on element i. Its named argument wsYAxisDescription receives the axis name as a
				// WString literal, and the call is skipped for null or empty names.
				if (!string.IsNullOrEmpty(attachedYAxis))
				{
					var yAxisDescriptionCall = new List<IAssignmentExpression>()
					{
						lmbuilder.CreateAssignmentExpression(null, lmbuilder.CreateVariableExpression(null, "wsYAxisDescription"),
						lmbuilder.CreateLiteralExpression(null, attachedYAxis, TypeClass.WString))
					};
					then.AddStatement(traceMgrVariableAssignmentBuilder.CreateMethodCall(i, "SetYAxisDescription", yAxisDescriptionCall));
				}			

				var pragmaIfStatement = lmbuilder.CreatePragmaIfStatement(null, cond, then);
				fbInitMethod.AddStatement(null, pragmaIfStatement);
			}
		}

		private void AddSingleVariableLineConfiguration(
			IMethodBuilder fbInitMethod, ILanguageModelBuilder lmbuilder,
			VisuFbTraceMgrVariableAssignmentBuilder traceMgrVariableAssignmentBuilder,
			int i, ITraceMgrVariable5 variable5)
		{
			if (CompilerVersions.GE_V35_8 && null != variable5)
			{
				if (variable5.LineStyle != EPenStyle.eSolid ||
					variable5.LineWidth > 1)
				{
					var conditionTarget = lmbuilder.CreateCompoAccessExpression(null, lmbuilder.CreateVariableExpression(null, "VisuTrendStorageAccess"),
						lmbuilder.CreateVariableExpression(null, "_TRACEMANAGERUTILS_VERSION_LARGEROREQUAL_3_5_8_0_"));
					var condition = lmbuilder.CreateVariableReference(null, conditionTarget);
					var cond = lmbuilder.CreateDefinedExpression(null, condition);

					var then = lmbuilder.CreateSequenceStatement(null);

					if (variable5.LineStyle != EPenStyle.eSolid)
					{
						then.AddStatement(traceMgrVariableAssignmentBuilder.CreateAssignment(i, "m_eLineStyle",
							lmbuilder.CreateLiteralExpression(null, (int) variable5.LineStyle)));
					}
					if (variable5.LineWidth > 1)
					{
						then.AddStatement(traceMgrVariableAssignmentBuilder.CreateAssignment(i, "m_usiLineWidth",
							lmbuilder.CreateLiteralExpression(null, variable5.LineWidth)));
					}

					var pragmaIfStatement = lmbuilder.CreatePragmaIfStatement(null, cond, then);
					fbInitMethod.AddStatement(null, pragmaIfStatement);
				}
			}
		}

		private void AddSingleVariableCurveConfiguration(
			IMethodBuilder fbInitMethod, ILanguageModelBuilder lmbuilder,
			VisuFbTraceMgrVariableAssignmentBuilder traceMgrVariableAssignmentBuilder,
			int i, ITraceMgrVariable7 variable7 )
		{
			if (CompilerVersions.GE_V35_14 && null != variable7)
			{
				var conditionTarget = lmbuilder.CreateCompoAccessExpression(null, lmbuilder.CreateVariableExpression(null, "VisuTrendStorageAccess"),
					lmbuilder.CreateVariableExpression(null, "_TRACEMANAGERUTILS_VERSION_LARGEROREQUAL_3_5_14_0_"));
				var condition = lmbuilder.CreateVariableReference(null, conditionTarget);
				var cond = lmbuilder.CreateDefinedExpression(null, condition);

				var then = lmbuilder.CreateSequenceStatement(null);

				then.AddStatement(traceMgrVariableAssignmentBuilder.CreateAssignment(i, "m_eCurveType",
					lmbuilder.CreateLiteralExpression(null, (int) variable7.CurveType)));

				AddSingleVariableCurveColor(lmbuilder, traceMgrVariableAssignmentBuilder, variable7, i, then);

				// Gradient settings are generated only for the gradient filling type, even though
				// the colour assignments above apply to every filling type.
				if (EFillingType.gradient == variable7.CurveAreaFillingType)
				{
					AddSingleVariableCurveGradient(lmbuilder, traceMgrVariableAssignmentBuilder, variable7, i, then);
				}

				var pragmaIfStatement = lmbuilder.CreatePragmaIfStatement(null, cond, then);
				fbInitMethod.AddStatement(null, pragmaIfStatement);
			}
		}

		private void AddSingleVariableCurveColor(
			ILanguageModelBuilder lmbuilder, VisuFbTraceMgrVariableAssignmentBuilder traceMgrVariableAssignmentBuilder,
			ITraceMgrVariable7 variable7, int i, ISequenceStatement2 seqThen)
		{
			//Only for compatbility with previous versions we create the assignment if the value is anything other than none.
			if (EFillingType.none != variable7.CurveAreaFillingType )
			{
				seqThen.AddStatement(traceMgrVariableAssignmentBuilder.CreateAssignment(i, "m_eFillingType",
					lmbuilder.CreateLiteralExpression(null, (int) variable7.CurveAreaFillingType)));
			}
			if (variable7.CurveAreaUseFillColor && null != variable7.CurveAreaFillStyleColor)
			{
				seqThen.AddStatement(AddStyleColorAssignment(lmbuilder, traceMgrVariableAssignmentBuilder, variable7.CurveAreaFillStyleColor,
					"arrTraceMgrVariablesImpl", i, "m_diFillingColor"));
			}
			else
			{
				// Without a usable fill colour, the fill falls back to the same element's
				// m_diGraphColor. That reference is built as source text and parsed by
				// GetExpression, so for i = 2 the text is
				// arrTraceMgrVariablesImpl[2].m_diGraphColor;.
				var value = string.Format("arrTraceMgrVariablesImpl[{0}].m_diGraphColor;", i);
				seqThen.AddStatement(traceMgrVariableAssignmentBuilder.CreateAssignment(i, "m_diFillingColor",
					GetExpression(value)));
			}
			// An alpha of 255 is treated as the default and emitted nowhere. Any other value, for
			// example 128, is written to m_iFillingAlpha.
			if (255 != variable7.CurveAreaFillAlphaColor)
			{
				seqThen.AddStatement(traceMgrVariableAssignmentBuilder.CreateAssignment(i, "m_iFillingAlpha",
					lmbuilder.CreateLiteralExpression(null, variable7.CurveAreaFillAlphaColor)));
			}
		}

		private void AddSingleVariableCurveGradient(
			ILanguageModelBuilder lmbuilder, VisuFbTraceMgrVariableAssignmentBuilder traceMgrVariableAssignmentBuilder,
			ITraceMgrVariable7 variable7, int i, ISequenceStatement2 seqThen)
		{
			// The statements fill the generated struct gradientStru field by field, and the
			// finished struct is assigned to m_gradient at the end. That last assignment therefore
			// has to come after all the field assignments.
			var gradientBuilder = new VisuFbTraceMgrGradientAssignmentBuilder("gradientStru", lmbuilder);

			// A single named style colour object is reused for Color1, Color2 and the brightness
			// colour. Its fallback colour and canonical name are reset before each
			// AddStyleColorAssignment call.
			var fb = (INamedStyleColor2) APEnvironment.CreateNamedStyleColor();
			fb.SetFallbackColor(System.Drawing.Color.FromArgb(variable7.CurveAreaFillGradient.Color1));			
			// NamedColor1 is treated as an object array whose element 1 holds the canonical name.
			// When that element is absent, the object's own ToString result is used as the name
			// instead.
			if (null != variable7.CurveAreaFillGradient.NamedColor1 && 
				((object[]) variable7.CurveAreaFillGradient.NamedColor1)[1] != null)
			{
				fb.SetCanonicalName((string) ((object[]) variable7.CurveAreaFillGradient.NamedColor1)[1]);
			}
			else
			{
				fb.SetCanonicalName(fb.ToString());
			}
			seqThen.AddStatement(AddStyleColorAssignment(lmbuilder, gradientBuilder, fb, "diColor1",
				TypeClass.DInt));
			// The transparency byte is the top eight bits of the ARGB value. For example,
			// 0x80FF0000 masked with 0xFF000000 and shifted right by 24 gives 0x80, which is 128.
			seqThen.AddStatement(gradientBuilder.CreateAssignment("bTranspColor1",
				lmbuilder.CreateLiteralExpression(null, (UInt64) ((variable7.CurveAreaFillGradient.Color1 & unchecked((UInt32) 0xFF000000)) >> 24))));

			fb.SetFallbackColor(System.Drawing.Color.FromArgb(variable7.CurveAreaFillGradient.Color2));
			if (null != variable7.CurveAreaFillGradient.NamedColor2 &&
				((object[]) variable7.CurveAreaFillGradient.NamedColor2)[1] != null)
			{
				fb.SetCanonicalName((string) ((object[]) variable7.CurveAreaFillGradient.NamedColor2)[1]);
			}
			else
			{
				fb.SetCanonicalName(fb.ToString());
			}
			seqThen.AddStatement(AddStyleColorAssignment(lmbuilder, gradientBuilder,  fb, "diColor2",
				TypeClass.DInt));
			seqThen.AddStatement(gradientBuilder.CreateAssignment("bTranspColor2",
				lmbuilder.CreateLiteralExpression(null, (UInt64) ((variable7.CurveAreaFillGradient.Color2 & unchecked((UInt32) 0xFF000000)) >> 24))));

			seqThen.AddStatement(gradientBuilder.CreateAssignment("iAngle",
				lmbuilder.CreateLiteralExpression(null, variable7.CurveAreaFillGradient.Angle)));

			seqThen.AddStatement(gradientBuilder.CreateAssignment("iCenterX",
				lmbuilder.CreateLiteralExpression(null, variable7.CurveAreaFillGradient.CenterX)));

			seqThen.AddStatement(gradientBuilder.CreateAssignment("iCenterY",
				lmbuilder.CreateLiteralExpression(null, variable7.CurveAreaFillGradient.CenterY)));

			seqThen.AddStatement(gradientBuilder.CreateAssignment("eGradientType",
				lmbuilder.CreateLiteralExpression(null, variable7.CurveAreaFillGradient.GradientType)));

			// The literal written to xUseTwoColors is true exactly when UseTwoColors equals 0.
			seqThen.AddStatement(gradientBuilder.CreateAssignment("xUseTwoColors",
				lmbuilder.CreateLiteralExpression(null, 0 == variable7.CurveAreaFillGradient.UseTwoColors)));

			fb.SetFallbackColor(System.Drawing.Color.FromArgb(variable7.CurveAreaFillGradient.ColorBrightness));
			if (null != variable7.CurveAreaFillGradient.NamedColorBrightness &&
				((object[]) variable7.CurveAreaFillGradient.NamedColorBrightness)[1] != null)
			{
				fb.SetCanonicalName((string) ((object[]) variable7.CurveAreaFillGradient.NamedColorBrightness)[1]);
			}
			else
			{
				fb.SetCanonicalName(fb.ToString());
			}
			// The brightness colour is assigned as a DWORD, unlike the two gradient colours, which
			// are assigned as DINT.
			seqThen.AddStatement(AddStyleColorAssignment(lmbuilder, gradientBuilder, fb, "dwColorBrightness",
				TypeClass.DWord));

			seqThen.AddStatement(traceMgrVariableAssignmentBuilder.CreateAssignment(i, "m_gradient",
				GetExpression("gradientStru")));
		}

		private void AddCodeForSupportRemoveHandle(IMethodBuilder fbInitMethod, ILanguageModelBuilder lmbuilder)
		{
			//optionally create code if object supports remove handling
			try
			{
				// Reading RemoveHandle from the object's target settings can throw. Any exception,
				// from this point or while building the statements, is caught below, and then no
				// remove-handle statement is added to the init method.
				var targetsettings = new Targetsettings(MetaObject);
				int supportRemove = targetsettings.RemoveHandle;
				var varyCompo = lmbuilder.CreateCompoAccessExpression(null, lmbuilder.CreateVariableExpression(null, "VisuTrendStorageAccess"),
					lmbuilder.CreateVariableExpression(null, "g_SupportRemoveHandle"));
				var varAccEx = lmbuilder.CreateLiteralExpression(null, supportRemove);
				var exprStat = lmbuilder.CreateAssignmentStatement(null, varyCompo, varAccEx);
				// The same compo-access expression serves both as the assignment target and as the
				// defined-check. As a result, g_SupportRemoveHandle is assigned only when the
				// library declares it.
				var condition = lmbuilder.CreateVariableReference(null, varyCompo);
				var cond = lmbuilder.CreateDefinedExpression(null, condition);

				var then = lmbuilder.CreateSequenceStatement(null);
				then.AddStatement(exprStat);
				var pragmaIfStatement = lmbuilder.CreatePragmaIfStatement(null, cond, then);
				fbInitMethod.AddStatement(null, pragmaIfStatement);
			}
			catch { } //fail silently if we can't determine the definition of the current object
		}

		private Int64 ObjectVersion
		{
			get
			{
				// Each read creates a fresh binary archive writer and recomputes the checksum of
				// the archived object content. The value therefore follows the object's current
				// state rather than a cached number.
				var archiveWriter = APEnvironment.CreateBinaryArchiveWriter();
				return ObjectContentChecksum.CalculateObjectChecksum(this._metaObject.Object as IArchivable, archiveWriter, null);
			}
		}

		private UInt64 GetMaxFileSizeInKB(IStorageSizeLimit storageSizeLimit)
		{
			var maxFileSizeInKB = storageSizeLimit.Size;
			var unit = storageSizeLimit.Unit;
			// Sizes are normalised to kilobytes using factors of 1024. For example, 2 MB becomes
			// 2048 and 1500 Byte becomes 1 through integer division. Any unit without a case,
			// including a kilobyte unit, is returned unchanged.
			switch (unit)
			{
				case StorageSizeUnit.Byte:
					maxFileSizeInKB /= 1024;
					break;
				case StorageSizeUnit.MB:
					maxFileSizeInKB *= 1024;
					break;
				case StorageSizeUnit.GB:
					maxFileSizeInKB *= 1024 * 1024;
					break;
				case StorageSizeUnit.TB:
					// The product 1024 * 1024 * 1024 is an int constant of 1073741824 before it
					// multiplies the size.
					maxFileSizeInKB *= 1024 * 1024 * 1024;
					break;
			}

			return maxFileSizeInKB;
		}

		/// <summary>
		/// Return the maximum number of records that should be logged before a new file is opened.
		/// </summary>
		/// <remarks>
		/// Record number is calculated based on a maximum database size or max file size limit.
		/// Which limit exactly is calculated depends on the FileLimit type.
		/// </remarks>
		/// <param name="trendRecordingObject">Trendrecording to gather extra information for record count calculation</param>
		/// <returns>Maximum number of records</returns>
		private UInt32 DetermineMaxRecordCount(ITrendRecordingObject2 trendRecordingObject)
		{
			// Zero is the result for a missing limit, for NoLimit, for a limit object that does
			// not implement the interface its type announces, and for any unlisted limit type.
			var maxRecordCount = 0U;

			var fileLimit = trendRecordingObject.Limit;
			if (fileLimit == null)
			{
				return maxRecordCount;
			}
			
			switch (fileLimit.Type)
			{
				case FileLimit.NoLimit:
					break;
				case FileLimit.Records:
					if (fileLimit is ICountRecordsLimit)
					{
						// The record count is cast straight to UInt32.
						maxRecordCount = (UInt32)((ICountRecordsLimit)fileLimit).CountRecords;
					}
					break;
				case FileLimit.Size:
					if (fileLimit is IStorageSizeLimit)
					{
						maxRecordCount = DetermineMaxRecordCountFileLimitSize(trendRecordingObject, (IStorageSizeLimit)fileLimit);
					}
					break;
			}

			return maxRecordCount;
		}

		private UInt32 DetermineMaxRecordCountFileLimitSize(ITrendRecordingObject2 trendRecordingObject, IStorageSizeLimit storageSizeLimit)
		{
			var maxRecords = 0U;

			// The file size is raised to at least MINIMUM_FILE_SIZE_KB before use, so a size limit
			// that converts to 0 KB still gets the minimum.
			var maxFileSizeInKB = Math.Max(GetMaxFileSizeInKB(storageSizeLimit), MINIMUM_FILE_SIZE_KB);
			var maxVariableCount = trendRecordingObject.MaxNumberOfVariables;
			var initialDatabaseSize = INITIAL_DATABASE_SIZE_KB;
			// A variable count of zero leaves the result at 0, which avoids computing bytes per
			// record for an empty record.
			if (maxFileSizeInKB != 0 && maxVariableCount != 0)
			{
				var countRecordsPerKB = CalculateCountRecordsPerKB(CalculateBytesPerRecord(maxVariableCount));
				// The fixed initial database size is subtracted from the file size, and only the
				// remaining kilobytes are multiplied by the records that fit in one KB. The
				// product is then cast to UInt32.
				maxRecords = (UInt32)((maxFileSizeInKB - initialDatabaseSize) * countRecordsPerKB);
			}

			return maxRecords;
		}
	}
}
