/*
 * Builds the action buttons shown for a held item and carries out what each one does, mostly by
 * sending item-move messages to the server. GetUIButton stores the item and its container in two
 * shared fields, then picks a builder by button type. Each builder returns a ButtonInformation
 * with a name and a callback, or null when the action is not offered. The callbacks run later and
 * read m_info and m_type at click time, so a GetUIButton call made before the click changes which
 * item the callback acts on. Several actions first open a confirmation message panel, whose
 * confirm button runs the same deferred action.
 */
namespace UICommon
{
    public class BaseButton : Singleton<BaseButton>
    {
        /// <summary>
        /// Minimum seconds between two dress requests. It is added to the current game time when a
        /// dress message is sent, and the action in DressMes compares against the result.
        /// </summary>
        private const float dressWaitTime = 0.5f;
        /// <summary>
        /// The item from the latest GetUIButton call. All builders and every callback they create
        /// read it, including callbacks made for earlier items.
        /// </summary>
        private Goods.GoodsInfoBase m_info;
        /// <summary>
        /// The container the item sits in. The move handlers pick their source and target codes
        /// from it, and RemoveMes, RecoverMes and the lock message send it as a byte.
        /// </summary>
        private Goods.ContainerType m_type;

        /// <summary>
        /// 通用Button检查
        /// </summary>
        /// <param name="type">Button类型</param>
        /// <param name="useType">背包类型</param>
        /// <param name="info">数据</param>
        /// <returns>是否可用Button</returns>
        public ButtonInformation GetUIButton(UIButtonType type, Goods.ContainerType useType, Goods.GoodsInfoBase info, bool isTips = false)
        {
            // Both fields are set before the null test, so a null info also replaces the shared
            // state. Callbacks from earlier calls that test m_info then return without acting.
            m_type = useType;
            m_info = info;
            if (m_info == null)
            {
                return null;
            }
            // Each case yields a new button or null. An unlisted type also gives null, so callers
            // must handle null for any type.
            switch (type)
            {
                case UIButtonType.Use:
                    // Only the use builder receives isTips, which decides whether a stack can open
                    // a tips panel for choosing a count.
                    return UseButton(isTips);
                case UIButtonType.Remove:
                    return RemoveButton();
                case UIButtonType.MoveIn:
                    return MoveInButton();
                case UIButtonType.MoveOut:
                    return MoveOutButton();
                case UIButtonType.Dress:
                    return DressButton();
                case UIButtonType.Discharge:
                    return DischargeButton();
                case UIButtonType.Recover:
                    return RecoverButton();
                case UIButtonType.Lock:
                    // Lock is the only builder given the type, which it stores on the button
                    // instead of a name.
                    return LockButton(type);
                default:
                    return null;
            }
        }

