using System;
using System.Linq;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.SymbolConfigObject;
using Xunit;

namespace SymbolConfig.Tests
{
   /// <summary>The project driver of the program that runs the scripts: these tests create no script objects through it.</summary>
   [SystemInterface("PELTELOR.ElreVia.ScriptEngine.IScriptDriverProjects")]
   public class TestScriptDriverProjects : IScriptDriverProjects
   {
      public IExtendedObject<IScriptObject> CreateScriptObject(IExtendedObject<IScriptProject> project, Guid guid) => throw new NotSupportedException();
      public IExtendedObject<IScriptProject> CreateScriptProject(int iProject) => throw new NotSupportedException();
      public IExtendedObject<IScriptProject> CreateScriptProject(PELTELOR.ElreVia.Core.IProject project) => throw new NotSupportedException();
      public IExtendedObject<IScriptProject> PrimaryScriptProject => throw new NotSupportedException();
   }

   public partial class SymbolConfigTests
   {
      private static readonly Guid SymbolConfigExtenderTypeGuid = new Guid("{9C084E18-8B00-45A7-BF67-CDB03EFA6871}");

      /// <summary>What the component manager's extender (251) gives a script for the object.</summary>
      private static object[] ScriptExtensions(int nProject, Guid gdObject)
      {
         var extender = (IObjectExtender)ComponentManager.Singleton.CreateInstance(SymbolConfigExtenderTypeGuid);
         var scriptObject = new Mock<IScriptObject> { DefaultValue = DefaultValue.Mock };
         scriptObject.Setup(o => o.handle).Returns(nProject);
         scriptObject.Setup(o => o.guid).Returns(gdObject);
         return extender.GetExtensions(Mock.Of<IExtendedObject<IScriptObject>>(e => e.BaseObject == scriptObject.Object)).ToArray();
      }

      // A script changes the access of a GVL variable in the list of all signatures: the change
      // reaches the symbol configuration in the project.
      [Fact]
      public void AScriptConfiguresTheAccessOfAVariable()
      {
         Plant plant = CreatePlant();
         Gvl(plant, "GVL", 1, Variable("rSpeed", SimpleType(TypeClass.INT, "INT", 2), 0, 1));
         var config = (IScriptSymbolConfigObject)Assert.Single(ScriptExtensions(plant.Handle, plant.SymbolConfigGuid));

         IScriptSymbolConfigVariable speed = config.get_all_signatures(false)["GVL"].variables["rSpeed"];
         Assert.Equal(SymbolAccess.Unspecified, speed.configured_access);
         // No access for a variable that is not stored yet leaves nothing to remove.
         speed.configured_access = SymbolAccess.NoAccess;
         speed.configured_access = SymbolAccess.Read;

         var stored = (ISymbolConfigObject)ObjectMgr.GetObjectToRead(plant.Handle, plant.SymbolConfigGuid).Object;
         ISymbolConfigVariable variable = stored.SelectedSignatures.Single(s => s.Name == "GVL").Variables.Single();
         Assert.Equal(("rSpeed", SymbolAccess.Read), (variable.Name, variable.Access));
      }

      // The list of configured signatures only shows the selection: a script that changes an
      // access there is refused, and objects that are no symbol configuration say so.
      [Fact]
      public void TheConfiguredListRefusesAccessChanges()
      {
         Plant plant = CreatePlant();
         Configure(plant, "GVL", ("xRun", "BOOL", SymbolAccess.Read));
         var config = (IScriptSymbolConfigObject)Assert.Single(ScriptExtensions(plant.Handle, plant.SymbolConfigGuid));

         IScriptSymbolConfigVariable run = config.get_only_configured_signatures()["GVL"].variables["xRun"];
         Assert.Equal(SymbolAccess.Read, run.configured_access);
         Assert.Throws<InvalidOperationException>(() => run.configured_access = SymbolAccess.ReadWrite);
         Assert.Contains(ScriptExtensions(plant.Handle, plant.Application), e => e is IScriptSymbolConfigObjectMarker m && !m.is_symbol_config);
      }
   }
}
