// The paint command contracts of PELTELOR.ElreVia.VisualPaintCommands that no part declares, written from their
// implementing classes in this part and their callers (the visual element model 662/663, the visual editor 661, the
// visual object 666). Only the members that the callers use.
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualEditor;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
   /// <summary>A paint command: draws itself on a graphics through the visual editor's renderer.</summary>
   [ReleasedInterface]
   public interface IVisualPaintCommand
   {
      void Execute(Graphics g, IVisualEditorRenderer rend);
   }

   /// <summary>A paint command that draws a shape (rectangle, ellipse, polygon, pie).</summary>
   [ReleasedInterface]
   public interface IVisualPaintCommand2 : IVisualPaintCommand
   {
      IShape Shape { get; }
   }

   /// <summary>A paint command that marks an area of the visualization to be painted again.</summary>
   [ReleasedInterface]
   public interface IVisualInvalidateCommand : IVisualPaintCommand
   {
      // Invalidates on the renderer what the command names (its implementers, the invalidate-rectangle and close-tooltip
      // commands, hold it; the visual editor's online renderer, 661, calls it).
      void ExecuteInvalidate(IVisualEditorRenderer rend);
   }

   /// <summary>An offline paint command that can be moved and scaled with its element.</summary>
   [ReleasedInterface]
   public interface IOfflinePositionablePaintCommand
   {
      Rectangle SurroundingRectangle { get; }

      void Scale(Point ptRef, double x, double y);

      void Offset(int x, int y);
   }

   /// <summary>A paint command that draws an image of the image pool.</summary>
   [ReleasedInterface]
   public interface IDrawImageCommand : IVisualPaintCommand
   {
      /// <summary>The id of the image in its image pool.</summary>
      string GetImageID();
   }

   /// <summary>The offline paint commands of one element, kept as one stream.</summary>
   [ReleasedInterface]
   public interface IOfflinePaintCommandStream
   {
      // Executes the stream's commands on the renderer (the visual editor's offline renderer, 661, calls it; its
      // OfflinePaintCommandStream holds it).
      void Execute(Graphics g, IVisualEditorRenderer rend);
   }

   /// <summary>An offline paint command stream whose commands can be set.</summary>
   [ReleasedInterface]
   public interface IAssignableOfflinePaintCommandStream
   {
      void SetCommands(IVisualPaintCommand[] commands);
   }

   /// <summary>Creates a paint command from its bytes in the command stream.</summary>
   [ReleasedInterface]
   public interface IVisualPaintCommandFactoryEx
   {
      IVisualPaintCommand CreateCommand(byte[] data, bool bIntelByteOrder, uint dwLen);
   }

   /// <summary>The factory of online paint commands (as the runtime sends them).</summary>
   [ReleasedInterface]
   public interface IOnlinePaintCommandFactoryEx : IVisualPaintCommandFactoryEx
   {
   }

   /// <summary>The factory of offline paint commands (drawn in the editor).</summary>
   [ReleasedInterface]
   public interface IOfflinePaintCommandFactory
   {
      IVisualPaintCommand CreateDrawBitmap(string stBitmapId, Rectangle rect, uint dwImageFlags, uint dwTransparentColor, byte[] horiFact, byte[] vertFact);
   }

   [ReleasedInterface]
   public interface IOfflinePaintCommandFactoryEx : IOfflinePaintCommandFactory, IVisualPaintCommandFactoryEx
   {
   }

   [ReleasedInterface]
   public interface IOfflinePaintCommandFactoryEx2 : IOfflinePaintCommandFactoryEx
   {
      IVisualPaintCommand CreateDrawHTML5Control(Rectangle rect, Bitmap bitmap = null);
   }

   [ReleasedInterface]
   public interface IOfflinePaintCommandFactoryEx3 : IOfflinePaintCommandFactoryEx2
   {
   }

   /// <summary>A buffer of paint commands as the runtime sends them: the bytes, their count and byte order.</summary>
   [ReleasedInterface]
   public interface IPaintCommandBuffer
   {
      byte[] Data { get; }

      int CommandCount { get; }

      bool IntelByteOrder { get; }
   }

   /// <summary>Reads the paint commands of a command buffer.</summary>
   [ReleasedInterface]
   public interface ICommandReaderUtility
   {
      void Initialize(IPaintCommandBuffer cmdBuffer);

      IVisualPaintCommand[] ReadOnlineCommands();

      IOfflinePaintCommandStream ReadOfflineCommands();
   }

   [ReleasedInterface]
   public interface ICommandReaderUtility2 : ICommandReaderUtility
   {
      byte[] ReadOfflineBuffer();
   }

   /// <summary>A shape that the generated code declares as variables.</summary>
   [ReleasedInterface]
   public interface IShape
   {
      IShapeVariableToDeclare Variable { get; }

      int CountVariablesToDeclare { get; }

      void Initialize(int iUniqueIndex);

      IShapeVariableToDeclare OptionalHelperVariable { get; }
   }

   /// <summary>A shape given by a rectangle.</summary>
   [ReleasedInterface]
   public interface IRectangularShape
   {
      Rectangle Rectangle { get; set; }
   }

   /// <summary>A variable that a shape declares: its name, type and initialization.</summary>
   [ReleasedInterface]
   public interface IShapeVariableToDeclare
   {
      string VariableName { get; }

      string Type { get; }

      string Initialization { get; }
   }

   /// <summary>Breaks the lines of a text.</summary>
   [ReleasedInterface]
   public interface ILinebreakProcessor
   {
      string ProcessLinebreaks(string stString, bool bReplaceEscapeSequences);
   }

   /// <summary>Maps the text flags of the paint commands to string formats and font styles.</summary>
   [ReleasedInterface]
   public interface ITextPropertiesService
   {
      StringFormat DetermineStringFormat(uint dwAlignmentCombination);

      FontStyle DetermineFontStyle(uint dwFlags);
   }

   /// <summary>The kinds of a polygon paint command (the names give their values).</summary>
   public enum PolygonTypes : ushort
   {
      _0_POLYGON = 0,
      _1_POLYLINE = 1,
      _2_BEZIERLINE = 2,
   }

   /// <summary>Font style bits that System.Drawing.FontStyle has no member for (and its own four).</summary>
   [System.Flags]
   public enum FontStyleFlags : uint
   {
      None = 0,
      Italic = 0x0001,
      Bold = 0x0002,
      Underline = 0x0004,
      Strikeout = 0x0008,
      SubScript = 0x0010,
      SuperScript = 0x0020,
      LineHeightDependOnFontSize = 0x0040,
      // The generated visualization's (671) names: the regular style (no flag) and the anti-aliasing kinds (bits of their own)
      Regular = None, NoAntiAliasing = 0x0080, AntiAliasingCT = 0x0100,
      // The font weights, the struck-out, inverted and flashing styles the visual editor's font editors (661) set
      Light = 0x0200, Medium = 0x0400, Black = 0x0800, CrossedOut = Strikeout,
      Inverted = 0x1000, FlashInverted = 0x2000, FlashHidden = 0x4000,
      // The additional font styles the visual object (666) carries into the runtime's font style: abbreviated text and the
      // top and bottom clipping of a text. No file gives their numbers: bits no member uses. The runtime's style is a
      // ushort, so Utilities.ConvertFontStyle keeps only the first of them there.
      AbbreviatedText = 0x8000, TopClipping = 0x10000, BottomClipping = 0x20000
   }
}

// Named in using lines only.
namespace PELTELOR.ElreVia.VisualPaintCommands.Storage { public static class NamespaceDoc { } }
