/*
 * Stands for a library namespace as a container entry in the input assistant, with no comment,
 * documentation or selection of its own. When the access path is empty, AddIntelliSenseItems
 * offers the entry itself; otherwise it strips a leading occurrence of the entry's own name from
 * the path. It then hands the remaining path to each child item from GetItems. The constructor
 * requires a precompile context, takes the library path from it, and uses the context's namespace
 * when none is given.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Core.Objects;
using System.Drawing;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.Resources;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant.VonElreVia
{
    /// <summary>
    /// A placeholder for the namespace of a library 
    /// </summary>
    internal class NamespaceInputAssistantItem : InputAssistantItemBase
    {
        #region definitions

        /// <summary>
        /// The namespace of this item.
        /// </summary>
        private string _stNamespace;

        /// <summary>
        /// Icon of this item.
        /// </summary>
        private static System.Drawing.Icon s_icon = ResourcesEditor.Resources_NamespaceSmall;

        /// <summary>
        /// The path to the library that corresponds to the namespace.
        /// </summary>
        private string _stPath;

        /// <summary>
        /// Returned as Type whenever the item has a library path.
        /// </summary>
        private static string s_stLibraryType = "Library";
        #endregion

        #region protected overrides

        /// <summary>
        /// Adds the intellisense items for the given access path.
        /// </summary>
        public override void AddIntelliSenseItems(string stAccessPath, Dictionary<string, IInputAssistantItem> items)
        {
            if (stAccessPath != null)
            {
                string stTempAccessPath = stAccessPath;
                // Only items with a library path register themselves or strip their name; for
                // other items the path goes to the children unchanged.
                if (_stPath != string.Empty)
                {
                    if (stAccessPath == string.Empty || stAccessPath == ".")
                    {
                        // The first item registered under a name stays; a later item with the same
                        // name is not added.
                        if (!items.ContainsKey(this.Name))
                        {
                            items[this.Name] = this;
                        }
                        // Without a precompile context the children are not asked for items.
                        if (_iapcc == null)
                        {
                            return;
                        }
                    }
                    else
                    {
                        string[] astAccessParts = stAccessPath.Split('.');
                        // The first segment is compared case-insensitively. Example: with name
                        // LIB, the path "lib.Foo.Bar" is passed on as "Foo.Bar", and the path
                        // "lib" alone becomes empty. A first segment naming something else leaves
                        // the path whole.
                        if (astAccessParts[0].ToUpper() == _stName.ToUpper())
                        {
                            if (astAccessParts.Length > 1)
                            {
                                stTempAccessPath = stAccessPath.Remove(0, astAccessParts[0].Length + 1);
                            }
                            else
                            {
                                stTempAccessPath = stAccessPath.Remove(0, astAccessParts[0].Length);
                            }
                        }

                    }
                }

                foreach (IInputAssistantItem2 iai in GetItems())
                {
                    if (iai != null)
                    {
                        iai.AddIntelliSenseItems(stTempAccessPath, items);
                    }
                }
            }
        }

        public override void FillChildren()
        {
        }

        public override bool GetFlag(ItemFlags itemFlag)
        {
            // True whenever the requested flags include the Container bit, even if other bits are
            // set as well.
            if ((ItemFlags.Container & itemFlag) != 0)
                return true;
            return false;
        }
        #endregion

        #region properties
        #region IInputAssistantItem Members

        public override bool Selectable
        {
            get
            {
                // Never selectable; assignments are ignored.
                return false;
            }
            set
            {
            }
        }

        /// <summary>
        /// item ha no comment
        /// </summary>
        public override string Comment
        {
            get { return string.Empty; }
        }

        public override string HtmlDocumentation
        {
	        // Unlike Comment, which is empty, the documentation is reported as null.
	        get { return null;}
        }

        public override string Type
        {
            get 
            {
                if (!string.IsNullOrEmpty(_stPath))
                    return s_stLibraryType;
                return "";
            }
        }

        public override string Namespace
        {
            get { return string.Empty; }
        }

        public override string Origin
        {
            get { return _stPath; }
        }

        public override System.Drawing.Icon Icon
        {
            get
            {
                return s_icon;
            }
        }

        public override string GVLPrefix
        {
            get { return null; }
        }

        #endregion

        #endregion //properties

        #region constructors

        public NamespaceInputAssistantItem(IAPreCompileContext iapcc, string stNamespace)
            : base(iapcc, stNamespace, stNamespace, false)
        {
            if (iapcc == null)
                throw new ArgumentNullException("pcc");
            _stPath = iapcc.LibraryPath;
            _stNamespace = stNamespace;
            // With no namespace given, the namespace is taken from the context and the constructor
            // returns early. The name and qualified name then stay as the base constructor set
            // them.
            if (string.IsNullOrEmpty(_stNamespace))
            {
                _stNamespace = iapcc.Namespace;
                return;
            }
            _stName=_stNamespace;
            _stQualifiedName = _stNamespace;
        }

        #endregion //constructors
    }
}
