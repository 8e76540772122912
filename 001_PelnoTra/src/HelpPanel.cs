/*
 * Builds a collapsible help navigation tree from the shared file tree and shows the chosen entry's
 * text on the right. SetLeftBtn starts the walk, AddBtn recurses through directories, and
 * SetAndAdd clones one template button per directory node. Before each clone, SetAndAdd sets the
 * template's label, collider and sign, so each clone inherits them. Buttons go into allBtnInfo in
 * depth-first order, so a button's descendants always follow it in the list. Clicking a
 * collapsible button shows or hides its children and shifts later rows. Clicking a leaf loads its
 * text file and localizes the text when the file holds a number.
 */
using Common;
using System.IO;
using System.Text;
using Locale;
using UnityEngine;
using System.Collections.Generic;
using Node = Common.FileTree.Node;

public class HelpPanel : UIScene 
{
    /// <summary>
    /// One created button: the clone, the tree node it stands for, its current expand state, and
    /// its depth (stage) below the top row.
    /// </summary>
    public class BtnInfo
    {
        public UnityEngine.GameObject obj;
        public Node node;
        public BtnType type;
        public int stage;
    }

    /// <summary>
    /// Open means the children are shown and Close means they are hidden. End marks a node whose
    /// first child is a file (or that has no children); clicking it shows text.
    /// </summary>
    public enum BtnType
    {
        Open = 0,
        Close,
        End,
    }
    //展开
    const string openStr = "icon_down";
    //关闭
    const string closeStr = "icon_up";
    //无下级标识
    const string endStr = "abi_point";
    //间距
    const int spacing = 40;
    Transform offsetTrs;

    UIScrollView m_containUISc;
    UILabel m_containTitle;
    UILabel m_textDesc;
    GameObject m_btnTree;
    GameObject m_cloneBtn;
    UILabel m_titleName;
    UISprite m_titleSign;
    UnityEngine.BoxCollider m_titleBox;
    /// <summary>
    /// Last clicked button, kept so its label can be reset to white when another button is clicked.
    /// </summary>
    BtnInfo clickBtn;

    /// <summary>
    /// Sign rotation for a collapsed button; expanded and leaf signs use zero rotation.
    /// </summary>
    readonly UnityEngine.Vector3 closeRotation = new UnityEngine.Vector3(0, 0, -90);
    //第一个填充页面
    bool isFirst = true;
    /// <summary>
    /// Every created button in creation order: each parent comes before its descendants. OnClickBtn
    /// and ChangeBtnPos depend on that order.
    /// </summary>
    List<BtnInfo> allBtnInfo = new List<BtnInfo>();
    
    void Awake()
    {
        //文本组件
        offsetTrs = transform.FindChild("Anchor/Offset");
        Transform containTrs = offsetTrs.FindChild("Contain");
        m_containUISc = containTrs.FindChild("Panel").GetComponent<UIScrollView>();
        m_containTitle = containTrs.FindChild("Name").GetComponent<UILabel>();
        m_textDesc = containTrs.FindChild("Panel/Desc").GetComponent<UILabel>();
        m_btnTree = offsetTrs.FindChild("SwitchBtn/BtnTree").gameObject;
        m_cloneBtn = offsetTrs.FindChild("SwitchBtn/_CloneBtn").gameObject;
        m_titleName = m_cloneBtn.GetComponent<UILabel>();
        m_titleBox = m_cloneBtn.GetComponent<UnityEngine.BoxCollider>();
        m_titleSign = m_cloneBtn.transform.FindChild("Sign").GetComponent<UISprite>();
        // The template stays inactive. Each clone's active state is set on its own in SetAndAdd.
        m_cloneBtn.SetActive(false);

        UIEventListener.Get(offsetTrs.FindChild("CloseButton").gameObject).onClick = delegate(GameObject _go)
        {
            Common.UIManager.Instance.CloseScene(this);
        };
    }

    string textPath 
    { 
        get { 
            return FileUtils.ASSETSPATH + "/Help/";
        }
    }

