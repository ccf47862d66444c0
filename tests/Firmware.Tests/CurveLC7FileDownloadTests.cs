/*
 * Runs the default curve download strategy against a fake parameter communication and a fake
 * notification. Every ReadUInt answers 7, every other call is recorded as a "code/subcode=value"
 * string, and the first argument of each notification is collected as progress. The static
 * constructor registers the strategy assembly once, so GetStrategy can find the download by name.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lanrovel.Engineering;
using Lanrovel.Engineering.CurveLC7FileTransfer.Contracts.Strategies;
using Lanrovel.Engineering.CurveLC7FileTransfer.Contracts.SystemFacade;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.StrategyLibrary.EASYStarter.Downloads;
using Lanrovel.Model.Device;
using Xunit;

namespace Firmware.Tests
{
    public class CurveLC7FileDownloadTests
    {
        static CurveLC7FileDownloadTests()
        {
            SystemManager.RegisterStrategyComponents(typeof(CurveLC7FileDownloadDefault).Assembly);
        }

        // The curve download that the converted device descriptions name: the file's count line must
        // match code 506/1 of the device; then 505/2 is cleared, the 1241 values go to 504/2 in
        // order and the checksum to 509/0. A file of another length writes nothing.
        [Fact]
        public void CurveFileIsWrittenValueByValueAfterItsCountMatchesTheDevice()
        {
            var writes = new List<string>();
            // The handler reads args[1] as the code id and args[2] as the written value. Any
            // method other than ReadUInt counts as a write.
            var communication = Fake<IParameterCommunication>.Create((method, args) =>
            {
                var id = (CodeId)args[1];
                if (method == "ReadUInt")
                {
                    // "get_ResultObject" is the getter of ResultObject, so the read result carries
                    // 7u; other members return null.
                    return Fake<IResult<ParameterId, uint>>.Create((m, a) => m == "get_ResultObject" ? (object)7u : null);
                }
                writes.Add(id.Code + "/" + id.SubCode + "=" + args[2]);
                return Fake<IResult<ParameterId, bool>>.Create();
            });
            var progress = new List<int>();
            var notification = Fake<ICurveLC7FileTransferNotification>.Create((method, args) => { progress.Add((int)args[0]); return null; });
            var download = (CurveLC7FileDownloadDefault)SystemManager.GetStrategy<ICurveLC7FileDownload>("CurveLC7FileDownloadDefault");
            download.Device = Fake<IDevice>.Create();
            download.ParameterCommunication = communication;
            string file = Path.GetTempFileName();
            try
            {
                File.WriteAllLines(file, new[] { "7" }.Concat(Enumerable.Range(1, 1241).Select(i => i.ToString())).Concat(new[] { "4711" }));
                Assert.True(download.DownloadCurveLC7File(file, notification));
                // 1243 writes are expected: one clear, 1241 values and one checksum. Because the
                // clear comes first, writes[k] holds value k.
                Assert.Equal(1243, writes.Count);
                Assert.Equal("505/2=0", writes[0]);
                Assert.Equal("504/2=1", writes[1]);
                Assert.Equal("504/2=1241", writes[1241]);
                Assert.Equal("509/0=4711", writes.Last());
                Assert.Equal(1241, progress.Last());

                writes.Clear();
                // The count line still matches 7, so only the length of one value instead of 1241
                // makes the download return false.
                File.WriteAllLines(file, new[] { "7", "1", "4711" });
                Assert.False(download.DownloadCurveLC7File(file, notification));
                Assert.Empty(writes);
            }
            finally
            {
                // The temporary file is removed even when an assert has failed.
                File.Delete(file);
            }
        }
    }
}
