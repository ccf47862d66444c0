/*
 * Creates access-right entries through the component manager and checks AccessRightsModel. The
 * model shows the list as tree rows, with the group name in column 0 and one check box per right
 * in columns 1 to 3. It writes an edited row back into the same entry objects. The static
 * constructor makes component lookups search the folder holding the test assembly. Each edit marks
 * the changed row, sets the cell, then applies the change with UpdateGroupsAndRights.
 */
using System;
using System.Collections;
using System.IO;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualEditor.PropertyViewCommon;
using PELTELOR.ElreVia.VisualElem;
using Xunit;

namespace VisualEditor.Tests
{
   public class AccessRightsModelTests
   {
      private static readonly Guid AccessRightInfoTypeGuid = new Guid("{DDA8FB5A-E974-4696-9C31-85AED5B08E18}");

      static AccessRightsModelTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(AccessRightsModelTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      private static IVisuAccessRightInfo Right(string stGroup, int nGroupId, VisuAccessRightType right)
      {
         var info = Assert.IsAssignableFrom<IVisuAccessRightInfo>(ComponentManager.Singleton.CreateInstance(AccessRightInfoTypeGuid));
         info.GroupName = stGroup;
         info.GroupId = nGroupId;
         info.AccessRight = right;
         return info;
      }

      private static AccessRightsModel CreateModel(ArrayList rights, bool bLayerModel)
      {
         var model = new AccessRightsModel();
         model.Initialize(rights, bLayerModel);
         return model;
      }

      /// <summary>The access rights dialog's model: a row per user group with its right checked; a right checked in
      /// a row reaches the group's entry of the element's list.</summary>
      [Fact]
      public void TheRowsShowTheGroupsRightsAndACheckedRightReachesTheList()
      {
         var rights = new ArrayList { Right("Operators", 1, VisuAccessRightType.Operable), Right("Guests", 2, VisuAccessRightType.Invisible) };
         AccessRightsModel model = CreateModel(rights, false);
         ITreeTableNode guests = model.Sentinel.GetChild(1);
         Assert.Equal("Guests", guests.GetValue(0).ToString());
         // Guests is Invisible and reads false, false, true, so column 3 is the invisible box. Per
         // the check below, column 2 is only visible.
         Assert.Equal(new object[] { false, false, true }, new[] { guests.GetValue(1), guests.GetValue(2), guests.GetValue(3) });

         // Row 1 is Guests. Checking column 2 turns it to OnlyVisible, while row 0, Operators,
         // keeps Operable.
         model.SetChangedNodeIndex(1);
         guests.SetValue(2, true);
         model.UpdateGroupsAndRights();

         Assert.Equal(VisuAccessRightType.OnlyVisible, ((IVisuAccessRightInfo)rights[1]).AccessRight);
         Assert.Equal(VisuAccessRightType.Operable, ((IVisuAccessRightInfo)rights[0]).AccessRight);
      }

      /// <summary>In the layered model no group may have less access than 'None' (all users): 'None' made only
      /// visible lifts an invisible group to visible and leaves an operable one.</summary>
      [Fact]
      public void InTheLayeredModelNoGroupIsWeakerThanNone()
      {
         // Passing true selects the layered model. The "None" group sits at row 0 with id 0.
         var rights = new ArrayList { Right("None", 0, VisuAccessRightType.Invisible), Right("Operators", 1, VisuAccessRightType.Operable), Right("Guests", 2, VisuAccessRightType.Invisible) };
         AccessRightsModel model = CreateModel(rights, true);

         model.SetChangedNodeIndex(0);
         model.Sentinel.GetChild(0).SetValue(2, true);
         model.UpdateGroupsAndRights();

         // Guests rises from Invisible to OnlyVisible to meet "None"; Operators already has more
         // access and keeps Operable.
         Assert.Equal(new[] { VisuAccessRightType.OnlyVisible, VisuAccessRightType.Operable, VisuAccessRightType.OnlyVisible },
            new[] { ((IVisuAccessRightInfo)rights[0]).AccessRight, ((IVisuAccessRightInfo)rights[1]).AccessRight, ((IVisuAccessRightInfo)rights[2]).AccessRight });
      }
   }
}
