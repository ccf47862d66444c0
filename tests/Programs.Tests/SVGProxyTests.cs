/*
 * Drives the SVG proxy's commands inside the test process. The test writes a red 4 x 2 SVG file
 * and a zero-filled file in the temp folder under the shared image's name. Each command's
 * arguments are written to a binary request, the command is built by the factory and executed with
 * one context, and its reply is read back. The calls follow one order: set the shared image size,
 * create a renderer from the file, prepare it at 8 x 4, query the prepared size, render, then
 * dispose. Each reply starts with an error code, and Create also returns the renderer handle that
 * the later commands send back.
 */
using System;
using System.IO;
using System.Reflection;
using PELTELOR.ElreVia.SVGRendererCommon;
using PELTELOR.ElreVia.Utilities;
using SVGProxy;
using Xunit;

namespace Programs.Tests
{
    public class SVGProxyTests
    {
        [Fact]
        public void AnSvgFileIsRenderedIntoTheSharedImage()
        {
            // Main refuses to run as a 64-bit process, so the commands are run as its server runs
            // them, with tracing as Main sets it up (without the pipe ids of its command line).
            typeof(SVGProxy.Program).GetField("s_tracing", BindingFlags.NonPublic | BindingFlags.Static)
                .SetValue(null, new SimpleAnonPipeIPCSrvTracing("SVGProxy: ", true, false));
            string folder = ProgramRunner.NewFolder();
            string svg = Path.Combine(folder, "red.svg");
            File.WriteAllText(svg, "<svg xmlns='http://www.w3.org/2000/svg' width='4' height='2'><rect width='4' height='2' fill='#ff0000'/></svg>");
            // The host's shared image: 8 x 4 pixels of 32 bits.
            string shm = "SVGProxyTests" + Guid.NewGuid().ToString("N");
            // 8 * 4 * 4 = 128 bytes of zeros, so an unrendered first pixel would read 0, 0, 0 and
            // the final check can only pass if rendering wrote red there.
            File.WriteAllBytes(Path.Combine(Path.GetTempPath(), shm), new byte[8 * 4 * 4]);
            var factory = new CommandFactory(SVGProxy.Program.Tracing);
            // This one context is handed to every Run call, so whatever the commands keep in it
            // carries over from one to the next.
            var context = new ExecutionContext();

            // Runs one command: the arguments go into a fresh request stream, the reply stream is
            // turned into a reader, and the caller reads the fields in the order the command wrote
            // them.
            BinaryReader Run(ProxyCommandId id, Action<BinaryWriter> arguments)
            {
                var request = new MemoryStream();
                arguments(new BinaryWriter(request));
                // Rewound so the command reads its arguments from the first byte instead of the
                // end of what was just written.
                request.Position = 0;
                var reply = new MemoryStream();
                var writer = new BinaryWriter(reply);
                factory.CreateCommand((uint)id, new BinaryReader(request)).Execute(writer, (SimpleAnonPipeIPCExecutionContextBase)context);
                // Flushed before rewinding so that any bytes still buffered in the writer are in
                // the stream the caller reads.
                writer.Flush();
                reply.Position = 0;
                return new BinaryReader(reply);
            }

            Assert.Equal((uint)SVGErrorCodes.Ok, Run(ProxyCommandId.SetSharedImageSize, w => { w.Write(8u); w.Write(4u); w.Write(shm); }).ReadUInt32());
            BinaryReader created = Run(ProxyCommandId.Create, w => w.Write(svg));
            Assert.Equal((uint)SVGErrorCodes.Ok, created.ReadUInt32());
            // The handle follows the status code as a 64-bit value, and Prepare, GetPreparedSize,
            // RenderToSharedImage and Dispose each send it as their first argument.
            ulong renderer = created.ReadUInt64();
            Assert.Equal((uint)SVGErrorCodes.Ok, Run(ProxyCommandId.Prepare, w => { w.Write(renderer); w.Write(8u); w.Write(4u); w.Write(true); }).ReadUInt32());
            BinaryReader prepared = Run(ProxyCommandId.GetPreparedSize, w => w.Write(renderer));
            // The three reads run in array order (status, width, height), so the prepared size
            // must match the 8 x 4 passed to Prepare.
            Assert.Equal(new[] { (uint)SVGErrorCodes.Ok, 8u, 4u }, new[] { prepared.ReadUInt32(), prepared.ReadUInt32(), prepared.ReadUInt32() });
            Assert.Equal((uint)SVGErrorCodes.Ok, Run(ProxyCommandId.RenderToSharedImage, w => w.Write(renderer)).ReadUInt32());
            // The reply to Dispose is not read.
            Run(ProxyCommandId.Dispose, w => w.Write(renderer));

            // Blue, green, red of the first pixel, as a DIB holds them.
            byte[] pixels = File.ReadAllBytes(Path.Combine(Path.GetTempPath(), shm));
            Assert.Equal(new byte[] { 0, 0, 255 }, new[] { pixels[0], pixels[1], pixels[2] });
        }
    }
}
