/*
 * Runs as a 32-bit server over an anonymous-pipe IPC channel and drives a native SVG renderer for
 * a client process. For each incoming tag, CommandFactory builds a command object whose
 * constructor reads that command's arguments from the reader. The server then executes the command
 * against one ExecutionContext, which is shared by all commands, and the command writes its reply
 * to the writer. A renderer handle created by Create is sent to the client, and the client passes
 * it back in later commands. SetSharedImageSize puts a bitmap backed by named shared memory into
 * the context, and it must succeed before RenderToSharedImage can draw into that bitmap.
 */
using System;
using System.IO;
using PELTELOR.ElreVia.PInvoke;
using PELTELOR.ElreVia.SVGRendererCommon;
using PELTELOR.ElreVia.Utilities;
using System.Diagnostics;

namespace SVGProxy
{
    /// <summary>
    /// Base for all proxy commands: adapts the library's generic Execute to the typed
    /// ExecutionContext. The cast throws InvalidCastException for any other context type, and Main
    /// builds the server with an ExecutionContext.
    /// </summary>
    abstract class CommandBase : ISimpleAnonPipeIPCCommand
    {
        internal abstract void Execute(BinaryWriter bw, ExecutionContext context);

        /// <summary>
        /// The status goes on the wire as an unsigned 32-bit word.
        /// </summary>
        protected void WriteResult(BinaryWriter bw, SVGErrorCodes result)
        {
            bw.Write((UInt32)result);
        }

#region ISimpleAnonPipeIPCCommand

        public void Execute(BinaryWriter writer, SimpleAnonPipeIPCExecutionContextBase executionContext)
        {
            this.Execute(writer, (ExecutionContext)executionContext);
        }

#endregion
    }

    class EchoCommand : CommandBase
    {
        /// <summary>
        /// Read when the command is built and sent back unchanged when it runs.
        /// </summary>
        private UInt32 _data;

        internal EchoCommand(BinaryReader br)
        {
            _data = br.ReadUInt32();
        }

        internal override void Execute(BinaryWriter bw, ExecutionContext context)
        {
            // The payload comes before the status here, whereas Create and the size queries write
            // the status first.
            bw.Write(this._data);

            this.WriteResult(bw, SVGErrorCodes.Ok);
        }
    }

    class ProtocolVersionCommand : CommandBase
    {
        internal override void Execute(BinaryWriter bw, ExecutionContext context)
        {
            // Protocol version constant 1, followed by Ok.
            bw.Write(1u);
            this.WriteResult(bw, SVGErrorCodes.Ok);
        }
    }

    class SetSharedImageSizeCommmand : CommandBase
    {
        private readonly UInt32 _width;
        private readonly UInt32 _height;
        private readonly string _shmName;

        /// <summary>
        /// Wire order is width, height, then a BinaryReader length-prefixed string naming the file
        /// mapping.
        /// </summary>
        internal SetSharedImageSizeCommmand(BinaryReader br)
        {
            _width = br.ReadUInt32();
            _height = br.ReadUInt32();
            _shmName = br.ReadString();
        }
        
