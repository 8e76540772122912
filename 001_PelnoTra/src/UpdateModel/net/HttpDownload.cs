/*
 * Fetches files over HTTP GET, either one file with resume and retry or many packed resource
 * entries in parallel, checked by MD5. DownloadFile and ThreadCallBack both write through the
 * static download method, which issues range requests and streams the body to a file. download
 * reports progress to UpdateManage and stops reading when a background stop is flagged there.
 * DownloadFileByMultiThread queues entries on an HttpThreadPool and gathers failures in
 * _failDownloadFile under m_locker, then retries only those failures.
 */
using UpdateModel.resourceManage;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Net;
using System;
using UpdateModel.updateLog;
using UpdateModel.interfaces;
using UnityEngine;

namespace UpdateModel.net
{
	internal class HttpDownload
	{
		private static string _TAG = "HttpDownload.cs ";
		/// <summary>
		/// Returns 1 (FLOW_OK) once one attempt succeeds, otherwise the code of the last attempt.
		/// download closes the stream in every path, so each attempt opens it again.
		/// </summary>
		public int DownloadFile(string strFileName, string url, bool isContinue = true, bool isRetryAllways = false)
		{
			UpdateLog.INFO_LOG(_TAG + "DownloadFile(string strFileName, string url, bool isContinue = true) : " + strFileName + "," + url + "," + isContinue);
			int ret = -1;
			int retryCount = 3;
			int retryNums = 0;
			// Normally allows three attempts with a two-second pause between them. With
			// isRetryAllways, retryCount keeps falling below zero until the break below, which
			// gives 31 attempts in total.
			while(retryCount > 0 || isRetryAllways)
			{
			    UpdateManage.getInstance().setRetryTimes(retryNums);
				long nLocalLength = 0;
				FileStream localFileStream = null;
				// When resuming, the existing file is opened for writing and its length becomes
				// the range start for download.
				if (System.IO.File.Exists(strFileName) && isContinue != false)
				{
					localFileStream = System.IO.File.OpenWrite(strFileName);
					nLocalLength = localFileStream.Length;
					// Steps back one byte, so the last stored byte is written again: for a
					// 1000-byte file the stream is positioned at 999 and an open-ended range
					// starting at 999 is requested.
					if (nLocalLength>0) {
						nLocalLength =  nLocalLength-1;
					}
					localFileStream.Seek(nLocalLength, SeekOrigin.Current);// 移动文件流中的当前指针
				}
				else
				{
					try{
						localFileStream = new System.IO.FileStream(strFileName, System.IO.FileMode.Create);
					}catch(Exception e)
					{
						Debug.LogError("file="+strFileName+"\n" +e.Message);
					}
					nLocalLength = 0;
				}
				// A file that could not be created counts as a failed attempt instead of throwing.
				ret = localFileStream == null ? UpdateFlow.FLOW_FAIL : download(url, localFileStream, nLocalLength, 0, false);
				if(ret == 1)
				{
					break;
				}
				if(localFileStream != null && localFileStream.CanWrite)
				{
					localFileStream.Close();
				}
				System.Threading.Thread.Sleep(2000);
				retryCount--;
				retryNums++;
				if(retryCount < -27)
				{
					break;
				}
			}
			return ret;
		}
		
		private const int _MAX_THREAD_COUNT = 5;
		private const int _BUFFER = 5120;
		private const int _MAX_ERROR_LIMIT = 10;
		private const int _SLEEP_TIME = 1000;
		private const int _RETRAY_TIMES = 3;
		
		private int _totalDownloadFileCount = 0;
		private int _currentDownloadFileCount = 0;
		
		private object m_locker = new object();
		private List<MapFileData> _failDownloadFile = new List<MapFileData>();
		
		/// <summary>
		/// Makes up to three passes. After a pass with failures, mapFileDataList is replaced by the
		/// failed entries, so the caller's list is changed in place. Retrying stops once more than
		/// _MAX_ERROR_LIMIT entries failed. On success the list is emptied.
		/// </summary>
		public int DownloadFileByMultiThread(List<MapFileData> mapFileDataList)
		{
			int ret = UpdateFlow.FLOW_OK;
			int retryTimes = _RETRAY_TIMES;
		    do{
				_totalDownloadFileCount = 0;
				_currentDownloadFileCount = 0;
				_failDownloadFile.Clear();
				if (null == mapFileDataList)
				{
					ret = UpdateFlow.FLOW_FAIL;
					return ret;
				}
				
				_totalDownloadFileCount = mapFileDataList.Count;
				// The pool is given this instance; _failDownloadFile is read right after
				// waitWhileWorking returns.
				HttpThreadPool threadPool = new HttpThreadPool(_MAX_THREAD_COUNT, this);
				for (int i = 0; i < mapFileDataList.Count; i++)
				{
					MapFileData mapFileData = mapFileDataList[i];
					threadPool.addTask(mapFileData);
				}
				threadPool.waitWhileWorking();
				if (_failDownloadFile.Count != 0) {
					mapFileDataList.Clear ();
					mapFileDataList.AddRange (_failDownloadFile);
					ret = UpdateFlow.FLOW_FAIL;
				} else {
                    mapFileDataList.Clear();
                    _failDownloadFile.Clear();
                    ret = UpdateFlow.FLOW_OK;
					break;
				}
				retryTimes--;
			}while(_failDownloadFile.Count <= _MAX_ERROR_LIMIT && retryTimes > 0);

			return ret;
		}

