/*
 * Runs the character selection screen. It builds a column of role buttons from m_RoleDataList and
 * fills empty slots with create buttons, so there are at least four slots. It also shows a
 * draggable 3D preview of the selected role, built from the role's visible equips, wing, fashion
 * and refine levels. Popup panels handle deleting a role, after the player retypes its name, and
 * renaming one. Server replies update the local list and rebuild the buttons. Start must run its
 * steps in order, because later steps use the components found earlier. OnPreDestroy releases the
 * message handlers, the model and the popups.
 */
using Common;
using Common.CommonHelper;
using Database;
using static GameLauncher;
using GameLogic;
using Locale;
using static LoginModel;
using Network;
using Network.Messages;
using System.Collections.Generic;
using PelroTo;
using UnityEngine;
using Fashion;
using PelnoTra;

/// <summary>
/// 选择/创建/删除角色面板。
/// </summary>
class SelectPlayerPanel : UIScene
{
    /// <summary>
    /// Y offset used for the delete panel while its name input is being edited; it lifts the panel
    /// toward the top anchor.
    /// </summary>
    private const float m_topY = -135.2f;

    /// <summary>
    /// Longest name kept in the delete confirmation input after trimming; extra characters are cut
    /// off on submit.
    /// </summary>
    private const int delectPlayerNameMaxNum = 15;
    /// <summary>
    /// Input in which the player must retype the selected role's exact name before deletion is
    /// accepted.
    /// </summary>
    private UIInput m_deletePlayerName;

    /// <summary>
    /// Parent transforms for the delete and rename popups, found once in FindDeletePlayerCompoment.
    /// </summary>
    private GameObject m_deletePanelPoint;
    private Transform m_reNamePanelPoint;

    /// <summary>
    /// The open delete popup, or null when none is open; DeletePanelDestroy and
    /// OnClick_ConfirmDelete reset it to null.
    /// </summary>
    private GameObject m_deletePanel;
    EventDelegate NameSubmit;
    /// <summary>
    /// Offset and anchor inside the delete popup, switched between a raised and a centered layout
    /// by OnClick_Name and SetPosNormal.
    /// </summary>
    Transform m_offset;
    private UIAnchor m_anchor;
    /// <summary>
    /// True from the first click on the name input until submit or cancel, so the raise is applied
    /// only once per edit.
    /// </summary>
    private bool isInInputing;
    #region RoleData
    /// <summary>
    /// The role whose model is shown and to which delete, rename and enter apply; null when nothing
    /// is selected.
    /// </summary>
    public Network.Messages.UserPlayerData m_selectedPlayer;
    /// <summary>
    /// Roles shown as buttons, in slot order; may be null, in which case only create buttons are
    /// built.
    /// </summary>
    private List<Network.Messages.UserPlayerData> m_RoleDataList;
    private UIGrid m_grid;
    /// <summary>
    /// Role button whose description board is slid out; HidePreRoleInfo slides it back in when
    /// another button is chosen.
    /// </summary>
    private GameObject m_selectObject;

    /// <summary>
    /// Minimum number of slots shown; for example, with 3 roles the fourth slot becomes a create
    /// button.
    /// </summary>
    private const int m_maxPlayerNumber = 4;
    #endregion

    #region Animation
    /// <summary>
    /// Local position given to the background's BgCamera in LoadBgAccordingTime.
    /// </summary>
    private Vector3 m_bgCameraPos = new Vector3(13.7f, 8.28f, 45.81f);
    private Vector3 m_bgCameraAngles = new Vector3(15.1f, 179.45f, -0.012f);
    #endregion

    /// <summary>
    /// Set to true by OnClick_BackToLogin and OnClick_Create; this class never resets them.
    /// </summary>
    public bool login_state = false;
    public bool create_state = false;

    #region Button State
    /// <summary>
    /// Map resolved from the last Any_ChangeMap message; exposed through enterMapInfo.
    /// </summary>
    private Database.Mapsetting m_enterMapInfo;
    /// <summary>
    /// Holds the three network handlers registered in RegisterMessage; disposed in PanelDestroy.
    /// </summary>
    private NetMessageReg m_msgReg;

    private UIImageButton m_backTo_Login_Button;
    private UIButton m_enterButton;
    private bool m_isSelectPanelDestory;
    /// <summary>
    /// Shared select and create background, and a flag telling PanelDestroy to close its camera;
    /// the flag is set when leaving for login or on a map change.
    /// </summary>
    private GameObject m_creatAndSelectBg;
    private bool m_shouldcreatAndSelectBgDestory;
    /// <summary>
    /// Rename button; hidden on each rebuild and shown again only for a selected role whose
    /// m_canRename is true.
    /// </summary>
    private Transform m_reNameBtn;
    #endregion

    /// <summary>
    /// Effect transform in the background whose EffectLayer follows either the model's hit slot or
    /// its own transform.
    /// </summary>
    private Transform Shadow;
    /// <summary>
    /// The preview model of the selected role; at most one exists, because each load destroys the
    /// previous one first.
    /// </summary>
    private RoleSkinUI m_roleSkinUi;
    /// <summary>
    /// m_dragModel receives drag events that rotate the model; m_point is the parent transform the
    /// model is attached to.
    /// </summary>
    private GameObject m_dragModel;
    private GameObject m_point;

    #region Delet Player Process
    /// <summary>
    /// Looks up the attachment points for the delete and rename popups inside this panel's
    /// hierarchy.
    /// </summary>
    private void FindDeletePlayerCompoment()
    {
        m_deletePanelPoint = gameObject.transform.Find("Anchor/PlayerControl/DeletePanelPoint").gameObject;
        m_reNamePanelPoint = transform.Find("Anchor/PlayerControl/ReNamePanelPoint");
    }

    /// <summary>
    /// Used on teardown to remove a delete popup that is still open.
    /// </summary>
    private void DeletePanelDestroy()
    {
        if (m_deletePanel != null)
        {
            Destroy(m_deletePanel);
            m_deletePanel = null;
        }
    }

    /// <summary>
    /// Cancels pending UI-channel async loads, then opens the delete popup only when a role with a
    /// non-zero ID is selected.
    /// </summary>
    void OnClick_Delect(GameObject go)
    {
        ResourcesManager.sharedInstance.DisposeAction(ResourcesManager.ASYNCLOADCHANNEL_UI);
        if (m_selectedPlayer != null && m_selectedPlayer.m_roleID != 0)
        {
            m_deletePanel = LoadDeletPanelRes();

            if (m_deletePanel != null)
            {
                InitializeDeletPanel();

                ProcessDeletPanel();
            }
        }
    }

    /// <summary>
    /// Loads the delete popup prefab synchronously and instantiates it; returns null if the prefab
    /// could not be loaded.
    /// </summary>
    private GameObject LoadDeletPanelRes()
    {
        var prefab = ResourcesManager.sharedInstance.SyncLoadUIAsset<UnityEngine.Object>(PelnoTra.EquipTool.MakeLoginPanelPath("DeletePlayerPanel"));
        if (prefab != null)
        {
            return Instantiate(prefab) as GameObject;
        }

        return null;
    }

    /// <summary>
    /// Parents the popup under the delete point, pushes it forward to z -500 at 1.5x scale, and
    /// moves its whole hierarchy to the UITop layer.
    /// </summary>
    private void InitializeDeletPanel()
    {
        m_deletePanel.name = "DeletePlayerPanel";
        m_deletePanel.transform.parent = m_deletePanelPoint.transform;
        m_deletePanel.transform.localPosition = new Vector3(0, 0, -500);
        m_deletePanel.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);

