using System;
using System.Xml;

namespace PELTELOR.ElreVia.PackageManagement
{
    /// <summary>
    /// This interface represents a definition package item that is used to add menu commands and toolbar buttons.
    /// </summary>
    abstract internal class AbstractAddCommandItem : AbstractFrameConfigurationItem, IAddCommandItem
    {
        /// <summary>
        /// The GUID of the command to add to the menu.
        /// </summary>
        private Guid _commandGuid;

        /// <summary>
        /// The insertion path for the menu command. It is a list of <see cref="string"/>s (which can, of course,
        /// contain any number of delimiters inside). These strings represent all the names that ought to lead to the
        /// menu item you want to add, except for the menu item itself. E.g. to add to "PlcProgram::Build">"Build Application", a valid insertion path would be "PlcProgram", "Build".
        /// <para>If <see cref="_insertionPath2"/> is not <see langword="null"/>, the value of this member is ignored upon installation.</para>
        /// </summary>
        private ILocalizedString _lstInsertionPath;

        /// <summary>
        /// The new insertion path which supports submenus.
        /// If set, then the <see cref="_lstInsertionPath"/> member has no effect. Because this is an optional member, the value
        /// <see langword="null"/> must be allowed, which makes this member "private (because of the interface alone)".
        /// </summary>
        protected IInsertionPath _insertionPath2;

        /// <summary>
        /// The insertion position of the menu command.
        /// </summary>
        private CommandInsertionPosition _insertionPosition;

        /// <summary>
        /// Determines whether a new group should be started for the menu command.
        /// </summary>
        private bool _bBeginGroup;

        /// <summary>
        /// Creates an instance of <see cref="AbstractAddCommandItem"/> and initializes it from the given XmlElement.
        /// </summary>
        /// <param name="element">The XML element to initialize the new instance with.</param>
        /// <param name="bSupportsInsertionPath2">
        /// <see langword="true"/> if the 'new' form of the insertion path is supported (see <see cref="_insertionPath2"/> for details),
        /// <see langword="false"/> if not.
        /// </param>
        /// <param name="package">The package that is currently being loaded.</param>
        /// <exception cref="ArgumentNullException"><paramref name="element"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="package"/> is <see langword="null"/>.</exception>
        /// <exception cref="System.Xml.Schema.XmlSchemaException">The XML contents don't match the specified schema.</exception>
        protected AbstractAddCommandItem(XmlElement element, bool bSupportsInsertionPath2, Package package)
        {
            // Both arguments are checked before any XML is read, so a null package fails here
            // rather than later at package.StringTable.
            if (element == null) throw new ArgumentNullException("element");
            if (package == null) throw new ArgumentNullException("package");

            // InsertionPath2 is accepted as a child only when the subclass supports it; otherwise
            // its presence is rejected as a schema error.
            if (bSupportsInsertionPath2) XmlHelper.CheckAllowedElementsNoAttributes(element, new[] { "Command", "InsertionPath", "InsertionPath2", "InsertionPosition", "BeginGroup", "Annotation" });
            else XmlHelper.CheckAllowedElementsNoAttributes(element, new[] { "Command", "InsertionPath", "InsertionPosition", "BeginGroup", "Annotation" });

            // The command GUID is required in every form of the item; it is the key used later to
            // find, insert and remove the menu entry.
            this._commandGuid = XmlHelper.GetRequiredGuidElement(element, "Command");
            // When InsertionPath2 is present, the old InsertionPath is neither read nor required,
            // so exactly one of the two path fields ends up non-null.
            if (bSupportsInsertionPath2)
            {
                XmlElement elementInsertionPath2 = XmlHelper.GetOptionalSingleElement(element, "InsertionPath2");
                // Only the new-style path is parsed here; _lstInsertionPath stays null in this
                // branch, and callers test InsertionPath2 first for that reason.
                if (elementInsertionPath2 != null) this._insertionPath2 = new InsertionPath(elementInsertionPath2, package);
                else this._lstInsertionPath = XmlHelper.GetRequiredLocalizedStringElement(element, "InsertionPath", package.StringTable);
            }
            else this._lstInsertionPath = XmlHelper.GetRequiredLocalizedStringElement(element, "InsertionPath", package.StringTable);

            // The command's own position allows only Where and Command children, unlike a popup
            // position, which may also carry PopupName.
            XmlElement elementInsertionPosition = XmlHelper.GetRequiredSingleElement(element, "InsertionPosition");
            XmlHelper.CheckAllowedElementsNoAttributes(elementInsertionPosition, new[] { "Where", "Command" });
            this._insertionPosition = new CommandInsertionPosition(elementInsertionPosition);

            // A missing BeginGroup element means no separator is inserted ahead of the command.
            this._bBeginGroup = XmlHelper.GetOptionalBoolElement(element, "BeginGroup", false);
        }

