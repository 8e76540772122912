/*
 * Keeps the app's local version settings in one singleton, filled from an XML file whose root
 * children are named after LocalVersionNodeNames. Most getters load the file from
 * Common.FileUtils.LocalVersionPath when their field is still empty or zero, and a load assigns
 * every known tag it finds, so one lazy read fills all fields. LoadFileContain reads the same tags
 * from the copy inside the Android package through a blocking WWW request, and SaveFile writes the
 * fields back under a local_info root. Private helpers convert between dotted version strings and
 * numbers.
 */
using System;
using Common;
using Mono.Xml;
using System.Xml;
using System.Security;
using UnityEngine;

public class LocalVersion:Singleton<LocalVersion>
{
    #region Enum
    /// <summary>
    /// Each member's ToString is the exact XML tag read and written, so renaming a member changes
    /// the file format; local_info is the root tag SaveFile writes.
    /// </summary>
    public enum LocalVersionNodeNames
    {
        local_info,
        serverListURL,
        VersionInfoURL,
        local_base_res_version,
        local_patch_res_version,
        local_app_version,
        platform_fid,
        fgi,
        developer,
        hasCopy,
        enableDownload,
        reportURL,
        mgrServerAddr
    }
    #endregion

    #region private_members
    private string m_appVersion = null;
    private string m_resVersion = null;
    private string m_remoteVersionURL = null;
    private string m_serverListURL = null;
    private string m_reportURL = null;
    private string m_mgrServerAddr = null;
    private string m_platformName = null;
    /// <summary>
    /// Text form of m_pkgLevel, kept in step by the pkgLevel setter: level 3 gives "3.0".
    /// </summary>
    private string m_strPkgLevel = "1.0";
    /// <summary>
    /// Zero also means not loaded: pkgLevel and strPkgLevel reload the file while it is 0, so a
    /// file holding 0 or an unparsable value is read again on each access.
    /// </summary>
    private int m_pkgLevel = 0;
    /// <summary>
    /// Same zero-means-reload rule, used by the nFGI getter.
    /// </summary>
    private int m_nFGI = 0;
    /// <summary>
    /// Stays true until a file supplies an enableDownload tag.
    /// </summary>
    private bool m_enableDownload = true;
    private bool m_developer = false; // flag refers to whether is developer
    private bool m_hasCopy = false; // flag refers to whether App contains a copy of latest base resource
    #endregion

	public LocalVersion( )
	{
	}

	public static bool g_readFromApp = true ; 

    #region public_members

    public string appVersion
    {
        get
        {
            // A load assigns every tag present in the file, so values set earlier through setters,
            // resVersion for example, are replaced by the file's when this getter triggers it.
            if (string.IsNullOrEmpty(m_appVersion))
            {
                this.LoadFile( string.Empty );
            }
            return m_appVersion ;
        }
        set
        {
            m_appVersion = value;
        }
    }

    public string resVersion
    {
        get 
        {
            if (string.IsNullOrEmpty(m_resVersion))
            {
                this.LoadFile(string.Empty);
            }
            return m_resVersion;
        }
        set 
        {
            // Pads to three parts before storing, while LoadFile stores the file's text unpadded;
            // a null value throws from Split.
            string strRes = GenerateDotVersion(value);
            m_resVersion = strRes;
        }
    }

    public string remoteVersionURL
    {
        get
        {
            if (string.IsNullOrEmpty(m_remoteVersionURL))
            {
                this.LoadFile(string.Empty);
            }
            return m_remoteVersionURL;
        }
        set 
        {
            m_remoteVersionURL = value;
        }
    }

    public string serverListURL
    {
        get
        {
            if (string.IsNullOrEmpty(m_serverListURL))
            {
                this.LoadFile(string.Empty);
            }
            return m_serverListURL;
        }
    }

    /// <summary>
    /// Where CrashReporter posts its reports; null when the file names none.
    /// </summary>
    public string reportURL
    {
        get
        {
            if (string.IsNullOrEmpty(m_reportURL))
            {
                this.LoadFile(string.Empty);
            }
            return m_reportURL;
        }
    }

    /// <summary>
    /// The manager server MobileBind posts to; null when the file names none.
    /// </summary>
    public string mgrServerAddr
    {
        get
        {
            if (string.IsNullOrEmpty(m_mgrServerAddr))
            {
                this.LoadFile(string.Empty);
            }
            return m_mgrServerAddr;
        }
    }

