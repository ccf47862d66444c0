using System;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Model.Device;

namespace Lanrovel.AddIn.I700ControllerSettings
{
    /// <summary>
    /// Adds the controller settings tab for i700 devices and chooses the single-axis or double-axis
    /// view from the device's type code.
    /// </summary>
    public class ControllerSettingsAddIn : IAddIn
    {
        /// <summary>
        /// Full type code for the double-axis variant. It also starts with EncodedTypePrefix, so a
        /// double-axis device passes IsI700 as well.
        /// </summary>
        private const string EncodedTypeDoubleAxis = "69070002";
        /// <summary>
        /// Kennung des i700-Gerätetyps.
        /// </summary>
        private const string EncodedTypePrefix = "690700";
        private IAddInControlDescription settingsControlDescription;
        private IDescriptionManager descriptionManager;

        [Microsoft.Practices.Unity.Dependency]
        public IDescriptionManager DescriptionManager
        {
            get
            {
                if (descriptionManager == null)
                {
                    // Properties marked with the Unity Dependency attribute are filled on first
                    // access. After that, the setter has stored the instance and no further
                    // injection happens.
                    SystemManager.InjectServices(this);
                }

                return descriptionManager;
            }

            set { descriptionManager = value; }
        }

        #region IAddIn

        /// <summary>
        /// Methode die nach dem Start des AddIns aufgerufen wird.
        /// </summary>
        public void StartUpAddIn()
        {
        }

        /// <summary>
        /// Methode die nach dem Schließen des AddIns aufgerufen wird.
        /// </summary>
        public void ShutDownAddIn()
        {
        }

        /// <summary>
        /// Gibt alle im AddIn enthaltenen Controls zu dem übergebenen Kontext zurück.
        /// </summary>
        /// <param name="context">Der Kontext in Bezug auf den die Controls gefunden werden sollen.</param>
        /// <returns>All in the add-in contained control descriptions, confering to the transferred <para name="context"/>.</returns>
        public ReadOnlyCollection<IAddInControlDescription> GetControlDescriptions(object context)
        {
			//////Wenn Kontext nicht null und eine Steuerung ist
            if (IsI700(context))
            {
                // Created once and cached, so every i700 context gets the same description
                // instance. GetControl relies on the AddIn property of this instance being this
                // add-in.
                if (settingsControlDescription == null)
                {
                    IAddInManager control = SystemManager.GetService<IAddInManager>();
                    settingsControlDescription = control.CreateAddInControlDescription(
                        this,
                        "Lanrovel.i700.ControllerSettings",
                        Properties.Resources.TabPageNameControllerSettings,
						1200,
                        null);
                }

                return new ReadOnlyCollection<IAddInControlDescription>(new[] { settingsControlDescription });
            }

            // Non-i700 contexts get null rather than an empty collection.
            return null;
        }

        /// <summary>
        /// Gibt das Control zu der übergebenen Controlbeschreibung und dem Kontext zurück.
        /// </summary>
        /// <param name="controlDescription">Die Controlbeschreibung zu der das Control zurückgegeben werden soll.</param>
        /// <param name="context">Der Kontext zu dem die Controls zur Verfügung gestellt werden sollen.</param>
        /// <returns>Das gesuchte Control, andernfalls <para name="null"></para>.</returns>
        public IAddInControl GetControl(IAddInControlDescription controlDescription, object context)
        {
            // Descriptions belonging to other add-ins are ignored, so only the tab created in
            // GetControlDescriptions gets a view.
            if (controlDescription == null || controlDescription.AddIn != this)
            {
                return null;
            }

			IDevice device = context as IDevice;
            // Computed before the i700 check and passed to Initialize, so the view itself also
            // gets the axis count.
            bool isDoubleAxis = IsDoubleAxis(device);

            if (IsI700(context))
            {
                if (isDoubleAxis)
				{
					ControllerSettingsDoubleAxis doubleAxisView = new ControllerSettingsDoubleAxis();
					doubleAxisView.Initialize(controlDescription, device, isDoubleAxis);
					return doubleAxisView;
				}
				else
				{
					ControllerSettingsSingleAxis singleAxisView = new ControllerSettingsSingleAxis();
					singleAxisView.Initialize(controlDescription, device, isDoubleAxis);
					return singleAxisView;
				}
			}

            return null;
        }

        /// <summary>
        /// Relinquishes a IAddInControl provided by the AddIn and disposes it when it is a UserControl.
        /// </summary>
        /// <param name="addInControl">Das freizugebende Control.</param>
        public void ReleaseAddInControl(IAddInControl addInControl)
        {
            // Only UserControl instances are disposed. Any other IAddInControl is released without
            // further action.
            System.Windows.Forms.UserControl control = addInControl as UserControl;

            if (control != null)
            {
                control.Dispose();
            }
        }
        #endregion

        #region Private Methoden

        ///////Überprüfung ob der übergebene Context eine Steuerung vom Typ i700 ist
        private bool IsI700(object context)
        {
            // Contexts that are not devices never match, so they get no tab and no view.
            IDevice device = context as IDevice;
            if (device == null)
            {
                return false;
            }

            ///Beschreibung zu der Steuerung holen
            IDeviceDescription description = DescriptionManager.GetDescription(device);
            if (description == null)
            {
                return false;
            }

            ///Eigenschaft "Encoded Type" der Steuerung:
            string encodedType = description.Identity.EncodedType;
            if (string.IsNullOrEmpty(encodedType))
            {
                return false;
            }
			else
			{
                // Every type code starting with this prefix counts as an i700, whatever its last
                // two characters are. Case is ignored, so "690700ab" and "690700AB" both match.
                return encodedType.StartsWith(EncodedTypePrefix, StringComparison.OrdinalIgnoreCase);
			};
        }

		/// <summary>
		/// Returns false when there is no description or no type code, so such devices fall back to
		/// the single-axis view.
		/// </summary>
		private bool IsDoubleAxis(IDevice device)
		{
            ///Beschreibung zu der Steuerung holen
            IDeviceDescription description = DescriptionManager.GetDescription(device);
			if (description == null)
			{
				return false;
			}

            ///Eigenschaft "Encoded Type" der Steuerung:
            string encodedType = description.Identity.EncodedType;
            if (string.IsNullOrEmpty(encodedType))
            {
                return false;
            }
			else
			{
				// Exact, case-sensitive comparison with the full type code, whereas IsI700 matches
				// only the prefix and ignores case. A code that passes IsI700 but differs here in
				// case or suffix gets the single-axis view.
				var returnVale = (encodedType == EncodedTypeDoubleAxis);
				return returnVale;
			};
        }
        #endregion
    }
}
