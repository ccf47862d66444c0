/*
 * Feeds profile XML from strings to LanrovelMotionProfile.Create and checks what the returned
 * profile reports. For a bad header it checks the null profile and the error text instead. The
 * last test builds FASTProfileHeader directly to check its equality and its text.
 */
using System;
using System.IO;
using System.Text;
using Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.FASTProfiles;
using Xunit;

namespace MotionAndLogic.Tests
{
   /// <summary>
   /// The FAST motion profile reader: a profile file's version, date, placeholder resolutions and features.
   /// </summary>
   public class MotionProfileTests
   {
      /// <summary>
      /// The stream is disposed once Create returns, so whatever the profile keeps, such as
      /// FileContend, must already have been read by then. On failure Create gives null, with the
      /// reason in error.
      /// </summary>
      private static ILanrovelMotionProfile Read(string xml, out string error)
      {
         using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(xml)))
            return LanrovelMotionProfile.Create(stream, out error);
      }

      [Fact]
      public void AProfileFileGivesItsVersionResolutionsAndFeatures()
      {
         ILanrovelMotionProfile profile = Read(
            "<FASTProfile Version='4.3.0.0' Date='05.03.2021' AddDisplayInfo='(SP1)'>" +
            "<Resolution PlaceholderName='Axis' InsertToplevel='true'><lib name='old'/></Resolution>" +
            "<Resolution PlaceholderName='AXIS'><lib name='new'/></Resolution>" +
            "<Resolution PlaceholderName='Kinematics' InsertToplevel='maybe'><lib name='kin'/></Resolution>" +
            "<Features><SupportOfHallDevices/></Features>" +
            "</FASTProfile>", out string error);

         // Success leaves error as the empty string, not null.
         Assert.Equal("", error);
         Assert.Equal(new Version(4, 3, 0, 0), profile.Header.Version);
         // The Date attribute is read day first, then month, then year; an ISO-style date is
         // refused, as the theory below shows.
         Assert.Equal(new DateTime(2021, 3, 5), profile.Header.VersionDate);
         // ToString joins the version and AddDisplayInfo with one space.
         Assert.Equal("4.3.0.0 (SP1)", profile.Header.ToString());
         Assert.True(profile.Features.SupportOfHallDevices);
         // Placeholder names are matched ignoring case, and a later resolution replaces the earlier one.
         Assert.Equal(2, profile.Entries.Count);
         // "axis" finds the entry declared as 'Axis' and replaced by 'AXIS', so lookups also
         // ignore case.
         Assert.Contains("new", profile.Entries["axis"].Resolution);
         // The replacing 'AXIS' resolution has no InsertToplevel attribute, so the earlier 'true'
         // does not survive the replacement.
         Assert.False(profile.Entries["axis"].InsertToplevel);
         // An InsertToplevel value that is no boolean counts as false.
         Assert.False(profile.Entries["Kinematics"].InsertToplevel);
         Assert.NotNull(profile.FileContend);
      }

      /// <summary>
      /// A missing Date attribute is reported like a malformed one, quoting an empty value.
      /// </summary>
      [Theory]
      [InlineData("<FASTProfile Version='four' Date='05.03.2021'/>", "Invalid version: 'four'")]
      [InlineData("<FASTProfile Version='4.3.0.0' Date='2021-03-05'/>", "Invalid date: '2021-03-05'")]
      [InlineData("<FASTProfile Version='4.3.0.0'/>", "Invalid date: ''")]
      public void AProfileWithABadVersionOrDateIsRefusedWithItsReason(string xml, string expectedError)
      {
         ILanrovelMotionProfile profile = Read(xml, out string error);

         // A refused profile comes back as null rather than partly filled.
         Assert.Null(profile);
         Assert.Equal(expectedError, error);
      }

      [Fact]
      public void ProfileHeadersAreEqualByVersionAlone()
      {
         // The two headers differ in date and display info and share only the version.
         var first = new FASTProfileHeader(new Version(1, 2), DateTime.Today, "a", true);
         var second = new FASTProfileHeader(new Version(1, 2), DateTime.Today.AddDays(-1), null, true);

         Assert.Equal(first, second);
         // Equal hash codes match Equals, so the two headers stand for each other as dictionary or
         // set keys.
         Assert.Equal(first.GetHashCode(), second.GetHashCode());
         // With null display info, ToString is the bare version with no trailing space.
         Assert.Equal("1.2", second.ToString());
      }
   }
}