		/// <summary>
		/// Handles one packed entry: it checks the target path, downloads the byte range into
		/// SaveDir/Dir/Name with up to three tries, and then verifies the MD5. Failures go into
		/// _failDownloadFile, and the progress is reported against UpdateFlow.TotalLocalFile.
		/// </summary>
		public void ThreadCallBack(System.Object state)
		{
			MapFileData mapFileData = (MapFileData) state;
			string outFileName = mapFileData.SaveDir + "/" + mapFileData.Dir + mapFileData.Name;
			// Both the directory and the file path must resolve inside SaveDir, so a Dir or Name
			// containing ".." is rejected as a failure before anything is written.
			if (!isInsideDir(mapFileData.SaveDir, mapFileData.SaveDir + "/" + mapFileData.Dir)
			    || !isInsideDir(mapFileData.SaveDir, outFileName))
			{
				UpdateLog.ERROR_LOG(_TAG + "ThreadCallBack(object state) invalid file path: file= " + outFileName);
				lock(m_locker)
				{
					_failDownloadFile.Add(mapFileData);
				}
				return;
			}
			// Once the failure limit is reached, the remaining entries are marked failed without
			// any download.
			if (_failDownloadFile.Count >= _MAX_ERROR_LIMIT)
			{
				lock(m_locker)
				{
					_failDownloadFile.Add(mapFileData);
				}
				return;
			}

			int retCode = UpdateFlow.FLOW_FAIL;
			try {
				DirectoryInfo dirInfo = new DirectoryInfo(mapFileData.SaveDir + "/" + mapFileData.Dir);
				if (!dirInfo.Exists)
				{
					dirInfo.Create();
				}

			    // The range starts past a 128-byte block plus the entry's directory, name and MD5
			    // lengths: Begin 1000, DirLen 10, NameLen 20 and Md5Len 32 give 1190.
			    long begin = mapFileData.Begin + 128 + mapFileData.DirLen + mapFileData.NameLen + mapFileData.Md5Len;
				// End is lowered by one because an HTTP range end is inclusive.
				long end = mapFileData.End -1;
			    int retrayTimes = 3;
                while (retrayTimes > 0)
                {
                	// Entries named RemoteVersion.xml are not downloaded. This return skips the
                	// counting block below, so such an entry is neither counted nor marked failed.
                	if (mapFileData.Name.Contains("RemoteVersion.xml")) {
						retCode = UpdateFlow.FLOW_OK;
						return;
                    }
                    using (FileStream outFile = new FileStream(outFileName, FileMode.Create))
                    {
                        retCode = HttpDownload.download(mapFileData.ResUrl,
                            outFile,
                            begin,
                            end,
                            true);
                        if (retCode >= UpdateFlow.FLOW_OK)
                        {
                            break;
                        }
                        if (outFile.CanWrite)
                        {
                            outFile.Close();
                        }
                        UpdateLog.WARN_LOG(_TAG + " try download i = " + retrayTimes);
                        System.Threading.Thread.Sleep(HttpDownload._SLEEP_TIME);
                        retrayTimes--;
                    }
                }
            }
			catch(Exception e)
			{
				// For ClassesResources.xml an exception is turned into success, but the file still
				// has to pass the MD5 check below.
				if (outFileName.Contains("ClassesResources.xml")) {
					retCode = UpdateFlow.FLOW_OK;
				}
				UpdateLog.ERROR_LOG(_TAG + "ThreadCallBack(object state) download fail: file= " + outFileName + "\n error" + e.Message + "\n" + e.StackTrace);
			}
			lock(m_locker)
			{
				// The progress counts files not needing download as done: with TotalLocalFile 100,
				// 20 files to download and 5 finished, the report is 85 of 100.
				_currentDownloadFileCount++;
				if (retCode <= UpdateFlow.FLOW_FAIL) {
					_failDownloadFile.Add (mapFileData);
					return;
				}
			    string localMd5 = UpdateModel.resourceManage.FileUtil.MD5(outFileName);
                // MD5 returns an empty string for a missing or unreadable file, and that counts as
                // a mismatch here.
                if (string.Empty.Equals (localMd5) || !mapFileData.Md5.Equals (localMd5)) {
					_failDownloadFile.Add (mapFileData);
                }
                
				// 更新下载进度
            	UpdateManage.getInstance().setCurrentProgress((_currentDownloadFileCount + (UpdateFlow.TotalLocalFile - _totalDownloadFileCount)), UpdateFlow.TotalLocalFile);
			}
		}
		
