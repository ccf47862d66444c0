/*
 * Editor tests for a task, plus minimal implementations of the system interfaces the editor
 * plug-in reaches: a device manager, a variables input assistant category and online UI services.
 * Their events are never raised and their methods throw NotSupportedException, so any call to them
 * fails the test. Each test builds task "Main" through the TaskConfigObjectTests helpers, opens an
 * editor from the factory, hosts its control in a shown Form, and drives the "_tbPriority" text
 * box. Values are then checked in the box, in the error provider, or on the task as stored by the
 * object manager.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.TaskConfig;
using Xunit;

namespace TaskConfigObject.Tests
{
   /// <summary>The device manager (no device is plugged or updated here).</summary>
   [SystemInterface("PELTELOR.ElreVia.DeviceObject.IDeviceManager")]
   public class TestDeviceManager : IDeviceManager
   {
      /// <summary>
      /// Declared to satisfy the interface; nothing here raises them.
      /// </summary>
      public event DeviceCancelEventHandler DeviceUpdating;
      public event DeviceEventHandler DeviceUpdated;
      public event DeviceCancelEventHandler DevicePlugging;
      public event DeviceEventHandler DevicePlugged;
      public IDeviceManagerBuffer CreateDeviceBuffer(Predicate<IDeviceManagerInfo> match) => throw new NotSupportedException();
      public IEnumerable<IDeviceManagerInfo> GetChildDevices(IConnector parentCon) => throw new NotSupportedException();
      public IDeviceManagerInfo GetParent(IConnector iConnector) => throw new NotSupportedException();
      public IDeviceManagerInfo CreateInfo(IObject iObject) => throw new NotSupportedException();
      public IDeviceManagerInfo CreateInfo(int projectHandle, Guid guid) => throw new NotSupportedException();
   }

   /// <summary>The input assistant's variables category (part 512's categories are not built; not used by these jobs).</summary>
   [TypeGuid("{6A0C5E41-7B39-4F0E-9D2A-3C1E8B54F7A6}")]
   public class TestVariablesCategory : IVariablesInputAssistantCategory
   {
      /// <summary>
      /// Explicit implementations, reachable only through the interfaces; every member throws.
      /// </summary>
      TypeClass[] IVariablesInputAssistantCategory.typeClasses { set => throw new NotSupportedException(); }
      AcceptSignatureEventHandler IVariablesInputAssistantCategory.CallbackSignature { set => throw new NotSupportedException(); }
      AcceptVariableEventHandler IVariablesInputAssistantCategory.CallbackVariable { set => throw new NotSupportedException(); }
      string IInputAssistantCategory.Name => throw new NotSupportedException();
      bool IInputAssistantCategory.EnableStructuredView => throw new NotSupportedException();
      bool IInputAssistantCategory2.Sorted => throw new NotSupportedException();
      IInputAssistantItem[] IInputAssistantCategory.GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid) => throw new NotSupportedException();
      bool IInputAssistantCategory2.GetFlag(CategoryFlags cfFlag) => throw new NotSupportedException();
      void IInputAssistantCategory2.SetFlag(CategoryFlags cfFlag, bool bSetTrue) => throw new NotSupportedException();
      bool IInputAssistantCategory2.IsEmpty(int nProjectHandle, Guid objectGuid) => throw new NotSupportedException();
      string INamedInputAssistantCategory.Name { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
   }

   /// <summary>The online user interface: nobody logs in here.</summary>
   [SystemInterface("PELTELOR.ElreVia.OnlineUI.IOnlineUIServices")]
   public class TestOnlineUIServices : IOnlineUIServices2
   {
      /// <summary>
      /// Never raised, so no login or logout handler runs in these tests.
      /// </summary>
      public event AfterLoginEventHandler AfterLogin;
      public event AfterLogoutEventHandler AfterLogout;
      public void BeginPreselectOnlineState(OnlineState onlineState) => throw new NotSupportedException();
      public void EndPreselectOnlineState() => throw new NotSupportedException();
      public bool SelectOnlineState(int nProjectHandle, Guid objectGuid, out OnlineState onlineState) => throw new NotSupportedException();
      public bool SelectOnlineStateFormatted(int nProjectHandle, Guid objectGuid, IInstanceFormatter formatter, out OnlineState onlineState) => throw new NotSupportedException();
   }

   /// <summary>The task editor (part 407), as the host opens it on a task of the configuration.</summary>
   public class TaskEditorTests
   {
      /// <summary>
      /// Type guid given to ComponentManager.CreateInstance; the result is cast to
      /// IModelessEditorViewFactory.
      /// </summary>
      private static readonly Guid TaskEditorFactoryTypeGuid = new Guid("{B87A9D29-C3C6-45af-BB46-0E848D4F33C9}");

      /// <summary>
      /// Command guid passed to CanExecuteStandardCommand and ExecuteStandardCommand to undo the
      /// last edit.
      /// </summary>
      private static readonly Guid EditUndo = new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}");

      /// <summary>A task "Main" with the device's defaults, and the editor the host's factory made for it.</summary>
      private static (IEditorView view, int nHandle, Guid task) OpenEditorOnNewTask(int nMaxPriority = 31)
      {
         var ts = new TaskConfigObjectTests.DeviceSettings();
         ts.Values[@"taskconfiguration\maxtaskpriority"] = nMaxPriority;
         ts.Values[@"taskconfiguration\cycletimedefault"] = "t#10ms";
         ts.Values[@"taskconfiguration\defaulttaskpriority"] = 3;
         Guid application = TaskConfigObjectTests.NewApplication(ts, out int nHandle);
         ITaskConfigObject7 tco = TaskConfigObjectTests.AddTaskConfiguration(nHandle, application);
         TaskConfigObjectTests.AddTask(nHandle, tco, "Main");
         Guid task = ((ITaskConfigObject7)TaskConfigObjectTests.ObjectMgr.GetObjectToRead(nHandle, tco.MetaObject.ObjectGuid).Object).Tasks[0].MetaObject.ObjectGuid;

         var factory = (IModelessEditorViewFactory)ComponentManager.Singleton.CreateInstance(TaskEditorFactoryTypeGuid);
         Assert.True(factory.AcceptsObjectType(typeof(ITaskObject), null));
         IEditorView view = factory.Create();
         // Binds the editor to the project handle and the task guid; the tests read its control
         // only after this.
         view.Editor.SetObject(nHandle, task);
         return (view, nHandle, task);
      }

      /// <summary>
      /// Reads the stored task afresh, so assertions see what Save committed, not the editor's
      /// working copy.
      /// </summary>
      private static ITaskObject Task(int nHandle, Guid task) => (ITaskObject)TaskConfigObjectTests.ObjectMgr.GetObjectToRead(nHandle, task).Object;

      /// <summary>
      /// Controls.Find searches all descendants by name, and Single throws unless exactly one
      /// control has that name.
      /// </summary>
      private static T Find<T>(Control root, string stName) where T : Control
         => (T)root.Controls.Find(stName, true).Single();

      [Fact]
      public void TheEditorOpensOnTheTasksSettingsAndAnEditedPriorityReachesTheTask()
      {
         var (editorView, nHandle, task) = OpenEditorOnNewTask();
         IEditor editor = editorView.Editor;
         Control view = editorView.Control;
         // The view is added to a shown form before its boxes are read or written.
         using (var form = new Form())
         {
            form.Controls.Add(view);
            form.Show();

            Assert.Equal("3", Find<TextBox>(view, "_tbPriority").Text);
            Assert.Equal("Main", ((ITaskObject)editor.GetObjectToRead().Object).Name);

            Find<TextBox>(view, "_tbPriority").Text = "7";
            // The priority reaches the stored task only after Save.
            editor.Save(true);

            Assert.Equal("7", Task(nHandle, task).Priority);
         }
      }
   
      [Fact]
      public void AnUndonePriorityEditLeavesTheTaskWithItsFormerPriority()
      {
         var (editorView, nHandle, task) = OpenEditorOnNewTask();
         Control view = editorView.Control;
         using (var form = new Form())
         {
            form.Controls.Add(view);
            form.Show();
            Find<TextBox>(view, "_tbPriority").Text = "7";
            // Typing "7" alone is expected to make undo available.
            Assert.True(editorView.CanExecuteStandardCommand(EditUndo));

            editorView.ExecuteStandardCommand(EditUndo);
            editorView.Editor.Save(true);

            Assert.Equal("3", Find<TextBox>(view, "_tbPriority").Text);
            Assert.Equal("3", Task(nHandle, task).Priority);
            // After one undo of the single edit, undo is no longer available.
            Assert.False(editorView.CanExecuteStandardCommand(EditUndo));
         }
      }

      [Fact]
      public void APriorityAboveTheDevicesHighestIsMarkedAsOutOfRange()
      {
         // The highest priority is 15, so 16 should be out of range and 15 should be allowed.
         var (editorView, nHandle, task) = OpenEditorOnNewTask(nMaxPriority: 15);
         Control view = editorView.Control;
         using (var form = new Form())
         {
            form.Controls.Add(view);
            form.Show();
            var tbPriority = Find<TextBox>(view, "_tbPriority");
            Control window = FindTaskWindow(tbPriority);
            // The error provider is a private instance field, read by reflection; renaming
            // "_errorProvider" makes GetField return null and this line throws.
            var errors = (ErrorProvider)window.GetType().GetField("_errorProvider", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(window);

            tbPriority.Text = "16";
            Assert.Equal("ErrPriorityOutOfRange", errors.GetError(tbPriority));

            tbPriority.Text = "15";
            // An empty string means no error, so the highest priority itself is accepted.
            Assert.Equal(string.Empty, errors.GetError(tbPriority));
         }
      }

      /// <summary>The task window the control sits in (it holds the error provider of its boxes).</summary>
      private static Control FindTaskWindow(Control c)
      {
         // Walks up the parents by type name. If no ancestor is named "TaskConfigWindow", c
         // becomes null and c.GetType() throws NullReferenceException.
         while (c.GetType().Name != "TaskConfigWindow")
            c = c.Parent;
         return c;
      }
   }
}
