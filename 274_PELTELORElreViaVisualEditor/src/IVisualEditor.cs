using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.ComponentModel;

using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualEditor
{
  #region IVisualEditor Interface

  #region IVisualEditor2
  /// <summary>
  /// An extended version of the IVisualEditor interface to retrieve and set
  /// the visualization name.
  /// </summary>
  [ReleasedInterface]
  public interface IVisualEditor2 : IVisualEditor
  {
    /// <summary>
    /// Gets/Sets a visualization name, if any other than the one from the parent object
    /// should be used during the "process visualization" call. 
    /// </summary>
    string VisualizationName { get; set; }
  }
  #endregion

  /// <summary>
  /// Properties and methods of visual editors.
  /// </summary>
  /// <remarks>
  /// The interface defines methods and properties of the visual editors.
  /// A visual editor is derived from <see cref="IEditorView"/>, thus all <seealso cref="IEditorView"/>
  /// properties and methods are supported too.
  /// <para>Visual editors are used to implement visual elements, i.e for creating controls with 
  /// graphical representation. They have an own coordinate systems. A visual editor windows shouldn't 
  /// have any visible elements that are not implemented using visual editors. Starting from ElreVia 
  /// version 2.3 these visual editors can also be implemented outside the Editor DLL.</para>
  /// </remarks>
  [ReleasedInterfaceAttribute]
  public interface IVisualEditor : IEditorView
  {
    #region Properties
    /// <summary>
    /// Gets the <see cref="IVisualObjectManager"/> object that controls the properties of a visual element.
    /// </summary>
    IVisualObjectManager ObjectManager {get;}

    /// <summary>
    /// Gets the number of currently selected visual elements.
    /// </summary>
    int SelectionCount {get;}

    // The object the editor shows and its project, which the paint commands (667) report messages for.
    Guid ObjectGuid {get;}

    int ProjectHandle {get;}
    #endregion

  }

  #endregion

  #region IVisualEditor3
  /// <summary>
  /// Defines additional methods and properties for visual editors.
  /// </summary>
  [ReleasedInterface]
  public interface IVisualEditor3 : IVisualEditor2
  {
    /// <summary>
    /// Gets the current zoom factor of the visual editor.
    /// </summary>
    float ZoomFactor { get; }
  }

  #endregion

  #region ICompoundVisualEditor


  #region ICompoundVisualEditor2
  /// <summary>
  /// Interface specifying the control currently displayed in the compound visual 
  /// editor.
  /// </summary>
  [ReleasedInterface]
  public interface ICompoundVisualEditor2 : ICompoundVisualEditor
  {
    /// <summary>
    /// Gets the control currently displayed in the compound visual editor.
    /// </summary>
    Control CurrentControl { get; }
  }
  #endregion
    /// <summary>
  /// Properties and methods of an compound visual editor.
  /// </summary>
  /// <remarks>
  /// The 'Compound Visual Editor' is a special kind of <see cref="IVisualEditorLocal"/>.
  /// It is implemented inside a (dll) Add-On containing more (<see cref="IVisualEditorLocal"/>) views.
  /// In this Compound Visual Editor the difference of logged in or offline is recognized.
  /// In addition to an <see cref="IVisualEditorLocal"/> it has another specialty: 
  /// The offline window of the visual editor can switch to an host controlled integrated online visualization 
  /// retaining the wysiwyg property of the visual editor.
  /// </remarks>
  [ReleasedInterfaceAttribute]
  public interface ICompoundVisualEditor: IEditorView
  {
    #region ICompoundVisualEditor Properties
    /// <summary>
    /// Gets the interface editor view part of the compound visual editor.
    /// </summary>
    IEditorView InterfaceEditorView {get;}

    /// <summary>
    /// Gets the visual editor part ot the compound visual editor.
    /// </summary>
    IVisualEditor VisualEditor {get;}
    #endregion
  }

  #endregion

  #region IOfflineEditorRenderer
  /// <summary>
  /// Gives access to the offline real-time plc library that allows to render
  /// visu-elements in an offline visualization using real data.
  /// </summary>
  [ReleasedInterfaceAttribute]
  public interface IOfflineEditorRenderer
  {
    #region IOfflineEditorRenderer Properties

    /// <summary>
    /// Gets or sets the handle of the project containing the visualization whose visual elements shall be rendered.
    /// </summary>
    Int32 ProjectHandle {get;set;}

    /// <summary>
    /// Gets or sets the Guid of the visualization whose visual elements shall be rendered.
    /// </summary>
    Guid ObjectGuid {get;set;}
    #endregion
  }

  #endregion

  #region IOfflineEditorRenderer2
  /// <summary>
  /// Extends the offline editor renderer by the top level visualization the
  /// rendered visualization belongs to.
  /// </summary>
  [ReleasedInterfaceAttribute]
  public interface IOfflineEditorRenderer2 : IOfflineEditorRenderer
  {
    /// <summary>
    /// Gets the handle of the project containing the top level visualization.
    /// </summary>
    Int32 TopLevelProjectHandle {get;}

    /// <summary>
    /// Gets the Guid of the top level visualization.
    /// </summary>
    Guid TopLevelObjectGuid {get;}
  }

  #region IOfflineEditorRenderer3
  /// <summary>
  /// Extends the offline real-time plc library for additional optional activities
  /// that shall be performed. Manages the paint buffer and gives access to 
  /// optional activities that shall be executed – e.g. URL resolving.
  /// </summary>
  [ReleasedInterfaceAttribute]
  public interface IOfflineEditorRenderer3 : IOfflineEditorRenderer2
  {
    /// <summary>
    /// Gets or sets the optional activities that shall be performed by the
    /// offline editor renderer.
    /// </summary>
    OfflineEditorRendererOptionalActivities EditorRendererOptionalActivities{get;set;}

    /// <summary>
    /// Gets the underlying paint buffer. If an error occurs the return is null.
    /// </summary>
    /// <param name="cmdCount">Returns the number of drawing commands in the paint buffer.</param>
    /// <returns>The paint buffer or null on error.</returns>
    byte[] GetPaintBuffer(out Int32 cmdCount);

    /// <summary>
    /// Changes the background color.
    /// </summary>
    Color BackGroundColor {get;set;}

    /// <summary>
    /// Gets/Sets the name of the background image.
    /// </summary>
    string BackgroundBitmapId {get; set;}
  }
  #endregion

  #region IOfflineEditorRenderer4
  /// <summary>
  /// An extended offline editor renderer interface that allows to set the byte 
  /// order of the target device.
  /// </summary>
  [ReleasedInterface]
  public interface IOfflineEditorRenderer4 : IOfflineEditorRenderer3
  {
    /// <summary>
    /// Gets or sets the byte order of the target device (used when rendering images).
    /// </summary>
    Core.LanguageModel.ByteOrder ByteOrderUsed { get; set; }

    /// <summary>
    /// Gets the rectangle surrounding all elements in the display buffer so that the
    /// area is complete. An overlapping of a single pixel might occure.
    /// </summary>
    /// <param name="elem">The visualization element to get the surrounding rectangle for.</param>
    /// <param name="lineWidthExcluded">Determines whether to exclude <paramref name="elem"/>'s visualization
    /// element's LineWidth from the overall size of the surrounding rectangle.</param>
    /// <returns>The rectangle required to show the visualization element completely.</returns>
    Rectangle GetCompleteSurroundingRect(object elem, bool lineWidthExcluded);

    /// <summary>
    /// Gets the recommended size of the display area.
    /// </summary>
    /// <param name="defaultIfEmpty">Determines whether to return the default size of the display if no data is rendered.</param>
    /// <returns>The target size of the display or near.</returns>
    Size GetTargetDisplaySize(bool defaultIfEmpty);
  }
  #endregion

  #region OfflineEditorRendererOptionalActivities Flags
  /// <summary>
  /// Defines optional activities that can be performed by the offline editor renderer.
  /// </summary>
  [Flags]
  public enum OfflineEditorRendererOptionalActivities : ulong
  {
    /// <summary>
    /// Causes the offline editor renderer to maintain the paint buffer that can be acquired with <see cref="IOfflineEditorRenderer3.GetPaintBuffer"/>.
    /// </summary>
    [ReleasedEnumMemberAttribute]
    MaintainPaintBuffer = 1,
    /// <summary>
    /// Causes the offline editor renderer to evaluate URLs, i.e. resolving file
    /// names and causing the data to be transferred.
    /// </summary>
    [ReleasedEnumMemberAttribute]
    UrlEvaluation = 2,
    /// <summary>
    /// Causes the offline editor renderer to use the online mode.
    /// </summary>
    [ReleasedEnumMemberAttribute]
    UseOnlineMode = 4,
    /// <summary>
    /// Asked by the visual object's web visualization file protection (666) when it paints a visualization for its
    /// images: the login elements, the digital set points and the digital manipulation elements are painted visible.
    /// The offline renderer (661) reads none of them and no flag above means the same; no file gives their numbers:
    /// bits no member uses.
    /// </summary>
    LoginElementsVisible = 8,
    /// <summary>See <see cref="LoginElementsVisible"/>.</summary>
    DigitalSetPointsVisible = 16,
    /// <summary>See <see cref="LoginElementsVisible"/>.</summary>
    DigitalManipElementsVisible = 32,
  }
  #endregion
  #endregion

  #region IOnlineEditorRenderer
  /// <summary>
  /// Gives access to the methods of the online editor renderer to simulate events on
  /// a visualization in an online visual editor.
  /// </summary>
  [ReleasedInterfaceAttribute]
  public interface IOnlineEditorRenderer
  {
    #region IOnlineEditorRenderer Methods
    /// <summary>
    /// Sends an event to visual editors using the online editor renderer in a 
    /// similar way to Win32 events.
    /// </summary>
    /// <param name="iTag">Contains the ID of the event to simulate.</param>
    /// <param name="uiParam1">Contains an additional parameter.</param>
    /// <param name="uiParam2">Contains another additional parameter.</param>
    /// <param name="rOptInvalidRect">May contain a rectangle specifying the area that shall
    /// be invalidated in order to trigger a repaint (the old value for the visu elements/render layers
    /// that shall be re-rendered).</param>
    /// <param name="btOptData">May contain additional data to be passed to the visu element(s).</param>
    void PostEvent(Int32 iTag, long uiParam1, long uiParam2, Rectangle rOptInvalidRect, byte[] btOptData);
    #endregion

    #region IOnlineEditorRenderer Properties
    /// <summary>
    /// Gets the size for the renderer's client area. Thus you can deal with the size and draw into the rendering context.
    /// </summary>
    Size Size {get;}
    
    /// <summary>
    /// Gets or sets the input control the renderer passes generated Win32 messages to.
    /// </summary>
    Control InputControl {get;set;}

    /// <summary>
    /// Gets or sets the GUID of the current application.
    /// </summary>
    Guid ApplicationGuid{get;set;}
    #endregion
  }
  #endregion

  #region IOnlineEditorRenderer2
  /// <summary>
  /// Provides access to the online renderer used in simulating mode.<br/>
  /// The intended use of this interface is for <b>debugging purposes <u>only.</u></b>
  /// </summary>
  /// <remarks>
  /// To obtain a reference to the Online Renderer, have <see cref="IVisualEditor"/>
  /// provide a reference to itself via <see cref="ServicedComponent.GetService"/>:
  /// </remarks>
  /// <example>
  /// Code snippet<br/>
  /// <code>
  /// IOnlineEditorRenderer GetOnlineRenderer(global::PELTELOR.ElreVia.Core.Views.IEditorView editor)
  /// {
  ///   global::PELTELOR.ElreVia.Core.Objects.IMetaObject metaObject = editor.Object;
  ///   IVisualEditor visualEditor = metaObject.GetService(typeof(IVisualEditor), false) as IVisualEditor;
  ///   IOnlineEditorRenderer onlineRenderer = visualEditor.GetService(typeof(IOnlineEditorRenderer), false) as IOnlineEditorRenderer;
  ///   return onlineRenderer;
  /// }
  /// </code>
  /// </example>
  [ReleasedInterfaceAttribute]
  public interface IOnlineEditorRenderer2 : IOnlineEditorRenderer
  {
    #region IOnlineEditorRenderer2 Properties
    /// <summary>
    /// Gets the renderer's control object to enable hosting of the renderer's control.
    /// </summary>
    Control Control {get;}
    #endregion
  }
  #endregion

  #region IOnlineEditorRenderer3
  /// <summary>
  /// Extends the online editor renderer to simplify handling of controls added
  /// to the renderer as editable area.
  /// </summary>
  [ReleasedInterfaceAttribute]
  public interface IOnlineEditorRenderer3 : IOnlineEditorRenderer2
  {
    /// <summary>
    /// Adds a control to the renderer's child hierarchy.
    /// </summary>
    /// <param name="control">The control to add to the internal control data.</param>
    /// <param name="stControlName">The name of the control to identify.</param>
    /// <remarks>This method is required to add an editing control to the internal
    /// virtual control hierarchy to let the editor automatically manage the control's
    /// position.</remarks>
    void AddControl(Control control, String stControlName);

    /// <summary>
    /// Changes the editor control's bounds
    /// </summary>
    /// <param name="control">The control to set the bounds for.</param>
    /// <param name="x">The x position in the editor view in device coordinates.</param>
    /// <param name="y">The y position in the editor view in device coordinates.</param>
    /// <param name="width">The required width, – only used in editing mode.</param>
    /// <param name="height">The required height, – only used in editing mode.</param>
    void SetBoundsOfControl(Control control, int x, int y, int width, int height);

    /// <summary>
    /// Removes a control from the list of controls for visualization.
    /// </summary>
    /// <param name="control">The control to be removed from the control list.</param>
    void RemoveControl(Control control);
  }
  #endregion

  #region IOnlineEditorRenderer4
  /// <summary>
  /// Further extensions for correct handling of editor-controls.
  /// </summary>
  [ReleasedInterfaceAttribute]
  public interface IOnlineEditorRenderer4 : IOnlineEditorRenderer3
  {
    /// <summary>
    /// Offsets the control if a device image is shown. This prevents a misalignment
    /// between the editor control's position and the visual element being edited in-place.
    /// </summary>
    /// <param name="control">The control located at the position.</param>
    /// <param name="fZoomFactor">Current zoom position.</param>
    /// <param name="bOnline">Indicates whether we are in a logged in state or not.</param>
    void OffsetEditControlWhenDeviceImageIsShown(Control control, float fZoomFactor, bool bOnline);
  }
  #endregion


  #region IVisualEditorRenderer
  /// <summary>
  /// Provides access to several renderer functions, that are usually used in visu elements.
  /// </summary>
  /// <remarks>
  /// The IVisualEditorRenderer interface allows to access specific functions of the 
  /// visual editors renderer. Usually this interface is used in visu elements to access
  /// the current state.<br/>
  /// Some methods can only be used while paint time, i.e. the every element will only
  /// return a valid graphics object during the visu element's Paint method is executed.
  /// E.g. the <see cref="VisuState"/> property will return null if you try to access it while
  /// messages are passed to the visu element.
  /// </remarks>
  [ReleasedInterface]
  public interface IVisualEditorRenderer
  {

    #region IVisualEditorRenderer Methods
    /// <summary>
    /// Adds an rectangle to the regions that should be repainted. These regions are repainted next time an paint event occurs.
    /// </summary>
    /// <param name="rect">The rectangle that should become part of the invalidation region. Given in logical coordinates if
    /// a logical coordinate system is in use.</param>
    void AddInvalidRect(Rectangle rect);

    /// <summary>
    /// Clears the specified rectangle <paramref name="rect"/> to the background color or 
    /// <see cref="IVisuState.FillState">workign graphics object's fill state</see>.
    /// </summary>
    /// <param name="rect">The rectangle parameter specifies the clipping region that will be cleared.
    /// The specified region is not a clipping region and must be given in logical coordinates, if
    /// a logical coordinate system is in use.</param>
    void ClearToBackground(Rectangle rect);

    /// <summary>
    /// Clips the select rectangular region from future output.<br/>
    /// This function allows to revert the changes made with <see cref="UnClipRect"/>.
    /// </summary>
    /// <param name="rect">The rectangle to clip.</param>
    /// Since only one clip rect is active at once, it can be onyl reverted with the next call to UnClipRect. 
    void ClipRect(Rectangle rect);

    /// <summary>
    /// Reverts the clip set by ClipRect. Only one clip rectangle is active at a time, so pass the
    /// same rectangle that was given to ClipRect, after the element has painted, as the WM_PAINT
    /// example in IVisualEditorRenderer2 does.
    /// </summary>
    void UnClipRect(Rectangle rect);

    /// <summary>
    /// This method is called by the visu editor or partner plc itself to make the render repaint itself (e.g. after timed-refresh).
    /// Passes the render context and repaints the invalid areas.
    /// </summary>
    /// <param name="g">The graphics context to render to.</param> 
    void Paint( Graphics g );
    #endregion

    #region IVisualEditorRenderer Properties
    /// <summary>
    /// Applies a property bag to the visu element.
    /// </summary>
    IVisuStateData Data {get;set;}

    /// <summary>
    /// Gets the current visual state.
    /// </summary>
    IVisuState VisuState {get;}
    #endregion
  }

  #endregion

  #region IVisualEditorRenderer2
  /// <summary>
  /// Extends the <see cref="IVisualEditorRenderer"/> interface to allow to clear
  /// the background when the visualization draws its tree of visu elements.
  /// </summary>
  [ReleasedInterfaceAttribute]
  public interface IVisualEditorRenderer2 : IVisualEditorRenderer
  {
    /// <summary>
    /// Clears the receiving visu element's background using the system brush.<br/>
    /// Call this method only if you received a WM_ERASEBACKGROUND message. See the usage
    /// on the example pseudo code at the end of this page. It's the same way in native code.
    /// </summary>
    /// <param name="rect">The rectangle parameter specifies the clipping region that will be cleared.
    /// The specified region is not a clipping region and must be given in logical coordinates, if
    /// a logical coordinate system is in use.</param>
    /// <param name="bClear">Indicates whether the rectangle should be cleared or not when returning.</param>
    /// <remarks>
    /// This method is intended to be used by custom visu elements
    /// that override a container visu element (e.g. a sizer) and want to delegate the call to its
    /// child visu elements. The pseudo code shown illustrates the intended behaviour.
    /// <example>
    /// <code>
    /// <br/>
    /// switch( actMessage ) {<br/>
    /// ...<br/>
    /// case WM_ERASEBACKGROUND:<br/>
    ///     if(renderer != null )<br/>
    ///     {<br/>
    ///       renderer.ClearToBackground( someRectangle );<br/>
    ///       actMessage.Result = IntPtr.Zero;<br/>
    ///     }<br/>
    ///   break;<br/>
    /// ...<br/>
    /// case WM_PAINT:<br/>
    /// {<br/>
    ///       if( renderer != null )<br/>
    ///       {<br/>
    ///         Rectangle elementClip = renderer.VisuState.ClippingBounds;<br/>
    ///         Rectangle myClip = new Rectangle(currentXPos - (Size.Width / 2), currentYPos-(Size.Height/2), Size.Width, Size.Height);<br/>
    ///         renderer.AddInvalidRect( elementClip );<br/>
    ///         renderer.ClipRect(elementClip);<br/>
    /// <br/>
    ///         if( !myClip.Contains( elementClip ) )<br/>
    ///         {<br/>
    ///           renderer.AddInvalidRect( myClip );<br/>
    ///         }<br/>
    ///     ...<br/>
    ///      base.WndProc(ref paintMessage);<br/>
    ///      renderer.UnclipRect( elementClip );<br/>
    ///   }<br/>
    ///   break;<br/>
    /// ...<br/>
    /// }
    /// </code>
    /// </example>
    /// </remarks>
    void ClearToBackground(Rectangle rect, Boolean bClear);
  }
  #endregion

  #region IVisuState
  /// <summary>
  /// Properties and methods of the visual state.
  /// </summary>
  /// <remarks>
  /// The visual state contains all Win32 style resources that could be accessed by visu
  /// elements while rendering. The values and objects provided here could be interpreted as
  /// a collection of the current device/coordinate context of the visu element itself.
  /// Such a resource may be created only for rendering purposes and must not be disposed by the visu elements.
  /// The resource is managed by the r/t plc that provides it and may be cached. Please do not
  /// keep any references to such an object on the file system after an ending paint event 
  /// for (e.g FillState).
  /// </remarks>
  [ReleasedInterfaceAttribute]
  public interface IVisuState
  {
    #region IVisuState Properties
    /// <summary>
    /// Gets the current drawing font of the visual state.
    /// </summary>
    Font FontState {get;set;}

    /// <summary>
    /// Gets the current font brush of the visual state.
    /// </summary>
    Brush FontBrush {get;set;}

    /// <summary>
    /// Gets the current string format used for drawing strings.
    /// </summary>
    StringFormat FontFormat {get;set;}
	
    /// <summary>
    /// Gets the current pen used for drawing normal lines.
    /// </summary>
    Pen LineState {get;set;}

    /// <summary>
    /// Gets the current brush used for filling.
    /// </summary>
    Brush FillState {get;set;}
    #endregion
  }
    #endregion

  #region IVisuState2
  /// <summary>
  /// Extends the IVisuState inteface to allow usage of fonts that are not installed on the
  /// display system (e.g. Arial Unicode MS).
  /// </summary>
  [ReleasedInterfaceAttribute]
  public interface IVisuState2  : IVisuState
  {
    /// <summary>
    /// Searches for an already installed font that matches a given name. In contrast to Win32 the function passes
    /// the full family name of the font found into the stTargetFont string parameter.
    /// </summary>
    /// <param name="stTargetFont">Contains the font name to search for on input. Receives the full family name for the specified
    /// font on output. This is the real name of the font found that matches the specification.</param>
    /// <returns>Returns true if a matching font was found, otherwise the return is false.</returns>
    Boolean FindWindowsMatchingFont(ref String stTargetFont);
  }
  #endregion

  #region IVisuState3
  /// <summary>
  /// Gives access to additionally supported properties for the rendering of visu
  /// elements. This interface extends the <see cref="IVisuState"/> to support
  /// additional gradient rendering features.
  /// </summary>
  [ReleasedInterfaceAttribute]
  public interface IVisuState3 : IVisuState2
  {
    /// <summary>
    /// Gets the gradient info structure, that contents all values required for rendering a gradient.
    /// </summary>
    IGradientInfo CurrentGradient {get;set;}

    /// <summary>
    /// Indicates whether in rendering mode gradient should be supported or not. Maybe you have to create the x/y referenced gradient brush before.
    /// </summary>
    Boolean bUseGradient {get;set;}

    /// <summary>
    /// Gets the current x position in the coordinate system of the current gradient usage.
    /// </summary>
    UInt16 XPos {get;set;}

    /// <summary>
    /// Gets the current y position in the coordinate system of the current gradient usage.
    /// </summary>
    UInt16 YPos {get;set;}
  }
  #endregion

  #region IVisuState4
  /// <summary>
  /// Gives access to an additionally supported property for the rendering of 
  /// visu elements. This interface extends the <see cref="IVisuState3"/> to 
  /// support additional range rendering features.
  /// </summary>
  [ReleasedInterfaceAttribute]
  public interface IVisuState4 : IVisuState3
  {
    /// <summary>
    /// Gets/Sets the previous xpos of a simulated movement event from a mouse input device.
    /// </summary>
    UInt16 XPosPrev {get; set;}

    /// <summary>
    /// Gets/Sets the previous ypos of a simulated movement event from a mouse input device.
    /// </summary>
    UInt16 YPosPrev {get; set;}
  }
  #endregion

  #region IVisuState5
  /// <summary>
  /// Gives access to an additionally supported method for retrieving fonts
  /// available on the configured visualization device.<br/>
  /// </summary>
  [ReleasedInterfaceAttribute]
  public interface IVisuState5 : IVisuState4
  {
    /// <summary>
    /// Searches for an already installed font that matches a given name. In contrast to Win32 the function passes
    /// the full family name of the font found into the stTargetFont string parameter.
    /// </summary>
    /// <param name="stTargetFont">Contains the font name to search for on input. Receives the full family name for the specified
    /// font on output. This is the real name of the font found that matches the specification.</param>
    /// <param name="fontStyleFlags">A flag containing the font's style information to look for.</param>
    /// <returns>True if a matching font is found, otherwise the return is false.</returns>
    Boolean FindWindowsMatchingFont(ref String stTargetFont, UInt16 fontStyleFlags);
  }
  #endregion

  #region IVisuState6
  /// <summary>
  /// Gives access to an additionally supported property for the rendering of 
  /// visu elements. This interface extends the <see cref="IVisuState3"/> to 
  /// support additional range rendering features.
  /// </summary>
  [ReleasedInterfaceAttribute]
  public interface IVisuState6 : IVisuState5
  {
    /// <summary>
    /// Gets/Sets the rounding width
    /// </summary>
    int RadiusStateX { get; set; }
    /// <summary>
    /// Gets/Sets the rounding height
    /// </summary>
    int RadiusStateY { get; set; }
  }
  #endregion


  #region IVisuStateData
  /// <summary>
  /// Property bag for visu elements. Allows changing the visu element's properties
  /// and to access properties provided by the r/t plc.
  /// </summary>
  [ReleasedInterfaceAttribute]
  public interface IVisuStateData
  {
    #region IVisuStateData Properties
    /// <summary>
    /// Gets/sets the rendering location in the visualization's rendering pipeline.
    /// </summary>
    RenderLocation RenderLocation {get;set;}

    /// <summary>
    /// Gets/sets the user tag been set. The user tag may be used to store custom properties of a visu element.
    /// </summary>
    Object Tag {get;set;}
	#endregion
  }
	#endregion

  #region IVisuStateData2
  /// <summary>
  /// Provides another interoperability member for handling advanced IVisualEditor
  /// rendering mechanism.
  /// </summary>
  [ReleasedInterfaceAttribute]
  public interface IVisuStateData2 : IVisuStateData
  {
    /// <summary>
    /// Indicates whether to have the font size of a displayed font field automatically reduced
    /// in case the box is too small for showing its value at the initial size or not.
    /// </summary>
    Boolean AutoFontSizeReduction {get;set;}
  }
  #endregion

  #region IVisuStateData3
  /// <summary>
  /// Provides another interoperability member for handling advanced IVisualEditor
  /// rendering mechanism in regards to UTF8 encoding.
  /// </summary>
  [ReleasedInterfaceAttribute]
  public interface IVisuStateData3 : IVisuStateData2
  {
    /// <summary>
    /// Determines whether to invoke rendering methods with UTF8 encoding or
    /// the System's ANSI encoding.
    /// </summary>
    Boolean Utf8Encoding {get;set;}
  }
  #endregion

  #region IVisualizationEditorVisibilityChangeListener
  /// <summary>
  /// A listener interface that can be used to get information about the visibility status of
  /// a visualization editor.
  /// </summary>
  [ReleasedInterfaceAttribute]
  public interface IVisualEditorVisibilityChangeListener
  {
    /// <summary>
    /// A callback method allowing to get information about editor visibility changes
    /// of ElreVia visualizations.
    /// </summary>
    /// <param name="bVisible">Specifies wether the visualization, whose Guid is given by <paramref name="gdVisu"/>, 
    /// has just become visible or not.</param>
    /// <param name="iProjectHandleVisu">The handle for the project in which resides 
    /// the visualization, whose Guid is given by <paramref name="gdVisu"/>.</param>
    /// <param name="gdVisu">The Guid of the visualization that has just become visible or has just been hidden.</param>
    /// <remarks>
    /// If the visualization which visiblity status has changed is a sub-visualization of another visualization,
    /// the corresponding editor corresponding to the top level visualization, is informed about the visibility change.
    /// See also: <seealso cref="IEditorView2.CompoundViewNotifier"/>.
    /// </remarks>
    void OnVisibilityChanged(Boolean bVisible, Int32 iProjectHandleVisu, Guid gdVisu);
  }
  #endregion

  #region RenderLocation enumeration
  /// <summary>
  /// Event processing, scaling and configuring back buffer access location
  /// </summary>
  public enum RenderLocation : ushort
  {
    /// <summary>
    /// The back buffer location
    /// </summary>
    [ReleasedEnumMemberAttribute]
    Backbuffer = 0,
    /// <summary>
    /// The background location
    /// </summary>
    [ReleasedEnumMemberAttribute]
    Background = 1,
    /// <summary>
    /// The screen location
    /// </summary>
    [ReleasedEnumMemberAttribute]
    Screen = 2,
    /// <summary>
    /// The invisible location
    /// </summary>
    [ReleasedEnumMemberAttribute]
    Invisible = 3,
    /// <summary>
    /// The cursor location
    /// </summary>
    [ReleasedEnumMemberAttribute]
    Cursor = 4,
    // Named by the paint commands' render location command (667).
    Default = 4800,
    LedOverlay = 4801,
    // The offline state's location (661): painted into an image or file, not shown.
    File = 4802
  }
  #endregion

  #region IRendererExtension
  /// <summary>
  /// Implemeting this interface provides support for rendering in antialiased mode in visual editor.
  /// </summary>
  [ReleasedInterfaceAttribute]
  public interface IRendererExtension
  {
    /// <summary>
    /// Determines whether to use antailiased drawing in visual editor or not.
    /// </summary>
    Boolean AntialiasedDrawing { get; }
  }
  #endregion

  #region IRendererExtension2
  /// <summary>
  /// Implementing this interface extends the Renderer Extension interface to allow for semi-transparent drawing
  /// as well as further caching optimizations.
  /// </summary>
  [ReleasedInterfaceAttribute]
  public interface IRendererExtension2 : IRendererExtension
  {
    /// <summary>
    /// Gets or sets the property whether to allow draing semi-transparentially.
    /// </summary>
    Boolean SemiTransparentDrawing { get; set; }
    /// <summary>
    /// Gets or sets the property whether to use image cache.
    /// </summary>
    Boolean CacheImages { get; set; }
  }
  #endregion

  #region IRendererExtension3
  /// <summary>
  /// Extends the <see cref="IRendererExtension2">renderer extension</see> to provide support for 
  /// committing the value entered into a text display in an online scenario.
  /// </summary>
  [ReleasedInterfaceAttribute]
  public interface IRendererExtension3 : IRendererExtension2
  {
    /// <summary>
    /// Gets or sets a finished user input committed by enter.
    /// </summary>
    Boolean CommittingEnteredValue { get; set; }
  }
  #endregion

  #region IRendererExtension4
  /// <summary>
  /// Extends the <see cref="IRendererExtension3">renderer extension</see> to provide support for 
  /// antialiased rendering in inactive views, e.g. when there's another window in focus.
  /// </summary>
  [ReleasedInterfaceAttribute]
  public interface IRendererExtension4 : IRendererExtension3
  {
    /// <summary>
    /// Gets or sets a value determining whether the rendering engine shall use 
    /// antialias smoothing mode rendering when not in focus.
    /// </summary>
    /// <value>True if anti-aliasing is supposed to be used, otherwise False.<br/>
    /// The default value is False due to performance issues.</value>
    bool AntialiasingInactive { get; set; }
  }
  #endregion

  #region IGradientInfo
  /// <summary>
  /// An interface defining access to gradient color weighting.
  /// The <see cref="Flags"/> specify whether <see cref="Color1"/>, 
  /// <see cref="Color2"/>, <see cref="Angle"/>, <see cref="CenterX"/>.
  /// </summary>
  [ReleasedInterfaceAttribute]
  public interface IGradientInfo
  {
    /// <summary>
    /// Gets or sets the gradient info flags.
    /// </summary>
    UInt32 Flags {get;set;}

    /// <summary>
    /// Gets or sets the first color.
    /// </summary>
    UInt32 Color1 {get;set;}

    /// <summary>
    /// Gets or sets the second color.
    /// </summary>
    UInt32 Color2 {get;set;}

    /// <summary>
    /// Gets or sets the gradient center angle.
    /// </summary>
    UInt32 Angle {get;set;}

    /// <summary>
    /// Gets or sets the gradient center x coordinate.
    /// </summary>
    UInt32 CenterX {get;set;}

    /// <summary>
    /// Gets or sets the gradient center y coordinate.
    /// </summary>
    UInt32 CenterY {get;set;}

    /// <summary>
    /// Gets or sets the gradient type.
    /// </summary>
    UInt32 GradientType {get;set;}

    /// <summary>
    /// Gets or sets the property that determines whether to use one or more colors.
    /// </summary>
    UInt32 UseTwoColors {get;set;}

    /// <summary>
    /// Gets or sets the brightness.
    /// </summary>
    UInt32 Brightness {get;set;}

    /// <summary>
    /// Gets or sets the value that indicates whether the brightness is being used or not.
    /// </summary>
    UInt32 Color_Brightness {get;set;}
    
    /// <summary>
    /// Creates a Win32 brush using the gradient information stored.
    /// </summary>
    /// <param name="rectangle">The rectangle for the brush to use as its domain.</param>
    /// <returns>A new instance of a <see cref="Brush"/> created according to the Gradient
    /// info data.</returns>
    Brush CreateGradientBrush(Rectangle rectangle);

    /// <summary>
    /// Creates a Win32 brush using the gradient information stored.
    /// </summary>
    /// <param name="points">An array containing the points defining the domain of the created brush.</param>
    /// <returns>A new instance of a <see cref="Brush"/> created according to the Gradient
    /// info data.</returns>
    Brush CreateGradientBrush(Point[] points);
  }
  #endregion

  #region IVisualElemListEditor
  ///<summary>
  /// this interface defines methods and properties of the visual elements list editor
  ///</summary>
  [ReleasedInterface]
  public interface IVisualElemListEditor
  {
    #region Methods
    /// <summary>
    /// init the visual elements list editor
    /// </summary>
    /// <param name="editor">the visual editor context</param>
    /// <param name="provider">the visual elements list provider</param>
    void Initialize(IVisualEditor editor, IVisualElemListProvider provider);
    /// <summary>
    /// reloads the visual elements list
    /// </summary>
    void Reload();
    /// <summary>
    /// checks if a command given by the command id can be executed
    /// </summary>
    /// <param name="commandGuid">the command identifier</param>
    /// <returns>true if could be executed; otherwise false</returns>
    bool CanExecuteStandardCommand(Guid commandGuid);
    /// <summary>
    /// executes a command given by the command identifier
    /// </summary>
    /// <param name="commandGuid">the command identifier</param>
    void ExecuteStandardCommand(Guid commandGuid);
    #endregion

    #region Properties
    /// <summary>
    /// control for the visual elements list editor
    /// </summary>
    Control Control { get; }
    #endregion

  }
  #region IVisualElemListEditor2
  /// <summary>
  /// Extended Var Elem List Editor Interface.
  /// </summary>
  [ReleasedInterface]
  public interface IVisualElemListEditor2 : IVisualElemListEditor
  {
    /// <summary>
    /// Specify, whether or not, the Var Elem List Editor the is in ReadOnly Mode
    /// </summary>
    bool ReadOnly { get; set; }
  }
  #endregion IVisualElemListEditor2
  #endregion

  #region IVisualElemListItem
  /// <summary>
  /// this interface defines methods and properies of the visual elements list item
  /// </summary>
  [ReleasedInterface]
  public interface IVisualElemListItem
  {
    #region Properties
    /// <summary>
    /// Item´s image
    /// </summary>
    Image Image { get; set; }
    /// <summary>
    /// Item´s type name
    /// </summary>
    String Type { get; set; }
    /// <summary>
    /// Item´s index
    /// </summary>
    int Index { get; set; }
    /// <summary>
    /// Item´s position
    /// </summary>
    Rectangle Position { get; set; }
    /// <summary>
    /// Item´s Id
    /// </summary>
    int Id { get; set; }
    /// <summary>
    /// Item´s name
    /// </summary>
    string Name { get; set; }
    #endregion
  }
  #region IVisualElemListItem2
  /// <summary>
  /// extended interface IVisualElemListItem
  /// </summary>
  [ReleasedInterface]
  public interface IVisualElemListItem2 : IVisualElemListItem
  {
    /// <summary>
    /// Specifies, whether the item has normal or restricted access
    /// </summary>
    Boolean LimitedAccessRights { get; set; }
  }
  #endregion
  #region IVisualElemListItem3
  /// <summary>
  /// Adds a flag marking the list item as a rectangle to the item members of IVisualElemListItem2.
  /// </summary>
  [ReleasedInterface]
  public interface IVisualElemListItem3 : IVisualElemListItem2
  {
    /// <summary>
    /// Specify, whether this item is an rectangle.
    /// </summary>
    Boolean RectangleType { get; set; }
  }
  #endregion

  #region IVisualElemListItem4
  /// <summary>
  /// TabOrder is nullable, so consumers must handle an item that carries no tab order value at all.
  /// </summary>
  [ReleasedInterface]
  public interface IVisualElemListItem4 : IVisualElemListItem3
  {
    /// <summary>
    /// Specify, the TabOrder of this itements
    /// </summary>
    Int32? TabOrder { get; set; }
  }
  #endregion
  #endregion

  #region IVisualElemListNode
  /// <summary>
  /// this interface defines methods and properties of the visual elements list node
  /// </summary>
  [ReleasedInterface]
  public interface IVisualElemListNode
  {
    #region Properties

    /// <summary>
    /// Node´s item
    /// </summary>
    IVisualElemListItem Item { get; set; }
    /// <summary>
    /// removes all child nodes
    /// </summary>
    void RemoveAllChilds();
    /// <summary>
    /// appends the given node to this ones, as a child node
    /// </summary>
    /// <param name="node">the node to be appended</param>
    void AppendChild(IVisualElemListNode node);
    /// <summary>
    /// Node´s parent node
    /// </summary>
    IVisualElemListNode ParentNode { get; set; }
    /// <summary>
    /// Index of this node within it´s parent
    /// </summary>
    Int32 Index { get; }

    /// <summary>
    /// Specifies, how many child nodes, this node has
    /// </summary>
    Int32 ChildCount { get; }

    /// <summary>
    /// Specifies, whether this node is currently selcted
    /// </summary>
    Boolean Selected { get; set; }

    #endregion
  }
  #endregion

  #region IVisualElemListNodeItemFactory
  /// <summary>
  /// This interface must be implemented by the add-on iimplementing the VisualElemList provider
  /// in order to create instances of IVisualElemListNodes or IVisualElemListItems.
  /// </summary>
  [ReleasedInterface]
  public interface IVisualElemListNodeItemFactory
  {
    /// <summary>
    /// Creates an instance of VisualElemListNode.
    /// </summary>
    IVisualElemListNode CreateVisualElemListNode();
    /// <summary>
    /// Creates an instance of VisualElemListItem.
    /// </summary>
    IVisualElemListItem CreateVisualElemListItem();
  }
  #endregion

  #region IVisualElemListProvider
  ///<summary>
  /// This interface is for accessing the visual elements for the current visualization
  ///</summary>
  [ReleasedInterface]
  public interface IVisualElemListProvider
  {
    #region Events
    ///<summary>
    /// the event that is risen, when the visualization change
    ///</summary>
    event EventHandler VisualElemListUpdate;
    #endregion

    #region Methods
    ///<summary>
    /// alters the selection in the current visual elements list
    ///</summary>
    ///<param name="selectedNodes">node list for which the selection should be changed</param>
    void ChangeSelection(IVisualElemListNode[] selectedNodes);
    #endregion

    #region Properties
    /// <summary>
    /// nodes of the visual elements list
    /// </summary>
    IVisualElemListNode[] VisualElemListNodes
    {
      // Only a getter is exposed; the array is replaced by the provider, and list editors should
      // read it again after VisualElemListUpdate is raised.
      get;
    }
    #endregion
  }
  #endregion

  #region IVisualObjectManager
  /// <summary>
  /// Provides access to properties of visual objects. Do not use, access to properties is currently not supported by ElreVia.
  /// </summary>
  [ReleasedInterfaceAttribute]
  public interface IVisualObjectManager
  {
    #region IVisualObjectManager Properties
    /// <summary>
    /// Gets array containing element names that can be instantiated.
    /// </summary>
    String[] AvailableElements {get;}
	#endregion
  }
  #endregion

  #region IVisualObjectCategoryProvider
  /// <summary>
  /// Provides access to the visual object category.
  /// </summary>
  [ReleasedInterface]
  public interface IVisualObjectCategoryProvider
  {
    /// <summary>
    /// Gets the category associated with the visual object.
    /// </summary>
    /// <param name="nProjHandle">The project handle.</param>
    /// <param name="gdObj">The object Guid.</param>
    /// <returns>The requested category object or null.</returns>
    IVisualObjectCategory GetVisualObjectCategory(int nProjHandle, Guid gdObj);
  }
  #endregion

  #region IVisualObjectCategory
  /// <summary>
  /// Provides access to the category attached to the visual object.
  /// </summary>
  [ReleasedInterface]
  public interface IVisualObjectCategory
  {
    /// <summary>
    /// Gets the resolved category name.
    /// </summary>
    /// <param name="stOriginalCategoryName">The Language Model property.</param>
    /// <returns>The resolved category name or the original language model property if not resolved.</returns>
    string GetCategoryName(string stOriginalCategoryName);
  }
  #endregion
}
