/*
 * Holds the two IO-Link configuration flags as bindable properties and moves them between an
 * IConnector and an editor view. LoadData reads an IOLinkConfig and assigns each flag through its
 * setter, so every loaded value raises PropertyChanged. SaveData builds a new IOLinkConfig from
 * the current properties and writes it back. CheckReload tells the base view model which parameter
 * changes concern this model.
 */
using PELTELOR.ElreVia.ProfinetIO.Import;

using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.DeviceObject;

using PELTELOR.ElreVia.ProfinetIO.Tasks;
using PELTELOR.ElreVia.ProfinetIO.Config;

namespace PELTELOR.ElreVia.ProfinetIO.IOLink
{
    internal class IOLinkConfigModel : DeviceEditor.Util.AbstractViewModel
    {
        #region Members
        /// <summary>
        /// Both IDs come from the same profile config factory and differ only in the second
        /// argument; CheckReload compares changed parameter IDs against exactly these two.
        /// </summary>
        private readonly int paramID_IOLinkDownload = ParamIDFactory.CreateProfileConfigID(1, 1);
        private readonly int paramID_IOLinkAdjust = ParamIDFactory.CreateProfileConfigID(1, 2);

        bool _DownloadIO;
        bool _AdjustID;
        bool _HasIODD;
        #endregion

        #region AbstractViewModel implementation
        /// <summary>
        /// Returns true only for the two flag parameters: an Id equal to paramID_IOLinkAdjust
        /// yields true, any other Id false. An argument that is not a ParameterEventArgs makes the
        /// cast throw InvalidCastException.
        /// </summary>
        public override bool CheckReload(object sender, ParameterChangedEventArgs e)
        {
            long nId = ((ParameterEventArgs)e).Parameter.Id;
            return nId == paramID_IOLinkDownload ||
                   nId == paramID_IOLinkAdjust;
        }

        public override void LoadData(IConnector con)
        {
            // Read and convert data model
            IOLinkConfig config = IOLinkData.ReadIOLinkConfig(con);
            this.DownloadIO = config.DownloadIO;
            this.AdjustID = config.AdjustID;
        }

        public override void SaveData(IConnector con)
        {
            // Read and convert data model
            IOLinkConfig config = new IOLinkConfig();
            // The config is built fresh and both fields are set, so the written record carries the
            // view's values rather than the AdjustID default of true.
            config.DownloadIO = (bool)this.DownloadIO;
            config.AdjustID = (bool)this.AdjustID;

            // Write data model
            IOLinkData.WriteIOLinkConfig(con, config);
        }
        #endregion

        #region Properties
        public bool DownloadIO
        {
            get { return this._DownloadIO; }
            set { this._DownloadIO = value; this.NotifyPropertyChanged("DownloadIO"); }
        }

        public bool AdjustID
        {
            get { return this._AdjustID; }
            set { this._AdjustID = value; this.NotifyPropertyChanged("AdjustID"); }
        }

        public bool HasIODD
        {
            get { return this._HasIODD; }
            private set { this._HasIODD = value; this.NotifyPropertyChanged("HasIODD"); }
        }
        #endregion
    }
}