        /// <summary>
        /// 使用功能
        /// </summary>
        private ButtonInformation UseButton(bool isTips)
        {
            // An item with no row in the item table gets no use button, even though it is held.
            Database.Item itemInfo = Database.Item.Get((int)m_info.m_id);
            if (null == itemInfo)
            {
                return null;
            }
            ButtonInformation button = new ButtonInformation();
            button.buttonName = Locale.TextManager.GetText_S(Locale.TextDef.goods_use);
            UIScene jumpScene = null;

            //道具跳转界面
            switch ((UseJumpPage)itemInfo.UseJumpPage)
            {
                case UseJumpPage.Mount:
                    {
                        if (MainMenuPanel.IsMenuActive(TMenuType.Mount))
                        {
                            button.buttonFunc = () => {
                                CloseCharacter();
                                MountAndPet.MAndPPanel.Open();
                            };
                        }
                        else
                        {
                            return null;
                        }
                        break;
                    }
                case UseJumpPage.Transform:
                    {
                        if (MainMenuPanel.IsMenuActive(TMenuType.TransformP))
                        {
                            button.buttonFunc = () => {
                                CloseCharacter();
                                Singleton<SinglePanelMgr>.Instance.getTransformPanel();
                            };
                        }
                        else
                        {
                            return null;
                        }
                        break;
                    }
                case UseJumpPage.Gem:
                    {
                        if (MainMenuPanel.IsMenuActive(TMenuType.Diamond))
                        {
                            button.buttonFunc = () => {
                                            CloseCharacter();
                                            Diamond.DiamondPanel.Open();
                                };
                        }
                        else
                        {
                            return null;
                        }
                        break;
                    }
                case UseJumpPage.Improve://转生线的炼器界面
                    {
                        if (MainMenuPanel.IsMenuActive(TMenuType.Equip))
                        {
                            button.buttonFunc = () => {
                                CloseCharacter();
                                // Improve, WeaponStarUp and EquipReplace all open the same panel,
                                // told apart by the index 0, 1 or 2. Only this case calls Touch on
                                // the returned panel.
                                ImprovePanel panel = Singleton<SinglePanelMgr>.Instance.ImprovePanel(0);
                                panel.Touch();
                            };
                        }
                        else
                        {
                            return null;
                        }
                        break;
                    }
                case UseJumpPage.Treasure:
                    {
                        button.buttonFunc = () => {
                            CloseCharacter();
                            // Passes m_info as it is at click time, so the panel gets whatever
                            // item the latest GetUIButton call stored.
                            Singleton<SinglePanelMgr>.Instance.TreasurePanel.SetInfo(m_info);
                        };
                        break;
                    }
                case UseJumpPage.WeaponImprove://转生线的强化面板
                    {
                        if (MainMenuPanel.IsMenuActive(TMenuType.WeaponImprove))
                        {
                            button.buttonFunc = () => {
                                            CloseCharacter();
                                            Game.GlobalUI.sharedInstance.Get<WeaponImprovePanel>(Game.GlobalUI.GroupId.Default, 0);
                                };
                        }
                        else
                        {
                            return null;
                        }
                        break;
                    }
                case UseJumpPage.GuildModifyName:
                    {
                        button.buttonFunc = () => {
                                        CloseCharacter();
                                        Guild.GuildModifyName.Open();
                            };
                        break;
                    }
                case UseJumpPage.WeaponStarUp://升星
                    {
                        if (MainMenuPanel.IsMenuActive(TMenuType.EquipUpStar))
                        {
                            button.buttonFunc = () => {
                                CloseCharacter();
                                Singleton<SinglePanelMgr>.Instance.ImprovePanel(1);
                            };
                        }
                        else
                        {
                            return null;
                        }
                        break;
                    }
                case UseJumpPage.EquipReplace://置换
                    {
                        if (MainMenuPanel.IsMenuActive(TMenuType.EquipReplace))
                        {
                            button.buttonFunc = () => {
                                CloseCharacter();
                                Singleton<SinglePanelMgr>.Instance.ImprovePanel(2);
                            };
                        }
                        else
                        {
                            return null;
                        }

                        break;
                    }
                case UseJumpPage.Wing://翅膀
                    {
                        if (MainMenuPanel.IsMenuActive(TMenuType.Wing))
                        {
                            button.buttonFunc = () => {
                                CloseCharacter();
                                Singleton<SinglePanelMgr>.Instance.GetWingPanel();
                                
                            };
                        }
                        else
                        {
                            return null;
                        }
                        break;
                    }
                case UseJumpPage.Skill://技能
                {
                    if (MainMenuPanel.IsMenuActive(TMenuType.Skill))
                    {
                        button.buttonFunc = () =>
                        {
                            CloseCharacter();
                            jumpScene = Singleton<SinglePanelMgr>.Instance.skillPanel;
                        };
                    }
                    else
                    {
                        return null;
                    }
                    break;
                }
                default:
                    {
                        // Items whose useType is 1 get no use button at all, as the comment
                        // alongside says.
                        if (1 == itemInfo.useType)
                        {
                            return null;//不需要鼠标点击使用物品
                        }
                        button.buttonName = Locale.TextManager.GetText_S(Locale.TextDef.goods_use);
                        button.buttonFunc = () =>
                        {
                            if (m_info != null)
                            {
                                // The use request sends the item's uid, its id and ItemTips.curNum
                                // as the count. Every path that uses the item ends by calling this
                                // action, either directly or through a confirm button.
                                System.Action action = () => {
                                    Goods.BackpackInfoManager.SendPlayerUseItem(m_info.m_uid, (int)m_info.m_id, (ushort)ItemTips.curNum, true);
                                };
                                if (13 == itemInfo.useType)//经验
                                {
                                    //经验
                                    float exp = RoleAttributePanel.getExpFactor;
                                    // Only useType 13 reaches this check. A factor of exactly 1
                                    // never prompts; otherwise the prompt appears when useParam1
                                    // exceeds the factor. For example, a factor of 0.5 with
                                    // useParam1 of 1 asks for confirmation, while useParam1 of 0.5
                                    // or less uses the item at once. Returning here leaves the use
                                    // to the confirm button.
                                    if (exp != 1 && itemInfo.useParam1 > exp)//太多经验
                                    {
                                        ButtonInformation confirmButton = new ButtonInformation();
                                        ButtonInformation readyButton = new ButtonInformation();
                                        confirmButton.buttonName = Locale.TextManager.GetText_S(Locale.TextDef.personality_confirm);
                                        confirmButton.buttonFunc = () => {
                                            action();
                                        };
                                        // Cancel gets only a name and no callback, so dismissing
                                        // the prompt sends nothing.
                                        readyButton.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();
                                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, string.Format(Locale.TextManager.GetText_S(Locale.TextDef.goods_usePrompt), itemInfo.useParam1, RoleAttributePanel.getExpFactor), confirmButton, readyButton);
                                        return;
                                    }
                                }
                                else if (!isTips)
                                {
                                    Goods.ItemInfo item = m_info as Goods.ItemInfo;
                                    if (item != null)
                                    {
                                        // The usable count is the smaller of the table's
                                        // useMaxCount and the stack size. With useMaxCount 10 and
                                        // 3 held it is 3, so a tips panel opens to choose a count.
                                        // With useMaxCount 1 it is 1, and the item is used
                                        // directly.
                                        int usableCount = (int)(itemInfo.useMaxCount <= (long)((ulong)item.m_count) ? itemInfo.useMaxCount : (int)item.m_count);
                                        if (usableCount > 1)
                                        {
                                            // Builds fresh Use and Remove buttons with isTips true
                                            // for the tips panel. These calls rewrite m_info and
                                            // m_type with the same values they already hold.
                                            Singleton<BaseTips>.Instance.ItemTipsPanelShow(item, null, Singleton<BaseButton>.Instance.GetUIButton(UIButtonType.Use, m_type, m_info, true), Singleton<BaseButton>.Instance.GetUIButton(UIButtonType.Remove, m_type, m_info, true), true);
                                            return;//打开tips
                                        }
                                    }
                                }
                                action();
                            }
                        };  
                        break;
                    }
            }
            // The button name is always the use text; only the callback differs by jump page.
            return button;
        }