        UnityUtils.SetLayerRecursively(m_deletePanel.transform, LayerUtils.UITop);
    }

    /// <summary>
    /// Finds the popup's widgets and fills them with the selected role's name and level; listeners
    /// are wired only when every widget is found. m_offset and m_anchor must be found, because
    /// SetPosNormal uses them unconditionally. The level label is a localized template with the
    /// level as its argument.
    /// </summary>
    private void ProcessDeletPanel()
    {
        var confirmBtn = m_deletePanel.transform.FindChild("Anchor/Offset/Confirm_Button").GetComponent<UIButton>();

        var cancelBtn = m_deletePanel.transform.FindChild("Anchor/Offset/Cancel_Button").GetComponent<UIButton>();

        var delectName = m_deletePanel.transform.FindChild("Anchor/Offset/Delete_Content/Name_Label").GetComponent<UILabel>();

        var delectLevel = m_deletePanel.transform.FindChild("Anchor/Offset/Delete_Content/Level_Label").GetComponent<UILabel>();

        var confirmName = m_deletePanel.transform.FindChild("Anchor/Offset/Delete_Content/ConfirmName_Label").GetComponent<UILabel>();

        m_deletePlayerName = m_deletePanel.transform.FindChild("Anchor/Offset/Delete_Content/Input").GetComponent<UIInput>();
        m_offset = m_deletePanel.transform.Find("Anchor/Offset");
        m_anchor = m_deletePanel.transform.FindChild("Anchor").GetComponent<UIAnchor>();
        if (confirmBtn != null && cancelBtn != null && delectName != null
                && delectLevel != null && confirmName != null && m_deletePlayerName != null)
        {
            UIEventListener.Get(confirmBtn.gameObject).onClick += OnClick_ConfirmDelete;

            UIEventListener.Get(cancelBtn.gameObject).onClick += OnClick_CancelDelete;

            delectName.text = m_selectedPlayer.m_name;
            confirmName.text = m_selectedPlayer.m_name;
            delectLevel.text = string.Format(Locale.TextManager.GetText_S(TextDef.DeletePlayerPanel_Level), m_selectedPlayer.m_level);
            NameSubmit = new EventDelegate(OnNameSubmit);
            m_deletePlayerName.onSubmit.Add(NameSubmit);
            m_deletePlayerName.onCancel.Add(new EventDelegate(OnCancel));
            UIEventListener.Get(m_deletePlayerName.gameObject).onClick += OnClick_Name;
        }
        SetPosNormal();
        if (m_deletePanel != null)
        {
            UIHelps.SetUILabelText(m_deletePanel, "Anchor/Offset/Confirm_Button/Label", TextManager.GetText_S(TextDef.DeletePlayerPanel_ConfirmDelBtn));
            UIHelps.SetUILabelText(m_deletePanel, "Anchor/Offset/Cancel_Button/Label", TextManager.GetText_S(TextDef.uiTextCancel));
            UIHelps.SetUILabelText(m_deletePanel, "Anchor/Offset/Delete_Title/Label", TextManager.GetText_S(TextDef.DeletePlayerPanel_Title));
            UIHelps.SetUILabelText(m_deletePanel, "Anchor/Offset/Delete_Content/Content1_Label", TextManager.GetText_S(TextDef.DeletePlayerPanel_Text1));
            UIHelps.SetUILabelText(m_deletePanel, "Anchor/Offset/Delete_Content/Content2_Label", TextManager.GetText_S(TextDef.DeletePlayerPanel_Text2));
        }
    }

    /// <summary>
    /// On the first click on the input, anchors the popup to the top and moves its offset to y
    /// -135.2 while keeping x and z; later clicks are ignored until submit or cancel.
    /// </summary>
    void OnClick_Name(GameObject go)
    {
        if (!isInInputing)
        {
            isInInputing = true;
            m_anchor.side = UIAnchor.Side.Top;
            m_offset.localPosition = new Vector3(m_offset.localPosition.x, m_topY, m_offset.localPosition.z);
        }

    }

    /// <summary>
    /// Ends editing and re-centers the popup, then trims the typed name and keeps at most 15
    /// characters; for example, "  name_with_17chars " becomes its first 15 characters after
    /// trimming.
    /// </summary>
    void OnNameSubmit()
    {
        isInInputing = false;
        SetPosNormal();
        if (!string.IsNullOrEmpty(m_deletePlayerName.value))
        {
            m_deletePlayerName.value = m_deletePlayerName.value.Trim();
            if (m_deletePlayerName.value.Length > delectPlayerNameMaxNum)
            {
                m_deletePlayerName.value = m_deletePlayerName.value.Substring(0, delectPlayerNameMaxNum);
            }
        }
    }

    void OnCancel()
    {
        isInInputing = false;
        SetPosNormal();
    }

    /// <summary>
    /// Restores the centered anchor and zero offset used when the popup is not being typed into.
    /// </summary>
    void SetPosNormal()
    {
        m_anchor.side = UIAnchor.Side.Center;
        m_offset.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Uses an exact, case-sensitive comparison of the typed text with the role name. On a match it
    /// sends the request, removes the popup and shows a 30-second mask until
    /// OnPS2U_DeletePlayerResult removes it. On a mismatch it shows a prompt and leaves the popup
    /// open.
    /// </summary>
    private void OnClick_ConfirmDelete(GameObject go)
    {
        if (m_selectedPlayer != null && m_selectedPlayer.m_name == m_deletePlayerName.value)
        {
            //Send Delect Message;
            SendDeleteRoleMessage();
            m_deletePanel.SetActive(false);

            Destroy(m_deletePanel);
            m_deletePanel = null;
            PanelTool.Mask_Panel(30f, true);
        }
        else
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.Panel_Player_CheckName_Failure_Tip));
        }
    }

    /// <summary>
    /// Sends the delete request with only the selected role's ID; the reply arrives as
    /// GS2U_ResultDeletePlayer.
    /// </summary>
    private void SendDeleteRoleMessage()
    {
        var msg = new U2GS_RequestDeletePlayer();
        msg.m_roleID = m_selectedPlayer.m_roleID;
        Networker.Instance.SendMessage(msg);
    }

    /// <summary>
    /// Rebuilds the selected role's preview through LoadRoleModel, then hides and destroys the
    /// popup.
    /// </summary>
    private void OnClick_CancelDelete(GameObject go)
    {
        if (m_selectedPlayer != null)
        {
            LoadRoleModel(m_selectedPlayer);
        }
        m_deletePanel.SetActive(false);
        Destroy(m_deletePanel);
    }

    /// <summary>
    /// A non-zero role ID in the reply means success: the login module is told, and the role is
    /// removed from the local list. Otherwise a non-zero error code is shown with a confirm button,
    /// if a description exists. The mask is removed in every case.
    /// </summary>
    private void OnPS2U_DeletePlayerResult(BaseMessage msg)
    {
        var SelectPlayerResParameter = msg as GS2U_DeletePlayerResult;

        if (SelectPlayerResParameter.m_roleID != 0)
        {
            LoginModuleEx.OnDeleteRole(SelectPlayerResParameter.m_roleID);
            Delete_Button_Player();

        }
        else if(SelectPlayerResParameter.m_errorCode != 0)
        {
            ButtonInformation btn = new ButtonInformation();
            btn.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
            btn.buttonFunc = null;
            ErrorDesc.Desc desc = ErrorDesc.GetErrorCodeDesc((ErrorCode)SelectPlayerResParameter.m_errorCode);
            if (desc != null)
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, desc.text, btn);
            }
        }

        PanelTool.UN_MaskPanel();
    }

    /// <summary>
    /// Removes the first list entry with the selected role's ID and rebuilds all buttons; the loop
    /// stops right away because the list has changed. The rebuild also picks a new default
    /// selection.
    /// </summary>
    void Delete_Button_Player()
    {
        if (m_selectedPlayer != null)
        {
            for (int iter = 0; iter < m_RoleDataList.Count; ++iter)
            {
                if (m_RoleDataList[iter].m_roleID == m_selectedPlayer.m_roleID)
                {
                    m_RoleDataList.Remove(m_RoleDataList[iter]);
                    LoadBtnAndRoles();
                    break;
                }
            }
        }
    }

    #endregion

    #region ReName
    /// <summary>
    /// Opens the rename popup; nothing happens if its prefab fails to load.
    /// </summary>
    private void LoadReNamePanel()
    {
        GameObject reNamePanel = LoadReNamePanelRes();
        if (reNamePanel != null)
        {
            InitializeReNamePanel(reNamePanel);

            ProcessReNamePanel(reNamePanel);
        }
    }

    private GameObject LoadReNamePanelRes()
    {
        GameObject reNamePanel = null;
        var prefab = ResourcesManager.sharedInstance.SyncLoadUIAsset<UnityEngine.Object>(PelnoTra.EquipTool.MakeLoginPanelPath("Rename"));
        if (prefab != null)
        {
            reNamePanel = Instantiate(prefab) as GameObject;
        }
        return reNamePanel;
    }

    /// <summary>
    /// Parents the rename popup under its point at z -500 and unit scale, and puts it on the UITop
    /// layer.
    /// </summary>
    private void InitializeReNamePanel(GameObject reNamePanel)
    {
        reNamePanel.name = "ReNamePanel";
        reNamePanel.transform.parent = m_reNamePanelPoint;
        reNamePanel.transform.localPosition = new Vector3(0, 0, -500);
        reNamePanel.transform.localScale = Vector3.one;

        UnityUtils.SetLayerRecursively(reNamePanel.transform, LayerUtils.UITop);
    }

    /// <summary>
    /// Fills the localized labels and wires the confirm and cancel buttons. The submit delegate
    /// calls OnReNameSubmit by method name, passing the input's GameObject as its single parameter.
    /// </summary>
    private void ProcessReNamePanel(GameObject reNamePanel)
    {
        var confirmReName = reNamePanel.transform.FindChild("Confirm");
        var cancelReName = reNamePanel.transform.FindChild("Cancel");
        var inputTipLabel = reNamePanel.transform.FindChild("Text1").GetComponent<UILabel>();
        var ruleTipLabel = reNamePanel.transform.FindChild("Text2").GetComponent<UILabel>();
        var reNameInput = reNamePanel.transform.FindChild("Input").GetComponent<UIInput>();
        inputTipLabel.text = TextManager.GetText_S(TextDef.Panel_Player_Reanme_Wait_Input_Tip);
        ruleTipLabel.text = TextManager.GetText_S(TextDef.Panel_Player_Reanme_Rule_Tip);
        confirmReName.Find("text").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.uiTextConfirm);
        cancelReName.Find("text").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.uiTextCancel);
        UIEventListener.Get(confirmReName.gameObject).onClick += OnClick_ConfirmReName;
        UIEventListener.Get(cancelReName.gameObject).onClick += OnClick_CancelReName;
        EventDelegate PasswordSubmit = new EventDelegate(this, "OnReNameSubmit");
        PasswordSubmit.parameters[0] = new EventDelegate.Parameter(reNameInput.gameObject);
        reNameInput.onSubmit.Add(PasswordSubmit);
    }

    void OnReNameSubmit(GameObject go)
    {
    }

    /// <summary>
    /// Reads the input from the clicked button's parent, which is the popup root. CheckPlayerName
    /// validates it and returns the name to send. Only a valid name sends U2GS_ChangeName and
    /// closes the popup; an invalid one leaves the popup open.
    /// </summary>
    void OnClick_ConfirmReName(GameObject go)
    {
        if (m_selectedPlayer != null)
        {
            var reNameInput = go.transform.parent.FindChild("Input").GetComponent<UIInput>();

            string validName;
            if (CreatePlayerPanel.CheckPlayerName(reNameInput.value, out validName))
            {
                var msg = new U2GS_ChangeName();
                msg.m_roleID = m_selectedPlayer.m_roleID;
                msg.m_name = validName;
                Networker.Instance.SendMessage(msg);

                Destroy(go.transform.parent.gameObject);
            }
        }
    }

    /// <summary>
    /// The cancel button's parent is the popup root, so destroying it closes the whole popup.
    /// </summary>
    void OnClick_CancelReName(GameObject go)
    {
        Destroy(go.transform.parent.gameObject);
    }

    /// <summary>
    /// Removes the mask first. A non-zero role ID means the rename succeeded: the local entry is
    /// updated, then the rename button and that role's button label are refreshed. Otherwise the
    /// error code is shown, or logged when it has no description.
    /// </summary>
    private void OnPS2U_ReceiveRenameMsg(BaseMessage baseMsg)
    {
        PanelTool.UN_MaskPanel();

        var SelectPlayerResParameter = baseMsg as GS2U_ChangeNameResult;

        if (SelectPlayerResParameter != null)
        {
            if (SelectPlayerResParameter.m_roleID != 0)
            {
                var selectPlayerData = ResetPlayerDataOfRoleId(SelectPlayerResParameter.m_roleID, SelectPlayerResParameter.m_name);

                if (selectPlayerData != null)
                {
                    SetReNameBtnState(selectPlayerData);

                    ReLoadRoleInfo(FindObjectOfRoleId(SelectPlayerResParameter.m_roleID), selectPlayerData);
                }
            }
            else
            {
                ErrorDesc.Desc desc = ErrorDesc.GetErrorCodeDesc((ErrorCode)(int)SelectPlayerResParameter.m_errorCode);
                if (desc != null)
                {
                    ButtonInformation btn = new ButtonInformation();
                    btn.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
                    btn.buttonFunc = null;
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, ErrorDesc.GetErrorCodeDesc((ErrorCode)(int)SelectPlayerResParameter.m_errorCode).text, btn);
                }
                else
                {
                    ULogFile.sharedInstance.LogError("{0} is not exist in ErrorCode!", SelectPlayerResParameter.m_errorCode);
                }
            }
        }
    }

    #endregion

    #region RoleButton

    /// <summary>
    /// Replacing the list does not rebuild the buttons; callers such as OnRecvPlayerList call
    /// LoadBtnAndRoles afterwards.
    /// </summary>
    public List<Network.Messages.UserPlayerData> RoleDataList
    {
        get
        {
            return m_RoleDataList;
        }
        set
        {
            m_RoleDataList = value;
        }
    }

    void InitializePlayerVariables()
    {
        m_selectedPlayer = null;
    }

    /// <summary>
    /// Destroys the preview model, clears the selection and drops the role list.
    /// </summary>
    void PlayerDestroy()
    {
        ClearDataAndAlreadyExistsModel();

        if (m_RoleDataList != null)
        {
            m_RoleDataList = null;
        }
    }

    /// <summary>
    /// The grid under TopRight/RoleList holds only role buttons; create buttons go to its parent.
    /// </summary>
    void FindPlayerCompoment()
    {
        m_grid = base.transform.Find("TopRight/RoleList").transform.FindChild("UIGrid").GetComponent<UIGrid>();
    }

    /// <summary>
    /// The central rebuild, run on start, after a delete and after a new player list arrives. It
    /// clears the old buttons, builds the slots and, when roles exist, selects the default role and
    /// loads its model. When there are no roles it hides the shadow and clears any model and
    /// selection.
    /// </summary>
    void LoadBtnAndRoles()
    {
        ClearDataAndObjectBeforeLoad();
        if (m_grid != null)
        {
            LoadRolesButton();

            if (IsCanLoadModel())
            {
                LoadDefaultSelectButton();

                LoadDefaultRoleModel();
            }
            else
            {
                ClearShadow();
                ClearDataAndAlreadyExistsModel();
            }
        }
    }

    /// <summary>
    /// Role buttons are named by slot index, so the name returned by PanelTool.SetDefaultSelectRole
    /// is used as a child path. Its description board is placed at x 8.32 directly, with no tween.
    /// </summary>
    void LoadDefaultSelectButton()
    {
        var roleObj = gameObject.transform.Find("TopRight/RoleList/UIGrid/" + PanelTool.SetDefaultSelectRole(m_RoleDataList));
        if (roleObj != null)
        {
            m_selectObject = roleObj.gameObject;
            if (m_selectObject != null)
            {
                var describeBoard = m_selectObject.transform.Find("Panel/Hidden");
                if (describeBoard != null)
                {
                    describeBoard.localPosition = new Vector3(8.32f, 0, 0);
                }
            }
        }
    }

    /// <summary>
    /// Hides the rename button on every rebuild; LoadRoleModel shows it again if the new selection
    /// can be renamed.
    /// </summary>
    private void ClearDataAndObjectBeforeLoad()
    {
        m_selectObject = null;
        DestoryCreateButton();
        DestoryRoleButton();

        m_reNameBtn.gameObject.SetActive(false);
    }

    /// <summary>
    /// Builds slots 0 to maxnum-1; for example, with 2 roles, slots 0 and 1 get role buttons and
    /// slots 2 and 3 get create buttons. repositionNow makes the UIGrid lay out the new role
    /// buttons.
    /// </summary>
    private void LoadRolesButton()
    {
        if (m_grid != null)
        {
            int maxnum = CalculationMaxNum();
            for (int iter = 0; iter < maxnum; ++iter)
            {
                if (IsPositionCanLoadRole(iter))
                {
                    LoadSingleRoleButton(iter);
                }
                else
                {
                    LoadCreateRoleButton(iter);
                }
            }
            m_grid.repositionNow = true;
        }
    }

    /// <summary>
    /// Returns the larger of the role count and 4, or 4 for a null list; for example, 6 roles give
    /// 6 slots and no create button.
    /// </summary>
    private int CalculationMaxNum()
    {
        int maxnum = 0;
        if (m_RoleDataList == null)
        {
            maxnum = m_maxPlayerNumber;
        }
        else
        {
            maxnum = m_RoleDataList.Count <= m_maxPlayerNumber ? m_maxPlayerNumber : m_RoleDataList.Count;
        }

        return maxnum;
    }

    /// <summary>
    /// True when the position lies inside the list. With 2 roles, position 1 gives !(1 &lt; 1),
    /// which is true, and position 2 gives !(1 &lt; 2), which is false.
    /// </summary>
    private bool IsPositionCanLoadRole(int position)
    {
        int RoleNum = 0;

        RoleNum = m_RoleDataList != null ? m_RoleDataList.Count : 0;

        return RoleNum > 0 && !(RoleNum - 1 < position);
    }

    /// <summary>
    /// Creates one role button; nothing is added for the slot if the prefab fails to load.
    /// </summary>
    void LoadSingleRoleButton(int roleIndex)
    {
        GameObject roleObject = LoadRoleButtonRes();
        if (roleObject != null)
        {
            InitializeSingleRoleButton(roleObject, roleIndex);

            ProcessSingleRoleButton(roleObject, roleIndex);
        }
    }

    private GameObject LoadRoleButtonRes()
    {
        var roleBtn = ResourcesManager.sharedInstance.SyncLoadUIAsset<UnityEngine.Object>(PelnoTra.EquipTool.MakeLoginPanelPath("Player"));

        if (roleBtn != null)
        {
            return Instantiate(roleBtn) as GameObject;
        }

        return null;
    }

    /// <summary>
    /// The index name is what LoadDefaultSelectButton looks up by path.
    /// </summary>
    private void InitializeSingleRoleButton(GameObject roleObject, int roleIndex)
    {
        roleObject.name = roleIndex.ToString();
        roleObject.transform.parent = m_grid.transform;

        roleObject.transform.localPosition = Vector3.zero;
        roleObject.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Fills level, name, job name and a head sprite named "playerhead" plus the career number, so
    /// career 3 uses "playerhead3". The role data is attached to the select button, where
    /// OnClick_Select and FindObjectOfRoleId read it back.
    /// </summary>
    private void ProcessSingleRoleButton(GameObject roleObject, int roleIndex)
    {
        Network.Messages.UserPlayerData data = m_RoleDataList[roleIndex];

        var headSprite = roleObject.transform.FindChild("HeadIcon").GetComponent<UISprite>();

        var describeBoard = roleObject.transform.Find("Panel/Hidden/Describel");

        var roleLevel = describeBoard.Find("Level").GetComponent<UILabel>();

        var createrLable = describeBoard.Find("Carrer").GetComponent<UILabel>();

        var roleName = describeBoard.Find("Name").GetComponent<UILabel>();

        var selectBut = roleObject.transform.GetComponent<UIButton>();

        var delectBut = roleObject.transform.Find("Panel/Hidden/Delete/Delete_Button").GetComponent<UIButton>();

        if (selectBut != null && delectBut != null && roleLevel != null && createrLable != null && roleName != null && headSprite != null)
        {
            roleLevel.text = data.m_level.ToString();

            roleName.text = data.m_name;

            UIResourPath.SetAllSprite(ResourceType.Login, headSprite, "playerhead" + data.m_career);
       
            Database.PlayerDesc desc = Database.PlayerDesc.Get(data.m_career);
            if (desc != null)
            {
                createrLable.text = desc.jobname;
            }

            UIEventListener.Get(selectBut.gameObject).onClick += OnClick_Select;

            UICustomDataHolder.Get(selectBut.gameObject).data = data;

            UIEventListener.Get(delectBut.gameObject).onClick += OnClick_Delect;
        }
    }

    /// <summary>
    /// Create buttons live beside the grid rather than in it, so they are removed separately. Each
    /// is renamed before Destroy because Unity destroys objects at the end of the frame. Without
    /// the rename, Find would keep returning the same object and the loop would never end.
    /// </summary>
    void DestoryCreateButton()
    {
        var roleGrid = transform.Find("TopRight/RoleList");
        var preCreateButton = roleGrid.Find("CreatePlayer");
        while (preCreateButton != null)
        {
            preCreateButton.name = "MarkToDelet";
            preCreateButton.gameObject.SetActive(false);
            Destroy(preCreateButton.gameObject);
            preCreateButton = roleGrid.Find("CreatePlayer");
        }
    }

    /// <summary>
    /// Walks the children from last to first, deactivating and destroying each one. Each child is
    /// also detached so it leaves the grid at once instead of at the end of the frame; going
    /// backwards keeps the next index valid as the child count shrinks.
    /// </summary>
    void DestoryRoleButton()
    {
        if (m_grid != null)
        {
            for (int iter = m_grid.transform.childCount; iter > 0; --iter)
            {
                m_grid.transform.GetChild(iter - 1).gameObject.SetActive(false);
                Destroy(m_grid.transform.GetChild(iter - 1).gameObject);
                m_grid.transform.GetChild(iter - 1).transform.parent = null;
            }

        }
    }

    /// <summary>
    /// Acts only when the given data is the selected role, matched by ID, and leaves the button
    /// unchanged otherwise.
    /// </summary>
    void SetReNameBtnState(Network.Messages.UserPlayerData playerData)
    {
        if (playerData != null && m_selectedPlayer != null && m_selectedPlayer.m_roleID == playerData.m_roleID)
        {
            if (playerData.m_canRename == true)
            {
                m_reNameBtn.gameObject.SetActive(true);
            }
            else
            {
                m_reNameBtn.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 更新本地角色昵称。
    /// </summary>
    Network.Messages.UserPlayerData ResetPlayerDataOfRoleId(ulong roleId, string roleName)
    {
        // Changes the list entry in place, setting the new name and clearing m_canRename, and
        // returns it. Returns null when the list is null or the ID is not found.
        Network.Messages.UserPlayerData selectPlayerData = null;

        if (m_RoleDataList != null)
        {
            for (int iter = 0; iter < m_RoleDataList.Count; ++iter)
            {
                Network.Messages.UserPlayerData playerData = m_RoleDataList[iter];

                if (playerData.m_roleID == roleId)
                {
                    playerData.m_name = roleName;
                    playerData.m_canRename = false;
                    selectPlayerData = playerData;
                    break;
                }
            }
        }

        return selectPlayerData;
    }

    /// <summary>
    /// Matches grid children by the data attached in ProcessSingleRoleButton; returns null when no
    /// role button has that ID.
    /// </summary>
    GameObject FindObjectOfRoleId(ulong roleId)
    {
        GameObject roleObject = null;
        for (int iter = 0; iter < m_grid.transform.childCount; ++iter)
        {
            Transform roleButton = m_grid.transform.GetChild(iter);
            var playerData = UICustomDataHolder.Get(roleButton.gameObject).data as Network.Messages.UserPlayerData;

            if (playerData != null && playerData.m_roleID == roleId)
            {
                roleObject = roleButton.gameObject;
                break;
            }
        }

        return roleObject;
    }

    /// <summary>
    /// Refreshes only the name label of an existing role button, without rebuilding the grid.
    /// </summary>
    void ReLoadRoleInfo(GameObject roleObject, Network.Messages.UserPlayerData playerData)
    {
        if (roleObject != null && playerData != null)
        {
            UILabel nameLabel = roleObject.transform.Find("Panel/Hidden/Describel/Name").GetComponent<UILabel>();
            nameLabel.text = playerData.m_name;
        }
    }

    /// <summary>
    /// Placed by hand beside the grid at x 308 and y = grid y - 130 * slot; for example, slot 2
    /// with the grid at y 0 goes to y -260. The click handler is added only if the prefab carries a
    /// UIButton.
    /// </summary>
    void LoadCreateRoleButton(int count)
    {
        GameObject roleObject = LoadCreateButRes();
        if (roleObject != null)
        {
            roleObject.name = "CreatePlayer";
            roleObject.transform.parent = m_grid.transform.parent;
            roleObject.transform.localPosition = new Vector3(308, 0 - 130 * count + m_grid.transform.localPosition.y, 0);
            roleObject.transform.localScale = new Vector3(1f, 1f, 1f);

            UIButton selectBut = roleObject.GetComponent<UIButton>();
            if (selectBut != null)
            {
                UIEventListener.Get(roleObject).onClick += OnClick_Create;
            }
        }
    }

    private GameObject LoadCreateButRes()
    {
        var createBtn = ResourcesManager.sharedInstance.SyncLoadUIAsset<UnityEngine.Object>(PelnoTra.EquipTool.MakeLoginPanelPath("CreatePlayerBut"));
        if (createBtn != null)
        {
            return Instantiate(createBtn) as GameObject;
        }

        return null;
    }
    /// <summary>
    /// Clicks on an already selected role or on a button without data are ignored. Otherwise the
    /// previous board slides in, the new one slides out and the new role's model is loaded.
    /// </summary>
    void OnClick_Select(GameObject go)
    {
        ResourcesManager.sharedInstance.DisposeAction(ResourcesManager.ASYNCLOADCHANNEL_UI);
        Network.Messages.UserPlayerData clickData = UICustomDataHolder.Get(go).data as Network.Messages.UserPlayerData;
        if (IsClickEffective(clickData))
        {
            m_selectedPlayer = clickData;
            HidePreRoleInfo();
            m_selectObject = go;
            ShowNowRoleInfo();

            #region delect role

            LoadRoleModel(m_selectedPlayer);

            #endregion
        }
    }

    /// <summary>
    /// Compares by reference, so clicking the current selection's own button again is ignored.
    /// </summary>
    bool IsClickEffective(Network.Messages.UserPlayerData clickData)
    {
        return clickData != null && m_selectedPlayer != clickData;
    }

    /// <summary>
    /// Starts a 0.3 s tween from the board's current position, then sets the tween's end to x 365.7
    /// with the same y and z, so the board slides away.
    /// </summary>
    void HidePreRoleInfo()
    {
        if (m_selectObject != null)
        {
            Transform describeBoard = m_selectObject.transform.Find("Panel/Hidden");
            if (describeBoard != null)
            {
                TweenPosition tweenPos = describeBoard.GetComponent<TweenPosition>();
                if (tweenPos != null)
                {
                    Vector3 describeBoardLocalPosition = describeBoard.localPosition;

                    TweenPosition.Begin(describeBoard.gameObject, 0.3f, describeBoardLocalPosition);

                    tweenPos.to = new Vector3(365.7f, describeBoardLocalPosition.y, describeBoardLocalPosition.z);

                    tweenPos.PlayForward();
                }
            }
        }
    }

    /// <summary>
    /// Starts the board at x 365.7 and tweens it to x 5.0 over 0.3 s, sliding the new role's
    /// details into view.
    /// </summary>
    void ShowNowRoleInfo()
    {
        if (m_selectObject != null)
        {
            Transform describeBoard = m_selectObject.transform.Find("Panel/Hidden");
            if (describeBoard != null)
            {
                TweenPosition tweenPos = describeBoard.GetComponent<TweenPosition>();
                if (tweenPos != null)
                {
                    Vector3 describeBoardLocalPosition = describeBoard.localPosition;

                    TweenPosition.Begin(describeBoard.gameObject, 0.3f, new Vector3(365.7f, describeBoardLocalPosition.y, describeBoardLocalPosition.z));

                    tweenPos.to = new Vector3(5.0f, describeBoardLocalPosition.y, describeBoardLocalPosition.z);

                    tweenPos.PlayForward();
                }
            }
        }
    }

    #endregion

    #region UIScene
    public Database.Mapsetting enterMapInfo
    {
        get
        {
            return m_enterMapInfo;
        }
        set
        {
            m_enterMapInfo = value;
        }
    }

    /// <summary>
    /// Handlers are registered before the slots are built. Components must be found before the
    /// listeners are added and before LoadBtnAndRoles, which uses m_grid and m_reNameBtn. The
    /// background is loaded before the roles, because Shadow comes from it and model loading uses
    /// it.
    /// </summary>
    void Start()
    {
        base.Start();

        var iconTrans = transform.Find("TopLeft/Icon");
        if (iconTrans != null)
        {
            iconTrans.gameObject.SetActive(!AresResources.PlatformTypeCompare.PlatformTypeIsSame(AresResources.PlatformType.Liulian));
        }

        InitializePanelVariables();

        InitializePlayerVariables();

        RegisterMessage();

        FindCompoment();

        AddEventListener();

        LoadBgAccordingTime();

        LoadBtnAndRoles();

        InitServerInfo();

        Singleton<UIManager>.Instance.OpenCamera(Common.CameraType.ThreeD);
    }

    /// <summary>
    /// Removes any mask and marks the panel as destroyed. It then disposes handlers and the rest of
    /// the panel state, the model and list, and any delete popup, and closes the 3D camera if the
    /// UI manager still exists.
    /// </summary>
    protected override void OnPreDestroy()
    {
        PanelTool.UN_MaskPanel();
        m_isSelectPanelDestory = true;
        PanelDestroy();
        PlayerDestroy();
        DeletePanelDestroy();

        if (Singleton<UIManager>.Instance != null)
        {
            Singleton<UIManager>.Instance.ForceCloseCamera(Common.CameraType.ThreeD);
        }
    }

    /// <summary>
    /// Saves the selected role's ID so it can be preselected later, and closes the background
    /// camera only when leaving for login or entering a map set the flag.
    /// </summary>
    private void PanelDestroy()
    {
        if (m_msgReg != null)
        {
            m_msgReg.Dispose();
            m_msgReg = null;
        }

        if (m_selectedPlayer != null)
        {
            PanelTool.WriteRecordRoleID(m_selectedPlayer.m_roleID);
        }

        if (m_shouldcreatAndSelectBgDestory && m_creatAndSelectBg != null)
        {
            PanelTool.CloseCreatAndSelectBgCamera(m_creatAndSelectBg);
        }
    }

    /// <summary>
    /// Shows the selected server's display name, or an empty string when none is selected. The
    /// click handler is assigned with = rather than +=, so calling this again from OnRecvPlayerList
    /// replaces it instead of stacking handlers.
    /// </summary>
    void InitServerInfo()
    {
        Transform serverInfoRoot = this.transform.FindChild("TopCenter/ServerInfo");
        if (serverInfoRoot != null)
        {
            UILabel serverNameLabel = serverInfoRoot.FindChild("ServerName").GetComponent<UILabel>();
            if (serverNameLabel != null)
            {
                ServerListLauncher.LSInfo info = Singleton<LoginLogic>.Instance.loginInfo.selectedLSInfo;
                serverNameLabel.text = info != null ? info.displayName : string.Empty;
            }

            
            UIEventListener.Get(serverInfoRoot.gameObject).onClick =
                (GameObject go) =>
                {
                    ServerListLittlePanel.Open(LoginModuleEx.LoginRecord(), this.OnRecvPlayerList);
                };
        }
    }

    /// <summary>
    /// A null list clears the roles, so the rebuild shows four create buttons and no model.
    /// </summary>
    void OnRecvPlayerList(GS2U_UserPlayerList playerList)
    {
        this.RoleDataList = playerList != null ?
            playerList.m_info :
            null;

        this.InitServerInfo();

        this.LoadBtnAndRoles();
    }

    private void InitializePanelVariables()
    {
        m_enterMapInfo = null;
    }

    /// <summary>
    /// Routes the delete result, rename result and map change messages to their handlers until
    /// m_msgReg is disposed.
    /// </summary>
    private void RegisterMessage()
    {
        m_msgReg = new NetMessageReg(
            NetMessageReg.MakePair
        (
            MessageType.GS2U_ResultDeletePlayer,
            OnPS2U_DeletePlayerResult),
            NetMessageReg.MakePair(MessageType.GS2U_ChangeNameResult, OnPS2U_ReceiveRenameMsg),
            NetMessageReg.MakePair(MessageType.ANY_CHANGEMAP, On_ChangeMap));
    }

    /// <summary>
    /// Finds panel widgets, then the grid, then the model nodes, then the popup points.
    /// </summary>
    private void FindCompoment()
    {
        FindPanelCompoment();
        FindPlayerCompoment();
        FindModelCompoment();
        FindDeletePlayerCompoment();
    }

    /// <summary>
    /// The three buttons are found only when Anchor/PlayerView exists; otherwise they stay null and
    /// AddPanelEventListener wires nothing.
    /// </summary>
    private void FindPanelCompoment()
    {
        Transform fatherTrans = this.transform.Find("Anchor/PlayerView");
        if (fatherTrans != null)
        {
            m_backTo_Login_Button = base.transform.Find("BottomLeft").transform.FindChild("Login_Button").GetComponent<UIImageButton>();
            m_enterButton = base.transform.Find("BottomRight").transform.FindChild("Enter_Button").GetComponent<UIButton>();
            m_reNameBtn = this.transform.Find("BottomCenter/Rename_Btn");
        }

        Transform iconTrans = this.transform.Find("TopLeft/Icon");
        if (iconTrans != null)
        {
            iconTrans.gameObject.SetActive(false);
        }
    }

    private void AddEventListener()
    {
        AddPanelEventListener();
        AddModelEventListener();
    }

    /// <summary>
    /// The rename listener is added only inside the check on the login and enter buttons.
    /// </summary>
    private void AddPanelEventListener()
    {
        if (m_backTo_Login_Button != null && m_enterButton != null)
        {

            UIEventListener.Get(m_backTo_Login_Button.gameObject).onClick += OnClick_BackToLogin;
            UIEventListener.Get(m_enterButton.gameObject).onClick += OnClick_Enter;
            UIEventListener.Get(m_reNameBtn.gameObject).onClick += OnClick_ReName;
        }
    }

    /// <summary>
    /// Gets the shared background through PanelTool, moves its BgCamera to the stored position at
    /// unit scale, and takes the shadow effect transform from qsyz/qsyz.
    /// </summary>
    private void LoadBgAccordingTime()
    {
        m_creatAndSelectBg = PanelTool.FindCreatAndSelectBg(true);
        if (m_creatAndSelectBg != null)
        {
            var camera = m_creatAndSelectBg.transform.Find("BgCamera");
            camera.localPosition = m_bgCameraPos;
            camera.localScale = Vector3.one;
            Shadow = m_creatAndSelectBg.transform.Find("qsyz/qsyz");
        }
    }

    private GameObject LoadNightBg()
    {
        var prefab = ResourcesManager.sharedInstance.SyncLoadUIAsset<UnityEngine.Object>(PelnoTra.EquipTool.MakeLoginPanelPath("SelectPlayerNight"));

        if (prefab != null)
        {
            return Instantiate(prefab) as GameObject;
        }

        return null;
    }
    #endregion

    #region Button Func

    /// <summary>
    /// Sets create_state only when a server is selected.
    /// </summary>
    void OnClick_Create(GameObject go)
    {
        ResourcesManager.sharedInstance.DisposeAction(ResourcesManager.ASYNCLOADCHANNEL_UI);
        ServerListLauncher.LSInfo server = Singleton<LoginLogic>.Instance.loginInfo.selectedLSInfo;
        if (server != null)
        {
            create_state = true;
        }
    }

    /// <summary>
    /// Marks the background for its camera to be closed on teardown, if one exists, and sets
    /// login_state.
    /// </summary>
    private void OnClick_BackToLogin(GameObject go)
    {
        ResourcesManager.sharedInstance.DisposeAction(ResourcesManager.ASYNCLOADCHANNEL_UI);
        if (m_creatAndSelectBg != null)
        {
            m_shouldcreatAndSelectBgDestory = true;
        }

        login_state = true;
    }

    private void OnClick_ReName(GameObject go)
    {
        this.LoadReNamePanel();
    }

    /// <summary>
    /// Without a selection it shows an error and stops. If both maps exist, a PUBLIC current map is
    /// used and otherwise the old map. If only one exists, that one is used. The enter request is
    /// sent when no map resolved or the map's scene asset check passes; if the check fails, nothing
    /// is sent.
    /// </summary>
    public void OnClick_Enter(GameObject go)
    {
        if (m_selectedPlayer == null)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.Panel_Player_Select_Show_Error));
            return;
        }

        Database.Mapsetting curMap = Database.Mapsetting.Get((int)m_selectedPlayer.m_mapID);
        Database.Mapsetting oldMap = Database.Mapsetting.Get((int)m_selectedPlayer.m_oldMapID);
        Database.Mapsetting mapInfo;

        if (curMap != null && oldMap != null)
        {
            if (curMap.GetMapType() == Database.TMapType.PUBLIC)
            {
                mapInfo = curMap;
            }
            else
            {
                mapInfo = oldMap;
            }
        }
        else
        {
            mapInfo = curMap == null ? oldMap : curMap;
        }

        if (mapInfo == null || ResourcePatch.CheckSceneAssetFile(mapInfo.GetLevelName()))
        {
            ResourcesManager.sharedInstance.DisposeAction(ResourcesManager.ASYNCLOADCHANNEL_UI);

            PreloadFlag.Clear();

            if (m_selectedPlayer != null)
            {
                // Stores the career for later use and shows a 30-second mask until On_ChangeMap
                // removes it.
                LPersistentData.equips.career = (Career)m_selectedPlayer.m_career;
                SendEnterGameMessage();

                PanelTool.Mask_Panel(30f, true);
            }
        }
    }

    private void SendEnterGameMessage()
    {
        Singleton<LoginLogic>.Instance.SendEnterGameMessage(m_selectedPlayer.m_roleID);
    }

    /// <summary>
    /// Acts only on an Any_ChangeMap while a role is selected. It marks the background for closing,
    /// loads map settings before the lookup, and records the map, the role ID, the career setting
    /// and the first-map state. The mask is removed in every case.
    /// </summary>
    void On_ChangeMap(Network.Messages.BaseMessage msg)
    {
        var changeMap = msg as Network.Messages.Any_ChangeMap;
        if (changeMap != null && m_selectedPlayer != null)
        {
            if (m_creatAndSelectBg != null)
            {
                m_shouldcreatAndSelectBgDestory = true;
            }

            Database.Mapsetting.EnsureLoaded();

            Database.Mapsetting mapsetting = Database.Mapsetting.Get((int)changeMap.m_mapId);

            if (mapsetting != null)
            {
                m_enterMapInfo = mapsetting;
            }

            Singleton<PanelLogicManager>.Instance.EnterToLoginInitData();
            PlayerSetting.SavePlayerSettings(GamePlayerSettings.Player_Class, m_selectedPlayer.m_career);

            LPersistentData.lpRoleId = m_selectedPlayer.m_roleID;
            SceneLoadingState.SetfirstTimeToMap(false, 0, (int)changeMap.m_mapId, m_selectedPlayer.m_level);
        }
        PanelTool.UN_MaskPanel();
    }

    #endregion

    #region Model
    /// <summary>
    /// The drag surface and the model attach point are found only when Anchor/PlayerView exists.
    /// </summary>
    void FindModelCompoment()
    {
        Transform fatherTrans = this.transform.Find("Anchor/PlayerView");
        if (fatherTrans != null)
        {
            m_dragModel = fatherTrans.Find("Player_Show/Model").gameObject;
            m_point = fatherTrans.Find("Player_Show/Model").transform.FindChild("Point").gameObject;
        }
    }

    void AddModelEventListener()
    {
        if (m_dragModel != null)
        {
            UIEventListener.Get(m_dragModel).onDrag += OnDrag_Role;
        }
    }

    /// <summary>
    /// Makes the shadow effect follow the given transform. If the effect's node lists are not yet
    /// created, it only assigns ClientTransform instead of calling SetClient.
    /// </summary>
    void SetShadowVFXClient(Transform clientTrans)
    {
        if (clientTrans != null && Shadow != null)
        {
            var effectLayer = Shadow.GetComponent<Xft.EffectLayer>();
            if (effectLayer != null)
            {
                if (effectLayer.ActiveENodes != null && effectLayer.AvailableENodes != null)
                {
                    effectLayer.SetClient(clientTrans);
                }
                else
                {
                    effectLayer.ClientTransform = clientTrans;
                }
            }
        }
    }

    /// <summary>
    /// Points the shadow effect back at its own transform, so it no longer follows a model that is
    /// about to be destroyed.
    /// </summary>
    void SetClientToShadow()
    {
        if (Shadow != null)
        {
            var effectLayer = Shadow.GetComponent<Xft.EffectLayer>();
            if (effectLayer != null)
            {
                effectLayer.SetClient(Shadow);
            }
        }
            
    }

    void LoadDefaultRoleModel()
    {
        this.LoadDefaultModel();
    }

    private bool IsCanLoadModel()
    {
        return this.m_RoleDataList != null && this.m_RoleDataList.Count > 0;
    }

    /// <summary>
    /// The default role comes from PanelTool.DefaultSelectRoleData, separately from the button
    /// choice in LoadDefaultSelectButton.
    /// </summary>
    private void LoadDefaultModel()
    {
        m_selectedPlayer = PanelTool.DefaultSelectRoleData(m_RoleDataList);
        LoadRoleModel(m_selectedPlayer);
    }

    private void ClearDataAndAlreadyExistsModel()
    {
        Delete_PlayerModel();
        m_selectedPlayer = null;
        m_selectObject = null;
    }

    /// <summary>
    /// Destroys the previous model, shows a mask, updates the rename button for this role, then
    /// builds the new model; the mask is removed at the end of the build.
    /// </summary>
    void LoadRoleModel(Network.Messages.UserPlayerData playerData)
    {
        ClearPreModel();

        PanelTool.Mask_Panel(10f, false);

        SetReNameBtnState(playerData);

        // 根据装备信息显示模型。
        LoadModelAccordingServerMessage(playerData.m_roleID, playerData.m_career, playerData.m_visible_equips, playerData.m_fashionList, playerData.m_refine_levels, playerData.m_wingLevel);
    }

    /// <summary>
    /// Places the model first, then attaches the shadow effect to its hit slot.
    /// </summary>
    private void EnabelModel()
    {
        InitializeRoleModel();

        SetShadowVFXClientUsingHitSlot();
    }


    /// <summary>
    /// <para>清理上一次选择创建的模型。</para>
    /// </summary>
    private void ClearPreModel()
    {
        // 清理创建/选择时selfSkinUi信息
        if (m_roleSkinUi != null)
        {
            // The shadow is reactivated and given back its own transform before the model is
            // destroyed, because it may be following the model's hit slot.
            if (Shadow != null)
            {
                Shadow.gameObject.SetActive(true);
                this.SetClientToShadow();
            }

            // Detaches the root from m_point before destroying the skin.
            if (m_roleSkinUi.root != null)
                m_roleSkinUi.root.parent = null;

            m_roleSkinUi.Destroy();
            m_roleSkinUi = null;
        }
    }


    private bool IsHaveEquipsData(List<Network.Messages.visibleEquip> visibleEquips)
    {
        return visibleEquips != null && visibleEquips.Count != 0;
    }

    /// <summary>
    /// The skin must exist before the wing, fashion and enhance steps, which do nothing without
    /// m_roleSkinUi; only then is it placed in the scene.
    /// </summary>
    private void LoadModelAccordingServerMessage(ulong roleID, sbyte career, List<Network.Messages.visibleEquip> visibleEquips, List<ushort> fashionList, List<Network.Messages.refineLevel> enhanceLvList, int wingLevel)
    {
        this.CreateSkin(career, visibleEquips);

        this.SetWing(wingLevel);

        this.SetFashion(fashionList);

        this.SetEnhance(enhanceLvList);

        this.EnabelModel();

        PanelTool.UN_MaskPanel();
    }

    /// <summary>
    /// Takes the IDs of the weapon, off-hand and breastplate from the visible equips; other types
    /// and unknown IDs are skipped. A later item of the same type overwrites an earlier one, and a
    /// missing type stays 0.
    /// </summary>
    private void CreateSkin(sbyte career, List<Network.Messages.visibleEquip> visibleEquips)
    {
        int clothID = 0;
        int weaponID = 0;
        int offHandID = 0;

        if (visibleEquips != null)
        {
            foreach (var equip in visibleEquips)
            {
                int equipID = (int)equip.m_equipID;
                var equipDesc = Database.Equipment.Get(equipID);
                if (equipDesc == null)
                {
                    continue;
                }

                switch ((EquipmentDefine.EquipmentType)equipDesc.Type)
                {
                    case EquipmentDefine.EquipmentType.Weapon:
                        weaponID = equipID;
                        break;
                    case EquipmentDefine.EquipmentType.Offhand:
                        offHandID = equipID;
                        break;
                    case EquipmentDefine.EquipmentType.Breastplate:
                        clothID = equipID;
                        break;
                }
            }
        }

        this.m_roleSkinUi = new RoleSkinUI((Career)career, weaponID, offHandID, clothID);
    }

    private void SetWing(int wingLevel)
    {
        if (this.m_roleSkinUi != null)
        {
            this.m_roleSkinUi.SetServerWingData(wingLevel);
        }
    }

    /// <summary>
    /// Applies each known fashion ID under the fashion type given by its SubType; unknown IDs are
    /// skipped.
    /// </summary>
    private void SetFashion(List<ushort> fashionList)
    {
        if (fashionList != null && this.m_roleSkinUi != null)
        {
            foreach (var fashionID in fashionList)
            {
                var fashionDesc = Database.Fashion.Get(fashionID);
                if (fashionDesc != null)
                {
                    this.m_roleSkinUi.SetFashionId(FashionManager.GetFashionType(fashionDesc.SubType), fashionID);
                }
            }
        }
    }

    /// <summary>
    /// Uses the lowest refine level, and only when there are at least 8 entries; otherwise it uses
    /// 0. For example, 8 entries with a minimum of 3 give 3, and any 7 entries give 0.
    /// </summary>
    private void SetEnhance(List<Network.Messages.refineLevel> enhanceLvList)
    {
        int enhanceLevel = 0;
        if (enhanceLvList != null && enhanceLvList.Count >= 8)
        {
            enhanceLevel = int.MaxValue;
            foreach (var refine in enhanceLvList)
            {
                int level = refine.m_level;
                if (level < enhanceLevel)
                {
                    enhanceLevel = level;
                }
            }
        }

        if (this.m_roleSkinUi != null)
        {
            this.m_roleSkinUi.SetEnhanceLevel(enhanceLevel);
        }
    }

    /// <summary>
    /// Attaches the model under m_point, resets it and moves it to the UIRole layer. It then gives
    /// it a fixed pose: position (95, -313, 1080), angles (15, -180, 0) and scale 360. It starts a
    /// looping idle animation when one exists.
    /// </summary>
    private void InitializeRoleModel()
    {
        if (m_roleSkinUi != null && m_roleSkinUi.root != null)
        {
            m_roleSkinUi.root.parent = m_point.transform;
            UnityUtils.Reset(m_roleSkinUi.root);
            UnityUtils.SetLayerRecursively(m_roleSkinUi.root.transform, LayerUtils.UIRole);

            m_roleSkinUi.root.transform.localPosition = new Vector3(95, -313, 1080);
            m_roleSkinUi.root.transform.localEulerAngles = new Vector3(15, -180, 0);
            m_roleSkinUi.root.transform.localScale = new Vector3(360, 360, 360);

            m_roleSkinUi.root.gameObject.SetActive(true);


            var meshAni = roleAni;
            if (meshAni != null)
            {
                meshAni.wrapMode = WrapMode.Loop;
                if (meshAni["idle"] != null)
                {
                    meshAni.Play("idle");
                }
            }
        }
    }

    /// <summary>
    /// The shadow follows the model only if a "slot_hit" transform is found; otherwise it keeps its
    /// previous client.
    /// </summary>
    private void SetShadowVFXClientUsingHitSlot()
    {
        if (m_roleSkinUi != null && m_roleSkinUi.root != null)
        {
            var hitTransform = SlotTool.FindSlotTransform(m_roleSkinUi.root.transform, "slot_hit", null);
            if (hitTransform != null)
            {
                SetShadowVFXClient(hitTransform);
            }
        }
    }

    /// <summary>
    /// Turns the model about Y by the negative horizontal drag delta; for example, a drag of +10 on
    /// x rotates it by -10 degrees.
    /// </summary>
    private void OnDrag_Role(GameObject go, Vector2 m)
    {
        if (m_roleSkinUi != null && m_roleSkinUi.root != null)
        {
            m_roleSkinUi.root.transform.Rotate(0.0f, -m.x, 0.0f);
        }
    }

    /// <summary>
    /// Like ClearPreModel, but without restoring the shadow.
    /// </summary>
    void Delete_PlayerModel()
    {
        if (m_roleSkinUi != null)
        {
            if (m_roleSkinUi.root != null)
                m_roleSkinUi.root.parent = null;

            m_roleSkinUi.Destroy();
            m_roleSkinUi = null;
        }
    }

    /// <summary>
    /// Detaches the shadow from any model and hides it; used when there are no roles.
    /// </summary>
    void ClearShadow()
    {
        SetClientToShadow();
        if (Shadow != null)
        {
            Shadow.gameObject.SetActive(false);
        }
    }

    #endregion

    #region SelectPre

    /// <summary>
    /// Animation on the model root, or null when there is no model.
    /// </summary>
    Animation roleAni
    {
        get
        {
            return m_roleSkinUi != null && m_roleSkinUi.root != null
                ? m_roleSkinUi.root.GetComponent<Animation>()
                : null;
        }
    }

    /// <summary>
    /// Each frame, when m_roleSkinUi.Update() returns true, it updates the skin's animation, keeps
    /// the root active and cross-fades to a looping idle if idle is not already playing.
    /// </summary>
    void Update()
    {
        if (m_roleSkinUi != null && m_roleSkinUi.Update() && m_roleSkinUi.root != null)
        {
            m_roleSkinUi.UpdateAnimation();

            m_roleSkinUi.root.gameObject.SetActive(true);

            var meshAni = roleAni;
            if (meshAni != null && !meshAni.IsPlaying("idle"))
            {
                meshAni.wrapMode = WrapMode.Loop;
                meshAni.CrossFade("idle");
            }
        }
    }

    #endregion
}
