/*
 * Reads backup information from a mocked online device that sends the file details in two replies,
 * and checks that the file from the first reply is listed once. Answer ties a service group and
 * command to a request mock and its canned reply. Reply, the two Tag overloads and Enumerator
 * build nested tag trees whose enumeration restarts on every GetEnumerator call. The details
 * request is set up separately: what its ExecuteService returns depends on the last number written
 * to its 0x0f tag.
 */
using System;
using System.Threading;
using Moq;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceCommunicationEditor;
using Xunit;

namespace DeviceCommunication.Tests
{
   public class BackupReadTests
   {
      [Fact]
      public void ABackupOfAnAppFilesDeviceThatAnswersInTwoPartsIsReadWithEachFileOnce()
      {
         var online = new Mock<IOnlineDevice11>();
         // Runtime 3.5.8.0, no PlcLogic directory, backup capability 1 (application files).
         Answer(online, 1, 1, Reply(0, 0, Tag(0x6, t => t.Setup(r => r.ReadUInt()).Returns(0x03050800u))));
         var dfs = new Mock<IDirectoryFunctionService>();
         // The async result's wait handle starts signaled, so waiting for the directory call
         // returns at once; the null list stands for the missing PlcLogic directory.
         dfs.Setup(d => d.BeginGetDirectoryInfos(null, null, "$PlcLogic$", true)).Returns(Mock.Of<IAsyncResult>(r => r.AsyncWaitHandle == new ManualResetEvent(true)));
         dfs.Setup(d => d.EndGetDirectoryInfo(It.IsAny<IAsyncResult>())).Returns((IDirInfo[])null);
         online.Setup(o => o.CreateDirFunctionService()).Returns(dfs.Object);
         Answer(online, 0x20, 1, Reply(0xA0, 1, Tag(0x10, t => t.Setup(r => r.ReadUInt()).Returns(1u))));

         // The details come in two parts: a start request is answered with the first part and the handle 5 of the
         // rest, a request that continues the handle with the end.
         bool bStart = false;
         int nRequests = 0;
         var kind = new Mock<IDataNodeWriter>();
         // Each number written to the request's 0x0f tag sets bStart: 1 makes it true, anything
         // else false. So the kind of the last request picks the reply.
         kind.Setup(w => w.Write(It.IsAny<uint>())).Callback((uint n) => bStart = n == 1);
         IServiceTagReader file = Tag(0x15, t => t.Setup(r => r.ReadString(System.Text.Encoding.ASCII)).Returns("$TBF$/Application.app"));
         IServiceReader first = Reply(0xA0, 2, Tag(0x91, Tag(0x14, t => { }), file), Tag(0x17, t => t.Setup(r => r.ReadInt()).Returns(5)));
         IServiceReader last = Reply(0xA0, 2, Tag(0xFF7F, t => { }));
         // Answer is called with a null reply, and its ExecuteService setup is then overridden
         // below, since Moq uses the latest matching setup.
         var details = Answer(online, 0x20, 2, null);
         details.Setup(w => w.AddDataTag(0x0f, It.IsAny<ContentAlignment>())).Returns(kind.Object);
         // The fifth details request throws TimeoutException. The expected exchange is a start
         // request answered by first, then a continuation answered by last.
         online.Setup(o => o.ExecuteService(details.Object)).Returns(() => ++nRequests > 4 ? throw new TimeoutException() : bStart ? first : last);

         var service = new BackupAndRestoreService();
         service.Invoke(online.Object, true);
         IBackupAndRestoreInformation info = service.ReadBackupInformationFromDeviceNoUI();

         Assert.Equal(BackupAndRestoreMode.AppFiles, info.Mode);
         // Assert.Single requires the file of the first part exactly once; the closing part adds
         // none.
         Assert.Equal("$TBF$/Application.app", Assert.Single(info.FileEntries).Path);
      }

      private static Mock<ITaggedServiceWriter> Answer(Mock<IOnlineDevice11> online, long lGroup, int nCommand, IServiceReader reply)
      {
         // DefaultValue.Mock makes members without a setup return mocks instead of null, so the
         // service can add tags to the request without each one being set up.
         var request = new Mock<ITaggedServiceWriter> { DefaultValue = DefaultValue.Mock };
         online.Setup(o => o.CreateService(lGroup, nCommand)).Returns(request.Object);
         online.Setup(o => o.ExecuteService(request.Object)).Returns(reply);
         return request;
      }

      private static IServiceReader Reply(long lGroup, int nCommand, params IServiceTagReader[] tags)
      {
         var reply = new Mock<IServiceReader>();
         reply.SetupGet(r => r.Header).Returns(Mock.Of<IServiceHeader>(h => h.CommandGroup == lGroup && h.Command == nCommand));
         // A new enumerator per call, so a reply read twice starts again from its first tag.
         reply.Setup(r => r.GetEnumerator()).Returns(() => Enumerator(tags));
         return reply.Object;
      }

      private static IServiceTagReader Tag(int nTagId, Action<Mock<IServiceTagReader>> setup)
      {
         var tag = new Mock<IServiceTagReader>();
         tag.SetupGet(t => t.TagId).Returns(nTagId);
         setup(tag);
         return tag.Object;
      }

      private static IServiceTagReader Tag(int nTagId, params IServiceTagReader[] children)
      {
         return Tag(nTagId, t => t.Setup(r => r.GetEnumerator()).Returns(() => Enumerator(children)));
      }

      private static IServiceTagEnumerator Enumerator(IServiceTagReader[] tags)
      {
         // n starts at -1, so the first MoveNext moves to 0. With two tags, MoveNext returns true,
         // true, then false, and Current is tags[n].
         int n = -1;
         var enumerator = new Mock<IServiceTagEnumerator>();
         enumerator.Setup(e => e.MoveNext()).Returns(() => ++n < tags.Length);
         enumerator.SetupGet(e => e.Current).Returns(() => tags[n]);
         return enumerator.Object;
      }
   }
}
