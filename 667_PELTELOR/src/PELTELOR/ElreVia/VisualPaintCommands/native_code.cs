using System;
	
namespace PELTELOR.ElreVia.VisualPaintCommands
{
    /// <summary>
    /// Identifies command tags
    /// </summary>
    internal enum CommandTag : uint
    {
        /// <summary>
        /// Denotes a 'DrawRect' command.
        /// <seealso cref="DrawRect"/>
        /// </summary>
        DrawRect = 1,
        /// <summary>
        /// Denotes a 'DrawPolygon' command.
        /// <seealso cref="DrawPolygon"/>
        /// </summary>
        DrawPolygon = 2,
        /// <summary>
        /// Denotes a 'DrawText' command (1 byte per character)
        /// <seealso cref="DrawTextA"/>
        /// </summary>
        DrawTextA = 3,
        /// <summary>
        /// Denotes a 'SetFill' command.
        /// <seealso cref="SetFill"/>
        /// </summary>
        SetFill = 4,
        /// <summary>
        /// Denotes a 'SetLine' command.
        /// <seealso cref="SetLine"/>
        /// </summary>
        SetLine = 5,
        /// <summary>
        /// Denotes a 'SetFont' command.
        /// <seealso cref="SetFont"/>
        /// </summary>
        SetFont = 6,
        /// <summary>
        /// Denotes an 'InvalidateRect' command (to request a redraw)
        /// <seealso cref="InvalidateRect"/>
        /// </summary>
        InvalidateRect = 7,
        /// <summary>
        /// Denotes a 'ClipRect' command that initiates/extends a clipping area.
        /// <seealso cref="ClipRect"/>
        /// </summary>
        ClipRect = 8,
        /// <summary>
        /// Denotes a 'UnClipRect' command that terminates the clipping area.
        /// <seealso cref="UnClipRect"/>
        /// </summary>
        UnClipRect = 9,
        /// <summary>
        /// Denotes a 'OpenEditControl' command.
        /// <seealso cref="OpenEditControl"/>
        /// </summary>
        OpenEditControl = 10,
        /// <summary>
        /// Denotes a 'DrawTextW' command (2 byte per character)
        /// <seealso cref="DrawTextW"/>
        /// </summary>
        DrawTextW = 11,
        /// <summary>
        /// Denotes an 'EditControl response' command (command sent from GUI to Client)
        /// <seealso cref="EditControlResponse"/>
        /// </summary>
        EditControlResponse = 12,
        /// <summary>
        /// Denotes a 'DrawBitmap' command.
        /// <seealso cref="DrawBitmap"/>
        /// </summary>
        DrawBitmap = 13,

