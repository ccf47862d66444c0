using System;

// The generated visualization's own types that its interfaces name and no part declares, written from their callers:
// the interfaces here only pass them on, so they hold no members; those that 671 reads come with it.
namespace PELTELOR.ElreVia.VisuGenerated
{
    /// <summary>A point of the visu library (VISU_STRUCT_POINT); IVisuStructPoint2 adds its coordinates.</summary>
    public interface IVisuStructPoint
    {
    }

    /// <summary>A rectangle of the visu library (VISU_STRUCT_SIMPLE_RECTANGLE); IVisuStructSimpleRectangle2 adds its corners.</summary>
    public interface IVisuStructSimpleRectangle
    {
    }

    public interface IVisuStructFont
    {
    }

    public interface IVisuStructTextProperties
    {
    }

    public interface IVisuStructElementTexts
    {
    }

    public interface IVisuStructDynamicTexts
    {
    }

    public interface IVisuStructElementLook
    {
    }

    public interface IVisuStructEvent
    {
    }

    /// <summary>The system time of the run-time (SysTimeRtc); ISysTimeDate3 reads what ISysTimeDate sets.</summary>
    public interface ISysTimeDate2 : ISysTimeDate
    {
    }

    public interface IAssignment
    {
    }

    public interface IAssignmentsBundle
    {
    }

    public interface IAssignmentTools
    {
    }

    public interface IElementErrorHandling
    {
    }

    public interface IEventQueue
    {
    }

    public interface IDialogInterface
    {
    }

    public interface IDialogManagerBase
    {
    }

    public interface IComplexInputGenericAccess
    {
    }

    public interface IDynamicArrayProcessorDelegate
    {
    }

    public interface IComplexElementCallProcessorDelegate
    {
    }

    /// <summary>What a type node collection is evaluated for (671's collectors pass these).</summary>
    public enum EvaluationType
    {
        Standard,
        STATIC,
        Compile,
        MultiSampleScreenshot,
    }

    /// <summary>The arguments of <see cref="LogMessageEventHandler"/>.</summary>
    public class LogMessageEventArgs : EventArgs
    {
    }
}

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>The web visualization's XML generator, second version; the generated visualization's element factory uses it.</summary>
    public interface IWebVisualizationXmlGenerator2 : IWebVisualizationXmlGenerator
    {
    }
}
