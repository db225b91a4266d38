// Stand-in for the LxUpload COM server (interop names as tlbimp gives them). The real server read its
// upload URL from the installation's web.config; this one reads it from the registry value
// HKLM\Software\Tallatix\LxUpload\UploadUrl and POSTs each file of the list to it.
using System;
using System.IO;
using System.Net;
using Microsoft.Win32;

namespace LxUpload
{
    public enum __MIDL___MIDL_itf_LxUpload_0001_0064_0001
    {
        UTAddData = 1
    }

    public class UploadManagerClass
    {
        public void UploadFileList(string fileList, int uploadType, int flags)
        {
            string url;
            using (var key = Registry.LocalMachine.OpenSubKey(@"Software\Tallatix\LxUpload"))
            {
                url = key == null ? null : key.GetValue("UploadUrl") as string;
            }
            if (string.IsNullOrEmpty(url))
                throw new InvalidOperationException("LxUpload: no UploadUrl configured");

            foreach (var file in fileList.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (!File.Exists(file))
                    continue;
                using (var client = new WebClient())
                {
                    client.Headers["X-Upload-Type"] = uploadType.ToString();
                    client.Headers["X-File-Name"] = Path.GetFileName(file);
                    client.UploadData(url, "POST", File.ReadAllBytes(file));
                }
            }
        }
    }
}
