/*
 * Shows a prompt inviting the user to take a web survey and, if they accept, opens a survey page
 * with a language suffix. ShowWebSurveyRequestForm checks a stored user option and a deadline,
 * then shows WebSurveyRequestDialog modally. It saves the dialog's checkbox state back to the
 * option and, on OK, calls ShowWebSurveyForm. ShowWebSurveyForm picks one of two URLs by license
 * type, starts it, and clears the option. Both methods lock the shared instance, so they run one
 * at a time.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;
using Lanrovel.Engineering;
using Lanrovel.Engineering.EasyLicense.Contracts.Model;
using Resources = Lanrovel.PlcDesigner.OEMcustomization.Plugin.Resources;

namespace Lanrovel.PlcDesigner.OEMcustomization.Plugin.Survey
{
    /// <summary>
    /// Process-wide survey prompt; whether to ask again is kept in the user option storage under
    /// LanrovelUserSettings.
    /// </summary>
    public sealed class WebSurvey
    {
        private const string UserOptionAskForSurveyTag = "AskForSurvey";
        private static WebSurvey instance;
        private static readonly string UrlLanrovelWebSatisfactionSurveyForCustomer = "https://survey.example/index.php/655285?lang=";
        private static readonly string UrlLanrovelWebSatisfactionSurveyForLanrovelEmployee = "https://survey.example/index.php/681279?lang=";
        private static readonly DateTime SurveyDeadline = new DateTime(2021, 5, 1);

        private WebSurvey()
        {
        }

        /// <summary>
        /// Creates the single instance on first access; both Show methods lock on it, so callers
        /// must obtain it through this property first.
        /// </summary>
        public static WebSurvey Instance => instance ?? (instance = new WebSurvey());

        /// <summary>
        /// Compared in local time; once reached, ShowWebSurveyRequestForm returns without showing
        /// anything.
        /// </summary>
        public bool IsSurveyPeriodOver => DateTime.Now >= SurveyDeadline;

        public void ShowWebSurveyRequestForm()
        {
            lock (instance)
            {
                // Any exception from the option store or the dialog is swallowed, so the prompt
                // cannot disrupt its caller.
                try
                {
                    if (!UserOptionAskForSurvey)
                        return;

                    if (IsSurveyPeriodOver)
                        return;

                    var webSurveyRequest = new WebSurveyRequestDialog();
                    var result = webSurveyRequest.ShowDialog(SystemInstances.FrameForm);

                    // Written for both OK and Cancel: a ticked box stores false, so later calls
                    // return at the option check.
                    UserOptionAskForSurvey = !webSurveyRequest.DoNotAskAgain;

                    if (result == DialogResult.OK)
                        ShowWebSurveyForm();
                }
                catch (Exception)
                {
                    // ignored
                }
            }
        }

        public void ShowWebSurveyForm()
        {
            lock (instance)
            {
                var urlToReach = UrlLanrovelWebSatisfactionSurveyForCustomer;

                // Without an initialized system the license is not read and the customer URL
                // stays; a null license gives a null type, which also keeps it.
                if (SystemManager.IsInitialized)
                {
                    var readLicense = APEnvironment.EngineeringSystemProvider.LicenseManager.ReadLicense();

                    var licenseType = readLicense?.LicenseType;
                    if (licenseType == LicenseType.Educational)
                        urlToReach = UrlLanrovelWebSatisfactionSurveyForLanrovelEmployee;
                }

                try
                {
                    // With a German UI culture this starts the chosen URL followed by "de"; the
                    // option is only cleared if the start does not throw.
                    Process.Start(urlToReach + GetCurrentLanguageShortcut());
                    UserOptionAskForSurvey = false; // Let the user no longer be asked on startup if he has started the survey once
                }
                catch (Win32Exception)
                {
                    // All three failures show the same localized error and leave the option
                    // unchanged, so the prompt can appear again.
                    MessageBox.Show(SystemInstances.FrameForm, Resources.ErrorMessageWebFormStart, "PLC Designer");
                }
                catch (FileNotFoundException)
                {
                    MessageBox.Show(SystemInstances.FrameForm, Resources.ErrorMessageWebFormStart, "PLC Designer");
                }
                catch (ObjectDisposedException)
                {
                    MessageBox.Show(SystemInstances.FrameForm, Resources.ErrorMessageWebFormStart, "PLC Designer");
                }
            }
        }

        /// <summary>
        /// German and French map to their own codes; any other language, e.g. Italian, falls back
        /// to "en".
        /// </summary>
        private static string GetCurrentLanguageShortcut()
        {
            if (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "de")
                return "de";
            if (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "fr")
                return "fr";
            return "en";
        }

        private static bool UserOptionAskForSurvey
        {
            // True when there is no option key, when no bool was ever stored, or when true was
            // stored; only a stored false suppresses the prompt.
            get => OptionKey == null || !OptionKey.HasValue(UserOptionAskForSurveyTag, typeof(bool)) || (bool)OptionKey[UserOptionAskForSurveyTag];

            set => OptionKey[UserOptionAskForSurveyTag] = value;
        }

        private static IOptionKey OptionKey
        {
            get
            {
                // Looked up on every access; a null anywhere in the chain yields a null key.
                var optionStorage = ComponentManager.Singleton?.InstanceFactory?.GetSystemInstance<IOptionStorage>();
                return optionStorage?.GetRootKey(OptionRoot.User)?.CreateSubKey("LanrovelUserSettings");
            }
        }
    }
}