    /// <summary>
    /// With isAll, each top-level child of the root becomes a top-row button at its child index.
    /// Otherwise only the grandchildren under top-level folders named in strs are added. Nothing
    /// happens if the tree did not load or has no root.
    /// </summary>
    public void SetLeftBtn(bool isAll, List<string> strs = null)
    {
        FileTree fileTree = HelpManager.GetFileTree;
        if (fileTree != null)
        {
            Node root = fileTree.GetRootNode;
            if (root != null)
            {
                if (isAll)
                {
                    //根[下面所有的都是二级导航]
                    for (int i = 0; i < root.childCount; i++)
                    {
                        AddBtn(m_btnTree, root.children[i], 0, i);
                    }
                }
                else
                {  
                    //只执行文件夹  
                    ComPareAddBtn(root, strs);
                }
            }
        }
    }

    /// <summary>
    /// Compares each top-level folder by the part of its name after the last underscore,
    /// lower-cased, with strs. The folder itself gets no button. Its children become stage-0 rows,
    /// numbered in one run across all matching folders. For example, if strs holds "bag" and the
    /// root has "01_Bag" with children A and B, A gets index 0 and B gets index 1.
    /// </summary>
    void ComPareAddBtn(Node node, List<string> strs)
    {
        if (strs == null)
        {
            return;
        }

        int count = 0;
        for (int i = 0; i < node.childCount; i++)
        {
            var child = node.children[i];
            if (child != null && strs.Contains(GetOriginalName(child.name).ToLower()))
            {
                for (int j = 0; j < child.childCount; j++)
                {
                    AddBtn(m_btnTree, child.children[j], 0, count);
                    count++;
                }
            }
        }
    }

    ///如果node是目录 继续添加btn 并且递归  反之不是
    void AddBtn(GameObject parent, Node node, int stage, int index)
    {
        // Children are parented under the new clone, one stage deeper and with index -1, so
        // SetAndAdd leaves them inactive and every subtree starts collapsed. If this node yields
        // no button, go is null and SetAndAdd returns null for every descendant, so the whole
        // subtree is dropped.
        if (node != null)
        {
            GameObject go = SetAndAdd(parent, node, stage, index);
            if (!node.isFile)
            {
                stage++;
                for (int i = 0; i < node.childCount; i++)
                {
                    AddBtn(go, node.children[i], stage, -1);
                }
            }
        }
    }

    ///有一个btn需要创建
    GameObject SetAndAdd(GameObject parent, Node node, int stage, int index)
    {
        // Only directory nodes get buttons. File nodes are content, reached through their parent's
        // leaf button.
        if (!node.isFile && parent != null)
        {
            string name = null;
            // A false result hides this node and, through AddBtn, everything below it.
            if (GetNameByLanguage(node.name, out name))
            {
                BtnInfo info = new BtnInfo();
                info.type = SetBtnSign(node, false);
                //file name
                m_titleName.text = name;
                //忽略边界 规避 (如：按钮的collider越界，光标在越界外，按钮点击失效)
                m_titleBox.center = new UnityEngine.Vector3(110 - stage * spacing, 0, 0);
                //add child
                GameObject child = NGUITools.AddChild(parent, m_cloneBtn);
                // The template's label, collider centre and sign are set before cloning so the
                // clone carries them. The collider centre moves 40 left per stage (stage 2 gives
                // 30) because deeper rows are drawn further right. Top-row buttons sit 40 apart:
                // index 3 is at y = -120.
                child.transform.localPosition = new UnityEngine.Vector3(0, -spacing*index, 0);
                // Index -1 marks a nested button, which starts hidden until its parent is
                // expanded.
                child.SetActive(index > -1 ? true : false);
                child.name = name;
                info.node = node;
                info.obj = child;
                info.stage = stage;
                allBtnInfo.Add(info);

                // The first leaf created is clicked directly so the right side has content on
                // open. isFirst is not reset anywhere here, so this happens once per panel
                // instance.
                if (isFirst && info.type == BtnType.End)
                {
                    //初始加载第一个右边界面
                    OnClickBtn(child);
                    isFirst = false;
                }

                //增加按钮点击函数
                UIEventListener.Get(child).onClick += OnClickBtn;

                return child;
            }
        }

        return null;
    }

