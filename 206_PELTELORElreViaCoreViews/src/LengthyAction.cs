/*
 * Generic delegate mapping one argument of its first type parameter to TResult.
 */
#region Using Directives

using PELTELOR.ElreVia.Core.Components;

#endregion

namespace PELTELOR.ElreVia.Core.Views
{
    [ReleasedDelegate]
    public delegate TResult LengthyAction<in IProgressCallback, out TResult>(IProgressCallback arg);
}
