using System.Windows.Forms;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisualObject;
using Xunit;

namespace VisualEditor.Tests
{
   public class OnlineKeyMappingTests
   {
      /// <summary>In online mode the editor hands a typed key to the visualization as the hotkey code and modifiers
      /// the visualization's hotkeys use: digits and letters by their offset, the others by name; a key with no
      /// hotkey code gives 0, modifiers other than Alt, Ctrl and Shift are dropped.</summary>
      [Fact]
      public void TypedKeysMapToTheVisualizationsHotkeyCodesAndModifiers()
      {
         Assert.Equal((uint)HotkeysKeyCode.Num_0 + 7, OnlineKeyMapping.MapKey(Keys.D7));
         Assert.Equal((uint)HotkeysKeyCode.Char_A + 16, OnlineKeyMapping.MapKey(Keys.Q));
         Assert.Equal((uint)HotkeysKeyCode.F5, OnlineKeyMapping.MapKey(Keys.F5));
         Assert.Equal((uint)HotkeysKeyCode.Numpad3, OnlineKeyMapping.MapKey(Keys.NumPad3));
         Assert.Equal((uint)HotkeysKeyCode.Return, OnlineKeyMapping.MapKey(Keys.Return));
         Assert.Equal(0u, OnlineKeyMapping.MapKey(Keys.Apps));

         Assert.Equal((uint)(HotkeyModifiers.Control | HotkeyModifiers.Shift), OnlineKeyMapping.MapModifieres(Keys.Control | Keys.Shift | Keys.LWin));
         Assert.Equal((uint)HotkeyModifiers.Alt, OnlineKeyMapping.MapModifieres(Keys.Alt));
      }
   }
}
