/*
 * Copies the game's bundled resources out of the read-only streaming assets area into the writable
 * data path, showing progress on the updating panel. Do decides whether a copy is needed and
 * starts the DoTrans coroutine. DoTrans starts one reader thread, which walks the Android package
 * as a zip archive, and five writer threads, which drain a shared queue of buffered files to disk.
 * The threads share static status flags, the queue and the read/write counters, guarded by one
 * static mutex. DoTrans polls the finish flags each frame, then FinishTrans either reports an
 * error or records the copy in LocalVersion and calls the finish delegate.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;
using System.Threading;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Zip;
using SharpCompress.Compressors.LZMA;

class ResourcesTransition
{
	//deploy path
	public static string m_streamPath = Application.streamingAssetsPath;//StreamingAssetsPath
	public static string persistentPath = Common.FileUtils.WritablePath;
	public static string resourceTransFlag = Common.FileUtils.ASSETSPATH + "/Transed.bin";
	/// <summary>
	/// Do checks that this file exists before asking LocalVersion whether hasCopy is set, which is
	/// what lets a later run skip the copy.
	/// </summary>
	public static string resourceTransFlag2 = Common.FileUtils.ASSETSPATH + "/LocalVersion.xml";

	public ZipInputStream s;
	public UILabel lable;

	public bool bSkipTrans = false;
	public bool bDoFinishTrans = true;

	public delegate void OnFinishTransDelegate();
	/// <summary>
	/// Called by DoFinish in every finishing path: bundle-load mode, a skipped copy, and a
	/// completed or tolerated-error copy.
	/// </summary>
	OnFinishTransDelegate OnTransDelegate = null;

	private Thread m_androidReadThread;
	private Thread[] m_poolThreads;
	private List<string> m_winFiles;
    /// <summary>
    /// Handoff queue from the reader thread to the writer threads; entries are added and removed
    /// only while m_mutex is held.
    /// </summary>
    public LinkedList<FileStreamInfo> fileStreamInfoList = new LinkedList<FileStreamInfo>();

	/// <summary>
	/// DoTrans sets both to false before any thread starts. The reader sets m_readFinish in its
	/// finally block, and a writer sets m_writeFinish once the queue is empty and the counts match.
	/// </summary>
	private bool m_readFinish = true;
	private bool m_writeFinish = true;

	/// <summary>
	/// nReadCount is the total the progress bar aims for. nWriteCount also counts skipped bin
	/// entries and failed writes, so it can still reach that total.
	/// </summary>
	private int nReadCount = 0;
	private int nWriteCount = 0;

	private UpdatingPanel m_updatingPanel;

	/// <summary>
	/// Static and shared by every thread: bQuit stops all worker loops, bExceptionBreak makes
	/// FinishTrans report exceptionString, and bIgnoreException lets it finish anyway.
	/// </summary>
	static private bool bQuit = false;
    static private bool bExceptionBreak = false;
    static private bool bIgnoreException = false;
	static private string exceptionString = string.Empty;

    /// <summary>
    /// One lock for the queue and the counters. A System.Threading.Mutex must be released by the
    /// thread that took it, so every GetMutex is paired with ReleaseMutex on the same thread.
    /// </summary>
    static public Mutex m_mutex = new Mutex();
    static public void GetMutex()
    {
        m_mutex.WaitOne();
    }
    static public void ReleaseMutex()
    {
        m_mutex.ReleaseMutex();
    }

	/// <summary>
	/// LZMA解压
	/// </summary>
	/// <param name="inData"></param>
	/// <param name="outFile"></param>
	private static void DecompressFileLZMA(byte[] inData, string outFile)
	{
		// Input layout is 5 bytes of LZMA decoder properties, then an 8-byte uncompressed length
		// read with BitConverter, then the compressed data. That many bytes are decoded into
		// outFile, which is created or truncated.
		Decoder codec = new Decoder();
		
		MemoryStream inStream = new MemoryStream(inData);
		
		FileStream outStream = new FileStream(outFile, FileMode.Create);
		
		byte[] properties = new byte[5];
		inStream.Read(properties, 0, 5);
		
		byte[] fileLengthBytes = new byte[8];
		inStream.Read(fileLengthBytes, 0, 8);
		long fileLength = BitConverter.ToInt64(fileLengthBytes, 0);
		
		codec.SetDecoderProperties(properties);
		codec.Code(inStream, outStream, inStream.Length, fileLength, null);
		
		outStream.Flush();
		outStream.Close();
		inStream.Close();
	}

    public static void CopyFile(string sourceFileName, string destFileName)
    {
        // Overwrites any existing destination. An IOException is not rethrown: it sets bQuit and
        // bExceptionBreak, so every worker loop stops and FinishTrans reports the message.
        try
        {
            System.IO.File.Copy(sourceFileName, destFileName, true);
        }
        catch (System.IO.IOException exp)
        {
            bQuit = true;
            bExceptionBreak = true;
            exceptionString = "CopyFile error: " + exp.Message;
            ResourcePatch.DoLog(exceptionString);
        }
    }

    public void SetFinishTransDelegate(OnFinishTransDelegate dele)
    {
        OnTransDelegate = dele;
    }

    public void CheckDiskFreeSpace()
    {
        long fileSize = 0;
        string filePath = m_streamPath;
        filePath = filePath.Replace("!/assets", string.Empty);
        filePath = filePath.Replace("jar:file://", string.Empty);

        System.IO.FileInfo file = new System.IO.FileInfo(filePath);
        fileSize = file.Length;

        // Example: a 300 MB package gives 314572800 / 1024 / 1024 = 300, plus a 1 MB margin = 301.
        // If 250 MB are free, the dialog shows "301.0M".
        double needSpace = fileSize / 1024.0f / 1024.0f;
        needSpace = needSpace + 1;//余量

        if (needSpace > Common.MemoryInfoPlugin.GetFreeDiskspaceMByte())
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(
                MsgType.SystemMsg,
                string.Format(Locale.TextManager.GetText_S(Locale.TextDef.TEXT_ERROR_NO_ENOUGH_SPACE_QUIT), needSpace.ToString("F1")+"M"),
                new ButtonInformation()
                {
                    buttonName = Locale.TextManager.GetText_S(Locale.TextDef.UITEXT_EXIT),
                    buttonFunc = null,
                    buttonDelegate = delegate(GameObject _go)
                    {
                        System.Environment.Exit(0);
                        return;
                    }
                },
                new ButtonInformation()
                {
                    buttonName = Locale.TextManager.GetText_S(Locale.TextDef.ERRORINFO_OK),
                    buttonFunc = null,
                    buttonDelegate = delegate(GameObject _go)
                    {
                        System.Environment.Exit(0);
                        return;
                    }
                }
            );
			
        }
    }

	public void Do()
	{
		// In bundle-load mode nothing is copied and DoFinish runs at once. Otherwise the copy is
		// skipped only when LocalVersion already reports hasCopy.
		if (Common.Global.LoadMode == AresResources.GAMELOADMODE.BUNDLELOAD)
		{
			DoFinish();//有些平台及不要转资源
		}
		else
		{
			bool bCopy = System.IO.File.Exists(resourceTransFlag);
			string content = null;
			if(bCopy)
			{
				using (StreamReader sr = File.OpenText(resourceTransFlag))
				{
					content = sr.ReadLine();
				}
				if (!string.IsNullOrEmpty(content))
				{
				}
			}

			if (File.Exists(resourceTransFlag2))
			{
				Singleton<LocalVersion>.Instance.LoadFile(string.Empty);
				if (Singleton<LocalVersion>.Instance.hasCopy)
				{
					bSkipTrans = true;
				}
			}

			Common.Root.coro.StartCoroutine(DoTrans());
		}
		
	}

	public IEnumerator DoTrans()
	{
		if (!bSkipTrans)
		{
            int nWorkerCount = 5;

            // The space check only shows a dialog. The copy continues while it is open, and the
            // process exits only when either button is pressed.
            CheckDiskFreeSpace();

			// Reset before the threads start, so the wait loop below cannot see a stale true or a
			// leftover quit from an earlier run.
			m_readFinish = false;
			m_writeFinish = false;

			bQuit = false;
            bExceptionBreak = false;

			ShowPanel();

			//for android
			if (m_poolThreads == null)
			{
				m_poolThreads = new Thread[nWorkerCount];//5 worker threads
			}
			DoOnAndroid();
		}

		// When the copy is skipped, both flags keep their initial true and this finishes at once.
		// A write error (bQuit) stops the writers, so it ends the wait for them too.
		while (!m_readFinish || (!m_writeFinish && !bQuit))
		{
			yield return new WaitForEndOfFrame();
		}

		FinishTrans();
	}

	public void DoOnDefault()
	{
		// Needs m_poolThreads already allocated, as DoTrans does, and m_streamPath must be a real
		// directory rather than a jar URL, since it is listed recursively.
		m_winFiles = new List<string>(Directory.GetFiles(m_streamPath, "*", SearchOption.AllDirectories));
		nReadCount = m_winFiles.Count;
		ResourcePatch.DoLog("GetFiles Count: " + nReadCount);
		for (int i = 0; i < m_poolThreads.Length; i++)
		{
			m_poolThreads[i] = new Thread(WorkWithDefault);
			m_poolThreads[i].Start();
		}
	}

	public void DoOnAndroid()
	{
		// Writers start before the reader. They spin on the empty queue with 1 ms sleeps and quit
		// only once m_readFinish is true.
		for (int i = 0; i < m_poolThreads.Length; i++)
		{
			m_poolThreads[i] = new Thread(WorkWithAndroid);
			m_poolThreads[i].Start();
		}
		try
		{
			m_androidReadThread = new Thread(TransitionAndroidAssets);
			if (null != m_androidReadThread)
			{
				m_androidReadThread.Start();
			}
		}
		catch (Exception exp)
		{
			ResourcePatch.DoLog("DoOnAndroid error: " + exp.Message);
		}
	}

	/// <summary>
	/// 展示更新页面.
	/// </summary>
	public void ShowPanel()
	{
		m_updatingPanel = Singleton<SinglePanelMgr>.Instance.updatingPanel;
		if (m_updatingPanel != null)
		{
			m_updatingPanel.SetTitle(UpdateText.STATE_UNZIP_RES);
			m_updatingPanel.ShowProgressBar(true);
			m_updatingPanel.HideLabels();

			GameObject go = NGUITools.AddChild(m_updatingPanel.GetChild("ProgressBarAnchor"));
			lable = go.AddComponent<UILabel>();
			lable.trueTypeFont = UnityEngine.Resources.Load("Default/UI/Font/DynamicFont") as Font;
			lable.overflowMethod = UILabel.Overflow.ShrinkContent;
            lable.applyGradient = true;
			lable.fontSize = 27;
			lable.depth = 12;
			go.name = "TransRet";
            go.transform.localPosition = new Vector3(0, -40, 0);
			// GetUpdatingPanelValue reads the shared counters to drive the bar and the TransRet
			// label; FinishTrans later destroys that label by the same child path.
			m_updatingPanel.ValueGeter = new UpdatingPanel.GetValue(GetUpdatingPanelValue);
			m_updatingPanel.m_bInited = true; 
		}
		else
		{
			ResourcePatch.DoLog("open UpdatingPanel failed");
		}
	}

    /// <summary>
    /// 以文件的方式,一个线程写入一个文件、或者说一个线程从一个地方拷文件出来.
    /// </summary>
	public void WorkWithDefault()
	{
		bool bQuitThread = false;
		while (!bQuitThread && !bQuit)
		{
			string path = null;
			GetMutex();
			if (m_winFiles.Count > 0)
			{
				// Taking and removing the head under the mutex gives each path to exactly one
				// thread.
				path = m_winFiles[0];
				m_winFiles.RemoveAt(0);
			}
			ReleaseMutex();

			if (null != path)
			{
				try
				{
					string file = path.Replace('\\', '/');//之前的文件
					// Example: with m_streamPath "/game/SA" and persistentPath "/data",
					// "/game/SA/ui/a.png" becomes "/data/StreamingAssets/ui/a.png".
					string relePath = path.Replace(m_streamPath, persistentPath + "/StreamingAssets").Replace('\\', '/');//写文件路径

					string writeDir = relePath.Substring(0, relePath.LastIndexOf('/'));
					if (!System.IO.Directory.Exists(writeDir))
					{
						System.IO.Directory.CreateDirectory(writeDir);
					}

					// CopyFile handles IOException itself, so the count below still rises after a
					// failed copy, and the bQuit it sets ends the loops.
					CopyFile(file, relePath);
					
					GetMutex();
					nWriteCount++;
					ReleaseMutex();
				}
                catch (System.IO.IOException exp)
                {
                    bQuit = true;
                    bExceptionBreak = true;
                    exceptionString = "Write file error: " + exp.Message;
                    ResourcePatch.DoLog(exceptionString);
                }
			}
			else//没有文件待读取了,结束.(备注: m_readFinish为ture时,是否会读取到最新的赋值(下一次循环))
			{
				// Any thread that finds the list empty marks reading done. m_writeFinish is set
				// only when every copy is counted, so the last thread to finish copying sets it on
				// its next pass.
				bQuitThread = true;
				m_readFinish = true;
				if (nWriteCount == nReadCount)
				{
					m_writeFinish = true;
				}
			}
			Thread.Sleep(1);
        }
		ResourcePatch.DoLog("writing thread end ");
	}


    /// <summary>
    /// 以流的方式工作.解压Assets.
    /// 读入一个文件使用一个线程
    /// </summary>
	public void WorkWithAndroid()
	{
		bool bQuitThread = false;
		while (!bQuitThread && !bQuit)
		{
            FileStreamInfo val = null;
			GetMutex();
            if (fileStreamInfoList.Count > 0)
			{
                val = fileStreamInfoList.First.Value;

                if (null != val)
				{
                    fileStreamInfoList.RemoveFirst();
				}
			}
			else if (m_readFinish)
			{
				// A thread quits only when the queue is empty and the reader is done. Because val
				// is null here, the else-if below still runs in this same pass.
				bQuitThread = true;
			}
			ReleaseMutex();

            // 执行写入.
			if (null != val)
			{
				try
				{
                    System.IO.FileStream tmpFileStream = System.IO.File.Create(val.name);//开辟磁盘空间.

                    tmpFileStream.Write(val.buffer, 0, val.length);
                    tmpFileStream.Flush();
                    tmpFileStream.Close();
				}
				catch (Exception exp)
				{
					bQuit = true;
                    bExceptionBreak = true;
                    exceptionString = "Write file error: " + exp.Message;
					ResourcePatch.DoLog(exceptionString);
				}
				// Counted even after a failed write so the total can still match. The bQuit set in
				// the catch stops every writer.
				GetMutex();
                nWriteCount++;
				ReleaseMutex();
			}
            else if (m_readFinish && nWriteCount == nReadCount)
			{
				m_writeFinish = true;//读写函数结束
			}
            Thread.Sleep(1);
		}
		ResourcePatch.DoLog("writing thread end ");
	}

    /// <summary>
    /// 以流的方式读入并且检查 CRC、之后写入到 本地磁盘.
    /// </summary>
	public void TransitionAndroidAssets()
	{
		string appPath = m_streamPath;//Application.dataPath;
		// Same stripping as in CheckDiskFreeSpace: the package file is opened directly and read as
		// a zip archive.
		appPath = appPath.Replace("!/assets", string.Empty);
		appPath = appPath.Replace("jar:file://", string.Empty);

		FileStream fileStream = null;
		
		try
		{
			string targetPath = persistentPath;
			const string assets = "assets";
			const string bin = assets + "/bin";
			
            targetPath = System.IO.Path.Combine(targetPath, "StreamingAssets");

			try
			{
                targetPath = targetPath.Replace('\\', '/');
				bool file = System.IO.Directory.Exists(targetPath);
				if (!file)
				{
					System.IO.Directory.CreateDirectory(targetPath);
				}

				fileStream = System.IO.File.OpenRead(appPath);
				
			}
			catch (System.Exception exp)
			{
				ResourcePatch.DoLog("create dir error: " + exp.Message);
			}
			
			ZipFile zipfile = new ZipFile(fileStream);
            // The entry count comes from the archive's directory. The stream is then rewound and
            // read again from the start as a forward-only ZipInputStream.
            nReadCount = (int)zipfile.Count;
            ResourcePatch.DoLog("GetFiles Count: " + nReadCount);

			fileStream.Seek(0, SeekOrigin.Begin);
			using (ZipInputStream s = new ZipInputStream(fileStream))
			{
				ZipEntry theEntry = null;
				while ((theEntry = s.GetNextEntry()) != null)
                {
					string readPath = targetPath;//文件路径
					string rootDir = System.IO.Path.GetDirectoryName(theEntry.Name);//文件所属的文件夹
					
					// Entries under assets/bin are not extracted but are still counted, so the
					// write total can reach nReadCount.
					if (rootDir.Contains(bin))
					{
						nWriteCount++;
						continue;
					}
                    string fileName = System.IO.Path.GetFileName(theEntry.Name);

					if (!string.IsNullOrEmpty(rootDir))
					{
                        readPath = System.IO.Path.Combine(readPath, rootDir);
                        // Strips the "assets" folder from the package layout. The match is
                        // case-sensitive, so "StreamingAssets" is untouched.
                        readPath = readPath.Replace(assets, string.Empty);
                        readPath = readPath.Replace('\\', '/');
                        if (!System.IO.Directory.Exists(readPath))
						{
							System.IO.Directory.CreateDirectory(readPath);
						}
					}
					
					if (!string.IsNullOrEmpty(fileName))
					{
						try
						{
                            // Held for the whole entry, so writers cannot dequeue while the reader
                            // creates the file and fills its buffer. The finally block releases it
                            // on this same thread even on error.
                            GetMutex();
                            
                            FileStreamInfo fsInfo =  new FileStreamInfo();
							
                            fileName = System.IO.Path.Combine(readPath, fileName);
							// Example: entry "assets/ui/a.png" with persistentPath "/data" gives
							// "/data/StreamingAssets//ui/a.png", and collapsing "//" yields
							// "/data/StreamingAssets/ui/a.png".
							fileName = fileName.Replace('\\', '/').Replace("//", "/");

                            using (FileStream outFileStream = System.IO.File.Create(fileName))
							{

                                int size = Convert.ToInt32(theEntry.Size);
                                // A size of -1 means the entry header gave no length. Such an
                                // entry is streamed straight to disk in 512-byte chunks and
                                // counted here instead of being queued.
                                if (size == -1)
                                {
                                    int count = 0;
                                    const int FSREADSIZE = 512;
                                    byte[] data = new byte[FSREADSIZE];
                                    while (true)
                                    {
                                        count = s.Read(data, 0, FSREADSIZE);
                                        if (count > 0)
                                        {
                                            outFileStream.Write(data, 0, count);
                                        }
                                        else
                                        {
                                            break;
                                        }
                                    }
                                    outFileStream.Flush();
                                    nWriteCount++;
                                }
                                else
                                {
                                    // Otherwise GZipUtils.GetFile fills fsInfo from the stream.
                                    // Only a buffer whose length equals fsInfo.length is queued,
                                    // and a writer thread then writes and counts it.
                                    GZipUtils.GetFile(ref fsInfo, fileName, s, size);
                                    if (fsInfo.buffer.Length == fsInfo.length)
                                    {
                                        fileStreamInfoList.AddLast(fsInfo);
                                    }
                                }
							}
						}
						catch (System.Exception exp)
                        {
                            // A per-entry failure sets bIgnoreException, so FinishTrans shows the
                            // message but still completes. The entry is counted so progress can
                            // finish.
                            bExceptionBreak = true;
                            bIgnoreException = true;
                            exceptionString = "Create fileStream error: " + exp.Message;
                            ResourcePatch.DoLog(exceptionString);
							++nWriteCount;
						}
						finally
						{
							ReleaseMutex();
						}
					}
					Thread.Sleep(1);
				}
			}
		}
		catch (System.Exception exp)
		{
			bExceptionBreak = true;
			exceptionString = "read package error: " + exp.Message;
			ResourcePatch.DoLog(exceptionString);
		}
		finally
		{
			// Set whatever happened, so writers can drain the queue and exit and DoTrans can stop
			// waiting.
			m_readFinish = true;
            if(null != fileStream)
            {
                fileStream.Close();
                fileStream = null;
            }
		}
	}

	public void DoFinish()
	{
		if (!bSkipTrans)
		{
			// After a real copy, hasCopy is saved to LocalVersion so the next Do skips the copy; a
			// save error is only logged.
			Singleton<LocalVersion>.Instance.LoadFile(string.Empty);
			Singleton<LocalVersion>.Instance.hasCopy = true;
			try
			{
				Singleton<LocalVersion>.Instance.SaveFile(string.Empty);
			}
			catch (Exception e)
			{
				Debug.LogError(e.Message + "\n" + e.StackTrace);
			}
		}
		if (OnTransDelegate != null)
		{
			OnTransDelegate();
		}
	}

	public void FinishTrans()
	{
        if (bExceptionBreak)
        {
            // Stops any remaining worker loops and shows exceptionString. Unless bIgnoreException
            // is set, the method returns here, so DoFinish never runs, hasCopy is not saved and
            // the delegate is not called.
            bQuit = true;
            ResourcePatch.ShowMessageBox(string.Format("{0}:{1}", UpdateText.common_ResourcesTransition_Message2, exceptionString), UpdateText.TEXT_OK, null);
            if (!bIgnoreException)
            {
                return;
            }
        }
		ResourcePatch.DoLog("FinishTrans");
		if (m_updatingPanel != null)
		{
			UnityEngine.Object.Destroy(m_updatingPanel.GetChild("ProgressBarAnchor/TransRet"));
		}
		
		DoFinish();
	}


	public void GetUpdatingPanelValue()
	{
		// Called through the panel's ValueGeter and uses the label made in ShowPanel. Example: 120
		// of 800 entries handled sets the bar to 120 of 800 and the label to "120/800".
		m_updatingPanel.SetTotalUpdateSize(nReadCount);
		m_updatingPanel.m_fCurrentSize = nWriteCount;
		lable.text = nWriteCount + "/" + nReadCount;
	}
}