    public int pkgLevel
    {
        get
        {
            // Reloads while the level is 0; see m_pkgLevel.
            if (m_pkgLevel == 0)
            {
                this.LoadFile(string.Empty);
            }
            return m_pkgLevel;
        }
        set
        {
            // Also refreshes the text form, which is why LoadFile sends the parsed level through
            // this setter.
            m_pkgLevel = value;
            m_strPkgLevel = m_pkgLevel.ToString() + ".0";
        }
    }
    public string strPkgLevel
    {
        get
        {
            if (m_pkgLevel == 0)
            {
                this.LoadFile(string.Empty);
            }
            return m_strPkgLevel;
        }
    }
    public int nFGI
    {
        get
        {
            if (m_nFGI == 0)
            {
                this.LoadFile(string.Empty);
            }
            return m_nFGI;
        }
        set
        {
            m_nFGI = value;
        }
    }

    public string platformName
    {
        get
        {
            if (string.IsNullOrEmpty(m_platformName))
            {
                this.LoadFile(string.Empty);
            }
            return m_platformName;
        }
        set 
        {
            m_platformName = value;
        }
    }

    public bool developer
    {
        // These three flags never trigger a load; they keep their defaults until a load or a
        // setter changes them.
        get { return m_developer; }
        set{ m_developer = value; }
    }

    public bool hasCopy
    {
        get { return m_hasCopy; }
        set { m_hasCopy = value; }
    }

    public bool enableDownload
    {
        get { return m_enableDownload; }
        set { m_enableDownload = value; }
    }
    #endregion

    #region member_functions

    /// <summary>
    /// Reads the XML at pathname, or the default local path when it is empty, and copies each
    /// recognised child's text into its field. Unknown tags are ignored, a repeated tag leaves the
    /// later value, and a field whose tag is absent keeps its old value; when LoadXml returns null
    /// no field changes.
    /// </summary>
    public bool LoadFile( string pathname = "")
    {
        bool bRet = false;
        if (string.IsNullOrEmpty(pathname))
        {
            pathname = Common.FileUtils.LocalVersionPath;
        }

		Common.ULogFile.sharedInstance.Log( "Load localversion from: " + pathname); 
        SecurityParser xp = Mono.Xml.MonoXmlUtils.LoadXml(pathname);
        if (xp != null)
        {
            SecurityElement element = xp.ToXml();
            if (element != null && element.Children != null)
            {
                for (int i = 0; i < element.Children.Count; ++i)
                {
                    SecurityElement node = element.Children[i] as SecurityElement;
                    if (node == null)
                        continue;
                    
                    if (node.Tag == LocalVersionNodeNames.serverListURL.ToString())
                    {
                        m_serverListURL = node.Text;
                    }
                    else if (node.Tag == LocalVersionNodeNames.reportURL.ToString())
                    {
                        m_reportURL = node.Text;
                    }
                    else if (node.Tag == LocalVersionNodeNames.mgrServerAddr.ToString())
                    {
                        m_mgrServerAddr = node.Text;
                    }
                    else if (node.Tag == LocalVersionNodeNames.VersionInfoURL.ToString())
                    {
                        m_remoteVersionURL = node.Text;
                    }
                    else if (node.Tag == LocalVersionNodeNames.local_patch_res_version.ToString())
                    {
                        m_resVersion = node.Text;
                    }
                    else if (node.Tag == LocalVersionNodeNames.local_app_version.ToString())
                    {
                        m_appVersion = node.Text;
                    }
                    else if (node.Tag == LocalVersionNodeNames.platform_fid.ToString())
                    {
                        m_platformName = node.Text;
                    }
                    else if (node.Tag == LocalVersionNodeNames.local_base_res_version.ToString())
                    {
                        // A value int.TryParse rejects becomes 0 and still passes through the
                        // pkgLevel setter, so m_strPkgLevel becomes "0.0".
                        string strLevel = node.Text;
                        int intLevel = 0;
                        int.TryParse(strLevel, out intLevel);
                        pkgLevel = intLevel;
                    }
                    else if (node.Tag == LocalVersionNodeNames.fgi.ToString())
                    {
                        string strPkgLevel = node.Text;
                        // int.TryParse and bool.TryParse write their out field even on failure, so
                        // a present but malformed fgi, developer, hasCopy or enableDownload tag
                        // resets that field to 0 or false.
                        int.TryParse(strPkgLevel, out m_nFGI);
                    }
                    else if (node.Tag == LocalVersionNodeNames.developer.ToString())
                    {
                        bool.TryParse(node.Text, out m_developer);
                    }
                    else if (node.Tag == LocalVersionNodeNames.hasCopy.ToString())
                    {
                        bool.TryParse(node.Text, out m_hasCopy);
                    }
                    else if (node.Tag == LocalVersionNodeNames.enableDownload.ToString())
                    {
                        bool.TryParse(node.Text, out m_enableDownload);
                    }
                }
            }
            element = null;
            xp = null;
        }
        return bRet;

    }


