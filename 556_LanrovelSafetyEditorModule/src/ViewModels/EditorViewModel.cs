/*
 * Decides whether the central editor is shown, and supplies the image and error text for the
 * current parameter group. Showing the editor needs three things: a valid installation (checked
 * once and then cached), a loaded safety option description, and a loaded parameter set. Group
 * change events load the group's image through the description manager. Parameter set reset events
 * make the view re-read the editor visibility.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Windows;
using Lanrovel.Safety.Events;

using Lanrovel.Safety.Model;
using Lanrovel.Safety.Services;

using Prism.Events;

namespace Lanrovel.Safety.EditorModule.ViewModels
{
	public class EditorViewModel : Observable<EditorViewModel>
	{
		/// <summary>
		/// Null until the first visibility check; after that it caches the installation result for
		/// the lifetime of this instance.
		/// </summary>
		private bool? isInstallationValid;

		/// <summary>
		/// These event args are built once and reused for every notification of their properties.
		/// </summary>
		private static readonly System.ComponentModel.PropertyChangedEventArgs CurrentGroupImageProperty = CreateArgs(x => x.CurrentGroupImage);
		private static readonly System.ComponentModel.PropertyChangedEventArgs GroupImageErrorProperty = CreateArgs(x => x.GroupImageError);
		private static readonly System.ComponentModel.PropertyChangedEventArgs ShowEditorProperty = CreateArgs(x => x.ShowEditor);

        internal IInstallationVerification InstallationVerification { get; set; }
        internal IDescriptionManager DescriptionManager { get; set; }
        internal ICommonSettings CommonSettings { get; set; }
		internal ISafetyParameterManager SafetyParameterManager { get; set; }

		public EditorViewModel(IEventAggregator eventAggregator, IInstallationVerification installationverification, IDescriptionManager descriptionmanager, ICommonSettings commonsettings, ISafetyParameterManager safetyparametermanager)
		{
            SafetyParameterManager = safetyparametermanager;
            CommonSettings = commonsettings;
            DescriptionManager = descriptionmanager;
            InstallationVerification = installationverification;
			
			// Only the aggregator is checked; the other services are stored as given.
			if (eventAggregator == null)
			{
				throw new ArgumentNullException("eventAggregator");
			}
            // Let change the group image
            eventAggregator.GetEvent<ParameterGroupChangedEvent>().Subscribe(ParameterGroupChanged);

			// When Parameterset is resetted, ShowEditor state has to be changed
			eventAggregator.GetEvent<ParametersetResetEvent>().Subscribe(ParametersetReset);
		}

		public Visibility ShowEditor
		{
			get
			{
                Visibility visibility = Visibility.Visible;
				// The checks run in order and stop at the first failure, so the installation check
				// runs before the description and parameter set tests. Hidden rather than
				// Collapsed keeps the editor's layout space.
				if (!this.CheckInstallation() || !this.CheckDescription() || !SafetyParameterManager.HasParameterset)
				{
					visibility = Visibility.Hidden;
				}           
                return visibility;
            }
		}

		public bool IsReadOnly
		{
			get
			{
				return CommonSettings.IsReadOnly;
			}
		}

		private Image currentGroupImage;
		public Image CurrentGroupImage
		{
			get { return currentGroupImage; }
			private set
			{
				currentGroupImage = value;
				OnPropertyChanged(CurrentGroupImageProperty);
			}
		}

		private string groupImageError;
		public string GroupImageError
		{
			get { return groupImageError; }
			private set
			{
				groupImageError = value;
				OnPropertyChanged(GroupImageErrorProperty);
			}
		}

		private bool CheckInstallation()
		{
			if (!this.isInstallationValid.HasValue)
			{
                // When validation is skipped, the installation counts as valid without calling the
                // verifier.
                if (!CommonSettings.SkipValidation())
                {
                    var valid = InstallationVerification.IsInstallationValid(CommonSettings.BaseSafetyDirectory);
                    this.isInstallationValid = valid.Success;
                }
                else
                {
                    this.isInstallationValid = true;
                }
            }
			
			return this.isInstallationValid.Value;
		}

		private bool CheckDescription()
		{
			return (DescriptionManager.SafetyOptionDescription != null);
		}

		private void ParameterGroupChanged(IParameterGroup parameterGroup)
		{
			// On success the image replaces the previous one and the error is cleared. On failure
			// the image is cleared and each message becomes one line of the error text, which is
			// an empty string when the result has no messages.
			var imageResult = DescriptionManager.GetImage(DescriptionManager.SafetyOptionDescription, parameterGroup);
			if(imageResult.Success)
			{
				this.CurrentGroupImage = imageResult.ResultObject;
				this.GroupImageError = null;
			}
			else
			{
				this.CurrentGroupImage = null;
				var sb = new StringBuilder();
				if(imageResult.Messages != null)
				{
					foreach (var msg in imageResult.Messages)
					{
						sb.AppendLine(msg);
					}
				}
				this.GroupImageError = sb.ToString();
			}
		}

		public string SafetyEditorVersion
		{
			get
			{
				try
				{
					var version = this.GetType().Assembly.GetName().Version;
					var sb = new StringBuilder();
					sb.Append("V");
					sb.Append(version.ToString(3));
					return sb.ToString();
				}
				catch (Exception)
				{
					return string.Empty;
				}
			}
		}

		/// <summary>
		/// Raising only the ShowEditor change makes the binding re-run its checks; the cached
		/// installation result is not verified again.
		/// </summary>
		private void ParametersetReset(ParametersetResetEvent parametersetResetEvent)
		{
			// Currently not available view models have to be resetted 
			this.OnPropertyChanged(ShowEditorProperty);
		}
	}
}
