/*
 * Asks the user for a user name and password through a modal credentials dialog. The dialog's size
 * and position are restored and stored under a fixed guid. A cancelled dialog yields null together
 * with a canceled flag.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.DataSourcesEditor.UtilityControls;
using PELTELOR.ElreVia.DataSourcesObject.Provider;

namespace PELTELOR.ElreVia.DataSourcesEditor {
	partial class DataSourceEditor {
		/// <summary>
		/// Gives the class a fixed type guid.
		/// </summary>
		[TypeGuid("{E370A8EB-D239-4984-B079-A9888405248C}")]
		public class CredentialsProvider : IProviderCredentialsProvider2 {
			private readonly IWin32Window _owner;

			public CredentialsProvider(IWin32Window owner) {
				this._owner = owner;
			}

			public CredentialsProvider() {
				this._owner = null;
			}

			/// <summary>
			/// Passes no owner and no forced user name, so the dialog is parented to the owner
			/// given at construction.
			/// </summary>
			public IProviderCredentialsUserPassword GetUsernameAndPassword(string title, out bool canceled) {
				return this.GetUsernameAndPassword(null, null, title, out canceled);
			}

			/// <summary>
			/// A null title or forced user name leaves the dialog's defaults. An explicit owner
			/// wins over the stored one. The dialog's state is stored only when it returns OK;
			/// otherwise canceled is set and null is returned.
			/// </summary>
			public IProviderCredentialsUserPassword GetUsernameAndPassword(IWin32Window owner, string forcedUsername, string title, out bool canceled) {
				CredentialsDialog dlg = new CredentialsDialog();
				if (title != null) {
					dlg.Text = title;
				}
				if (forcedUsername != null) {
					dlg.ForceUsername(forcedUsername);
				}
				Guid guid = new Guid("{EEDC5085-E74C-45AC-9C44-892F5077A8CE}");
				dlg.RestoreStateWithPosition(guid);
				if (dlg.ShowDialog(owner ?? this._owner) == DialogResult.OK) {
					dlg.StoreState(guid);
					canceled = false;
					return dlg.Result;
				} else {
					canceled = true;
					return null;
				}
			}

		}
	}
}
