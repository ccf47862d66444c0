using System;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;
using guid = System.Guid;
using System.Collections.Generic;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Web visualization client object.
    /// </summary>
    [TypeGuid("{0FDBF158-1AE0-47d9-9269-CD84BE308E9D}")]
    [StorageVersion("3.3.0.0")]
    public class WebVisualizationObject : GenericObject2, IWebVisualizationObject, ILoginVisualization
    {
        protected IMetaObject _metaObject;
    
        /// <summary>
        /// The view settings of the web visualization
        /// </summary>
        [DefaultSerialization("ViewSettings")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        protected IWebVisualizationViewSettings _viewSettings;


        /// <summary>
        /// The constructor always sets view settings, so ViewSettings is never null on a new
        /// object; they are serialized as "ViewSettings" and copied deeply on duplication.
        /// </summary>
        public WebVisualizationObject()
            : base()
        {
            _viewSettings = new WebVisualizationViewSettings();
        }

        #region IWebVisualizationObject Members

        /// <summary>
        /// Esxports the view-settings.
        /// Member of IVisualizationObject.
        /// </summary>
        public IWebVisualizationViewSettings ViewSettings
        {
            get { return _viewSettings; }
        }

        #endregion

        #region IObject Members

        /// <summary>
        /// Gets/Sets the meta-object of the object.
        /// </summary>
        public IMetaObject MetaObject
        {
            get { return _metaObject; }
            set 
            { 
                _metaObject = value;
            }
        }

        /// <summary>
        /// The UniqueIdGenerator of this object.
        /// </summary>
        public IUniqueIdGenerator UniqueIdGenerator
        {
            // This object hands out no unique IDs.
            get { return null; }
        }

        #endregion


        #region IGenericObject Members

        /// <summary>
        /// Retrieve the namespace GUID for attached objects.
        /// </summary>
        public guid Namespace
        {
            get { return NamespaceGuid; }
        }

        /// <summary>
        /// The Namespace GUID for attached objects.
        /// </summary>
        public static guid NamespaceGuid
        {
            get { return Guids.VisualNamespace; }
        }
        
        #endregion

        public static guid TypeGuid
        {
            get
            {
                // Reads the GUID from this class's TypeGuid attribute; attrs[0] relies on that
                // attribute being present.
                Object[] attrs = typeof(WebVisualizationObject).GetCustomAttributes(typeof(TypeGuidAttribute), false);
                return ((TypeGuidAttribute)attrs[0]).Guid;
            }
        }

        /// <summary>
        /// Get embedded objects
        /// </summary>
        public IEmbeddedObject[] EmbeddedObjects
        {
            get { return (null); }
        }

        #region IRenamable

        /// <summary>
        /// Returns whether the WebVisualizationObject is able to renaming
        /// </summary>
        public bool CanRename
        {
            get { return true; }
        }

        /// <summary>
        /// Method being called after renaming
        /// </summary>
        public void HandleRenamed()
        {
        }
    
        #endregion

        #region IGenericObject2

        /// <summary>
        /// Returns a text that can give more information about the given position.
        /// </summary>
        public string GetPositionText(long nPosition)
        {
            // Requires MetaObject to be set; the position is ignored and the object's name is
            // returned.
            return _metaObject.Name;
        }

        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            string content = string.Empty;
            // Position 1 is not decoded and yields the message that the start visualization does
            // not exist.
            if (nPosition == 1)
            {
                content = string.Format(Strings.StartVisuNotExistingPattern, this._viewSettings.StartVisu);
            }
            else
            {
                VisualSourcePosition pos = new VisualSourcePosition(nPosition);
                if (pos.IsVisuClientPosition)
                {
                    IWebVisualizationViewSettings7 WebViewSettings = this.ViewSettings as IWebVisualizationViewSettings7;
                    if (WebViewSettings != null)
                    {
                        // Client positions 0 and 1 match the start and login blocks from
                        // GetSearchableTextBlocks; any other position yields an empty string.
                        if (pos.VisuClientPosition == 0)
                        {
                            content = WebViewSettings.StartVisu;
                        }
                        if (pos.VisuClientPosition == 1)
                        {
                            content = WebViewSettings.LoginVisu;
                        }
                    }
                }
            }
            return content;
        }

        /// <summary>
        /// Validates an object types name.
        /// </summary>
        /// <param name="stName">The name to be checked.</param>
        /// <returns>True when the name is OK; False otherwise.</returns>
        public bool CheckName(string stName)
        {
            return true;
        }

        /// <summary>
        /// Determines whether a given object type may act as child of this.
        /// </summary>
        /// <param name="childObjectType">The type of object.</param>
        /// <returns>true if the given object may act as child; false otherwise.</returns>
        public bool AcceptsChildObject(Type childObjectType)
        {
            return WebVisualizationCommon.AcceptsChildObject(childObjectType);
        }

        /// <summary>
        /// Determines whether a given object may act as parent for a new object of the given object type.
        /// </summary>
        /// <param name="parentObject">Specifies the parent object</param>
        /// <returns>true if the given object may act as parent; false otherwise</returns>
        public bool AcceptsParentObject(IObject parentObject)
        {
            return WebVisualizationCommon.AcceptsParentObject(parentObject);
        }

        /// <summary>
        /// Checks whether this object is allowed to be removed from the given parent, and if it is also wished for this object to be assigned to the parent.
        /// </summary>
        /// <param name="parentObject">The object that will act as new parent for this object after successful relationship modification.</param>
        /// <param name="childObjects">The relationship partners of this. These objects will loose their relationship to this after successful relationship modification.</param>
        /// <returns>One of the <see cref="eObjectRelationshipChange">Object Relationship Constants</see>.</returns>
        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            return WebVisualizationCommon.CheckRelationships(parentObject, childObjects);
        }

        #endregion

        #region ILanguageModelProvider Members
        /// <summary>
        /// Delivers the language model of this object, which is empty.
        /// </summary>
        public string GetLanguageModel()
        {
            return string.Empty;
        }
        #endregion

        #region ILanguageModelProviderWithDependencies Members

        /// <summary>
        /// Gets an array of Guids of objects that need to be updated once this object is edited.
        /// </summary>
        public guid[] ObjectsToUpdate
        {
            get 
            {
                // The parent is rebuilt only from compiler version 3.5 on and when a downloaded
                // visualization is required; otherwise an empty array, never null.
                if (CompilerVersions.GE_V35 && RequiresDownloadedVisualization)
                {
                    return new[] { this._metaObject.ParentObjectGuid };
                }

                return new guid[] { }; 
            }
        }

        #endregion


        /// <summary>
        /// Gets a value indicating whether the device requires a downloaded visualization.
        /// </summary>
        /// <value>
        /// true if the device requires a downloaded visualization; otherwise, <c>false</c>.
        /// </value>
        public bool RequiresDownloadedVisualization
        {
            get
            {
                var helper = this.GetTargetsettingsHelper();
                if (helper == null)
                {
                    // Without a meta object or a parent, a downloaded visualization is assumed to
                    // be required.
                    return true;
                }

                var result = helper.SupportsVisualizationInPlc;

                // The primary project is checked before the profile query; a device that runs the
                // web visualization on the client needs no PLC download.
                if (result && helper.WebVisualizationOnClient && APEnvironment.Engine.Projects.PrimaryProject != null && VisualModeHelperUtilities.IsVisualizationProfileWithWVClientSupport())
                {
                    result = false;
                }

                return result;
            }
        }

        /// <summary>
        /// Gets the common settings of the visualization object.
        /// </summary>
        public ICommonVisualizationClientViewSettings CommonViewSettings
        {
            get { return this._viewSettings as ICommonVisualizationClientViewSettings; }
        }

        /// <summary>
        /// Gets the searchable text blocks.
        /// </summary>
        /// <returns>
        /// The searchable text blocks.
        /// </returns>
        public SearchableTextBlock[] GetSearchableTextBlocks()
        {
            // Only non-empty start and login names produce blocks, so the result holds zero, one
            // or two entries.
            LList<SearchableTextBlock> blocks = new LList<SearchableTextBlock>();

            IWebVisualizationViewSettings7 WebViewSettings = this.ViewSettings as IWebVisualizationViewSettings7;
            if (WebViewSettings != null)
            {
                VisualSourcePosition position = new VisualSourcePosition();
                // The position object is reused; VisuClientPosition is set before Position is
                // read, so each block carries its own index.
                position.IsVisuClientPosition = true;

                SearchableTextBlock block = new SearchableTextBlock();

                // Start visu
                if (WebViewSettings.StartVisu != string.Empty)
                {
                    position.VisuClientPosition = 0;
                    block.Text = WebViewSettings.StartVisu;
                    block.PositionIds = new[] {      
                        -1L,
                        position.Position
                    };
                    block.PositionOffsets = new int[] { 0, 0 };
                    blocks.Add(block);
                }

                // Login visu
                block = new SearchableTextBlock();
                // A new block is created above because the list keeps the first block's reference
                // and reusing it would overwrite the start entry.
                if (WebViewSettings.LoginVisu != string.Empty)
                {
                    position.VisuClientPosition = 1;
                    block.Text = WebViewSettings.LoginVisu;
                    block.PositionIds = new[] {      
                        -1L,
                        position.Position
                    };
                    block.PositionOffsets = new int[] { 0, 0 };
                    blocks.Add(block);
                }
            }

            return blocks.ToArray();
        }

        /// <summary>
        /// Replaces the text at the given position.
        /// </summary>
        /// <param name="nPosition">Position within the object. Must be a position retrieved with GetSearchableTextBlocks.</param>
        /// <param name="nLength">The length of the text to be replaced. -1 means replacing all text of the associated source position.</param>
        /// <param name="stReplacement">The replacement for the text.</param>
        public void Replace(long nPosition, int nLength, string stReplacement)
        {
            VisualSourcePosition pos = new VisualSourcePosition(nPosition);
            if (pos.IsVisuClientPosition)
            {
                IWebVisualizationViewSettings7 WebViewSettings = this.ViewSettings as IWebVisualizationViewSettings7;
                if (WebViewSettings != null)
                {
                    if (pos.VisuClientPosition == 0)
                    {
                        // A non-negative length shorter than the current name replaces only that span at the
                        // index split from nPosition; otherwise the whole name is replaced.
                        if (nLength >= 0 && nLength < WebViewSettings.StartVisu.Length)
                        {
                            long x;
                            short index;
                            PositionHelper.SplitPosition(nPosition, out x, out index);

                            // For example, "MainVisu" with split index 0, length 4 and replacement
                            // "Home" becomes "HomeVisu".
                            stReplacement = WebViewSettings.StartVisu.Remove(index, nLength).Insert(index, stReplacement);
                        }
                        WebViewSettings.StartVisu = stReplacement;
                    }
                    if (pos.VisuClientPosition == 1)
                    {
                        if (nLength >= 0 && nLength < WebViewSettings.LoginVisu.Length)
                        {
                            long x;
                            short index;
                            PositionHelper.SplitPosition(nPosition, out x, out index);

                            stReplacement = WebViewSettings.LoginVisu.Remove(index, nLength).Insert(index, stReplacement);
                        }
                        WebViewSettings.LoginVisu = stReplacement;
                    }
                }
            }

        }
        #region ILoginVisualization Members

        public Dictionary<string, string> LoginVisuErrors
        {
            get
            {
                // Built once on first access; later calls return the same dictionary, so changes
                // made by callers persist.
                if (this._loginVisuErrors == null)
                {
                    this._loginVisuErrors = new Dictionary<string, string>();
                    this._loginVisuErrors.Add("LoginVisuErr1", "Authentication failed, try again");
                    this._loginVisuErrors.Add("LoginVisuErr2", "Change password at first login is not supported");
                    this._loginVisuErrors.Add("LoginVisuErr3", "Error during authentication");
                    this._loginVisuErrors.Add("LoginVisuErr4", "Maximum number of clients reached");
                    this._loginVisuErrors.Add("LoginVisuErr5", "Not enough memory in the PLC for new client");
                }
                return this._loginVisuErrors;
            }
        }

        Dictionary<string, string> _loginVisuErrors = null;

        #endregion

        #region Helper

        private VisualizationTargetsettings GetTargetsettingsHelper()
        {
                // Device settings are read from the parent object; null means no meta object or a
                // parent that no longer exists.
                if (this._metaObject == null)
                {
                    return null;
                }
                if (!APEnvironment.ObjectMgr.ExistsObject(this._metaObject.ProjectHandle, this._metaObject.ParentObjectGuid))
                {
                    return null;
                }

                return new VisualizationTargetsettings(APEnvironment.ObjectMgr.GetMetaObjectStub(this._metaObject.ProjectHandle, this._metaObject.ParentObjectGuid));

        }
        #endregion
}
}
