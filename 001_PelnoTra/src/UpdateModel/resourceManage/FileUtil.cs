using UnityEngine;
using System.Threading;
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using ICSharpCode.SharpZipLib.Zip;
using UpdateModel.updateLog;
using UpdateModel.net;

namespace UpdateModel.resourceManage {
    internal class FileUtil
	{
        public FileUtil()
        {
			
        }

		static int nReadCount = 0;
		static int nWriteCount = 0;

		/// <summary>
		/// Returns a 32-character lowercase hex digest, or an empty string when the file is missing
		/// or reading it fails.
		/// </summary>
		public static string MD5(string filePath)
		{
            
			if (!File.Exists(filePath)) {
				return string.Empty;
			}
			try
			{
			    FileStream file = new FileStream(filePath, FileMode.Open);
			    MD5 md5 = new MD5CryptoServiceProvider();
			    byte[] retVal = md5.ComputeHash(file);
			    file.Close();
					
			    StringBuilder sb = new StringBuilder();
			    for (int i = 0; i < retVal.Length; i++)
			    {
			        sb.Append(retVal[i].ToString("x2"));
			    }
			    return sb.ToString();
			}catch(Exception e){
				UpdateLog.ERROR_LOG("calc md5 fail : " + e.Message + "\n" + e.StackTrace);
			}
			return string.Empty;
		}

		/// <summary>
		/// Returns the path of the extracted file, or an empty string when no entry matches or any
		/// exception occurs.
		/// </summary>
		public static string getFileFromAPK(string apkPath, string unzipDir, string findFileName) {
			string apkUrl = apkPath;
			apkUrl = apkUrl.Replace("!/assets", string.Empty);
			apkUrl = apkUrl.Replace("jar:file://", string.Empty);
			string localFilePath = string.Empty;
			FileStream fs = null;
			try
			{
				string binFilepath = "assets";
				string binFilterdir =  binFilepath + "/bin";
				try
				{
					fs = File.OpenRead(apkUrl);
				}catch(Exception e){
					ResourcePatch.DoLog("create dir error: " + e.Message);
				}
				ZipFile zipFile = new ZipFile(fs);
				nReadCount= (int)zipFile.Count ;
				ResourcePatch.DoLog("GetFiles Count: " + nReadCount);
				// The stream is rewound after ZipFile read it, so that ZipInputStream reads the
				// entries from the start.
				fs.Seek(0, SeekOrigin.Begin);
				
				using (ZipInputStream stream = new ZipInputStream(fs))
				{
					ZipEntry entry = null;
					while ((entry = stream.GetNextEntry()) != null)
					{
						string dir = Path.GetDirectoryName(entry.Name);
						// Any entry whose directory contains "assets/bin" is skipped and counted
						// in nWriteCount.
						if (dir.Contains(binFilterdir)) {
							nWriteCount++;
							continue;
						}
						
						string file = Path.GetFileName(entry.Name);
						
						if(!string.IsNullOrEmpty(file))
						{
							// Entries are matched by file name alone, whatever their directory,
							// and only the first match is extracted.
							if (file == findFileName)
							{
								try
								{
									FileStreamInfo streamInfo = new FileStreamInfo();
									//将APK内文件路径修改为本地缓存目录存放
									file = Path.Combine(unzipDir, file);
									file = file.Replace('\\', '/'); // bug fix 20130726 for 乱码
									using (FileStream localOutput = File.Create(file))
									{
										int curSize = Convert.ToInt32(entry.Size);
										GZipUtils.GetFile(ref streamInfo, file, stream, curSize);
										localOutput.Write(streamInfo.buffer, 0, streamInfo.length);
										//立即写入文件。
										localOutput.Flush();

										localOutput.Close();
										//设置APK内文件路径
										localFilePath = file;
										break;
									}//must be release resource in time
								}
								finally
								{
									// The zip stream is closed right after the matching entry, and
									// the loop ends through the break above.
									stream.Close();
								}
							}
						}
						//必须每隔一段时间进行Sleep来减少性能的损耗。
						Thread.Sleep(1);
					}//end while
				}//at some times occurs close failed that lead to continue crash			
				return localFilePath;
			}
			catch (System.Exception)
			{
				return localFilePath;
			}
			finally
			{
				if (fs != null)
				{
					fs.Close();
					fs = null;
				}
			}
		}
		
		/// <summary>
		/// Busy-waits on the calling thread until WWW finishes; concatenating with string.Empty
		/// turns a null text into an empty string.
		/// </summary>
		public static string getFileFromAPKUseWWW() {
			string apkUrl = "jar:file://" + Application.dataPath + "!/assets" + "/LocalVersion.xml";
			WWW localVersionWWW = new WWW (apkUrl);
			do {
				
			} while(!localVersionWWW.isDone);
			return string.Empty + localVersionWWW.text;
		}
    }
}
