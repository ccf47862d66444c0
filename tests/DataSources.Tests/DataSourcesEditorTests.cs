/*
 * Drive the data sources editor the way the host does. Each test builds a project with an
 * application, the data sources object below it and a data source below that. It opens the editor
 * view on a shown Form, works its controls or tree-table models, saves, and reads the stored
 * object back through the object manager. The static constructor points the component manager at
 * the test assembly's folder before any singleton is used. Controls are found by name among all
 * descendants, and exactly one match is required, so a search must not reach two controls of the
 * same name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.DataSourcesObject.Provider;
using Xunit;

namespace DataSources.Tests
{
   /// <summary>The data sources editor (part 488): the view the host opens on a data source below the data sources object.</summary>
   public class DataSourcesEditorTests
   {
      /// <summary>
      /// Type guids by which the component manager creates the view factory, the two object
      /// factories and the browse control.
      /// </summary>
      private static readonly Guid ViewFactoryTypeGuid = new Guid("{D9431960-EAF3-487A-BC00-88C512855A1E}");
      private static readonly Guid DataSourcesFactoryTypeGuid = new Guid("{0AE28D25-4E4D-4F7E-A9F2-D73467F078D4}");
      private static readonly Guid DataSourceFactoryTypeGuid = new Guid("{E55383C9-2A31-4EE4-923E-25D4862D8F41}");
      private static readonly Guid BrowseControlTypeGuid = new Guid("{47A3318E-AA60-41F2-A4B4-F85EACB51C22}");
      /// <summary>
      /// Standard command ids handed to ExecuteStandardCommand for copy and paste.
      /// </summary>
      private static readonly Guid EditCopy = new Guid("{E76B8E0B-9247-41e7-93D5-80FE36AF9449}");
      private static readonly Guid EditPaste = new Guid("{73A7678B-2707-44f6-963B-8A4B3C05A331}");

      static DataSourcesEditorTests()
      {
         // A static constructor runs before the class is first used, so the folders are set before
         // ComponentManager.Singleton is reached. The plug-ins folder "." is relative to that
         // root, which means the test assembly's own folder.
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(DataSourcesEditorTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>
      /// Asks the component manager for the system instance on every access rather than holding
      /// one.
      /// </summary>
      private static IObjectManager ObjectMgr => ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

      /// <summary>
      /// A project with an application, the data sources object below it and, below that, a data source with one
      /// top-level mapping.
      /// </summary>
      private static Guid CreateDataSource(out int nProject)
      {
         // A minimal project document is loaded from memory. The handle it returns identifies the
         // project in every later object manager call.
         nProject = ObjectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "p", Path.GetTempPath());
         // The application object (122) needs the online manager and more of the host: a double stands for it.
         var application = Moq.Mock.Of<PELTELOR.ElreVia.ApplicationObject.IApplicationObject>();
         // Guid.Empty as the parent places the application at the top of the project.
         Guid gdApplication = ObjectMgr.AddObject(nProject, Guid.Empty, Guid.NewGuid(), application, "Application", -1);
         var manager = ((IObjectFactory)ComponentManager.Singleton.CreateInstance(DataSourcesFactoryTypeGuid)).Create();
         Guid gdManager = ObjectMgr.AddObject(nProject, gdApplication, Guid.NewGuid(), manager, "DatasourcesManager", -1);
         var source = (DataSourceObject)((IObjectFactory)ComponentManager.Singleton.CreateInstance(DataSourceFactoryTypeGuid)).Create();
         // The mapping below names its type "INT", and this scalar type, added first, supplies it.
         source.Mapping.AddMappingType(source.Factory.CreateMappingTypeScalar("INT", "INT"));
         source.Mapping.ToplevelMappings.AddMapping(source.Factory.CreateMappingInstanceToplevel("INT", "DS_Speed", "GVL.iSpeed", MapCreateType.CreateNew, BrowseAccess.ReadWrite, BrowseAccess.ReadWrite));
         return ObjectMgr.AddObject(nProject, gdManager, Guid.NewGuid(), source, "Drive", -1);
      }

      /// <summary>As the host opens an editor: the view factory from the component manager, the view on the object.</summary>
      private static IEditorView OpenEditor(int nProject, Guid gdSource, Form form)
      {
         // The asserts check that the factory accepts a single data source but not the data
         // sources object above it.
         var factory = (IModelessEditorViewFactory)ComponentManager.Singleton.CreateInstance(ViewFactoryTypeGuid);
         Assert.True(factory.AcceptsObjectType(typeof(DataSourceObject), new Type[0]));
         Assert.False(factory.AcceptsObjectType(typeof(DataSourcesObject), new Type[0]));
         IEditorView view = factory.Create();
         ((IEditor)view).SetObject(nProject, gdSource);
         view.Control.Dock = DockStyle.Fill;
         form.Controls.Add(view.Control);
         form.Show();
         ((IEditor)view).Reload();
         return view;
      }

      /// <summary>
      /// Controls.Find with true searches all descendants. Assert.Single fails on no match or on
      /// several, and IsAssignableFrom fails if the found control is not a T.
      /// </summary>
      private static T Find<T>(Control control, string stName) where T : Control => Assert.IsAssignableFrom<T>(Assert.Single(control.Controls.Find(stName, true)));

      /// <summary>The top-level mappings as the instances page shows them: the model of its tree table.</summary>
      private static ITreeTableModel InstancesPage(IEditorView view) => Find<TreeTableView>(Find<Control>(view.Control, "_toplevelMappingInstances"), "_ttvInstances").Model;

      /// <summary>
      /// GetObjectToRead returns what the object manager holds, so the asserts see only what Save
      /// stored.
      /// </summary>
      private static IDataSourceObject Read(int nProject, Guid gdSource) => (IDataSourceObject)ObjectMgr.GetObjectToRead(nProject, gdSource).Object;

      /// <summary>Changes the data source as the object manager hands it out to be modified, and stores it.</summary>
      private static void Modify(int nProject, Guid gdSource, Action<IDataSourceObject> change)
      {
         IMetaObject mo = ObjectMgr.GetObjectToModify(nProject, gdSource);
         change((IDataSourceObject)mo.Object);
         // The modified object is written back through SetObject; without this the change made by
         // the action is not stored.
         ObjectMgr.SetObject(mo, true, null);
      }

      /// <summary>The mapping types page with its types list focused, as when the user clicks into the list.</summary>
      private static TreeTableView TypesPage(IEditorView view)
      {
         // Tab index 1 is the mapping types page. Focus goes to its list so that the copy and
         // paste commands of the paste test act on it.
         Find<TabControl>(view.Control, "_tab").SelectedIndex = 1;
         var types = Find<TreeTableView>(view.Control, "_ttvTypes");
         types.Focus();
         return types;
      }

      /// <summary>A browse result as a provider's browse hands it to the browse control.</summary>
      private class DataModel : BrowseResult, IDataModelInformation
      {
         public DataModel(params IVariable[] variables) : base(variables) { }
         /// <summary>
         /// The model says it carries type names and has no messages. FillObject leaves the data
         /// source unchanged.
         /// </summary>
         public DataModelInformationFlags Flags => DataModelInformationFlags.ContainsTypenames;
         public IEnumerable<IDataModelMessage> Messages => new IDataModelMessage[0];
         public void FillObject(IDataSourceObject dso) { }
      }

      [Fact]
      public void TheViewFactoryOpensTheEditorOnADataSourceAndShowsItsMapping()
      {
         Guid gdSource = CreateDataSource(out int nProject);
         using (var form = new Form())
         {
            IEditorView view = OpenEditor(nProject, gdSource, form);

            // Column 0 of the first root row holds the local name. The remote name is looked for
            // in any column, so the test does not depend on the column order.
            ITreeTableNode row = InstancesPage(view).GetRoot(0);
            Assert.Equal("DS_Speed", row.GetValue(0));
            Assert.Contains("GVL.iSpeed", Enumerable.Range(0, InstancesPage(view).ColumnCount).Select(row.GetValue));
         }
      }

      [Fact]
      public void AMappingRenamedInTheEditorReachesTheDataSourceWhenSaved()
      {
         Guid gdSource = CreateDataSource(out int nProject);
         using (var form = new Form())
         {
            IEditorView view = OpenEditor(nProject, gdSource, form);

            // The new name is set through the model, as an edit in the table would do. Save(true)
            // then carries it to the stored data source.
            InstancesPage(view).GetRoot(0).SetValue(0, "DS_Velocity");
            ((IEditor)view).Save(true);

            IMappingInstanceBase mapping = Assert.Single(Read(nProject, gdSource).Mapping.ToplevelMappings.Mappings);
            Assert.Equal("DS_Velocity", mapping.LocalVariableName);
            Assert.Equal("GVL.iSpeed", mapping.RemoteVariableName);
         }
      }

      [Fact]
      public void TheUpdateRateTypedInTheEditorReachesTheDataSourceAndAnInvalidOneIsRefused()
      {
         Guid gdSource = CreateDataSource(out int nProject);
         using (var form = new Form())
         {
            IEditorView view = OpenEditor(nProject, gdSource, form);
            var rate = Find<TextBox>(view.Control, "_tbUpdateRateMs");

            // "250" is stored as the unsigned rate 250u. The text "fast" does not parse, so after
            // the second save the stored rate is still 250.
            rate.Text = "250";
            ((IEditor)view).Save(true);
            Assert.Equal(250u, Read(nProject, gdSource).UpdateRate);

            // Not a number: the text box shows the error and the data source keeps its rate.
            rate.Text = "fast";
            ((IEditor)view).Save(true);
            Assert.Equal(250u, Read(nProject, gdSource).UpdateRate);
         }
      }

      [Fact]
      public void AVariableChosenForReadingIsMappedForReadingAlsoWhereTheControllerAllowsWriting()
      {
         Guid gdSource = CreateDataSource(out int nProject);
         // This object is taken to modify and is never stored. The browse control and the asserts
         // below all work on this same in-memory object.
         var dso = (IDataSourceObject)ObjectMgr.GetObjectToModify(nProject, gdSource).Object;
         // The variable was mapped flat, for reading only.
         dso.InsertBrowseResultStructured = false;
         dso.Mapping.ToplevelMappings.ClearMappings();
         dso.Mapping.ToplevelMappings.AddMapping(dso.Factory.CreateMappingInstanceToplevel("INT", "PLC_PRG_iSpeed", "PLC_PRG.iSpeed", MapCreateType.CreateNew, BrowseAccess.Read, BrowseAccess.ReadWrite));
         // The controller offers the variable for reading and writing.
         var browse = (IBrowseControl)ComponentManager.Singleton.CreateInstance(BrowseControlTypeGuid);
         // The controller lists PLC_PRG as a structure whose member iSpeed is an INT with read and
         // write access.
         browse.Initialize(dso, new DataModel(BrowseResult.Var("PLC_PRG", BrowseResult.Struct("PLC_PRG", BrowseResult.Var("iSpeed", BrowseResult.Scalar("INT"), BrowseAccess.ReadWrite)), BrowseAccess.ReadWrite)), null, null, false);
         using (var form = new Form())
         {
            form.Controls.Add((Control)browse);
            form.Show();

            // FillObject runs while the form is shown and before it is disposed at the end of the
            // using block.
            browse.FillObject(dso);
         }

         // Assert.Single requires that the existing mapping is kept, not joined by a second one.
         // The asserts then check that it keeps the read access chosen before, next to the
         // controller's maximal read-write access.
         IMappingInstanceBase mapping = Assert.Single(dso.Mapping.ToplevelMappings.Mappings);
         Assert.Equal("PLC_PRG.iSpeed", mapping.RemoteVariableName);
         Assert.Equal(BrowseAccess.Read, mapping.AccessRight);
         Assert.Equal(BrowseAccess.ReadWrite, mapping.MaximalAccessRight);
      }

      [Fact]
      public void AMappingTypePastedFromAnotherDataSourceUnderANameInUseGetsTheNextFreeName()
      {
         // The copied structure type comes after a mapping that uses it; the target holds a type of that name of its own and no item with the copied id.
         Guid gdFrom = CreateDataSource(out int nFrom);
         Modify(nFrom, gdFrom, dso =>
         {
            // In the source data source the mapping that uses ST_Drive is added before the
            // ST_Drive type itself.
            dso.Mapping.ToplevelMappings.AddMapping(dso.Factory.CreateMappingInstanceToplevel("ST_Drive", "DS_Drive", "GVL.stDrive", MapCreateType.CreateNew, BrowseAccess.ReadWrite, BrowseAccess.ReadWrite));
            dso.Mapping.AddMappingType(dso.Factory.CreateMappingTypeStructured("ST_Drive", "ST_Drive", "ST_Drive", "ST_Drive", MapCreateType.CreateNew, true));
         });
         Guid gdTo = CreateDataSource(out int nTo);
         Modify(nTo, gdTo, dso => dso.Mapping.AddMappingType(dso.Factory.CreateMappingTypeStructured("ST_Drive", "ST_Drive", "ST_Drive", "ST_Drive", MapCreateType.CreateNew, true)));
         using (var form = new Form())
         {
            IEditorView from = OpenEditor(nFrom, gdFrom, form);
            TreeTableView types = TypesPage(from);
            // The ST_Drive row of the types list is selected, so that copy takes that type.
            types.Nodes.Single(n => "ST_Drive".Equals(types.GetModelNode(n).GetValue(0))).Selected = true;
            from.ExecuteStandardCommand(EditCopy);
            // The first editor's controls are removed, so that the name searches in the second
            // editor find only its own controls.
            form.Controls.Clear();
            IEditorView to = OpenEditor(nTo, gdTo, form);
            TypesPage(to);

            to.ExecuteStandardCommand(EditPaste);
            ((IEditor)to).Save(true);
         }

         // The target holds "INT" from CreateDataSource and its own "ST_Drive". The pasted copy
         // takes the next free name, "ST_Drive_1", and the names are compared in sorted order.
         Assert.Equal(new[] { "INT", "ST_Drive", "ST_Drive_1" }, Read(nTo, gdTo).Mapping.MappingTypes.Select(t => t.Name).OrderBy(n => n));
      }

      [Fact]
      public void TheMembersOfATypeShowTheNameOfTheirMappingTypeAsTheInstancesDo()
      {
         Guid gdSource = CreateDataSource(out int nProject);
         Modify(nProject, gdSource, dso =>
         {
            // A structure type whose name the user did not set, used by an instance and by a member of another structure type.
            IMappingTypeStructured inner = dso.Factory.CreateMappingTypeStructured("ST_Inner", "ST_Inner", "ST_Inner", "ST_Inner", MapCreateType.CreateNew, false);
            inner.Mappings.AddMapping(dso.Factory.CreateMappingInstanceMember("INT", "iA", "iA", BrowseAccess.ReadWrite, BrowseAccess.ReadWrite));
            IMappingTypeStructured drive = dso.Factory.CreateMappingTypeStructured("ST_Drive", "ST_Drive", "ST_Drive", "ST_Drive", MapCreateType.CreateNew, true);
            drive.Mappings.AddMapping(dso.Factory.CreateMappingInstanceMember("ST_Inner", "stInner", "stInner", BrowseAccess.ReadWrite, BrowseAccess.ReadWrite));
            dso.Mapping.AddMappingType(inner);
            dso.Mapping.AddMappingType(drive);
            dso.Mapping.ToplevelMappings.AddMapping(dso.Factory.CreateMappingInstanceToplevel("ST_Inner", "DS_Inner", "GVL.stInner", MapCreateType.CreateNew, BrowseAccess.ReadWrite, BrowseAccess.ReadWrite));
         });
         using (var form = new Form())
         {
            IEditorView view = OpenEditor(nProject, gdSource, form);
            TreeTableView instances = Find<TreeTableView>(Find<Control>(view.Control, "_toplevelMappingInstances"), "_ttvInstances");
            TreeTableViewNode instance = instances.Nodes.Single(n => "DS_Inner".Equals(instances.GetModelNode(n).GetValue(0)));
            // Column 4 of the instances table is its type column, and its renderer shows the
            // mapping type's name.
            Assert.Equal("ST_Inner", instances.Model.GetRenderer(4).GetStringRepresentation(instance, 4));

            // The members page has no update and create-or-map columns: its type column is the third.
            TreeTableView types = TypesPage(view);
            // Selecting ST_Drive in the types list shows its members in the _typesMappingInstances
            // table.
            types.Nodes.Single(n => "ST_Drive".Equals(types.GetModelNode(n).GetValue(0))).Selected = true;
            TreeTableView members = Find<TreeTableView>(Find<Control>(view.Control, "_typesMappingInstances"), "_ttvInstances");
            TreeTableViewNode member = members.Nodes.Single(n => "stInner".Equals(members.GetModelNode(n).GetValue(0)));
            Assert.Equal("ST_Inner", members.Model.GetRenderer(2).GetStringRepresentation(member, 2));
         }
      }
   }
}
