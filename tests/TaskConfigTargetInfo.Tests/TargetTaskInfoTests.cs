/*
 * Checks how TargetTaskInfo reads task limits and external events from target settings, using a
 * settings object backed by a dictionary that the tests fill by path. The first test compares the
 * defaults of the parameterless constructor with values read from the settings. The second feeds
 * an external events XML string and checks event names, IDs and parameter kinds, then a document
 * whose root element has the wrong name.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.TaskConfig;
using Xunit;

#pragma warning disable 618 // TargetTaskInfo is marked obsolete but still shipped

namespace TaskConfigTargetInfo.Tests
{
    public class TargetTaskInfoTests
    {
        /// <summary>The device's target settings as the host hands them in: values by path.</summary>
        private sealed class Settings : ITargetSettings
        {
            /// <summary>
            /// Keys are exact paths compared case-sensitively; a value of the wrong type makes the
            /// getter's cast throw InvalidCastException.
            /// </summary>
            public readonly Dictionary<string, object> Values = new Dictionary<string, object>();
            public ITargetSectionCollection Sections => null;
            /// <summary>
            /// A missing path returns the default the caller passed.
            /// </summary>
            public bool GetBoolValue(string stPath, bool bDefault) { object o; return Values.TryGetValue(stPath, out o) ? (bool)o : bDefault; }
            public int GetIntValue(string stPath, int nDefault) { object o; return Values.TryGetValue(stPath, out o) ? (int)o : nDefault; }
            public string GetStringValue(string stPath, string stDefault) { object o; return Values.TryGetValue(stPath, out o) ? (string)o : stDefault; }
            /// <summary>
            /// A missing CDATA path returns an empty string rather than null.
            /// </summary>
            public string GetCDATAValue(string stPath) { object o; return Values.TryGetValue(stPath, out o) ? (string)o : string.Empty; }
        }

        [Fact]
        public void TaskLimitsComeFromTheTaskConfigurationSettingsElseTheDefaults()
        {
            var none = new TargetTaskInfo();
            Assert.Equal(1, none.MaxNumOfTasks);
            Assert.True(none.SupportFreewheeling);
            Assert.Equal("t#20ms", none.CycleTimeDefault);
            Assert.Empty(none.ExternalEvents);

            var ts = new Settings();
            ts.Values["taskconfiguration\\maxnumoftasks"] = 8;
            ts.Values["taskconfiguration\\supportfreewheeling"] = false;
            ts.Values["taskconfiguration\\mintaskpriority"] = 2;
            var info = new TargetTaskInfo(ts);
            Assert.Equal(8, info.MaxNumOfTasks);
            Assert.False(info.SupportFreewheeling);
            Assert.Equal(2, info.DefaultTaskPriority); // the default priority falls back to the minimum
            // The maximum priority is not in the settings, so the test expects 15 when only the
            // minimum is given.
            Assert.Equal(15, info.MaxTaskPriority);
        }

        [Fact]
        public void ExternalEventsAreReadWithTheirParameters()
        {
            var ts = new Settings();
            // Irq1 has an id and four parameters of different kinds; Irq2 has neither an id nor a
            // parameter list.
            ts.Values["taskconfiguration\\externalevents"] =
                "<externalevents><externalevent><name>Irq1</name><id>7</id><parameterlist>" +
                "<bool><name>Edge</name><default>True</default></bool>" +
                "<text><name>Label</name><default>x</default></text>" +
                "<textselection><name>Mode</name><default>1</default><selection>A</selection><selection>B</selection></textselection>" +
                "<float><name>Unknown</name></float>" +
                "</parameterlist></externalevent><externalevent><name>Irq2</name></externalevent></externalevents>";
            var events = new TargetTaskInfo(ts).ExternalEvents;

            Assert.Equal(2, events.Length);
            Assert.Equal("Irq1", events[0].Name);
            Assert.Equal(7, events[0].ID);
            // An event with no id element is expected to read as -1.
            Assert.Equal(-1, events[1].ID);
            Assert.Equal(0, events[1].Parameters.Count);
            var ps = events[0].Parameters;
            Assert.Equal(3, ps.Count); // the unknown kind is skipped
            Assert.True(((BoolParamConfig)ps.FindParameter("Edge")).Default);
            Assert.Equal("x", ((TextParamConfig)ps.FindParameter("Label")).Default);
            var mode = (ChoiceParamConfig)ps.FindParameter("Mode");
            // The textselection kind is expected to yield a ChoiceParamConfig with default 1 and
            // its selection elements in document order.
            Assert.Equal(1, mode.Default);
            Assert.Equal(new[] { "A", "B" }, mode.ChoiceValues);

            // The same kind of event under a root named events instead of externalevents: the test
            // expects no events at all.
            ts.Values["taskconfiguration\\externalevents"] = "<events><externalevent><name>Irq1</name></externalevent></events>";
            Assert.Empty(new TargetTaskInfo(ts).ExternalEvents);
        }
    }
}
