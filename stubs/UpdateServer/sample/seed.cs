// Sets up the sample for the update logic (run with Mono's csharp, MONO_IOMAP=all):
//   SAMPLE=<this folder> LISA_HOME=/tmp/lisa-sample csharp seed.cs
// - packs packages/<name>/ into www/pub/<product>/<name>.zip (file modes kept, so setup.sh can run)
// - copies client/ (local catalogues, registration INI, feed file) to LISA_HOME
// - writes the registry values that point the update logic at http://127.0.0.1:8765 and at LISA_HOME, and ShowLisa's
//   program folder (Prog) at the update runner's stand-in stubs/LisaRunner/bin/Debug/net48
// - writes the installation service's store: Buchhalter 27.1.0.0 installed, no update guarantee model
LoadAssembly("System.IO.Compression");
LoadAssembly("System.IO.Compression.FileSystem");
using System.IO;
using System.IO.Compression;
using Microsoft.Win32;

var sample = Path.GetFullPath(Environment.GetEnvironmentVariable("SAMPLE") ?? ".");
var home = Environment.GetEnvironmentVariable("LISA_HOME") ?? "/tmp/lisa-sample";
var server = "http://127.0.0.1:8765/";
var common = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

foreach (var package in new[] { "buchhalter/buchhalter_2027_2", "lohn/lohn_2027_1" })
{
    var zip = Path.Combine(sample, "www/pub", package + ".zip");
    Directory.CreateDirectory(Path.GetDirectoryName(zip));
    File.Delete(zip);
    using (var archive = ZipFile.Open(zip, ZipArchiveMode.Create))
        foreach (var file in Directory.GetFiles(Path.Combine(sample, "packages", Path.GetFileName(package))))
        {
            var entry = archive.CreateEntryFromFile(file, Path.GetFileName(file));
            entry.ExternalAttributes = (file.EndsWith(".sh") ? 0x81ED : 0x81A4) << 16;
        }
}

if (Directory.Exists(home))
    Directory.Delete(home, true);
foreach (var file in Directory.GetFiles(Path.Combine(sample, "client"), "*", SearchOption.AllDirectories))
{
    var target = Path.Combine(home, file.Substring(Path.Combine(sample, "client").Length + 1));
    Directory.CreateDirectory(Path.GetDirectoryName(target));
    File.Copy(file, target, true);
}
File.Copy(Path.Combine(sample, "LxRegi2.sh"), Path.Combine(home, "LxRegi2.sh"), true);
System.Diagnostics.Process.Start("chmod", "755 " + Path.Combine(home, "LxRegi2.sh")).WaitForExit();

var lm = Registry.LocalMachine;
foreach (var owned in new[] { @"Software\Tallatix\Installiert", @"Software\Tallatix\Gemeinsame Dateien\Update Manager", @"Software\Tallatix\LxUpload" })
    lm.DeleteSubKeyTree(owned, false);
using (var k = lm.CreateSubKey(@"Software\Tallatix\Gemeinsame Dateien\Update Manager"))
{
    k.SetValue("StatusURLLegacy", server + "status/legacy");
    k.SetValue("StatusURLCloud", server + "status/cloud");
    k.SetValue("DefaultSource", "Legacy");
    k.SetValue("SendFeedback", "true");
}
using (var k = lm.CreateSubKey(@"Software\Tallatix\Gemeinsame Dateien\Update Manager\Verzeichnisse"))
{
    k.SetValue("Daten", Path.Combine(home, "feeds"));
    k.SetValue("News", Path.Combine(home, "News"));
    k.SetValue("Prog", Path.GetFullPath(Path.Combine(sample, "../../LisaRunner/bin/Debug/net48")));
}
using (var k = lm.CreateSubKey(@"Software\Tallatix\Installiert\Buchhalter"))
{
    k.SetValue("LDC", Path.Combine(home, "Buchhalter/buchhalter.ldc"));
    k.SetValue("Name", "Tallatix Buchhalter");
    k.SetValue("RedirURL", server + "ldc/");
    k.SetValue("Guid", "{0B6E54A1-2C3D-4E5F-8071-A2B3C4D5E6F8}");
    k.SetValue("Push", "1");
}
using (var k = lm.CreateSubKey(@"Software\Tallatix\Installiert\Lohn"))
{
    k.SetValue("LDC", Path.Combine(home, "Lohn/lohn.ldc"));
    k.SetValue("Name", "Tallatix Lohn");
    k.SetValue("RedirURL", server + "ldc/");
    k.SetValue("Guid", "{1C7F65B2-3D4E-4F60-9182-B3C4D5E6F7A9}");
    k.SetValue("Push", "1");
    k.SetValue("Path", Path.Combine(home, "Lohn"));
    k.SetValue("RegSubPath", @"Online\Lohn");
}
using (var k = lm.CreateSubKey(@"Software\Tallatix\Installiert\Online\Lohn"))
    k.SetValue("reg", Path.Combine(home, "Lohn/lohn.reg"));
using (var k = lm.CreateSubKey(@"Software\Tallatix\Installiert\LxRegi2"))
    k.SetValue("exe", Path.Combine(home, "LxRegi2.sh"));
using (var k = lm.CreateSubKey(@"Software\Tallatix\LxUpload"))
    k.SetValue("UploadUrl", server + "feedback");

var store = Path.Combine(common, "Tallatix/Update Service");
var storeDir = Directory.CreateDirectory(store);
File.WriteAllText(Path.Combine(store, "store.xml"),
    "<store><product code=\"6f1c2a3b-4d5e-4f60-8a71-92b3c4d5e6f7\" version=\"27.1.0.0\" guaranteeModel=\"false\" /></store>");
File.Delete(Path.Combine(store, "installing.lock"));
Console.WriteLine("sample ready in " + home);
