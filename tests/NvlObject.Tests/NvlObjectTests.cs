/*
 * Tests of the NVL object, its factory and its dependent-refactoring provider, run against the
 * host services of the test host. Each test loads a new project and builds devices and
 * applications below it out of Moq mocks. Sender global variable lists carry a declaration and
 * network settings that name a protocol, a task and a list identifier. Receiver lists are made
 * either through the factory and its wizard page, or directly by the NVL type guid. The tests then
 * check the receiver's declaration text, the settings it took from the sender or from a file, and
 * which lists receive a rename.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Moq;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.NVLObject;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.VarDeclObject;
using Xunit;

namespace NvlObject.Tests
{
   public class NvlObjectTests
   {
      /// <summary>
      /// The component manager creates the factory, the list itself and the refactoring provider
      /// from these type guids through CreateInstance.
      /// </summary>
      private static readonly Guid NVLObjectFactoryTypeGuid = new Guid("{F4989267-1574-4123-BF1E-7A7270A8EC83}");
      private static readonly Guid NVLObjectTypeGuid = new Guid("{722BC402-E00B-490a-8138-0A7D01B3426E}");
      private static readonly Guid DependentRefactoringProviderTypeGuid = new Guid("{582554b8-63ee-4386-aed4-b8f8533cdd7d}");
      /// <summary>
      /// The sender's text uses CRLF line ends and ends the nCount line with a comment; the
      /// receiver copy below shows both changes the list makes to it.
      /// </summary>
      private const string SenderDeclaration = "VAR_GLOBAL\r\n  nCount : INT; // counted by the sender\r\n  bDone : BOOL;\r\nEND_VAR";
      /// <summary>
      /// LF line ends, and the comment after nCount is removed while the blank before it stays,
      /// which leaves "INT; " followed by the line end.
      /// </summary>
      private const string ReceivedDeclaration = "VAR_GLOBAL\n  nCount : INT; \n  bDone : BOOL;\nEND_VAR";

      /// <summary>The plug-ins (this part, the parts it references) sit beside the tests.</summary>
      static NvlObjectTests()
      {
         // This must run before any component is created, so that plug-ins are looked up beside
         // the test assembly.
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(NvlObjectTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
         // The folder name holds a new guid, so it does not exist yet; the project path, the
         // written .gvl files and the linked path all lie inside it.
         Directory.CreateDirectory(TestProjectManager.Folder);
      }

      private static IObjectManager ObjectMgr => ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

      /// <summary>
      /// xUnit builds a new instance for each test, so each test gets its own project handle.
      /// </summary>
      private int _nHandle;

      /// <summary>Each test builds its devices in a new primary project.</summary>
      public NvlObjectTests()
      {
         _nHandle = ObjectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "Test.project", TestProjectManager.Folder);
         // The project manager's PrimaryProject reads this static, so it reports the handle of the
         // current test's project.
         TestProjectManager.PrimaryHandle = _nHandle;
      }

      /// <summary>Adds the object below the parent; an object made for the test is told its place.</summary>
      private T Add<T>(T obj, Guid parentGuid, string stName) where T : class, IObject
      {
         // With Guid.Empty as the parent, the object goes to the top of the project; the manager
         // hands back the new object's guid.
         Guid guid = ObjectMgr.AddObject(_nHandle, parentGuid, Guid.NewGuid(), obj, stName, -1);
         // A real NVLObject gets its meta object from the manager, and Mock.Get would throw on it;
         // a mock needs a setup, or its MetaObject stays null and later calls such as
         // device.MetaObject.ObjectGuid fail.
         if (!(obj is NVLObject))
            Mock.Get(obj).Setup(o => o.MetaObject).Returns(ObjectMgr.GetObjectToRead(_nHandle, guid));
         return obj;
      }

      /// <summary>A device with an application whose device offers these network variable protocols.</summary>
      private IApplicationObject3 AddApplication(string stDevice, params string[] protocols)
      {
         IDeviceObject device = Add(Mock.Of<IDeviceObject>(), Guid.Empty, stDevice);
         // The protocol count and names come from the same array; AddApplication("NoProtocol")
         // therefore gives a count of 0, which the factory refuses as a parent.
         var settings = Mock.Of<INetVarTargetSettings>(s => s.ProtocolCount == protocols.Length && s.GetProtocolNames() == new ArrayList(protocols));
         // This only works because Add has already set the device mock's MetaObject.
         return Add(Mock.Of<IApplicationObject3>(a => a.NetVarTargetSettings == settings), device.MetaObject.ObjectGuid, "App");
      }

      /// <summary>A global variable list of the application, sent in that protocol where it transmits cyclically.</summary>
      private IGVLObject2 AddSender(IApplicationObject application, string stName, string stProtocol, bool bTransmitCyclic)
      {
         // Mock.Of sets up the nested property chain, so TextDocument.Text returns
         // SenderDeclaration without a separate text document mock.
         var declaration = Mock.Of<ITextVarDeclObject>(d => d.TextDocument.Text == SenderDeclaration);
         // The sender's task is SendTask, so a receiver that reports MainTask must have taken its
         // own task and not the sender's.
         var properties = new NetVarProperties { ProtocolName = stProtocol, TransmitCyclic = bTransmitCyclic, TaskName = "SendTask", ListIdentifier = "1" };
         return Add(Mock.Of<IGVLObject2>(g => g.Interface == declaration && g.NetVarProperties == properties), application.MetaObject.ObjectGuid, stName);
      }

      /// <summary>
      /// The declaration sits behind the list's Interface; casting it to ITextVarDeclObject gives
      /// the text document.
      /// </summary>
      private static string TextOf(NVLObject nvl) => ((ITextVarDeclObject)nvl.Interface).TextDocument.Text;

      /// <summary>The host adds a receiver list as it does through its wizard: the factory is asked for the parent, shows its page, creates the object and is told it is in the project.</summary>
      private NVLObject AddReceiver(IObjectFactory factory, IApplicationObject3 receiver, string stName)
      {
         // The factory is asked about the parent before its wizard page is read, which is the
         // order the host uses.
         Assert.True(factory.AcceptsParentObject(receiver));
         var page = (NVLWizardPage)factory.WizardPage;
         ((TextBox)factory.ObjectNameControl).Text = stName;
         // Validate fills stMessage and the failing control through ref; the message is passed to
         // the assertion so that a failure shows why.
         string stMessage = null;
         Control failed = null;
         Assert.True(page.Validate(ref stMessage, ref failed), stMessage);
         var nvl = (NVLObject)factory.Create();
         // The NVL must be in the project before ObjectCreated, because the next line reads its
         // meta object guid.
         Add(nvl, receiver.MetaObject.ObjectGuid, stName);
         factory.ObjectCreated(_nHandle, nvl.MetaObject.ObjectGuid);
         return nvl;
      }

      [Fact]
      public void TheHostAddsAReceiverListThatReadsTheSendersDeclarationAndSettings()
      {
         IApplicationObject3 receiver = AddApplication("Receiver", "UDP");
         Add(Mock.Of<ITaskConfigObject>(t => t.Tasks == new[] { Mock.Of<ITaskObject>(o => o.Name == "MainTask") }), receiver.MetaObject.ObjectGuid, "Tasks");
         IGVLObject2 sender = AddSender(AddApplication("Sender", "UDP"), "GVL", "UDP", true);
         var factory = (IObjectFactory)ComponentManager.Singleton.CreateInstance(NVLObjectFactoryTypeGuid);

         NVLObject nvl = AddReceiver(factory, receiver, "NVL");
         INetVarProperties received = nvl.NetVarProperties;

         // The header names the sender by device/application/list, which gives "Sender/App/GVL",
         // and names its protocol; a blank line follows, then the sender's declaration in its
         // received form.
         Assert.Equal("// Network variables: Sender/App/GVL; protocol: UDP\n\n" + ReceivedDeclaration, TextOf(nvl));
         Assert.Equal(sender.MetaObject.ObjectGuid, nvl.SenderGVLGuid);
         // The receiver takes the task found in the receiver's own task configuration, MainTask.
         Assert.Equal("MainTask", nvl.TaskName);
         Assert.Equal("UDP", received.ProtocolName);
         Assert.Equal("MainTask", received.TaskName);
         // The sender's settings still name SendTask, so the receiver's settings are not the same
         // object as the sender's.
         Assert.Equal("SendTask", sender.NetVarProperties.TaskName);
      }

      [Fact]
      public void OnlyEnabledListsOfAnotherDeviceInAProtocolOfTheReceiverAreSenders()
      {
         IApplicationObject3 receiver = AddApplication("Receiver", "UDP");
         IApplicationObject3 other = AddApplication("Other", "UDP", "CAN");
         IGVLObject2 sender = AddSender(other, "Sent", "UDP", true);
         AddSender(other, "OtherProtocol", "CAN", true);
         AddSender(other, "NotSent", "UDP", false);
         AddSender(receiver, "OwnDevice", "UDP", true);
         var factory = (IObjectFactory)ComponentManager.Singleton.CreateInstance(NVLObjectFactoryTypeGuid);

         // The result maps each sender's path to its object guid; the receiver's own device is
         // passed in so that lists on it can be left out.
         Hashtable senders = NVLObjectFactory.GetAllSenderGVLs(NVLObjectFactory.FindDeviceObject(_nHandle, receiver.MetaObject.ObjectGuid), receiver);

         // Of the four lists, only Sent remains: OtherProtocol uses CAN, which the receiver lacks;
         // NotSent does not transmit cyclically; OwnDevice lies on the receiver's device.
         Assert.Equal(new[] { "Other/App/Sent" }, senders.Keys.Cast<string>());
         Assert.Equal(sender.MetaObject.ObjectGuid, senders["Other/App/Sent"]);
         Assert.False(factory.AcceptsParentObject(AddApplication("NoProtocol")));
      }

      [Fact]
      public void TheWizardRefusesANameThatIsNoIdentifierAndAFileThatIsMissing()
      {
         IApplicationObject3 receiver = AddApplication("Receiver", "UDP");
         Add(Mock.Of<ITaskConfigObject>(t => t.Tasks == new[] { Mock.Of<ITaskObject>(o => o.Name == "MainTask") }), receiver.MetaObject.ObjectGuid, "Tasks");
         var factory = (IObjectFactory)ComponentManager.Singleton.CreateInstance(NVLObjectFactoryTypeGuid);
         factory.AcceptsParentObject(receiver);
         var page = (NVLWizardPage)factory.WizardPage;
         string stMessage = null;
         Control failed = null;

         ((TextBox)factory.ObjectNameControl).Text = "2nd list";
         // "2nd list" begins with a digit, so it is not an identifier.
         Assert.False(page.Validate(ref stMessage, ref failed));
         Assert.Equal("The name must be an identifier.", stMessage);
         ((TextBox)factory.ObjectNameControl).Text = "NVL";
         // The page is in file mode here; the file name box is found by its control name.
         Assert.True(page.ImportFromFile);
         page.Controls.OfType<TextBox>().Single(t => t.Name == "_textBoxFileName").Text = "Missing.gvl";
         Assert.False(page.Validate(ref stMessage, ref failed));
         // The message is the text of the missing-file resource, followed by ": " and the file
         // name.
         Assert.Equal("The file was not found.: Missing.gvl", stMessage);
         // No sender list is chosen, so the selected guid stays empty.
         Assert.Equal(Guid.Empty, page.SelectedGVLGuid);
      }

      [Fact]
      public void AListReadFromAFileTakesItsDeclarationAndSettingsAndKeepsItsTaskSlotsWhenReadAgain()
      {
         IApplicationObject3 receiver = AddApplication("Receiver", "UDP");
         // The list is made by its type guid rather than by the factory, so no wizard page is
         // involved.
         var nvl = Add((NVLObject)ComponentManager.Singleton.CreateInstance(NVLObjectTypeGuid), receiver.MetaObject.ObjectGuid, "NVL");
         nvl.TaskName = "MainTask";
         string stPath = Path.Combine(TestProjectManager.Folder, "Sender.gvl");
         // The file holds the declaration in a CDATA section and the network settings with list
         // identifier 7.
         File.WriteAllText(stPath, "<GVL><Declarations><![CDATA[" + SenderDeclaration + "]]></Declarations><NetvarSettings Protocol='UDP'><ListIdentifier>7</ListIdentifier></NetvarSettings></GVL>");
         // The name is relative and is resolved against the folder of the primary project, which
         // LinkedPath reports below.
         nvl.SetImportFromFile("Sender.gvl", true);

         nvl.UpdateFileLink();
         INetVarProperties first = nvl.NetVarProperties;
         // The task start slot guid is kept, so it can be compared after the second read.
         Guid startSlot = first.guidTaskStartSlot;
         File.WriteAllText(stPath, "<GVL><Declarations>VAR_GLOBAL\nEND_VAR</Declarations><NetvarSettings Protocol='UDP'><ListIdentifier>8</ListIdentifier></NetvarSettings></GVL>");
         // Moving the write time a minute ahead makes the file newer than the timestamp stored by
         // the first read.
         File.SetLastWriteTime(stPath, DateTime.Now.AddMinutes(1));
         nvl.UpdateFileLink();

         // The first properties object still reads 7 while the list now reports 8, so the second
         // read did not change the object taken after the first read.
         Assert.Equal("7", first.ListIdentifier);
         Assert.Equal("MainTask", first.TaskName);
         Assert.Equal("8", nvl.NetVarProperties.ListIdentifier);
         // The new settings keep the task start slot of the first read.
         Assert.Equal(startSlot, nvl.NetVarProperties.guidTaskStartSlot);
         Assert.Equal("// Network variables: imported from the file Sender.gvl; protocol: UDP\n\nVAR_GLOBAL\nEND_VAR", TextOf(nvl));
         // The stored timestamp is the file's last write time in ticks, the one set by the second
         // write.
         Assert.Equal(File.GetLastWriteTime(stPath).Ticks, nvl.ImportFileTimeStamp);
         Assert.Equal(TestProjectManager.Folder, nvl.LinkedPath);
      }

      [Fact]
      public void AMissingFileIsPutToTheLanguageModelOnceAndStandsInTheDeclaration()
      {
         IApplicationObject3 receiver = AddApplication("Receiver", "UDP");
         var nvl = Add((NVLObject)ComponentManager.Singleton.CreateInstance(NVLObjectTypeGuid), receiver.MetaObject.ObjectGuid, "NVL");
         nvl.SetImportFromFile("Missing.gvl", true);
         // The recorded list is static and shared by every test, so it is cleared before counting.
         TestLanguageModelManager.PutModels.Clear();

         nvl.UpdateFileLink();
         nvl.UpdateFileLink();
         nvl.UpdateInterface();

         // Two reads and an interface update of the same missing file result in exactly one entry,
         // and that entry is this list.
         Assert.Single(TestLanguageModelManager.PutModels, nvl);
         Assert.Equal("// Network variables: not available; protocol: not available\n\nThe network variable list could not be imported from the file Missing.gvl.", TextOf(nvl));
      }

      [Fact]
      public void ARenameInTheSenderIsPassedOnToItsReceiversOnceAndNotToListsReadFromAFile()
      {
         IApplicationObject3 receiver = AddApplication("Receiver", "UDP");
         IGVLObject2 sender = AddSender(AddApplication("Sender", "UDP"), "GVL", "UDP", true);
         // Each receiver is linked to the sender only through SenderGVLGuid; no wizard is used.
         NVLObject Receive(string stName)
         {
            var list = Add((NVLObject)ComponentManager.Singleton.CreateInstance(NVLObjectTypeGuid), receiver.MetaObject.ObjectGuid, stName);
            list.SenderGVLGuid = sender.MetaObject.ObjectGuid;
            return list;
         }
         NVLObject linked = Receive("Linked"), renamedAlready = Receive("RenamedAlready"), fromFile = Receive("FromFile");
         // The list keeps its sender guid, but reading from a file takes it out of the rename.
         fromFile.SetImportFromFile("Sender.gvl", true);
         // The rename's signature marks a global variable list and carries the object's guid as
         // MessageGuid; the provider matches renames to lists by that guid.
         IRefactoringRenameVariableOperation Rename(IObject obj) => Mock.Of<IRefactoringRenameVariableOperation>(o => o.OldName == "nCount" && o.NewName == "nTotal"
            && o.Signature == Mock.Of<ISignature5>(s => s.POUType == Operator.GlobalVariableList && s.MessageGuid == obj.MetaObject.ObjectGuid));
         // RenamedAlready has its own rename in the batch, so it must not receive a second one.
         var operations = new List<IRefactoringOperation> { Rename(sender), Rename(renamedAlready) };
         var operation = new Mock<IMultiRefactoringOperation>();
         // A lambda returns a new enumerator on each call, so the operation can be enumerated more
         // than once.
         operation.Setup(o => o.GetEnumerator()).Returns(() => operations.GetEnumerator());
         var added = new List<IRefactoringOperation>();
         // The refactoring service is a shared instance, so this test sets up the same Factories
         // mock that the provider reaches.
         var factories = Mock.Get(((TestRefactoringService)ComponentManager.Singleton.GetSharedInstance(typeof(IRefactoringService))).Factories);
         // The rename is created only for these names and this reason text; the returned operation
         // puts the target guid in Reason so the assertion can tell which list it was made for.
         factories.Setup(f => f.CreateRenameVariableOperation(It.IsAny<Guid>(), "nCount", "Renamed in the sender list Sender/App/GVL", "nTotal"))
            .Returns((Guid guid, string stOld, string stReason, string stNew) => Mock.Of<IRefactoringRenameVariableOperation>(o => o.Reason == guid.ToString()));
         var provider = (IProvideDependentRefactorings)ComponentManager.Singleton.CreateInstance(DependentRefactoringProviderTypeGuid);

         // The provider reports each dependent rename through added.Add.
         provider.ProvideDependentRefactorings(new RefactoringCollectDependingRefactoringsEventArgs(_nHandle, operation.Object, added.Add));

         // Only Linked receives a rename: RenamedAlready already has one, and FromFile is read
         // from a file.
         Assert.Equal(new[] { linked.MetaObject.ObjectGuid.ToString() }, added.Select(o => o.Reason));
      }
   }
}
