/*
 * Gateway reply to a license update request; result content holds the update data applied to a
 * container.
 */
namespace PELTELOR.ElreVia.CodeMeter.Communication554
{
    public class JsonUpdate:JsonMessage
    {
        public JsonUpdate.JsonUpdateResult result;

        public class JsonUpdateResult{
            public string content;
            public uint length;
            public string md5;
            }
    }
}
