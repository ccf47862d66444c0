/*
 * A user control that shows library documentation and generated HTML in an embedded WebView2
 * wrapper, with back and forward buttons and a refresh button for on-demand documentation. Every
 * Initialize overload first makes sure the browser exists through AddWebBrowser. It then either
 * opens a documentation URL or hands generated HTML to DisplayHtml, which strips active tags and
 * loads the result from a temporary file. In the creating modes the control subscribes once to the
 * provider's DocumentationCreated event and swaps in the finished page when it arrives.
 * InitializeOnDemand only stores an OnDemandConfiguration, and the documentation is fetched when
 * the refresh button is clicked.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using ELREVIA.WebView2Wrapper;

namespace PELTELOR.ElreVia.LibManEditor.Documentation
{
	public partial class DocumentationView : UserControl, ILibManEditorViewHasExtendedFunctions, IGenericInterfaceExtensionProvider
	{
		#region Inner classes
		/// <summary>
		/// Everything OnRefreshDocu_Click needs to request documentation later; Verified carries
		/// the JavaScript switch given to InitializeOnDemand and is passed back to Initialize as
		/// that switch.
		/// </summary>
		internal class OnDemandConfiguration
		{
			internal ILibraryDocumentationProvider Provider { get; set; }

			internal Version Version { get; set; }

			internal string DisplayName { get; set; }

			internal Guid ObjectGuid { get; set; }

			internal bool ForceCreation { get; set; }

			internal bool Verified { get; set; }
		}

		#endregion

		#region Members
		private readonly HtmlBuilder _htmlBuilder;
		private readonly IGenericInterfaceExtensionProvider _baseGenericInterfaceExtensionProvider;
		private string _stDisplayName;
		private Guid _objectGuid;
		/// <summary>
		/// Decides whether the refresh controls are shown and whether a URI is opened directly or a
		/// status page is built instead.
		/// </summary>
		private DocumentationInfoMode _docInfoMode;
		private Version _versionExisting;
		private IWebView2Wrapper _webBrowser;
		/// <summary>
		/// Gates the back and forward buttons; the history handler shows them only while this is
		/// true and the browser can move that way.
		/// </summary>
		private bool _bNavigationEnabled = true;

		/// <summary>
		/// Path of the last temporary HTML file written by DisplayHtml; it is deleted before the
		/// next one is written and by the finalizer.
		/// </summary>
		private string _stTempHtmlFile;
		private OnDemandConfiguration _config;
		#endregion
		
		#region Constructor
		public DocumentationView ()
		{
			InitializeComponent();
			// When DesignMode is true the base provider stays null, and every
			// IGenericInterfaceExtensionProvider call then does nothing.
			if(!DesignMode)
			{
				_baseGenericInterfaceExtensionProvider = APEnvironment.TryCreateGenericInterfaceExtensionProviderImpl();
			}
			_htmlBuilder = new HtmlBuilder();
		}

		~DocumentationView()
		{
			DeleteFileSave(_stTempHtmlFile);
		}
		#endregion

		#region Methods

		internal void Reset()
		{
			DisplayHtml("<html></html>");
		}

		internal void EnableNavigation(bool bNavigationEnabled)
		{
			_bNavigationEnabled = bNavigationEnabled;
			_buttonBack.Visible = bNavigationEnabled;
			_buttonForward.Visible = bNavigationEnabled;
		}

		/// <summary>
		/// The wrapper is created once and kept; later calls only reset it when asked and reapply
		/// the settings, so the JavaScript switch follows the latest caller.
		/// </summary>
		private void AddWebBrowser(bool bActivateJs, bool resetBrowser = false)
		{
			if(_webBrowser != null && resetBrowser)
			{
				_webBrowser.ResetBrowser();
			}

			if(_webBrowser == null)
			{
				_webBrowser = APEnvironment.CreateWebView2Wrapper();

				_webBrowser.HistoryChanged += this.OnWebBrowser_HistoryChanged;

				_webBrowser.PageLoadErrorHtml = "<!DOCTYPE HTML PUBLIC \" -//W3C//DTD HTML 4.0 Transitional//EN\">" + "<html>" + 
				"<head>" + @"<title>" + "Page not found or not accessible" + "</title>" + "</head>" + 
				"<body>" + 
				@"<strong><span style=""color: #003399""><span style=""font-size: 8pt; font-family: Tahoma"">" + 
				Strings.DocView_MsgHtmlFailed + "</span></span></strong>" + "</body>" + "</html>";


				_webBrowser.LoadBrowserAsync();

				// The control is docked into _panelBrowser only when the wrapper exposes one; the
				// wrapper is kept even without it.
				if(_webBrowser?.Control != null)
				{
					_webBrowser.Control.Size = _panelBrowser.Size;
					_webBrowser.Control.Dock = DockStyle.Fill;
					_panelBrowser.Controls.Add(_webBrowser.Control);
				}
			}

			if(_webBrowser != null)
			{
				WebView2WrapperSettings settings = _webBrowser.Settings;

				settings.ContextMenusEnabled = false;
				settings.StatusBarEnabled = false;
				settings.ScriptEnabled = bActivateJs;

				_webBrowser.Settings = settings;
			}
		}

		internal bool BrowserAvailable
		{
			get { return _webBrowser != null; }
		}

		override protected void OnHandleDestroyed(EventArgs e)
		{
			base.OnHandleDestroyed(e);
		}

		/// <summary>
		/// Null becomes an empty string, which callers treat as no page; otherwise every '%' in the
		/// URI text is replaced by '#'.
		/// </summary>
		private void SetUriPage(Uri uriPage)
		{
			if(uriPage == null)
			{
				UriString = string.Empty;
			}
			else
			{
				UriString = uriPage.ToString().Replace('%', '#');
			}
		}

		private string UriString { get; set; }

		/// <summary>
		/// Some one-time initializations
		/// </summary>
		/// <param name="firstCall">true if the method is first called, else false.</param>
		public void Initialize(bool firstCall)
		{
		}

		/// <summary>
		/// A change of display name resets the browser before the new page is shown.
		/// </summary>
		internal void Initialize(DocumentationInfoMode docInfoMode, Version versionExisting, 
			string stDisplayName, Guid objectGuid, Uri uriPage, bool bActivateJs)
		{
			bool resetBrowser = false;

			_docInfoMode = docInfoMode;
			_versionExisting = versionExisting;

			if (_stDisplayName != stDisplayName)
			{
				resetBrowser = true;
			}

			_stDisplayName = stDisplayName;
			_objectGuid = objectGuid;

			AddWebBrowser(bActivateJs, resetBrowser);

			SetUriPage(uriPage);

			// With a URI, only Normal mode opens it; other modes build a status page from the mode
			// and the existing version.
			if (!string.IsNullOrEmpty(UriString))
			{
				ShowCachedDocumentationPage(docInfoMode, null);
			}
			else
			{
				if (_docInfoMode == DocumentationInfoMode.Creating
					|| _docInfoMode == DocumentationInfoMode.Recreating)
				{
					// Removed again inside OnDocumentationCreated, so each call in these modes
					// handles a single notification.
					Common.LibraryDocumentationProvider.DocumentationCreated += OnDocumentationCreated;
				}

				ShowCachedDocumentationPage(_docInfoMode, null);
			}

			UpdateControlStates();
		}

		internal void Initialize(IDocumentationProperty docuProperty, string stObjectName, bool bIsFolder, bool bActivateJs)
		{
			AddWebBrowser(bActivateJs);
			DisplayHtml(_htmlBuilder.BuildHtml(docuProperty, stObjectName, bIsFolder));
		}

		internal void Initialize(SignatureOrPropertyInfo signOrPropInfo, bool bActivateJs, Guid appGuid)
		{
			if (signOrPropInfo == null)
				throw new ArgumentNullException("signOrPropInfo");
			if (signOrPropInfo.Signature != null)
			{
				AddWebBrowser(bActivateJs);
				DisplayHtml(_htmlBuilder.BuildHtml(signOrPropInfo.Signature, appGuid));
			}
			else if (signOrPropInfo.PropertyInfo != null)
			{
				AddWebBrowser(bActivateJs);
				DisplayHtml(_htmlBuilder.BuildHtml(signOrPropInfo.PropertyInfo));
			}
			else
				throw new ArgumentNullException("signOrPropInfo");
		}

		/// <summary>
		/// As below, for a library that is a compiled one (the id is the factory's; the documentation is asked for by
		/// display name and version all the same).
		/// </summary>
		internal void InitializeOnDemand(Version versionExisting, string displayName, Guid objectGuid, ILibraryDocumentationProvider libDocProvider, bool bActivateJs, bool forceCreation, CompiledLibId compiledLibId)
		{
			InitializeOnDemand(versionExisting, displayName, objectGuid, libDocProvider, bActivateJs, forceCreation);
		}

		/// <summary>
		/// Nothing is shown yet: UpdateControlStates clears the page and shows the refresh button,
		/// and the configuration waits for OnRefreshDocu_Click. If no browser could be created, the
		/// mode and configuration stay as they were.
		/// </summary>
		internal void InitializeOnDemand(Version versionExisting, string displayName, Guid objectGuid, ILibraryDocumentationProvider libDocProvider, bool bActivateJs, bool forceCreation)
		{
			AddWebBrowser(bActivateJs);

			if (BrowserAvailable)
			{
				_docInfoMode = DocumentationInfoMode.OnDemand;
				_lbRefreshDocu.Text = Strings.LibraryDocumentationOnDemand;

				_config = new OnDemandConfiguration()
				{
					Version = versionExisting,
					DisplayName = displayName,
					ObjectGuid = objectGuid,
					Provider = libDocProvider,
					Verified = bActivateJs,
					ForceCreation = forceCreation
				};

				UpdateControlStates();
			}
		}

		private void UpdateControlStates()
		{
			if (_docInfoMode == DocumentationInfoMode.OnDemand)
			{
				_lbRefreshDocu.Visible = true;
				_btnRefreshDocu.Visible = true;
				_btnRefreshDocu.Enabled = true;
				_buttonBack.Visible = false;
				_buttonForward.Visible = false;
				_webBrowser?.LoadHtml(string.Empty);
			}
			else
			{
				_lbRefreshDocu.Visible = false;
				_btnRefreshDocu.Visible = false;
			}
		}

		/// <summary>
		/// On success Initialize shows the result and the mode becomes Normal, so the final
		/// UpdateControlStates hides the refresh controls. On failure the label shows the error,
		/// the mode stays OnDemand, and the button is enabled again for another try.
		/// </summary>
		private void OnRefreshDocu_Click(object sender, EventArgs e)
		{
			if (_config != null)
			{
				_lbRefreshDocu.Text = Strings.LibraryDocumentationCreating + "..";
				_btnRefreshDocu.Enabled = false;

				IProgressCallback callback = null;
				Cursor oldCursor = Cursor.Current;

				
				if (_config.Provider != null)
				{
					try
					{
						// The progress operation and the cursor are restored in finally, even when
						// the provider throws.
						callback = APEnvironment.Engine.StartLengthyOperation();
						callback.NextTask(Strings.LibraryDocumentationCreating, -1, string.Empty);
						this.Cursor = Cursors.WaitCursor;


						Uri uriHelpFile = _config.Provider.GetLibraryDocumentation(_config.DisplayName, 
							_config.ObjectGuid, _config.ForceCreation, callback);

						Initialize(DocumentationInfoMode.Normal, _config.Version, _config.DisplayName, 
							_config.ObjectGuid, uriHelpFile, _config.Verified);
						_docInfoMode = DocumentationInfoMode.Normal;
					}
					catch (Exception ex)
					{
						_lbRefreshDocu.Text = string.Format(Strings.LibraryDocumentationCannotShow, ex.Message);
					}
					finally
					{
						if (callback != null)
						{
							callback.Finish();
						}

						Cursor = oldCursor;
					}
				}
			}

			UpdateControlStates();
		}

		/// <summary>
		/// Strips script and embed tags and the object and iframe elements. The result goes to a
		/// new randomly named .html file in the temp folder, which is opened by its file URI after
		/// the previous file is removed.
		/// </summary>
		private void DisplayHtml(string stHtml)
		{
			if (_webBrowser == null)
			{
				System.Diagnostics.Debug.WriteLine("Cannot display Html as the browser is null: 'stHtml'");
				return;
			}
			stHtml = Sanitize(stHtml, "script", false);
			stHtml = Sanitize(stHtml, "embed", false);
			stHtml = Sanitize(stHtml, "object", true);
			stHtml = Sanitize(stHtml, "iframe", true);
			DeleteFileSave(_stTempHtmlFile);
			_stTempHtmlFile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            _stTempHtmlFile = Path.ChangeExtension(_stTempHtmlFile, "html");
			AuthFile.WriteAllText(_stTempHtmlFile, stHtml);
            Uri urifile = new Uri(_stTempHtmlFile);
            string stUri = urifile.AbsoluteUri;
            _webBrowser.OpenUrl(stUri);
		}

		/// <summary>
		/// Deletion errors are swallowed, so cleanup never throws, including from the finalizer.
		/// </summary>
		private void DeleteFileSave(string stFileName)
		{
			if (stFileName == null)
				return;
			try
			{
				AuthFile.Delete(stFileName);
			}
			catch {}
		}

		/// <summary>
		/// Removes each "&lt;tag" occurrence, compared without case, up to where the next
		/// "&lt;/tag" begins. When none follows and bEndTagRequired is false, it removes through
		/// the next '&gt;' instead: "a&lt;embed src=x&gt;b" becomes "ab". When a required end tag
		/// or the '&gt;' is missing, iEnd is not after iStart and the loop stops, leaving the rest
		/// unchanged.
		/// </summary>
		private string Sanitize(string stHtml, string stTag, bool bEndTagRequired)
		{
			System.Diagnostics.Debug.Assert(stHtml != null);
			while (true)
			{
				int iStart = stHtml.IndexOf("<" + stTag, StringComparison.OrdinalIgnoreCase);
				if (iStart < 0)
					break;
				int iEnd = stHtml.IndexOf("</" + stTag, iStart + 1, StringComparison.OrdinalIgnoreCase);
				if (iEnd == -1 && !bEndTagRequired)
					iEnd = stHtml.IndexOf('>', iStart + 1) + 1;
				if (iEnd <= iStart)
					break;
				stHtml = stHtml.Remove(iStart, iEnd - iStart);
			}
			return stHtml;
		}
		#endregion

		#region ILibManEditorViewHasExtendedFunctions Members
		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			return false;
		}

		public void ExecuteStandardCommand(Guid commandGuid)
		{
		}
		#endregion

		#region IGenericInterfaceExtensionProvider Members
		public void AttachToEvent(string stEvent, GenericEventDelegate callback)
		{
			if (_baseGenericInterfaceExtensionProvider != null)
			{
				_baseGenericInterfaceExtensionProvider.AttachToEvent(stEvent, callback);
			}
		}

		public void DetachFromEvent(string stEvent, GenericEventDelegate callback)
		{
			if (_baseGenericInterfaceExtensionProvider != null)
			{
				_baseGenericInterfaceExtensionProvider.DetachFromEvent(stEvent, callback);
			}
		}

		public void RaiseEvent(string stEvent, XmlDocument eventData)
		{
			if (_baseGenericInterfaceExtensionProvider != null)
			{
				_baseGenericInterfaceExtensionProvider.RaiseEvent(stEvent, eventData);
			}
		}

		public bool IsFunctionAvailable(string stFunction)
		{
			if (stFunction == null)
			{
				throw new ArgumentNullException("stFunction");
			}

			// Only the two standard-command functions are reported, the same two names
			// CallFunction handles.
			if ((stFunction == "CanExecuteStandardCommand") ||
				(stFunction == "ExecuteStandardCommand"))
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// functionData must have a commandGuid child under its root. The reply is an Output
		/// element whose text is "true" or "false" for CanExecuteStandardCommand; it stays empty
		/// otherwise, unknown names included.
		/// </summary>
		public XmlDocument CallFunction(string stFunction, XmlDocument functionData)
		{
			if (stFunction == null)
				throw new ArgumentNullException("stFunction");
			if (functionData == null)
				throw new ArgumentNullException("functionData");

			XmlDocument outputData = new XmlDocument();
			outputData.AppendChild(outputData.CreateElement("Output"));

			switch(stFunction)
			{
				case "CanExecuteStandardCommand":
					Guid commandGuid = new Guid(functionData.DocumentElement["commandGuid"].InnerText);
					outputData.DocumentElement.InnerText = XmlConvert.ToString(this.CanExecuteStandardCommand(commandGuid));
					break;
				case "ExecuteStandardCommand":
					Guid commandGuid2 = new Guid(functionData.DocumentElement["commandGuid"].InnerText);
					this.ExecuteStandardCommand(commandGuid2);
					break;
			}
			return outputData;
		}
		#endregion

		/// <summary>
		/// Does nothing without a browser. It opens UriString only in Normal mode; otherwise, or
		/// with no URI, it loads HTML built from the mode, the message (empty when null) and
		/// _versionExisting.
		/// </summary>
		private void ShowCachedDocumentationPage(DocumentationInfoMode docInfoMode, string stAlternativeMessage)
		{
			if (_webBrowser == null)
				return;

			if(!string.IsNullOrEmpty(UriString) && docInfoMode == DocumentationInfoMode.Normal)
            {
                _webBrowser.OpenUrl(UriString);
            }
            else
			{
				if(stAlternativeMessage == null)
				{
					stAlternativeMessage = string.Empty;
				}
				_webBrowser.LoadHtml(_htmlBuilder.BuildHtml(docInfoMode, stAlternativeMessage, _versionExisting));
			}
		}

		/// <summary>
		/// Detaches itself first, so only the first notification after subscribing is handled. On
		/// success it fetches the page again, and it shows the no-documentation page only when the
		/// provider reports none and no URI came back; statuses other than Created and
		/// CreationError leave the view unchanged.
		/// </summary>
		public void OnDocumentationCreated(object sender, LibraryDocumentationEventArgs e)
		{
			ILibraryDocumentationProvider libProvider = Common.LibraryDocumentationProvider;
			libProvider.DocumentationCreated -= OnDocumentationCreated;

			switch (e.Status)
			{
				case DocumentationCreationStatus.Created:
					bool bNoDocumentation;
					Version versionCreated;
					Uri uriPage = libProvider.TryGetLibraryDocumentation(_stDisplayName, _objectGuid, out bNoDocumentation, out versionCreated);
					SetUriPage(uriPage);

					if (bNoDocumentation
						&& string.IsNullOrEmpty(UriString))
					{
						ShowCachedDocumentationPage(DocumentationInfoMode.NoDocumentation, null);
					}
					else
					{
						ShowCachedDocumentationPage(DocumentationInfoMode.Normal, null);
					}
					break;

				case DocumentationCreationStatus.CreationError:
					ShowCachedDocumentationPage(DocumentationInfoMode.CreationError, e.Message);
					break;
			}
		}

		/// <summary>
		/// Both buttons are hidden whenever there is no browser.
		/// </summary>
		private void OnWebBrowser_HistoryChanged(object sender, EventArgs e)
		{
			if (_webBrowser != null)
			{
				if (_buttonBack != null)
				{
					_buttonBack.Visible = _webBrowser.CanGoBack && _bNavigationEnabled;
				}

				if (_buttonForward != null)
				{
					_buttonForward.Visible = _webBrowser.CanGoForward && _bNavigationEnabled;
				}
			}
			else
			{
				if (_buttonBack != null)
				{
					_buttonBack.Visible = false;
				}

				if (_buttonForward != null)
				{
					_buttonForward.Visible = false;
				}
			}
		}

		private void OnBackClick(object sender, EventArgs e)
		{
            _webBrowser?.Back();
        }

		private void OnForwardClick(object sender, EventArgs e)
		{
            _webBrowser?.Forward();
        }
	}
}
