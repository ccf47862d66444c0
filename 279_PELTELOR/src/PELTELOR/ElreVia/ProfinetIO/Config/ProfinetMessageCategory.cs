/*
 * Defines two message categories, one with the text "PROFINET" and one with "PROFINET Device".
 * Each keeps one instance in a static field. That instance is created the first time Instance is
 * read and returned on every later read, so callers share the same object. Neither category
 * supplies an icon; both return null.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using System.Drawing;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    [TypeGuid("{D4860961-E044-44FF-B694-A5B0B83771A6}")]
    public class ProfinetMessageCategory : IMessageCategory
    {
        /// <summary>
        /// Null until Instance is first read; the getter then creates the object and caches it
        /// here.
        /// </summary>
        private static ProfinetMessageCategory s_instance;
        public static ProfinetMessageCategory Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = new ProfinetMessageCategory();
                }
                return s_instance;
            }
        }

        #region IMessageCategory Members		
        public string Text
        {
            get
            {
                return "PROFINET";
            }
        }
        public Icon Icon
        {
            get
            {
                // No icon is provided, so whatever shows this category gets null.
                return null;
            }
        }
        #endregion
    }

    [TypeGuid("{0C199FC5-F976-42E5-A469-39015E014E8D}")]
    public class ProfinetDeviceMessageCategory : IMessageCategory
    {
        /// <summary>
        /// Same pattern as ProfinetMessageCategory: the instance is created on the first read of
        /// Instance and reused after that.
        /// </summary>
        private static ProfinetDeviceMessageCategory s_instance;
        public static ProfinetDeviceMessageCategory Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = new ProfinetDeviceMessageCategory();
                }
                return s_instance;
            }
        }

        #region IMessageCategory Members
        public string Text
        {
            get
            { 
                return "PROFINET Device";
            }
        }
        public Icon Icon
        {
            get
            {
                return null;
            }
        }
        #endregion
    }
}
