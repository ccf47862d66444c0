/*
 * Static helpers that let the ladder editor find what the user is working on and interpret ladder
 * paths. The front-editor members start at APEnvironment's engine frame and take the editor view
 * in front. From there they either search its panes for a LadderEditor control, or ask the object
 * manager for the edited object and its embedded ladder implementation. The path helpers take an
 * ILadderPath and either resolve it against an IIdentificationModel or compare its part with
 * EN/ENO pin text.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ELREVIA.LadderObject;
using PELTELOR.ELREVIA.LadderObject.Identification;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.ObjectsWin;
using PELTELOR.ELREVIA.LadderObjectAP;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ELREVIA.LadderEditor {
	internal static class Common {
		
		/// <summary>
		/// Returns null as soon as any link in the chain frame, front view, panes is missing.
		/// Otherwise it returns the first pane that is a LadderEditor, or null if none is. The
		/// explicit cast requires the front view to implement IView.
		/// </summary>
		public static LadderEditor LadderEditorInFront {
			get {
				IFrame frame = APEnvironment.Engine.Frame;
				if (frame == null) {
					return null;
				}
				IView editorViewInFront = (IView)frame.EditorViewInFront;
				if (editorViewInFront == null) {
					return null;
				}
				Control[] panes = editorViewInFront.Panes;
				if (panes == null) {
					return null;
				}
				IEnumerable<LadderEditor> source = panes.OfType<LadderEditor>();
				if (source == null) {
					return null;
				}
				return source.FirstOrDefault<LadderEditor>();
			}
		}
		
		public static LadderEditor FocusedLDEditor {
			get {
				return UIHelper.GetFirstFocusedUiElement<LadderEditor>();
			}
		}
		
		/// <summary>
		/// Answers from the object's metadata stub instead of loading the object itself. It is true
		/// when any embedded type can be assigned to ILadderImplementationObject, and false when
		/// the object no longer exists, the stub is null, or no type matches.
		/// </summary>
		public static bool IsEditingLDObject {
			get {
				IEditorView editorInFront = APEnvironment.Engine.Frame.EditorViewInFront;
				if (editorInFront == null || !((IObjectManager)APEnvironment.ObjectMgr).ExistsObject(editorInFront.Editor.ProjectHandle, editorInFront.Editor.ObjectGuid)) {
					return false;
				}
				Type[] embeddedObjectTypes = ((IObjectManager)APEnvironment.ObjectMgr).GetMetaObjectStub(editorInFront.Editor.ProjectHandle, editorInFront.Editor.ObjectGuid)?.EmbeddedObjectTypes;
				if (embeddedObjectTypes != null) {
					for (int i = 0; i < embeddedObjectTypes.Length; i++) {
						Type typeEmbedded = embeddedObjectTypes[i];
						if (typeof(ILadderImplementationObject).IsAssignableFrom(typeEmbedded)) {
							return true;
						}
					}
				}
				return false;
			}
		}
		
		/// <summary>
		/// Unlike IsEditingLDObject, this reads the stored object and returns its first embedded
		/// object implementing ILadderImplementationObject, or null if the object is gone or has no
		/// such embedded object.
		/// </summary>
		public static ILadderImplementationObject EditedLadderObject {
			get {
				IEditorView editorInFront = APEnvironment.Engine.Frame.EditorViewInFront;
				if (editorInFront == null || !((IObjectManager)APEnvironment.ObjectMgr).ExistsObject(editorInFront.Editor.ProjectHandle, editorInFront.Editor.ObjectGuid)) {
					return null;
				}
				return ((IObjectManager)APEnvironment.ObjectMgr).GetObjectToRead(editorInFront.Editor.ProjectHandle, editorInFront.Editor.ObjectGuid).Object.EmbeddedObjects.FirstOrDefault(delegate(IEmbeddedObject impl) {
					return impl is ILadderImplementationObject;
				}) as ILadderImplementationObject;
			}
		}
		
		public static Icon GetIcon(IIdentifierInfo iii) {
			if (iii == null) {
				throw new ArgumentNullException("iii");
			}
			return null;
		}
		
		/// <summary>
		/// Example: {"EN"} with a path whose part is whole yields true and "EN", and {"ENO"} needs
		/// the part endp. Two lines, other text, or a null path yield false. On every false result
		/// enEnoText stays as the empty string set first.
		/// </summary>
		public static bool IsEnEnoTextPin(string[] lines, ILadderPath path, out string enEnoText) {
			enEnoText = "";
			if (lines.Length != 1) {
				return false;
			}
			string text = lines[0];
			if ((text == "EN" && path != null && path.Part == LadderPathPart.whole) || (text == "ENO" && path != null && path.Part == LadderPathPart.endp)) {
				enEnoText = text;
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Looks up the path without its part. A Block found directly sets wasBlockPath to true.
		/// When the lookup finds an Operand, Input or Output, the result is the parent path's
		/// Block, and wasBlockPath stays false. Anything else returns null.
		/// </summary>
		public static Block GetBlockAtPath(ILadderPath path, IIdentificationModel identificationModel, out bool wasBlockPath) {
			wasBlockPath = false;
			object @object = identificationModel.GetObject(path.WithoutPart());
			Block block = @object as Block;
			if (block != null) {
				wasBlockPath = true;
				return block;
			}
			if (@object is Operand) {
				return identificationModel.GetObject(path.WithoutPart().GetParent()) as Block;
			}
			if (@object is Input || @object is Output) {
				return identificationModel.GetObject(path.WithoutPart().GetParent()) as Block;
			}
			return null;
		}
	}
}
