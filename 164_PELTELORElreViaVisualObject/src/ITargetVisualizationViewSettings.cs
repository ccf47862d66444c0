/*
 * Target visualization view settings: start visualization, update rate, communication buffer size,
 * best-fit flag, client size mode and client size.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
    [ReleasedInterface("VisualObject", null, null)]
	public interface ITargetVisualizationViewSettings
	{
		String StartVisu { get; set; }

		Int32 UpdateRate { get; set; }

		int CommBufferSize { get; set; }

		Boolean BestFit { get; set; }

		VisualClientSizeMode ClientSizeMode { get; set; }

		Size ClientSize { get; set; }
	}
}
