/*
 * Keeps the test statuses for one function in a single XML file, serialized as FunctionData.
 * Before a read or an update, the file is created if it is missing: first with only the validation
 * flag, then with an entry for the requested test set to NotExecuted. Each change reads the whole
 * document, truncates the file and writes the document back through the same stream. Failures are
 * shown through the frame environment adapter rather than thrown, and reads fall back to
 * NotExecuted.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation
{
    public class FunctionDataXmlManager
    {
        private string filePath;

        private IToolBase toolBase;

        /// <summary>
        /// Written to the file only when CreateFunctionData creates it; a file that already exists
        /// keeps its stored flag.
        /// </summary>
        private bool isFunctionMustBeValidated;

        public FunctionDataXmlManager(IToolBase toolBase, string filePath, bool isFunctionMustBeValidated) 
        {
            this.filePath = filePath;
            this.toolBase = toolBase;
            this.isFunctionMustBeValidated = isFunctionMustBeValidated;
        }

        public void CreateFunctionData()
        {
            var serializer = new XmlSerializer(typeof(FunctionData));

            // Path.GetDirectoryName gives null for a root or null path, and in that case nothing
            // is written.
            if(Path.GetDirectoryName(filePath) == null)
            {
                return;
            }

            if (!Directory.Exists(Path.GetDirectoryName(filePath)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            }

            // File.Create replaces any existing file, so calling this directly discards every
            // recorded test.
            using (var writer = File.Create(filePath))
            {
                try
                {
                    var data = new FunctionData
                    {
                        IsFunctionMustBeValidated = this.isFunctionMustBeValidated
                    };

                    serializer.Serialize(writer, data);
                }
                catch (Exception exc)
                {
                    // Serialization errors are reported and swallowed, but errors from creating
                    // the directory or the file reach the caller.
                    this.ShowErrorMessage(exc.Message);
                }

                writer.Close();
            }
        }

        public TestStatus GetTestStatus(string testName)
        {
            var serializer = new XmlSerializer(typeof(FunctionData));
            this.InitializeFunctionDataIfNotExists(testName);

            using (var reader = File.OpenRead(this.filePath))
            {
                try
                {
                    var data = (FunctionData)serializer.Deserialize(reader);
                    // An unknown test name, or a null Tests list, reads as NotExecuted. A null list
                    // throws here and the catch reports it before returning NotExecuted.
                    return data.Tests.FirstOrDefault(test => test.TestName == testName)?.TestStatus ?? TestStatus.NotExecuted;
                }
                catch (Exception exc)
                {
                    this.ShowErrorMessage(exc.Message);
                    return TestStatus.NotExecuted;
                }
            }
        }

        public void CreateTestEntryIfNot(string testName)
        {
            var serializer = new XmlSerializer(typeof(FunctionData));

            // FileMode.Open needs the file to exist already, and this method never creates it.
            using (var writer = new FileStream(this.filePath, FileMode.Open))
            {
                try
                {
                    var data = (FunctionData)serializer.Deserialize(writer);
                    // Truncating after the read makes the next Serialize replace the old document
                    // instead of writing after it.
                    writer.SetLength(0);

                    // A test is added only when no entry has the same name, so names stay unique
                    // and repeated calls add nothing.
                    if (data.Tests.FirstOrDefault(test => test.TestName == testName) == null)
                    {
                        var test = new Test
                        {
                            TestName = testName,
                            TestStatus = TestStatus.NotExecuted
                        };

                        data.Tests.Add(test);
                    }

                    serializer.Serialize(writer, data);
                }
                catch (Exception exc)
                {
                    this.ShowErrorMessage(exc.Message);
                }
            }
        }
        
        public void UpdateTestStatus(string testName, TestStatus testStatus)
        {
            var serializer = new XmlSerializer(typeof(FunctionData));
            this.InitializeFunctionDataIfNotExists(testName);

            using (var writer = new FileStream(this.filePath, FileMode.Open))
            {
                try
                {
                    var data = (FunctionData)serializer.Deserialize(writer);
                    writer.SetLength(0);
                    var existingTest = data.Tests.FirstOrDefault(test => test.TestName == testName);
                    // Only existing entries change. If the file already existed without this test,
                    // the update is dropped and GetTestStatus keeps returning NotExecuted.
                    if (existingTest != null)
                    {
                        existingTest.TestStatus = testStatus;
                    }
                    serializer.Serialize(writer, data);
                }
                catch (Exception exc)
                {
                    this.ShowErrorMessage(exc.Message);
                }
            }
        }

        /// <summary>
        /// Creation runs only when the file is absent, and the order matters: CreateFunctionData
        /// must write the file before CreateTestEntryIfNot can open it with FileMode.Open.
        /// </summary>
        private void InitializeFunctionDataIfNotExists(string testName)
        {
            try
            {
                if (File.Exists(this.filePath))
                {
                    return;
                }

                this.CreateFunctionData();
                this.CreateTestEntryIfNot(testName);
            }
            catch (Exception exc)
            {
                this.ShowErrorMessage(exc.Message);
            }
        }

        private void ShowErrorMessage(string message)
        {
            // Each catch block in this class ends here, showing the message through a newly
            // created frame environment adapter.
            this.toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowError(message);
        }
    }
}
