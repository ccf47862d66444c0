/*
 * Takes a view and returns a new caption, description, small icon and large icon through out
 * parameters.
 */
#region Using Directives

using System.Drawing;
using PELTELOR.ElreVia.Core.Components;

#endregion

namespace PELTELOR.ElreVia.Core.Views
{
    [ReleasedDelegate]
    public delegate void ViewAppearanceDelegate(
        IView view, 
        out string stNewCaption, 
        out string stNewDescription, 
        out Icon newSmallIcon, 
        out Icon newLargeIcon);
}
