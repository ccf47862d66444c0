/*
 * Records every type node and member node reported by a PlcInformationModel into AffectedNodes,
 * from construction until Dispose. The constructor subscribes to the model's TypeListChanged and
 * TypeMemberListChanged events, and Dispose unsubscribes from both.
 */
using System;

namespace ELREVIA.OpcUaDataModel.Domain.PlcInformationModel
{
    /*
     * Observes the PlcInformationModel of an InformationModelEliterepository for changes
     * and notifies the editor about affecte nodes via AffectedNodes.
     */

    internal class RepositoryChangeTracker : IDisposable
    {
        private PlcInformationModel _model;

        internal AffectedNodes AffectedNodes { get; } = new AffectedNodes();

        internal RepositoryChangeTracker(PlcInformationModel model) //not null!
        {
            _model = model;
            _model.TypeListChanged += ModelOnTypeListChanged;
            _model.TypeMemberListChanged += ModelOnTypeMemberListChanged;
        }

        private void ModelOnTypeListChanged(object sender, EventArgs e)
        {
            // Assumes the event always carries TypeListChangedEventArgs. Any other EventArgs type
            // throws InvalidCastException.
            AffectedNodes.Types.Add(((TypeListChangedEventArgs) e).TypeNode);
        }

        private void ModelOnTypeMemberListChanged(object sender, EventArgs e)
        {
            // Assumes the event always carries TypeMemberListChangedEventArgs. Any other EventArgs
            // type throws InvalidCastException.
            AffectedNodes.Members.Add(((TypeMemberListChangedEventArgs) e).TypeMemberNode);
        }


        #region IDisposable Support

        private bool disposedValue; // To detect redundant calls

        /// <summary>
        /// Only the first call has any effect. Handlers are detached only when disposing is true,
        /// while the model reference is cleared in both cases.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    _model.TypeListChanged -= ModelOnTypeListChanged;
                    _model.TypeMemberListChanged -= ModelOnTypeMemberListChanged;
                }
                _model = null;
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }

    internal class TypeMemberListChangedEventArgs : EventArgs
    {
        internal PlcModelTypeMemberNode TypeMemberNode { get; }

        internal TypeMemberListChangedEventArgs(PlcModelTypeMemberNode typeMemberNode)
        {
            TypeMemberNode = typeMemberNode;
        }
    }

    internal class TypeListChangedEventArgs : EventArgs
    {
        internal PlcModelTypeNode TypeNode { get; }

        internal TypeListChangedEventArgs(PlcModelTypeNode typeNode)
        {
            TypeNode = typeNode;
        }
    }

}
