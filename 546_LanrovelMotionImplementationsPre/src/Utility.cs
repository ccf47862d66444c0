using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Reflection;

using Lanrovel.Motion.Common;
using Lanrovel.Motion.Contracts.EditorFacade;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Presenter;

namespace Lanrovel.Motion.Implementations.Presenter
{
    /// <summary>
    /// Contains utility methods of polymorphic views to create commands from their models.
    /// </summary>
    public static class Utility
    {
        #region Private Methods and Members

        /// <summary>
        /// Dictionary holding the information as to which method handles a particular CommmandAttribute
        /// </summary>
        private static Dictionary<string, CommandData> dictCommandHandlers;

        /// <summary>
        /// Structure holding the information on a particular method handling a CommandAttribute
        /// </summary>
        private struct CommandData
        {
            public string Name;
            public ExecutionHandler ExecuteHandler;
            public CanExecuteValidationHandler CanExecuteHandler;
            public ExecutionHandler UndoRedoHandler;
            public CommandType Type;
            public bool RequiresLicense;
            public bool SupportsUndoRedo;
            public CommandCategory Category;
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Identifies all methods of the supplied type that have a CommandAttribute
        /// and constructs CreateCommand instances for them in the supplied infrastructure
        /// </summary>
        /// <param name="instance">The object instance to seek method handler candidates from</param>
        /// <param name="presenterSession">The current facade object through which to access the Infrastructure</param>
        /// <returns>A reaodnly collection of CreateCommand candidates</returns>
        public static ReadOnlyCollection<ICommand> CreateCommandsFromInstance(object instance, IPresenterSession presenterSession)
        {
            // The static map is rebuilt on every call, so handlers from a previous instance never
            // leak into this one. Two calls running at the same time would share and overwrite it.
            dictCommandHandlers = new Dictionary<string, CommandData>();
            List<ICommand> tmpRetVal;
            CommandAccessHandler commandAccessHandler;

            //find all methods annotated with a command
            MethodInfo[] methods = instance.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(method => method.GetCustomAttributes(typeof(CommandAttribute), false).Length > 0).ToArray<MethodInfo>();

            foreach (MethodInfo m in methods)
            {
                foreach (CommandAttribute a in m.GetCustomAttributes(typeof(CommandAttribute), false))
                {

                    // Several methods may carry the same command name, one for each handler type.
                    // They merge into one entry, and the first attribute seen for a name fixes its
                    // type, license flag, undo support and category.
                    if (!dictCommandHandlers.ContainsKey(a.Name))
                    {
                        dictCommandHandlers[a.Name] = new CommandData()
                        {
                            Name = a.Name,
                            Type = a.CommandType,
                            RequiresLicense = a.CheckLicense,
                            SupportsUndoRedo = a.IsRedoUndoSupported,
                            Category = a.Category
                        };
                    }
                    // CommandData is a struct, so this is a copy. It must be written back below,
                    // or the handler assignment is lost.
                    CommandData info = dictCommandHandlers[a.Name];


                    if (a.HandlerType == CommandHandlerType.Execute)
                    {
                        // Delegate.CreateDelegate throws ArgumentException if the method's
                        // signature does not match ExecutionHandler, which stops the whole build.
                        // A second Execute method with the same name replaces the first.
                        info.ExecuteHandler = (ExecutionHandler)Delegate.CreateDelegate(typeof(ExecutionHandler), instance, m);
                    }
                    else if (a.HandlerType == CommandHandlerType.Undo)
                    {
                        // The Undo handler is passed to Command as the undo/redo handler.
                        info.UndoRedoHandler = (ExecutionHandler)Delegate.CreateDelegate(typeof(ExecutionHandler), instance, m);
                    }
                    else
                    {
                        //assign validation handler
                        info.CanExecuteHandler = (CanExecuteValidationHandler)Delegate.CreateDelegate(typeof(CanExecuteValidationHandler), instance, m);

                    }

                    // Writes the modified copy back into the map; see the struct note above.
                    dictCommandHandlers[a.Name] = info;
                }
            }

            tmpRetVal = new List<ICommand>();
            // One access handler, bound to the session's access manager, is shared by every
            // command built here.
            commandAccessHandler = new CommandAccessHandler(presenterSession.GetManager<ICommandAccessManager>().ValidateAccess);

            // Dictionary enumeration order is not guaranteed, so the returned commands have no
            // defined order.
            foreach (var key in dictCommandHandlers.Keys)
            {
                CommandData value = dictCommandHandlers[key];
                // Any handler kind that was never declared for this name is passed as null.
                Command command = new Command(presenterSession, value.Name, value.Type, value.ExecuteHandler, value.UndoRedoHandler, value.CanExecuteHandler, commandAccessHandler, value.SupportsUndoRedo, value.Category);
                // Setting the command availability depending on license
                bool commandAvailabity = false;
                // The license manager is called only for commands that ask for a license check.
                // Other commands are always available.
                if (value.RequiresLicense)
                {
                    commandAvailabity = presenterSession.GetManager<ILicenseManager>().ValidateLicense(command);

                }
                else
                {
                    commandAvailabity = true;
                }

                // Unlicensed commands are left out of the result completely rather than disabled.
                if (commandAvailabity == true)
                {
                    tmpRetVal.Add(command);
                }
            }

            return tmpRetVal.AsReadOnly();
        }

