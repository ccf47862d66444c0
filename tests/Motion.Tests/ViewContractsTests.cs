/*
 * Round-trips ClipboardData through BinaryFormatter and a MemoryStream, checking that the action
 * and a copied curve's end position survive. BinaryFormatter requires every object in the graph,
 * including the curve and measurement-system clipboard objects, to be serializable.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Lanrovel.Motion.Contracts.View;
using Xunit;

namespace Motion.Tests
{
    public class ViewContractsTests
    {
        [Fact]
        public void CopiedCurvesSurviveTheClipboardsSerialization()
        {
            var curve = new CurveClipboardObject { CurveId = "7", XStartPosition = "0", XEndPosition = "90" };
            var data = new ClipboardData(ClipboardAction.Copy, new[] { curve }, new MeasurementSystemClipboardObject(), new MeasurementSystemClipboardObject());

            var formatter = new BinaryFormatter();
            var stream = new MemoryStream();
            formatter.Serialize(stream, data);
            // The stream is rewound so that Deserialize reads from the start.
            stream.Position = 0;
            var pasted = (ClipboardData)formatter.Deserialize(stream);

            Assert.Equal(ClipboardAction.Copy, pasted.CurveAction);
            Assert.Equal("90", pasted.CurveObjects[0].XEndPosition);
        }
    }
}