        /// <summary>
        /// 关闭人物界面
        /// </summary>
        private void CloseCharacter()
        {
            // Closes the character panel if one exists, so a jump target is not opened on top of
            // it.
            CharacterPanel panel = Singleton<SinglePanelMgr>.Instance.GetCharacter();
            if (panel != null)
            {
                panel.OnClick_Close(null);
            }
        }

        /// <summary>
        /// 可存储道具
        /// </summary>
        /// <returns>Button</returns>
        private ButtonInformation MoveInButton()
        {
            // Offered only when ItemUseCheck passes for NoStorage, meaning the item's table row
            // lacks that flag. Equipment only has to exist in the equipment table.
            if (ItemUseCheck(ItemOperate.NoStorage))
            {
                ButtonInformation button = new ButtonInformation();
                button.buttonName = Locale.TextManager.GetText_S(Locale.TextDef.goods_getIn);
                button.buttonFunc = MoveInMes;
                return button;
            }
            return null;
        }

        /// <summary>
        /// 存储道具CS
        /// </summary>
        private void MoveInMes()
        {
            // Guards the deferred call, because a later GetUIButton with null may have cleared
            // m_info.
            if (m_info == null)
            {
                return;
            }

            // The move message carries the item uid plus a source and target container code.
            Network.Messages.MoveGoods msg = new Network.Messages.MoveGoods();
            msg.m_itemUID = m_info.m_uid;

            // Only the three bag containers have a store target; any other container sends
            // nothing. Each pair here is the reverse of the pair MoveOutMes uses for the matching
            // storage container, so storing and taking out undo each other.
            if (m_type == Goods.ContainerType.Item_Location_Bag)
            {
                msg.m_source = 1;
                msg.m_target = 2;
            }
            else if (m_type == Goods.ContainerType.Item_Location_Equip_Bag)
            {
                msg.m_source = 3;
                msg.m_target = 4;
            }
            else if (m_type == Goods.ContainerType.Item_Location_Gem_Bag)
            {
                msg.m_source = 7;
                msg.m_target = 8;
            }
            else
            {
                return;
            }
            Network.Networker.Instance.SendMessage(msg);
        }

