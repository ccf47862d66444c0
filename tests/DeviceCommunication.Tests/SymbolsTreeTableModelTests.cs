using System;
using System.Collections.Generic;
using System.Reflection;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceCommunicationEditor;
using Xunit;

namespace DeviceCommunication.Tests
{
   public class SymbolsTreeTableModelTests
   {
      static SymbolsTreeTableModelTests()
      {
         // The host's engine, whose resource manager gives the tree nodes their icons.
         Assembly.Load("PELTELOR.ElreVia.Engine");
      }

      [Fact]
      public void ASymbolNodeReportsTheFolderOfItsApplicationAsItsParent()
      {
         var rights = new List<SymbolDeviceRightsObject> { new SymbolDeviceRightsObject("Symbols") { ApplicationName = "App" } };
         using (var view = new TreeTableView())
         {
            // The symbol rights page of the symbol configuration builds the model and refills it.
            Type type = typeof(SymbolDeviceRightsObject).Assembly.GetType("PELTELOR.ElreVia.DeviceCommunicationEditor.SymbolsTreeTableModel");
            var model = (ITreeTableModel)Activator.CreateInstance(type, BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { view, rights }, null);
            type.GetMethod("Refill", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(model, null);

            ITreeTableNode folder = model.Sentinel.GetChild(0);
            Assert.Same(folder, folder.GetChild(0).Parent);
         }
      }
   }
}
