/*
 * Declares a toolbar set: a mutable list of toolbars, lookup of a toolbar by culture and name or
 * of a command item by GUID, and factory methods for toolbars, command items and separators.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Globalization;
using PELTELOR.ElreVia.Core.Components;

#endregion

namespace PELTELOR.ElreVia.Core.Views
{
    [ReleasedInterface]
    public interface IToolbarConfiguration
    {
        IList<IToolbar> Toolbars { get; }

        IToolbar FindToolbar(CultureInfo culture, string stName);

        ICommandToolbarItem FindCommandToolbarItem(Guid commandGuid);

        IToolbar CreateToolbar(string stDefaultName);

        ICommandToolbarItem CreateCommandToolbarItem(Guid commandGuid);

        ISeparatorToolbarItem CreateSeparatorToolbarItem();
    }
}