        /// <summary>
        /// Denotes a 'DrawTooltip' command (1 byte per character)
        /// <seealso cref="DrawTooltipA"/>
        /// </summary>
        DrawTooltipA = 14,
        /// <summary>
        /// Denotes a 'DrawTooltip' command (2 byte per character)
        /// <seealso cref="DrawTooltipW"/>
        /// </summary>
        DrawTooltipW = 15,
        /// <summary>
        /// Denotes a 'CloseTooltip' command.
        /// <seealso cref="CloseTooltip"/>
        /// </summary>
        CloseTooltip = 16,
        /// <summary>
        /// Denotes a 'ExecuteCommand' command.
        /// <seealso cref="ExecuteCommand"/>
        /// </summary>
        ExecuteCommand = 17,
        /// <summary>
        /// Denotes a 'SetRenderLocation' command.
        /// <seealso cref="SetRenderLocation"/>
        /// </summary>
        SetRenderLocation = 18,
        /// <summary>
        /// Denotes a 'DrawImage' command.
        /// <seealso cref="DrawImage"/>
        /// </summary>
        DrawImage = 19,
        /// <summary>
        /// Denotes an 'ExecuteClientProgram' command.
        /// <seealso cref="ExecuteClientProgram"/>
        /// </summary>
        ExecuteClientProgram = 20,
        /// <summary>
        /// Denotes a 'DrawButton' command.
        /// </summary>
        DrawButtonOnClient = 23,
        /// <summary>
        /// Denotes a 'SetCursor' command.
        /// </summary>
        SetCursor = 24,
        /// <summary>
        /// Denotes an 'OpenEditControl2' command.
        /// <seealso cref="OpenEditControl2"/>
        /// </summary>
        OpenEditControl2 = 25,
        /// <summary>
        /// Denotes a 'CreateNativeControl' command.
        /// <seealso cref="CreateNativeControl"/>
        /// </summary>
        CreateNativeControl = 26,
        /// <summary>
        /// Denotes a 'CallNativeControlMethod' command.
        /// <seealso cref="CallNativeControlMethod"/>
        /// </summary>
        CallNativeControlMethod = 27,
        /// <summary>
        /// Denotes a 'MoveNativeControl' command.
        /// <seealso cref="MoveNativeControl"/>
        /// </summary>
        MoveNativeControl = 28,
        /// <summary>
        /// Denotes a 'ShowNativeControl' command.
        /// <seealso cref="ShowNativeControl"/>
        /// </summary>
        ShowNativeControl = 29,
        /// <summary>
        /// Denotes a 'SetGradient' command.
        /// </summary>
        SetGradientFill = 30,
        /// <summary>
        /// Denotes a 'DrawRectRelative' command.
        /// </summary>
        DrawRectRelative = 31,
        /// <summary>
        /// Denotes a 'StartMeasureString' command.
        /// </summary>
        StartMeasureString = 32,
        /// <summary>
        /// Denotes a 'MeasureString' command (1 byte per character)
        /// </summary>
        MeasureStringA = 33,
        /// <summary>
        /// Denotes a 'MeasureString' command (2 byte per character)
        /// </summary>
        MeasureStringW = 34,
        /// <summary>
        /// Denotes a 'EndMeasureString' command.
        /// </summary>
        EndMeasureString = 35,
        /// <summary>
        /// Denotes a 'DrawPie' command
        /// <seealso cref="DrawPie"/>
        /// </summary>
        DrawPie = 36,
        /// <summary>
        /// Denotes a 'SetVisualizationName' command.
        /// </summary>
        SetVisualizationName = 37,
        /// <summary>
        /// Denotes a 'DrawPixels' command.
        /// <seealso cref="DrawPixels"/>
        /// </summary>
        DrawPixels = 44,
        /// <summary>
        /// Denotes a 'DrawRectangle2Points' command.
        /// </summary>
        DrawRectangle2Points = 45,
        /// <summary>
        /// Denotes a 'DrawTextA2Points' command (1 byte per character)
        /// </summary>
        DrawTextA2Points = 46,
        /// <summary>
        /// Denotes a 'DrawTextW2Points' command (2 byte per character)
        /// </summary>
        DrawTextW2Points = 47,
        /// <summary>
        /// Denotes a 'SetGradientFillOptimized' command.
        /// </summary>
        SetGradientFillOptimized = 48,
        /// <summary>
        /// Denotes a 'StartMeasureString2' command.
        /// </summary>
        StartMeasureString2 = 50,
        /// <summary>
        /// Denotes a 'MeasureString2' command (1 byte per character)
        /// </summary>
        MeasureString2A = 51,
        /// <summary>
        /// Denotes a 'MeasureString2' command (2 byte per character)
        /// </summary>
        MeasureString2W = 52,
        /// <summary>
        /// Denotes a 'EndMeasureString2' command.
        /// </summary>
        EndMeasureString2 = 53,
        /// <summary>
        /// Denotes a  'DrawPolygonF' command.
        /// </summary>
        DrawPolygonF = 59,
        /// <summary>
        /// Denotes a  'DrawRectF' command.
        /// </summary>
        DrawRectangleF = 60,
        /// <summary>
        /// Denotes a 'DrawRectangle2PointsF' command.
        /// </summary>
        DrawRectangle2PointsF = 61,
        /// <summary>
        /// Denotes a 'SetConfigValue' command.
        /// </summary>
        SetConfigValue = 66,
        /// <summary>
        /// Denotes a 'FileTransfer' command.
        /// </summary>
        FileTransfer = 67, 
        /// <summary>
        /// Denotes a 'FileStreamingDialog' command.
        /// </summary>
        FileStreamingDialog = 68, 
        /// <summary>
        /// Denotes a 'SetAntialiasing' command.
        /// </summary>
        SetAntialiasing = 70,
        /// <summary>
        /// Denotes a 'MeasureStringWithFlagsA' command.
        /// </summary>
        MeasureStringWithFlagsA = 71,
        /// <summary>
        /// Denotes a 'MeasureStringWithFlagsW' command. 
        /// </summary>
        MeasureStringWithFlagsW = 72,
        /// <summary>
        /// Denotes a 'SetRadius' command.
        /// </summary>
        SetRadius = 73,
        /// <summary>
        /// Denotes a 'SetCompositingMode' command.
        /// </summary>
        SetCompositingMode = 106,

        /// <summary>
        /// The numeric values are the codes the client expects and must not be renumbered; gaps in
        /// the sequence are left unused.
        /// </summary>
        SetTooltipStyle = 118,
        /// <summary>
        /// As with the other tags, the number itself identifies the command, so adding a tag means
        /// picking an unused value.
        /// </summary>
        DrawImageOffline = 119,
    }

