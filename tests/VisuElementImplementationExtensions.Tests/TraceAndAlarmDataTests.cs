/*
 * Checks two data holders that the generated code reads: the trace's error container and an alarm
 * stub from the alarm storage. The error test sets three error flags, walks their messages with
 * GetFirstError and then GetNextError, and clears one flag to show that the count and the walk
 * follow the current flags. The alarm test stores latch values by number, computes checksums
 * through a mocked context proxy and resets the latch values.
 */
using Moq;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.VisuElementImplementationExtensions;
using PELTELOR.ElreVia.VisuElementImplementationExtensions.AlarmTable;
using PELTELOR.ElreVia.VisuElementImplementationExtensions.AlarmTable.MetaObjectStubs;
using PELTELOR.ElreVia.VisuElementImplementationExtensions.Trace;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.VisuInterfaceExtensions.AlarmTable;
using PELTELOR.ElreVia.VisuInterfaceExtensions.Trace;
using Xunit;

namespace VisuElementImplementationExtensions.Tests
{
   /// <summary>
   /// What the trace and the alarm table hand the generated code: the trace's error container (its messages in a fixed
   /// order, counted anew from the current state) and an alarm read from the alarm storage (its latch variables by
   /// number and its row checksum, which the table compares to redraw a changed row).
   /// </summary>
   public class TraceAndAlarmDataTests
   {
      [Fact]
      public void TraceErrorsAreCountedAnewAndReadInTheirOrder()
      {
         var container = new ErrorContainer();
         container.SetEmptyFilenameLoad(true);
         container.SetLoadTraceFailed(true);
         // The flags are set in the reverse of their reading order, so the asserted order comes
         // from the container, not from the order of the setters.
         container.SetMoreVariablesInTraceThanConfigured(true);
         IErrorContainer2 errors = container;

         Assert.Equal(3, errors.GetErrorCount(null));
         Assert.Equal(StringsVisuElementImplementationExtensions.TraceTooManyVariables_Error, errors.GetFirstError(null));
         Assert.Equal(StringsVisuElementImplementationExtensions.TraceLoadFailed_Error, errors.GetNextError(null));
         Assert.Equal(StringsVisuElementImplementationExtensions.TraceEmptyFilenameLoad_Error, errors.GetNextError(null));
         // After the third message, the walk yields an empty string.
         Assert.Equal(string.Empty, errors.GetNextError(null));

         container.SetLoadTraceFailed(false);
         Assert.Equal(2, errors.GetErrorCount2(null, null));
         // GetFirstError restarts the walk at the too-many-variables message, so the next message
         // skips the cleared load failure.
         errors.GetFirstError(null);
         Assert.Equal(StringsVisuElementImplementationExtensions.TraceEmptyFilenameLoad_Error, errors.GetNextError(null));
      }

      [Fact]
      public void StoredAlarmKeepsLatchVariablesByNumberAndItsChecksumFollowsThem()
      {
         var alarm = new AlarmStorageMetaObjectStub();
         alarm.SetTriggerValue(new ValueTypeBundle(true, 1));
         var context = new Mock<IVisuGlobalContextProxy2>();
         context.As<IGlobalContext>();
         // Each call folds a value in as sum * 31 + value, so any changed latch value changes the
         // checksum; for example, sum 0 and value 7 give 7.
         context.Setup(c => c.VisuFctAddChecksum(It.IsAny<long>(), It.IsAny<long>(), It.IsAny<IGlobalContext>()))
            .Returns((long sum, long value, IGlobalContext g) => sum * 31 + value);
         IGlobalContext global = (IGlobalContext)context.Object;

         alarm.SetLatchVarValue(2, new ValueTypeBundle(7, 3), null);
         // The mocked ITypedValue for latch 1 is not counted and reads back as null, while latch
         // 2's bundle holds 7.
         alarm.SetLatchVarValue(1, Mock.Of<ITypedValue>(), null);
         Assert.Equal(1, alarm.GetCountLatchVariables(null));
         Assert.Null(alarm.GetLatchVar1Value(null));
         Assert.Equal(7, alarm.GetLatchVar2Value(null).GetValue(null));

         long before = alarm.GetChecksum(global);
         alarm.SetLatchVarValue(2, new ValueTypeBundle(8, 3), null);
         Assert.Equal(1, alarm.GetCountLatchVariables(null));
         Assert.NotEqual(before, alarm.GetChecksum(global));
         // With a context that is not the checksum proxy, the checksum is 0.
         Assert.Equal(0, alarm.GetChecksum(Mock.Of<IGlobalContext>()));

         alarm.ResetAllLatchVarValues();
         Assert.Equal(0, alarm.GetCountLatchVariables(null));
      }
   }
}
