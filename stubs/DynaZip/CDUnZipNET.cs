// Stand-in for DynaZip's CDUnZipNET (unzip component): only the members the update logic calls,
// doing the real extraction with System.IO.Compression. Setting ActionDZ runs it synchronously.
using System;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices;

public class CDUnZipNET : IDisposable
{
    public delegate void OnUnZipMajorStatus(string itemName, int percent, ref int bCancel);
    public delegate void OnUnZipMinorStatus(string itemName, int percent, ref int bCancel);

    public enum DUZACTION { DUZACTION_NOACTION = 0, DUZACTION_UNZIP_ALL = 8 }

    [Flags]
    public enum UNZIPSUBOPTION { UNZIPSO_NONE = 0, UNZIPSO_DIR_STRUCT_ASIS = 0x2 }

    public enum UNZIPRESPONSE
    {
        UNZ_OK = 0, NO_ERROR = 0, ERROR_BAD_FORMAT, ERROR_BAD_ZIP_FILE_FORMAT, ERROR_INSUFFICIENT_MEMORY,
        ERROR_NOT_ENOUGH_MEMORY, ERROR_FILE_NOT_FOUND, ERROR_NO_FILES_TO_EXTRACT, ERROR_CANT_OVERWRITE_SOURCE_DRIVE,
        ERROR_INDEX_OUT_OF_BOUNDS, ERROR_ERROR_CREATING_OUT_FILE, ERROR_ERROR_OPENING_ZIPFILE, ERROR_CRC,
        ERROR_USER_ABORTED, ERROR_SKIP, ERROR_COMPRESSION_SKIP, ERROR_CANT_DECRYPT, ERROR_OPERATION_BUSY,
        ERROR_OPERATION_VOLUME_ID, ERROR_BAD_PARAMS, ERROR_OPERATION_STOPPED, ERROR_OPERATION_SKIP, ERROR_OUT_OF_DISK_SPACE
    }

    public string ZIPFile { get; set; }
    public string Filespec { get; set; }
    public string Destination { get; set; }
    public bool OverwriteFlag { get; set; }
    public bool AllQuiet { get; set; }
    public bool QuietFlag { get; set; }
    public bool RecurseFlag { get; set; }
    public bool MessageCallbackFlag { get; set; }
    public bool MajorStatusFlag { get; set; }
    public bool MinorStatusFlag { get; set; }
    public UNZIPSUBOPTION UnzipSubOptions { get; set; }
    public UNZIPRESPONSE ErrorCode { get; private set; }

    [DllImport("libc", SetLastError = true)]
    private static extern int chmod(string path, uint mode);

    public event OnUnZipMajorStatus UnZipMajorStatus;
    public event OnUnZipMinorStatus UnZipMinorStatus;

    public DUZACTION ActionDZ
    {
        get { return DUZACTION.DUZACTION_NOACTION; }
        set
        {
            if (value == DUZACTION.DUZACTION_UNZIP_ALL)
                ErrorCode = UnzipAll();
        }
    }

    private UNZIPRESPONSE UnzipAll()
    {
        if (string.IsNullOrEmpty(ZIPFile) || string.IsNullOrEmpty(Destination))
            return UNZIPRESPONSE.ERROR_BAD_PARAMS;
        if (!File.Exists(ZIPFile))
            return UNZIPRESPONSE.ERROR_FILE_NOT_FOUND;
        try
        {
            using (var archive = ZipFile.OpenRead(ZIPFile))
            {
                int count = archive.Entries.Count;
                if (count == 0)
                    return UNZIPRESPONSE.ERROR_NO_FILES_TO_EXTRACT;
                for (int i = 0; i < count; i++)
                {
                    var entry = archive.Entries[i];
                    string name = (UnzipSubOptions & UNZIPSUBOPTION.UNZIPSO_DIR_STRUCT_ASIS) != 0 ? entry.FullName : entry.Name;
                    string target = Path.Combine(Destination, name.Replace('\\', '/'));
                    if (entry.FullName.EndsWith("/"))
                    {
                        Directory.CreateDirectory(target);
                        continue;
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    if (File.Exists(target) && !OverwriteFlag)
                        continue;
                    int cancel = 0;
                    if (MinorStatusFlag && UnZipMinorStatus != null)
                        UnZipMinorStatus(entry.FullName, 0, ref cancel);
                    entry.ExtractToFile(target, true);
                    // Unix: keep the entry's permission bits, as unzip does, so an unpacked setup script can run.
                    int mode = (entry.ExternalAttributes >> 16) & 0xFFF;
                    if (mode != 0 && Environment.OSVersion.Platform == PlatformID.Unix)
                        chmod(target.Replace('\\', '/'), (uint)mode);
                    if (MajorStatusFlag && UnZipMajorStatus != null)
                        UnZipMajorStatus(entry.FullName, (i + 1) * 100 / count, ref cancel);
                    if (cancel != 0)
                        return UNZIPRESPONSE.ERROR_USER_ABORTED;
                }
            }
            return UNZIPRESPONSE.UNZ_OK;
        }
        catch (InvalidDataException)
        {
            return UNZIPRESPONSE.ERROR_BAD_ZIP_FILE_FORMAT;
        }
        catch (IOException)
        {
            return UNZIPRESPONSE.ERROR_ERROR_CREATING_OUT_FILE;
        }
    }

    public void Dispose()
    {
    }
}
