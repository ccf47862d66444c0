/*
 * Tests the helper that turns a controller's alarm configuration into alarm info and into a
 * Structured Text declaration snippet for a global variable list. Each test creates the helper
 * through the component manager by its type guid and passes it XML. One test checks the filtering
 * and the generated declarations; the other checks that a configuration without an application
 * gives null.
 */
using System;
using System.Xml;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DataSourcesObject.Provider;
using Xunit;

namespace DataSources.Tests
{
   public class AdditionalBrowseInfoTests
   {
      private static readonly Guid HelperTypeGuid = new Guid("{615D0706-2825-4FC8-B931-6A606F0ECCC9}");

      /// <summary>
      /// Parses the given text into a new document; malformed XML makes LoadXml throw XmlException.
      /// </summary>
      private static XmlDocument Xml(string stXml)
      {
         var xml = new XmlDocument();
         xml.LoadXml(stXml);
         return xml;
      }

      [Fact]
      public void TheAlarmConfigurationOfAControllerBecomesTheDeclarationsOfItsClassesAndGroups()
      {
         // A provider asks the component manager for the helper and hands it the alarm configuration it browsed.
         var helper = (IAdditionalBrowseInfoHelper)ComponentManager.Singleton.CreateInstance(HelperTypeGuid);
         IAlarmConfigInfo info = helper.GetAlarmConfigInfo(Xml(
            "<alarmconfiguration application='App1'>" +
            "<alarmclasses><alarmclass name='Err' priority='1'/><alarmclass name='Warning' priority='300'/><alarmclass name='Info' priority='5'/></alarmclasses>" +
            "<alarmgroups countlatchvars='3'><alarmgroup name='Motor' countalarms='3' textlist='TL1'/><alarmgroup name='Pump' countalarms='5' textlist='TL2'/><alarmgroup name='NoCount'/></alarmgroups>" +
            "</alarmconfiguration>"));

         // A priority above 255 and a group without its counts are dropped; the messages count defaults to 1.
         Assert.Equal(new[] { "Err", "Info" }, Array.ConvertAll(info.GetAlarmClasses(), c => c.Name));
         // Motor and Pump remain; NoCount carries neither countalarms nor textlist.
         Assert.Equal(2, info.GetAlarmGroups().Length);
         Assert.Equal(3, info.CountLatchVariables);
         // No attribute in the XML gives a messages count, so 1 is the default.
         Assert.Equal(1, info.CountMessages);
         // Each line starts with a tab and ends with Environment.NewLine, and its name is the
         // application and AlarmConfiguration joined by double underscores. Array bounds run from
         // 0 to count minus 1, and STRING takes the longest name (4 for Info, 5 for Motor).
         // CountAlarms 8 is 3 + 5 from the groups that remain.
         Assert.Equal(
            "\tApp1__AlarmConfiguration__AlarmClasses : ARRAY[0..1] OF STRING(4) := ['Err', 'Info'];" + Environment.NewLine +
            "\tApp1__AlarmConfiguration__CountAlarmClasses : INT := 2;" + Environment.NewLine +
            "\tApp1__AlarmConfiguration__AlarmGroups : ARRAY[0..1] OF STRING(5) := ['Motor', 'Pump'];" + Environment.NewLine +
            "\tApp1__AlarmConfiguration__CountAlarms : INT := 8;" + Environment.NewLine +
            "\tApp1__AlarmConfiguration__CountAlarmGroups : INT := 2;" + Environment.NewLine,
            ((IAdditionalBrowseInfo)info).GetGVLDeclarationSTSnippet());
      }

      [Fact]
      public void AnAlarmConfigurationWithoutApplicationGivesNoInfo()
      {
         var helper = (IAdditionalBrowseInfoHelper)ComponentManager.Singleton.CreateInstance(HelperTypeGuid);

         // The application attribute is missing, so the helper returns null rather than an info
         // with no classes.
         Assert.Null(helper.GetAlarmConfigInfo(Xml("<alarmconfiguration><alarmclasses/></alarmconfiguration>")));
      }
   }
}
