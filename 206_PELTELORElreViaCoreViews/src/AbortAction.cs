/*
 * Declares a generic delegate from a contravariant T to a covariant TResult;
 * ILengthyOperationWindow uses it as AbortAction<T, T>, so there the result type equals the
 * argument type.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	[ReleasedDelegate]
	public delegate TResult AbortAction<in T, out TResult> (T arg);
}