    /// <summary>
    /// Same tag mapping as LoadFile, but the XML text comes from the Android package via
    /// getFileFromAPKUseWWW and the reportURL and mgrServerAddr tags are not read. Returns true
    /// once the root has a child collection, even if no tag matched.
    /// </summary>
    public bool LoadFileContain()
    {
        bool bRet = false;
        SecurityParser xp = Mono.Xml.MonoXmlUtils.LoadXmlFromContent(getFileFromAPKUseWWW());
        LogErrorToFile("Load File Contain: " + xp);
        if (xp != null)
        {
            SecurityElement element = xp.ToXml();
            if (element != null && element.Children != null)
            {
                bRet = true;

                for (int i = 0; i < element.Children.Count; ++i)
                {
                    SecurityElement node = element.Children[i] as SecurityElement;
                    if (node == null)
                        continue;

                    if (node.Tag == LocalVersionNodeNames.serverListURL.ToString())
                    {
                        m_serverListURL = node.Text;
                    }
                    else if (node.Tag == LocalVersionNodeNames.VersionInfoURL.ToString())
                    {
                        m_remoteVersionURL = node.Text;
                    }
                    else if (node.Tag == LocalVersionNodeNames.local_patch_res_version.ToString())
                    {
                        m_resVersion = node.Text;
                    }
                    else if (node.Tag == LocalVersionNodeNames.local_app_version.ToString())
                    {
                        m_appVersion = node.Text;
                    }
                    else if (node.Tag == LocalVersionNodeNames.platform_fid.ToString())
                    {
                        m_platformName = node.Text;
                    }
                    else if (node.Tag == LocalVersionNodeNames.local_base_res_version.ToString())
                    {
                        string strLevel = node.Text;
                        int intLevel = 0;
                        int.TryParse(strLevel, out intLevel);
                        pkgLevel = intLevel;
                    }
                    else if (node.Tag == LocalVersionNodeNames.fgi.ToString())
                    {
                        string strPkgLevel = node.Text;
                        int.TryParse(strPkgLevel, out m_nFGI);
                    }
                    else if (node.Tag == LocalVersionNodeNames.developer.ToString())
                    {
                        bool.TryParse(node.Text, out m_developer);
                    }
                    else if (node.Tag == LocalVersionNodeNames.hasCopy.ToString())
                    {
                        bool.TryParse(node.Text, out m_hasCopy);
                    }
                    else if (node.Tag == LocalVersionNodeNames.enableDownload.ToString())
                    {
                        bool.TryParse(node.Text, out m_enableDownload);
                    }
                }
            }
            element = null;
            xp = null;
        }
        return bRet;
    }


    /// <summary>
    /// Writes the fields directly, not through the lazy getters, so fields never loaded go out as
    /// null text or 0. Bools become "true" or "false", which bool.TryParse reads back, and the
    /// package level is written as the bare number rather than strPkgLevel.
    /// </summary>
    public void SaveFile( string pathname = "" )
    {
        if ( string.IsNullOrEmpty(pathname))
        {
            pathname = Common.FileUtils.LocalVersionPath;
        }
        SecurityElement rootxsn = new SecurityElement(LocalVersionNodeNames.local_info.ToString());
       
        {
            SecurityElement serverListURLNode = new SecurityElement(LocalVersionNodeNames.serverListURL.ToString());
            if (serverListURLNode != null)
            {
                serverListURLNode.Text = m_serverListURL;
                rootxsn.AddChild(serverListURLNode);
            }
            SecurityElement reportURLNode = new SecurityElement(LocalVersionNodeNames.reportURL.ToString());
            reportURLNode.Text = m_reportURL;
            rootxsn.AddChild(reportURLNode);
            SecurityElement mgrServerAddrNode = new SecurityElement(LocalVersionNodeNames.mgrServerAddr.ToString());
            mgrServerAddrNode.Text = m_mgrServerAddr;
            rootxsn.AddChild(mgrServerAddrNode);
            SecurityElement remoteVersionURLNode = new SecurityElement(LocalVersionNodeNames.VersionInfoURL.ToString());
            if( remoteVersionURLNode != null )
            {
                remoteVersionURLNode.Text = m_remoteVersionURL;
                rootxsn.AddChild( remoteVersionURLNode );
            }
            SecurityElement resVersionNode = new SecurityElement(LocalVersionNodeNames.local_patch_res_version.ToString());
            if (resVersionNode != null)
            {
                resVersionNode.Text = m_resVersion;
                rootxsn.AddChild(resVersionNode);
            }

            SecurityElement appVersionNode = new SecurityElement(LocalVersionNodeNames.local_app_version.ToString());
            if (appVersionNode != null)
            {
                appVersionNode.Text = m_appVersion;
                rootxsn.AddChild(appVersionNode);
            }

            SecurityElement platformNameNode = new SecurityElement(LocalVersionNodeNames.platform_fid.ToString());
            if (platformNameNode != null)
            {
                platformNameNode.Text = m_platformName;
                rootxsn.AddChild(platformNameNode);
            }

            SecurityElement pkgLevelNode = new SecurityElement(LocalVersionNodeNames.local_base_res_version.ToString());
            if (pkgLevelNode != null)
            {
                string value = m_pkgLevel.ToString();
                pkgLevelNode.Text = value;
                rootxsn.AddChild(pkgLevelNode);
            }

            SecurityElement fgiNode = new SecurityElement(LocalVersionNodeNames.fgi.ToString());
            if (fgiNode != null)
            {
                string value = m_nFGI.ToString();
                fgiNode.Text = value;
                rootxsn.AddChild(fgiNode);
            }

            SecurityElement developerNode = new SecurityElement(LocalVersionNodeNames.developer.ToString());
            if(developerNode != null)
            {
                developerNode.Text = m_developer?"true":"false";
                rootxsn.AddChild(developerNode);
            }

            SecurityElement hasCopyNode = new SecurityElement(LocalVersionNodeNames.hasCopy.ToString());
            if (hasCopyNode != null)
            {
                hasCopyNode.Text = m_hasCopy ? "true" : "false";
                rootxsn.AddChild(hasCopyNode);
            }

            SecurityElement enableDownloadNode = new SecurityElement(LocalVersionNodeNames.enableDownload.ToString());
            if (enableDownloadNode != null)
            {
                enableDownloadNode.Text = m_enableDownload? "true" : "false";
                rootxsn.AddChild(enableDownloadNode);
            }
        }
        Mono.Xml.MonoXmlUtils.SaveXml(pathname, rootxsn);
    }

