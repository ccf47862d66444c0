using System;
using PELTELOR.ElreVia.UnitConversionObject;
namespace PELTELOR.ElreVia.UnitConversionEditor.ConversionTypeControls.TypeSwitchable
{
    /// <summary>
    /// To allow different typed nodes, this method delegate cares about insertion of nodes into different visible collections.
    /// </summary>
    /// <param name="node">The new conversion node.</param>
    public delegate void SwitchableTypeEventHandler(SwitchableConversionNode node);
    /// <summary>
    /// To allow different typed nodes, this method delegate cares about insertion of nodes into different visible collections.
    /// </summary>
    /// <param name="node">The referring conversion node.</param>
    /// <param name="EntryId">The id of the referring entry.</param>
    public delegate void SwitchableTypeNameEventHandler(SwitchableConversionNode node, Int32 EntryId);
}
