/*
 * Base for the rows of the logger tree table. It fixes the four column indices that the node
 * GetValue methods and LoggerComparer both switch on. It loads the shared severity icons once, and
 * declares the values that sorting reads from every row.
 */
using PELTELOR.ElreVia.Controls.Controls;
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    abstract class AbstractLoggerNode
    {
        /// <summary>
        /// Column positions run from 0 to 3. LoggerComparer switches on these same values, so
        /// renumbering one changes both what a node shows and what sorting compares.
        /// </summary>
        public const int COLUMNINDEX_SEVERITY = 0;
        public const int COLUMNINDEX_TIMESTAMP = 1;
        public const int COLUMNINDEX_DESCRIPTION = 2;
        public const int COLUMNINDEX_CMPID = 3;

        /// <summary>
        /// The icons are looked up through the resource manager with LoggerOnlineDataNode as the
        /// type anchor. All subclasses share these instances.
        /// </summary>
        protected static readonly Image IMAGE_ERROR = APEnvironment.Engine.ResourceManager.GetBitmap(typeof(LoggerOnlineDataNode), "PELTELOR.ElreVia.DeviceCommunicationEditor.Resources.Error.bmp");
        protected static readonly Image IMAGE_WARNING = APEnvironment.Engine.ResourceManager.GetBitmap(typeof(LoggerOnlineDataNode), "PELTELOR.ElreVia.DeviceCommunicationEditor.Resources.Warning.bmp");
        protected static readonly Image IMAGE_INFO = APEnvironment.Engine.ResourceManager.GetBitmap(typeof(LoggerOnlineDataNode), "PELTELOR.ElreVia.DeviceCommunicationEditor.Resources.Info.bmp");
        protected static readonly Image IMAGE_EXCEPTION = APEnvironment.Engine.ResourceManager.GetBitmap(typeof(LoggerOnlineDataNode), "PELTELOR.ElreVia.DeviceCommunicationEditor.Resources.Exception.bmp");
        protected static readonly Image IMAGE_DEBUG = APEnvironment.Engine.ResourceManager.GetBitmap(typeof(LoggerOnlineDataNode), "PELTELOR.ElreVia.DeviceCommunicationEditor.Resources.Debug.bmp");
        protected static readonly Image IMAGE_EMPTY = APEnvironment.Engine.ResourceManager.GetBitmap(typeof(LoggerOnlineDataNode), "PELTELOR.ElreVia.DeviceCommunicationEditor.Resources.Empty.bmp");

        /// <summary>
        /// Static field initializers run before this body, so every image is already loaded when it
        /// is made transparent. The colour of each bitmap's top-left pixel becomes its transparent
        /// colour, on the shared instance itself.
        /// </summary>
        static AbstractLoggerNode()
        {
            ((Bitmap)IMAGE_ERROR).MakeTransparent(((Bitmap)IMAGE_ERROR).GetPixel(0, 0));
            ((Bitmap)IMAGE_WARNING).MakeTransparent(((Bitmap)IMAGE_WARNING).GetPixel(0, 0));
            ((Bitmap)IMAGE_INFO).MakeTransparent(((Bitmap)IMAGE_INFO).GetPixel(0, 0));
            ((Bitmap)IMAGE_EXCEPTION).MakeTransparent(((Bitmap)IMAGE_EXCEPTION).GetPixel(0, 0));
            ((Bitmap)IMAGE_DEBUG).MakeTransparent(((Bitmap)IMAGE_DEBUG).GetPixel(0, 0));
            ((Bitmap)IMAGE_EMPTY).MakeTransparent(((Bitmap)IMAGE_EMPTY).GetPixel(0, 0));
        }

        /// <summary>
        /// LoggerComparer compares these abstract values, and it breaks TimeStamp ties with
        /// EntryHandle.
        /// </summary>
        public abstract string Description { get;}

        public abstract string Severity { get;}

        public abstract string ComponentName { get;}

        public abstract DateTime TimeStamp { get;}

        public abstract uint EntryHandle { get;}
    }
}
