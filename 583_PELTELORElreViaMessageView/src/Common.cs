/*
 * Shared helpers for the message view commands: finding the open message view, telling whether it
 * has focus, and recognising the compiler and precompile message categories. Each category check
 * matches a category by its type GUID the first time. It then caches that instance in a public
 * static field, so later checks are plain reference comparisons. Commands rely on TheMessageView
 * returning null when no message view is open, and treat that as disabled.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.MessageView
{
    /// <summary>
    /// Shared stuff between the message view command classes.
    /// </summary>
    abstract class Common
    {
        public static IMessageCategory s_precompileMessageCategory;
        public static IMessageCategory s_compilerMessageCategory;
        public static readonly Guid GUID_PRECOMPILEMESSAGECATEGORY = new Guid("{217bc73e-759b-4a3c-bfa1-991c938a6541}");
        public static readonly Guid GUID_COMPILERMESSAGECATEGORY = new Guid("{97f48d64-a2a3-4856-b640-75c046e37ea9}");

        #region Static properties

        /// <summary>
        /// Get the current message view instance
        /// </summary>
        public static MessageView TheMessageView
        {
            get
            {
                // Only the first view of the message view type is used. If that view is not a
                // MessageView, the as-cast yields null.
                IView[] views = APEnvironment.Engine.Frame.GetViews(MessageViewFactory.TypeGuid);

                Debug.Assert(views != null);
                if (views.Length == 0)
                    return null;
                return views[0] as MessageView;
            }
        }

        public static bool IsMessageViewFocused
        {
            get
            {
                IView view = APEnvironment.Engine.Frame.ActiveView;
                // The is-test alone is already false for null.
                return (view != null && view is MessageView);
            }
        }
        #endregion

        #region Internal static helper functions

        /// <summary>
        /// After a match is cached, another instance carrying the same GUID returns false, because
        /// only the cached reference is compared. A null category returns false and is never
        /// cached.
        /// </summary>
        internal static bool IsPrecompileMessageCategory(IMessageCategory category)
        {
            if (category == null)
                return false;

            if (s_precompileMessageCategory != null)
                return (category == s_precompileMessageCategory);
            
            if (TypeGuidAttribute.FromObject(category).Guid == GUID_PRECOMPILEMESSAGECATEGORY)
            {
                s_precompileMessageCategory = category;
                return true;
            }
            return false;
        }


        /// <summary>
        /// Same scheme as the precompile check, keyed on GUID_COMPILERMESSAGECATEGORY with its own
        /// cache field.
        /// </summary>
        internal static bool IsCompilerMessageCategory(IMessageCategory category)
        {
            if (category == null)
                return false;

            if (s_compilerMessageCategory != null)
                return (category == s_compilerMessageCategory);
            
            if (TypeGuidAttribute.FromObject(category).Guid == GUID_COMPILERMESSAGECATEGORY)
            {
                s_compilerMessageCategory = category;
                return true;
            }
            return false;
        }
        #endregion
    }
}