        /// <summary>
        /// Creates an instance of <see cref="AbstractAddCommandItem"/> and set's its members to hardcoded default values.
        /// </summary>
        protected AbstractAddCommandItem()
        {
            // The parameterless form has no command GUID (Guid.Empty) and no path; it appends at
            // the end of the target menu until the properties are set.
            this._insertionPosition = new CommandInsertionPosition(Where.Last, Guid.Empty);
        }

        #region IAddCommandItem Members

        /// <summary>
        /// Is called by the <see cref="IFrameConfiguration"/> implementation in ELREVIA to access the value of the <see cref="Command"/> element in
        /// the package XML file.
        /// </summary>
        public Guid CommandGuid
        {
            get
            {
                return this._commandGuid;
            }
            set
            {
                this._commandGuid = value;
            }
        }
        
        /// <summary>
        /// Is called by the <see cref="IFrameConfiguration"/> implementation in ELREVIA to access the value of the <see cref="InsertionPath"/> element in
        /// the package XML file.
        /// </summary>
        public virtual ILocalizedString InsertionPath
        {
            get
            {
                return this._lstInsertionPath;
            }
            set
            {
                this._lstInsertionPath = value;
            }
        }

        /// <summary>
        /// Determines the position at which the menu command is inserted.
        /// </summary>
        public virtual ICommandInsertionPosition InsertionPosition
        {
            get
            {
                return this._insertionPosition;
            }
            set
            {
                // The setter casts to the concrete type, so assigning any other
                // ICommandInsertionPosition implementation throws InvalidCastException.
                this._insertionPosition = (CommandInsertionPosition)value;
            }
        }

        /// <summary>
        /// Determines whether a new group should be started for the inserted menu command.
        /// </summary>
        public bool BeginGroup
        {
            get
            {
                return this._bBeginGroup;
            }
            set
            {
                this._bBeginGroup = value;
            }
        }
        #endregion

        #region IItem Members

        /// <summary>
        /// Called by the associated <see cref="Package"/> to get a text describing the data of this item.
        /// </summary>
        /// <returns>The GUID of the command as text.</returns>
        public override string GetDataText()
        {
            return this._commandGuid.ToString();
        }

        /// <summary>
        /// Called by the associated <see cref="Package"/> to determine whether a <see cref="IItem"/> instance is allowed as a child of this item.
        /// </summary>
        /// <param name="child">The instance to be aggregated as a child of this instance.</param>
        /// <returns><see langword="true"/> if the instance can be used as a child of this item, <see langword="false"/> if not.</returns>
        public override bool AcceptsChild(object child)
        {
            // A menu command item never aggregates child items.
            return false;
        }
        #endregion

        #region IItemBase Members

        /// <summary>
        /// Is called by the associated <see cref="Package"/> when the settings are saved. It is used to differentiate
        /// between several instances of the same type of items. The result should at least contain the target profile and the
        /// call data, but it may also take other data of the configuration identified by the instance into account (like the GUID
        /// for the plug-in configuration management).
        /// </summary>
        /// <param name="context">The context to identify the package item for.</param>
        /// <returns>One possibly multiline text that uniquely identifies the this package item instance.</returns>
        public override string GetDataId(IPackageInstallationContext context)
        {
            // The id combines command, target profile and call data, so the same command installed
            // for two profiles or users counts as two separate targets.
            return string.Format("Command={0};Profile={1};User={2}", CommandGuid.ToString(), context.CurrentTargetProfile, context.CurrentCallDataValue);
        }

        /// <summary>
        /// Called by the associated <see cref="Package"/> to determine whether the source specified in the package has changed since
        /// the target of this item was installed.
        /// </summary>
        /// <param name="context">The context in which to calculate the checksum.</param>
        /// <returns>The checksum of the source of this item or <see langword="null"/> if this information is not yet available.</returns>
        public override string GetSourceChecksum(IPackageInstallationContext context)
        {
            // A constant source checksum means the base item never reports a changed source;
            // AddMenuCommandItem overrides this with a hash of the path names.
            return "1";
        }
        #endregion
    }
}