        internal override void Execute(BinaryWriter bw, ExecutionContext context)
        {
            // Handles from any earlier call are freed first, so calling again replaces the bitmap.
            // If this call then fails, the context stays empty and RenderToSharedImage reports
            // RenderBitmapHandleNull.
            this.ReleaseIf(context);

            var hShm = PInvokeCommon.OpenFileMapping(6u, false, _shmName);
            // OpenFileMapping returns zero on failure, and at this point nothing new has been
            // acquired that would need releasing.
            if (hShm == IntPtr.Zero)
            {
                Program.Tracing.Error("Opening SHM failed: " + this._shmName);
                this.WriteResult(bw, SVGErrorCodes.ImageBufferOpenFailed);
                return;
            }

            // 32 bits per pixel, uncompressed. With a positive height the DIB is bottom-up. Rows
            // of 32-bit pixels need no padding, so 100x50 takes 100*4*50 = 20000 bytes from the
            // mapping. Width and height above int.MaxValue turn negative in the casts.
            var bmpInfo = default(PinvokeBitmapHandling.BITMAPINFO);
            bmpInfo.bmiheader.biBitCount = 32;
            bmpInfo.bmiheader.biClrImportant = 0;
            bmpInfo.bmiheader.biClrUsed = 0;
            bmpInfo.bmiheader.biCompression = (int)PinvokeBitmapHandling.BitmapHeaderCompression.BI_RGB;
            bmpInfo.bmiheader.biHeight = (int)_height;
            bmpInfo.bmiheader.biWidth = (int)_width;
            bmpInfo.bmiheader.biXPelsPerMeter = 3780;
            bmpInfo.bmiheader.biYPelsPerMeter = 3780;
            bmpInfo.bmiheader.biSize = 40;
            bmpInfo.bmiheader.biSizeImage = 0;
            bmpInfo.bmiheader.biPlanes = 1;

            IntPtr dataBitsPtr;

            // Screen DC for CreateDIBSection. It is kept in the context and released later by
            // ReleaseIf.
            var hDC = PInvokeCommon.GetDC(IntPtr.Zero);

            // Passing the mapping handle with offset 0 places the pixel bits inside the shared
            // memory, so the client sees rendered pixels without any copy. dataBitsPtr is not used
            // afterwards.
            var hBmp = PinvokeBitmapHandling.CreateDIBSection(
                hDC,
                ref bmpInfo,
                (uint)PInvokeCommon.DIBColors.DIB_RGB_COLORS,
                out dataBitsPtr,
                hShm,
               0 );

            if (hBmp == IntPtr.Zero)
            {
                // The context is not updated on this path, so it keeps the zeros set by ReleaseIf.
                Program.Tracing.Error("Creating DIB Section failed");
                this.WriteResult(bw, SVGErrorCodes.CreateImageObjectFailed);
                PInvokeCommon.ReleaseDC(IntPtr.Zero, hDC);
                return;
            }
            
            // All three handles are stored so the next SetSharedImageSize can free them.
            context.NativeBMP = hBmp;
            context.SharedMemory = hShm;
            context.DC = hDC;
            this.WriteResult(bw, SVGErrorCodes.Ok);
            Program.Tracing.Trace($"Shared image set to {_width}/{_height}");
        }

        /// <summary>
        /// Deletes the bitmap before closing the mapping it sits on, then releases the DC. Each
        /// field is zeroed after release, so a second call does nothing.
        /// </summary>
        private void ReleaseIf(ExecutionContext context)
        {
            if (context.NativeBMP != IntPtr.Zero)
            {
                PELTELOR.ElreVia.PInvoke.Gdi32.DeleteObject(context.NativeBMP);
                context.NativeBMP = IntPtr.Zero;
            }

            if (context.SharedMemory != IntPtr.Zero)
            {
                PInvokeCommon.CloseHandle(context.SharedMemory);
                context.SharedMemory = IntPtr.Zero;
            }

            if (context.DC != IntPtr.Zero)
            {
                PInvokeCommon.ReleaseDC(IntPtr.Zero, context.DC);
                context.DC = IntPtr.Zero;
            }
        }
    }

    class RendererCreateCommand : CommandBase
    {
        private readonly string _fileName;

        internal RendererCreateCommand(BinaryReader br)
        {
            _fileName = br.ReadString();
        }

        internal override void Execute(BinaryWriter bw, ExecutionContext context)
        {
            SVGErrorCodes error;
            // The error code is written first, and the handle follows only on Ok, so the client
            // must read conditionally.
            IntPtr hRenderer = PInvokeSVGRenderer.SVGRendererCreate(_fileName, out error);
            bw.Write((UInt32)error);
            if (error == SVGErrorCodes.Ok)
            {
                // The handle is truncated to 32 bits and zero-extended to 64. For example,
                // 0x80001234 gives a negative int, which becomes 0x80001234 as UInt32 and then
                // 0x0000000080001234 on the wire.
                bw.Write((UInt64)((UInt32)hRenderer.ToInt32()));
            }
        }
    }

    abstract class RendererWithHandleCommandBase : CommandBase
    {
        protected readonly IntPtr _hRenderer;

        protected RendererWithHandleCommandBase(BinaryReader br)
        {
            // Reverses the encoding: in an unchecked context, casting the UInt64 to int keeps the
            // low 32 bits, which restores the handle sent by Create.
            _hRenderer = new IntPtr((int)br.ReadUInt64());
        }
    }

