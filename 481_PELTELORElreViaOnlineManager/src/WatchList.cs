using System.Diagnostics;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.OnlineManager
{
	/// <summary>
	/// Stores a list of IMonitoringExpression instances and provides access to all expressions considered active
	/// </summary>
	internal class WatchList
	{
		private readonly LList<IMonitoringExpression> _alWatches = new LList<IMonitoringExpression>();
		private IMonitoringExpression[] _cachedArray;

        /// <summary>
        /// Add monitoring expression.
        /// </summary>
        /// <param name="monexp">Monitoring expression.</param>
		public void Add(IMonitoringExpression monexp)
		{
			// Callers must reset the cache before changing the list, otherwise GetExpressions
			// would keep returning the old array.
			Debug.Assert(_cachedArray == null,
				"Cannot add monitoring expression while updating watch list. Cache is not null!");
			_alWatches.Add(monexp);
		}

        /// <summary>
        /// Remove monitoring expression.
        /// </summary>
        /// <param name="monexp">Monitoring expression.</param>
		public void Remove(IMonitoringExpression monexp)
		{
			Debug.Assert(_cachedArray == null,
				"Cannot remove monitoring expression while updating watch list. Cache is not null!");
			_alWatches.Remove(monexp);
		}

        /// <summary>
        /// Clear monitoring expression.
        /// </summary>
		public void Clear()
		{
			_alWatches.Clear();
			// The cache is dropped too, so the next GetExpressions rebuilds from the empty list.
			_cachedArray = null;
		}

        /// <summary>
        /// Clear cached array.
        /// </summary>
		public void ResetCache()
		{
			_cachedArray = null;
		}

		internal LList<IMonitoringExpression> AllExpressions
		{
			get { return _alWatches; }
		}

        /// <summary>
        /// Get active monitoring expression instances.
        /// </summary>
        /// <returns>Active monitoring expression.</returns>
		public IMonitoringExpression[] GetExpressions()
		{
			// The array is built once and reused until ResetCache or Clear; suspending or resuming
			// an expression in between is not reflected.
			if (_cachedArray == null)
			{
				// collect the active expressions
				var list = new List<IMonitoringExpression>();
				foreach (IMonitoringExpression monexp in _alWatches)
				{
					if (!monexp.MonitoringSuspended)
						list.Add(monexp);
				}
				_cachedArray = list.ToArray();
			}

			return _cachedArray;
		}

        /// <summary>
        /// Get monitoring expression count.
        /// </summary>
		public int Length { get { return _alWatches.Count; } }
	}
}
