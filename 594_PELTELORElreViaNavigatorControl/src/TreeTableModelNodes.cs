/*
 * Supplies the nodes, per-node display data and sort comparers behind a navigator tree-table. A
 * TopLevelNode acts as the per-project root. Each ObjectNode stands for one project object,
 * identified by its GUID. Both node kinds store their children only as GUID lists and ask the
 * model for the node objects when GetChild is called. GetValue on either node builds a fresh
 * ObjectNodeData snapshot: it starts from default colors, font and icons and lets the model's
 * rendering and action-button callbacks override them. ObjectNodeComparer maps nodes to
 * project-model nodes and delegates to the model's NodeComparer, whose default orders by sibling
 * index, type name and name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.ProjectLocalization;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.NavigatorControl
{
	 // Toplevel node, representing the per-project item for the TreeTableModel.
    public class TopLevelNode : ITreeTableNode
    {
    	 private readonly TreeTableModel _model;
         /// <summary>
         /// Stays null while the node has no children: AddChild creates it on first use and
         /// RemoveChildAt resets it to null when the last child goes, which is why HasChildren and
         /// ChildCount test for null.
         /// </summary>
         private LList<Guid>             _childObjectGuids;
        ///<summary>
        /// Creates a new TopLevelNode.
        ///</summary>
        public TopLevelNode(TreeTableModel model)
        {
            if (model == null) throw new ArgumentNullException("model");
            _model = model;
        }

        ///<summary>
        /// Gets whether the node has children.
        ///</summary>
        public bool HasChildren
        {
            get { return _childObjectGuids == null ? false : _childObjectGuids.Count > 0; }
        }

        ///<summary>
        /// Gets the number of children.
        ///</summary>
        public int ChildCount
        {
            get { return _childObjectGuids == null ? 0 : _childObjectGuids.Count; }
        }

        /// <summary>
        /// Only column 0 exists. Each call builds a new snapshot whose object GUID is Guid.Empty
        /// and which is never checkable. The defaults are black on transparent italic text, and the
        /// callbacks may replace the tooltip, colors, font and decorating icons.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            if (nColumnIndex != 0) throw new ArgumentOutOfRangeException("nColumnIndex");

            int projectHandle = _model.GetEffectiveProjectHandle();

            string text = GetProjectName(APEnvironment.Engine.Projects.GetProjectByHandle(projectHandle));
            string toolTipText = text;
            Color foreColor = Color.Black;
            Color backColor = Color.Transparent;
            FontStyle fontStyle = FontStyle.Italic;
            Icon[] decoratingIcons = null;
            _model.CallRenderingCallback(projectHandle, ref toolTipText, ref foreColor, ref backColor, ref fontStyle, ref decoratingIcons);
            
            Icon[] actionButtonIcons = null;
            NavigatorActionButtonExecuteCallback[] actionButtonExecuteCallbacks = null;
            _model.CallActionButtonCallback(projectHandle, ref actionButtonIcons, ref actionButtonExecuteCallbacks);

            // The project name goes in as OrgName and the callback-adjusted tooltip text as Text.
            // The image argument is null, so ObjectNodeData converts the resource icon to a
            // bitmap.
            return new ObjectNodeData(projectHandle, Guid.Empty, null,
                                      APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.NavigatorControl.Resources.TopLevelSmall.ico"),
                                      decoratingIcons, text, toolTipText,
                                      foreColor, backColor, fontStyle,
                                      false, false, actionButtonIcons, actionButtonExecuteCallbacks, null, null);
        }
        /// <summary>
        /// A null project yields an empty string. For a library project, the first object that
        /// implements IProjectInfoObject supplies "Title, Version (Company)". Any exception on that
        /// path, including a null Version, is swallowed, and the project file name without its
        /// extension is used instead. For example, a path ending in Foo.project gives "Foo".
        /// </summary>
        private static string GetProjectName(IProject project){
        	if(project == null) return string.Empty;
        	if(project.Library){
        		try{
		        	// The query is lazy, so FirstOrDefault stops reading stubs and loading objects
		        	// once the first project-info object is found.
		        	var info = APEnvironment.ObjectMgr.GetAllObjects(project.Handle).
		        		Select(objectGuid => APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, objectGuid)).
		        		Where(mos => typeof(IProjectInfoObject).IsAssignableFrom(mos.ObjectType)).
		        		Select(mos => APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid)).
		        		Select(mo => mo.Object).
		        		OfType<IProjectInfoObject>().
		        		FirstOrDefault();
		        	if(info != null){
			        	string title = (string)info.GetValue("Title");
			        	IVersion version = (IVersion)info.GetValue("Version");
			        	string company = (string)info.GetValue("Company");
			        	return string.Format("{0}, {1} ({2})",title, version.ToString(), company);
		        	}
        		}catch{
        		}
        	}
        	return Path.GetFileNameWithoutExtension(project.Path);
        }

        public void SetValue(int nColumnIndex, object value)
        {
            throw new InvalidOperationException("This node is read-only.");
        }

        /// <summary>
        /// Children are matched by GUID, so any ObjectNode instance for the same object finds its
        /// position. Non-ObjectNode arguments and unknown GUIDs both give -1.
        /// </summary>
        public int GetIndex(ITreeTableNode node)
        {
            if (node == null) throw new ArgumentNullException("node");
            if (_childObjectGuids != null)
            {
                ObjectNode octn = node as ObjectNode;
                if (octn != null)
                    return _childObjectGuids.IndexOf(octn.ObjectGuid);
            }
            return -1;
        }

        public int Index
        {
            // The top-level node has no parent, so its position is asked of the model's sentinel
            // node.
            get { return _model.Sentinel.GetIndex(this); }
        }

        /// <summary>
        /// Swaps only the stored GUIDs and raises no change event. Both indices must be valid for
        /// an existing child list.
        /// </summary>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
            Guid tmp = _childObjectGuids[nIndex1];
            _childObjectGuids[nIndex1] = _childObjectGuids[nIndex2];
            _childObjectGuids[nIndex2] = tmp;
        }
        
        public ITreeTableNode GetChild(int nIndex)
        {
            // The child node is looked up through the model on every call rather than held here.
            return _model.GetObjectNode(_childObjectGuids[nIndex]);
        }

        /// <summary>
        /// Appends at the end and returns the new position, for example 0 for the first child.
        /// Duplicate GUIDs are not rejected.
        /// </summary>
        public int AddChild(Guid childObjectGuid)
        {
            if (_childObjectGuids == null)
                _childObjectGuids = new LList<Guid>();
            _childObjectGuids.Add(childObjectGuid);
            return _childObjectGuids.Count - 1;
        }

        public void RemoveChildAt(int nIndex)
        {
            // With no child list there is nothing to remove, so any index counts as out of range.
            if (_childObjectGuids == null) throw new ArgumentOutOfRangeException("nIndex");
            _childObjectGuids.RemoveAt(nIndex);
            if (_childObjectGuids.Count == 0)
                _childObjectGuids = null;
        }

          public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public ITreeTableNode Parent
        {
            get { return null; }
        }
    }
    public class ObjectNode : ITreeTableNode2
    {
    	 private readonly TreeTableModel _model;
        private Guid                    _objectGuid;
        /// <summary>
        /// Filled on first read of ObjectType and never refreshed afterwards.
        /// </summary>
        private Type                    _objectType;
        /// <summary>
        /// Lazily filled cache for EmbeddedObjectTypes, with the same one-time lookup as the object
        /// type.
        /// </summary>
        private Type[]                  _embeddedObjectTypes;
        private LList<Guid>             _childObjectGuids;
        private readonly ITreeTableNode _parent;
        /// <summary>
        /// Check state kept only in this node. GetValue copies it into each snapshot.
        /// </summary>
        private bool                    _bChecked;
        public ObjectNode(TreeTableModel model, Guid objectGuid, ITreeTableNode parent)
        {
            if (model == null) throw new ArgumentNullException("model");
            _model = model;
            _objectGuid = objectGuid;
            _parent = parent;
        }       
        
        ///<summary>
        /// Tells whether the node has children.
        ///</summary>
        public bool HasChildren
        {
            get { return _childObjectGuids == null ? false : _childObjectGuids.Count > 0; }
        }

        ///<summary>
        /// Gets the number of children.
        ///</summary>
        public int ChildCount
        {
            get { return _childObjectGuids == null ? 0 : _childObjectGuids.Count; }
        }

        ///<summary>
        /// Returns the node's value for the specified column. It is expected to be of type
        /// <see cref="ObjectNodeData"/>.
        ///</summary>
        ///<param name="nColumnIndex">The column index.</param>
        ///<returns>The node's value as an <see cref="ObjectNodeData"/> instance.</returns>
        public object GetValue(int nColumnIndex)
        {
            // Steps, in order: the name comes from the project-model node, then the icon from
            // GetComplexIcon, then the callbacks may replace the icon, text, colors, font and
            // decorating icons. Localization runs last, so callback-supplied text that contains
            // the original name is localized too.
            if (nColumnIndex != 0) throw new ArgumentOutOfRangeException("nColumnIndex");

            // use a try-catch, as the object may have been already deleted...
            try
            {
                Icon[] decoratingIcons = Array.Empty<Icon>();
                Color foreColor = Color.Black, backColor = Color.Transparent;
		        FontStyle fontStyle = FontStyle.Regular;		        
		        string text = OrgName;
		        Image icon = GetComplexIcon();

                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(_model.GetEffectiveProjectHandle(), _objectGuid);
                Debug.Assert(mos != null);

                Icon[] actionButtonIcons = Array.Empty<Icon>();
                NavigatorActionButtonExecuteCallback[] actionButtonExecuteCallbacks = null;

                _model.CallRenderingCallback(mos, ref icon, ref text, ref foreColor, ref backColor, ref fontStyle, ref decoratingIcons);
                _model.CallActionButtonCallback(mos, ref actionButtonIcons, ref actionButtonExecuteCallbacks);
                
                // Every occurrence of the original name in the text is replaced by its localized
                // form. For example, a name "Pump" with callback text "Pump (3)" becomes the
                // localized name followed by " (3)".
                if(APEnvironment.LocalizationManagerOrNull != null && APEnvironment.LocalizationManagerOrNull.IsLocalizationActive && !string.IsNullOrEmpty(OrgName)){
					text = text.Replace(OrgName, APEnvironment.LocalizationManagerOrNull.GetLocalization(OrgName, LocalizationContent.Names));
                }

                return new ObjectNodeData(mos.ProjectHandle, mos.ObjectGuid, icon, null,
                                          decoratingIcons, OrgName, text,
                                          foreColor, backColor, fontStyle, _model.CheckableNodes, _bChecked,
                                          actionButtonIcons, actionButtonExecuteCallbacks,
                                          _model.GetAssociatedMessages(_objectGuid), _model.SubMessagesAvailable(_objectGuid)
                                         );
            }
            catch (InvalidProjectHandleException)
            {
                // A deleted project or object yields an empty snapshot with handle -1. Because no
                // image or icon is given, ObjectNodeData falls back to the top-level resource
                // icon.
                return new ObjectNodeData(-1, Guid.Empty, null, null, null,
                                          string.Empty, string.Empty, Color.Black, Color.Transparent, FontStyle.Regular,
                                          false, false, null, null, null, null);
            }
            catch (InvalidObjectGuidException)
            {
                return new ObjectNodeData(-1, Guid.Empty, null, null, null,
                                          string.Empty, string.Empty, Color.Black, Color.Transparent, FontStyle.Regular,
                                          false, false, null, null, null, null);
            }
        }

        ///<summary>
        /// Sets the node's value for the specified column if the value is of type
        /// <see cref="ObjectNodeData"/>.
        ///</summary>
        ///<param name="nColumnIndex">The column index. Must be 0.</param>
        ///<param name="value">The value to set. Must be of type <see cref="ObjectNodeData"/>; cannot
        ///be <c>null</c>.</param>
        public void SetValue(int nColumnIndex, object value)
        {
            if (nColumnIndex != 0) throw new ArgumentOutOfRangeException("nColumnIndex");
            // The current data is rebuilt from the live object, so the comparison is against the
            // name as stored now, not as last displayed.
            INavigatorControlObjectNodeData oldData = GetValue(nColumnIndex) as INavigatorControlObjectNodeData;
            Debug.Assert(oldData != null);
            INavigatorControlObjectNodeData newData = value as INavigatorControlObjectNodeData;
            if (newData == null)
                throw new ArgumentException("value is not of type ProjectModelNodeData.", "value");
            string source = oldData.OrgName;
            string dest = newData.OrgName;
            // Only the name is applied. Every other field of the incoming data is ignored, and
            // nothing is renamed when the names match.
            if (source != dest)
            {
                IProjectModelNode pm = _model.GetPMNode(_objectGuid);
                Debug.Assert(pm != null);
                pm.Rename(dest);
            }
        }

        public int GetIndex(ITreeTableNode node)
        {
            if (node == null) throw new ArgumentNullException("node");
            if (_childObjectGuids != null)
            {
                ObjectNode octn = node as ObjectNode;
                if (octn != null)
                    return _childObjectGuids.IndexOf(octn.ObjectGuid);
            }
            return -1;
        }

        public int Index
        {
            // Asks the parent for this node's position when a parent exists, and otherwise asks
            // the model's sentinel.
            get
            {
                ITreeTableNode p = Parent;
                if (p != null)
                    return p.GetIndex(this);
                return _model.Sentinel.GetIndex(this);
            }
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            Guid tmp = _childObjectGuids[nIndex1];
            _childObjectGuids[nIndex1] = _childObjectGuids[nIndex2];
            _childObjectGuids[nIndex2] = tmp;
        }      
        
        public ITreeTableNode GetChild(int nIndex)
        {
            return _model.GetObjectNode(_childObjectGuids[nIndex]);
        }

        public bool IsEditable(int nColumnIndex)
        {
            // Reports every column as editable unless the model is read-only, although GetValue
            // and SetValue accept only column 0.
            return !_model.ReadOnly;
        }

        ///<summary>
        /// Gets the parent node.
        ///</summary>
        public ITreeTableNode Parent
        {
            get { return _parent; }
        }

        public ObjectNode ObjectNodeParent
        {
        	get{return _parent as ObjectNode;}
        }

        public Guid ObjectGuid
        {
            get { return _objectGuid; }
        }

        public string OrgName
        {
            get
            {
                // Read from the project-model node on each access, so a rename shows up
                // immediately without any cache to invalidate.
                IProjectModelNode pm = _model.GetPMNode(_objectGuid);
                Debug.Assert(pm != null);
                return pm.Name;
            }
        }

        public int AddChild(Guid childObjectGuid)
        {
            if (_childObjectGuids == null)
                _childObjectGuids = new LList<Guid>();
            _childObjectGuids.Add(childObjectGuid);
            return _childObjectGuids.Count - 1;
        }

        public void RemoveChildAt(int nIndex)
        {
            if (_childObjectGuids == null) throw new ArgumentOutOfRangeException("nIndex");
            _childObjectGuids.RemoveAt(nIndex);
            if (_childObjectGuids.Count == 0)
                _childObjectGuids = null;
        }

        public Type ObjectType
        {
            get
            {
                if (_objectType == null)
                {
                    IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(_model.GetEffectiveProjectHandle(), _objectGuid);
                    Debug.Assert(mos != null);
                    _objectType = mos.ObjectType;
                }
                return _objectType;
            }
        }

        public Type[] EmbeddedObjectTypes
        {
            get
            {
                if (_embeddedObjectTypes == null)
                {
                    IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(_model.GetEffectiveProjectHandle(), _objectGuid);
                    Debug.Assert(mos != null);
                    _embeddedObjectTypes = mos.EmbeddedObjectTypes;
                }
                return _embeddedObjectTypes;
            }
        }

        /// <summary>
        /// Identity is the object GUID alone, and GetHashCode uses the same GUID so that the two
        /// stay consistent in hashed collections.
        /// </summary>
        public override bool Equals(object obj)
        {
            ObjectNode n = obj as ObjectNode;
            return n != null && n.ObjectGuid == this.ObjectGuid;
        }

        public override int GetHashCode()
        {
            return this.ObjectGuid.GetHashCode();
        }

        public bool Checked
        {
            get { return _bChecked; }
            set
            {
                // Sets this node first, then assigns each child through its own Checked setter, so
                // the whole subtree takes the value. Every node that actually changes raises its
                // own Changed event. The cast assumes all children are ObjectNodes.
                SetCheckedNonRecursive(value);
                for (int nIndex = 0; nIndex < this.ChildCount; ++nIndex)
                {
                    ObjectNode octn = (ObjectNode)this.GetChild(nIndex);
                    octn.Checked = value;
                }
            }
        }
        public bool ChildMessagesPresent { get; set; }

        public void SetCheckedNonRecursive(bool bChecked)
        {
            // An event is raised only on a real change. Its arguments name the parent, index -1
            // and this node.
            if (bChecked != _bChecked)
            {
                _bChecked = bChecked;
                _model.RaiseChanged(new TreeTableModelEventArgs(_parent, -1, this));
            }
        }

        /// <summary>
        /// Fallback chain: the frame's icon for the object with false, then with true, then the
        /// Unknown.ico resource.
        /// </summary>
        private Icon GetIcon()
        {
            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(_model.GetEffectiveProjectHandle(), _objectGuid);
            Debug.Assert(mos != null);
            Icon icon = APEnvironment.Engine.Frame.GetIconForObject(mos, false);
            if (icon == null)
                icon = APEnvironment.Engine.Frame.GetIconForObject(mos, true);
            if (icon == null)
                icon = APEnvironment.Engine.ResourceManager.GetIcon(typeof(TreeTableModel), "PELTELOR.ElreVia.NavigatorControl.Resources.Unknown.ico");
            return icon;
        }
        /// <summary>
        /// Only a frame implementing IFrame2 can supply a composite image, tried with false and
        /// then with true. Otherwise the plain icon from GetIcon is converted to a bitmap.
        /// </summary>
        private Image GetComplexIcon()
        {
            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(_model.GetEffectiveProjectHandle(), _objectGuid);
            Debug.Assert(mos != null);
            
            IFrame frame = APEnvironment.Engine.Frame;
            if (frame != null && frame is IFrame2) {
            	IFrame2 frame2 = frame as IFrame2;
            	Image img = frame2.GetComplexIconForObject(mos, false);
            	if(img != null)
            		return img;
            	img = frame2.GetComplexIconForObject(mos, true);
            	if(img != null)
            		return img;
            }
			var icon = GetIcon();
			return icon == null ? (Image)null : icon.ToBitmap();
        }
        public string GetToolTipText(int nColumnIndex)
        {
            // Only column 0 has a tooltip. The text is built from the display text, a message
            // summary and documentation, and then normalized.
            if (nColumnIndex != 0) return string.Empty;
            LStringBuilder stb = new LStringBuilder();
            INavigatorControlObjectNodeData data = (INavigatorControlObjectNodeData)this.GetValue(0);
            stb.AppendLine(data.Text);
            var messages = _model.GetAssociatedMessages(_objectGuid);
            if(messages != null){
            	string firstMessageText = null;
            	int count = 0;
            	// One pass both counts the messages and keeps the first message's text. A non-null
            	// but empty sequence leaves the count at 0 and adds nothing.
            	foreach(var m in messages){
            		if(firstMessageText == null){
		            	firstMessageText = m.Message.Text;
		            }
		            ++count;
            	}
            	// Several messages are reduced to a count such as "3 messages". A single message
            	// is shown itself, cut to 80 characters plus " [...]" when longer, so a
            	// 100-character text shows its first 80.
            	if(count > 1){
            		stb.AppendLine();
		            stb.AppendLine(string.Format("{0} messages", count));            		
            	}else if(firstMessageText != null){
	            	stb.AppendLine();
	                if(firstMessageText.Length > 80)
	                	firstMessageText = firstMessageText.Substring(0, 80) + " [...]";
	                stb.AppendLine(firstMessageText);
            	}
            }
            
            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(_model.GetEffectiveProjectHandle(), _objectGuid);
            Debug.Assert(mos != null);
                        
            // Three sources, checked in order: documentation properties for types implementing
            // IHasDocumentation, a placeholder when the object is not loaded, and otherwise
            // comment attributes on its language-model signature.
            if(typeof(IHasDocumentation).IsAssignableFrom(mos.ObjectType)){
            	foreach (IObjectProperty p in mos.Properties)
                {
                    IDocumentationProperty dp = p as IDocumentationProperty;
                    if (dp != null)
                    {
                        string docu = dp.Documentation;
                        if (!string.IsNullOrWhiteSpace(docu))
                        {
                            stb.AppendLine();
                            stb.Append(docu);
                        }
                    }
                }
            }else if(!APEnvironment.ObjectMgr.IsObjectLoaded(mos.ProjectHandle, mos.ObjectGuid)){
            	stb.AppendLine();
            	stb.Append(Strings.DocumentationNotYetAvailable);
            }else{
            	ISignature signature;
            	// For the primary project the language model finds the signature directly. For any
            	// other project, that project's Id is used as the library path for choosing a
            	// precompile context.
            	if(APEnvironment.Engine.Projects.PrimaryProject != null && APEnvironment.Engine.Projects.PrimaryProject.Handle == _model.GetEffectiveProjectHandle()){
            		IPreCompileContext preCompileContext;
            		signature = APEnvironment.LanguageModelMgr.FindSignature(mos.ObjectGuid, out preCompileContext);
            	}else{
            		string libraryPath = string.Empty;
                    
            		foreach(var proj in APEnvironment.Engine.Projects.Projects){
            			if(proj.Handle == _model.GetEffectiveProjectHandle()){
            				libraryPath = proj.Id;
            				break;
            			}
            		}
            		
                    IPreCompileContext preCompileContextCandidate = null;
                    IPreCompileContext[] contexts = APEnvironment.LanguageModelMgr.AllPreCompileContexts(true, true);
                    if(contexts != null)
                    	foreach(var itr in contexts){
                            // && binds tighter than ||, so a match means either both paths are
                            // null or empty, or the two are equal ignoring case. The first clause
                            // makes null and empty count as the same.
                            if(string.IsNullOrEmpty(libraryPath) && string.IsNullOrEmpty(itr.LibraryPath) || string.Equals(libraryPath, itr.LibraryPath, StringComparison.OrdinalIgnoreCase)){
                            	preCompileContextCandidate = itr;
                            	break;
                            }
                        }
                    // With no matching context there is no signature, and no documentation is
                    // appended.
                    signature = preCompileContextCandidate == null ? (ISignature)null : preCompileContextCandidate.GetSignature(mos.ObjectGuid);
            	}
                if(signature != null){
            		string prefix;
            		// The DOCU__COMMENT attribute takes precedence over NORMAL__COMMENT when both
            		// are present.
            		if(signature.HasAttribute("''DOCU__COMMENT")){
            			prefix = "''DOCU__COMMENT";
            		}else if(signature.HasAttribute("''NORMAL__COMMENT")){
            			prefix = "''NORMAL__COMMENT";
            		}else{
            			prefix = null;
            		}
                	if(!string.IsNullOrWhiteSpace(prefix)){
                            string str = signature.GetAttributeValue(prefix);
                            if(!string.IsNullOrWhiteSpace(str)){
                                // Summary tags are stripped before the
                                // reStructuredText-to-plain-text conversion, and the result is
                                // capped at 1024 characters plus "...".
                                str = str.Replace("<summary>", string.Empty).Replace("</summary>", string.Empty);
                                str = APEnvironment.CreateToolTipService().ConvertReStructuredTextDocuCommentToPlainText(str);
                                if(str.Length > 1024)
                                	str = str.Substring(0, 1024) + "...";
                                stb.AppendLine();
                        		stb.Append(str);
                            }
                	}
                }
            }
            
            // This final step caps the whole tooltip at 256 characters, so the overall limit is
            // tighter than the per-section caps above.
            return NormalizeEmptyLinesAndShorten(stb.ToString());
        }
        
		/// <summary>
		/// Splits the text into lines, drops leading and trailing blank lines, collapses each run
		/// of blank lines to one, and rejoins with Environment.NewLine. For example, blank, blank,
		/// "A", blank, blank, "B", blank becomes "A", blank, "B". Results over 256 characters are
		/// cut and marked with " [...]".
		/// </summary>
		private static string NormalizeEmptyLinesAndShorten(string st){
			using(StringReader sr = new StringReader(st)){
				LList<string> lines = new LList<string>();
				string line;
				while((line = sr.ReadLine()) != null){
					lines.Add(line);
				}

				for(int i = 0; i < lines.Count; ++i){
					if(!string.IsNullOrWhiteSpace(lines[i]))
						break;
					// The i-- makes the next pass re-examine the same index, which now holds the
					// line that followed the removed one.
					lines.RemoveAt(i--);
				}
				
				for(int i = lines.Count - 1; i >= 0; --i){
					if(!string.IsNullOrWhiteSpace(lines[i]))
						break;
					lines.RemoveAt(i);
				}
				
				bool emptyLast = false;
				// Scanning from the end, the first blank line seen in each run is kept and the
				// blank lines before it are removed.
				for(int i = lines.Count - 1; i >= 0; --i){
					if(string.IsNullOrWhiteSpace(lines[i])){
						if(emptyLast){
							lines.RemoveAt(i);
						}else{
							emptyLast = true;
						}
					}else{
						emptyLast = false;
					}
				}
				
				
				
				string res = string.Join(Environment.NewLine, lines.ToArray());
				if(res.Length > 256){
					res = res.Substring(0, 256);
					res += " [...]";
				}
				
				return res;
			}
		}
    }
	/// <summary>
	/// Both arguments are cast to ObjectNode, so any other type throws. The actual ordering policy
	/// is whatever the model's NodeComparer implements.
	/// </summary>
	internal class ObjectNodeComparer : IComparer
    {
    	 private readonly TreeTableModel _model;

        #region Constructors

        public ObjectNodeComparer(TreeTableModel model)
        {
            if (model == null)
                throw new ArgumentNullException("model");
            _model = model;
        }

        #endregion

        #region Public methods


        public int Compare(object x, object y)
        {
            ObjectNode n1 = (ObjectNode)x;
            ObjectNode n2 = (ObjectNode)y;
            
            IProjectModelNode pm1 = _model.ProjectModel.GetNode(n1.ObjectGuid);
            IProjectModelNode pm2 = _model.ProjectModel.GetNode(n2.ObjectGuid);
                        
            return _model.NodeComparer.Compare(pm1, pm2);
        }

        #endregion
    }
	/// <summary>
	/// Defaults to sorting by type, then name, in ascending order.
	/// </summary>
	internal class DefaultProjectModelNodeComparer : IProjectModelNodeComparer
    {
        #region Constructors

        public DefaultProjectModelNodeComparer()
        {
            this.SortByType = true;
            this.SortAscending = true;
        }

        #endregion

        #region Properties

        public bool SortByType { get; set; }
        public bool SortAscending { get; set; }
        #endregion Properties
        #region Public methods
        /// <summary>
        /// Siblings under the same non-empty parent that has ordered sub-objects keep their stored
        /// order: indices 2 and 5 give -3, regardless of SortByType or SortAscending. Otherwise the
        /// type names are compared, then the node names, both ordinally ignoring case. For equal
        /// types, "motor" sorts before "Pump", and a descending sort negates the result.
        /// </summary>
        public int Compare(IProjectModelNode x, IProjectModelNode y)
        {
            IMetaObjectStub mo1 = APEnvironment.ObjectMgr.GetMetaObjectStub(x.ProjectHandle, x.ObjectGuid);
            IMetaObjectStub mo2 = APEnvironment.ObjectMgr.GetMetaObjectStub(y.ProjectHandle, y.ObjectGuid);
            
            if(mo1.ParentObjectGuid != Guid.Empty && mo1.ParentObjectGuid == mo2.ParentObjectGuid){
            	IMetaObjectStub parent = mo1.ParentObjectGuid == Guid.Empty ? (IMetaObjectStub)null : APEnvironment.ObjectMgr.GetMetaObjectStub(mo1.ProjectHandle, mo1.ParentObjectGuid);
            	if(parent.OrderedSubObjects){
            		// Only the sign of the index difference matters to callers of Compare.
            		return mo1.Index - mo2.Index;
            	}
            }
            
            int i = 0;
            if (this.SortByType)
            {
                Type ty1 = GetTypeForCompare(mo1);
                Type ty2 = GetTypeForCompare(mo2);
                
                Debug.Assert(ty1 != null);
                Debug.Assert(ty2 != null);
                i = string.Compare(ty1.Name, ty2.Name, StringComparison.OrdinalIgnoreCase);
            }
            if (i == 0)
                i = string.Compare(x.Name, y.Name, StringComparison.OrdinalIgnoreCase);
            if (!this.SortAscending)
                return -i;
            return i;
        }
        
        /// <summary>
        /// For an IEmptyObject placeholder, the type recorded as its original object type is used,
        /// so the placeholder sorts with objects of that type. If resolving the type throws or
        /// finds no type, the placeholder's own type is kept.
        /// </summary>
        private static Type GetTypeForCompare(IMetaObjectStub mos){
            Type origType = mos.ObjectType;
            if(typeof(PELTELOR.ElreVia.LibManObject.IEmptyObject).IsAssignableFrom(mos.ObjectType)){
				PELTELOR.ElreVia.LibManObject.IEmptyObject emptyObject = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object as PELTELOR.ElreVia.LibManObject.IEmptyObject;
				if(emptyObject != null){
					Guid originalTypeGuid = emptyObject.OriginalObjectTypeGuid;
					try{
						Type resolvedType = APEnvironment.TryGetType(originalTypeGuid);
						if(resolvedType != null)
							origType = resolvedType;
					}catch{
					}
				}
            }
			return origType;
		}

        #endregion
    }
	/// <summary>
	/// An immutable snapshot of one row: its private setters are assigned only in the constructor.
	/// </summary>
	internal class ObjectNodeData : INavigatorControlObjectNodeData2
    {
	    #region Properties
	
	        public int ProjectHandle { get; private set; }
	        public Guid ObjectGuid { get; private set; }
	        public Image Icon { get; private set; }
	        public Icon[] DecoratingIcons { get; private set; }
	        public string OrgName { get; private set; }
	        public string Text { get; private set; }
	        public Color ForeColor { get; private set; }
	        public Color BackColor { get; private set; }
	        public FontStyle FontStyle { get; private set; }
	        public bool Checkable { get; private set; }
	        public bool Checked { get; private set; }
	        public Icon[] ActionButtonIcons { get; private set; }
	        public NavigatorActionButtonExecuteCallback[] ActionButtonExecuteCallbacks { get; private set; }
	        public IEnumerable<IAssociatedMessage> AssociatedMessages { get; private set; }
	        public IAssociatedMessage ReferenceSubMessage { get; private set; }
	
	    #endregion Properties
	
	    #region Constructors
	
	        public ObjectNodeData(int projectHandle, Guid objectGuid, Image image, Icon icon, Icon[] decoratingIcons,
	                              string orgName, string text,
	                              Color foreColor, Color backColor, FontStyle fontStyle,
	                              bool checkable, bool chekked,
	                              Icon[] actionButtonIcons, NavigatorActionButtonExecuteCallback[] actionButtonExecuteCallbacks, IEnumerable<IAssociatedMessage> associatedMessages, IAssociatedMessage referenceSubMessage)
	        {
	            ProjectHandle = projectHandle;
	            ObjectGuid = objectGuid;
	            // Icon precedence is the given image, then the given icon converted to a bitmap,
	            // then the top-level resource icon, so Icon is never left unset.
	            if (image != null)
	                Icon = image;
	            else if (icon != null)
	                Icon = icon.ToBitmap();
	            else
                    Icon = APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.NavigatorControl.Resources.TopLevelSmall.ico").ToBitmap();
	            // Null arrays and strings become empty values so that consumers can iterate and
	            // display without null checks. The two message arguments are stored exactly as
	            // passed.
	            DecoratingIcons = decoratingIcons == null ? new Icon[0] : decoratingIcons;
	            OrgName = orgName == null ? string.Empty : orgName;
	            Text = text == null ? string.Empty : text;
	            ForeColor = foreColor;
	            BackColor = backColor;
	            FontStyle = fontStyle;
	            Checkable = checkable;
	            Checked = chekked;
	            ActionButtonIcons = actionButtonIcons == null ? new Icon[0] : actionButtonIcons;
	            ActionButtonExecuteCallbacks = actionButtonExecuteCallbacks == null ? new NavigatorActionButtonExecuteCallback[0] : actionButtonExecuteCallbacks;
	            AssociatedMessages = associatedMessages;
	            ReferenceSubMessage = referenceSubMessage;
	        }
	
	    #endregion Constructors
	}
}
