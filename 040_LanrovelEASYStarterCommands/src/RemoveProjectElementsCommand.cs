namespace Lanrovel.EASYStarter.Commands
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Forms;

    using Lanrovel.Engineering.ApplicationController.Contracts.Services;
    using Lanrovel.Engineering.ApplicationLogic.Contracts.Services;
    using Lanrovel.EASYStarter.Commands.Properties;
    using Lanrovel.Model.Device;
    using Lanrovel.Model.ProjectManager;

    using Microsoft.Practices.Unity;

    #region Type

    /// <summary>Removes the selected project elements.</summary>
    [Localizable(false)]
    public class RemoveProjectElementsCommand : CommandBase
    {
        #region properties

        /// <summary>
        /// Gets or sets the <see cref="IApplicationLogic"/> component.
        /// </summary>
        [Dependency]
        public IApplicationLogic ApplicationLogic { get; set; }

        /// <summary>Gets the display text.</summary>
        public override string Text
        {
            get
            {
                return Resources.RemoveToolTip;
            }
        }

        /// <summary>
        /// Gets the tool tip.
        /// </summary>
        public override string Tooltip
        {
            get
            {
                // The tooltip explains the block when online devices are selected while the online
                // device list is fixed by switch or at run time; it uses the same condition as
                // CanExecute.
                if (Navigator.SelectedOnlineDevices.Any() && (ApplicationController.IsSwitchSet(ApplicationSwitches.FixOnlineDeviceList) || ApplicationController.IsFixOnlineDevicesActive))
                {
                    return Resources.RemoveToolTipFixOnlineDeviceList;
                }

                return Resources.RemoveToolTip;
            }
        }

        #endregion

        #region methods

        /// <summary>Run the command.</summary>
        /// <param name="elements">The project elements.</param>
        public void Execute(IEnumerable<IProjectElement> elements)
        {
            Tracing.EnterMethod(elements);
            // Execute(object) never passes null here, but direct callers of this overload can.
            if (elements == null)
            {
                throw new ArgumentNullException("elements");
            }

            this.ApplicationLogic.RemoveProjectElements(elements);

            Tracing.LeaveMethod();
        }

        /// <summary>Executes the command.</summary>
        /// <param name="parameter">The elements or null for the current selected elements.</param>
        public override void Execute(object parameter)
        {
            Tracing.EnterMethod(parameter);
            // A parameter that is not a sequence of project elements is ignored and the navigator
            // selection is used in its place.
            var elements = parameter as IEnumerable<IProjectElement> ?? this.Navigator.SelectedElements;
            // This is reached only if the navigator selection itself is null.
            if (elements == null)
            {
                throw new ArgumentException("Invalid parameter type", "parameter");
            }

            this.Execute(elements);

            Tracing.LeaveMethod();
        }

        /// <summary>Determines if the command can execute.</summary>
        /// <param name="elements">The project elements.</param>
        /// <returns>
        /// <c>true</c> if the command can execute, otherwise <c>false</c>.
        /// </returns>
        public bool CanExecute(IEnumerable<IProjectElement> elements)
        {
            Tracing.EnterMethod(elements);

            if (elements == null)
            {
                return false;
            }

            // The sequence is materialised once when it is not already a list, so a lazy source is
            // enumerated only once here.
            var list = elements as IList<IProjectElement> ?? elements.ToList();
            bool result = list.Any();

            // Removing is blocked while the online device list is fixed and online devices are
            // selected, even if other elements are selected as well.
            if (result && Navigator.SelectedOnlineDevices.Any() && (ApplicationController.IsSwitchSet(ApplicationSwitches.FixOnlineDeviceList) || ApplicationController.IsFixOnlineDevicesActive))
            {
                result = false;
            }

            // The tooltip depends on the same condition, so it is refreshed on every evaluation.
            this.OnTooltipChanged();
            Tracing.LeaveMethod(result);

            return result;
        }

        /// <summary>Determines if the command can execute.</summary>
        /// <param name="parameter">The elements or null for the current selected elements.</param>
        /// <returns><c>true</c> if the command can execute, otherwise <c>false</c>.</returns>
        public override bool CanExecute(object parameter)
        {
            Tracing.EnterMethod(parameter);
            var elements = parameter as IEnumerable<IProjectElement> ?? this.Navigator.SelectedElements;
            bool result = this.CanExecute(elements);
            Tracing.LeaveMethod(result);
            return result;
        }

        #endregion

        #region CommandBase

        /// <summary>Shortcut of this command.</summary>
        public override Shortcut Shortcut
        {
            get
            {
                // Keys values are cast to Shortcut because the Shortcut enum has no member for
                // these combinations.
                return (Shortcut)(Keys.Control | Keys.OemMinus);
            }
        }

        /// <summary>
        /// Gets the alternate shortcut.
        /// </summary>
        public override Shortcut AlternateShortcut
        {
            get
            {
                return (Shortcut)(Keys.Control | Keys.Subtract);
            }
        }

        #endregion CommandBase
    }

    #endregion
}
