/*
 * Creates the data type diff viewer factory through the component manager and checks which object
 * types it accepts. It then loads an empty project and adds two data type objects whose struct
 * declarations differ by one member. The two are compared in a viewer shown on a form. The static
 * constructor points the component manager at the test output folder before any factory is
 * created.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using _3S.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DUTObject;
using PELTELOR.ElreVia.VarDeclObject;
using Xunit;

namespace IECTextEditor.Tests
{
   /// <summary>The data type editor's diff viewer (part 304), which the project compare asks the factory for.</summary>
   public class DUTEditorTests
   {
      private static readonly Guid DUTEmbeddedDiffViewerFactoryTypeGuid = new Guid("{E85F5365-A6E1-4621-8A13-9F141933AED2}");
      private static readonly Guid DUTObjectFactoryTypeGuid = new Guid("{661FEE33-9787-4975-9672-A21A5E4D3FB2}");

      private static IObjectManager ObjectMgr => ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

      static DUTEditorTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(DUTEditorTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      private static Guid AddDut(int nHandle, string stType)
      {
         var factory = (IObjectFactory)ComponentManager.Singleton.CreateInstance(DUTObjectFactoryTypeGuid);
         // Both objects are added at the project root, given by the empty parent guid, with new
         // guids and the same name; the factory's first parameter is an empty guid string and its
         // second is the declaration text.
         return ObjectMgr.AddObject(nHandle, Guid.Empty, Guid.NewGuid(), factory.Create(new[] { Guid.Empty.ToString(), stType }), "ST_Axis", -1);
      }

      [Fact]
      public void TheDiffViewerComparesTheDeclarationsOfTwoDataTypes()
      {
         var factory = (IEmbeddedDiffViewerFactory)ComponentManager.Singleton.CreateInstance(DUTEmbeddedDiffViewerFactoryTypeGuid);
         Assert.True(factory.AcceptsObjectType(typeof(DUTObject), new[] { typeof(IVarDeclObject) }));
         // The accepted interface list must hold exactly one IVarDeclObject; a second entry makes
         // the factory refuse the type.
         Assert.False(factory.AcceptsObjectType(typeof(DUTObject), new[] { typeof(IVarDeclObject), typeof(IVarDeclObject) }));

         int nHandle = ObjectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "Test.project", Path.GetTempPath());
         Guid left = AddDut(nHandle, "TYPE ST_Axis :\nSTRUCT\n  nLimit : INT;\nEND_STRUCT\nEND_TYPE");
         Guid right = AddDut(nHandle, "TYPE ST_Axis :\nSTRUCT\n  nLimit : INT;\n  nSpeed : INT;\nEND_STRUCT\nEND_TYPE");
         using (var form = new Form())
         {
            IEmbeddedDiffViewer viewer = factory.Create(nHandle, left, nHandle, right, false, false, false, "Left", "Right");
            form.Controls.Add(viewer.EmbeddedControl);
            // Showing the form creates the embedded control's window before UpdateContents fills
            // the viewer.
            form.Show();
            viewer.UpdateContents(false);

            // The IEC diff viewer inside got both declarations through the data type's text, and 632's diff engine
            // found the one line that the left side lacks (the right side is the original).
            Assert.Equal("0/1/0", $"{viewer.AdditionsCount}/{viewer.DeletionsCount}/{viewer.ChangesCount}");
            Assert.Equal("Left", viewer.LeftLabel);
         }
      }
   }
}
