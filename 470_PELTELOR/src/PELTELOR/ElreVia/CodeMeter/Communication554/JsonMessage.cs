namespace PELTELOR.ElreVia.CodeMeter.Communication554
{
    public class JsonMessage
    {
        /// <summary>
        /// Status block present in every gateway response; returncode 0 means success.
        /// </summary>
        public class JsonReturnMessage
        {
            public uint returncode;//: Status code
            public string errortext;//: Status description as text
            public uint internalerrorcode;//: Internal status code
            public string internalerrortext;//: Internal status description as text
            public string version;
        }

        /// <summary>
        /// When this is null, the response is classed as a format error before any typed parsing.
        /// </summary>
        public JsonMessage.JsonReturnMessage returnmessage;//: Processing status (JSON only, see GetStatusList)
    }
}