    /// <summary>
    /// Marked as flags, so Browser and IE can be combined as 3 and Undefined (0) means no flag set.
    /// </summary>
    [Flags]
    public enum CommonNativeControls : int
    {
        /// <summary>
        /// Nothing established yet.
        /// </summary>
        Undefined = 0,
        /// <summary>
        /// Browser for HTML visualization.
        /// </summary>
        Browser = 1,
        /// <summary>
        /// IE control for HTML visualizations.
        /// </summary>
        IE = 2,
    }

    /// <summary>
    /// Identifies the configuration values sent with a 'SetConfigValue' command
    /// </summary>
    internal enum ConfigTag : ushort
    {
        /// <summary>
        /// Size factor for kinetic scrolling.
        /// </summary>
        KineticScrollingSizeFactor = 1,
        /// <summary>
        /// Damping for kinetic scrolling.
        /// </summary>
        KineticScrollingDamping = 2,
        /// <summary>
        /// Touch scrolling outside of an element.
        /// </summary>
        TouchScrollingOutsideElem = 3,
        /// <summary>
        /// Reduction of the font size.
        /// </summary>
        FontSizeReduction = 4,
        /// <summary>
        /// The encoding is UTF-8.
        /// </summary>
        EncodingIsUtf8 = 8,
    }

    /// <summary>
    /// Identifies event tags
    /// </summary>
    internal enum EventTags : int
    {
        /// <summary>
        /// Return pressed in an edit box.
        /// </summary>
        EditboxReturn = 512,
        /// <summary>
        /// Tooltip must be invalidated.
        /// </summary>
        InvalidateTooltip = 513,
        /// <summary>
        /// Result of a native control method call.
        /// </summary>
        CallNativeContolMethodResult = 515,
        /// <summary>
        /// Result of a 'MeasureString' command.
        /// </summary>
        MeasureStringResult = 518,
        /// <summary>
        /// Result of a 'MeasureString2' command.
        /// </summary>
        MeasureString2Result = 519,
        /// <summary>
        /// Result of a 'FileStreamingDialog' command.
        /// </summary>
        FileStreamingDialogResult = 529,
    }
    
    /// <summary>
    /// Defines the types of an execute command.
    /// </summary>
    public enum ExecuteCommandType : int
    {
        /// <summary>
        /// To start a process using ShellExecuteEx
        /// The semicolon-separated list of parameters contains at least one parameter for the file to be called
        /// In case of a document URL/directory name file the appropriate application will be called, e.g. Desktop, DirDomain/dir_name
        /// </summary>
        EC_START_PROCESS,
        /// <summary>
        /// To start the process with a hidden verb
        /// The semicolon-separated list of parameters contains at least one parameter for the file to be called
        /// In case of a document URL/directory name file the appropriate application will be called, e.g. Desktop, DirDomain/dir_name
        /// </summary>
        EC_PRINT
    }

    /// <summary>
    /// Enumeration specifying an option passed in <see cref="NativeControlParam"/> struct.
    /// </summary>
    public enum CallNativeControlMethodFlags : int
    {
        /// <summary>
        /// The corresponding method is not expecting any result.
        /// </summary>
        CNCMF_WITHOUT_RESULT = 1,
        /// <summary>
        /// The method is expecting a result int <see cref="NativeControlParam"/> structure.
        /// </summary>
        CNCMF_WITH_RESULT = 2
    }

    /// <summary>
    /// Possible options for showing a native control.
    /// </summary>
    public enum ShowNativeControlFlags : int
    {
        /// <summary>
        /// Show the native control.
        /// </summary>
        SNCF_SHOW = 1,
        /// <summary>
        /// Hide the native control.
        /// </summary>
        SNCF_HIDE = 2
    }

    /// <summary>
    /// Structure passed as a parameter when a native control method is called by the server
    /// </summary>
    public struct NativeControlParam
    {
        /// <summary>
        /// This is the type of the parameter <see cref="obj"/>
        /// </summary>
        public uint dwType;
        /// <summary>
        /// This is the size of the parameter <see cref="obj"/>
        /// </summary>
        public uint dwSize;
        /// <summary>
        /// Flags of the native control paramter. See <see cref="CallNativeControlMethodFlags"/>
        /// </summary>
        public uint dwFlags;
        /// <summary>
        /// Is <see cref="obj"/> valid? This is not used at all
        /// </summary>
        public bool bValid;
        /// <summary>
        /// The actual parameter o be passed in as a param.
        /// </summary>
        public object obj;
    }

