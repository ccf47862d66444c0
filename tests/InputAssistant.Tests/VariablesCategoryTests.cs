/*
 * Tests the input assistant's variables category against a project built in memory through the
 * object manager, with the language model parts answered by TestHost's forwarders. MakeProgram
 * loads a project, adds an application with a program below it, and registers on the shared mocks
 * a pre-compile context whose one signature is that program and whose variables are the ones
 * passed in. The category is then created through the component manager and asked for its items by
 * project handle and program guid. Because the TestHost mocks are static, a later MakeProgram call
 * replaces the earlier setups that take the same arguments, which lets one test build a second
 * program.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;
using Xunit;

namespace InputAssistant.Tests
{
   public class VariablesCategoryTests
   {
      /// <summary>
      /// Runs before the class is first used, so the component manager looks for plug-ins, the
      /// TestHost forwarders among them, in the test assembly's own folder.
      /// </summary>
      static VariablesCategoryTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(VariablesCategoryTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>
      /// Resolved from the component manager's singleton on each access.
      /// </summary>
      private static IObjectManager ObjectMgr => ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

      /// <summary>
      /// Name is the upper-case form and OrgName the form as written; the tests expect item names
      /// in the written case. HasFlag answers true only for the flag given and false for any other,
      /// Moq's default for Boolean. Every other member, Type included, returns a mock.
      /// </summary>
      private static IVariable2 Variable(string stName, VarFlag flag)
      {
         var variable = new Mock<IVariable2> { DefaultValue = DefaultValue.Mock };
         variable.SetupGet(v => v.Name).Returns(stName.ToUpperInvariant());
         variable.SetupGet(v => v.OrgName).Returns(stName);
         variable.Setup(v => v.HasFlag(flag)).Returns(true);
         return variable.Object;
      }

      /// <summary>A project with an application and a program below it, whose pre-compiled signature declares the variables.</summary>
      private static Guid MakeProgram(out int nHandle, params IVariable2[] variables)
      {
         // Reads a minimal project document from memory; the returned handle identifies the
         // project in the calls below and in the primary-project setup.
         nHandle = ObjectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "Test.project", Path.GetTempPath());
         // Guid.Empty as the parent puts the application at top level; the program is then added
         // below the application's guid.
         Guid applicationGuid = ObjectMgr.AddObject(nHandle, Guid.Empty, Guid.NewGuid(), Mock.Of<PELTELOR.ElreVia.ApplicationObject.IApplicationObject>(), "App", -1);
         Guid programGuid = ObjectMgr.AddObject(nHandle, applicationGuid, Guid.NewGuid(), Mock.Of<IObject>(), "PLC_PRG", -1);
         var signature = new Mock<ISignature2>();
         // As<ISignature8> adds that interface to the same mock object, so code that casts the
         // signature to ISignature8 gets an object rather than a failed cast.
         signature.As<ISignature8>();
         signature.SetupGet(s => s.Name).Returns("PLC_PRG");
         signature.SetupGet(s => s.OrgName).Returns("PLC_PRG");
         signature.SetupGet(s => s.POUType).Returns(Operator.Program);
         signature.SetupGet(s => s.ObjectGuid).Returns(programGuid);
         signature.SetupGet(s => s.LibraryPath).Returns(string.Empty);
         var pcc = new Mock<IPreCompileContext>();
         pcc.SetupGet(p => p.ApplicationGuid).Returns(applicationGuid);
         pcc.SetupGet(p => p.LibraryPath).Returns(string.Empty);
         // GetSignature is declared on ICompileContextCommon, so the setup is made through that
         // interface of the same mock.
         pcc.As<ICompileContextCommon>().Setup(p => p.GetSignature(programGuid)).Returns(signature.Object);
         pcc.SetupGet(p => p.AllSignatures).Returns(new[] { signature.Object });
         // The compiler's pre-compile set of the program tells which members are visible through THIS^.
         bool bComplete = true;
         // Identifier names are matched to each variable's upper-case Name. The out value of
         // bComplete is taken when the setup is made, so the call reports the list as complete.
         pcc.As<IPreCompileContext11>().Setup(p => p.FindSubelements(programGuid, "THIS^", It.IsAny<FindSubelementsFlags>(), out bComplete))
            .Returns(variables.Select(v => Mock.Of<IIdentifierInfo>(i => i.Name == v.Name)).ToArray());
         // The program's pre-compile set is the same mock object seen as ILMPouSet, so it answers
         // FindSubelements as set up above.
         TestHost.Mock<ILMServiceProvider>().Setup(s => s.PreCompileService.GetPrecompileSetOfSignature(signature.Object)).Returns(pcc.As<ILMPouSet>().Object);
         TestHost.Mock<PELTELOR.ElreVia.Core.IProjectManager>().Setup(p => p.PrimaryProject.Handle).Returns(nHandle);
         // Only a call with the arguments true and true gets this array.
         TestHost.Mock<ILanguageModelManager22>().Setup(m => m.AllPreCompileContexts(true, true)).Returns(new[] { pcc.Object });
         TestHost.Mock<ILanguageModelManager22>().Setup(m => m.GetAllVariables(signature.Object)).Returns(variables);
         return programGuid;
      }

      // The editors ask the host for a variables category and list its items for the object being edited: the
      // variables the program declares.
      [Fact]
      public void TheVariablesCategoryListsTheProgramsVariables()
      {
         Guid programGuid = MakeProgram(out int nHandle, Variable("nCount", VarFlag.Local), Variable("bStart", VarFlag.Input));
         var category = (IVariablesInputAssistantCategory)ComponentManager.Singleton.CreateInstanceOf(typeof(IVariablesInputAssistantCategory));

         IInputAssistantItem[] items = category.GetItems(false, nHandle, programGuid);

         // Names are sorted before comparing, so the test does not depend on the order the
         // category lists them in.
         Assert.Equal(new[] { "bStart", "nCount" }, items.Select(item => item.Name).OrderBy(s => s));
      }

      // A variable whose type is unresolved, or a VAR_IN_OUT, does not end the list: the variables declared after it are listed too.
      [Fact]
      public void VariablesAfterAnUntypedOrInOutVariableAreListed()
      {
         var untyped = Mock.Get(Variable("xBad", VarFlag.Local));
         // A setup made after creation overrides the mocked default, so Type now answers null.
         untyped.SetupGet(v => v.Type).Returns((IType)null);
         Guid programGuid = MakeProgram(out int nHandle, untyped.Object, Variable("nCount", VarFlag.Local));
         var category = (IVariablesInputAssistantCategory)ComponentManager.Singleton.CreateInstanceOf(typeof(IVariablesInputAssistantCategory));
         // xBad is left out, while nCount, declared after it, is still listed.
         Assert.Equal(new[] { "nCount" }, category.GetItems(false, nHandle, programGuid).Select(item => item.Name));

         programGuid = MakeProgram(out nHandle, Variable("refData", VarFlag.InOut), Variable("bStart", VarFlag.Input));
         category = (IVariablesInputAssistantCategory)ComponentManager.Singleton.CreateInstanceOf(typeof(IVariablesInputAssistantCategory));
         // Contains leaves open whether the VAR_IN_OUT itself is listed; only bStart, declared
         // after it, must be.
         Assert.Contains("bStart", category.GetItems(false, nHandle, programGuid).Select(item => item.Name));
      }

      // The dialog's filter box narrows the category to one kind of variable: with the inputs filter only the inputs stay.
      [Fact]
      public void TheInputsFilterKeepsOnlyTheInputs()
      {
         Guid programGuid = MakeProgram(out int nHandle, Variable("nCount", VarFlag.Local), Variable("bStart", VarFlag.Input));
         // SetFilter is declared on IVariablesInputAssistantCategory2, which the created category
         // also implements; the filter applies to the GetItems call after it.
         var category = (IVariablesInputAssistantCategory)ComponentManager.Singleton.CreateInstanceOf(typeof(IVariablesInputAssistantCategory));
         ((IVariablesInputAssistantCategory2)category).SetFilter(Filter.VAR_INPUT);

         Assert.Equal(new[] { "bStart" }, category.GetItems(false, nHandle, programGuid).Select(item => item.Name));
      }

      // A selector for function block instances (its type class FunctionOrFBOrClassOrActionOrMethodOrProg) allows a
      // variable of a function block type and refuses one of an enumeration type.
      [Fact]
      public void TheFunctionBlockClassAllowsFunctionBlockTypesNotEnumerations()
      {
         Guid programGuid = MakeProgram(out int nHandle);
         // Reads back the single pre-compile context MakeProgram registered, so the setups below
         // land on the same mock.
         IPreCompileContext pcc = TestHost.Mock<ILanguageModelManager22>().Object.AllPreCompileContexts(true, true)[0];
         IType UserType(string stName, bool bEnum)
         {
            // Each call adds a setup for one type name, so FB_Motor and E_State get separate
            // answers to the enum flag.
            Mock.Get(pcc).Setup(p => p.GetSignature(stName)).Returns(Mock.Of<ISignature>(s => s.GetFlag(SignatureFlag.Enum) == bEnum));
            var type = new Mock<IUserdefType2>();
            type.SetupGet(t => t.Class).Returns(TypeClass.UserDefined);
            // ToString gives the type's name, the same name the signature setup above uses.
            type.Setup(t => t.ToString()).Returns(stName);
            return type.Object;
         }
         var selector = new Mock<ISelector> { DefaultValue = DefaultValue.Mock };
         selector.SetupGet(s => s.typeClasses).Returns(new[] { TypeClass.FunctionOrFBOrClassOrActionOrMethodOrProg });
         // The walker is created as a Moq mock of the class, built with the selector and a scope
         // for the test program; IsAllowedType has no setup.
         var walker = new Mock<PreCompileContextWalker>(selector.Object, new InputAssistantScope(nHandle, programGuid)).Object;

         Assert.True(walker.IsAllowedType(pcc, UserType("FB_Motor", false), selector.Object));
         Assert.False(walker.IsAllowedType(pcc, UserType("E_State", true), selector.Object));
      }
   }
}
