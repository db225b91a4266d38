/*
 * Points the log manager at a temp file and runs an endpoint query with null arguments, which
 * fails with a FaultException. It then checks that the pipe-separated error line lands in that
 * file, naming the level, the source class, the message and the exception type.
 */
using System;
using System.IO;
using System.ServiceModel;
using Hmg.Core.Diagnostics.Logging;
using Lannetra.ServiceModel.ServiceDiscovery;
using Xunit;

namespace Interop.Tests
{
    public class LoggingTests
    {
        [Fact]
        public void PartWritesItsErrorLineToTheLogFile()
        {
            string file = Path.Combine(Path.GetTempPath(), "Interop.Tests." + Guid.NewGuid() + ".log");
            LogManager.LogFileName = file;
            try
            {
                Assert.Throws<FaultException>(() => RuntimeExtensions.QueryServiceEndpoints(null, "IAny", null, false));
                string log = File.ReadAllText(file);
                Assert.Contains("|ERROR|Lannetra.ServiceModel.ServiceDiscovery.RuntimeExtensions|Fail to query for service endpoints.|System.NullReferenceException", log);
            }
            finally
            {
                // The log manager is reset before the file is deleted, so it no longer points at
                // this file.
                LogManager.LogFileName = null;
                File.Delete(file);
            }
        }
    }
}
