/*
 * Reaches the host's engine, its frame and the frame's Windows form by reflection over the system
 * instances. It exposes the frame as an IWinFormWrapper, wrapping a plain Form when the frame is
 * not a wrapper itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;

namespace ELREVIA.ComponentModelWin.LegacyHacks
{
	internal static class SystemInstances
	{
		private static IEnumerable<object> AllSystemInstances
		{
			get { return ComponentManager.Singleton.InstanceFactory.GetAllSystemInstances(); }
		}

		public static object Engine { get { return s_engine.Value; } }
		/// <summary>
		/// Resolved once, on first use, as the first system instance whose type implements an
		/// interface matched by its full-name string. When none matches, the null is cached for
		/// good.
		/// </summary>
		private static readonly Lazy<object> s_engine = new Lazy<object>(() => AllSystemInstances.FirstOrDefault(si => si.GetType().GetInterfaces().FirstOrDefault(itf => itf.FullName == "PELTELOR.ElreVia.Core.IEngine") != null));

		public static object Frame { get { return Engine?.GetType()?.GetProperty("Frame")?.GetMethod?.Invoke(Engine, null); } }

		public static Form Form { get { return Frame?.GetType()?.GetProperty("Form")?.GetMethod?.Invoke(Frame, null) as Form; } }

		public static IWinFormWrapper FrameForm
		{
			get
			{
				// The wrapper is rebuilt only when the Frame reference changes. While Frame and
				// s_lastFrame are both null, the cached null is returned.
				if (Frame != s_lastFrame)
				{
					s_lastFrame = Frame;
					if (Frame is IWinFormWrapper)
					{
						s_frameForm = (IWinFormWrapper)Frame;
					}
					else if (Form != null)
					{
						s_frameForm = new DefaultWinFormWrapper(Form);
					}
					else
					{
						s_frameForm = null;
					}
				}
				return s_frameForm; 
			}
		}

		private static object s_lastFrame = null;
		private static IWinFormWrapper s_frameForm = null;
	}
}