    class RendererDisposeCommand : RendererWithHandleCommandBase
    {
        internal RendererDisposeCommand(BinaryReader br)
            : base(br)
        {
        }

        internal override void Execute(BinaryWriter bw, ExecutionContext context)
        {
            // The destroy call returns nothing that is checked, and Ok is reported either way.
            PInvokeSVGRenderer.SVGRendererDestroy(_hRenderer);
            this.WriteResult(bw, SVGErrorCodes.Ok);
        }
    }

    abstract class RendererGetSizeCommand : RendererWithHandleCommandBase
    {
        /// <summary>
        /// Template method: each subclass picks which native size query to run.
        /// </summary>
        protected abstract SVGErrorCodes GetWidthHeigh(IntPtr hRenderer, out int width, out int height);
        
        protected RendererGetSizeCommand(BinaryReader br)
            : base(br)
        {
        }

        internal override void Execute(BinaryWriter bw, ExecutionContext context)
        {
            int width;
            int height;

            SVGErrorCodes error = this.GetWidthHeigh(this._hRenderer, out width, out height);
            // Status first, then width and height only when it is Ok. Negative ints would become
            // large UInt32 values.
            bw.Write((UInt32)error);
            if (error == SVGErrorCodes.Ok)
            {
                bw.Write((UInt32)width);
                bw.Write((UInt32)height);
            }
        }
    }

    class RendererPrepareIntrinsicSizeCommand : RendererWithHandleCommandBase
    {
        internal RendererPrepareIntrinsicSizeCommand(BinaryReader br)
            : base(br)
        {
        }

        internal override void Execute(BinaryWriter bw, ExecutionContext context)
        {
            SVGErrorCodes result = PInvokeSVGRenderer.SVGRendererPrepareIntrinsicSize(this._hRenderer);
            this.WriteResult(bw, result);
        }
    }

    class RendererPrepareCommand : RendererWithHandleCommandBase
    {
        private readonly int _width;
        private readonly int _height;
        private readonly uint _scalingMode;

        internal RendererPrepareCommand(BinaryReader br)
            : base(br)
        {
            // After the handle, the wire order is width, height, then a boolean.
            _width = (int)br.ReadUInt32();
            _height = (int)br.ReadUInt32();
            // The boolean maps to scaling mode 1 for true and 0 for false.
            _scalingMode = (uint)(br.ReadBoolean() ? 1 : 0);
        }

        internal override void Execute(BinaryWriter bw, ExecutionContext context)
        {
            SVGErrorCodes result = PInvokeSVGRenderer.SVGRendererPrepare(this._hRenderer, _width, _height, _scalingMode);
            this.WriteResult(bw, result);
        }
    }

    class RendererRenderToSharedImageCommand : RendererWithHandleCommandBase
    {
        internal RendererRenderToSharedImageCommand(BinaryReader br)
            : base(br)
        {
        }

        internal override void Execute(BinaryWriter bw, ExecutionContext context)
        {
            // Without a successful SetSharedImageSize there is no bitmap to draw into.
            if (context.NativeBMP == IntPtr.Zero)
            {
                this.WriteResult(bw, SVGErrorCodes.RenderBitmapHandleNull);
                return;
            }
            
            // Renders at offset 0,0 into the DIB, so the pixels land directly in the shared
            // memory.
            SVGErrorCodes result = PInvokeSVGRenderer.SVGRendererRenderToBitmap(this._hRenderer, context.NativeBMP, 0, 0);
            bw.Write((UInt32)result);
        }
    }

    class RendererGetIntrinsicSizeCommand : RendererGetSizeCommand
    {
        internal RendererGetIntrinsicSizeCommand(BinaryReader br) : base(br)
        {
        }

        protected override SVGErrorCodes GetWidthHeigh(IntPtr hRenderer, out int width, out int height)
        {
            // Asks for the document's intrinsic size.
            return PInvokeSVGRenderer.SVGRendererGetIntrinsicSize(hRenderer, out width, out height);
        }
    }

    class RendererGetPreparedSizeCommand : RendererGetSizeCommand
    {
        internal RendererGetPreparedSizeCommand(BinaryReader br) : base(br)
        {
        }

