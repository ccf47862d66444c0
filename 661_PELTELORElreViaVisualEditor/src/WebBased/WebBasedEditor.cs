/*
 * Drives the WebView2-based view of the visual editor by sending JavaScript calls to the page-side
 * VisuEdAccessItf object. Most editing and selection calls are forwarded to
 * WebBasedEditorInterface, many of them after a null guard. Adding elements and reloading instead
 * go straight to the browser found among the parent editor's controls. Both start their async work
 * through TaskHandling.CallAsyncTask, so callers return before the scripts finish. The browser
 * factory created in the constructor owns the data provider, which BrowserContentCreator receives
 * and which frame loading adds visual objects to.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Resources;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualEditor.OfflinePainting;


using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;

using Newtonsoft.Json;
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.VisualEditor.WebBased
{
	#region WebBasedEditor

	public class WebBasedEditor
	{
		#region Constructors

		/// <summary>
		/// The factory and the interface both receive this instance, so _parent must be set before
		/// either is created.
		/// </summary>
		internal WebBasedEditor(VisualEditor parent)
		{
			Guard.NotNull(parent, "parent");

			this._parent = parent;

			_factory = new WebBasedEditorBrowserFactory(_parent, this);
			_webBasedItf = new WebBasedEditorInterface(this);
		}

		#endregion

		#region Properties

		internal WebBasedEditorInterface WebBasedItf
		{
			get { return this._webBasedItf; }
		}

		internal bool IsShown
		{
			get
			{
				// True only when the editor's first child control is a WebView2; unlike
				// GetBrowser, no other control is searched.
				return this.MaybeWebView2Control is Microsoft.Web.WebView2.WinForms.WebView2;
			}
		}

		internal bool IsFocused
		{
			get
			{
				// Focused means the first focused WebView2 that UIHelper finds is the same object
				// as the control at index 0.
				return this.IsShown && UIHelper.GetFirstFocusedUiElement<WebView2>() == this.MaybeWebView2Control;
			}
		}

		Control MaybeWebView2Control
		{
			get
			{
				// Index 0 is read without a count check, so an editor with no child controls
				// throws ArgumentOutOfRangeException here and in IsShown.
				return VisualEditor.Controls[0];
			}
		}

		internal VisualEditor VisualEditor
		{
			get
			{
				return this._parent;
			}
		}

		#endregion

		#region Methods

		#region Init and Final

		internal void CreateBrowserOverlay()
		{
			_factory.CreateBrowserOverlay();
		}

		#endregion

		#region add, delete and update elements and attributes

		internal void RemoveElement(IVisualElem elem)
		{
			Guard.NotNull(elem, "elem");
			this.WebBasedItf.RemoveElement(elem);
		}

		internal void SetMouseDragInformation(int flags)
		{
			this.WebBasedItf.SetMouseDragInformation(flags);
		}

		internal void AddElement(IVisualElem elem)
		{
			Guard.NotNull(elem, "elem");
			// The caller returns before the element reaches the page, because the task is handed
			// to TaskHandling rather than awaited.
			TaskHandling.CallAsyncTask(this.AddElementAsync(elem));
		}

		private async Task AddElementAsync(IVisualElem elem)
		{
			WebView2 browser = GetBrowser();
			Debug.Assert(browser != null);
			// The cast requires IVisualElem16; any other element throws InvalidCastException
			// inside the task.
			await AddElemToBrowser(browser, (IVisualElem16)elem);
		}

		internal void AddElementToGroup(IVisualElem elemChild, IVisualElem elemGroup)
		{
			Guard.NotNull(elemChild, "elemChild");
			Guard.NotNull(elemGroup, "elemGroup");
			this.WebBasedItf.AddElementToGroup(elemChild, elemGroup);
		}

		internal void RemoveElementFromGroup(IVisualElem elemChild, IVisualElem elemGroup)
		{
			Guard.NotNull(elemChild, "elemChild");
			Guard.NotNull(elemGroup, "elemGroup");
			this.WebBasedItf.RemoveElementFromGroup(elemChild, elemGroup);
		}

		internal void UpdateGroupScale(IVisualElem elem, ScaledElementProperties prop, TransformationHelper transfer)
		{
			Guard.NotNull(elem, "elem");
			Guard.NotNull(prop, "prop");
			Guard.NotNull(transfer, "transfer");
			this.WebBasedItf.UpdateGroupScale(elem, prop, transfer);
		}

		internal void UpdateElement(IVisualElem elem)
		{
			Guard.NotNull(elem, "elem");
			this.WebBasedItf.UpdateElement(elem);
		}

		internal void MoveElement(IVisualElem elem, int offsetX, int offsetY)
		{
			Guard.NotNull(elem, "elem");
			this.WebBasedItf.MoveElement(elem, offsetX, offsetY);
		}

		internal void SnapLinesRender(List<ISnapLine> lines, Color colFirst, Color colSecond, SnapLineDrawType type)
		{
			this.WebBasedItf.SnapLinesRender(lines, colFirst, colSecond, type);
		}

		internal void SnapLinesRemove()
		{
			this.WebBasedItf.SnapLinesRemove();
		}
		#endregion


		#region selection

		internal void RemoveAllSelections()
		{
			this.WebBasedItf.RemoveAllSelections();
		}

		internal void PaintElementSelection(IVisualElem elem)
		{
			this.WebBasedItf.PaintElementSelection(elem);
		}

		internal void PaintSelectedElements(IVisualElem[] selectedElements)
		{
			// Each element gets its own PaintElementSelection call, in array order; a null array
			// throws.
			foreach (IVisualElem elem in selectedElements)
			{
				this.WebBasedItf.PaintElementSelection(elem);
			}
		}
		#endregion


		#region internal methods
		internal void Reload()
		{
			// Runs asynchronously; the page is cleared and then refilled.
			TaskHandling.CallAsyncTask(this.RefillBrowser());
		}

		private async Task RefillBrowser()
		{
			WebView2 browser = GetBrowser();
			Debug.Assert(browser != null);

			// The page is cleared before refilling, so elements from the earlier content are not
			// left next to the new ones.
			await browser.ExecuteScriptAsync("VisuEdAccessItf.clear();");
			await FillBrowserOverlay();
		}

		internal WebView2 GetBrowser()
		{
			// Returns the first WebView2 among the editor's controls, or null if there is none.
			foreach (Object ctrl in VisualEditor.Controls)
			{
				WebView2 browser = ctrl as WebView2;
				if (browser != null)
					return browser;
			}
			return null;
		}

		internal Control GetBrowserAsControl()
		{
			return this.GetBrowser();
		}

		internal async Task FillBrowserOverlay()
		{
			WebView2 browser = GetBrowser();
			Debug.Assert(browser != null);

			// Content is built on the .NET side first; the script call afterwards asks the page to
			// load it.
			BrowserContentCreator content = new BrowserContentCreator(VisualEditor, _factory.DataProvider);
			content.CreateContent();

			await LoadVisualizationData(browser);
		}

		private async Task LoadVisualizationData(WebView2 browser)
		{
			await browser.ExecuteScriptAsync("VisuEdAccessItf.loadVisualizationData();");
		}

		/// <summary>
		/// An element whose Text equals "Browser" is added through addElementHtml, and any other
		/// through addElementVisu; both receive the id array from WebBasedUtilities.
		/// </summary>
		private async Task AddElemToBrowser(WebView2 browser, IVisualElem16 elem)
		{
			/** AddElemToBrowser will add the element elem and all its children
			 * to the HTML browser.  It also loads and displays the contents of
			 * the "frame visualizations".
			 */

			/* first, the element. */
			if (elem.Text == "Browser")
				await browser.ExecuteScriptAsync($"VisuEdAccessItf.addElementHtml({WebBasedUtilities.GetIdArrayAsJSString(elem)});");
			else
				await browser.ExecuteScriptAsync($"VisuEdAccessItf.addElementVisu({WebBasedUtilities.GetIdArrayAsJSString(elem)});");

			/* Next, we call this method recursively, if the element is a group.
			 * Since the properties (text alignment, text color etc) are different
			 * for group elements and their basic elements, the iteration over 
			 * elem.NestedElements is needed.
			 */
			if (elem is IVisualElem5 group)
			{
				// A group whose NestedElements is null adds nothing more; children are awaited one
				// after another, so they reach the page in list order.
				if (group.NestedElements != null)
				{
					foreach (IVisualElem group_elem in group.NestedElements)
					{
						await AddElemToBrowser(browser, (IVisualElem16)group_elem);
					}
				}
			}

			/* At the end, the elements of the first visualization referenced by
			 * elem.FrameInformation will be added.
			 */
			if (elem.IsFrame && elem.FrameInformation.ContainedVisualizations.Length > 0)
			{
				// Only ContainedVisualizations[0] is looked up, in the primary project; if
				// FindVisualization fails, no frame content is added.
				IVisualObjectSearchAlgorithms4 findVis = APEnvironment.CreateVisualizationAlgorithmHelper();
				int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
				int deviceHandle;
				Guid visuId;
				if (findVis.FindVisualization(elem.FrameInformation.ContainedVisualizations[0], projectHandle, out deviceHandle, out visuId))
				{
					IVisualObject visu = APEnvironment.ObjectMgr.GetObjectToRead(deviceHandle, visuId).Object as IVisualObject;
					List<Task> list = new List<Task>();

					// The visual object is registered with the data provider under the frame
					// element's Id before its elements are sent to the page.
					_factory.DataProvider.AddVisualObject(visu, elem.Id);
					foreach (IVisualElem elem_ in visu.VisualElemList)
					{
						((IVisualElem16)elem_).NestedElementParent = (IVisualElem)elem;
						// The parent set just above is seen only by the part of the call that runs
						// before its first await, which includes building the id array; it is
						// cleared as soon as the call returns its task.
						list.Add(AddElemToBrowser(browser, (IVisualElem16)elem_));
						((IVisualElem16)elem_).NestedElementParent = null;
					}
					// Frame children run concurrently and are awaited together, unlike group
					// children, which are awaited one by one.
					await Task.WhenAll(list);
				}
			}
		}

		#endregion internal methods
		#endregion Methods
		#region Declarations

		readonly VisualEditor _parent;
		/// <summary>
		/// Owns the DataProvider shared by FillBrowserOverlay and frame loading.
		/// </summary>
		readonly WebBasedEditorBrowserFactory _factory;
		readonly WebBasedEditorInterface _webBasedItf;
        #endregion Declarations
    }
    #endregion WebBasedEditor
}
