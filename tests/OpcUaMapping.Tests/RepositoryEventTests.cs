/*
 * Checks that the event arguments for adding a repository source start with no cancel exception,
 * keep only the exception from the latest Cancel call, and reject a null exception with
 * ArgumentNullException.
 */
using System;
using ELREVIA.OpcUaInformationModelRepository;
using Xunit;

namespace OpcUaMapping.Tests
{
    public class RepositoryEventTests
    {
        [Fact]
        public void AddingARepositoryIsVetoedByTheLastHandlerException()
        {
            var args = new RepositorySourceAddingEventArgs("Local");
            Assert.Null(args.CancelException);

            args.Cancel(new InvalidOperationException("first"));
            args.Cancel(new InvalidOperationException("second"));

            Assert.Equal("second", args.CancelException.Message);
            Assert.Throws<ArgumentNullException>(() => args.Cancel(null));
        }
    }
}