        protected override SVGErrorCodes GetWidthHeigh(IntPtr hRenderer, out int width, out int height)
        {
            // Asks for the size set by Prepare or PrepareIntrinsicSize.
            return PInvokeSVGRenderer.SVGRendererGetPreparedSize(hRenderer, out width, out height);
        }
    }

    /// <summary>
    /// Maps each wire tag to a command. The constructor reads that command's arguments immediately,
    /// so the reader must be positioned just after the tag. Tags outside the switch yield null.
    /// </summary>
    class CommandFactory : ISimpleAnonPipeIPCSrvCommandFactory
    {
        private readonly SimpleAnonPipeIPCSrvTracing _tracing;

        internal CommandFactory(SimpleAnonPipeIPCSrvTracing tracing)
        {
            _tracing = tracing;
        }

        public ISimpleAnonPipeIPCCommand CreateCommand(uint tag, BinaryReader reader)
        {
            switch ((ProxyCommandId)tag)
            {
                case ProxyCommandId.Echo:
                    return new EchoCommand(reader);

                case ProxyCommandId.GetProtocolVersion:
                    return new ProtocolVersionCommand();

                case ProxyCommandId.SetSharedImageSize:
                    return new SetSharedImageSizeCommmand(reader);

                case ProxyCommandId.Create:
                    return new RendererCreateCommand(reader);

                case ProxyCommandId.Dispose:
                    return new RendererDisposeCommand(reader);

                case ProxyCommandId.GetIntrinsicSize:
                    return new RendererGetIntrinsicSizeCommand(reader);

                case ProxyCommandId.PrepareIntrinsicSize:
                    return new RendererPrepareIntrinsicSizeCommand(reader);

                case ProxyCommandId.Prepare:
                    return new RendererPrepareCommand(reader);

                case ProxyCommandId.GetPreparedSize:
                    return new RendererGetPreparedSizeCommand(reader);

                case ProxyCommandId.RenderToSharedImage:
                    return new RendererRenderToSharedImageCommand(reader);

                case ProxyCommandId.Shutdown:
                    // Shutdown uses the library's own shutdown command, built with 0.
                    return new SimpleAnonPipeIPCShutdownCommand(0u);

                default:
                    return null;
            }
        }
    }

    /// <summary>
    /// Holds the native handles between commands. Main creates one instance, so the bitmap set by
    /// one command stays available to later ones until it is replaced.
    /// </summary>
    class ExecutionContext : SimpleAnonPipeIPCExecutionContextBase
    {
        private IntPtr _hShm = IntPtr.Zero;
        private IntPtr _hBmp = IntPtr.Zero;
        private IntPtr _hDC;

        internal IntPtr SharedMemory
        {
            get { return _hShm; }
            set { _hShm = value; }
        }

        internal IntPtr NativeBMP
        {
            get { return _hBmp; }
            set { _hBmp = value; }
        }
        
        internal IntPtr DC
        {
            get { return _hDC; }
            set { _hDC = value; }
        }
    }

    static class Program
    {
        private static SimpleAnonPipeIPCSrvTracing s_tracing;

        internal static SimpleAnonPipeIPCSrvTracing Tracing
        {
            get { return Program.s_tracing; }
        }

        [STAThread]
        static void Main(string[] args)
        {
            // Handles travel as 32-bit values, see the Create and handle-reading code, so a 64-bit
            // process is refused.
            if( IntPtr.Size == 8 )
            {
                throw new ApplicationException("This executable does not support compilation/execution as 64-Bit process");
            }
            
            Program.s_tracing = new SimpleAnonPipeIPCSrvTracing("SVGProxy: ");
            try
            {
                var factory = new CommandFactory(Program.s_tracing);
                var server = new SimpleAnonPipeIPCSrv(new ExecutionContext(), factory, Program.s_tracing, 1003u);

                Program.s_tracing.Info("starting");

                // The renderer is initialised before the command loop and shut down after Execute
                // returns. If an exception is thrown, SVGShutdown is skipped and control goes to
                // the catch.
                PInvokeSVGRenderer.SVGCheckedInit();
                server.Execute();
                PInvokeSVGRenderer.SVGShutdown();

                Program.s_tracing.Info("finished");
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so Main returns normally.
                Program.s_tracing.ErrorForced("Unhandled exception: " + ex.ToString());
                Program.s_tracing.Info("silently closing due to exception");
            }
        }
    }
}
