/*
 * Provides the cross-reference view to the view framework. Create returns a new
 * CrossReferenceView, the name and description come from LegacyStrings resources, and the icon
 * comes from an embedded resource.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.CrossReferenceView;
using System;
using System.ComponentModel;
using System.Drawing;


namespace PELTELOR.ElreVia.LegacyCrossReferenceView
{
   [TypeGuid("{9642A0A0-11C3-4090-998F-03CB7E33B921}")]
   public class CrossReferenceViewFactory : IViewFactory
   {
      public CrossReferenceViewFactory()
      { }

      private static readonly Type LegacyStringsType = typeof(LegacyStrings);

      #region IViewFactory Members

      public string Description
      {
         get
         {
            return APEnvironment.Engine.ResourceManager.GetString(
               LegacyStringsType, "CrossRefViewFactoryDescription");
         }
      }

      public IView Create()
      {
          return new CrossReferenceView();
      }

        public string Name
      {
         get { 
             return APEnvironment.Engine.ResourceManager.GetString(
                 LegacyStringsType, "CrossRefViewFactoryName"); 
         }
      }

      public System.Drawing.Icon SmallIcon
      {
         get 
         {
            return ElreVia.CrossReferenceView.APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.CrossReferenceView.Resources.CrossRefSmall.ico");
         }
      }

      public Icon LargeIcon
      {
         // The large icon reuses the small one.
         get { return SmallIcon; }
      }

      #endregion

      public static Guid TypeGuid
      {
         // Reads the GUID from this class's TypeGuid attribute through reflection, so it always
         // equals the value declared above; index 0 relies on that attribute being present.
         get { return ((Core.Components.TypeGuidAttribute)typeof(CrossReferenceViewFactory).GetCustomAttributes(typeof(Core.Components.TypeGuidAttribute), false)[0]).Guid; }
      }
   }
}
