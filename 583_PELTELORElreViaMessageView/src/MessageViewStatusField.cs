/*
 * Draws a status-bar field showing the last build's error and warning counts and an icon for the
 * precompile result, and opens the message view when the field is double-clicked. Draw and
 * NeedsRedraw both call GetCounters, which reads the compiler and precompile message categories
 * from the message storage. Draw stores the counts in the _current fields, and NeedsRedraw
 * compares a fresh count against them, so a redraw is reported only when something changed. The
 * field width is measured on the first Draw; until then Width reports 120. ToolTipText scans the
 * precompile messages again to describe the one with the lowest severity value.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.MessageView
{
	[TypeGuid("{667B60A8-A00F-4DD7-AF54-AF3B7582E3CF}")]
	public class MessageViewStatusField : IOwnerDrawnStatusField, IStatusField, IHasToolTip
	{
		public void Draw(Graphics g, Rectangle rect)
		{
			// Writing into the fields here is what NeedsRedraw later compares against.
			GetCounters(out _currentNumberOfErrors, out _currentNumberOfWarnings, out _currentPrecompileSeverity);
				
			using (Font _fontBold = new Font(SystemFonts.DialogFont, FontStyle.Bold))
			{
				string sLastBuild = Strings.LastBuild;
				int nWidthLastBuild = TextRenderer.MeasureText(sLastBuild, SystemFonts.DialogFont).Width;
				
				string sPrecompile = Strings.Precompile;
				int nWidthPrecompile = TextRenderer.MeasureText(sPrecompile, SystemFonts.DialogFont).Width;
				// The width is fixed once from bold "XXXXX" placeholders, leaving room for
				// five-character counts, and reused by Width afterwards.
				if (_width < 0)
				{
					int nWidthXXXXX = TextRenderer.MeasureText("XXXXX", _fontBold).Width;
					
					// Four 16-pixel slots: the error icon, the warning icon, the gap before the
					// precompile label, and the severity icon at the end.
					_width = nWidthLastBuild + 16 + nWidthXXXXX + 16 + nWidthXXXXX + 16 + nWidthPrecompile + 16;
				}
				
				string sErrors = string.Format("{0}", _currentNumberOfErrors);
				// A non-zero count is measured in bold because it is drawn in bold, so the advance
				// of x matches the drawn text.
				int nWidthErrors = TextRenderer.MeasureText(sErrors, _currentNumberOfErrors > 0 ? _fontBold : SystemFonts.DialogFont).Width;

				string sWarnings = string.Format("{0}", _currentNumberOfWarnings);
				int nWidthWarnings = TextRenderer.MeasureText(sWarnings, _currentNumberOfWarnings > 0 ? _fontBold : SystemFonts.DialogFont).Width;

				int nContentWidth = nWidthLastBuild + 16 + nWidthErrors + 16 + nWidthWarnings + 16 + nWidthPrecompile + 16;
				
				// Centers the content in the rectangle; for example, a rect 200 wide with content
				// 160 wide gives an offset of 20. The vertical offset assumes a 16-pixel row, the
				// icon height used throughout.
				int horAdjust = (rect.Width - nContentWidth) / 2;
				int verAdjust = (rect.Height - 16) / 2;

				int x = rect.Left + horAdjust;
				int y = rect.Top + verAdjust;

				TextRenderer.DrawText(g, sLastBuild, SystemFonts.DialogFont, new Point(x, y), SystemColors.ControlText);
				x += nWidthLastBuild;

				g.DrawIcon(s_errorIcon, x, y);
				x += 16;
				
				TextRenderer.DrawText(g, sErrors, _currentNumberOfErrors > 0 ? _fontBold : SystemFonts.DialogFont, new Point(x, y), SystemColors.ControlText);
				x += nWidthErrors;

				g.DrawIcon(s_warningIcon, x, y);
				x += 16;

				TextRenderer.DrawText(g, sWarnings, _currentNumberOfWarnings > 0 ? _fontBold : SystemFonts.DialogFont, new Point(x, y), SystemColors.ControlText);
				x += nWidthWarnings;

				// This gap is the third 16-pixel slot in the width formula and separates the
				// warning count from the precompile label.
				x += 16;
				TextRenderer.DrawText(g, sPrecompile, SystemFonts.DialogFont, new Point(x, y), SystemColors.ControlText);
				x += nWidthPrecompile;
				
				// FatalError and Error share the error icon. None and any other value show the OK
				// icon.
				switch (_currentPrecompileSeverity)
				{
					case Severity.FatalError:
					case Severity.Error:
						g.DrawIcon(s_errorIcon, x, y);
						break;
					case Severity.Warning:
						g.DrawIcon(s_warningIcon, x, y);
						break;
					default:
						g.DrawIcon(s_okIcon, x, y);
						break;
				}
			}
		}

		public bool NeedsRedraw
		{
			get
			{
				int errors, warnings;
				Severity precompile;

				GetCounters(out errors, out warnings, out precompile);
				
				// The fields start at -1, so the first check after construction always reports a
				// change.
				return _currentNumberOfErrors != errors || _currentNumberOfWarnings != warnings || _currentPrecompileSeverity != precompile;
			}
		}

		public Color ForeColor
		{
			get { return SystemColors.Control; }
		}

		public Color BackColor
		{
			get { return SystemColors.ControlText; }
		}

		public int Width
		{
			// Falls back to 120 until the first Draw has measured the real width.
			get { return _width >= 0 ? _width : 120; }
		}

		public bool Visible
		{
			get { return true; }
		}

		public ICommand DoubleClickCommand
		{
			// A new command instance is built on each access.
			get { return new DoubleClickCommandImpl(); }
		}

		[TypeGuid("{C68C34E5-E785-4A83-8C66-2D1EBC96B6E9}")]
		public class DoubleClickCommandImpl : IStandardCommand, ICommand, IHasConditionalVisibility
		{
			private static readonly Guid GUID_VIEWCOMMANDCATEGORY =
				new Guid("{7550CC92-8A35-4635-A6A8-7B1882215928}");

			public string[] CreateBatchArguments()
			{
				return new string[0];
			}

			public void AddedToUI()
			{
			}

			public void RemovedFromUI()
			{
			}

			public Guid Category
			{
				get { return GUID_VIEWCOMMANDCATEGORY; }
			}

			public string Name
			{
				get { return APEnvironment.Engine.ResourceManager.GetString(typeof (Strings), "ShowMessageView"); }
			}

			public string Description
			{
				get { return string.Empty; }
			}

			public string ToolTipText
			{
				get { return string.Empty; }
			}

			public Icon SmallIcon
			{
				get { return null; }
			}

			public Icon LargeIcon
			{
				get { return null; }
			}

			public bool Enabled
			{
				get { return true; }
			}

			public bool IsVisible(bool bContextMenu)
			{
				// The command is offered everywhere except in context menus.
				return !bContextMenu;
			}

			public string[] BatchCommand
			{
				get { return new string[0]; }
			}

			public void ExecuteBatch(string[] arguments)
			{
				if (arguments == null)
					throw new ArgumentNullException("arguments");

				// The command takes no arguments, so any argument count other than zero is
				// rejected.
				if (arguments.Length != 0)
					throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

				// Without a frame there is no UI to open the view in, so the command refuses to
				// run non-interactively.
				if (APEnvironment.Engine.Frame == null)
					throw new BatchInteractiveException(BatchCommand);

				IView view;
				// When the frame supports IFrame9, its three-argument OpenView is used; otherwise
				// the two-argument form is called.
				IFrame9 frame = APEnvironment.Engine.Frame as IFrame9;
				if (null != frame)
				{
					view = frame.OpenView(GUID_MESSAGEVIEWFACTORY, null, true);
				}
				else
				{
					view = APEnvironment.Engine.Frame.OpenView(GUID_MESSAGEVIEWFACTORY, null);
				}
				if (null != view)
 	 				APEnvironment.Engine.Frame.ActiveView = view;

				// The category is selected only when the opened view is a MessageView; a null view
				// skips both activation and selection.
				MessageView mymessageview = view as MessageView;
				if (null != mymessageview)
				{
					mymessageview.SelectCategory(APEnvironment.CompilerMessageCategory);
				}
			}

			public bool Hidden
			{
				get { return true; }
			}
		}

		/// <summary>
		/// The -1 sentinels mean that nothing has been drawn yet.
		/// </summary>
		private int _currentNumberOfErrors = -1;
		private int _currentNumberOfWarnings = -1;
		private Severity _currentPrecompileSeverity = Severity.None;
		private int _width = -1;

		private static readonly Guid GUID_MESSAGEVIEWFACTORY = new Guid("{0EABD42C-7E07-400b-A13F-644ED86551BC}");

		private static readonly Icon s_errorIcon = APEnvironment.Engine.ResourceManager.GetIcon(typeof (MessageViewStatusField),
			"PELTELOR.ElreVia.MessageView.Resources.Error.ico");
		private static readonly Icon s_warningIcon = APEnvironment.Engine.ResourceManager.GetIcon(typeof (MessageViewStatusField),
			"PELTELOR.ElreVia.MessageView.Resources.Warning.ico");
		private static readonly Icon s_okIcon = APEnvironment.Engine.ResourceManager.GetIcon(typeof (MessageViewStatusField),
			"PELTELOR.ElreVia.MessageView.Resources.OK.ico");
		
		/// <summary>
		/// Counts Error and FatalError as errors and Warning as warnings; other severities are
		/// ignored. The precompile result is the smallest underlying severity value among the
		/// precompile messages, or None when there are none.
		/// </summary>
		private static void GetCounters(out int errors, out int warnings, out Severity precompileSeverity)
		{
			errors = 0;
			warnings = 0;
			precompileSeverity = Severity.None;
			IMessage[] messages = APEnvironment.MessageStorage.GetMessages(APEnvironment.CompilerMessageCategory);
			if (messages != null)
			{
				foreach (IMessage message in messages)
				{
					switch (message.Severity)
					{
						case Severity.Error:
						case Severity.FatalError:
							errors++;
							break;
						case Severity.Warning:
							warnings++;
							break;
					}
				}
			}
			messages = APEnvironment.MessageStorage.GetMessages(APEnvironment.PreCompileMessageCategory);
			if (messages != null)
			{
				foreach (IMessage message in messages)
				{
					// None doubles as "not yet set", so the first message's severity is taken as
					// is.
					if (precompileSeverity == Severity.None)
					{
						precompileSeverity = message.Severity;
					}
					else
					{
						// Casting to uint makes the comparison use the enum's underlying numeric
						// value.
						precompileSeverity = (Severity) Math.Min((uint)message.Severity, (uint)precompileSeverity);
					}
				}
			}
		}

		public string ToolTipText
		{
			get
			{
				LStringBuilder sb = new LStringBuilder();

				sb.AppendLine(Strings.DoubleClickToActivateMessagesView);
				sb.AppendLine();
				sb.AppendLine(Strings.Precompile);

				// This uses the same lowest-value rule as GetCounters, but keeps the message
				// itself so it can be described. Because the comparison is strict, ties keep the
				// earlier message.
				IMessage worstPrecompileMessage = null;
				IMessage[] messages = APEnvironment.MessageStorage.GetMessages(APEnvironment.PreCompileMessageCategory);
				if (messages != null)
				{
					foreach (IMessage message in messages)
					{
						// severity lower = worse severity -> if we find a worse one, take it
						if (worstPrecompileMessage == null)
							worstPrecompileMessage = message;
						else if (((uint) message.Severity) < (uint) worstPrecompileMessage.Severity)
							worstPrecompileMessage = message;
					}
				}

				if (worstPrecompileMessage != null)
				{
					MessageItem item = new MessageItem(worstPrecompileMessage);
					// The description column holds a label-and-icon cell, so only its label text
					// is used here.
					string nameEntry = (string) ((IconLabelTreeTableViewCellData) item.GetValue(MessageItem.COLUMNINDEX_DESCRIPTION)).Label;
					string nameSource = (string) item.GetValue(MessageItem.COLUMNINDEX_PROJECT);
					string nameObject = (string) item.GetValue(MessageItem.COLUMNINDEX_OBJECT);

					const int maxLengthMessage = 128;
					const string suffix = "...";
					// A 200-character description becomes its first 128 characters plus "...", 131
					// characters in total.
					if (nameEntry.Length > maxLengthMessage)
						nameEntry = string.Concat(nameEntry.Substring(0, maxLengthMessage), suffix);

					string message2;
					// The project and object are appended only when both are non-empty; otherwise
					// only the description is shown.
					if (!(nameSource == string.Empty || nameObject == string.Empty))
						message2 = string.Format("{0} ({1}, {2})", nameEntry, nameSource, nameObject);
					else
						message2 = nameEntry;
					sb.AppendLine(message2);
				}
				else
				{
					// This line is reached only when there are no precompile messages at all.
					sb.AppendLine("OK");
				}

				return sb.ToString();
			}
		}
	}
}
