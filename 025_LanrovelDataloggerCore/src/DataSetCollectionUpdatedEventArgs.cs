/*
 * Tells handlers which operation was performed on a data set collection and which data set it
 * concerned; both values are fixed at construction.
 */
using System;
using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;

namespace Lanrovel.Datalogger.Core
{
    public class DataSetCollectionUpdatedEventArgs : EventArgs
    {
        private DataSetCollectionOperation operation;
        private IDataSet dataSet;

        public DataSetCollectionUpdatedEventArgs(DataSetCollectionOperation operation, IDataSet dataSet)
        {
            this.operation = operation;
            this.dataSet = dataSet;
        }

        public IDataSet DataSet
        {
            get { return this.dataSet; }
        }

        public DataSetCollectionOperation Operation
        {
            get { return this.operation; }
        }
    }
}
