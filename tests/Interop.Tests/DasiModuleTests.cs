/*
 * Tests COMWithCatid against a class that carries Guid, ProgId and Catid attributes. The ProgId is
 * read back, registration adds the category key under the class's CLSID key, and unregistering
 * removes that key again. A type without those attributes makes registration throw a
 * UserException.
 */
using System;
using System.Runtime.InteropServices;
using Lannetra.Common.ExternDasiModuleIntegration;
using Microsoft.Win32;
using Tallatix.Common.Exceptions;
using Xunit;

namespace Interop.Tests
{
    [Guid("6E1C7A52-3B1D-4C39-9A0E-2F3D4B5C6A71"), ProgId("Interop.Tests.SampleModule"), Catid("{9D2E4F60-1A2B-4C3D-8E9F-A0B1C2D3E4F5}")]
    public class SampleModule
    {
    }

    public class DasiModuleTests
    {
        private const string ClsidKey = "CLSID\\{6E1C7A52-3B1D-4C39-9A0E-2F3D4B5C6A71}";

        [Fact]
        public void ModuleIsRegisteredUnderItsCategoryAndUnregistered()
        {
            Assert.Equal("Interop.Tests.SampleModule", COMWithCatid.GetProgId(typeof(SampleModule)));
            Registry.ClassesRoot.CreateSubKey(ClsidKey).Close(); // as regasm does before calling the register function
            try
            {
                COMWithCatid.RegisterModule(typeof(SampleModule));
                using (var category = Registry.ClassesRoot.OpenSubKey(ClsidKey + "\\Implemented Categories\\{9D2E4F60-1A2B-4C3D-8E9F-A0B1C2D3E4F5}"))
                    Assert.NotNull(category);
            }
            finally
            {
                COMWithCatid.UnregisterModule(typeof(SampleModule));
            }
            // Unregistering removes the whole CLSID key, including the one created before the
            // register call.
            Assert.Null(Registry.ClassesRoot.OpenSubKey(ClsidKey));

            // This test class has none of the module attributes.
            var ex = Assert.Throws<UserException>(() => COMWithCatid.RegisterModule(typeof(DasiModuleTests)));
            Assert.Equal("Fehler beim Registrieren von Interop.Tests.DasiModuleTests", ex.UserMessage);
        }
    }
}
