/*
 * Extends the edit-box command with one extra flags word read after the base fields. Bit 0x1 masks
 * the input with '*', and bit 0x2 makes the initial value and the committed text UTF-16 in place
 * of the default encoding.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
	[TypeGuid("{3B864E4B-8E62-409d-B6A1-FA415D8D7521}")]
	[StorageVersion("3.3.0.0")]
	public class OpenEditControlWithFlagsCommand : OpenEditControlCommand
	{
		#region Specific for OpenEditControlWithFlagsCommand
		
		private readonly Boolean _bPassword;
		private readonly Boolean _bWString;
		
		#endregion
		
		public OpenEditControlWithFlagsCommand() : base()
		{
			
		}
		
		public OpenEditControlWithFlagsCommand(ReadHelper rh) : base(rh)
		{
			// Read after the base constructor, so this word must follow all base fields in the
			// stream.
			ushort flags = rh.ReadWord();
			_bPassword = ((flags & 0x1) == 0x1);
			_bWString = ((flags & 0x2) == 0x2);
		}
		
		#region OpenEditControlCommand
		
		protected override char PasswordChar {
			get { if (_bPassword) return '*'; else return base.PasswordChar; }
		}
		
		protected override bool IsWString {
			get { return _bWString; 
			}
		}
		
		#endregion
	}
}