    /// <summary>
    /// Pads a dotted version to three parts: "2" becomes "2.0.0", "2.5" becomes "2.5.0", and three
    /// or more parts come back unchanged.
    /// </summary>
    private static string GenerateDotVersion( string ver )
    {
        string fullVer = null;
        string[] comps = ver.Split( '.' );
        if( comps.Length == 0 )
        {
            fullVer = "0.0.0";
        }
        else if( comps.Length == 1 )
        {
            fullVer = comps[0] + ".0.0";
        }
        else if( comps.Length == 2 )
        {
            fullVer = comps[0] + '.' + comps[1] + ".0";
        }
        else
        {
            fullVer = ver;
        }
        
        return fullVer;
    }
    /// <summary>
    /// Splits an integer into three parts by dividing by 100, 10 and 1: 123 gives "1.2.3", and 1234
    /// gives "12.3.4" because the first part takes all leading digits.
    /// </summary>
    private static string FormatVersionStr( int ver )
    {
        int[] os = new int[3];
        int r = ver;
        int div = 100;
        os[0] = r / div;
        for( int i = 1; i < 3; ++i )
        {
            r = r % div;
            div /= 10;
            os[i] = r / div;
        }

        return string.Format( "{0}.{1}.{2}", os[0], os[1], os[2] );
    }

    /// <summary>
    /// Weights each dotted part by a power of ten, starting at 10 raised to the part count: "1.2.3"
    /// gives 1000 + 200 + 30 = 1230. Parts that fail to parse count as 0.
    /// </summary>
    private static int FormatVersionNum( string ver )
    {
        int strVerH = 0;
        string[] strs = ver.Split('.');
        int powLen = (int)Math.Pow( 10.0, (double)strs.Length );
        for (int i = 0; i < strs.Length; ++i)
        {
            int tmp = 0;
            int.TryParse(strs[i], out tmp);
            strVerH += tmp * powLen;
            powLen /= 10;
        }
        return strVerH;
    }

    #endregion

    #region apk_file
    //修改读取LocalVersion.xml的方式 这样才可以读取到apk包内的文件
    public static string getFileFromAPKUseWWW()
    {
        //读取android的assets夹
        string pathname = "jar:file://" + Application.dataPath + "!/assets/" + "LocalVersion.xml";
        
        
        // The loop below spins on isDone, so the calling thread blocks until the request completes
        // before the text is read.
        WWW www = new WWW(pathname);
        LogErrorToFile("file path:" + pathname);
        
        while (!www.isDone) ;

        LogErrorToFile("www.text:" + www.text);
        return www.text;
    }

    /// <summary>
    /// Sends each message twice: as an error tagged UpdateLaunchFlow and as a plain log line.
    /// </summary>
    static void LogErrorToFile(string msg)
    {
        Common.ULogFile.sharedInstance.LogErrorEx("UpdateLaunchFlow", msg);
        Common.ULogFile.sharedInstance.Log(msg);
    }
    #endregion
}
