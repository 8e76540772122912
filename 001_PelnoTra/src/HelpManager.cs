/*
 * Loads the help file tree on first use, caches it, and opens or closes the help panel.
 * GetFileTree loads the tree from a file list under the assets path and keeps it in a static field
 * until UninitializeData clears it, so the next access reloads it. OpenHelpPanel has the panel
 * build either every help category or only the categories listed for one panel in the PanelHelp
 * table.
 */
using Common;
using Locale;
using Game;
using System.Collections.Generic;

public class HelpManager 
{
    /// <summary>
    /// Shared by all callers. Null means the tree is not loaded yet or the last load failed, so a
    /// failed load is tried again on every access.
    /// </summary>
    static FileTree helpFileTree;
    static string helpPath 
    { 
        get { 
            return FileUtils.ASSETSPATH + "/FileRoot/Help.fls"; 
        }
    }
    /// <summary>
    /// The tree is built only after the file list reads successfully. The cache is set only when
    /// both steps succeed; otherwise null is returned and the cache is left as it was.
    /// </summary>
    static FileTree LoadFileTree()
    {
        FileListFile flsFile = new FileListFile();
        bool ret = flsFile.ReadFromFile(helpPath);
        if (ret)
        {
            FileTree fileTree = new FileTree();
            ret = fileTree.LoadFromFileList(flsFile);
            if (ret)
            {
                helpFileTree = fileTree;
                return helpFileTree;
            }
        }
        return null;
    }

    public static FileTree GetFileTree
    {
        get
        {
            if (helpFileTree == null)
            {
                LoadFileTree();
            }

            return helpFileTree;
        }
    }

   /// <summary>
   /// 打开面板  
   /// </summary>
   /// <param name="isAll"> 是否打开全部 默认 false</param>
   /// <param name="panelName"> 面板名称 默认空</param>
   public static void OpenHelpPanel(bool isAll, string panelName = null)
   {
       HelpPanel helpPanel = SinglePanelMgr.Instance.helpPanel;
       if (helpPanel != null)
       {
           if (isAll)
           {
               helpPanel.SetLeftBtn(isAll);
           }
           else
           {
               // With isAll false and an empty name, the panel gets no buttons at all.
               if (!string.IsNullOrEmpty(panelName))
               {
                   // The name is lower-cased before the lookup, so panel names that differ only in
                   // case reach the same entry.
                   Database.PanelHelp info = Database.PanelHelp.Get(panelName.ToLower());
                   if (info != null && !string.IsNullOrEmpty(info.help))
                   {
                       List<string> str = new List<string>();
                       str.Add(info.help);
                       helpPanel.SetLeftBtn(isAll, str);
                   }
                   else
                   {
                       // A panel with no row or no help text falls back to showing every category.
                       helpPanel.SetLeftBtn(true);
                   }
               }
           }
       }
   }

    public static void CloseHelpPanel()
   {
       // Looks the panel up in the default UI group and closes it only if it is there.
       HelpPanel helpPanel = GlobalUI.sharedInstance.TryGet<HelpPanel>(GlobalUI.GroupId.Default);
       if (helpPanel != null)
       {
           Common.UIManager.Instance.CloseScene(helpPanel);
       }
   }

    public static void UninitializeData()
    {
        helpFileTree = null;
    }
}
