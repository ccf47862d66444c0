/*
 * Exercises the recipe manager plug-in through the host's object manager. The static constructor
 * loads the plug-ins and creates the system instances. It then gives the test language model a
 * precompile context that knows three variables. Each test builds a fresh project with
 * CreatePlant, whose device settings fix the column order and the ';' separator of textual recipe
 * files, and then adds a recipe manager and a definition through their factories. The definition
 * is filled by DefineRecipe, directly, or through its script objects. After each change the tests
 * read the definition back from the object manager, so they check the stored object rather than
 * the instance they edited.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Moq;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.RecipeManObject;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using SymbolConfig.Tests;
using Xunit;

namespace RecipeManObject.Tests
{
   public class RecipeManObjectTests
   {
      /// <summary>
      /// Type guids passed to ComponentManager.CreateInstance: the recipe manager factory and the
      /// recipe definition factory (both used in AddByFactory), and the script object extender
      /// (used in ScriptExtensions).
      /// </summary>
      private static readonly Guid RecipeManObjectFactoryTypeGuid = new Guid("{E0FF89FC-3462-44FD-9A21-620B3680F5E6}");
      private static readonly Guid RecipeDefinitionObjectFactoryTypeGuid = new Guid("{9A012DC5-D96A-468E-B79B-735DAE2DBD47}");
      private static readonly Guid RecipeObjectExtenderTypeGuid = new Guid("{5E3B1C77-2A4D-4F0E-9C61-8D2B7A4E91F3}");

      /// <summary>
      /// Set once in the static constructor and shared by every test. It holds many projects, one
      /// per CreatePlant call.
      /// </summary>
      private static readonly IObjectManager ObjectMgr;
      /// <summary>
      /// Counter that gives each CreatePlant its own device id. Every plant's target settings are
      /// therefore added under an identification of their own to the one shared settings list.
      /// </summary>
      private static int s_nextDevice;

      /// <summary>The recipe manager, its definition and the project they are in.</summary>
      private sealed class Plant
      {
         /// <summary>
         /// Project handle returned by LoadProject. Every object-manager call of the tests passes
         /// it.
         /// </summary>
         public int Handle;
         public Guid RecipeManager;
         public Guid Definition;
         /// <summary>
         /// Temporary folder unique to this plant. It serves as the project folder and holds the
         /// recipe files the tests write.
         /// </summary>
         public string Folder;
      }

      /// <summary>A loading callback that refuses to go on and notes the variables the file misses.</summary>
      private sealed class RefusingCallback : IRecipeLoadingCallback
      {
         public readonly List<string> Missing = new List<string>();

         /// <summary>
         /// Records the names of the missing variables and returns false. The loader answers the
         /// refusal with RecipeOperationCanceledException, as the missing-variable test asserts.
         /// </summary>
         public bool ContinueWhenVariablesMissing(IRecipeDefinitionObject recipeDefinition, IRecipe2 recipe, IEnumerable<IRecipeVariable3> missingVars)
         {
            Missing.AddRange(missingVars.Select(v => v.VariableName));
            return false;
         }

         /// <summary>
         /// Refuses unknown entries as well. The only file loaded with this callback has no entry
         /// outside the definition.
         /// </summary>
         public bool ContinueWhenUnknownEntries(IRecipeDefinitionObject recipeDefinition, IRecipe2 recipe, IEnumerable<string> unknownEntries) => false;
      }

      /// <summary>
      /// The host loads the plug-ins: these parts with the target settings, then the GVL object, whose persistent
      /// variables the recipe manager creates (its own system instances are not started here).
      /// </summary>
      static RecipeManObjectTests()
      {
         // Assembly.Load by name resolves each plug-in from the test's probing path. If a load
         // throws inside this static constructor, every later use of the class fails with
         // TypeInitializationException.
         foreach (string stPlugIn in new[] { "_3S.ElreVia.TargetSettings", "PELTELOR.ElreVia.RecipeManObject", "PELTELOR.ElreVia.ScriptDriverRecipe" })
            System.Reflection.Assembly.Load(stPlugIn);
         ComponentManager.Singleton.CreateSystemInstances();
         System.Reflection.Assembly.Load("PELTELOR.ElreVia.GVLObject");
         ObjectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

         // The application's compiled variables: PLC_PRG.iSpeed : INT, PLC_PRG.lrRatio : LREAL and PLC_PRG.sText : STRING.
         var context = new Mock<IPreCompileContext>();
         // Each tuple holds the name, the type class and the text that the type's ToString
         // returns. The first test expects TypeAsString to equal that text (INT, LREAL).
         foreach (var variable in new[] { ("PLC_PRG.iSpeed", TypeClass.Int, "INT"), ("PLC_PRG.lrRatio", TypeClass.LReal, "LREAL"), ("PLC_PRG.sText", TypeClass.String, "STRING") })
         {
            var type = new Mock<IType>();
            type.Setup(t => t.Class).Returns(variable.Item2);
            type.Setup(t => t.ToString()).Returns(variable.Item3);
            var info = new Mock<IIdentifierInfo>();
            info.Setup(i => i.Name).Returns(variable.Item1);
            info.Setup(i => i.Type).Returns(type.Object);
            // The setup matches only calls that pass Guid.Empty and exactly this name. Any other
            // call gets Moq's default empty result.
            context.Setup(c => c.GetIdentifierInfo(Guid.Empty, variable.Item1)).Returns(new[] { info.Object });
         }
         // Static field that the language model returns for every application's precompile
         // context. It is set once here, so all plants share these three variables.
         RecipeLanguageModel.Context = context.Object;
      }

      /// <summary>
      /// A project with a device (its recipe files: variable, type, value and name, separated by ';'), an application,
      /// the recipe manager below it and a recipe definition below that, each created by its factory as the host does.
      /// </summary>
      private static Plant CreatePlant()
      {
         // Every test names its file Fast.txtrecipe. A fresh folder per plant keeps tests that run
         // in the same process from overwriting each other's files.
         var plant = new Plant { Folder = Path.Combine(Path.GetTempPath(), "RecipeManObjectTests" + Guid.NewGuid().ToString("N")) };
         Directory.CreateDirectory(plant.Folder);
         // Loads a minimal project document from memory. The returned handle names this project in
         // every later object-manager call.
         plant.Handle = ObjectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "p", plant.Folder);
         // Points TestProjectManager.Primary at a mock project that carries this plant's handle.
         // Each CreatePlant call replaces the previous plant's project.
         TestProjectManager.Primary = Mock.Of<IProject>(p => p.Handle == plant.Handle);

         // Example: the third plant created in a run gets the id "0000 3".
         string stId = "0000 " + (++s_nextDevice);
         var identification = Mock.Of<IDeviceIdentification>(i => i.Type == 4096 && i.Id == stId && i.Version == "3.5.10.0");
         var device = new Mock<IDeviceObject>();
         device.Setup(d => d.DeviceIdentification).Returns(identification);
         var settings = new DeviceSettings();
         // Column list and separator used by this device's recipe files. With them, a saved line
         // reads like PLC_PRG.iSpeed;INT;1500;Speed, as the first test asserts.
         settings.Values[@"RecipeManager\SelectedColumns"] = "0|2|1|3";
         settings.Values[@"RecipeManager\TokenSeparator"] = ";";
         ((TargetSettingsList)ComponentManager.Singleton.GetSystemInstance<ITargetSettingsManager>().Settings).Add(identification, settings);
         // Guid.Empty as the parent places the device at the project's top level. The application
         // is added below the device.
         Guid deviceGuid = ObjectMgr.AddObject(plant.Handle, Guid.Empty, Guid.NewGuid(), device.Object, "Plc", -1);
         Guid application = ObjectMgr.AddObject(plant.Handle, deviceGuid, Guid.NewGuid(), Mock.Of<IApplicationObject>(), "App", -1);

         plant.RecipeManager = AddByFactory(plant.Handle, application, RecipeManObjectFactoryTypeGuid, "Recipe Manager");
         plant.Definition = AddByFactory(plant.Handle, plant.RecipeManager, RecipeDefinitionObjectFactoryTypeGuid, "Recipes");
         return plant;
      }

      /// <summary>
      /// Follows the host's creation order: the factory builds the object, AddObject stores it
      /// under the parent, and ObjectCreated then receives the guid that AddObject returned.
      /// WizardPage is asserted non-null before anything is added.
      /// </summary>
      private static Guid AddByFactory(int nProject, Guid parent, Guid factoryTypeGuid, string stName)
      {
         var factory = (IObjectFactory)ComponentManager.Singleton.CreateInstance(factoryTypeGuid);
         Assert.NotNull(factory.WizardPage);
         Guid created = ObjectMgr.AddObject(nProject, parent, Guid.NewGuid(), factory.Create(), stName, -1);
         factory.ObjectCreated(nProject, created);
         return created;
      }

      /// <summary>The definition gets the two variables and the recipe "Fast" with the values given.</summary>
      private static void DefineRecipe(Plant plant, string stSpeed, string stRatio)
      {
         // Edits made through GetObjectToModify are committed by SetObject at the end of the
         // method. The tests read the result back through Definition.
         IMetaObject mo = ObjectMgr.GetObjectToModify(plant.Handle, plant.Definition);
         var definition = (IRecipeDefinitionObject2)mo.Object;
         foreach (var variable in new[] { ("PLC_PRG.iSpeed", "Speed"), ("PLC_PRG.lrRatio", "Ratio") })
         {
            // The value indices below rely on the variables being defined before the recipe:
            // RecipeValues[0] belongs to Speed and RecipeValues[1] to Ratio.
            IRecipeVariable created = definition.CreateVariable();
            created.VariableName = variable.Item1;
            created.Name = variable.Item2;
            definition.Variables.Add(created);
         }
         IRecipe recipe = definition.CreateRecipe("Fast");
         definition.Recipes.Add(recipe);
         recipe.RecipeValues[0].Value = stSpeed;
         recipe.RecipeValues[1].Value = stRatio;
         ObjectMgr.SetObject(mo, true, null);
      }

      /// <summary>
      /// Looks the definition up again from the object manager on each call, so the assertions see
      /// what was stored.
      /// </summary>
      private static IRecipeDefinitionObject2 Definition(Plant plant) => (IRecipeDefinitionObject2)ObjectMgr.GetObjectToRead(plant.Handle, plant.Definition).Object;

      /// <summary>
      /// Values of the first recipe as strings, in variable order. In the first test, for example,
      /// this is {"1500", "0.30000000000000004"} before saving.
      /// </summary>
      private static string[] Values(Plant plant) => Definition(plant).Recipes[0].RecipeValues.Select(v => v.Value).ToArray();

      [Fact]
      public void ARecipeIsWrittenToItsFileAndReadBack()
      {
         Plant plant = CreatePlant();
         // This is 0.1 + 0.2 printed with 17 digits. The short text 0.3 parses to a different
         // double.
         DefineRecipe(plant, "1500", "0.30000000000000004");
         Assert.Equal(new[] { "INT", "LREAL" }, Definition(plant).Variables.Cast<IRecipeVariable>().Select(v => v.TypeAsString));
         string stFile = Path.Combine(plant.Folder, "Fast.txtrecipe");

         Definition(plant).CreateFileAccess().SaveRecipe("Fast", stFile, 1000);

         // One line per variable, in the device's columns; a real value that its short text does not give exactly keeps its bits.
         string[] lines = File.ReadAllLines(stFile);
         Assert.Equal(2, lines.Length);
         Assert.Equal("PLC_PRG.iSpeed;INT;1500;Speed", lines[0]);
         // The value column starts with the short text 0.3 followed by F16#. Only this prefix and
         // the name column are checked.
         Assert.StartsWith("PLC_PRG.lrRatio;LREAL;0.3F16#", lines[1]);
         Assert.EndsWith(";Ratio", lines[1]);

         // Every value is zeroed first, so only the load can produce the values asserted below.
         foreach (IRecipeValue value in Definition(plant).Recipes[0].RecipeValues)
            value.Value = "0";
         // Loaded with no callback. The file is the one just saved and holds both variables.
         Definition(plant).CreateFileAccess().LoadRecipe("Fast", stFile, null, null);

         string[] loaded = Values(plant);
         Assert.Equal("1500", loaded[0]);
         // The comparison is made as doubles. Any spelling that parses to exactly 0.1 + 0.2
         // passes, so the bits must survive the round trip.
         Assert.Equal(0.1 + 0.2, double.Parse(loaded[1], CultureInfo.InvariantCulture));
      }

      [Fact]
      public void ADollarSignInAStringValueIsReadBackFromTheFileAsWritten()
      {
         Plant plant = CreatePlant();
         IMetaObject mo = ObjectMgr.GetObjectToModify(plant.Handle, plant.Definition);
         var definition = (IRecipeDefinitionObject2)mo.Object;
         IRecipeVariable text = definition.CreateVariable();
         text.VariableName = "PLC_PRG.sText";
         definition.Variables.Add(text);
         IRecipe recipe = definition.CreateRecipe("Fast");
         definition.Recipes.Add(recipe);
         // IEC string literal in which $$ is the escape for one dollar sign. After save and load
         // the text must come back with the escape neither undone nor doubled.
         recipe.RecipeValues[0].Value = "'Net$$Total'";
         ObjectMgr.SetObject(mo, true, null);
         string stFile = Path.Combine(plant.Folder, "Fast.txtrecipe");

         Definition(plant).CreateFileAccess().SaveRecipe("Fast", stFile, 1000);
         // Cleared to an empty literal so that only the load can restore the value.
         Definition(plant).Recipes[0].RecipeValues[0].Value = "''";
         Definition(plant).CreateFileAccess().LoadRecipe("Fast", stFile, null, null);

         Assert.Equal(new[] { "'Net$$Total'" }, Values(plant));
      }

      [Fact]
      public void AVariableNameWithAnUnclosedBracketIsTaken()
      {
         Plant plant = CreatePlant();
         IRecipeVariable variable = Definition(plant).CreateVariable();

         // The setter runs on a worker task. A setter that hangs on the unclosed '[' then shows up
         // as a timed-out Wait instead of blocking the whole run.
         var naming = System.Threading.Tasks.Task.Run(() => variable.VariableName = "PLC_PRG.aSpeeds[1");

         // Ten seconds. On a timeout Wait returns false and fails the test, while the task may
         // still be running.
         Assert.True(naming.Wait(10000));
         Assert.Equal("PLC_PRG.aSpeeds[1", variable.VariableName);
      }

      [Fact]
      public void AFileThatMissesAVariableIsNotLoadedWhenTheCallbackRefuses()
      {
         Plant plant = CreatePlant();
         DefineRecipe(plant, "1500", "0.5");
         string stFile = Path.Combine(plant.Folder, "Fast.txtrecipe");
         // The file has only the speed line, so PLC_PRG.lrRatio is missing from it.
         File.WriteAllText(stFile, "PLC_PRG.iSpeed;INT;900;Speed\r\n");
         var callback = new RefusingCallback();

         Assert.Throws<RecipeOperationCanceledException>(() => Definition(plant).CreateFileAccess().LoadRecipe("Fast", stFile, null, callback));

         Assert.Equal(new[] { "PLC_PRG.lrRatio" }, callback.Missing);
         // After the refusal the stored values stay as defined; the file's 900 is not taken.
         Assert.Equal(new[] { "1500", "0.5" }, Values(plant));
      }

      [Fact]
      public void ARecipeThatTheDefinitionDoesNotHaveIsAFileError()
      {
         Plant plant = CreatePlant();
         DefineRecipe(plant, "1500", "0.5");

         // Saving a recipe name the definition does not have throws RecipesFileException. The
         // File.Exists check shows the error comes before any file is created.
         Assert.Throws<RecipesFileException>(() => Definition(plant).CreateFileAccess().SaveRecipe("Slow", Path.Combine(plant.Folder, "Slow.txtrecipe"), 1000));
         Assert.False(File.Exists(Path.Combine(plant.Folder, "Slow.txtrecipe")));
      }

      /// <summary>The script objects of the recipe manager and of its definition, as the script engine hands them to the driver.</summary>
      private static IEnumerable<object> ScriptExtensions(Plant plant, Guid objectGuid)
      {
         // Created by type guid like the factories. The Contains check makes sure the extender
         // declares IScriptObject before it is handed one.
         var extender = (IObjectExtender)ComponentManager.Singleton.CreateInstance(RecipeObjectExtenderTypeGuid);
         Assert.Contains(typeof(IScriptObject), extender.ExtendableTypes);
         // With DefaultValue.Mock, members that are not set up return further mocks instead of
         // null. Only handle and guid get real values, and they point to the plant's object.
         var scriptObject = new Mock<IScriptObject> { DefaultValue = DefaultValue.Mock };
         scriptObject.Setup(o => o.handle).Returns(plant.Handle);
         scriptObject.Setup(o => o.guid).Returns(objectGuid);
         var extended = Mock.Of<IExtendedObject<IScriptObject>>(e => e.BaseObject == scriptObject.Object);
         // ToList runs GetExtensions once, so callers can enumerate the result repeatedly; the
         // first script test does so twice.
         return extender.GetExtensions(extended).ToList();
      }

      [Fact]
      public void AScriptSetsTheRecipeFilesOfTheRecipeManager()
      {
         Plant plant = CreatePlant();
         IEnumerable<object> extensions = ScriptExtensions(plant, plant.RecipeManager);
         var recipeManager = extensions.OfType<IScriptRecipeManObject>().Single();
         // The recipe manager's extensions include a definition marker whose is_recipedefinition
         // is false.
         Assert.False(extensions.OfType<IScriptRecipeDefinitionMarker>().Single().is_recipedefinition);

         // Script settings are written through to the stored object. The test reads
         // StorageSettings back from the object manager, not from the script object.
         recipeManager.storage_type = RecipeStorageType.textual;
         recipeManager.storage_separator = RecipeStorageSeperator.comma;
         recipeManager.storage_columns = new[] { RecipeStorageColumn.variable, RecipeStorageColumn.currentvalue, RecipeStorageColumn.comment };

         var storage = ((IRecipeManObject3)ObjectMgr.GetObjectToRead(plant.Handle, plant.RecipeManager).Object).StorageSettings;
         Assert.Equal(RecipeManagerStorageType.Textual, storage.StorageType);
         Assert.Equal(",", storage.TokenSeparator);
         // The columns variable, current value and comment come out as the list 0|1|4.
         Assert.Equal("0|1|4", storage.ColumnList);
         Assert.Equal(RecipeStorageSeperator.comma, recipeManager.storage_separator);
      }

      [Fact]
      public void ASeparatorIsOnlyTakenForTextualRecipeFiles()
      {
         Plant plant = CreatePlant();
         var recipeManager = ScriptExtensions(plant, plant.RecipeManager).OfType<IScriptRecipeManObject>().Single();

         // Binary storage is set before the separator. The pipe is then not stored, the token
         // separator stays ';', and the storage type still reads back as binary.
         recipeManager.storage_type = RecipeStorageType.binary;
         recipeManager.storage_separator = RecipeStorageSeperator.pipe;

         var storage = ((IRecipeManObject3)ObjectMgr.GetObjectToRead(plant.Handle, plant.RecipeManager).Object).StorageSettings;
         Assert.Equal(RecipeManagerStorageType.Binary, storage.StorageType);
         Assert.Equal(";", storage.TokenSeparator);
         Assert.Equal(RecipeStorageType.binary, recipeManager.storage_type);
      }

      [Fact]
      public void TheScriptDefinitionRefusesASecondVariableOfTheSameName()
      {
         Plant plant = CreatePlant();
         var definition = ScriptExtensions(plant, plant.Definition).OfType<IScriptRecipeDefinitionObject>().Single();

         // add takes the application variable name. Its type is then reported as INT, the type the
         // precompile context gives for that name.
         IScriptRecipeVariable speed = definition.variables.add("PLC_PRG.iSpeed");
         speed.name = "Speed";

         // Names that differ only in case count as the same variable. The second add throws
         // ArgumentException, and the definition keeps one variable with the name set on the
         // first.
         Assert.Throws<ArgumentException>(() => definition.variables.add("plc_prg.ISPEED"));
         Assert.Equal(1, definition.variables.__len__());
         Assert.Equal("Speed", Definition(plant).Variables[0].Name);
         Assert.Equal("INT", definition.variables[0].type);
      }
   }
}
