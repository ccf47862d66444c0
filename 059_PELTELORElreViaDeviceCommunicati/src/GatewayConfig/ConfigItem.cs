/*
 * Models configuration keys as a tree whose root, a ConfigComponent, supplies the component name
 * and the ConfigHandler that talks to the device. Child items are created on demand through the
 * indexers. Every load, save, delete or existence check walks up the parent chain to find the
 * component key, the handler and the dotted item key.
 */
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
    public class ConfigItem
    {
        protected string stName;
        private bool _bGlobal;
        private ConfigItem parent;

        /// <summary>
        /// Creates a new child on every call instead of caching one, so reading item["a"] twice
        /// gives two separate objects with the same key.
        /// </summary>
        public ConfigItem this[string name]
        {
            get
            {
                ConfigItem child = new ConfigItem();
                child.stName = name;
                child.parent = this;
                return child;
            }
        }

        /// <summary>
        /// Numeric indexes become text keys, so item[3] addresses the same key as item["3"].
        /// </summary>
        public ConfigItem this[int index]
        {
            get
            {
                return (this[index.ToString()]);
            }
        }

        public String Load()
        {
            return (Load(false));
        }

        public String Load(bool bGlobal)
        {
            // The global flag stays on the item, so later LoadInt or CheckExists calls use
            // whichever key form the last Load, Save or Delete chose.
            _bGlobal = bGlobal;
            return (ConfigHandler.readValue(this));
        }

        /// <summary>
        /// Reads the children startIndex, startIndex+1 and so on until a read returns null. With
        /// entries 0, 1 and 3 and a start of 0, it yields two values because the missing entry 2
        /// ends the loop.
        /// </summary>
        public List<String> LoadIndexList(int startIndex)
        {
            List<String> list = new List<string>();
            int i = startIndex;
            String s;
            while ((s = ConfigHandler.readValue(this[i++])) != null)
            {
                list.Add(s);
            }
            return (list);
        }

        protected virtual ConfigHandler ConfigHandler
        {
            get { return parent.ConfigHandler; }
        }

        public virtual String ComponentKey
        {
            get { return parent.ComponentKey; }
        }

        /// <summary>
        /// Joins the parent path and this name with a dot: under a component, ["a"]["b"] gives
        /// "a.b", and the root's empty key adds no leading dot. When the global flag is set, only
        /// the item's own name is used.
        /// </summary>
        public virtual String ItemKey
        {
            get 
            {
                if (_bGlobal == false)
                {
                    string k = parent.ItemKey;
                    if (k != String.Empty)
                    {
                        k = k + ".";
                    }
                    return (k + stName);
                }
                return stName;
            }
        }

        public int LoadInt()
        {
            return (ConfigHandler.readIntValue(this));
        }

        internal void Save(string value)
        {
            Save(value, false);
        }

        internal void Save(string value, bool bGlobal)
        {
            _bGlobal = bGlobal;
            ConfigHandler.writeValue(this, value);
        }

        internal void Save(int value)
        {
            Save(value, false);
        }

        internal void Save(int value, bool bGlobal)
        {
            _bGlobal = bGlobal;
            ConfigHandler.writeValue(this, value.ToString());
        }

        internal void Delete()
        {
            Delete(false);
        }

        internal void Delete(bool bGlobal)
        {
            _bGlobal = bGlobal;
            ConfigHandler.Delete(this);
        }

        internal bool CheckExists()
        {
            return ConfigHandler.CheckExists(this);
        }
    }


    public class ConfigComponent : ConfigItem
    {
        private string componentName;
        private ConfigHandler configHandler;

        public ConfigComponent(ConfigHandler configHandler, string componentName)
        {
            this.configHandler = configHandler;
            this.componentName = componentName;
            // An empty name and an empty ItemKey mean the first level below the component has no
            // prefix in its key.
            stName = String.Empty;
        }

        public override String ComponentKey
        {
            get { return componentName; }
        }

        public override String ItemKey
        {
            get { return String.Empty; }
        }

        protected override ConfigHandler ConfigHandler
        {
            get { return configHandler; }
        }
    }
}
