/*
 * Sends a factory reset request that consists only of the target MAC bytes, then reads two uints
 * from the reply, errorCode first and pnioStatus second. Read always returns true, so callers
 * judge the outcome by those two fields.
 */
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.ProfinetIO.OnlineServices
{
    internal class ResetFactorySettingsCommand
    {
        #region Members

        private byte[] _Mac;
        #endregion

        #region Properties

        public byte[] Mac
        {
            get { return _Mac; }
            set { _Mac = value; }
        }

        internal uint errorCode;
        internal uint pnioStatus;
        #endregion

        #region Methoden

        public void Write(IDataNodeWriter writer, ProfinetOnlineService pnService)
        {
            writer.Write(Mac);
        }

        public bool Read(IServiceTagReader reader, ProfinetOnlineService pnService)
        {
            errorCode  = reader.ReadUInt();
            pnioStatus = reader.ReadUInt();
            return true;
        }
        #endregion
    }
}
