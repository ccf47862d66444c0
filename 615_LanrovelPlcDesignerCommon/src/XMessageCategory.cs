/*
 * Message category with a fixed display text and no icon, marked with a fixed type GUID attribute.
 */
using System;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Components;
using System.Drawing;

namespace Lanrovel.PlcDesigner.Common
{
    [TypeGuid("{41C00236-DACD-4fed-A338-7988CA58918C}")]
    public class XMessageCategory : IMessageCategory
    {
        #region IMessageCategory Members

        public String Text
        {
            get { return "NeueCategory2"; }
        }

        public Icon Icon
        {
            get { return null; }
        }

        #endregion
    }
}