    ///设置标记
    BtnType SetBtnSign(Node node, bool open)
    {
        // A node is collapsible only when its first child is a directory; otherwise it is a leaf.
        // Only the first child is checked, so a node with both files and folders is classed by
        // whichever comes first. Leaf signs are also resized to 25 by 25.
        if (node.childCount > 0 && !node.children[0].isFile)
        {
            if(open)
            {
                //如果下级是标记
                UIResourPath.SetAllSprite(ResourceType.Public, m_titleSign, openStr);
                m_titleSign.transform.localEulerAngles = UnityEngine.Vector3.zero;
                return BtnType.Open;
            }
            else
            {
                //如果下级是标记
                UIResourPath.SetAllSprite(ResourceType.Public, m_titleSign, closeStr);
                m_titleSign.transform.localEulerAngles = closeRotation;
                return BtnType.Close;
            }
        }
        else
        {
            UIResourPath.SetAllSprite(ResourceType.Public, m_titleSign, endStr);
            m_titleSign.transform.localEulerAngles = UnityEngine.Vector3.zero;
            m_titleSign.height = 25;
            m_titleSign.width = 25;
            return BtnType.End;
        }
    }

    ///btn点击回调
    void OnClickBtn(GameObject go)
    {
        BtnInfo btnInfo = null;
        //index用于AddNode
        int index = int.MaxValue;
        // index is the list position just after the clicked button, where its descendants begin;
        // ChangeBtnPos starts scanning there.
        for (int i = 0; i < allBtnInfo.Count; i++)
        {
            if (allBtnInfo[i].obj == go)
            {
                btnInfo = allBtnInfo[i];
                index = i + 1;
                break;
            }
        }

        if (btnInfo != null)
        {
            if (clickBtn != null)
            {
                //上一个btn恢复颜色
                clickBtn.obj.transform.GetComponent<UILabel>().color = UnityEngine.Color.white;
            }
            //设置颜色
            btnInfo.obj.transform.GetComponent<UILabel>().color = UnityEngine.Color.green;
            clickBtn = btnInfo;

            //做什么操作
            UnityEngine.Transform signTrs = btnInfo.obj.transform.FindChild("Sign");

            // Every click moves the green highlight. Expanding or collapsing only changes the sign
            // and the positions; the right-hand text changes only for End buttons.
            if (btnInfo.type == BtnType.Close)
            {
                btnInfo.type = BtnType.Open;
                //改为箭往下的显示状态
                signTrs.localEulerAngles = UnityEngine.Vector3.zero;
                UIResourPath.SetAllSprite(ResourceType.Public, signTrs.GetComponent<UISprite>(), openStr);
                ChangeBtnPos(btnInfo, index, true);
               
            }
            else if (btnInfo.type == BtnType.Open)
            {
                btnInfo.type=BtnType.Close;
                //改为箭往右的显示状态
                signTrs.localEulerAngles = closeRotation;
                UIResourPath.SetAllSprite(ResourceType.Public, signTrs.GetComponent<UISprite>(), closeStr);

                ChangeBtnPos(btnInfo, index, false);
               
            }
            else if (btnInfo.type == BtnType.End)
            {
                Node n = btnInfo.node;
                if (n != null && n.childCount > 0 && n.children[0] != null)
                {
                    // The text comes from the leaf's first child, resolved under the Help folder
                    // of the assets path. Nothing changes if that file is missing.
                    string path = textPath + n.children[0].fullPath;
                    if(File.Exists(path))
                    {
                        FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);//文件不存在会报错
                        StreamReader sr = new StreamReader(fs, Encoding.Default);
                        string str = string.Empty;
                        str = sr.ReadToEnd();
                        sr.Close();
                        fs.Close();

                        //查找多语言
                        int textPtr = 0;
                        // If the whole file content parses as an integer, it is used as a
                        // localized string id; any other content is shown as it is.
                        if(int.TryParse(str, out textPtr))
                        {
                            str = Database.Dataset.LocalizeString(textPtr);
                        }

                        m_textDesc.text = str;
                        // The title is the button's GameObject name, which SetAndAdd set to the
                        // displayed name.
                        m_containTitle.text = go.name;

                        //重置Scollbar;
                        m_containUISc.ResetPosition();
                    }
                }
            }  
        }
    }

    /// 调整自身以及下级节点的坐标
    void ChangeBtnPos(BtnInfo info, int infoIndex, bool isOpen)
    {
        // Walks the buttons after the toggled one in list order. A running y moves down 40 units
        // per row, scaled by lossyScale into world space. When expanding, direct children are
        // shown and placed. When collapsing, they are hidden, and their own subtrees go inactive
        // in the hierarchy with them, so those rows are skipped. Any other active button that is
        // deeper than the current stage reference keeps its position but still takes up a row.
        // Each remaining active button moves to the next row and becomes the new stage reference.
        // x shifts 40 per stage of difference from the toggled button: a stage-1 child of a
        // stage-0 button lands 40 to the right.
        UnityEngine.Vector3 curScale = info.obj.transform.lossyScale;
        UnityEngine.Vector3 pos=info.obj.transform.position;
        int stage = info.stage;
        
        //状态二种为打开关闭    参数 -> isOpen
        for (int i = infoIndex; i < allBtnInfo.Count; i++)
        {
            //直系打开
            if (allBtnInfo[i].node.parent == info.node)
            {
                if (isOpen)
                {
                    pos.y -= spacing * curScale.y;
                    allBtnInfo[i].obj.transform.position = new UnityEngine.Vector3(pos.x + spacing * curScale.x * (allBtnInfo[i].stage - info.stage), pos.y, pos.z);
                }
                
                allBtnInfo[i].obj.SetActive(isOpen);
            }
            else 
            {
                if (allBtnInfo[i].obj.activeInHierarchy)
                {
                    if (allBtnInfo[i].stage > stage)
                    {
                        pos.y -= spacing * curScale.y;
                        continue;
                    }
                    else
                    {
                        //现在是下级菜单 Pass
                        pos.y -= spacing * curScale.y;
                        allBtnInfo[i].obj.transform.position = new UnityEngine.Vector3(pos.x + spacing * curScale.x * (allBtnInfo[i].stage - info.stage), pos.y, pos.z);
                        stage = allBtnInfo[i].stage;
                    }
                }
            }
        }
    }

    ///获取原始的名字
    string GetOriginalName(string str)
    {
        // Returns the text after the last underscore, or the whole string when there is none,
        // because LastIndexOf gives -1 and Substring then starts at 0. A null input returns null.
        string ret = null;
        if (str != null)
        {
            ret = str.Substring(str.LastIndexOf('_') + 1);
        }

        return ret;
    }

    ///通过多语言得到按钮上的名字
    bool GetNameByLanguage(string str, out string name)
    {
        // Splits the node name on underscores. One part is the key. Two parts use the second.
        // Three parts use the second as the key and the third as a menu condition. Four or more
        // leave the name empty. The key is looked up lower-cased in HelpText and replaced by its
        // text when found. Any exception is swallowed and the node is shown.
        name = string.Empty;
        try
        {
            if (!string.IsNullOrEmpty(str))
            {
                string[] strs = str.Split('_');
                string c = null;
                switch (strs.Length)
                {
                    case 1:
                        name = strs[0];
                        break;
                    case 2:
                        name = strs[1];
                        break;
                    case 3:
                        name = strs[1];
                        c = strs[2];
                        break;
                }

                //多语言
                Database.HelpText info = Database.HelpText.Get(name.ToLower());
                if (info != null)
                {
                    name = info.chinese;
                }

                //条件判断
                int tmenu = 0;
                // When c is null or not a number, TryParse leaves 0, so the node has no menu
                // condition.
                int.TryParse(c, out tmenu);
                if ( tmenu > 0)
                {
                    //如果是不满足的情况
                    return MainMenuPanel.IsMenuActive((TMenuType)tmenu);
                }
            }
        }
        catch (System.Exception)
        {
        }

        return true;
    }
}
