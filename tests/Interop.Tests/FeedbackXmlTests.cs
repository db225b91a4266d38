/*
 * Checks that the generic XML serializer round-trips feedback data both through a file and through
 * a string. The first part saves a file list with one company folder to a temp file and reads it
 * back. It then deletes the file and loads again: the load yields an empty folder list and leaves
 * a file behind. The second part turns a test result into an XML string and parses it back.
 */
using System;
using System.IO;
using Lannetra.Common.Feedback.DataModules;
using Lannetra.Common.Feedback.DataModules.SybaseConversion;
using Xunit;

namespace Interop.Tests
{
    public class FeedbackXmlTests
    {
        [Fact]
        public void FeedbackDataRoundTripsThroughFileAndString()
        {
            var fileList = new SybaseConversionFeedbackFileList { Backup = "backup.zip" };
            var folder = new Folder { Type = tFolderType.company, Name = "Firma 1", Id = 7, IdSpecified = true };
            folder.File.Add(new FolderFile { FileInfo = new FolderFileFileInfo { FileName = "daten.db", Size = 1024, SizeSpecified = true } });
            fileList.Folder.Add(folder);
            var file = new FileInfo(Path.Combine(Path.GetTempPath(), "Interop.Tests." + Guid.NewGuid() + ".xml"));
            var listSerializer = new GenericXmlSerializer<SybaseConversionFeedbackFileList>();
            try
            {
                listSerializer.SaveToXml(fileList, file);
                var loaded = listSerializer.LoadFromXml(file).Folder[0];
                // The expected values are compared as boxed objects, so Size and Duration are
                // written as long literals to match the loaded values' type.
                Assert.Equal(new object[] { tFolderType.company, "Firma 1", 7, "daten.db", 1024L },
                    new object[] { loaded.Type, loaded.Name, loaded.Id, loaded.File[0].FileInfo.FileName, loaded.File[0].FileInfo.Size });

                file.Delete();
                // Loading a missing file does not throw; it returns an empty list and writes the
                // file, as the next assert shows.
                Assert.Empty(listSerializer.LoadFromXml(file).Folder);
                Assert.True(File.Exists(file.FullName));
            }
            finally
            {
                // Deletes the file that loading the missing file recreated, or the one left behind
                // when an assert failed.
                file.Delete();
            }

            var resultSerializer = new GenericXmlSerializer<SybaseConversionFeedbackServerServiceTestResult>();
            var result = new SybaseConversionFeedbackServerServiceTestResult { IsInstalled = true, LogFileCount = "2", Duration = 15 };
            result.LogFiles.Add("a.log");
            result.InstallationResult.Add(new tInstResult());
            string xml = resultSerializer.SaveToXml(result);
            var back = resultSerializer.LoadFromXml(xml);
            Assert.Equal(new object[] { true, "2", 15L, "a.log", 1 },
                new object[] { back.IsInstalled, back.LogFileCount, back.Duration, back.LogFiles[0], back.InstallationResult.Count });
        }
    }
}
