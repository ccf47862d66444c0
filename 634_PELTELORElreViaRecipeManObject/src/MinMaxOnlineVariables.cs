namespace PELTELOR.ElreVia.RecipeManObject
{
    using System;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Online;

    /// <summary>
    /// Wraps the creation of the online watch for Min and Max
    /// </summary>
    internal class MinMaxOnlineVariables : IDisposable
    {
        MinMaxOnlineVariable _minVar;
        MinMaxOnlineVariable _maxVar;

        public MinMaxOnlineVariables(IRecipeVariableBoundaries optBoundaries, Guid gdApplication)
        {
            // A null boundaries object yields two unconfigured limits instead of a null reference.
            string stExpr = optBoundaries == null ? null : optBoundaries.LowerBound;
            _minVar = new MinMaxOnlineVariable(stExpr, gdApplication);
            stExpr = optBoundaries == null ? null : optBoundaries.UpperBound;
            _maxVar = new MinMaxOnlineVariable(stExpr, gdApplication);
        }

        public void ResumeMonitoring()
        {
            // Unconfigured limits have no watch; the Configured check keeps them out of the
            // monitoring calls.
            if (_minVar.Configured)
                _minVar.ResumeMonitoring();
            if (_maxVar.Configured)
                _maxVar.ResumeMonitoring();
        }
        public void SuspendMonitoring()
        {
            if (_minVar.Configured)
                _minVar.SuspendMonitoring();
            if (_maxVar.Configured)
                _maxVar.SuspendMonitoring();
        }
        public MinMaxOnlineVariable MinOnlineVar { get { return _minVar; } }
        public MinMaxOnlineVariable MaxOnlineVar { get { return _maxVar; } }

        // make sure that the variable is removed from the device even if the
        // write/read/download operation terminates with an exception.
        public void Dispose()
        {
            // Both limits are always disposed; MinMaxOnlineVariable.Dispose only swallows
            // ObjectDisposedException, so any other exception from the first skips the second.
            _minVar.Dispose();
            _maxVar.Dispose();
        }
    }
}
