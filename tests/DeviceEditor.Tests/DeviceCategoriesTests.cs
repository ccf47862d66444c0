/*
 * Checks that device categories are found by their type guid through the component manager, and
 * that each category's parent guid leads, one lookup at a time, up to the fieldbus root, whose
 * parent is the empty guid. TestEngine supplies the engine interface the components ask for. It
 * has no frame and no message service, and it answers every resource request by reading the
 * calling type's assembly directly.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceCategories;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

namespace DeviceEditor.Tests
{
   public class DeviceCategoriesTests
   {
      [Fact]
      public void CategoryFoundByItsGuidNamesItselfAndLeadsUpToTheFieldbusRoot()
      {
         // Touching the type loads its assembly before the guid lookup below, so the component
         // manager can find the category classes it holds.
         Assert.NotNull(typeof(FieldbusDeviceCategory).Assembly);
         // The device repository looks a category up by its type guid, then its parents the same way.
         var category = (IDeviceCategory)ComponentManager.Singleton.CreateInstance(new Guid("{7E2DDA4F-B35B-4ce5-8816-43E91EE6CD54}"));
         Assert.Equal(90, category.Category);
         Assert.Equal("Modbus serial client", category.Name);
         // A width of 16 shows the small icon was built from real image data and not left empty.
         Assert.Equal(16, category.SmallIcon.Width);
         // Second lookup: the parent guid of the serial client leads to the Modbus category.
         var parent = (IDeviceCategory)ComponentManager.Singleton.CreateInstance(category.ParentDeviceCategory);
         Assert.Equal("Modbus", parent.Name);
         // Third lookup, using the Modbus category's parent guid.
         var root = (IDeviceCategory)ComponentManager.Singleton.CreateInstance(parent.ParentDeviceCategory);
         Assert.IsType<FieldbusDeviceCategory>(root);
         // The empty parent guid is what ends the walk up the chain.
         Assert.Equal(Guid.Empty, root.ParentDeviceCategory);
      }
   }

   /// <summary>The host engine: its resource manager reads the resources that the plug-in's assembly embeds.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IEngine")]
   public class TestEngine : IEngine, IResourceManager
   {
      public PELTELOR.ElreVia.Core.Views.IFrame Frame => null;
      public IMessageService MessageService => null;
      /// <summary>
      /// The engine serves as its own resource manager, so every resource call goes to the methods
      /// below.
      /// </summary>
      public IResourceManager ResourceManager => this;
      /// <summary>
      /// Handlers added to UIReady are dropped, so the event never reaches them.
      /// </summary>
      public event EngineStateHandler UIReady { add { } remove { } }
      /// <summary>
      /// The stream is looked up by its full manifest resource name in the assembly of the given
      /// type; Icon, Bitmap and Cursor each read from such a stream.
      /// </summary>
      public Icon GetIcon(Type type, string stResourceName) => new Icon(type.Assembly.GetManifestResourceStream(stResourceName));
      public Bitmap GetBitmap(Type type, string stResourceName) => new Bitmap(type.Assembly.GetManifestResourceStream(stResourceName));
      public Cursor GetCursor(Type type, string stResourceName) => new Cursor(type.Assembly.GetManifestResourceStream(stResourceName));
      public object GetObject(Type type, string stName) => GetObject(type, stName, null);
      /// <summary>
      /// A new ResourceManager on each call looks up the resources named after the type's full name
      /// in its assembly; a null culture means the current UI culture.
      /// </summary>
      public object GetObject(Type type, string stName, System.Globalization.CultureInfo culture) => new System.Resources.ResourceManager(type).GetObject(stName, culture);
      public string GetString(Type type, string stName) => GetString(type, stName, null);
      public string GetString(Type type, string stName, System.Globalization.CultureInfo culture) => new System.Resources.ResourceManager(type).GetString(stName, culture);
   }
}
