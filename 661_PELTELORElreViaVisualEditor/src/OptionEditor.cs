/*
 * Provides two option-page editors for the visualization settings: one under the Languages option
 * root and one under the User root. Each editor creates its own control type for the page and
 * passes saving to that control, so Save expects the control that its own CreateControl returned.
 */
namespace PELTELOR.ElreVia.VisualEditor {
	using System.Drawing;
	using System.Windows.Forms;

	using PELTELOR.ElreVia;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Options;

    [TypeGuid("{34985A9C-1F2A-4a6e-9BFC-6BE8EF3ABE39}")]
	public class OptionEditor : IOptionEditor {
		#region IOptionEditor Member

		public OptionRoot OptionRoot {
			get { return OptionRoot.Languages; }
		}
        /// <summary>
        /// Reuses the small icon, so the large and small slots show the same image.
        /// </summary>
        public Icon LargeIcon {
            get { return SmallIcon; }
        }

		public string Description {
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "OptionEditor_Description"); }
		}

		public string Name {
			get { return Strings.Visualization_Name; }
		}


		public Control CreateControl() {
			return new OptionControl();
		}

		public Icon SmallIcon {
			get {
				return Icons.VisuIconSmall;
			}
		}

		/// <summary>
		/// The cast requires a control from CreateControl, and any other type throws
		/// InvalidCastException; stMessage and failedControl are passed by reference straight to
		/// OptionControl.Save.
		/// </summary>
		public bool Save(Control control, ref string stMessage, ref Control failedControl) {
			return ((OptionControl)control).Save(ref stMessage, ref failedControl);
		}
		#endregion
	}

    [TypeGuid("{CD7E4769-C23C-498E-8188-5774A9548400}")]
    public class OptionEditorUser : IOptionEditor {
        #region IOptionEditor Member

        public OptionRoot OptionRoot {
            get { return OptionRoot.User; }
        }
        public Icon LargeIcon {
            get { return SmallIcon; }
        }

        public string Description {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "OptionEditor_Description"); }
        }

        public string Name {
            get { return Strings.Visualization_Name; }
        }


        public Control CreateControl() {
            return new OptionControlUser();
        }

        public Icon SmallIcon {
            get {
                return Icons.VisuIconSmall;
            }
        }

        /// <summary>
        /// Same cast rule as the Languages editor, but only an OptionControlUser is accepted here.
        /// </summary>
        public bool Save(Control control, ref string stMessage, ref Control failedControl) {
            return ((OptionControlUser)control).Save(ref stMessage, ref failedControl);
        }
        #endregion
    }
}
