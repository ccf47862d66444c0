/*
 * Carries the data set that has become active to event handlers, exposing it read-only through
 * ActiveDataSet once constructed.
 */
using System;
using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;

namespace Lanrovel.Datalogger.Core
{
    public class ActiveDataSetChangedEventArgs : EventArgs
    {
        private IDataSet activeDataSet;

        public ActiveDataSetChangedEventArgs(IDataSet activeDataSet)
        {
            this.activeDataSet = activeDataSet;
        }

        public IDataSet ActiveDataSet
        {
            get { return this.activeDataSet; }
        }
    }
}