		private static bool isInsideDir(string baseDir, string path)
		{
			try {
				// A separator is appended to the normalized root, so "/data/res" does not accept
				// "/data/resX/a"; any exception from path resolution gives false.
				string root = Path.GetFullPath(baseDir + "/").TrimEnd('/', '\\') + Path.DirectorySeparatorChar;
				string full = Path.GetFullPath(path);
				return full.StartsWith(root, StringComparison.Ordinal);
			} catch (Exception) {
				return false;
			}
		}

		/// <summary>
		/// Returns FLOW_OK once the body is written, or -15 on any exception. outFile is closed in
		/// the finally block on every path, including early returns.
		/// </summary>
		public static int download(string url, FileStream outFile, long begin = 0, long end = 0, bool isMultiDownload = false)
		{
			UpdateLog.INFO_LOG(HttpDownload._TAG + "download(string url, FileStream outFile, long begin = 0, long end = 0) : " + url + "," + outFile + "," + begin + "," + end);
			int ret = UpdateFlow.FLOW_FAIL;
			byte[] buffer = new byte[HttpDownload._BUFFER];
			HttpWebRequest request = null;
			try {

                request = (HttpWebRequest)WebRequest.Create (url);
				request.Method = "GET";
				request.UserAgent = "Mozilla/5.0 (Windows NT 5.1; rv:19.0) Gecko/20100101 Firefox/19.0";
				request.Timeout = 20000;
				request.KeepAlive = false;
				request.ProtocolVersion = HttpVersion.Version10;
				request.AllowAutoRedirect = false;
				request.Proxy = null; 
				request.ServicePoint.Expect100Continue = false;
				ServicePointManager.DefaultConnectionLimit = 20;

				// A range is sent only for a start above zero. If end is above begin, the closed
				// range begin..end is sent; otherwise an open range from begin is sent.
				if(begin > 0) {
					if(end > begin) {
						request.AddRange((int) begin, (int) end);
						if (!isMultiDownload) {
							UpdateManage.getInstance().setCurrentProgress(0, (int) (end - begin));
						}
					} else {
						// An empty range, where end equals begin, counts as done without any
						// request.
						if(end == begin) {
							ret = UpdateFlow.FLOW_OK;
							return ret;
						}
						request.AddRange((int) begin);
					}
				}
				using (WebResponse response = request.GetResponse()) {
					using (Stream inStream = response.GetResponseStream()) {
						// end is recomputed from the response length, so the progress total is the
						// start offset plus the bytes still to come.
						end = response.ContentLength + begin;

						int size = 0;
						int tempTotal = 0;
						size = inStream.Read (buffer, 0, _BUFFER);
						while(size > 0) {
							// Leaving the loop here still reaches ret = FLOW_OK below.
							if (UpdateManage.getInstance()._enableBackgroundDownload == true && UpdateManage.getInstance()._stopBackgroundDownload == true) {
								Common.ULogFile.sharedInstance.LogError("break download -----");
								break;
							}
							tempTotal += size;
							
							outFile.Write (buffer, 0, size);

							if (!isMultiDownload) {
							    // Single-file downloads report progress except while the current
							    // state equals FLOW_INIT; multi-file downloads report per file in
							    // ThreadCallBack instead.
							    if ((int) (end - begin) > 0 && UpdateManage.getInstance ().getCurrentState () != IUpdateMode.FLOW_INIT) {
									UpdateManage.getInstance().setCurrentProgress(tempTotal + (int) begin, (int) end);
							    }
							}
						    size = inStream.Read(buffer, 0, _BUFFER);
						}
						inStream.Close();
						inStream.Dispose();
						response.Close();
						outFile.Flush();
						ret = UpdateFlow.FLOW_OK;
					}
				}

			} catch (Exception e) {
				UpdateLog.ERROR_LOG(_TAG + e.Message + "\n" + e.StackTrace);
				Debug.LogError("download file=" + url);
				ret = -15;
			} finally {
				outFile.Close();

				if (request != null) {
					request.Abort();
				}
			}
			buffer = null;
			return ret;
		}
	}
}
