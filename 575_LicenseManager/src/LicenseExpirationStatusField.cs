/*
 * A status-bar field that warns about dongle licenses that are expired or expire within 30 days.
 * Reading Visible fetches that 30-day list from LicenseExpirationController and caches it. Text
 * and tooltip are built from this cached list, so they depend on Visible having been read first.
 * The background color comes from separate controller queries at 0, 7 and 14 days. Text, tooltip,
 * color and the visibility result are each computed once per instance and then reused, and a
 * double-click yields a new LicenseManagerCommand.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.LicenseManagement;

namespace LicenseManager
{
    [TypeGuid("{10CFA8C1-A9B0-4946-9D71-11F8AA901D29}")]
    public class LicenseExpirationStatusField : ITextStatusField
    {
        private string _text;
        private string _tooltip;
        private Color? _backColor;
        private bool? _hasExpiringLicenses;

        /// <summary>
        /// Negative because the controller compares ExpirationTime + days with now, so -30 selects
        /// licenses already expired or expiring within the next 30 days.
        /// </summary>
        private const int DEFAULT_RANGE_DAYS = -30;
        private IEnumerable<ILicenseInfo> _expiringLicensesInDefaultRange;

        #region ITextStatusField

        public string Text => GetText();

        public Color ForeColor => Color.Black;

        public Color BackColor => GetBackgroundColor();

        public int Width
        {
            get
            {
                return 240;
            }
        }

        public bool Visible => HasExpiringLicenses();

        public ICommand DoubleClickCommand => new LicenseManagerCommand();

        private bool HasExpiringLicenses()
        {
            // The cache is refilled whenever the flag or the list is missing. A null result from
            // the controller leaves the list null and the flag false, so the next read queries
            // again.
            if (!_hasExpiringLicenses.HasValue || _expiringLicensesInDefaultRange == null)
            {
                _expiringLicensesInDefaultRange = LicenseExpirationController.GetExpiringLicensesWithin(DEFAULT_RANGE_DAYS)?.ToList();
                _hasExpiringLicenses = (_expiringLicensesInDefaultRange?.Any()) ?? false;
            }

            return _hasExpiringLicenses.Value;
        }

        private Color GetBackgroundColor()
        {
            if (!_backColor.HasValue)
            {
                // Checks run from most to least urgent and the first match wins: red for any
                // expired license, yellow for any expiring within 7 days, light salmon within 14
                // days, otherwise transparent. Example: a license expiring in 10 days fails the
                // 7-day test (now+3 is not before now) but passes the 14-day one, giving light
                // salmon.
                _backColor = Color.Transparent;

                if (LicenseExpirationController.GetExpiringLicensesWithin(0)?.Any() == true)
                {
                    _backColor = Color.Red;
                }
                else if (LicenseExpirationController.GetExpiringLicensesWithin(-7)?.Any() == true)
                {
                    _backColor = Color.Yellow;
                }
                else if (LicenseExpirationController.GetExpiringLicensesWithin(-14)?.Any() == true)
                {
                    _backColor = Color.LightSalmon;
                }
            }

            return _backColor.Value;
        }

        private string GetText()
        {
            if (_text == null)
            {
                int patchCount = _expiringLicensesInDefaultRange.Count();
                // Expired licenses decide the wording first. For example, 3 listed licenses with 1
                // of them expired produce the single-expired text, and the total of 3 is not
                // shown.
                int countExired = _expiringLicensesInDefaultRange.Count(p => p.ExpirationTime < DateTime.Now);

                if (countExired == 1)
                {
                    _text = Strings.LicenseExpirationStatusField_Text_Expired__Single;
                }
                else if (countExired > 1)
                {
                    _text = string.Format(Strings.LicenseExpirationStatusField_Text_Expired__Multi, countExired);
                }
                else if (patchCount == 1)
                {
                    _text = Strings.LicenseExpirationStatusField_Text__Single;
                }
                else
                {
                    // Also reached when the list is empty, which formats the multiple-license text
                    // with a count of 0.
                    _text = string.Format(Strings.LicenseExpirationStatusField_Text__Multiple, patchCount);
                }
            }

            return _text;
        }

        private string GetTooltipText()
        {
            if (_tooltip == null)
            {
                var sb = new StringBuilder();


                // The cached list is split into licenses already past their expiration time and
                // those still valid, and the expired group is written first.
                BuildTooltip(sb, _expiringLicensesInDefaultRange.Where(p => p.ExpirationTime < DateTime.Now), 
                                 Strings.LicenseExpiredStatusField_TooltipText_Single, 
                                 Strings.LicenseExpiredStatusField_TooltipText_Multiple);

                BuildTooltip(sb, _expiringLicensesInDefaultRange.Where(p => p.ExpirationTime >= DateTime.Now),
                                 Strings.LicenseExpirationStatusField_TooltipText_Single, 
                                 Strings.LicenseExpirationStatusField_TooltipText_Multiple);

                _tooltip = sb.ToString();
            }

            return _tooltip;
        }

        private void BuildTooltip(StringBuilder sb, IEnumerable<ILicenseInfo> licenses, string messageSingle, string messageMulti)
        {
            // Each group writes a header line, using the single message for one license or the
            // multi message formatted with the count. It then writes one "name, short date" line
            // per license and a blank separator line. An empty group writes nothing.
            int totalCount = licenses.Count();

            if (totalCount == 0)
            {
                return;
            }

            if (totalCount == 1)
            {
                sb.AppendLine(messageSingle);
            }
            else
            {
                sb.AppendFormat(messageMulti, totalCount);
                sb.AppendLine("");
            }

            foreach (var license in licenses)
            {
                sb.AppendLine($"{license.Name}, {license.ExpirationTime.ToShortDateString()}");
            }

            sb.AppendLine();
        }

        #endregion

        #region IToolTip

        public string ToolTipText
        {
            get
            {
                return GetTooltipText();
            }
        }

        #endregion
    }
}
