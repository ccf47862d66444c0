/*
 * Carries a width and height pair for an aspect ratio change. The constructor fixes both values,
 * and handlers can only read them afterwards.
 */
using System;

namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    public class AspectRatioChangeEventArgs : EventArgs
    {
        private int _width;
        private int _height;
        public AspectRatioChangeEventArgs(int width, int height)
            : base()
        {
            _width = width;
            _height = height;
        }
        public int Width { get { return _width; } }
        public int Height { get { return _height; } }
    }
}
