/*
 * Lists recent log directories as checkable rows and, on submit, sends the text of each file in
 * the checked directories to the crash reporter and the log uploader, then shows a prompt and
 * closes. Open reuses a panel that is already open, or opens one from its prefab path. Awake wires
 * the Close and Submit buttons and starts InitLogs, which polls until the directory list is ready
 * and then builds one LogItem row per directory. Each LogItem keeps its own directory name and
 * check state, and OnSubmit reads them from m_logs.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

internal class LogReportPanel : UIScene
{
    /// <summary>
    /// Row component added at runtime to each prefab instance; a row starts selected, so its
    /// directory is submitted unless the user unchecks it.
    /// </summary>
    private class LogItem : MonoBehaviour
    {
        public string dir
        {
            get { return m_dir; }
            set
            {
                m_dir = value;
                // InitLogs activates the item before adding this component, so Awake has already
                // cached the label when dir is first set.
                if (m_label)
                {
                    m_label.text = dir;
                }
            }
        }

        public bool selected
        {
            get { return m_selected; }
            set
            {
                m_selected = value;
                UpdateUI();
            }
        }

        private UILabel m_label;
        private string m_dir = string.Empty;
        private bool m_selected = true;

        private void Awake()
        {
            var btnListener = UIEventListener.Get(gameObject);
            btnListener.onClick += OnSelectItem;
            m_label = transform.FindChild("Name").GetComponent<UILabel>();
            UpdateUI();
        }

        private void UpdateUI()
        {
            // The check mark is the "Check/Sel" child; if that child is missing, the flag still
            // changes but nothing is shown.
            var selTrans = transform.FindChild("Check/Sel");
            if( selTrans )
            {
                selTrans.gameObject.SetActive(m_selected);
            }
        }

        private void OnSelectItem( GameObject go )
        {
            selected = !m_selected;
        }
    };
	
	/// <summary>
	/// Rows in creation order; OnSubmit walks this list to find the selected ones.
	/// </summary>
	List<LogItem> m_logs = new List<LogItem>();
    
    /// <summary>
    /// Only the last KMaxLog entries of the directory list get a row.
    /// </summary>
    public static int           KMaxLog     = 5;
    /// <summary>
    /// Root of the log folders; OnSubmit appends a row's directory name to this path.
    /// </summary>
    public static string        KLogPath    = Common.FileUtils.WritablePath + "/Log";
    
    public static LogReportPanel Open()
    {
        LogReportPanel panel = Singleton<Common.UIManager>.Instance.FindUISceneByType<LogReportPanel>();
        if( panel == null )
        {
            panel = Singleton<Common.UIManager>.Instance.OpenScene<LogReportPanel>( "UI/Panel/LogReport/LogReport", true, true, true );
        }
        else
        {
            panel.gameObject.SetActive(true);
        }
        return panel;
    }
    
    /// <summary>
    /// Does nothing if the panel is not open.
    /// </summary>
    public static void Close()
    {
        LogReportPanel panel = Singleton<Common.UIManager>.Instance.FindUISceneByType<LogReportPanel>();
        if( panel != null )
        {
            panel.OnClose( null );
        }
    }

    private void Awake()
    {
        ResourcePatch.DoLog( "On awake log panel" );
        var closeBtn = transform.FindChild( "Anchor/Close" );
        if( closeBtn )
        {
            UIEventListener btnListener = UIEventListener.Get( closeBtn.gameObject );
            btnListener.onClick += OnClose;
        }
        var submitBtn = transform.FindChild( "Anchor/Submit" );
        if( submitBtn )
        {
            UIEventListener btnListener = UIEventListener.Get( submitBtn.gameObject );
            btnListener.onClick += OnSubmit;
        }
        
        // The coroutine runs on Common.Root.coro rather than on this panel, so its lifetime
        // follows that object.
        Common.Root.coro.StartCoroutine( InitLogs() );
    }
    
    private IEnumerator InitLogs()
    {
        List<string> sort_dirs = null;
        bool isLoad = false;
        // GetLogDirs returns null until the list is ready; it is polled every 0.5 s, and there is
        // one more 0.5 s wait after it succeeds.
        while( !isLoad )
        {
            sort_dirs = LogUploader.GetLogDirs();

            isLoad = (null != sort_dirs);
            yield return new WaitForSeconds( 0.5f );
        }

        var grid = transform.FindChild( "Anchor/List/Grid" );
        var prefab = ResourcesManager.sharedInstance.SyncLoadUIAsset<GameObject>
            ( "UI/Panel/LogReport/LogItem", null );
        // Yielding a plain object makes Unity wait one frame before the rows are built.
        yield return prefab;
        
        int firstIndex = 0;
        // Example: with 8 directories and KMaxLog 5, firstIndex is 3, so entries 3 to 7 (the last
        // five in list order) get rows.
        if( sort_dirs.Count > KMaxLog )
        {
            firstIndex = (int)(sort_dirs.Count - KMaxLog);
        }
        else
        {
            firstIndex = 0;
        }
        for( int i = firstIndex; i < sort_dirs.Count; i++ )
        {
            GameObject item = NGUITools.AddChild(grid.gameObject, prefab);
            if( item != null )
            {
                item.SetActive(true);
                // Backslashes become slashes and only the text after the last slash is kept, so
                // "logs\\run7" shows as "run7"; with no slash, LastIndexOf gives -1 and the whole
                // string is kept.
                string dir = sort_dirs[i].Replace('\\','/');
                LogItem script = item.AddComponent<LogItem>();
                script.dir = dir.Substring(dir.LastIndexOf("/")+1);
                m_logs.Add( script );
            }
        }

        // The grid is laid out again and the scroll view reset after all children are added.
        grid.GetComponent<UIGrid>().repositionNow = true;
        grid.parent.GetComponent<UIScrollView>().ResetPosition();
    }
    
    /// <summary>
    /// Reads only the top-level files of each selected row's directory under KLogPath.
    /// </summary>
    private void OnSubmit( GameObject go )
    {
        for( int i = 0; i < m_logs.Count; i++ )
        {
            if( m_logs[ i ].selected )
            {
                string[] filePaths = Directory.GetFiles( KLogPath + "/" + m_logs[ i ].dir,
                    "*", SearchOption.TopDirectoryOnly );
                foreach( string path in filePaths )
                {
                    string localPath = path;
                    localPath = localPath.Replace('\\','/');
                    // A file that cannot be opened or read is skipped silently, and the loop goes
                    // on to the next one.
                    try
                    {
                        FileStream fs = File.Open( localPath, FileMode.Open, FileAccess.Read,
                            FileShare.Read );
                        if( null != fs )
                        {
                            StreamReader sr = new StreamReader( fs, Encoding.UTF8 );
                            string content = sr.ReadToEnd();
                            // Empty files are not reported.
                            if( content.Length > 0 )
                            {
                                // The report name joins the directory and file name with no
                                // separator: dir "run7" and file "a.txt" give "run7a.txt".
                                CrashReporter.Report( "log", content, m_logs[ i ].dir
                                + localPath.Substring( localPath.LastIndexOf( '/' ) + 1 ) );
                                LogUploader.LogHandler( PlatformHelper.SoftID.id + "_log", content, LogType.Assert );
                            }
                            sr.Close();
                            fs.Close();
                        }
                    }
                    catch( Exception )
                    {
                    }
                }
            }
        }

        // The prompt is shown however many files were sent, even none, and the panel then closes.
        Singleton<SinglePanelMgr>.Instance.MessagePanel( MsgType.SystemPrompt,
            Locale.TextManager.GetText_S( Locale.TextDef.system_log_submit_tips ), null, null, 0, MsgPriority.Low, true );
        OnClose( null );
    }

    /// <summary>
    /// The button argument is not used, so Close and OnSubmit pass null.
    /// </summary>
    private void OnClose( GameObject go )
    {
        Singleton<Common.UIManager>.Instance.CloseScene( this, true );
    }
}
