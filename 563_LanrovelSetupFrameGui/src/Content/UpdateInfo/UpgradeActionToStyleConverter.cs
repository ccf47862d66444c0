namespace Lanrovel.Setup.Frame.Gui.Content.UpdateInfo
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;

    using Contracts;

    /// <summary>A converter that converts an <see cref="PackageInfoViewModel.UpgradeActionMode"/> value to fitting <see cref="Style"/> as defined in the resources.</summary>
    [ValueConversion(typeof(UpgradeActionMode), typeof(Style))]
    public class UpgradeActionToStyleConverter : IValueConverter
    {
        #region Public properties

        /// <summary>Gets or sets the <see cref="Style"/> to use for <see cref="UpgradeActionMode.Cache"/>.</summary>
        /// <value>The style to use for <see cref="UpgradeActionMode.Cache"/>.</value>
        public Style StyleCache
        {
            get;
            set;
        }

        /// <summary>Gets or sets the <see cref="Style"/> to use for <see cref="UpgradeActionMode.Condition"/>.</summary>
        /// <value>The style to use for <see cref="UpgradeActionMode.Condition"/>.</value>
        public Style StyleCondition
        {
            get;
            set;
        }

        /// <summary>Gets or sets the <see cref="Style"/> to use as fallback.</summary>
        /// <value>The style to use as fallback.</value>
        public Style StyleFallback
        {
            get;
            set;
        }

        /// <summary>Gets or sets the <see cref="Style"/> to use for <see cref="UpgradeActionMode.Install"/>.</summary>
        /// <value>The style to use for <see cref="UpgradeActionMode.Install"/>.</value>
        public Style StyleInstall
        {
            get;
            set;
        }

        /// <summary>Gets or sets the <see cref="Style"/> to use for <see cref="UpgradeActionMode.NoAction"/>.</summary>
        /// <value>The style to use for <see cref="UpgradeActionMode.NoAction"/>.</value>
        public Style StyleNoAction
        {
            get;
            set;
        }

        /// <summary>Gets or sets the <see cref="Style"/> to use for <see cref="UpgradeActionMode.Remove"/>.</summary>
        /// <value>The style to use for <see cref="UpgradeActionMode.Remove"/>.</value>
        public Style StyleRemove
        {
            get;
            set;
        }

        /// <summary>Gets or sets the <see cref="Style"/> to use for <see cref="UpgradeActionMode.Repair"/>.</summary>
        /// <value>The style to use for <see cref="UpgradeActionMode.Repair"/>.</value>
        public Style StyleRepair
        {
            get;
            set;
        }

        /// <summary>Gets or sets the <see cref="Style"/> to use for <see cref="UpgradeActionMode.SkipDowngrade"/> .</summary>
        /// <value>The style to use for <see cref="UpgradeActionMode.SkipDowngrade"/>.</value>
        public Style StyleSkipDowngrade
        {
            get;
            set;
        }

        /// <summary>Gets or sets the <see cref="Style"/> to use for <see cref="UpgradeActionMode.UpgradeMajor"/>.</summary>
        /// <value>The style to use for <see cref="UpgradeActionMode.UpgradeMajor"/>.</value>
        public Style StyleUpgradeMajor
        {
            get;
            set;
        }

        /// <summary>Gets or sets the <see cref="Style"/> to use for <see cref="UpgradeActionMode.UpgradeMinor"/>.</summary>
        /// <value>The style to use for <see cref="UpgradeActionMode.UpgradeMinor"/>.</value>
        public Style StyleUpgradeMinor
        {
            get;
            set;
        }
        #endregion Public properties

        #region Interface implementations

        /// <summary>Converts a value.</summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>The value of the <see cref="UpgradeActionMode"/> converted to <see cref="Style"/>.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            UpgradeActionMode mode;
            // Anything that is not an UpgradeActionMode, including null or an unset binding, gets
            // the fallback style.
            if (value is UpgradeActionMode)
            {
                mode = (UpgradeActionMode)value;
            }
            else
            {
                return this.StyleFallback;
            }

            switch (mode)
            {
                // Undefined deliberately has no own style and always maps to the fallback.
                case UpgradeActionMode.Undefined:
                    return this.StyleFallback;
                case UpgradeActionMode.NoAction:
                    // Each specific style is optional; an unset property falls back to
                    // StyleFallback, which may itself be null.
                    return this.StyleNoAction ?? this.StyleFallback;
                case UpgradeActionMode.UpgradeMajor:
                    return this.StyleUpgradeMajor ?? this.StyleFallback;
                case UpgradeActionMode.UpgradeMinor:
                    return this.StyleUpgradeMinor ?? this.StyleFallback;
                case UpgradeActionMode.SkipDowngrade:
                    return this.StyleSkipDowngrade ?? this.StyleFallback;
                case UpgradeActionMode.Remove:
                    return this.StyleRemove ?? this.StyleFallback;
                case UpgradeActionMode.Repair:
                    return this.StyleRepair ?? this.StyleFallback;
                case UpgradeActionMode.Install:
                    return this.StyleInstall ?? this.StyleFallback;
                case UpgradeActionMode.Cache:
                    return this.StyleCache ?? this.StyleFallback;
                case UpgradeActionMode.Condition:
                    return this.StyleCondition ?? this.StyleFallback;
                // An enum value added later without a case here throws, so new modes must be given
                // a branch.
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>Converts a value back.</summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>Nothing.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The converter is one-way only; a two-way binding on it would throw.
            throw new NotSupportedException();
        }
        #endregion Interface implementations
    }
}
