using System;
using System.Windows.Forms;
using Lanrovel.Model.Device;

namespace Lanrovel.ParameterDialogs.Devicei900.Common
{
    /// <summary>
    /// Written for the build: the table of the onboard EtherCAT detail diagnosis, which no part holds.
    /// A plain control under a title; the page hands it its device, tells it when it is shown and hidden,
    /// and follows its reading through ReadDataProgress.
    /// </summary>
    public class EtherCatTableControl : UserControl
    {
        public event EventHandler<ReadDataProgressEventArgs> ReadDataProgress;

        public string Title { get; set; }

        public IDevice Device { get; private set; }

        public bool Shown { get; private set; }

        public void Initialize(IDevice device)
        {
            this.Device = device;
        }

        public void OnShow()
        {
            this.Shown = true;
        }

        public void OnHide()
        {
            this.Shown = false;
        }

        protected virtual void OnReadDataProgress(int currentRow, int totalNumberOfRows)
        {
            this.ReadDataProgress?.Invoke(this, new ReadDataProgressEventArgs(currentRow, totalNumberOfRows));
        }
    }

    /// <summary>Written for the build: the row the table has read, of how many.</summary>
    public class ReadDataProgressEventArgs : EventArgs
    {
        public ReadDataProgressEventArgs(int currentRow, int totalNumberOfRows)
        {
            this.CurrentRow = currentRow;
            this.TotalNumberOfRows = totalNumberOfRows;
        }

        public int CurrentRow { get; }

        public int TotalNumberOfRows { get; }
    }
}
