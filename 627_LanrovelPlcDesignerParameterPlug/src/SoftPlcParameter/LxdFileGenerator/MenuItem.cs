using System;
using System.Collections.Generic;

namespace Lanrovel.PlcDesigner.Parameter.Plugin.SoftPlcParameter.LxdFileGenerator
{
    /// <summary>
    /// One entry of the parameter menu of the lxd file: a root, a sub menu per instance, or a menu
    /// with the parameters of an instance.
    /// </summary>
    internal class MenuItem
    {
        public enum MenuType
        {
            RootAxisRef,
            RootAxisGroup,
            RootApplicationParameters,
            SubMenu,
            MenuWithParameters,
            InPragmaDefinedMenu,
            /// <summary>
            /// The menu writer names the axis group root so.
            /// </summary>
            Device = RootAxisGroup
        }

        public MenuItem(MenuType type)
        {
            Type = type;
        }

        public MenuItem(LanrovelParamInst lanrovelParamInst, MenuType type)
            : this(type)
        {
            LanrovelParamInst = lanrovelParamInst;
        }

        public MenuItem(LanrovelParamTemplate lanrovelParamTemplate, MenuType type)
            : this(type)
        {
            LanrovelParamTemplate = lanrovelParamTemplate;
        }

        public MenuType Type { get; set; }

        /// <summary>
        /// The parameter variable the menu is for (a LanrovelParamVar); null otherwise.
        /// </summary>
        public LanrovelParamTemplate LanrovelParamTemplate { get; private set; }

        /// <summary>
        /// The instance the menu is for; null for a root.
        /// </summary>
        public LanrovelParamInst LanrovelParamInst { get; private set; }

        public List<MenuItem> Children { get; } = new List<MenuItem>();

        public List<IndexParameter> IndexParameters { get; } = new List<IndexParameter>();
    }

    /// <summary>
    /// A menu that the MenuItem item of the function block's LanrovelParamExist attribute defines,
    /// with the parameters whose templates name its number.
    /// </summary>
    internal class MenuItemPragmaDefined : MenuItem
    {
        public MenuItemPragmaDefined(IndexParameter indexParameter, LanrovelParamTemplate lanrovelParamTemplate, LanrovelParamInst lanrovelParamInst, int menuItemNumber, MenuType type)
            : base(lanrovelParamInst, type)
        {
            MenuItemNumber = menuItemNumber;
            IndexParamTemplatePairList.Add(new IndexParamTemplatePair(indexParameter, lanrovelParamTemplate));
        }

        public int MenuItemNumber { get; private set; }

        public List<IndexParamTemplatePair> IndexParamTemplatePairList { get; } = new List<IndexParamTemplatePair>();

        public class IndexParamTemplatePair
        {
            public IndexParamTemplatePair(IndexParameter indexParameter, LanrovelParamTemplate lanrovelParamTemplate)
            {
                IndexParameter = indexParameter;
                LanrovelParamTemplate = lanrovelParamTemplate;
            }

            public IndexParameter IndexParameter { get; private set; }
            public LanrovelParamTemplate LanrovelParamTemplate { get; private set; }
        }
    }
}