        /// <summary>
        /// 取出道具
        /// </summary>
        /// <returns>Button</returns>
        private ButtonInformation MoveOutButton()
        {
            // Unlike MoveInButton, no table check is made, so every non-null item is offered this
            // button.
            ButtonInformation button = new ButtonInformation();
            button.buttonName = Locale.TextManager.GetText_S(Locale.TextDef.goods_getOut);
            button.buttonFunc = MoveOutMes;
            return button;
        }

        /// <summary>
        /// 取出道具CS
        /// </summary>
        private void MoveOutMes()
        {
            if (m_info == null)
            {
                return;
            }

            Network.Messages.MoveGoods msg = new Network.Messages.MoveGoods();
            msg.m_itemUID = m_info.m_uid;

            // Source and target are the MoveInMes pairs swapped; for example, 2 to 1 undoes 1 to
            // 2. Other containers send nothing.
            if (m_type == Goods.ContainerType.Item_Location_Storage)
            {
                msg.m_source = 2;
                msg.m_target = 1;
            }
            else if (m_type == Goods.ContainerType.Item_Location_Equip_Storage)
            {
                msg.m_source = 4;
                msg.m_target = 3;
            }
            else if (m_type == Goods.ContainerType.Item_Location_Gem_Storage)
            {
                msg.m_source = 8;
                msg.m_target = 7;
            }
            else
            {
                return;
            }
            Network.Networker.Instance.SendMessage(msg);
        }

        /// <summary>
        /// 丢弃道具
        /// </summary>
        /// <returns>Button</returns>
        private ButtonInformation RemoveButton()
        {
            // Requires the NoDiscard flag to be clear and the item to be unlocked; a locked item
            // gets null here.
            if (ItemUseCheck(ItemOperate.NoDiscard)&&!m_info.isLock)
            {
                ButtonInformation button = new ButtonInformation();
                button.buttonName = Locale.TextManager.GetText_S(Locale.TextDef.goods_sell);
                button.buttonFunc = RemoveMes;
                return button;
            }
            return null;
        }

