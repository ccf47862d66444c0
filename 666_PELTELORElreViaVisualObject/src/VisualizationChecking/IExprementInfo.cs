/*
 * Describes one expression or statement used in visualization checking: its position as a 64-bit
 * value, a 16-bit length, the text, whether it is a statement, and its context.
 */
using System;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.VisualizationChecking
{
    interface IExprementInfo
    {
        Int64 Position { get; }
        Int16 PositionLength { get; }
        String Exprement { get; }
        Boolean IsStatement { get; }
        IVisualizationExprementContext ExprementContext { get; }
    }
}
