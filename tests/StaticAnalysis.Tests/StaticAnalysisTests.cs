/*
 * Runs the static analysis manager inside the component manager against Moq doubles of the host's
 * project, compiler and language model, and checks which unused-variable messages a build
 * produces. The static constructor wires everything once for all tests. It sets up the doubles,
 * injects them into the component manager's private registries, mocks any remaining service the
 * part's DependencyBag needs, then resolves and initializes the manager. Build then installs the
 * given signatures, raises the three compile events in order and reads back the texts in the
 * analysis message category. The rule's on/off state is stored in the shared user option storage,
 * so each test sets the state it needs before it builds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Moq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.StaticAnalysisManager;
using PELTELOR.ElreVia.StaticAnalysisTreeModel;
using _3S.ElreVia.StaticAnalysisManager;
using Xunit;

namespace StaticAnalysis.Tests
{
   /// <summary>
   /// The static analysis as the platform joins it: the component manager creates the manager and finds the
   /// part's participator; the language model (a test double of the host's compiler) raises its build events
   /// on an application made for the test.
   /// </summary>
   public class StaticAnalysisTests
   {
      /// <summary>
      /// One application id ties together the project's active application, the compile context
      /// lookup and the CompileEventArgs raised by Build.
      /// </summary>
      private static readonly Guid s_guidApplication = Guid.NewGuid();
      private static readonly Mock<ILanguageModelManager23> s_lmm = new Mock<ILanguageModelManager23>();
      private static readonly Mock<ICompileContext7> s_compileContext = new Mock<ICompileContext7>();
      private static readonly IStaticAnalysisManager s_sam;

      static StaticAnalysisTests()
      {
         // Moq only accepts As before the first access to Object, so the extra interface has to be
         // added here, ahead of the setup that hands out s_compileContext.Object; Build relies on
         // it later to set AllSignatures.
         s_compileContext.As<ICompileContext13>();
         var project = new Mock<IProject>();
         project.SetupGet(p => p.Path).Returns("/tmp/Test.project");
         project.SetupGet(p => p.ActiveApplication).Returns(s_guidApplication);
         var projects = new Mock<IProjectManager>();
         projects.SetupGet(p => p.PrimaryProject).Returns(project.Object);
         var compilerVersions = new Mock<ICompilerVersionManager6>();
         var pool = new Mock<IPreCompileContext10>();
         pool.Setup(p => p.GetAllSignaturesFlat()).Returns(new List<ISignature4>());
         s_lmm.Setup(l => l.GetPrecompileContext(It.IsAny<Guid>())).Returns(pool.Object);
         s_lmm.Setup(l => l.GetCompileContext(s_guidApplication)).Returns(s_compileContext.Object);
         s_lmm.SetupGet(l => l.PrecompileContexts).Returns(new IPreCompileContext[0]);
         s_compileContext.Setup(c => c.CreateGlobalIScope()).Returns(new Mock<IScope>().Object);
         // The default gives an empty position list for any ids; Variable adds more specific
         // setups for each cross reference it creates, and those take precedence.
         s_compileContext.Setup(c => c.GetReferencePositionsOfPOUEx(It.IsAny<int>(), It.IsAny<int>(), It.IsAny<int>())).Returns(new List<ICodePosition>());
         // The host's system instances that these jobs call: given to the component manager as it holds them,
         // once it has read the loaded plug-ins (so that the stand-in's own do not replace them).
         System.Reflection.Assembly.Load("PELTELOR.ElreVia.OptionStorage");
         System.Reflection.Assembly.Load("PELTELOR.ElreVia.XmlArchive");
         ComponentManager.Singleton.HasImplementation(typeof(IEngine));
         AddSystemInstance(projects.Object);
         AddSystemInstance(s_lmm.Object);
         AddSystemInstance(compilerVersions.Object);
         AddSystemInstance(new Mock<IObjectManager>().Object);
         // The other services the part's environment asks for (printing, objects, commands) play no part in
         // these jobs: a plain double for each the host stand-in does not serve.
         Type bag = typeof(IStaticAnalysisManager).Assembly.GetType("PELTELOR.ElreVia.StaticAnalysisManager.DependencyBag");
         foreach (PropertyInfo property in bag.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
         {
            // Only generic properties are treated as service holders, and their first type
            // argument is taken as the service; non-generic properties are skipped.
            Type service = property.PropertyType.IsGenericType ? property.PropertyType.GetGenericArguments()[0] : null;
            // Services that already have an implementation, including the doubles added above, are
            // left as they are; a Mock<service> is built by reflection only for the missing ones.
            if (service != null && !ComponentManager.Singleton.HasImplementation(service))
               AddSystemInstance(service, ((Mock)Activator.CreateInstance(typeof(Mock<>).MakeGenericType(service))).Object);
         }

         // The manager is resolved only after every service is in place, and its initialization
         // hook is then called explicitly.
         s_sam = ComponentManager.Singleton.GetSystemInstance<IStaticAnalysisManager>();
         ((ISystemInstanceRequiresInitialization)s_sam).OnAllSystemInstancesAvailable();
      }

      /// <summary>
      /// Keying by the static type T registers the mock under its interface name, not under the
      /// mock's generated runtime type.
      /// </summary>
      private static void AddSystemInstance<T>(T instance) => AddSystemInstance(typeof(T), instance);

      /// <summary>
      /// Two private maps are written: service full name to runtime type, and runtime type to
      /// instance. A lookup by service therefore goes name, then type, then instance, and
      /// registering the same service again replaces the earlier entry.
      /// </summary>
      private static void AddSystemInstance(Type service, object instance)
      {
         FieldInfo types = typeof(ComponentManager).GetField("_systemTypes", BindingFlags.Instance | BindingFlags.NonPublic);
         FieldInfo instances = typeof(ComponentManager).GetField("_systemInstances", BindingFlags.Instance | BindingFlags.NonPublic);
         ((Dictionary<string, Type>)types.GetValue(ComponentManager.Singleton))[service.FullName] = instance.GetType();
         ((Dictionary<Type, object>)instances.GetValue(ComponentManager.Singleton))[instance.GetType()] = instance;
      }

      /// <summary>
      /// The path is user root, then the guid subkey, then "Rules", then the rule id as an unsigned
      /// decimal; the tests write "bActive" there to switch the rule.
      /// </summary>
      private static IOptionKey RuleKey(RuleId id) => ComponentManager.Singleton.GetSystemInstance<IOptionStorage>().GetRootKey(OptionRoot.UserKey)
         .CreateSubKey("{29BD8D0C-3586-4548-BB48-497B9A01693F}").CreateSubKey("Rules").CreateSubKey(((uint)id).ToString());

      /// <summary>A function block of the application with the variables given.</summary>
      private static ISignature FunctionBlock(string stName, params IVariable[] variables)
      {
         var sign = new Mock<ISignature>();
         sign.SetupGet(s => s.Name).Returns(stName);
         sign.SetupGet(s => s.OrgName).Returns(stName);
         // Id 7 has to match the 7 that Variable uses in its GetReferencePositionsOfPOUEx setups;
         // every function block built here shares it.
         sign.As<ISignatureIds>().SetupGet(s => s.Id).Returns(7);
         sign.SetupGet(s => s.ObjectGuid).Returns(Guid.NewGuid());
         sign.SetupGet(s => s.POUType).Returns(Operator.FunctionBlock);
         sign.SetupGet(s => s.All).Returns(variables);
         sign.As<ISignatureIds>().SetupGet(s => s.SubSignatures).Returns(new ISignature[0]);
         // not in the project's POU tree of this host: the pragma asks for its analysis
         sign.Setup(s => s.HasAttribute("do-analysis")).Returns(true);
         return sign.Object;
      }

      /// <summary>A variable of the function block, accessed from the code as given (one cross reference each).</summary>
      private static IVariable Variable(string stName, int nId, VarFlag? flag, params AccessFlag[] accesses)
      {
         var variable = new Mock<IVariable>();
         variable.SetupGet(v => v.Name).Returns(stName);
         variable.SetupGet(v => v.OrgName).Returns(stName);
         variable.SetupGet(v => v.Id).Returns(nId);
         // Without a flag, HasFlag keeps Moq's default of false, so the variable is treated as a
         // plain local.
         if (flag.HasValue)
            variable.Setup(v => v.HasFlag(flag.Value)).Returns(true);
         var crossReferences = new List<ICrossReference>();
         for (int i = 0; i < accesses.Length; i++)
         {
            // Code ids are 100 × variable id + access index, for example 200 for the first access
            // of variable 2; they stay distinct while a variable has fewer than 100 accesses.
            int nCodeId = 100 * nId + i;
            var crossReference = new Mock<ICrossReference>();
            crossReference.SetupGet(c => c.CodeId).Returns(nCodeId);
            crossReferences.Add(crossReference.Object);
            var position = new Mock<ICodePosition>();
            position.SetupGet(p => p.Access).Returns(accesses[i]);
            // Each cross reference resolves to exactly one code position that carries the given
            // access flags.
            s_compileContext.Setup(c => c.GetReferencePositionsOfPOUEx(nCodeId, 7, nId)).Returns(new List<ICodePosition> { position.Object });
         }
         // With no accesses the array is empty, which is what makes a variable such as nUnused
         // count as unreferenced.
         variable.SetupGet(v => v.CrossReferences).Returns(crossReferences.ToArray());
         return variable.Object;
      }

      private static string[] Build(params ISignature[] signatures)
      {
         // Replaced on every build, so only the signatures of the current test are analysed.
         s_compileContext.As<ICompileContext13>().SetupGet(c => c.AllSignatures).Returns(signatures);
         var e = new CompileEventArgs(s_guidApplication);
         // Raised in the order BeforeCompile, AfterLocation, AfterGenerateCode, all with the same
         // args.
         s_lmm.Raise(l => l.BeforeCompile += null, s_lmm.Object, e);
         s_lmm.Raise(l => l.AfterLocation += null, s_lmm.Object, e);
         s_lmm.Raise(l => l.AfterGenerateCode += null, s_lmm.Object, e);
         // The category singleton is held in a non-public static field, so it is read by
         // reflection.
         object category = typeof(IStaticAnalysisManager).Assembly.GetType("PELTELOR.ElreVia.StaticAnalysisManager.StaticAnalysisMessageCategory")
            .GetField("Singleton", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
         var storage = (IMessageStorage3)ComponentManager.Singleton.GetSystemInstance<IMessageStorage>();
         // Only message texts are returned; the tests match on exact texts or substrings.
         return storage.GetMessages((IMessageCategory)category).Select(m => m.Text).ToArray();
      }

      [Fact]
      public void UnusedVariableOfAFunctionBlockIsReportedWhenTheRuleIsOn()
      {
         // the participator the component manager found brings the part's rules
         Assert.Contains(s_sam.Rules.Values, r => r.Id == (uint)RuleId.UnusedVariables);
         // Needed in each test because option storage and the manager are shared across tests.
         RuleKey(RuleId.UnusedVariables)["bActive"] = true;

         string[] texts = Build(FunctionBlock("FB_Motor", Variable("nUnused", 1, null), Variable("nSpeed", 2, null, AccessFlag.Read)));

         Assert.Contains("Unused variable: 'nUnused'", texts);
         // nSpeed has one Read access, so it is not reported.
         Assert.DoesNotContain(texts, t => t.Contains("nSpeed"));
         Assert.Equal(1, s_sam.ErrorCount);
         // The summary line carries the same count as ErrorCount.
         Assert.Contains("------ Additional code checks finished: 1 error ------", texts);
      }

      [Fact]
      public void OnlyAssignedVariableCountsAsUnusedAndAnOutputWithoutReferencesDoesNot()
      {
         RuleKey(RuleId.UnusedVariables)["bActive"] = true;

         // nWritten is only ever an assignment target; bOpen is an output with no references at
         // all.
         string[] texts = Build(FunctionBlock("FB_Valve",
            Variable("nWritten", 3, null, AccessFlag.Write | AccessFlag.AssignmentDest),
            Variable("bOpen", 4, VarFlag.Output)));

         Assert.Contains("Unused variable: 'nWritten'", texts);
         Assert.DoesNotContain(texts, t => t.Contains("bOpen"));
      }

      [Fact]
      public void NothingIsReportedWhileTheRuleIsOff()
      {
         RuleKey(RuleId.UnusedVariables)["bActive"] = false;

         string[] texts = Build(FunctionBlock("FB_Pump", Variable("nIdle", 5, null)));

         Assert.DoesNotContain(texts, t => t.Contains("nIdle"));
         // With the rule off no message is produced, so the error count drops to zero.
         Assert.Equal(0, s_sam.ErrorCount);
      }

      [Fact]
      public void AGroupCountsAsChangedWhenOnlyTheStatesOfItsRulesChanged()
      {
         // Builds a read-only rule double whose Id, ParentId and Active return the given values.
         IStaticAnalysisRule Rule(uint uiId, uint uiParentId, bool bActive) =>
            Mock.Of<IStaticAnalysisRule>(r => r.Id == uiId && r.ParentId == uiParentId && r.Active == bActive);
         // Group rule 1 is inactive; its children 2 (active) and 3 (inactive) both name 1 as
         // parent.
         var group = new RuleNode(null, Rule(1, 0, false), null);
         group.Refill(null, new List<IStaticAnalysisRule> { Rule(2, 1, true), Rule(3, 1, false) });

         // the user swaps the two rules: the group keeps its state
         group.ChildList[0].State = ThreeCheckedStates.Unchecked;
         group.ChildList[1].State = ThreeCheckedStates.CheckedRed;

         // After the swap the group has one checked and one unchecked child, as before, yet
         // Changed is true because each child's state now differs from its rule.
         Assert.True(group.Changed());
      }
   }
}
