using PELTELOR.ElreVia.VisualToolsUtilities.Commands;

namespace PELTELOR.Html5ControlEditor.Commands
{
    /// <summary>
    /// Menu group for the control editor commands; all commands share the one instance in
    /// Singleton.
    /// </summary>
    public class Html5ControlCommandGroup : ICommandGroup
    {
        #region public ctor
        public Html5ControlCommandGroup()
        {
        }
        #endregion

        /// <summary>
        /// The singleton for Html5ControlCommandGroup.
        /// </summary>
        public static readonly ICommandGroup Singleton = new Html5ControlCommandGroup();

        #region Public Methods

        /// <summary>
        /// Name of this command group. Will be shown in the main menubar.
        /// </summary>
        public string Name
        {
            get
            {
                return Properties.Resources.Html5ControlEditor;
            }
        }

        /// <summary>
        /// The less Ordinal the earlier.
        /// </summary>
        public int Ordinal
        {
            get
            {
                // Menu position of the group among other groups; lower values come first.
                return 3000;
            }
        }
        #endregion
    }
}