    /// <summary>
    /// Specifies scaling behaviour.
    /// </summary>
    public enum DrawImageFlags : int
    {
        /// <summary>
        /// Preserves the aspect ratio of the imagem so it's drawn proportionally.
        /// </summary>
        DBF_ISOTROPIC =       0x0001,
        /// <summary>
        /// Image is stretched to the dimensions specified.
        /// </summary>
        DBF_ANISOTROPIC =     0x0002,
        /// <summary>
        /// Fixed size to block size, no scaling will be applied.
        /// </summary>
        DBF_FIXED =           0x0004,
        /// <summary>
        /// Will draw a frame rectangle around the image with the defined line color. No performance boost using this flag.
        /// </summary>
        DBF_SHOWFRAME =       0x0008,
        /// <summary>
        /// Will clips the image to the bounding box, specified by the width and height.
        /// </summary>
        DBF_CLIPFRAME =       0x0010,
        /// <summary>
        /// Uses a specified color (mask color) as a mask and will draw the image as translucent.
        /// </summary>
        DBF_TRANSPARENT =     0x0020,
        /// <summary>
        /// Horizontal alignment: Left, adjust the left edge of the image to the left edge of the block rectangle.
        /// </summary>
        DBF_LEFT =            0x0040,
        /// <summary>
        /// Horizontal alignment: Horizontal center, center the image horizontally within the block.
        /// </summary>
        DBF_HCENTER =         0x0080,
        /// <summary>
        /// Horizontal alignment: Right, adjust the right edge of the image to the right edge of the block.
        /// </summary>
        DBF_RIGHT =           0x0100,
        /// <summary>
        /// Vertical alignment: Top, adjust the top edge of the image to the top edge of the block.
        /// </summary>
        DBF_TOP =             0x0200,
        /// <summary>
        /// Vertical alignment: Vertical center, center the image vertically within the block.
        /// </summary>
        DBF_VCENTER =         0x0400,
        /// <summary>
        /// Vertical alignment: Bottom, adjust the bottom edge of the image to the bottom edge of the block.
        /// </summary>
        DBF_BOTTOM =          0x0800
    };

    /// <summary>
    /// Specifies the behavior of text rendering.
    /// </summary>
    public enum DrawTextFlags : int
    {
        /// <summary>
        /// Sets the horizontal text alignment to "Left".
        /// </summary>
        DTF_LEFT =            0x0000, // left align = 0 !
        /// <summary>
        /// Sets the vertical text alignment to "Top".
        /// </summary>
        DTF_TOP =             0x0000, // top align = 0 !
        /// <summary>
        /// Sets the horizontal text alignment to "Centered".
        /// </summary>
        DTF_HCENTER =         0x0001,
        /// <summary>
        /// Sets the horizontal text alignment to "Right".
        /// </summary>
        DTF_RIGHT =           0x0002,
        /// <summary>
        /// Sets the vertical text alignment to "Centered".
        /// </summary>
        DTF_VCENTER =         0x0004,
        /// <summary>
        /// Sets the vertical text alignment to "Bottom".
        /// </summary>
        DTF_BOTTOM =          0x0008,
        /// <summary>
        /// Possible performance boost: The text will shrink as large as possible without exceeding the block boundaries.
        /// </summary>
        DTF_AUTO_SHRINK_TEXT =0x0010,
        /// <summary>
        /// Possible performance boost: Calculates the resulting text position, but no rendering takes place.
        /// </summary>
        DTF_CALCULATE_RESULTING_POSITION = 0x0020,
        /// <summary>
        /// Possible performance boost: Draws the text relative to the previous text position. This flag can only be used in combination with the flag DTF_CALCULATE_RESULTING_POSITION or DTF_SAVE_PREVIOUS_POSITION.
        /// If the relative flag is set, top and left columns are x and y columns (!).
        /// </summary>
        DTF_DRAW_RELATIVE =   0x0040,
        /// <summary>
        /// Allows text rotation anticlockwise, rotation angle is 90 ° / 180 ° / 270 °.
        /// </summary>
        DTF_ROTATE =          0x0080,
        /// <summary>
        /// Enables line break feed. Text will be written into new lines.
        /// </summary>
        DTF_LINEBREAK =       0x0100,
        /// <summary>
        /// Adds ellipsis to the end of text (in case of automatic line wrapping or if the text does not fit into the block).
        /// </summary>
        DTF_ELLIPSIS =        0x0200,
        /// <summary>
        /// Possible performance boost: Saves the resulting text position as the new previous position.
        /// </summary>
        DTF_SAVE_PREVIOUS_POSITION = 0x0400,
        /// <summary>
        /// Possible performance boost: Uses the above saved previous position instead of the definition made in VisuElem. If the relative flag is set, top and left columns are x and y columns (!). This flag can not be used in context with DTF_DRAW_RELATIVE.
        /// </summary>
        DTF_USE_PREVIOUS_POSITION = 0x0800,
        /// <summary>
        /// May only be used in combination with the flag DTG_CALCULATE_RESULTING_POSITION, for example, in methods TxtMeasure or FindCursorPos.
        /// If set, the method will no longer modify the values for the length, width of the passed RECT structure.
        /// </summary>
        DTF_DONT_MODIFY_TEXT_RECT = 0x2000
    };

}
