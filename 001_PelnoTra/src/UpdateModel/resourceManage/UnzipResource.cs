/*
 * Unpacks a zip file into a folder: unzipRes streams its entries through SharpZipLib's
 * ZipInputStream, creates folders, and copies each file's bytes in 4096-byte chunks. Any exception
 * is logged and returned as RET_FAIL_UNZIP_RES_FILE. Entries written before a failure stay on
 * disk.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using UpdateModel.interfaces;
using UpdateModel.updateLog;

namespace UpdateModel.resourceManage
{
    /// <summary>
    /// Unpacks a downloaded base resource package into the resource folder.
    /// </summary>
    public class UnzipResource
    {
        readonly string m_zipFile;
        readonly string m_destDir;

        public UnzipResource(string zipFile, string destDir)
        {
            m_zipFile = zipFile;
            m_destDir = destDir;
        }

        /// <summary>
        /// RET_SUCCESS when every entry is written; an entry whose path would leave the folder
        /// fails the whole unpack.
        /// </summary>
        public int unzipRes()
        {
            try
            {
                // The root is the full path with exactly one trailing separator, e.g. "res" gives
                // ".../res/". This keeps a sibling such as ".../resX" from passing the prefix
                // check below.
                string root = Path.GetFullPath(m_destDir + "/").TrimEnd('/', '\\') + Path.DirectorySeparatorChar;
                using (ZipInputStream zip = new ZipInputStream(File.OpenRead(m_zipFile)))
                {
                    ZipEntry entry;
                    byte[] buffer = new byte[4096];
                    while ((entry = zip.GetNextEntry()) != null)
                    {
                        // GetFullPath resolves "..", so an entry named "../x" ends up outside root
                        // and fails the ordinal prefix check.
                        string target = Path.GetFullPath(Path.Combine(m_destDir, entry.Name));
                        if (!target.StartsWith(root, StringComparison.Ordinal))
                        {
                            UpdateLog.ERROR_LOG("UnzipResource: entry outside folder: " + entry.Name);
                            return UpdateFlow.RET_FAIL_UNZIP_RES_FILE;
                        }
                        if (entry.IsDirectory)
                        {
                            Directory.CreateDirectory(target);
                            continue;
                        }
                        // Parent folders are created here because a file entry can come without a
                        // directory entry before it.
                        Directory.CreateDirectory(Path.GetDirectoryName(target));
                        using (FileStream output = File.Create(target))
                        {
                            int n;
                            // Read returns only the current entry's bytes and returns 0 at its
                            // end.
                            while ((n = zip.Read(buffer, 0, buffer.Length)) > 0)
                            {
                                output.Write(buffer, 0, n);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                UpdateLog.ERROR_LOG("UnzipResource: " + m_zipFile + " " + e.Message);
                return UpdateFlow.RET_FAIL_UNZIP_RES_FILE;
            }
            return UpdateFlow.RET_SUCCESS;
        }
    }
}
