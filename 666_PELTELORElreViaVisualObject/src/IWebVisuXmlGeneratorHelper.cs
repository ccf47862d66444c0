using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// An element implementation's help for the web visualization's XML: the variables and
    /// expressions an element needs besides its configured ones (the alarm table's alarms, for
    /// example), for the application the visualization runs on.
    /// </summary>
    [ReleasedInterface]
    public interface IWebVisuXmlGeneratorHelper
    {
        ICollection<string> GetAdditionalVariables(IVisualElem visualElem, Guid gdOnlineApplication, int iProjectHandle, List<string> lstErrors);

        ICollection<string> GetAdditionalExpressions(IVisualElem visualElem, Guid gdOnlineApplication, int iProjectHandle, List<string> lstErrors);
    }
}