        /// <summary>
        /// 丢弃道具CS
        /// </summary>
        private void RemoveMes()
        {
            if (m_info == null)
            {
                return;
            }

            // The move is built only when the action runs, so a confirmed prompt uses m_info and
            // m_type as they are at confirm time. The source is the container cast to a byte and
            // the target is the fixed code 5. The sold sound plays after sending.
            System.Action action = () =>
            {
                Network.Messages.MoveGoods msg = new Network.Messages.MoveGoods();
                msg.m_itemUID = m_info.m_uid;
                msg.m_source = (byte)m_type;
                msg.m_target = 5;
                Network.Networker.Instance.SendMessage(msg);
                EventSound.play(EventSound.TEvent.Sold);
            };

            // Anything that is not EquipInfo takes the item-table branch below.
            Goods.EquipInfo equip = m_info as Goods.EquipInfo; //丢弃装备
            string promptText = null;
            if (equip != null)
            {
                // Equipment of quality 3 or above needs confirmation, and lower quality is removed
                // at once. The prompt's name falls back to "XXX" when the equipment row is
                // missing.
                if (equip.m_quality >= 3)
                {
                    Database.Equipment equipEntry = Database.Equipment.Get((int)m_info.m_id);
                    promptText = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.goods_sellPrompt), Goods.GoodsValue.GetRGBColor(equip.m_quality), equipEntry != null ? equipEntry.Name : "XXX");
                }
            }
            else
            {
                Database.Item item = Database.Item.Get((int)m_info.m_id);
                // Plain items prompt only when their table row has a nonzero Selljudge. An item
                // with no table row is removed without asking.
                if (item != null && item.Selljudge != 0)
                {
                    promptText = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.goods_sellPrompt), Goods.GoodsValue.GetRGBColor(item.quality), item.name);
                }
            }
            // No prompt text means there is no confirmation step.
            if (string.IsNullOrEmpty(promptText))
            {
                action();
            }
            else
            {
                ButtonInformation confirmButton = new ButtonInformation();
                ButtonInformation readyButton = new ButtonInformation();
                confirmButton.buttonName = Locale.TextManager.GetText_S(Locale.TextDef.personality_confirm);
                confirmButton.buttonFunc = () =>
                {
                    action();
                };
                // Cancel gets only a name, so closing the prompt leaves the item where it is.
                readyButton.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, promptText, confirmButton, readyButton);
            }
        }

        /// <summary>
        /// 装备道具
        /// </summary>
        /// <returns>Button</returns>
        private ButtonInformation DressButton()
        {
            ButtonInformation button = new ButtonInformation();
            button.buttonName = Locale.TextManager.GetText_S(Locale.TextDef.weaponVerbRus);
            button.buttonFunc = DressMes;
            return button;
        }

        /// <summary>
        /// Game time before which a further dress request is refused. It starts at 0, so the first
        /// request passes once game time exceeds 0.
        /// </summary>
        private float lastDressTime = 0;
        //穿是卸载原来的 ，装备新的
        /// <summary>
        /// 装备道具CS
        /// </summary>
        private void DressMes()
        {
            if (m_info == null)
            {
                return;
            }

            // A local player with a positive awakenId cannot change equipment. With no active
            // scene or local player, the check is skipped and dressing goes ahead.
            PelnoTra.Scene scene = WorldState.activeScene;
            if (scene != null&&scene.GetLocalPlayer()!=null)
            {
                PelnoTra.LocalPlayer obj = scene.GetLocalPlayer();
                if (obj.awakenId > 0)//觉醒不能换
                {
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.prompt_equipFail));//装备不可穿
                    return;
                }
            }

            // The equipment must exist in the table and then pass the career and level checks, in
            // that order. Each failure shows its own prompt and stops.
            Database.Equipment equip = Database.Equipment.Get((int)m_info.m_id);
            if (equip != null)
            {
                if (!ItemCheck.CheckEquipCareer(equip.Class))
                {
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.prompt_equipCareerFail));//职业不对
                    return;
                }
                if (!ItemCheck.CheckLevel(equip.EquipLevel))
                {
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.prompt_equipLevelFail));//等级低
                    return;
                }
            }
            else
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.E_4));//不能穿
                return;
            }

            // The cooldown is checked when the action runs, after any confirmation, not when the
            // button is pressed. A send at time 10.0 sets lastDressTime to 10.5. A second attempt
            // at 10.3 shows the too-frequent prompt, while one at 10.6 sends. Source and target
            // are fixed, whatever m_type holds.
            System.Action action = () =>
            {
                if (UnityEngine.Time.time > lastDressTime)
                {
                    Network.Messages.MoveGoods msg = new Network.Messages.MoveGoods();
                    msg.m_itemUID = m_info.m_uid;
                    msg.m_source = 3;
                    msg.m_target = 6;
                    Network.Networker.Instance.SendMessage(msg);
                    lastDressTime = UnityEngine.Time.time+ dressWaitTime;
                }
                else
                {
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.trade_opCD));//请勿频繁装备
                }
            };

            Goods.EquipInfo equipInfo = m_info as Goods.EquipInfo;
            // Unbound equipment at or above the prompt quality asks for confirmation first. Bound
            // equipment, lower quality and goods that are not EquipInfo dress directly.
            if (equipInfo != null && !equipInfo.isBind && equipInfo.m_quality >= Goods.GoodsValue.GetEquipPromptQuality)
            {
                ButtonInformation confirmButton = new ButtonInformation();
                ButtonInformation readyButton = new ButtonInformation();
                confirmButton.buttonName = Locale.TextManager.GetText_S(Locale.TextDef.personality_confirm);
                confirmButton.buttonFunc = () =>
                {
                    action();
                };
                readyButton.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();
                // The prompt colours the name by quality and falls back to "XXX" when the table
                // row is missing, although that case already returned earlier.
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, string.Format(Locale.TextManager.GetText_S(Locale.TextDef.prompt_equipDress), Goods.GoodsValue.GetRGBColor(equipInfo.m_quality), equip != null ? equip.Name : "XXX"), confirmButton, readyButton);
            }
            else
            {
                action();
            }
        }

        /// <summary>
        /// 卸载道具
        /// </summary>
        /// <returns>Button</returns>
        private ButtonInformation DischargeButton()
        {
            ButtonInformation button = new ButtonInformation();
            button.buttonName = Locale.TextManager.GetText_S(Locale.TextDef.goods_unload);
            button.buttonFunc = DischargeMes;
            return button;
        }

        /// <summary>
        /// 卸载道具CS
        /// </summary>
        private void DischargeMes()
        {
            if (m_info == null)
            {
                return;
            }

            // Uses the same awaken check as DressMes, but has no cooldown or table checks. The
            // fixed source and target are the dress message's pair swapped.
            PelnoTra.Scene scene = WorldState.activeScene;
            if (scene != null && scene.GetLocalPlayer() != null)
            {
                PelnoTra.LocalPlayer obj = scene.GetLocalPlayer();
                if (obj.awakenId > 0)//觉醒不能换
                {
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.prompt_equipFail));//装备不可穿
                    return;
                }
            }
            Network.Messages.MoveGoods msg = new Network.Messages.MoveGoods();
            msg.m_itemUID = m_info.m_uid;
            msg.m_source = 6;
            msg.m_target = 3;
            Network.Networker.Instance.SendMessage(msg);
        }

        /// <summary>
        /// 回购道具
        /// </summary>
        /// <returns>Button</returns>
        private ButtonInformation RecoverButton()
        {
            ButtonInformation button = new ButtonInformation();
            button.buttonName = Locale.TextManager.GetText_S(Locale.TextDef.goods_reBuy);
            button.buttonFunc = RecoverMes;
            return button;
        }

        /// <summary>
        /// 回购道具CS
        /// </summary>
        private void RecoverMes()
        {
            if (m_info == null)
            {
                return;
            }

            Network.Messages.MoveGoods msg = new Network.Messages.MoveGoods();
            // Uses an exact type comparison, so a subclass of EquipInfo or ItemInfo matches
            // neither branch and nothing is sent. Equipment goes to code 3. Items go to 7 when
            // itemType is 4 and to 1 otherwise, and an item with no table row sends nothing.
            if (m_info.GetType() == typeof(Goods.EquipInfo))//装备
            {
                msg.m_target = 3;
            }
            else if (m_info.GetType() == typeof(Goods.ItemInfo))//道具
            {
                Database.Item info = Database.Item.Get((int)m_info.m_id);
                if (info == null)
                {
                    return;
                }
                if (info.itemType == 4)//宝石
                {
                    msg.m_target = 7;
                }
                else
                {
                    msg.m_target = 1;
                }
            }
            else
            {
                return;
            }

            msg.m_itemUID = m_info.m_uid;
            // The source comes from m_type as set by the latest GetUIButton call, cast to a byte.
            msg.m_source = (byte)m_type;

            Network.Networker.Instance.SendMessage(msg);
            // The buy sound plays right after sending, regardless of what the server answers.
            EventSound.play(EventSound.TEvent.Buy);
        }

        /// <summary>
        /// Lock道具
        /// </summary>
        /// <returns>Button</returns>
        private ButtonInformation LockButton(UIButtonType type)
        {
            // No name is set; the stored type is the only thing the button carries besides its
            // callback.
            ButtonInformation button = new ButtonInformation();
            button.type = type;
            button.buttonFunc = () =>
            {
                // Sends the uid and the container as a byte. The callback does not read isLock, so
                // it sends the same message whether the item is locked or not.
                if (m_info != null)
                {
                    Network.Messages.U2GS_LockGoods msg = new Network.Messages.U2GS_LockGoods();
                    msg.m_goodsUID = m_info.m_uid;
                    msg.m_bagType = (byte)m_type;
                    Network.Networker.Instance.SendMessage(msg);
                }
            };
            return button;
        }

        /// <summary>
        /// 物品检查
        /// </summary>
        /// <param name="type">检查类型</param>
        /// <returns>是否能用</returns>
        private bool ItemUseCheck(ItemOperate type)
        {
            // Returns true only when the goods have a table row and, for items, the operate
            // bitmask lacks the requested flag. With operate 6 (binary 110), a flag of 2 gives 6 &
            // 2 = 2 and the check fails, while a flag of 1 gives 0 and it passes. An operate of 0
            // passes every flag.
            if (m_info == null)
            {
                return false;
            }
            if (m_info is Goods.ItemInfo)
            {
                Database.Item item = Database.Item.Get((int)m_info.m_id);
                if (item == null)
                {
                    return false;
                }
                if (item.operate != 0 && (item.operate & (int)type) != 0)
                {
                    return false;
                }
            }
            else//装备
            {
                // Equipment is checked only for a table row and operate flags are not read, so
                // storing and discarding are allowed for any equipment found in the table.
                Database.Equipment equip = Database.Equipment.Get((int)m_info.m_id);
                if (equip == null)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
