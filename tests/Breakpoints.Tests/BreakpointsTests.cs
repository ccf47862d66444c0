/*
 * Tests the breakpoint manager that the component manager hands out as the IBPManager system
 * instance, along with its toggle command, view factory and CRC32 helper. The static constructor
 * points the component manager at the test binaries and finishes the instance's start-up once for
 * the whole class. Each test then loads its own in-memory project through the object manager and
 * adds an application and a POU, so a test lists breakpoints only under its own application guid.
 * Static fields of the test doubles in TestHost.cs supply prompt answers and the primary project,
 * and they are reset after use.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Moq;
using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using Xunit;

namespace Breakpoints.Tests
{
   public class BreakpointsTests
   {
      /// <summary>
      /// Runs once, before any test of the class. The folders are set first so that the first
      /// GetSystemInstance call finds plug-ins in the test output folder.
      /// </summary>
      static BreakpointsTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(BreakpointsTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
         // The host creates the system instance at start and then tells it that all are there.
         ((ISystemInstanceRequiresInitialization)ComponentManager.Singleton.GetSystemInstance<IBPManager>()).OnAllSystemInstancesAvailable();
      }

      /// <summary>The breakpoint manager as the plug-ins get it: the system instance of IBPManager.</summary>
      private static IBPManager8 BPMgr => (IBPManager8)ComponentManager.Singleton.GetSystemInstance<IBPManager>();

      /// <summary>A project with an application and a POU made for the test; the POU's object guid.</summary>
      private static Guid AddPou(out int nHandle, out Guid applicationGuid)
      {
         var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
         // The project is a minimal XML document held in memory. The handle returned here is what
         // AddObject and every breakpoint call take.
         nHandle = objectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "Bp.project", Path.GetTempPath());
         // Guid.Empty as the parent puts the application at the top of the project; the POU is
         // then added under the application's guid.
         applicationGuid = objectMgr.AddObject(nHandle, Guid.Empty, Guid.NewGuid(), Mock.Of<IObject>(), "App", -1);
         return objectMgr.AddObject(nHandle, applicationGuid, Guid.NewGuid(), Mock.Of<IObject>(), "PLC_PRG", -1);
      }

      /// <summary>
      /// Fills the other CreateBreakpoint arguments with fixed defaults: no extra strings,
      /// HitCountCondition.Always with a count of 0, and false for the flag. The condition stays
      /// null unless a test passes one.
      /// </summary>
      private static IBP6 CreateBreakpoint(Guid applicationGuid, int nHandle, Guid pouGuid, long nPosition, string stCondition = null)
         => BPMgr.CreateBreakpoint(applicationGuid, nHandle, pouGuid, nPosition, new string[0], null, HitCountCondition.Always, 0, false, stCondition, null, null);

      [Fact]
      public void TheHostCreatesTheManagerWhichListsTogglesAndRemovesABreakpointOfAPou()
      {
         Assert.IsType<BPManager>(ComponentManager.Singleton.GetSystemInstance<IBPManager>());
         Guid pouGuid = AddPou(out int nHandle, out Guid applicationGuid);
         IBP6 bp = CreateBreakpoint(applicationGuid, nHandle, pouGuid, 0x10004);
         // These counters record how often each event is raised, so the test can check that every
         // call raises its event exactly once.
         int nSet = 0, nCleared = 0;
         BPMgr.BreakpointSet += (sender, e) => nSet++;
         BPMgr.BreakpointCleared += (sender, e) => nCleared++;

         Assert.True(BPMgr.SetBreakpoint(bp));

         Assert.Equal(new IBP[] { bp }, BPMgr.GetBreakpoints(applicationGuid));
         Assert.Equal(new IBP[] { bp }, BPMgr.GetBreakpoints(applicationGuid, nHandle, pouGuid));
         // A POU guid that was never added lists nothing, so the three-argument lookup filters by
         // POU as well as by application.
         Assert.Empty(BPMgr.GetBreakpoints(applicationGuid, nHandle, Guid.NewGuid()));
         Assert.Equal(1, nSet);

         // No device is logged in (the online manager, 481, has no application online): the breakpoint cannot be enabled.
         var onlineMgr = (IOnlineManager13)ComponentManager.Singleton.GetSystemInstance<IOnlineManager>();
         Assert.IsType<PELTELOR.ElreVia.OnlineManager.OnlineManager>(onlineMgr);
         Assert.Empty(onlineMgr.GetLoggedInApplications(false));
         // With no logged-in application, EnableBreakpoint returns false instead of throwing.
         // DisableBreakpoint is then accepted on the breakpoint, which is still disabled.
         Assert.False(((BPManager)BPMgr).EnableBreakpoint(bp));
         Assert.False(bp.IsEnabled);
         ((BPManager)BPMgr).DisableBreakpoint(bp);
         Assert.False(bp.IsEnabled);

         BPMgr.ClearBreakpoint(bp);

         Assert.Empty(BPMgr.GetBreakpoints(applicationGuid));
         Assert.Equal(1, nCleared);
      }
   
      [Fact]
      public void AnEqualBreakpointIsSetOnceAndOnlyWithTheSameConfiguration()
      {
         Guid pouGuid = AddPou(out int nHandle, out Guid applicationGuid);
         IBP6 bp = CreateBreakpoint(applicationGuid, nHandle, pouGuid, 0x20000);
         Assert.True(BPMgr.SetBreakpoint(bp));

         // A second breakpoint at the same position with the same settings is accepted, but one
         // that differs only by its condition is refused. The list keeps the first object, with
         // its null condition.
         Assert.True(BPMgr.SetBreakpoint(CreateBreakpoint(applicationGuid, nHandle, pouGuid, 0x20000)));
         Assert.False(BPMgr.SetBreakpoint(CreateBreakpoint(applicationGuid, nHandle, pouGuid, 0x20000, "x > 1")));

         IBP listed = Assert.Single(BPMgr.GetBreakpoints(applicationGuid));
         Assert.Same(bp, listed);
         Assert.Null(((IBP6)listed).Condition);
      }

      [Fact]
      public void OnlyASetBreakpointOfTheManagerIsEnabledOrDisabled()
      {
         Guid pouGuid = AddPou(out int nHandle, out Guid applicationGuid);
         var manager = (BPManager)BPMgr;
         IBP6 bp = CreateBreakpoint(applicationGuid, nHandle, pouGuid, 0x30000);

         // The breakpoint is created but never set, so enabling or disabling it throws. A bare IBP
         // mock passed to SetBreakpoint throws ArgumentNullException, and nothing ends up listed.
         Assert.Throws<InvalidOperationException>(() => manager.EnableBreakpoint(bp));
         Assert.Throws<InvalidOperationException>(() => manager.DisableBreakpoint(bp));
         Assert.Throws<ArgumentNullException>(() => BPMgr.SetBreakpoint(Mock.Of<IBP>()));
         Assert.Empty(BPMgr.GetBreakpoints(applicationGuid));
      }

      /// <summary>
      /// Answering Yes leaves flow control off and the command gives no batch arguments. Answering
      /// No keeps flow control on and the command gives one argument.
      /// </summary>
      [Theory]
      [InlineData(PromptResult.Yes, 0, false)]
      [InlineData(PromptResult.No, 1, true)]
      public void TogglingWhileFlowControlIsOnGoesOnOnlyWhenTheUserSwitchesItOff(PromptResult answer, int nArguments, bool bFlowControlStaysOn)
      {
         var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
         int nHandle = objectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "Flow.project", Path.GetTempPath());
         // The mock object also implements IOnlineApplicationObject, and the online manager below
         // returns an application for its guid.
         Guid applicationGuid = objectMgr.AddObject(nHandle, Guid.Empty, Guid.NewGuid(), new Mock<IObject>().As<IOnlineApplicationObject>().Object as IObject, "App", -1);
         // Mock.Of with a LINQ expression gives a project whose Handle and ActiveApplication
         // return the new project's handle and application guid. The command reads them through
         // TestProjectManager.
         TestProjectManager.Primary = Mock.Of<IProject>(p => p.Handle == nHandle && p.ActiveApplication == applicationGuid);
         TestMessageServiceWithKeys.PromptAnswer = answer;
         try
         {
            var onlineApp = (IOnlineApplication12)ComponentManager.Singleton.GetSystemInstance<IOnlineManager>().GetApplication(applicationGuid);
            onlineApp.FlowControlEnabled = true;

            Assert.Equal(nArguments, new ToggleBreakpointCommand().CreateBatchArguments().Length);
            Assert.Equal(bFlowControlStaysOn, onlineApp.FlowControlEnabled);
         }
         finally
         {
            // The static doubles outlive the test, so they go back to no project and the default
            // answer No even when an assertion has failed.
            TestProjectManager.Primary = null;
            TestMessageServiceWithKeys.PromptAnswer = PromptResult.No;
         }
      }

      /// <summary>The frame lists the breakpoints view by its factory's name, not by its description.</summary>
      [Fact]
      public void ViewFactoryGivesTheNameResourceAsItsName()
      {
         var strings = new System.Resources.ResourceManager("PELTELOR.ElreVia.Breakpoints.Strings", typeof(BreakpointViewFactory).Assembly);

         Assert.Equal(strings.GetString("BreakpointViewFactoryName"), new BreakpointViewFactory().Name);
      }

      [Fact]
      public void TheChecksumOfTheBreakpointsIsTheStandardCrc32()
      {
         // CRC32Update takes the byte count as a separate argument. 0xCBF43926 is the well-known
         // CRC-32 check value for the ASCII digits 1 to 9.
         var crc = new CRCSum();
         byte[] data = Encoding.ASCII.GetBytes("123456789");
         crc.CRC32Update(data, data.Length);

         Assert.Equal(0xCBF43926u, crc.CRC32Finish());
      }
   }
}