        /// <summary>
        /// Calculates the point on an ellipse of the given radius, stretched by the aspect ratio,
        /// in the direction given by the velocity and the reference velocity
        /// </summary>
        /// <param name="originOffset">The origin point of the ellipse</param>
        /// <param name="velocity">The current value on the primary axis</param>
        /// <param name="radius">The radius of the ellipse</param>
        /// <param name="referenceVelocity">The reference value used with the velocity to determine the direction</param>
        /// <param name="aspectRatio">The drawing aspect ratio</param>
        /// <returns>The point on the ellipse in the given direction</returns>
        public static IPoint GetPointOnTheLine(IPoint originOffset, INumber velocity, INumber radius, INumber referenceVelocity, INumber aspectRatio)
        {
            // When |aspectRatio| < 1 the ellipse is taller than wide, and the angle is measured
            // from the ordinate instead of the abscissa.
            bool OrdinateStretched = MathHelper.Abs(aspectRatio).IsLessThan(1);
            // Here pi/2 - atan2 swaps the reference axis. An atan2 of 0 becomes pi/2, which puts
            // the point on the ordinate.
            INumber VelocityOnOrdinate = OrdinateStretched ? velocity.Factory.CreateNumber(NumberKind.TwoPi).Div(4).Sub(MathHelper.Atan2(velocity, referenceVelocity)) :
                                                             MathHelper.Atan2(velocity, referenceVelocity);
            INumber Howmany = aspectRatio.Factory.CreateNumber(1);
            // Whichever axis is stretched gets radius/aspectRatio, so the semi-major axis is never
            // shorter than the semi-minor one and the square root below stays real.
            INumber AbscissaRadius = OrdinateStretched ? radius.Mul(Howmany.Div(aspectRatio)) : radius;
            INumber OridinateRadius = OrdinateStretched ? radius : radius.Mul(Howmany.Div(aspectRatio));
            // This is the eccentricity e = sqrt(a^2 - b^2)/a. For radius 1 and aspectRatio 2, a =
            // 1, b = 0.5 and e ≈ 0.866.
            INumber Slope = MathHelper.Sqrt(AbscissaRadius.Mul(AbscissaRadius).Sub(OridinateRadius.Mul(OridinateRadius))).Div(AbscissaRadius);
            INumber SignX = MathHelper.Cos(VelocityOnOrdinate);
            // This is the polar radius from the centre, r = b / sqrt(1 - e^2 cos^2 θ). With the
            // numbers above, θ = 0 gives r = 1 and θ = 90° gives r = 0.5.
            INumber ProjectedRadiusX = OridinateRadius.Div(MathHelper.Sqrt(velocity.Factory.CreateNumber(NumberKind.One).Sub(Slope.Mul(Slope).Mul(SignX).Mul(SignX))));
            // When the ordinate is stretched, sin and cos swap roles, because the angle was
            // measured from the ordinate.
            INumber ProjectedPointX = OrdinateStretched ? ProjectedRadiusX.Mul(MathHelper.Sin(VelocityOnOrdinate)) : ProjectedRadiusX.Mul(SignX);
            INumber ProjectedPointY = OrdinateStretched ? ProjectedRadiusX.Mul(SignX) : ProjectedRadiusX.Mul(MathHelper.Sin(VelocityOnOrdinate));
            return new Point2D(originOffset.X.Add(ProjectedPointX), originOffset.Y.Add(ProjectedPointY));
        }

        /// <summary>
        /// Calculate optimal precision based on the current culture, to avoid the losing original double data
        /// </summary>
        /// <param name="numbers">Numbers represented in Motion-Editor number format</param>
        /// <returns>Calculated precision</returns>
        public static int GetCalculatedPrecision(params INumber[] numbers)
        {
            // This is the total digit budget shared between the integer part and the decimals.
            int tmpRetVal = 22;
            int maxExternalValuePrecision = -1;

            // Null entries are skipped. If every entry is null, or none is given, the method
            // returns 22 - (-1) = 23.
            foreach (INumber n in numbers)
            {
                if (n != null)
                {
                    string str = n.ToString(n.Factory.NumberDisplayFormatString, CultureInfo.CurrentCulture);
                    int decimalsIndexValue = -1;

                    // When string not contains any decimal separator
                    if (str.Contains(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator) == false)
                    {
                        // With no separator, the whole string counts as integer part, including
                        // any sign or group separators.
                        decimalsIndexValue = str.Length;
                    }
                    else
                    {
                        // The separator's index equals the number of characters before it. For
                        // example, "-123.45" gives 4, so the result is 18.
                        decimalsIndexValue = str.IndexOf(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, StringComparison.InvariantCulture);
                    }

                    // The widest integer part wins, so the precision fits the largest number
                    // given.
                    maxExternalValuePrecision = (maxExternalValuePrecision < decimalsIndexValue) ? decimalsIndexValue : maxExternalValuePrecision;
                }
            }

            return tmpRetVal - maxExternalValuePrecision;
        }

        #endregion
    }
}
