/*
 * Works out file size limits for a trend recording and builds the language model statements that
 * register it at runtime. Both size methods read the recording's configured limit;
 * DetermineMaxLimitSize gives bytes for storage-size limits only, while DetermineMaxFileSize gives
 * kilobytes for every limit kind. The copy loop fills arrItfTraceMgrVariables from
 * arrTraceMgrVariablesImpl, and the register call passes that array by reference. In the generated
 * code the loop must therefore run before the call.
 */
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Attributes;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Platform;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.MessageService;
using PELTELOR.ElreVia.RuntimeStorage;
using PELTELOR.ElreVia.TargetSettings;
using PELTELOR.ElreVia.TaskConfiguration;
using PELTELOR.ElreVia.TrendRecordingObjects.CodeGeneration;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TrendRecordingObjects
{
	internal sealed partial class TrendRecordingObject : AbstractTrendRecordingObject, ITrendRecordingObject4, ITrendRecordingObject3, ITrendRecordingObject2, PELTELOR.ElreVia.Core.Objects.IObject, PELTELOR.ElreVia.Core.Objects.IGenericObject, PELTELOR.ElreVia.Core.Objects.IArchivable, ICloneable, IComparable, ILanguageModelProvider, ILanguageModelProviderWithDependencies, IStructuredLanguageModelProvider, PELTELOR.ElreVia.Core.Objects.IFindReplace3, PELTELOR.ElreVia.Core.Objects.IFindReplace2, PELTELOR.ElreVia.Core.Objects.IFindReplace
	{
		/// <summary>
		/// Returns 0 unless the limit is a storage-size limit. Otherwise it raises the configured
		/// kilobytes to at least MINIMUM_FILE_SIZE_KB and converts them to bytes, so a 500 KB limit
		/// gives 512000.
		/// </summary>
		private ulong DetermineMaxLimitSize(ITrendRecordingObject2 trendRecordingObject)
		{
			ulong num = (ulong)0;
			IFileLimit limit = trendRecordingObject.Limit;
			if (limit != null && limit.Type == FileLimit.StorageSize)
			{
				IStorageSizeLimit maxSizeInKb = limit as IStorageSizeLimit;
				if (maxSizeInKb != null)
				{
					// The minimum is applied here but not in the StorageSize case of
					// DetermineMaxFileSize, so the two methods can disagree for very small limits.
					num = Math.Max(GetMaxFileSizeInKB(maxSizeInKb), MINIMUM_FILE_SIZE_KB);
					num = num * (ulong)1024;
				}
			}
			return num;
		}

		/// <summary>
		/// Returns kilobytes. A null limit, or a limit object that doesn't implement the interface
		/// matching its Type, gives 0. Unlimited gives ulong.MaxValue.
		/// </summary>
		private ulong DetermineMaxFileSize(ITrendRecordingObject2 trendRecordingObject)
		{
			ulong num = (ulong)0;
			IFileLimit limit = trendRecordingObject.Limit;
			if (limit != null)
			{
				FileLimit type = limit.Type;
				switch (type)
				{
					case FileLimit.RecordCount:
					{
						ICountRecordsLimit iCountRecordsLimit = limit as ICountRecordsLimit;
						if (iCountRecordsLimit == null)
						{
							break;
						}
						// Bytes per record depend only on MaxNumberOfVariables, not on how many
						// variables are actually recorded.
						uint dWord = TrendRecordingObject.CalculateBytesPerRecord(trendRecordingObject.MaxNumberOfVariables);
						if (!TrendRecordingObjects.CodeGeneration.CompilerVersions.GE_V35_10)
						{
							// Integer records per KB. This is 0 whenever a record is larger than
							// 1024 bytes, which is why the next line falls back to multiplying.
							ulong num1 = (ulong)(1024 / dWord);
							// Adds a fixed 171 KB base. For example, 100 bytes per record gives 10
							// per KB, so 1000 records give 171 + 100 = 271. With 2048 bytes per
							// record and 10 records, the result is 171 + 20480 / 1024 = 191.
							ulong num2 = (num1 != 0 ? (ulong)(171 + (ulong)iCountRecordsLimit.CountRecords / num1) : (ulong)(171 + (ulong)iCountRecordsLimit.CountRecords * dWord / 1024));
							num = num2;
							break;
						}
						else
						{
							// Newer compilers use a fractional records-per-KB value and
							// INITIAL_DATABASE_SIZE_KB as the base. The sum is truncated when cast
							// to ulong.
							double num3 = TrendRecordingObject.CalculateCountRecordsPerKB(dWord);
							ulong num4 = (ulong)(TrendRecordingObject.INITIAL_DATABASE_SIZE_KB + (ulong)iCountRecordsLimit.CountRecords / num3);
							num = num4;
							break;
						}
					}
					case FileLimit.StorageSize:
					{
						IStorageSizeLimit storageSizeLimit = limit as IStorageSizeLimit;
						if (storageSizeLimit == null)
						{
							break;
						}
						// Unlike DetermineMaxLimitSize, this passes the configured kilobytes
						// through without the minimum and without conversion to bytes.
						num = this.GetMaxFileSizeInKB(storageSizeLimit);
						break;
					}
					default:
					{
						// Any limit kind not handled above leaves the result at 0.
						if (type != FileLimit.Unlimited)
						{
							break;
						}
						num = ulong.MaxValue;
						break;
					}
				}
			}
			return num;
		}

		/// <summary>
		/// Builds a call to RegisterTrendRecording2 with named inputs and no outputs. The trace
		/// packet, variable array and application name are passed as variable references or
		/// pointers, while sizes and limits are baked in as literals from packetData. This object's
		/// Key becomes the buffer size manager key.
		/// </summary>
		private IStatement CreateCallRegisterStatement(ILanguageModelBuilder lmbuilder, TrendRecordingObject.PacketData packetData)
		{
			List<IAssignmentExpression> assignmentExpressions = new List<IAssignmentExpression>()
			{
				lmbuilder.CreateAssignmentExpression(null, lmbuilder.CreateVariableExpression(null, "itfTraceMgrPacket"), lmbuilder.CreateVariableExpression(null, "traceMgrPacket")),
				lmbuilder.CreateAssignmentExpression(null, lmbuilder.CreateVariableExpression(null, "pArrItfTraceMgrVariables"), lmbuilder.CreateOperatorExpression(null, Operator.Ref, lmbuilder.CreateVariableExpression(null, "arrItfTraceMgrVariables"))),
				lmbuilder.CreateAssignmentExpression(null, lmbuilder.CreateVariableExpression(null, "iCountVariables"), lmbuilder.CreateLiteralExpression(null, (long)packetData.CountVariables)),
				lmbuilder.CreateAssignmentExpression(null, lmbuilder.CreateVariableExpression(null, "psApplication"), lmbuilder.CreateOperatorExpression(null, Operator.Ref, lmbuilder.CreateVariableExpression(null, "sApplicationForTraceRecording"))),
				lmbuilder.CreateAssignmentExpression(null, lmbuilder.CreateVariableExpression(null, "sBufferSizeManagerKey"), lmbuilder.CreateLiteralExpression(null, this.Key)),
				lmbuilder.CreateAssignmentExpression(null, lmbuilder.CreateVariableExpression(null, "udiDefaultBufferSize"), lmbuilder.CreateLiteralExpression(null, (long)packetData.BufferEntries)),
				lmbuilder.CreateAssignmentExpression(null, lmbuilder.CreateVariableExpression(null, "udiStoreEveryNMilliseconds"), lmbuilder.CreateLiteralExpression(null, (long)packetData.StoreEveryNMilliseconds)),
				lmbuilder.CreateAssignmentExpression(null, lmbuilder.CreateVariableExpression(null, "udiMaxRecordCount"), lmbuilder.CreateLiteralExpression(null, (long)packetData.MaxRecordCount)),
				lmbuilder.CreateAssignmentExpression(null, lmbuilder.CreateVariableExpression(null, "iFileLimit"), lmbuilder.CreateLiteralExpression(null, (long)((int)packetData.FileLimit))),
				lmbuilder.CreateAssignmentExpression(null, lmbuilder.CreateVariableExpression(null, "liStorageSize"), lmbuilder.CreateLiteralExpression(null, packetData.ConfiguredSizeBytes))
			};
			// The empty list is the call's output assignments. The two nulls are left unset.
			IExpression rootExpression = lmbuilder.CreateCallExpression(null, lmbuilder.CreateVariableExpression(null, "RegisterTrendRecording2"), null, null, assignmentExpressions, new List<IAssignmentExpression>());
			return lmbuilder.CreateExpressionStatement(rootExpression);
		}

		private IStatement CreateCopyForLoopStatement(ILanguageModelBuilder lmbuilder, int iCountVariables)
		{
			ISequenceStatement iSequenceStatement = lmbuilder.CreateSequenceStatement(null);
			iSequenceStatement.AddStatement(lmbuilder.CreateAssignmentStatement(null, this.CreateIndexAccessExpression(lmbuilder, "arrItfTraceMgrVariables", "i"), this.CreateIndexAccessExpression(lmbuilder, "arrTraceMgrVariablesImpl", "i")));
			// Generates i := 0 up to iCountVariables - 1 in steps of 1. Each pass copies element i
			// of arrTraceMgrVariablesImpl into arrItfTraceMgrVariables.
			return lmbuilder.CreateForStatement(null, lmbuilder.CreateAssignmentExpression(null, lmbuilder.CreateVariableExpression(null, "i"), lmbuilder.CreateLiteralExpression(null, (long)0)), lmbuilder.CreateLiteralExpression(null, (long)(iCountVariables - 1)), lmbuilder.CreateLiteralExpression(null, (long)1), iSequenceStatement);
		}

		/// <summary>
		/// Builds stBase[stIndex], where both parts are plain variable references.
		/// </summary>
		private IIndexAccessExpression CreateIndexAccessExpression(ILanguageModelBuilder lmbuilder, string stBase, string stIndex)
		{
			return lmbuilder.CreateIndexAccessExpression(null, lmbuilder.CreateVariableExpression(null, stBase), lmbuilder.CreateVariableExpression(null, stIndex));
		}
	}
}
