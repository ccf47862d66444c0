/*
 * Changes the mouse cursor of the online view. The constructor reads a 16-bit cursor code, and
 * Execute maps it to a Windows Forms cursor and assigns it to the renderer's control. Renderers
 * that are not IOnlineEditorRenderer2, or whose Control is null, keep their cursor.
 */
namespace PELTELOR.ElreVia.VisualPaintCommands
{
	#region Using directives
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using PELTELOR.ElreVia;
	using PELTELOR.ElreVia.Core.Objects;
  using PELTELOR.ElreVia.VisualEditor;
  using PELTELOR.ElreVia.Core.Components;
  using PELTELOR.ElreVia.Core;
	#endregion

	[TypeGuid("{DE66EB58-B10B-43e4-A1D9-168BE69438C0}")]
	[StorageVersion("3.3.0.0")]//2.9.1
	public class SetCursorCommand : CommandBase
	{
		[DefaultDuplication(DuplicationMethod.Copy)]
	  private UInt16 m_usCursor;

		public SetCursorCommand()
		{
		}

		public SetCursorCommand(ReadHelper rh)
		{
		  m_usCursor = rh.ReadWord();
		}

    private Cursor GetCursor(UInt16 usCursor)
    {
      Cursor cursor = Cursors.Arrow;

      // Codes 0 and 2 both give Hand, while 1 and any code above 13 give Arrow.
      switch(usCursor)
      {
        case 0: cursor = Cursors.Hand; break;
        case 1: cursor = Cursors.Arrow; break;			/* default */
        case 2: cursor = Cursors.Hand; break;
        case 3: cursor = Cursors.WaitCursor; break;
        case 4: cursor = Cursors.IBeam; break;
        case 5: cursor = Cursors.Cross; break;
        case 6: cursor = Cursors.Help; break;
        case 7: cursor = Cursors.HSplit; break;
        case 8: cursor = Cursors.VSplit; break;
        case 9: cursor = Cursors.SizeNWSE; break;
        case 10: cursor = Cursors.SizeNESW; break;
        case 11: cursor = Cursors.SizeWE; break;
        case 12: cursor = Cursors.SizeNS; break;
        case 13: cursor = Cursors.SizeAll; break;
        default: cursor = Cursors.Arrow; break;
      }
      return cursor;
    } 

		public override void Execute(Graphics g, IVisualEditorRenderer rend)
		{
      //cursor commands are only for the online visualization
      IOnlineEditorRenderer2 obj = rend as IOnlineEditorRenderer2;
      if (obj != null)
      {
        // view can't handle null cursors...
        if (obj.Control != null)
        {
          // GetCursor never returns null, because every code, unknown ones included, maps to a
          // stock cursor.
          obj.Control.Cursor = GetCursor(m_usCursor);
        }
      }
      return;
		}

		[DefaultSerialization("Cursor")]
		[StorageVersion("3.3.0.0")]//2.9.1
		[DefaultDuplication(DuplicationMethod.Copy)]
		protected UInt16 Cursor
		{
		  get
		  {
		    return m_usCursor;
		  }
		  set
		  {
		    m_usCursor = value;
		  }
		}

		public override string ToString()
		{
			return "SetCursorCommand:\n\tCursor: " + m_usCursor.ToString();
		}
	}
}
