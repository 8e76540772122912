
/*
 * Builds a table of Traditional Chinese message texts keyed by ErrorCode. InitErrorCode_CHT adds
 * one ErrorDesc.Desc to errorDescErrorCode_CHT for each code it covers. Each Desc pairs a display
 * text with a comma-separated token list and a DescType flag set; the token list has one token per
 * numbered placeholder in the text, or is string.Empty when the text has none. The method is a
 * straight run of Add calls with no branches, loops or reads, so every entry stands alone, and the
 * blank lines and feature headings only group entries for readers. Most entries are flagged Tips,
 * and a few use Chat, Hide or values joined with the | operator. A lookup by ErrorCode can only
 * find an entry after this method has run.
 */
namespace GameLogic
{
    //錯誤碼描述對照表
    public partial class ErrorDesc
    {
        /// <summary>
        /// Fills the table in one pass. It never clears or inspects errorDescErrorCode_CHT before
        /// adding, so it assumes none of these keys are present yet; what a second call would do is
        /// decided by how Add treats a key that already exists. Because it is private static, only
        /// code inside ErrorDesc can call it, and no instance is needed.
        /// </summary>
        private static void InitErrorCode_CHT()
        {
            // ErrorCode.OK joins Normal, Chat, Tips and Hide with the | operator into one DescType
            // value, so a test for any of those four flags on this entry succeeds. It and
            // SystemWarning further down are the two entries here whose flag argument combines
            // values. The text has no placeholders, so the token list is empty.
            errorDescErrorCode_CHT.Add(ErrorCode.OK, new ErrorDesc.Desc("OK", string.Empty, DescType.Normal | DescType.Chat | DescType.Tips | DescType.Hide));
            // This entry and the next both say the teleport target was not found, a waypoint here
            // and a map on the next line. Both blame the design configuration, so the
            // player-facing text points at data setup rather than at anything the player did. Both
            // are plain Tips with no placeholders.
            errorDescErrorCode_CHT.Add(ErrorCode.SystemChangeMapNoWayPt, new ErrorDesc.Desc("地圖傳送未找到目標點，策劃配置有問題", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.SystemChangeMapNoMap, new ErrorDesc.Desc("地圖傳送未找到目標地圖，策劃配置有問題", string.Empty, DescType.Tips));
            // SystemChangeMapFailed is the general map-switch failure text. The more specific
            // reasons have their own codes and distinct wording: dead or in battle, a transfer
            // cooldown, being inside a plane, and the target matching the current map.
            errorDescErrorCode_CHT.Add(ErrorCode.SystemChangeMapFailed, new ErrorDesc.Desc("切換地圖失敗", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.SystemErrorMapCfg, new ErrorDesc.Desc("地圖配置錯誤", string.Empty, DescType.Tips));
            // SystemPlayerCoupleBack maps to a thank-you message confirming that a submission went
            // through. It is a success text, not a failure: the table holds both kinds of outcome
            // and tells them apart only by code.
            errorDescErrorCode_CHT.Add(ErrorCode.SystemPlayerCoupleBack, new ErrorDesc.Desc("提交成功，謝謝您的回饋", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.SystemChangeMapFailedPlayerDeadOrBattle, new ErrorDesc.Desc("死亡或者戰鬥狀態不能傳送", string.Empty, DescType.Tips));
            // SystemWarning carries Chat | Tips, so it is marked for both channels at once. Its
            // text asks the player to play healthily and not to use illegal helper tools.
            errorDescErrorCode_CHT.Add(ErrorCode.SystemWarning, new ErrorDesc.Desc("請健康遊戲，別使用非法輔助工具", string.Empty, DescType.Chat | DescType.Tips));
            // Several cooldown texts here say only that something is in CD and give no remaining
            // time, for example the map transfer here and chat, friend search and item use further
            // down. Entries that do show seconds, such as GuildHome_SummonMonsterCD, carry a
            // placeholder with a matching token.
            errorDescErrorCode_CHT.Add(ErrorCode.SystemTransferMapCD, new ErrorDesc.Desc("地圖傳送CD中", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.SystemNotEnoughMoney, new ErrorDesc.Desc("金錢不足", string.Empty, DescType.Tips));
            // SystemGatherFailed and SystemGatherSuccess are the two outcomes of gathering. Each
            // is its own key with its own short text, so rewording one does not touch the other.
            errorDescErrorCode_CHT.Add(ErrorCode.SystemGatherFailed, new ErrorDesc.Desc("採集失敗", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.SystemGatherSuccess, new ErrorDesc.Desc("採集成功", string.Empty, DescType.Tips));
            // The texts 領取成功 and 領取失敗 registered here appear again later under GuildReward_Success
            // and GuildReward_Failed. 領取失敗 appears once more under GetRankRewardFailed. Each copy
            // sits under a separate key, so editing one entry changes only that code's message.
            errorDescErrorCode_CHT.Add(ErrorCode.SystemGettingSuccess, new ErrorDesc.Desc("領取成功", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.SystemGettingFailed, new ErrorDesc.Desc("領取失敗", string.Empty, DescType.Tips));
            // The next three refusals each name a single cause for a blocked map change: inside a
            // plane, dead, or the target map being the current map. No arguments are needed
            // because the cause is in the wording.
            errorDescErrorCode_CHT.Add(ErrorCode.SystemBitMapPlaneChangeSceneFailed, new ErrorDesc.Desc("位面中不能切換地圖", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.SystemDeadChangeSceneFailed, new ErrorDesc.Desc("死亡狀態下不能切換地圖", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.SystemTheSameMapChangeSceneFailed, new ErrorDesc.Desc("目標地圖與自身所在地圖相同，切換地圖失敗", string.Empty, DescType.Tips));
            // These two entries split claiming failures into "nothing to claim" and "buy first"
            // texts. Both are argument-free Tips, separate from the general SystemGettingFailed
            // text above.
            errorDescErrorCode_CHT.Add(ErrorCode.SystemGettingFailed4NoneGet, new ErrorDesc.Desc("沒有可領取的項", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.SystemGettingFailed4NeedBuy, new ErrorDesc.Desc("請先購買", string.Empty, DescType.Tips));


            // Role entries cover deletion, the validity checks at creation, creation failure,
            // renaming and the character count cap. RoleInvalidName and RoleCreateNameExist are
            // separate codes, so an illegal name and a name already taken produce different texts.
            errorDescErrorCode_CHT.Add(ErrorCode.RoleLoginCannotDelete, new ErrorDesc.Desc("角色已登錄，不能刪除", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.RoleInvalidName, new ErrorDesc.Desc("角色名字非法", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.RoleInvalidCareer, new ErrorDesc.Desc("角色職業非法", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.RoleInvalidCamp, new ErrorDesc.Desc("角色陣營非法", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.RoleCreateFailed, new ErrorDesc.Desc("角色創建失敗", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.RoleCreateNameExist, new ErrorDesc.Desc("角色名字已經存在", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.RoleChangeNamefailed, new ErrorDesc.Desc("改名失敗", string.Empty, DescType.Tips));
            // RoleNumOutOfRange says only that the number of created characters exceeds the limit.
            // The limit itself is not in the text, and there is no placeholder to carry it.
            errorDescErrorCode_CHT.Add(ErrorCode.RoleNumOutOfRange, new ErrorDesc.Desc("創建的角色數超過上限", string.Empty, DescType.Tips));

            //技能系統
            errorDescErrorCode_CHT.Add(ErrorCode.UseSkillErrorSkill, new ErrorDesc.Desc("沒有此技能", string.Empty, DescType.Tips));
            // From here to UseSkillErrorTranSkill the skill-use failures are mostly argument-free
            // Tips. The exceptions are the three target entries flagged Hide and the distance
            // entry, which carry numbered placeholders.
            errorDescErrorCode_CHT.Add(ErrorCode.UseSkillErrorNotLearn, new ErrorDesc.Desc("沒有學習此技能", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.UseSkillErrorCombo, new ErrorDesc.Desc("連擊技能錯誤", string.Empty, DescType.Tips));
            // UseSkillErrorGlobalCD and UseSkillErrorCD are distinct codes with distinct texts:
            // the shared cooldown versus this skill's own cooldown.
            errorDescErrorCode_CHT.Add(ErrorCode.UseSkillErrorGlobalCD, new ErrorDesc.Desc("公共冷卻中", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.UseSkillErrorCD, new ErrorDesc.Desc("技能冷卻中", string.Empty, DescType.Tips));
            // Resource shortages for casting are split by resource, each with its own code: mana
            // here, energy on the next line, and remaining use count after that.
            errorDescErrorCode_CHT.Add(ErrorCode.UseSkillErrorNoMp, new ErrorDesc.Desc("魔法值不足", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.UseSkillErrorNoEnergy, new ErrorDesc.Desc("能量值不足", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.UseSkillErrorNoUseCounter, new ErrorDesc.Desc("次數已用盡", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.UseSkillErrorNoTarget, new ErrorDesc.Desc("未找到目標", string.Empty, DescType.Tips));
            // UseSkillErrorTargetDead is flagged Hide rather than Tips. Its text begins with a
            // space and holds one {0} slot labelled code, and the token list "l" supplies exactly
            // one token for that placeholder.
            errorDescErrorCode_CHT.Add(ErrorCode.UseSkillErrorTargetDead, new ErrorDesc.Desc(" 目標死亡: code = {0}", "l", DescType.Hide));
            // This entry has the same shape as the one above: the Hide flag, a leading space, and
            // one {0} placeholder matched by the single token "l".
            errorDescErrorCode_CHT.Add(ErrorCode.UseSkillErrorTargetCamp, new ErrorDesc.Desc(" 目標陣營: code = {0}", "l", DescType.Hide));
            // UseSkillErrorTarget repeats that pattern with the invalid-target wording. It is the
            // last of the three Hide entries in this block.
            errorDescErrorCode_CHT.Add(ErrorCode.UseSkillErrorTarget, new ErrorDesc.Desc(" 無效目標: code = {0}", "l", DescType.Hide));
            // UseSkillErrorTargetStatus returns to the usual form: a Tips text with no placeholder
            // and an empty token list.
            errorDescErrorCode_CHT.Add(ErrorCode.UseSkillErrorTargetStatus, new ErrorDesc.Desc("不能攻擊目標", string.Empty, DescType.Tips));
            // The distance entry has three placeholders: {0} after code, {1} after x and {2} after
            // y. Its token list "l,f,f" has three tokens in the same order. Unlike the three
            // target entries above, it is flagged Tips. Removing a placeholder without removing
            // its token would leave the text and the list with different counts.
            errorDescErrorCode_CHT.Add(ErrorCode.UseSkillErrorTargetDist, new ErrorDesc.Desc(" 距離太遠: code = {0} x = {1} y = {2}", "l,f,f", DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.UseSkillErrorSearchType, new ErrorDesc.Desc("技能目標搜索錯誤", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.UseSkillErrorNotActive, new ErrorDesc.Desc("非主動技能", string.Empty, DescType.Tips));
            // UseSkillErrorNoMatchWeapon reads simply as "weapon required". The text does not say
            // which weapon is needed.
            errorDescErrorCode_CHT.Add(ErrorCode.UseSkillErrorNoMatchWeapon, new ErrorDesc.Desc("需要武器", string.Empty, DescType.Tips));
            // The next three entries block casting for different reasons: magic skills not
            // allowed, casting not allowed in the current state, and the action state forbidding
            // skills. Each has its own text.
            errorDescErrorCode_CHT.Add(ErrorCode.UseSkillErrorNoRelease, new ErrorDesc.Desc("不能釋放魔法系技能", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.UseSkillErrorNoMagic, new ErrorDesc.Desc("該狀態下不能施法", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.UseSkillErrorActionState, new ErrorDesc.Desc("該狀態不能釋放技能", string.Empty, DescType.Tips));
            // The dash entries from here to UseDashSkillErrorDist cover the slide-screen dash
            // separately from ordinary skills. Status, cooldown, stamina and distance each have
            // their own code. The status text lists transformed, stunned and frozen in parentheses
            // as part of the message.
            errorDescErrorCode_CHT.Add(ErrorCode.UseDashSkillErrorInStatus, new ErrorDesc.Desc("當前狀態不能衝刺(包括變形,昏迷,凍結)", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.UseDashSkillErrorInCD, new ErrorDesc.Desc("滑屏技能冷卻中", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.UseDashSkillErrorNoPhys, new ErrorDesc.Desc("滑屏技能體力不足", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.UseDashSkillErrorDist, new ErrorDesc.Desc("滑屏技能距離太遠", string.Empty, DescType.Tips));
            // UseSkillErrorBlur refuses skills against a blurred target. UseSkillErrorTranSkill on
            // the next line refuses post-transformation skills while the player is not
            // transformed.
            errorDescErrorCode_CHT.Add(ErrorCode.UseSkillErrorBlur, new ErrorDesc.Desc("不能對虛化目標使用技能", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.UseSkillErrorTranSkill, new ErrorDesc.Desc("非變身狀態下,不能使用變身後技能", string.Empty, DescType.Tips));

            // The four UseSkillErrorUp entries after the blank line cover upgrading a skill rather
            // than casting it: already at max level, character level too low, not enough
            // materials, and a skill that cannot be upgraded.
            errorDescErrorCode_CHT.Add(ErrorCode.UseSkillErrorUpMax, new ErrorDesc.Desc("已升級最大等級，不能升級", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.UseSkillErrorUpPlayer, new ErrorDesc.Desc("人物等級不滿足技能升級條件，不能升級", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.UseSkillErrorUpMaterial, new ErrorDesc.Desc("升級材料不夠", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.UseSkillErrorNotUp, new ErrorDesc.Desc("此技能不能升級", string.Empty, DescType.Tips));

            //道具賣買
            errorDescErrorCode_CHT.Add(ErrorCode.BuyItemErrorNone, new ErrorDesc.Desc("購買成功", string.Empty, DescType.Tips));
            // Store purchase failures are split by cause, each with its own code and text:
            // quantity limit, not enough wealth, bag full, and item not sold in this shop.
            errorDescErrorCode_CHT.Add(ErrorCode.BuyItemErrorNumberLimit, new ErrorDesc.Desc("購買數量限制", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.BuyItemErrorNoWealth, new ErrorDesc.Desc("購買財富不足", string.Empty, DescType.Tips));
            // BuyItemErrorNoEmptyBag says the bag is full and stops there. MallBuy_Bag_Full
            // further down adds an instruction to tidy the bag first, so the two codes show
            // different wording for the same condition.
            errorDescErrorCode_CHT.Add(ErrorCode.BuyItemErrorNoEmptyBag, new ErrorDesc.Desc("背包已滿", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.BuyItemErrorNoThisItem, new ErrorDesc.Desc("商店沒有這件商品", string.Empty, DescType.Tips));

            // The trade entries from TradeError to TradeNonSupportSplitTemp cover listing, buying,
            // delisting and timing rules. TradeError is the catch-all unknown-error text and comes
            // first.
            errorDescErrorCode_CHT.Add(ErrorCode.TradeError, new ErrorDesc.Desc("交易行未知錯誤", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.TradeGold, new ErrorDesc.Desc("沒有足夠的金幣", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.TradeDiamond, new ErrorDesc.Desc("沒有足夠的鑽石", string.Empty, DescType.Tips));
            // TradeHave refuses listing the same order twice, while TradeSellMax covers reaching
            // the listing cap. The separate codes let the player see which limit applied.
            errorDescErrorCode_CHT.Add(ErrorCode.TradeHave, new ErrorDesc.Desc("已經有該訂單，不能重複上架", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.TradeDown, new ErrorDesc.Desc("商品已經被別人購買或者下架", string.Empty, DescType.Tips));
            // TradeNotPutSelf (cannot sell to yourself) and TradeSelf further down (cannot buy
            // your own goods) are two codes for the two sides of trading with yourself.
            errorDescErrorCode_CHT.Add(ErrorCode.TradeNotPutSelf, new ErrorDesc.Desc("不能賣給自己", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.TradePlayerNotExist, new ErrorDesc.Desc("指定的玩家不存在", string.Empty, DescType.Tips));
            // TradeSellMoneyZero says the selling price cannot be 0. The zero is written into the
            // text, so the entry needs no placeholder.
            errorDescErrorCode_CHT.Add(ErrorCode.TradeSellMoneyZero, new ErrorDesc.Desc("出售價錢不能為0", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.TradeSellMax, new ErrorDesc.Desc("上架數量已經達到最大", string.Empty, DescType.Tips));
            // TradeCDTime asks the player to wait a while without saying how long. The text has no
            // slot, so a remaining time cannot be inserted.
            errorDescErrorCode_CHT.Add(ErrorCode.TradeCDTime, new ErrorDesc.Desc("距離上次操作時間太短，請過一會兒再試", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.TradeNotSell, new ErrorDesc.Desc("該物品不能上架", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.TradeSelled, new ErrorDesc.Desc("該物品已經售出", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.TradeSelf, new ErrorDesc.Desc("不能購買自己的東西", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.TradeDelFailed, new ErrorDesc.Desc("刪除訂單失敗，下架失敗", string.Empty, DescType.Tips));
            // TradeSuccess uses 購買成功, the same text as the BuyItemErrorNone entry that opens the
            // shop block and MallBuy_Succ further down. Each is its own key, so editing one leaves
            // the others unchanged.
            errorDescErrorCode_CHT.Add(ErrorCode.TradeSuccess, new ErrorDesc.Desc("購買成功", string.Empty, DescType.Tips));
            // TradePutSucc and TradeDownSucc are the success texts for listing and delisting,
            // pairing with the failure texts above.
            errorDescErrorCode_CHT.Add(ErrorCode.TradePutSucc, new ErrorDesc.Desc("上架成功", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.TradeDownSucc, new ErrorDesc.Desc("下架成功", string.Empty, DescType.Tips));
            // TradeNonSupportSplitTemp tells the player that splitting a stack for sale is not
            // supported for now, and asks them to sell the whole stack instead.
            errorDescErrorCode_CHT.Add(ErrorCode.TradeNonSupportSplitTemp, new ErrorDesc.Desc("對不起，暫時不支持道具拆分上架，請選擇全部出售", string.Empty, DescType.Tips));

            //郵箱系統
            errorDescErrorCode_CHT.Add(ErrorCode.MailSendFailed, new ErrorDesc.Desc("郵件發送失敗", string.Empty, DescType.Tips));
            // The mail entries cover send and attachment failures, full inboxes on either side,
            // blacklist and level refusals, and a missing recipient.
            errorDescErrorCode_CHT.Add(ErrorCode.GetMailAttachmentFailed, new ErrorDesc.Desc("提取附件失敗", string.Empty, DescType.Tips));
            // YourMailMorer (your own inbox is full, collect your mail) and TargetInboxFull (the
            // recipient's inbox is full) are distinct codes with distinct texts.
            errorDescErrorCode_CHT.Add(ErrorCode.YourMailMorer, new ErrorDesc.Desc("你的收件箱已滿，請及時提取郵件", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.TargetInboxFull, new ErrorDesc.Desc("對方的收件箱已滿，不能接收其他郵件", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.InYourBlackFriend, new ErrorDesc.Desc("不能給黑名單的人發送郵件", string.Empty, DescType.Tips));
            // YourLevelIsTooLower sits among the mail entries, but its text only says the level is
            // too low. It gives no required level and has no placeholder.
            errorDescErrorCode_CHT.Add(ErrorCode.YourLevelIsTooLower, new ErrorDesc.Desc("你的等級過低", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.MailTargetNouFound, new ErrorDesc.Desc("目標不存在", string.Empty, DescType.Tips));
            // QueryItemTipsFailed, and TradeCannotSellToBlackList after the blank line, sit with
            // the mail codes even though their texts are about viewing item info and trading to a
            // blacklisted player. Placement does not change what either key maps to.
            errorDescErrorCode_CHT.Add(ErrorCode.QueryItemTipsFailed, new ErrorDesc.Desc("查看道具資訊失敗", string.Empty, DescType.Tips));

            errorDescErrorCode_CHT.Add(ErrorCode.TradeCannotSellToBlackList, new ErrorDesc.Desc("不能指定交易給黑名單中的玩家", string.Empty, DescType.Tips));

            //聊天系統
            errorDescErrorCode_CHT.Add(ErrorCode.ChatErrorCDTime, new ErrorDesc.Desc("聊天CD中", string.Empty, DescType.Tips));
            // ChatErrorReceiverOffLine covers both "offline" and "cross-server" in one text. The
            // same pair of reasons appears in several friend, team and companion texts below.
            errorDescErrorCode_CHT.Add(ErrorCode.ChatErrorReceiverOffLine, new ErrorDesc.Desc("對方不線上或跨服中", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.ChatErrorMsgTooLong, new ErrorDesc.Desc("發送資訊太長", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.ChatErrorNoSelf, new ErrorDesc.Desc("不能給自己聊天", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.ChatErrorInBlack, new ErrorDesc.Desc("在對方的黑名單中", string.Empty, DescType.Tips));
            // ChatErrorDenyChatTime only names the mute period. There is no placeholder for how
            // long the mute lasts.
            errorDescErrorCode_CHT.Add(ErrorCode.ChatErrorDenyChatTime, new ErrorDesc.Desc("聊天禁言時間", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.ChatErrorHornLimit, new ErrorDesc.Desc("小喇叭使用次數限制", string.Empty, DescType.Tips));
            // ChatErrorTaskNosubmit has one placeholder for the main-line task that must be
            // completed, matched by the single token "s". The square brackets around {0} are
            // literal characters in the text, not part of the placeholder.
            errorDescErrorCode_CHT.Add(ErrorCode.ChatErrorTaskNosubmit, new ErrorDesc.Desc("需要完成主線[{0}]任務才能在世界頻道聊天", "s", DescType.Tips));
            // ChatErrorDailyCount puts the level that lifts the daily chat limit into {0}, with
            // the single token "u". Placing 30 in {0} gives 升級到30級 inside the sentence.
            errorDescErrorCode_CHT.Add(ErrorCode.ChatErrorDailyCount, new ErrorDesc.Desc("今日聊天次數已達上限，升級到{0}級或開通爵位即可解除限制", "u", DescType.Tips));

            //技能升級學習
            errorDescErrorCode_CHT.Add(ErrorCode.SkillUpgradedOK, new ErrorDesc.Desc("技能升級成功", string.Empty, DescType.Tips));
            // SkillUpgradedOK and SkillLearnedOK are the success texts. The failures after them
            // cover career mismatch, money, level and the maximum learnable level.
            errorDescErrorCode_CHT.Add(ErrorCode.SkillLearnedOK, new ErrorDesc.Desc("技能學習成功", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.SkillCareerNotMatch, new ErrorDesc.Desc("技能與玩家職業不符", string.Empty, DescType.Tips));
            // SkillMoneyNotEnough shares the text 金錢不足 with SystemNotEnoughMoney above. The keys
            // differ, so the two can be reworded independently.
            errorDescErrorCode_CHT.Add(ErrorCode.SkillMoneyNotEnough, new ErrorDesc.Desc("金錢不足", string.Empty, DescType.Tips));
            // SkillLevelNotEnough uses 等級不足, the same text as WarriorTrialLevelLimited later on.
            // Neither includes the required level.
            errorDescErrorCode_CHT.Add(ErrorCode.SkillLevelNotEnough, new ErrorDesc.Desc("等級不足", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.SkillMaxLevelLimited, new ErrorDesc.Desc("技能已達最大學習等級", string.Empty, DescType.Tips));

            //好友系統
            errorDescErrorCode_CHT.Add(ErrorCode.FriendAddOK, new ErrorDesc.Desc("添加好友成功", string.Empty, DescType.Tips));
            // FriendAddOffline's text groups three cases into one message: the other player is
            // offline, is cross-server, or does not exist.
            errorDescErrorCode_CHT.Add(ErrorCode.FriendAddOffline, new ErrorDesc.Desc("對方不線上、跨服中或者沒有此人", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.FriendAddRedo, new ErrorDesc.Desc("對方已經是好友", string.Empty, DescType.Tips));
            // FriendAddInBlackList and FriendAddNoSelf refuse adding someone on the blacklist and
            // adding yourself. FriendAddRedo on the line above covers someone who is already a
            // friend.
            errorDescErrorCode_CHT.Add(ErrorCode.FriendAddInBlackList, new ErrorDesc.Desc("要添加的好友在黑名單中", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.FriendAddNoSelf, new ErrorDesc.Desc("不能添加自己為好友", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.FriendDelOK, new ErrorDesc.Desc("刪除好友成功", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.FriendDelFail, new ErrorDesc.Desc("刪除好友失敗", string.Empty, DescType.Tips));
            // FriendFindCDTime is the cooldown on searching for nearby friends. Like the other
            // plain cooldown texts, it has no remaining-time slot.
            errorDescErrorCode_CHT.Add(ErrorCode.FriendFindCDTime, new ErrorDesc.Desc("查詢附近好友CD中", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.FriendOffline, new ErrorDesc.Desc("好友不線上或跨服中", string.Empty, DescType.Tips));
            // FriendLoveTodayAlreadyAdd gives the once-per-day rule in words: once a day, come
            // back tomorrow. FriendAddLoveSucc on the next line reports the gain.
            errorDescErrorCode_CHT.Add(ErrorCode.FriendLoveTodayAlreadyAdd, new ErrorDesc.Desc("每天一次,明天再來", string.Empty, DescType.Tips));
            // FriendAddLoveSucc has two placeholders: {0} inside literal angle brackets and {1}
            // after a plus sign, matched by the tokens "s,i". With A in {0} and 5 in {1}, the text
            // becomes 和<A>親密度+5.
            errorDescErrorCode_CHT.Add(ErrorCode.FriendAddLoveSucc, new ErrorDesc.Desc("和<{0}>親密度+{1}", "s,i", DescType.Tips));
            // FriendAddFailedFull and FriendAddFailedBlackFull separate a full friend list from a
            // full blacklist.
            errorDescErrorCode_CHT.Add(ErrorCode.FriendAddFailedFull, new ErrorDesc.Desc("添加失敗,好友已滿", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.FriendAddFailedBlackFull, new ErrorDesc.Desc("添加失敗,黑名單好友已滿", string.Empty, DescType.Tips));
            // FriendAddLoveFailedNotFriend refuses raising intimacy when you are not on the other
            // player's friend list.
            errorDescErrorCode_CHT.Add(ErrorCode.FriendAddLoveFailedNotFriend, new ErrorDesc.Desc("你不是對方的好友", string.Empty, DescType.Tips));

            //組隊
            errorDescErrorCode_CHT.Add(ErrorCode.TeamLeaderOffline, new ErrorDesc.Desc("隊長已離線或跨服中", string.Empty, DescType.Tips));
            // TeamLeaderOffline and TeamInvitorOffline use the same offline-or-cross-server
            // wording. The first names the leader and the second the other party.
            errorDescErrorCode_CHT.Add(ErrorCode.TeamInvitorOffline, new ErrorDesc.Desc("對方已離線或跨服中", string.Empty, DescType.Tips));
            // The parenthesised prefixes are part of the text itself. This message opens with a
            // note that it applies when inviting or answering an invitation, and the next entry's
            // opens with a note for applying to join. The player sees those notes as written.
            errorDescErrorCode_CHT.Add(ErrorCode.TeamOppositeHasOverOne, new ErrorDesc.Desc("（邀請組隊時 或 回復對方邀請時）對方已經有隊伍了", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.TeamOwnSideHasOverOne, new ErrorDesc.Desc("（申請入隊時）你已經有一個隊伍了，不能再加入別的隊伍", string.Empty, DescType.Tips));
            // TeamMatesLimited only says the team is full. The member cap is not in the text.
            errorDescErrorCode_CHT.Add(ErrorCode.TeamMatesLimited, new ErrorDesc.Desc("隊伍人數已滿", string.Empty, DescType.Tips));
            // TeamDisagreeInvitation and TeamAgreeInvitation are the refusal and acceptance texts
            // for the same invitation, one per outcome.
            errorDescErrorCode_CHT.Add(ErrorCode.TeamDisagreeInvitation, new ErrorDesc.Desc("對方拒絕邀請", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.TeamAgreeInvitation, new ErrorDesc.Desc("對方接受邀請", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.TeamNotLeader, new ErrorDesc.Desc("不是隊長，不能對隊伍操作", string.Empty, DescType.Tips));
            // TeamMateInviteRepeat and TeamMateRequestRepeat both describe players who are already
            // teammates, one from the inviting side and one from the applying side. Their texts
            // open with the situation in plain words rather than in parentheses.
            errorDescErrorCode_CHT.Add(ErrorCode.TeamMateInviteRepeat, new ErrorDesc.Desc("邀請組隊時 已經是隊友", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.TeamMateRequestRepeat, new ErrorDesc.Desc("申請入隊時 已經在隊伍中", string.Empty, DescType.Tips));
            // TeamDissolved and TeamKickOut tell a member that the team is gone or that they were
            // removed. TeamKickOut's text uses a Latin T in its wording, kept exactly as written.
            errorDescErrorCode_CHT.Add(ErrorCode.TeamDissolved, new ErrorDesc.Desc("隊伍已解散", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.TeamKickOut, new ErrorDesc.Desc("被T出隊伍", string.Empty, DescType.Tips));
            // TeamRequestSendOut (request sent, waiting for the other side to confirm) has the
            // same text as BattleLearnSendOut further down, under a different key.
            errorDescErrorCode_CHT.Add(ErrorCode.TeamRequestSendOut, new ErrorDesc.Desc("請求已發出，等待對方確認", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.TeamMateNotInMembers, new ErrorDesc.Desc("對方已不在隊伍", string.Empty, DescType.Tips));
            // TeamErrorOperate is the catch-all text for a bad team operation and carries no
            // detail about which operation failed.
            errorDescErrorCode_CHT.Add(ErrorCode.TeamErrorOperate, new ErrorDesc.Desc("錯誤隊伍操作", string.Empty, DescType.Tips));

            //軍團處理
            errorDescErrorCode_CHT.Add(ErrorCode.GuildCreateSuccess, new ErrorDesc.Desc(" 玩家 {0} 創建了軍團 {1} ，又有一股新生的力量出現了，難道預示著又一段傳奇的開始？", "s,s", DescType.Tips));
            // The guild creation success entry just above is a broadcast with two placeholders.
            // The failures from here give separate reasons. GuildCreateFailedLevel writes its
            // level requirement, 30, into the string rather than passing it as an argument.
            errorDescErrorCode_CHT.Add(ErrorCode.GuildCreateFailed, new ErrorDesc.Desc("創建軍團失敗", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildCreateFailedLevel, new ErrorDesc.Desc("等級達到30級才能創建軍團", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildCreateFailedGold, new ErrorDesc.Desc("金錢不滿足創建軍團的條件", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildCreateFailedName, new ErrorDesc.Desc("軍團名字不滿足創建軍團的條件", string.Empty, DescType.Tips));
            // GuildCreateFailedRepeatName covers a duplicate guild name. GuildCreateFailedName
            // above covers a name that fails the creation rules in general.
            errorDescErrorCode_CHT.Add(ErrorCode.GuildCreateFailedRepeatName, new ErrorDesc.Desc("軍團名字重名", string.Empty, DescType.Tips));

            // GuildDeleteFailed and GuildDeleteSuccess are the two outcomes of dissolving a guild.
            // The success text is worded as "the guild has been dissolved" rather than as a
            // confirmation to the person who acted.
            errorDescErrorCode_CHT.Add(ErrorCode.GuildDeleteFailed, new ErrorDesc.Desc("解散軍團失敗", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildDeleteSuccess, new ErrorDesc.Desc("軍團已被解散", string.Empty, DescType.Tips));

            // Changing the leader and changing the notice each have a success and a failure code,
            // listed in pairs.
            errorDescErrorCode_CHT.Add(ErrorCode.GuildChangeLeaderSucc, new ErrorDesc.Desc("軍團長移交成功", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildChangeLeaderFailed, new ErrorDesc.Desc("軍團長移交失敗", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildChangeNoticeSucc, new ErrorDesc.Desc("修改軍團公告成功", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildChangeNoticeFailed, new ErrorDesc.Desc("修改軍團公告失敗", string.Empty, DescType.Tips));
            // GuildPowerLevelChange tells the player their guild post has changed, but not what it
            // changed to, since the text has no placeholder.
            errorDescErrorCode_CHT.Add(ErrorCode.GuildPowerLevelChange, new ErrorDesc.Desc("您的軍團職位發生改變", string.Empty, DescType.Tips));

            // GuildSetPowerLevelSucc and GuildSetPowerLevelFailed report the outcome of assigning
            // a post, from the point of view of the person doing the assigning.
            errorDescErrorCode_CHT.Add(ErrorCode.GuildSetPowerLevelSucc, new ErrorDesc.Desc("設置軍團職位成功", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildSetPowerLevelFailed, new ErrorDesc.Desc("設置軍團職位失敗", string.Empty, DescType.Tips));

            // GuildBeKick tells a player they were removed from the guild. GuildExitSucc and
            // GuildExitFailed cover leaving voluntarily.
            errorDescErrorCode_CHT.Add(ErrorCode.GuildBeKick, new ErrorDesc.Desc("您已經被移出軍團", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildExitSucc, new ErrorDesc.Desc("退出軍團成功", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildExitFailed, new ErrorDesc.Desc("退出軍團失敗", string.Empty, DescType.Tips));

            // GuildAddSucc and GuildAddFailed put the guild name in {0} with the token "s". Both
            // texts begin with a space that is stored as part of the message.
            errorDescErrorCode_CHT.Add(ErrorCode.GuildAddSucc, new ErrorDesc.Desc(" 加入軍團 {0} 成功", "s", DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildAddFailed, new ErrorDesc.Desc(" 加入軍團 {0} 失敗", "s", DescType.Tips));
            // The two request entries report whether the join application message was sent.
            // Neither says anything about whether the application was accepted.
            errorDescErrorCode_CHT.Add(ErrorCode.GuildRequestAddFailed, new ErrorDesc.Desc("申請加入軍團消息發送失敗", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildRequestAddSucc, new ErrorDesc.Desc("申請加入軍團消息發送成功", string.Empty, DescType.Tips));
            // The recruit and join notices from here to GuildKickGuildMemberFailed each take one
            // name in {0} with the token "s". GuildRecruitRefuse, GuildRecruitAgree,
            // GuildRecruitTargetHaveGuild and the four join/exit notices begin with two spaces;
            // the other three begin with one.
            errorDescErrorCode_CHT.Add(ErrorCode.GuildRecruitRefuse, new ErrorDesc.Desc("  {0} 拒絕你的軍團招募", "s", DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildRecruitAgree, new ErrorDesc.Desc("  {0} 同意你的軍團招募", "s", DescType.Tips));
            // GuildRecruitJoinFailed names the recruited player in {0}, after the words "the one
            // you recruited".
            errorDescErrorCode_CHT.Add(ErrorCode.GuildRecruitJoinFailed, new ErrorDesc.Desc(" 你招募的 {0} 加入軍團失敗", "s", DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildRecruitTargetHaveGuild, new ErrorDesc.Desc("  {0} 已經擁有軍團，招募失敗", "s", DescType.Tips));
            // GuildDealJoinGuildSuccess and GuildDealJoinGuildFailed report the result of handling
            // a join. GuildOtherJoinGuildSuccess and GuildOtherExitGuildSuccess announce another
            // member joining or leaving. All four name the player through {0}.
            errorDescErrorCode_CHT.Add(ErrorCode.GuildDealJoinGuildSuccess, new ErrorDesc.Desc("  {0} 加入軍團成功", "s", DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildDealJoinGuildFailed, new ErrorDesc.Desc("  {0} 加入軍團失敗", "s", DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildOtherJoinGuildSuccess, new ErrorDesc.Desc("  {0} 加入軍團", "s", DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildOtherExitGuildSuccess, new ErrorDesc.Desc("  {0} 退出軍團", "s", DescType.Tips));
            // GuildKickGuildMemberSuccess and GuildKickGuildMemberFailed name the expelled member
            // in {0}, after a leading space.
            errorDescErrorCode_CHT.Add(ErrorCode.GuildKickGuildMemberSuccess, new ErrorDesc.Desc(" 逐出 {0} 成功", "s", DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildKickGuildMemberFailed, new ErrorDesc.Desc(" 逐出 {0} 失敗", "s", DescType.Tips));

            // TeamNotJoin and GuildNotJoin sit side by side with parallel wording: not in a team,
            // and not in a guild.
            errorDescErrorCode_CHT.Add(ErrorCode.TeamNotJoin, new ErrorDesc.Desc("您沒有加入隊伍", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildNotJoin, new ErrorDesc.Desc("您沒有加入軍團", string.Empty, DescType.Tips));

            // GuildDonateFailed and GuildDonateSuccess both report today's remaining donation cap
            // in {0} (token "u"). With 200 left, the success text reads 捐獻成功，今日剩餘上限為 200.
            // GuildDonateSuccess2 is the plain success text without the remaining amount.
            errorDescErrorCode_CHT.Add(ErrorCode.GuildDonateFailed, new ErrorDesc.Desc("捐獻失敗，今日剩餘上限為 {0}", "u", DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildDonateSuccess, new ErrorDesc.Desc("捐獻成功，今日剩餘上限為 {0}", "u", DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildDonateSuccess2, new ErrorDesc.Desc("捐獻成功", string.Empty, DescType.Tips));

            // TeamGiveLeaderToOffLine and TeamLeaveSuccess are team texts listed among guild
            // entries. Each Add stands alone, so this placement has no effect on either key.
            errorDescErrorCode_CHT.Add(ErrorCode.TeamGiveLeaderToOffLine, new ErrorDesc.Desc("不能把隊長許可權移交給離線隊員或跨服中的隊員", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.TeamLeaveSuccess, new ErrorDesc.Desc("成功離開隊伍", string.Empty, DescType.Tips));
                        
            // 軍團聯賽戰
            errorDescErrorCode_CHT.Add(ErrorCode.GuildBattle_NoGuild, new ErrorDesc.Desc("沒有軍團，不能報名軍團聯賽", string.Empty, DescType.Tips));
            // GuildBattle_LevelLow takes the minimum guild level in {0} with the token "u". The
            // other league refusals around it are fixed texts.
            errorDescErrorCode_CHT.Add(ErrorCode.GuildBattle_LevelLow, new ErrorDesc.Desc("低於 {0} 級的軍團不能參加軍團聯賽", "u", DescType.Tips));
            // GuildBattle_PowerLvelLow requires vice leader or above to register.
            // GuildWar_OnlyVicLeader later states the same rank threshold for bidding.
            errorDescErrorCode_CHT.Add(ErrorCode.GuildBattle_PowerLvelLow, new ErrorDesc.Desc("副軍團長及以上許可權才能報名", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildBattle_EnterBattleMore, new ErrorDesc.Desc("我方進入戰場的成員已滿，進入失敗", string.Empty, DescType.Tips));
            // GuildBattle_SourceLose is an alert that one of your side's resource points was lost,
            // ending in an exclamation mark rather than a reason.
            errorDescErrorCode_CHT.Add(ErrorCode.GuildBattle_SourceLose, new ErrorDesc.Desc("我方資源點丟失！", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildBattle_NotInTime, new ErrorDesc.Desc("不在報名時間段", string.Empty, DescType.Tips));
            // GuildBattle_ApplyRepeat refuses a second registration. GuildBattle_HaveGuildHome
            // refuses a guild that already won this week's league.
            errorDescErrorCode_CHT.Add(ErrorCode.GuildBattle_ApplyRepeat, new ErrorDesc.Desc("已經報名參加軍團聯賽，不能重複報名", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildBattle_HaveGuildHome, new ErrorDesc.Desc("已經在本周軍團聯賽中勝出，不能再參加軍團聯賽", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildBattle_ApplySuccess, new ErrorDesc.Desc("報名軍團聯賽爭奪成功", string.Empty, DescType.Tips));
            // GuildBattle_ApplyStart is an announcement whose {0} (token "s") comes first, before
            // the sentence saying registration is open. GuildBattle_ApplyEnd on the next line is
            // its closing counterpart.
            errorDescErrorCode_CHT.Add(ErrorCode.GuildBattle_ApplyStart, new ErrorDesc.Desc("{0} 聯賽戰報名開啟，想要參戰的軍團長請在軍團聯賽介面報名！", "s", DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildBattle_ApplyEnd, new ErrorDesc.Desc("軍團聯賽戰報名關閉！", string.Empty, DescType.Tips));

            //快速組隊申請入隊
            errorDescErrorCode_CHT.Add(ErrorCode.TeamQuickTeamLevelLimit, new ErrorDesc.Desc("副本等級限制，不能發送快捷組隊消息", string.Empty, DescType.Tips));
            // TeamQuickTeamCD tells the player they have just sent a quick-team invite. Like the
            // other plain cooldown texts here, it gives no time.
            errorDescErrorCode_CHT.Add(ErrorCode.TeamQuickTeamCD, new ErrorDesc.Desc("您剛剛已經發出便捷組隊邀請了喲", string.Empty, DescType.Tips));
            // TeamEnterTeam puts the team owner's name in {0}. TeamSomeBodyEnterTeam further down
            // is the reverse notice and names whoever joined.
            errorDescErrorCode_CHT.Add(ErrorCode.TeamEnterTeam, new ErrorDesc.Desc(" 您加入了{0}的隊伍", "s", DescType.Tips));
            // Guild league entry refusals are interleaved with the quick-team entries here. Each
            // Add stands alone, so the mixed order does not change which text a code gets.
            errorDescErrorCode_CHT.Add(ErrorCode.GuildBattle_EnterBattleFailed, new ErrorDesc.Desc("沒有軍團，進入戰場失敗", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildBattle_NowCanotEnterBattle, new ErrorDesc.Desc("當前不能進入軍團聯賽爭奪戰場", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildBattle_EnterBattleNotMember, new ErrorDesc.Desc("你不是本次軍團聯賽爭奪的成員，無法進入戰場", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildBattle_EnterBattlePowerLow, new ErrorDesc.Desc("你的軍團許可權不滿足進入爭奪戰的條件", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.TeamQuickTeamStart, new ErrorDesc.Desc("發起快速組隊成功", string.Empty, DescType.Tips));
            // TeamQuickTeamEnterLevelLimit refuses joining a team because of the instance level
            // limit. TeamQuickTeamLevelLimit at the top of this block refuses sending the
            // quick-team message for the same reason.
            errorDescErrorCode_CHT.Add(ErrorCode.TeamQuickTeamEnterLevelLimit, new ErrorDesc.Desc("副本等級限制，不能加入隊伍", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildBattle_AppointNpcEnterBattle, new ErrorDesc.Desc("請從軍團介面中選擇進入聯賽戰場", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.TeamSomeBodyEnterTeam, new ErrorDesc.Desc(" {0} 加入了隊伍", "s", DescType.Tips));
            // TeamOnlyLeaderCanStartTeam limits starting a quick team to the leader.
            // TeamQuickTeamStart above is its success text.
            errorDescErrorCode_CHT.Add(ErrorCode.TeamOnlyLeaderCanStartTeam, new ErrorDesc.Desc("只有隊長才能發起快速組隊", string.Empty, DescType.Tips));

            //軍團
            errorDescErrorCode_CHT.Add(ErrorCode.GuildChangeGuildNameFailed, new ErrorDesc.Desc("修改軍團名字失敗", string.Empty, DescType.Tips));
            // GuildChangeGuildNameSuccess pairs with GuildChangeGuildNameFailed just above. The
            // two following entries give specific reasons a rename is refused.
            errorDescErrorCode_CHT.Add(ErrorCode.GuildChangeGuildNameSuccess, new ErrorDesc.Desc("修改軍團名字成功", string.Empty, DescType.Tips));
            // GuildChangeGuildNameLong gives the maximum name length in {0} with the token "u". A
            // value of 12 gives 軍團名字長度大於 12 個字元.
            errorDescErrorCode_CHT.Add(ErrorCode.GuildChangeGuildNameLong, new ErrorDesc.Desc("軍團名字長度大於 {0} 個字元", "u", DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildChangeGuildNameLeader, new ErrorDesc.Desc("只有軍團長才能更改軍團名", string.Empty, DescType.Tips));
            // GuildRequestGuildCDTime is the player's own cooldown on joining.
            // GuildRequestGuildCDTime_Target is the recruited player's cooldown, so a recruiter is
            // told the failure lies with the other side.
            errorDescErrorCode_CHT.Add(ErrorCode.GuildRequestGuildCDTime, new ErrorDesc.Desc("加入軍團CD中，請稍候再試", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildRequestGuildCDTime_Target, new ErrorDesc.Desc("對方在軍團CD中，招募失敗", string.Empty, DescType.Tips));
            // GuildContrionFailed is the generic failure to add guild supplies. The daily cap and
            // the success amount follow after the blank line.
            errorDescErrorCode_CHT.Add(ErrorCode.GuildContrionFailed, new ErrorDesc.Desc("增加軍團物資失敗", string.Empty, DescType.Tips));

            errorDescErrorCode_CHT.Add(ErrorCode.GuildContrionToMax, new ErrorDesc.Desc("今日貢獻軍團物資已達上限", string.Empty, DescType.Tips));
            // GuildContrionSuccess gives the amount of supplies added in {0}. A value of 50 gives
            // 軍團物資增加 50 點.
            errorDescErrorCode_CHT.Add(ErrorCode.GuildContrionSuccess, new ErrorDesc.Desc("軍團物資增加 {0} 點", "u", DescType.Tips));

            // QuickJionTeamNotFound both reports that the team no longer exists and suggests
            // starting one. Guild_FuNotOpen on the next line says the summon-and-train feature is
            // not open yet.
            errorDescErrorCode_CHT.Add(ErrorCode.QuickJionTeamNotFound, new ErrorDesc.Desc("快速組隊申請隊伍不存在.去發起組隊等待隊友加入吧", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.Guild_FuNotOpen, new ErrorDesc.Desc("神獸召喚培養暫未開放", string.Empty, DescType.Tips));

            //軍團據點佔領
            errorDescErrorCode_CHT.Add(ErrorCode.GuildHome_Reward_Get_Failed, new ErrorDesc.Desc("軍團戰鬥力榜前十的軍團才可以領取每日工資", string.Empty, DescType.Tips));
            // GuildHome_SummonMonsterCD is one of the cooldown texts that shows remaining seconds,
            // through {0} with the token "u": 10 gives 召喚CD中，剩餘10秒. GuildHome_GiveUpTaskCD below
            // follows the same pattern.
            errorDescErrorCode_CHT.Add(ErrorCode.GuildHome_SummonMonsterCD, new ErrorDesc.Desc("召喚CD中，剩餘{0}秒", "u", DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.Guild_TargetNotExist, new ErrorDesc.Desc("目標軍團不存在", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildTask_AcceptFailed, new ErrorDesc.Desc("接取軍團任務失敗", string.Empty, DescType.Tips));
            // GuildReward_GetRepeat enforces once per day. GuildReward_PlayerLevelLow refuses a
            // player whose level does not qualify for wages, without stating the level.
            errorDescErrorCode_CHT.Add(ErrorCode.GuildReward_GetRepeat, new ErrorDesc.Desc("今日已經領取過了", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildReward_PlayerLevelLow, new ErrorDesc.Desc("你的等級不滿足領取工資條件", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildReward_Failed, new ErrorDesc.Desc("領取失敗", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildReward_Success, new ErrorDesc.Desc("領取成功", string.Empty, DescType.Tips));
            // GuildHome_JieShan's text says the target guild has been dissolved.
            // GuildHome_JieShan_NotExist further down says there is no hostile guild to take a
            // task against.
            errorDescErrorCode_CHT.Add(ErrorCode.GuildHome_JieShan, new ErrorDesc.Desc("目標軍團已解散", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildHome_GiveUpTaskCD, new ErrorDesc.Desc("放棄任務軍團CD中，剩餘{0}秒", "u", DescType.Tips));
            // The four collect and kill entries state the task type in parentheses inside the
            // text: your own guild's objects for patrol tasks, the target guild's for scouting
            // tasks.
            errorDescErrorCode_CHT.Add(ErrorCode.GuildTask_Collect_Self, new ErrorDesc.Desc("只能採集自己軍團物品(巡邏任務)", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildTask_Collect_Target, new ErrorDesc.Desc("只能採集目標軍團物品(刺探任務)", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildTask_KillMonster_Self, new ErrorDesc.Desc("只能擊殺自己軍團對象(巡邏任務)", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildTask_KillMonster_Target, new ErrorDesc.Desc("只能擊殺目標軍團對象(刺探任務)", string.Empty, DescType.Tips));
            // GuildTask_HX_TaoPao warns that the illusion will flee after {0} seconds, with the
            // token "u".
            errorDescErrorCode_CHT.Add(ErrorCode.GuildTask_HX_TaoPao, new ErrorDesc.Desc("幻象將在{0}秒之後逃跑！", "u", DescType.Tips));
            // The impeachment entries from here to GuildImpeach_CantOp cover who may act, whether
            // an impeachment exists, expiry, and the support rules: no supporting your own, a
            // support cap, and no supporting the same one twice.
            errorDescErrorCode_CHT.Add(ErrorCode.GuildImpeach_OnlySomeOne_Op, new ErrorDesc.Desc("只有副團長或者精英才能執行操作", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildImpeach_NoExist, new ErrorDesc.Desc("沒有人發起彈劾", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildImpeach_Exist, new ErrorDesc.Desc("已經有人發起彈劾", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildImpeach_Timeout, new ErrorDesc.Desc("彈劾已經過期", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildImpeach_SupportSelf, new ErrorDesc.Desc("不能支持自己發起的彈劾", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildImpeach_SupportMax, new ErrorDesc.Desc("已經達到支持上限", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildImpeach_AlreadySupport, new ErrorDesc.Desc("不能重複支持同一彈劾", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildImpeach_CantOp, new ErrorDesc.Desc("目前不能彈劾團長", string.Empty, DescType.Tips));
            // TeamFail4meInCopy and TeamFail4RoleInCopy split the solo-instance refusal by whose
            // instance blocks the team: the player's own or the invitee's.
            errorDescErrorCode_CHT.Add(ErrorCode.TeamFail4meInCopy, new ErrorDesc.Desc("自己在一個獨立的副本中，不能被組為隊員", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.TeamFail4RoleInCopy, new ErrorDesc.Desc("被邀請玩家在一個獨立副本中，不能被組為隊員", string.Empty, DescType.Tips));

            // TeamFail4UrlFailed says the application link has expired.
            errorDescErrorCode_CHT.Add(ErrorCode.TeamFail4UrlFailed, new ErrorDesc.Desc("該條申請鏈接已失效", string.Empty, DescType.Tips));
            
            errorDescErrorCode_CHT.Add(ErrorCode.GuildHome_JieShan_NotExist, new ErrorDesc.Desc("沒有敵對目標軍團，暫時無法接取", string.Empty, DescType.Tips));
                        
            //背包格子變化以及裝備分解精煉道具相關
            errorDescErrorCode_CHT.Add(ErrorCode.BagSlotOverConfigMax, new ErrorDesc.Desc("背包格子已經最大", string.Empty, DescType.Tips));
            // BagEquipEnLevelOverConfigMaxLevel refuses enhancing equipment already at its top
            // level. The unnumbered entry above does the same for bag slot count.
            errorDescErrorCode_CHT.Add(ErrorCode.BagEquipEnLevelOverConfigMaxLevel, new ErrorDesc.Desc("裝備已經強化到最大等級", string.Empty, DescType.Tips));
            // BagOpenNewSlotFailed_NoMoney and BagOpenNewSlotFailed_LevelLimit give the two
            // reasons why opening a new bag slot fails.
            errorDescErrorCode_CHT.Add(ErrorCode.BagOpenNewSlotFailed_NoMoney, new ErrorDesc.Desc("背包開格子失敗，金錢不足", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.BagOpenNewSlotFailed_LevelLimit, new ErrorDesc.Desc("背包開格子失敗，等級不足", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.BagAddGoodsToBagFailed, new ErrorDesc.Desc("增加物品失敗", string.Empty, DescType.Tips));
            // BagEquipOnClassNotMeet and BagEquipOnPlayerLevelNotMeet refuse equipping by class
            // and by player level.
            errorDescErrorCode_CHT.Add(ErrorCode.BagEquipOnClassNotMeet, new ErrorDesc.Desc("職業不適合", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.BagEquipOnPlayerLevelNotMeet, new ErrorDesc.Desc("玩家等級不夠", string.Empty, DescType.Tips));

            // BagEquipResolveSuccess and BagResourceExchangeSuccess are success texts.
            // BagResourceExchangeFailed is the generic exchange failure, and specific reasons come
            // later under BagResourceExchangeFailed*.
            errorDescErrorCode_CHT.Add(ErrorCode.BagEquipResolveSuccess, new ErrorDesc.Desc("分解成功", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.BagResourceExchangeSuccess, new ErrorDesc.Desc("資源兌換成功", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.BagResourceExchangeFailed, new ErrorDesc.Desc("兌換失敗", string.Empty, DescType.Tips));
            

            // The six BagSort...Complete entries report that sorting has finished, one per
            // container: item bag, equipment bag, item storage, equipment storage, gem bag and gem
            // storage.
            errorDescErrorCode_CHT.Add(ErrorCode.BagSortItemBagComplete, new ErrorDesc.Desc("道具背包整理完畢", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.BagSortEquipBagComplete, new ErrorDesc.Desc("裝備背包整理完畢", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.BagSortItemStorageComplete, new ErrorDesc.Desc("道具倉庫整理完畢", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.BagSortEquipStorageComplete, new ErrorDesc.Desc("裝備倉庫整理完畢", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.BagSortGemBagComplete, new ErrorDesc.Desc("寶石背包整理完畢", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.BagSortGemStorageComplete, new ErrorDesc.Desc("寶石倉庫整理完畢", string.Empty, DescType.Tips));

            // BagItemUseInCD and BagItemNotUse refuse item use because of a cooldown or because
            // the item cannot be used at all.
            errorDescErrorCode_CHT.Add(ErrorCode.BagItemUseInCD, new ErrorDesc.Desc("道具使用CD中", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.BagItemNotUse, new ErrorDesc.Desc("道具不允許使用", string.Empty, DescType.Tips));

            // Level and career limits on item use have separate codes, followed by the daily count
            // limit, which carries numbers.
            errorDescErrorCode_CHT.Add(ErrorCode.BagItemUseLevelLimit, new ErrorDesc.Desc("道具使用等級限制", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.BagItemUseCareerLimit, new ErrorDesc.Desc("道具使用職業限制", string.Empty, DescType.Tips));
            // BagItemUseDailyCountLimit has two placeholders: the daily cap in {0} and the
            // remaining uses in {1}, matched by "u,u". With 5 and 0, the text reads 使用失敗，今日使用上限 5
            // 次，剩餘 0 次.
            errorDescErrorCode_CHT.Add(ErrorCode.BagItemUseDailyCountLimit, new ErrorDesc.Desc("使用失敗，今日使用上限 {0} 次，剩餘 {1} 次", "u,u", DescType.Tips));

            // BagSortGemLevelNotSame and BagSortGemUpgradeMakeFailed concern combining gems:
            // mismatched levels and a failed combine.
            errorDescErrorCode_CHT.Add(ErrorCode.BagSortGemLevelNotSame, new ErrorDesc.Desc("寶石等級不一致", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.BagSortGemUpgradeMakeFailed, new ErrorDesc.Desc("合成失敗", string.Empty, DescType.Tips));
            // BagSortEquipChangeError sits among the sort codes, but its text forbids changing
            // equipment during combat.
            errorDescErrorCode_CHT.Add(ErrorCode.BagSortEquipChangeError, new ErrorDesc.Desc("戰鬥中不能換裝備", string.Empty, DescType.Tips));
            // BagEquipResolveQualityError states the quality threshold (blue and above) inside the
            // text itself. BagEquipResolvefailed two lines down gives money as the reason instead.
            errorDescErrorCode_CHT.Add(ErrorCode.BagEquipResolveQualityError, new ErrorDesc.Desc("藍色以上品質裝備可分解", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.BagSortGemTypeNotSame, new ErrorDesc.Desc("寶石類型不一致", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.BagEquipResolvefailed, new ErrorDesc.Desc("分解失敗,金錢不夠", string.Empty, DescType.Tips));
            // BagSortGemTypeOnFull refuses inlaying when every socket for that gem type is filled.
            // BagOpenItemConsumeFailed refuses opening an item whose cost is not covered.
            errorDescErrorCode_CHT.Add(ErrorCode.BagSortGemTypeOnFull, new ErrorDesc.Desc("該類型的寶石已鑲嵌滿", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.BagOpenItemConsumeFailed, new ErrorDesc.Desc("打開道具的消耗不夠", string.Empty, DescType.Tips));
            // BagGainVipReputation reports title reputation gained through {0} with the token "u".
            // The text begins with a space that is kept in the message.
            errorDescErrorCode_CHT.Add(ErrorCode.BagGainVipReputation, new ErrorDesc.Desc(" 獲得{0}爵位聲望", "u", DescType.Tips));
            
            //裝備重鑄，裝備精煉，榮譽
            errorDescErrorCode_CHT.Add(ErrorCode.BagEquipRecastGoldNotEnough, new ErrorDesc.Desc("裝備重鑄金錢不夠", string.Empty, DescType.Tips));            
            // Recast costs are split three ways, each with its own code: gold (the unnumbered
            // entry above), general material and special material.
            errorDescErrorCode_CHT.Add(ErrorCode.BagEquipRecastGeneralMaterialNotEnough, new ErrorDesc.Desc("裝備重鑄普通材料不夠", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.BagEquipRecastUnusualMaterialNotEnough, new ErrorDesc.Desc("裝備重鑄特殊材料不夠", string.Empty, DescType.Tips));
            // BagEquipPropNotRecast, BagEquipPropNotExist and BagEquipPropNotRelace cover the
            // attribute itself: not recastable, replacement missing, and nothing to replace.
            errorDescErrorCode_CHT.Add(ErrorCode.BagEquipPropNotRecast, new ErrorDesc.Desc("裝備屬性不能被重鑄", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.BagEquipPropNotExist, new ErrorDesc.Desc("裝備重鑄替換屬性不存在", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.BagEquipPropNotRelace, new ErrorDesc.Desc("沒有相應的屬性替換", string.Empty, DescType.Tips));

            // The refine entries cover a missing slot, gold, materials and max level, each as a
            // fixed text.
            errorDescErrorCode_CHT.Add(ErrorCode.BagEquipRefineTypeNotExist, new ErrorDesc.Desc("裝備精煉部位不存在", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.BagEquipRefineGoldNotEnough, new ErrorDesc.Desc("裝備精煉金錢不足", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.BagEquipRefineMaterialNotEnougth, new ErrorDesc.Desc("裝備精煉材料不足", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.BagEquipRefineHasMax, new ErrorDesc.Desc("裝備精煉已經最大等級", string.Empty, DescType.Tips));
            
            // BagEquipHonorNotEnougth and BagEquipHonorHasMax handle equipment honor: not enough
            // honor points, and already at the top honor level.
            errorDescErrorCode_CHT.Add(ErrorCode.BagEquipHonorNotEnougth, new ErrorDesc.Desc("榮譽值不夠", string.Empty, DescType.Tips));            
            errorDescErrorCode_CHT.Add(ErrorCode.BagEquipHonorHasMax, new ErrorDesc.Desc("裝備榮譽最大等級", string.Empty, DescType.Tips));
            // BagItemUseExpInDan refuses an experience potion when a stronger experience potion
            // effect is already active.
            errorDescErrorCode_CHT.Add(ErrorCode.BagItemUseExpInDan, new ErrorDesc.Desc("使用失敗，已有更強的經驗藥劑狀態存在", string.Empty, DescType.Tips));
            // BagTitleWordIsFull and BagTitleEffectExist refuse a word collection that is already
            // complete and an effect that is already owned.
            errorDescErrorCode_CHT.Add(ErrorCode.BagTitleWordIsFull, new ErrorDesc.Desc("詞庫已收集滿", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.BagTitleEffectExist, new ErrorDesc.Desc("已擁有該特效", string.Empty, DescType.Tips));
           
            // BagEquipHonorCoinNotEnougth is the gold shortage for honor growth. It is kept apart
            // from the honor-point shortage above.
            errorDescErrorCode_CHT.Add(ErrorCode.BagEquipHonorCoinNotEnougth, new ErrorDesc.Desc("裝備榮譽成長金幣不夠", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.BagTitleWordExist, new ErrorDesc.Desc("已擁有該片語", string.Empty, DescType.Tips));
            // BagItemExpInMax refuses an item when experience is already at maximum.
            // BagItemNotNeedUse tells the player a permanent outfit is already owned.
            errorDescErrorCode_CHT.Add(ErrorCode.BagItemExpInMax, new ErrorDesc.Desc("使用失敗，經驗達到最大值", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.BagItemNotNeedUse, new ErrorDesc.Desc("您已擁有該永久時裝，無須再使用", string.Empty, DescType.Tips));
            // BagEquipNotPlayerLevel caps refine level at character level. The rule is stated in
            // words only, with no numbers.
            errorDescErrorCode_CHT.Add(ErrorCode.BagEquipNotPlayerLevel, new ErrorDesc.Desc("裝備精煉等級不能超過人物等級", string.Empty, DescType.Tips));
            // This uses the same two slots as BagItemUseDailyCountLimit: the cap in {0} and the
            // remaining uses in {1}, tokens "u,u". With 5 and 4, the text reads 使用成功，今日使用上限 5 次，剩餘
            // 4 次.
            errorDescErrorCode_CHT.Add(ErrorCode.BagItemUseDailyCountSuccess, new ErrorDesc.Desc("使用成功，今日使用上限 {0} 次，剩餘 {1} 次", "u,u", DescType.Tips));

            // The exchange failures give specific reasons: wrong career, wealth too low, count cap
            // reached, and level too low. The general BagResourceExchangeFailed text is registered
            // higher up.
            errorDescErrorCode_CHT.Add(ErrorCode.BagResourceExchangeFailedCareer, new ErrorDesc.Desc("兌換失敗,本職業不能兌換", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.BagResourceExchangeFailedCanPay, new ErrorDesc.Desc("兌換失敗,兌換財富不足", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.BagResourceExchangeFailedLimit, new ErrorDesc.Desc("兌換失敗,已達次數上限", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.BagResourceExchangeFailedLevel, new ErrorDesc.Desc("兌換失敗,兌換等級不足", string.Empty, DescType.Tips));

            ////裝備沖星
            errorDescErrorCode_CHT.Add(ErrorCode.BagEquipStarLvNotOverPlayer, new ErrorDesc.Desc("請提升角色等級", string.Empty, DescType.Tips));
            // Equipment star-up refusals are split into material, gold and max level. The
            // unnumbered entry above asks the player to raise their character level first.
            errorDescErrorCode_CHT.Add(ErrorCode.BagEquipStarMaterialNotEnougth, new ErrorDesc.Desc("裝備沖星材料不夠", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.BagEquipStarCoinNotEnougth, new ErrorDesc.Desc("裝備沖星金錢不夠", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.BagEquipStarMaxLevel, new ErrorDesc.Desc("裝備沖星已滿級", string.Empty, DescType.Tips));
            
            //其他在背包中使用道具的情況
            errorDescErrorCode_CHT.Add(ErrorCode.BagUseItemButErrorTarget, new ErrorDesc.Desc("使用失敗，使用目標只能為其他玩家", string.Empty, DescType.Tips));
            // Use-from-bag refusals: the target must be another player (the unnumbered entry
            // above), the item can only be used on a normal map, and BagUseItemKvFailed applies
            // when the kill value is already 0, a number written straight into the text.
            errorDescErrorCode_CHT.Add(ErrorCode.BagUseItemOnlyNormalMap, new ErrorDesc.Desc("使用失敗，只能在普通地圖使用", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.BagUseItemKvFailed, new ErrorDesc.Desc("當前殺戮值為0不需要再使用！", string.Empty, DescType.Tips));

            // FashionPriceExpire tells the player the outfit price has expired and asks them to
            // retry.
            errorDescErrorCode_CHT.Add(ErrorCode.FashionPriceExpire, new ErrorDesc.Desc("當前時裝價格已經過期，請重試", string.Empty, DescType.Tips));

            //道具出售和成長禮包相關
            errorDescErrorCode_CHT.Add(ErrorCode.BuyItem4GrowUpOK, new ErrorDesc.Desc("成功開啟成長禮包", string.Empty, DescType.Tips));
            // BuyItem4GrowUpNot refuses opening the growth pack a second time. BuyItem4GrowUpOK
            // just above is the first-time success.
            errorDescErrorCode_CHT.Add(ErrorCode.BuyItem4GrowUpNot, new ErrorDesc.Desc("已經開啟過成長禮包，不能重複操作", string.Empty, DescType.Tips));

            //寵物系統
            errorDescErrorCode_CHT.Add(ErrorCode.PetHasBattle, new ErrorDesc.Desc("寵物已出戰", string.Empty, DescType.Tips));
            // The pet entries run to PetMountExpressNotUpstar. They cover battle, cooldown,
            // skills, stars, mounts, pet equipment, naming, assist, rebirth and attribute growth,
            // each as a fixed text.
            errorDescErrorCode_CHT.Add(ErrorCode.PetHasNotCD, new ErrorDesc.Desc("寵物冷卻時間未到", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.PetSkillTypeError, new ErrorDesc.Desc("寵物技能類型錯誤", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.PetSkillUnLock, new ErrorDesc.Desc("寵物技能未解鎖", string.Empty, DescType.Tips));
            // PetSkillCastCoinNotEnough and PetSkillCastMaterialNotEnough split skill-refresh
            // costs into gold and materials. PetSkillCastError follows as the generic refresh
            // failure.
            errorDescErrorCode_CHT.Add(ErrorCode.PetSkillCastCoinNotEnough, new ErrorDesc.Desc("寵物技能洗煉金幣不足", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.PetSkillCastMaterialNotEnough, new ErrorDesc.Desc("寵物技能洗煉材料不足", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.PetSkillCastError, new ErrorDesc.Desc("寵物技能洗煉錯誤", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.PetSkillReplaceError, new ErrorDesc.Desc("寵物技能替換錯誤", string.Empty, DescType.Tips));
            // PetNotExistError says the pet does not exist. PvpPet_Have_Exist further down uses
            // the same text, 寵物不存在.
            errorDescErrorCode_CHT.Add(ErrorCode.PetNotExistError, new ErrorDesc.Desc("寵物不存在", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.PetUpStarCoinNotEnough, new ErrorDesc.Desc("寵物升星金幣不足", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.PetUpStarMaterialNotEnough, new ErrorDesc.Desc("寵物升級材料不足", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.PetUpStarError, new ErrorDesc.Desc("寵物升星錯誤", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.PetHasExistError, new ErrorDesc.Desc("寵物已經存在", string.Empty, DescType.Tips));
            // Mount refusals sit among the pet entries: mount missing, in battle, mount asleep,
            // and no switching in battle.
            errorDescErrorCode_CHT.Add(ErrorCode.PetMountNotExist, new ErrorDesc.Desc("坐騎不存在", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.PetMountHasBattle, new ErrorDesc.Desc("戰鬥狀態中,不能上坐騎", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.PetMountHasSleep, new ErrorDesc.Desc("騎寵正在休眠狀態", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.PetMountNotSwitch, new ErrorDesc.Desc("戰鬥狀態中,不能切換騎寵", string.Empty, DescType.Tips));
            // PetUpStarMaxLevel and PetEquipStrMaxLv report top levels without saying what the top
            // level is.
            errorDescErrorCode_CHT.Add(ErrorCode.PetUpStarMaxLevel, new ErrorDesc.Desc("寵物升星最大等級", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.PetEquipStrNotExist, new ErrorDesc.Desc("寵物裝備強化不存在", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.PetEquipStrMaterialNotEnough, new ErrorDesc.Desc("寵物裝備強化材料不足", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.PetEquipStrMaxLv, new ErrorDesc.Desc("寵物強化裝備最大等級", string.Empty, DescType.Tips));
            // Pet naming is checked four ways, each with its own text: duplicate name, illegal
            // characters, too short, and too long. None of the four includes the length limits.
            errorDescErrorCode_CHT.Add(ErrorCode.PetNameIsName, new ErrorDesc.Desc("寵物名字重複", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.PetNameIsNotValidate, new ErrorDesc.Desc("寵物名字包含非法字元", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.PetNameLenNotEnough, new ErrorDesc.Desc("寵物名字長度不夠", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.PetNameLenOutMax, new ErrorDesc.Desc("寵物名字超過最大長度", string.Empty, DescType.Tips));
            // PetHasShow and PetHasHide confirm summoning and recalling. PetMountHasNotShow two
            // lines down requires the pet to be summoned before mounting.
            errorDescErrorCode_CHT.Add(ErrorCode.PetHasShow, new ErrorDesc.Desc("寵物已召喚", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.PetHasHide, new ErrorDesc.Desc("寵物已收回", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.PetMountHasNotShow, new ErrorDesc.Desc("寵物未召喚,不能上坐騎", string.Empty, DescType.Tips));
            // PetMountHasAssistBattle and PetMountHasCancelAssistBattle confirm the two assist
            // states. PetAssistBattleMax further down names the assist cap without its value.
            errorDescErrorCode_CHT.Add(ErrorCode.PetMountHasAssistBattle, new ErrorDesc.Desc("寵物已助戰", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.PetMountHasCancelAssistBattle, new ErrorDesc.Desc("寵物已取消助戰", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.PetNameMaterialNotEnough, new ErrorDesc.Desc("寵物改名材料不足", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.PetAssistBattleMax, new ErrorDesc.Desc("寵物助戰最大個數", string.Empty, DescType.Tips));
            // PetRawMaterialNotEnough and PetRawMaxLevel cover pet rebirth: materials short, and
            // top rebirth level reached.
            errorDescErrorCode_CHT.Add(ErrorCode.PetRawMaterialNotEnough, new ErrorDesc.Desc("寵物轉生材料不足", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.PetRawMaxLevel, new ErrorDesc.Desc("寵物轉生最大等級", string.Empty, DescType.Tips));
            // The attribute growth entries split materials and gold. PetAttaNotAdd asks for
            // attributes to be raised first.
            errorDescErrorCode_CHT.Add(ErrorCode.PetAttaMaterialNotEnough, new ErrorDesc.Desc("寵物屬性提升材料不夠", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.PetAttaNotAdd, new ErrorDesc.Desc("請先提升寵物屬性", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.PetAttaCoinNotEnough, new ErrorDesc.Desc("寵物屬性提升金幣不夠", string.Empty, DescType.Tips));
            // PetMountHasOnMount refuses mounting while already mounted.
            errorDescErrorCode_CHT.Add(ErrorCode.PetMountHasOnMount, new ErrorDesc.Desc("已經上坐騎,不能再上坐騎", string.Empty, DescType.Tips));
            // The last three mount entries handle time-limited mounts: expired, and the two
            // operations refused for them, rebirth and star-up.
            errorDescErrorCode_CHT.Add(ErrorCode.PetMountHasExpress, new ErrorDesc.Desc("坐騎已經過期", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.PetMountExpressNotRaw, new ErrorDesc.Desc("限時坐騎不能轉生", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.PetMountExpressNotUpstar, new ErrorDesc.Desc("限時坐騎不能升星", string.Empty, DescType.Tips));

            //副本
            errorDescErrorCode_CHT.Add(ErrorCode.CopyMapLevelLimit, new ErrorDesc.Desc("進入副本等級不足，請先提升等級吧", string.Empty, DescType.Tips));
            // The instance entry refusals are separate codes: member level, leader has not opened
            // the instance, count limit, missing prerequisite task, and missing item.
            errorDescErrorCode_CHT.Add(ErrorCode.CopyMapTeamMemberLevelLimit, new ErrorDesc.Desc("進入副本隊員等級限制", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.CopyMapLeaderNotStart, new ErrorDesc.Desc("隊長還沒有開啟該副本", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.CopyMapCountLimit, new ErrorDesc.Desc("進入副本次數限制", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.CopyMapNoTaskCond, new ErrorDesc.Desc("進入副本沒前置任務", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.CopyMapNoItemCond, new ErrorDesc.Desc("進入副本沒所需道具", string.Empty, DescType.Tips));
            // Resetting an instance has four codes: refused while inside an instance, instance not
            // found, success, and failure.
            errorDescErrorCode_CHT.Add(ErrorCode.CopyMapInCopyMapReset, new ErrorDesc.Desc("在副本中不能重置副本", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.CopyMapNotFound, new ErrorDesc.Desc("沒有找到相應副本", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.CopyMapResetSuccess, new ErrorDesc.Desc("副本重置成功", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.CopyMapResetFailed, new ErrorDesc.Desc("副本重置失敗", string.Empty, DescType.Tips));
            // CopyMapStatusError refuses entering a plane or an instance in the current state,
            // whatever that state is; the text does not name it.
            errorDescErrorCode_CHT.Add(ErrorCode.CopyMapStatusError, new ErrorDesc.Desc("當前狀態不能進入位面或者副本", string.Empty, DescType.Tips));
            // CopyMapScheduleComplete takes the total number of stages in {0} and the completed
            // stage in {1}, tokens "u,u". With 3 and 2 it reads 總共有3個進度，成功完成第2進度, after a leading
            // space.
            errorDescErrorCode_CHT.Add(ErrorCode.CopyMapScheduleComplete, new ErrorDesc.Desc(" 總共有{0}個進度，成功完成第{1}進度", "u,u", DescType.Tips));

            //時空裂痕
            errorDescErrorCode_CHT.Add(ErrorCode.EnterRiftBitPlaneFailed, new ErrorDesc.Desc("進入時空裂痕位面失敗", string.Empty, DescType.Tips));
            // Rift entry refusals: not on the leader's map line, already in a plane, not a rift
            // map, level too low, and not the leader.
            errorDescErrorCode_CHT.Add(ErrorCode.EnterRiftNotFoundTeamLeader, new ErrorDesc.Desc("和隊長不在同一個地圖線中，進入時空裂痕失敗", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.EnterRiftAlreadyBitMap, new ErrorDesc.Desc("已經在位面中了，不能再進入其他位面", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.EnterRiftNotRiftMap, new ErrorDesc.Desc("不是時空裂痕的地圖", string.Empty, DescType.Tips));
            // EnterRiftLevelNotEnough takes the required level in {0}. A value of 40 gives
            // 該時空裂痕需要等級達到40級才能進入, after a leading space.
            errorDescErrorCode_CHT.Add(ErrorCode.EnterRiftLevelNotEnough, new ErrorDesc.Desc(" 該時空裂痕需要等級達到{0}級才能進入", "u", DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.EnterRiftYouNotLeader, new ErrorDesc.Desc("你不是隊長，不能開啟時空裂痕", string.Empty, DescType.Tips));
            // CanDieCount shows how many more deaths end the challenge, through {0}. A value of 2
            // gives 再死2次，本次挑戰將會失敗.
            errorDescErrorCode_CHT.Add(ErrorCode.CanDieCount, new ErrorDesc.Desc(" 再死{0}次，本次挑戰將會失敗", "u", DescType.Tips));
            // RiftCollectTips holds the total number of rifts in {0} and the repaired count in
            // {1}, tokens "u,u". With 5 and 3 it gives 總裂痕 5 個，當前已修復 3 個.
            errorDescErrorCode_CHT.Add(ErrorCode.RiftCollectTips, new ErrorDesc.Desc(" 總裂痕 {0} 個，當前已修復 {1} 個", "u,u", DescType.Tips));
            // EnterRiftIntervalTime gives the wait in seconds before re-entering a rift, through
            // {0}.
            errorDescErrorCode_CHT.Add(ErrorCode.EnterRiftIntervalTime, new ErrorDesc.Desc(" {0}秒後，才能再次進入裂痕", "u", DescType.Tips));
            // RiftKillMonsterComplete and RiftCollectItemComplete describe the two ways a rift is
            // repaired: killing the guardian monsters or gathering fragments.
            errorDescErrorCode_CHT.Add(ErrorCode.RiftKillMonsterComplete, new ErrorDesc.Desc("消滅裂痕守衛怪完成裂痕修復", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.RiftCollectItemComplete, new ErrorDesc.Desc("採集裂痕碎片完成裂痕修復", string.Empty, DescType.Tips));

            //戰場
            errorDescErrorCode_CHT.Add(ErrorCode.ActivityHDApplyAlready, new ErrorDesc.Desc("已經報名戰場，不可重複報名", string.Empty, DescType.Tips));
            // Battlefield registration: already registered (the unnumbered entry above), success,
            // not started, and level too low.
            errorDescErrorCode_CHT.Add(ErrorCode.ActivityHDApplySuccess, new ErrorDesc.Desc("報名戰場成功", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.ActivityHDNotStart, new ErrorDesc.Desc("戰場活動未開啟", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.ActivityHDLevelNotEnough, new ErrorDesc.Desc("等級不滿足戰場需求", string.Empty, DescType.Tips));
            // ActivityHDWillStart, ActivityHDAlreadyStart and ActivityHDAlreadyEnd are
            // announcement texts with no placeholders, unlike the kill-streak notices that follow.
            errorDescErrorCode_CHT.Add(ErrorCode.ActivityHDWillStart, new ErrorDesc.Desc("戰場即將開啟，誰又能成為天下王者，讓我們拭目以待吧！", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.ActivityHDAlreadyStart, new ErrorDesc.Desc("群雄逐鹿，劍指天下，戰場現今開啟，勇士們為了榮譽而戰吧！", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.ActivityHDAlreadyEnd, new ErrorDesc.Desc("戰場報名已關閉！期待下次開啟！", string.Empty, DescType.Tips));
            // The three kill-streak notices share the same slots, player name in {0} and streak
            // count in {1} with tokens "s,u", and differ only in wording. For player A with 10
            // kills, this first one reads 玩家 A 勇冠三軍，已經連續殺戮 10 人！！！.
            errorDescErrorCode_CHT.Add(ErrorCode.ActivityHDLXKillPlayer1, new ErrorDesc.Desc("玩家 {0} 勇冠三軍，已經連續殺戮 {1} 人！！！", "s,u", DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.ActivityHDLXKillPlayer2, new ErrorDesc.Desc("玩家 {0} 勢不可擋，已經連續殺戮 {1} 人！！！", "s,u", DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.ActivityHDLXKillPlayer3, new ErrorDesc.Desc("玩家 {0} 已經天下無敵，連續殺戮數已達 {1} 人！！！", "s,u", DescType.Tips));
            // ActivityHDMapNotTeam forbids forming a team on activity maps.
            errorDescErrorCode_CHT.Add(ErrorCode.ActivityHDMapNotTeam, new ErrorDesc.Desc("活動地圖中，不允許組隊", string.Empty, DescType.Tips));
            // ActivityHDKillBossRewardID names the player with the highest total damage in {0} and
            // says the final reward is theirs.
            errorDescErrorCode_CHT.Add(ErrorCode.ActivityHDKillBossRewardID, new ErrorDesc.Desc("恭喜玩家 {0} 給魔王造成的傷害總值最高，終級獎勵屬於他！", "s", DescType.Tips));
            // ActivityHDGetHonorNumber gives honor gained in {0}. ActivityHDBattleGetHonorMax
            // further down says the daily honor from the battlefield is capped.
            errorDescErrorCode_CHT.Add(ErrorCode.ActivityHDGetHonorNumber, new ErrorDesc.Desc("獲得 {0} 點榮譽", "u", DescType.Tips));
            // ActivityHDEnterBattleFailed forbids entering from an instance or a plane. The next
            // line is a title-perk notice that this opening of the instance does not count toward
            // the daily limit.
            errorDescErrorCode_CHT.Add(ErrorCode.ActivityHDEnterBattleFailed, new ErrorDesc.Desc("不能從副本或者位面中進入戰場", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.EnterCopyMapReputationNotJiShu, new ErrorDesc.Desc("爵位福利:本次開啟的副本不計入每日次數限制", string.Empty, DescType.Tips));
            // ActivityHDBattleEnd thanks the player as the battlefield is about to end.
            errorDescErrorCode_CHT.Add(ErrorCode.ActivityHDBattleEnd, new ErrorDesc.Desc("本次戰場即將結束，謝謝你的參與", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.ActivityHDBattleGetHonorMax, new ErrorDesc.Desc("你本日通過戰場獲得的榮譽已達上限，不能再繼續獲得", string.Empty, DescType.Tips));

            //血戰碧空城
            errorDescErrorCode_CHT.Add(ErrorCode.ActivityCityMonsterKillMonsterNumber, new ErrorDesc.Desc("第 {0} 波進攻怪物已擊殺 {1}({2})", "u,u,u", DescType.Tips));
            // The unnumbered entry above reports the wave number, kill count and a parenthesised
            // figure through three "u" slots. ActivityCityMonsterNextFresh gives seconds until the
            // next wave in {0}.
            errorDescErrorCode_CHT.Add(ErrorCode.ActivityCityMonsterNextFresh, new ErrorDesc.Desc("下一波進攻將在 {0} 秒後到來", "u", DescType.Tips));
            // ActivityCityMonsterAlreadyCollect allows a treasure to be picked once a day per
            // player. CrosBattle_AlreadyCollect later uses nearly the same sentence per stage.
            errorDescErrorCode_CHT.Add(ErrorCode.ActivityCityMonsterAlreadyCollect, new ErrorDesc.Desc("您今天已經拾取過該寶藏，給其他小夥伴留一些吧！", string.Empty, DescType.Tips));
            // ActivityCityMonsterCollectLevelLower gives the minimum level to pick up treasure in
            // {0}.
            errorDescErrorCode_CHT.Add(ErrorCode.ActivityCityMonsterCollectLevelLower, new ErrorDesc.Desc("等級低於 {0} 級玩家無法拾取寶藏，請加油升級吧！", "u", DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.ActivityCityMonsterFreshBoss, new ErrorDesc.Desc("最終首領已出現在碧空城", string.Empty, DescType.Tips));

            // CopyMapMaxNum says the instance's player count is at its cap, without giving the
            // cap.
            errorDescErrorCode_CHT.Add(ErrorCode.CopyMapMaxNum, new ErrorDesc.Desc("副本人數已達上限", string.Empty, DescType.Tips));

            // EnterRiftAlreadyMaxTimes refuses a rift once today's entry count is used up.
            errorDescErrorCode_CHT.Add(ErrorCode.EnterRiftAlreadyMaxTimes, new ErrorDesc.Desc("今日進入時空裂痕次數已達上限", string.Empty, DescType.Tips));

            // Only the leader may choose to continue running the instance. GoonCopyMap_Failed is
            // the general failure for that choice.
            errorDescErrorCode_CHT.Add(ErrorCode.GoonCopyMap_MustBeLeader, new ErrorDesc.Desc("只有隊長才能選擇繼續刷本", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GoonCopyMap_Failed, new ErrorDesc.Desc("選擇繼續刷本失敗", string.Empty, DescType.Tips));

            // Withdrawing a battlefield registration has a failure code here and a success code
            // two lines down, with a blank line between them.
            errorDescErrorCode_CHT.Add(ErrorCode.CancelHDBattleApply_Failed, new ErrorDesc.Desc("退出報名戰場失敗", string.Empty, DescType.Tips));

            errorDescErrorCode_CHT.Add(ErrorCode.CancelHDBattleApply_Success, new ErrorDesc.Desc("退出報名戰場成功", string.Empty, DescType.Tips));

            //王者之位
            errorDescErrorCode_CHT.Add(ErrorCode.KingBattleNoKing, new ErrorDesc.Desc("目前沒有王者", string.Empty, DescType.Tips));
            // KingBattleNotStart's text says the activity is closed and looks forward to the next
            // opening, the same closing pattern as ActivityHDAlreadyEnd.
            errorDescErrorCode_CHT.Add(ErrorCode.KingBattleNotStart, new ErrorDesc.Desc("活動已經關閉！期待下次開啟！", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.KingBattleNotHaveQuota, new ErrorDesc.Desc("地圖人數已滿，請稍候再試", string.Empty, DescType.Tips));
            // KingGiveFlowerDeny limits worship to once a day, and KingGiveFlowerFail asks the
            // player to retry later. The success and self-worship texts come after the exchange
            // entries.
            errorDescErrorCode_CHT.Add(ErrorCode.KingGiveFlowerDeny, new ErrorDesc.Desc("今天已經膜拜了王者，請明天再來", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.KingGiveFlowerFail, new ErrorDesc.Desc("對王者點贊失敗，請過會再試", string.Empty, DescType.Tips));

            // The ActExchange entries cover the exchange event: count reached, outside event time,
            // unknown exchange number, and not enough items.
            errorDescErrorCode_CHT.Add(ErrorCode.ActExchange_OutOfCount, new ErrorDesc.Desc("已達到最大兌換次數", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.ActExchange_OutOfTime, new ErrorDesc.Desc("不在兌換活動時間", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.ActExchange_No_Cfg, new ErrorDesc.Desc("錯誤的兌換號", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.ActExchange_ItemNotEnough, new ErrorDesc.Desc("需要的道具不足", string.Empty, DescType.Tips));

            // KingGiveFlowerSucc is the worship success text. KingGiveFlowerDeny4self stops the
            // king from worshipping themselves.
            errorDescErrorCode_CHT.Add(ErrorCode.KingGiveFlowerSucc, new ErrorDesc.Desc("您膜拜了大神獲得了大神的祝福", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.KingGiveFlowerDeny4self, new ErrorDesc.Desc("王者不能膜拜自己", string.Empty, DescType.Tips));

            //單人本
            errorDescErrorCode_CHT.Add(ErrorCode.CopyMap_OnePlayer_LeaveTeam, new ErrorDesc.Desc("請退隊挑戰單人本", string.Empty, DescType.Tips));

            //需求變更以提升有那邊通知配置修改，此處提示改動
            errorDescErrorCode_CHT.Add(ErrorCode.CopyMapEffectiveCountLimit, new ErrorDesc.Desc("NoData", string.Empty, DescType.Tips));
            //任務系統
            errorDescErrorCode_CHT.Add(ErrorCode.TaskFailed_IsMax, new ErrorDesc.Desc("可接任務達到最大上限", string.Empty, DescType.Tips));
            // After the unnumbered task-cap entry above come the task refusals: missing task,
            // already accepted, level, job, already completed, not accepted, and conditions unmet.
            errorDescErrorCode_CHT.Add(ErrorCode.TaskFailed_IsNotExit, new ErrorDesc.Desc("任務不存在", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.TaskFailed_IsExit, new ErrorDesc.Desc("已經接取過任務", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.TaskFailed_Level, new ErrorDesc.Desc("玩家未達到接取任務的等級", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.TaskFailed_Job, new ErrorDesc.Desc("玩家職業未滿足", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.TaskFailed_Completed, new ErrorDesc.Desc("已經完成過", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.TaskFailed_NotAccept, new ErrorDesc.Desc("未接取該任務", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.TaskFailed_NotCondition, new ErrorDesc.Desc("未達到完成條件", string.Empty, DescType.Tips));
            // The last three task codes are generic failures of accepting, updating and submitting
            // a task, with no reason in the text.
            errorDescErrorCode_CHT.Add(ErrorCode.TaskFailed_AcceptFail, new ErrorDesc.Desc("接收任務失敗", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.TaskFailed_UpdateFail, new ErrorDesc.Desc("更新任務失敗", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.TaskFailed_SubmitFail, new ErrorDesc.Desc("提交任務失敗", string.Empty, DescType.Tips));

            //添加設置保存成功與失敗的提示
            errorDescErrorCode_CHT.Add(ErrorCode.SettingSaveOk, new ErrorDesc.Desc("保存成功", string.Empty, DescType.Tips));
            // SettingSaveError is the failure text paired with SettingSaveOk just above.
            errorDescErrorCode_CHT.Add(ErrorCode.SettingSaveError, new ErrorDesc.Desc("保存失敗", string.Empty, DescType.Tips));


            // TaskFailed_LoopTaskFail says there are not enough acceptances left for loop tasks.
            errorDescErrorCode_CHT.Add(ErrorCode.TaskFailed_LoopTaskFail, new ErrorDesc.Desc("環任務接取次數不足", string.Empty, DescType.Tips));

            //兌換碼系統
            errorDescErrorCode_CHT.Add(ErrorCode.ActiveCode_Succ, new ErrorDesc.Desc("啟動碼領取成功", string.Empty, DescType.Tips));
            // Activation-code failures: entered too fast, already used, same batch already
            // claimed, expired, wrong server, an exception, and code not found. ActiveCode_Succ
            // above is the success text.
            errorDescErrorCode_CHT.Add(ErrorCode.ActiveCode_Fail_TooFast, new ErrorDesc.Desc("啟動碼輸入過快", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.ActiveCode_Fail_Used, new ErrorDesc.Desc("該啟動碼已經使用過了", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.ActiveCode_Fail_BatchUsed, new ErrorDesc.Desc("同批次的啟動碼已經領取過了", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.ActiveCode_Fail_TimeOut, new ErrorDesc.Desc("啟動碼已經過期", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.ActiveCode_Fail_ServerID, new ErrorDesc.Desc("啟動碼不能在本服使用", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.ActiveCode_Fail_Exception, new ErrorDesc.Desc("啟動碼領取異常錯誤", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.ActiveCode_Fail_NotExist, new ErrorDesc.Desc("該啟動碼不存在", string.Empty, DescType.Tips));

            //覺醒
            errorDescErrorCode_CHT.Add(ErrorCode.AwakenCardClass_Error, new ErrorDesc.Desc("覺醒卡牌職業錯誤", string.Empty, DescType.Tips));
            // The awakening card entries cover activation fragments, upgrade fragments and gold,
            // wrong fragments, max level, and a card not yet activated.
            errorDescErrorCode_CHT.Add(ErrorCode.AwakenActiveCard_Enough, new ErrorDesc.Desc("覺醒卡牌啟動碎片不夠", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.AwakenUpCard_Enough, new ErrorDesc.Desc("覺醒卡牌升級碎片不夠", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.AwakenUpCardCoin_Enough, new ErrorDesc.Desc("覺醒卡牌升級金幣不夠", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.AwakenUpCard_Error, new ErrorDesc.Desc("覺醒卡牌升級碎片錯誤", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.AwakenUpCard_Max, new ErrorDesc.Desc("覺醒卡牌已經最大等級", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.AwakenCardNotActive, new ErrorDesc.Desc("覺醒卡牌還未啟動", string.Empty, DescType.Tips));

            //每日簽到
            errorDescErrorCode_CHT.Add(ErrorCode.SignIn_Succ, new ErrorDesc.Desc("簽到成功", string.Empty, DescType.Tips));
            // SignIn_Have_Signed (already signed) and SignIn_Can_Not_Signed (cannot sign yet) are
            // the two refusals next to SignIn_Succ.
            errorDescErrorCode_CHT.Add(ErrorCode.SignIn_Have_Signed, new ErrorDesc.Desc("已經簽過了", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.SignIn_Can_Not_Signed, new ErrorDesc.Desc("還不能簽", string.Empty, DescType.Tips));

            //平臺綁定
            errorDescErrorCode_CHT.Add(ErrorCode.BindPhone_Selrifen_Error, new ErrorDesc.Desc("平臺綁定失敗", string.Empty, DescType.Tips));
            // BindPhone_Failed is a general binding failure, separate from the platform-binding
            // failure in the unnumbered entry above.
            errorDescErrorCode_CHT.Add(ErrorCode.BindPhone_Failed, new ErrorDesc.Desc("綁定失敗", string.Empty, DescType.Tips));
            // BindPhone_Number_Has_Bind and BindPhone_Number_Is_Different are two conflicts: the
            // number belongs to another account, or it does not match the account's number.
            errorDescErrorCode_CHT.Add(ErrorCode.BindPhone_Number_Has_Bind, new ErrorDesc.Desc("手機號碼已綁定其他帳戶", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.BindPhone_Number_Is_Different, new ErrorDesc.Desc("帳戶綁定的號碼與輸入不一致", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.BindPhone_Role_Has_Bind, new ErrorDesc.Desc("角色已經綁定了手機號", string.Empty, DescType.Tips));
            // BindPhone_Has_Get_Award refuses a second reward claim. BindPhone_Not_Bind says the
            // account has no phone bound yet.
            errorDescErrorCode_CHT.Add(ErrorCode.BindPhone_Has_Get_Award, new ErrorDesc.Desc("角色已經領取了獎勵", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.BindPhone_Not_Bind, new ErrorDesc.Desc("帳號還沒綁定手機號", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.BindPhone_Bind_Success, new ErrorDesc.Desc("綁定成功", string.Empty, DescType.Tips));

            //商店
            errorDescErrorCode_CHT.Add(ErrorCode.MallBuy_Succ, new ErrorDesc.Desc("購買成功", string.Empty, DescType.Tips));
            // MallBuy_Bag_Full tells the player to tidy the bag. Currency shortages are split into
            // diamonds, points, items and bound diamonds; the last is added after the generic
            // failure.
            errorDescErrorCode_CHT.Add(ErrorCode.MallBuy_Bag_Full, new ErrorDesc.Desc("背包已滿,請先整理背包", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.MallBuy_Diamond_Not_Enough, new ErrorDesc.Desc("鑽石不足", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.MallBuy_Integral_Not_Enough, new ErrorDesc.Desc("積分不足", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.MallBuy_Item_Not_Enough, new ErrorDesc.Desc("道具不足", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.MallBuy_Delay, new ErrorDesc.Desc("道具已下架", string.Empty, DescType.Tips));
            // MallBuy_Error_Num writes the allowed quantity range, 1 to 999, directly into the
            // text. The bounds are not passed as arguments, so the message shows those numbers as
            // written.
            errorDescErrorCode_CHT.Add(ErrorCode.MallBuy_Error_Num, new ErrorDesc.Desc("購買失敗，購買範圍在1-999", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.MallBuy_failed, new ErrorDesc.Desc("購買失敗", string.Empty, DescType.Tips));
            // MallBuy_BindDiamond_Not_Enough is kept apart from MallBuy_Diamond_Not_Enough, so
            // bound and unbound diamond shortages read differently.
            errorDescErrorCode_CHT.Add(ErrorCode.MallBuy_BindDiamond_Not_Enough, new ErrorDesc.Desc("綁定鑽石不足", string.Empty, DescType.Tips));
            //神秘商店
            errorDescErrorCode_CHT.Add(ErrorCode.MysteriousShop_ItemOutOfDate, new ErrorDesc.Desc("當前商品列表已經過期", string.Empty, DescType.Tips));
            // MysteriousShop_BuySuccess names the item bought in {0}. The other shop texts are
            // fixed: list out of date (the unnumbered entry above), failure, sold out, and manual
            // refresh success.
            errorDescErrorCode_CHT.Add(ErrorCode.MysteriousShop_BuySuccess, new ErrorDesc.Desc("購買 {0} 成功", "s", DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.MysteriousShop_BuyFailed, new ErrorDesc.Desc("購買失敗", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.MysteriousShop_NoMore, new ErrorDesc.Desc("該物品已售罄", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.MysteriousShop_FreshSuccess, new ErrorDesc.Desc("手動刷新神秘商店成功", string.Empty, DescType.Tips));

            //戰鬥係統
            errorDescErrorCode_CHT.Add(ErrorCode.BattleLearnErrorLv, new ErrorDesc.Desc("玩家等級不夠", string.Empty, DescType.Tips));
            // Sparring refusals: level (the unnumbered entry above), cooldown, target dead, target
            // missing, map not allowed, different maps, and failure to enter the sparring plane.
            errorDescErrorCode_CHT.Add(ErrorCode.BattleLearnErrorCd, new ErrorDesc.Desc("冷卻時間未到", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.BattleLearnErrorDead, new ErrorDesc.Desc("切磋玩家已死亡", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.BattleLearnErrorExist, new ErrorDesc.Desc("切磋玩家不存在", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.BattleLearnErrorMap, new ErrorDesc.Desc("地圖不能切磋", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.BattleLearnErrorMapDiff, new ErrorDesc.Desc("切磋對象與自己地圖不一致", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.BattleLearnErrorEnterBitMap, new ErrorDesc.Desc("進入切磋位面失敗", string.Empty, DescType.Tips));
            // BattleLearnErrorRefuse is the other player's refusal. The next two codes say that
            // you or the other player are already sparring.
            errorDescErrorCode_CHT.Add(ErrorCode.BattleLearnErrorRefuse, new ErrorDesc.Desc("對方拒絕切磋", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.BattleLearnErrorSelfStatus, new ErrorDesc.Desc("自己正在切磋", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.BattleLearnErrorTargetStatus, new ErrorDesc.Desc("對方正在切磋", string.Empty, DescType.Tips));
            // The three sparring results are flagged Chat instead of Tips. Each puts the two
            // players' names in {0} and {1}, tokens "s,s". For players A and B, the draw text
            // reads A 與 B 切磋超時, 未分勝負, after a leading space.
            errorDescErrorCode_CHT.Add(ErrorCode.BattleLearnFailure, new ErrorDesc.Desc(" {0} 挑戰 {1} 失敗, 被打得落花流水,鼻青臉腫", "s,s", DescType.Chat));
            errorDescErrorCode_CHT.Add(ErrorCode.BattleLearnWin, new ErrorDesc.Desc(" {0} 挑戰 {1} 成功, 小樣,打你不費吹灰之力", "s,s", DescType.Chat));
            errorDescErrorCode_CHT.Add(ErrorCode.BattleLearnDraw, new ErrorDesc.Desc(" {0} 與 {1} 切磋超時, 未分勝負", "s,s", DescType.Chat));
            // BattleLearnSendOut repeats TeamRequestSendOut's text word for word under a separate
            // key.
            errorDescErrorCode_CHT.Add(ErrorCode.BattleLearnSendOut, new ErrorDesc.Desc("請求已發出，等待對方確認", string.Empty, DescType.Tips));
            // The blacklist check runs in both directions, with one code each: the target is on
            // your blacklist, or you are on theirs.
            errorDescErrorCode_CHT.Add(ErrorCode.BattleLearnErrorTargetInBlack, new ErrorDesc.Desc("對方在你黑名單裏面", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.BattleLearnErrorSelfInBlack, new ErrorDesc.Desc("你在對方黑名單裏面", string.Empty, DescType.Tips));

            //殺戮值說明
            errorDescErrorCode_CHT.Add(ErrorCode.BattleLearnKillValue, new ErrorDesc.Desc("你殺戮值增加 {0}", "u", DescType.Tips));
            // BattleLearnKillBuff warns of a punishment buff from a high kill value. The
            // unnumbered entry above reports the increase in {0}.
            errorDescErrorCode_CHT.Add(ErrorCode.BattleLearnKillBuff, new ErrorDesc.Desc("戮值過多,增加天譴懲罰Buff,年輕人小心咯！我真沒嚇唬你！", string.Empty, DescType.Tips));

            //寶圖系統
            errorDescErrorCode_CHT.Add(ErrorCode.Treasure_Not_Right_Pos, new ErrorDesc.Desc("離藏寶位置太遠了", string.Empty, DescType.Tips));
            // Treasure-map entries: too far from the treasure spot (the unnumbered entry above),
            // item is not a treasure map, and dig success.
            errorDescErrorCode_CHT.Add(ErrorCode.Treasure_Not_Treasure_Map, new ErrorDesc.Desc("該物品不是藏寶圖", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.Treasure_Dig_Success, new ErrorDesc.Desc("挖寶成功", string.Empty, DescType.Tips));

            //幸運之幣
            errorDescErrorCode_CHT.Add(ErrorCode.LuckyCoin_Not_Your_Friend, new ErrorDesc.Desc("贈送失敗，對方還不是你的好友", string.Empty, DescType.Tips));
            // Lucky-coin gift failures: not your friend (the unnumbered entry above), on your
            // blacklist, you on theirs, already given today, friend offline, and the friend's
            // daily coins full.
            errorDescErrorCode_CHT.Add(ErrorCode.LuckyCoin_Is_In_Your_BL, new ErrorDesc.Desc("贈送失敗，對方以被你加入黑名單", string.Empty, DescType.Tips));
            // LuckyCoin_Your_In_BL and LuckyCoin_You_Are_In_BL further down hold exactly the same
            // text. They are two keys, so keeping their wording alike needs an edit to both.
            errorDescErrorCode_CHT.Add(ErrorCode.LuckyCoin_Your_In_BL, new ErrorDesc.Desc("贈送失敗，你已經被對方列入黑名單", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.LuckyCoin_Already_Give, new ErrorDesc.Desc("贈送失敗，今天你已經送過此好友啦~", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.LuckyCoin_Friend_OffLine, new ErrorDesc.Desc("贈送失敗，好友不線上或跨服中", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.LuckyCoin_Friend_Coin_Full, new ErrorDesc.Desc("贈送失敗，對方今日幸運幣已收集滿，不能再獲得幸運幣啦！", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.LuckyCoin_Give_Success, new ErrorDesc.Desc("贈送成功，你贈送了對方一枚幸運幣", string.Empty, DescType.Tips));
            // LuckyCoin_Is_Use_Up, LuckyCoin_Not_Lucky and LuckyCoin_Lucky are the draw outcomes:
            // no coins left, no prize, and a prize.
            errorDescErrorCode_CHT.Add(ErrorCode.LuckyCoin_Is_Use_Up, new ErrorDesc.Desc("抽獎失敗，幸運幣用完啦！", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.LuckyCoin_You_Are_In_BL, new ErrorDesc.Desc("贈送失敗，你已經被對方列入黑名單", string.Empty, DescType.Tips));
            // LuckyCoin_You_Are_Not_Friend is the reverse of the first gift check: the other
            // player has not added you.
            errorDescErrorCode_CHT.Add(ErrorCode.LuckyCoin_You_Are_Not_Friend, new ErrorDesc.Desc("贈送失敗，對方還沒有加你為好友", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.LuckyCoin_Not_Lucky, new ErrorDesc.Desc("很遺憾你沒有中獎，感謝參與~", string.Empty, DescType.Tips));
            // LuckyCoin_You_Gain_Coin puts the giver's name in {0} between literal angle brackets,
            // so A produces 啦啦啦~你獲得了<A>贈送的幸運幣.
            errorDescErrorCode_CHT.Add(ErrorCode.LuckyCoin_You_Gain_Coin, new ErrorDesc.Desc("啦啦啦~你獲得了<{0}>贈送的幸運幣", "s", DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.LuckyCoin_Lucky, new ErrorDesc.Desc("中獎啦！中獎啦！中獎啦！", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.LuckyCoin_Award_Gain_Already, new ErrorDesc.Desc("獎勵已經領取", string.Empty, DescType.Tips));
            // LuckyCoin_NotOpen and LuckyCoin_FriendNotOpen both write the level requirement as 20
            // inside the text, once for the player and once for the friend. Neither has a
            // placeholder.
            errorDescErrorCode_CHT.Add(ErrorCode.LuckyCoin_NotOpen, new ErrorDesc.Desc("贈送失敗，您等級不足20級，試試手氣福利還未開啟", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.LuckyCoin_FriendNotOpen, new ErrorDesc.Desc("贈送失敗，好友的等級不足20級，試試手氣福利還未開啟", string.Empty, DescType.Tips));
            // LuckyCoin_OneKeyGiveLuckySuccess confirms a one-click gift to every online friend.
            errorDescErrorCode_CHT.Add(ErrorCode.LuckyCoin_OneKeyGiveLuckySuccess, new ErrorDesc.Desc("成功一鍵贈送當前所有線上好友幸運幣！", string.Empty, DescType.Tips));

            //交個朋友個性化標籤添加
            errorDescErrorCode_CHT.Add(ErrorCode.Personality_MaxTags, new ErrorDesc.Desc("您的標籤數已達上限", string.Empty, DescType.Tips));
            // Personality entries: tag cap (the unnumbered entry above), empty tag, one impression
            // per friend per day, impressions full, one praise per day, and the success texts.
            errorDescErrorCode_CHT.Add(ErrorCode.Personality_Tag_Empty, new ErrorDesc.Desc("標籤為空", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.Personality_Today_Already_Add_Impress, new ErrorDesc.Desc("今天已經給這個好友添加過印象了", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.Personality_Impress_Full, new ErrorDesc.Desc("好友的印象已滿", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.Personality_Today_Already_Add_Praise, new ErrorDesc.Desc("今天已經對該玩家點過贊了", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.Personality_Praise_Success, new ErrorDesc.Desc("點贊成功", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.Personality_AddImpress_Success, new ErrorDesc.Desc("添加印象成功", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.Personality_AddExtenInfo_Success, new ErrorDesc.Desc("添加基本資訊成功", string.Empty, DescType.Tips));
            // Personality_You_Are_Not_His_Friend and Personality_Not_Friend cover the two
            // directions of the friend check: the other player has not added you, and you have not
            // added them.
            errorDescErrorCode_CHT.Add(ErrorCode.Personality_You_Are_Not_His_Friend, new ErrorDesc.Desc("該玩家還沒加你為好友", string.Empty, DescType.Tips));
            // Personality_Gain_New_Impression names who added the impression in {0}, wrapped in
            // literal angle brackets.
            errorDescErrorCode_CHT.Add(ErrorCode.Personality_Gain_New_Impression, new ErrorDesc.Desc("<{0}>給你添加了新的印象，快去看看吧！", "s", DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.Personality_Not_Friend, new ErrorDesc.Desc("你還沒有加該玩家為好友哦！", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.Personality_Report_Success, new ErrorDesc.Desc("舉報成功！", string.Empty, DescType.Tips));
            // Personality_Today_Already_Reported allows one report per target player per day.
            errorDescErrorCode_CHT.Add(ErrorCode.Personality_Today_Already_Reported, new ErrorDesc.Desc("一天只能舉報同一玩家一次", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.Personality_Impression_Empty, new ErrorDesc.Desc("印象不能為空", string.Empty, DescType.Tips));

            //軍團副本
            errorDescErrorCode_CHT.Add(ErrorCode.GuildCopy_Open, new ErrorDesc.Desc("軍團副本開啟啦，快去戰鬥吧，少年！", string.Empty, DescType.Tips));
            // Guild instance texts: open announcement (the unnumbered entry above), ended, not
            // open, activation and entry failures, leader-only opening, cooldown, and already
            // active.
            errorDescErrorCode_CHT.Add(ErrorCode.GuildCopy_Close, new ErrorDesc.Desc("軍團副本已經結束了", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildCopy_Not_Open, new ErrorDesc.Desc("軍團副本還沒開啟", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildCopy_Active_Failed, new ErrorDesc.Desc("啟動軍團副本失敗", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildCopy_Enter_Failed, new ErrorDesc.Desc("進入軍團副本失敗", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildCopy_GuildLevel_limited, new ErrorDesc.Desc("只有軍團長才能開啟軍團多人副本", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildCopy_CD, new ErrorDesc.Desc("軍團多人副本CD中", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildCopy_Already_Active, new ErrorDesc.Desc("軍團副本開啟狀態下不能再次開啟", string.Empty, DescType.Tips));

            
            //充值之前訂單復原驗證
            errorDescErrorCode_CHT.Add(ErrorCode.RechargeCheckFailCode, new ErrorDesc.Desc("充值驗證操作失敗，訂單號{0}", "s", DescType.Tips));
            // RechargeCheckCode and RechargeDealCode each take a failure reason in {0}, shown
            // inside full-width brackets, and an order number in {1}, tokens "s,s". With reason R
            // and order 123, the first reads 充值狀態驗證：失敗【R】，訂單號123.
            errorDescErrorCode_CHT.Add(ErrorCode.RechargeCheckCode, new ErrorDesc.Desc("充值狀態驗證：失敗【{0}】，訂單號{1}", "s,s", DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.RechargeDealCode, new ErrorDesc.Desc("充值處理：失敗【{0}】，訂單號{1}", "s,s", DescType.Tips));

            //成就系統相關
            errorDescErrorCode_CHT.Add(ErrorCode.AchieveErrorNotExist, new ErrorDesc.Desc("%當前成就不存在", string.Empty, DescType.Tips));
            // The achievement texts begin with a literal percent sign. It is an ordinary
            // character, not one of the numbered placeholders, so the token list is empty.
            errorDescErrorCode_CHT.Add(ErrorCode.AchieveErrorNotComplete, new ErrorDesc.Desc("%未完成條件,不能領取成就值", string.Empty, DescType.Tips));

            // VipLevelLimit and VipRewardHaveGet cover title-level perks: level too low, and perk
            // already claimed.
            errorDescErrorCode_CHT.Add(ErrorCode.VipLevelLimit, new ErrorDesc.Desc("爵位等級不足", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.VipRewardHaveGet, new ErrorDesc.Desc("已領取過該福利", string.Empty, DescType.Tips));

            //排行榜獎勵領取

            errorDescErrorCode_CHT.Add(ErrorCode.GetRankRewardFailedNotItem, new ErrorDesc.Desc("領取失敗，您當前沒有獎勵可領", string.Empty, DescType.Tips));
            // Rank reward: nothing to claim (the unnumbered entry above), a generic failure with
            // the same 領取失敗 text as SystemGettingFailed, a cooldown, and success.
            errorDescErrorCode_CHT.Add(ErrorCode.GetRankRewardFailed, new ErrorDesc.Desc("領取失敗", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GetRankRewardFailedCDTime, new ErrorDesc.Desc("領取冷卻時間內，請稍候再試", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GetRankRewardSuccess, new ErrorDesc.Desc("領取獎勵成功", string.Empty, DescType.Tips));

            //靈魂夥伴
            errorDescErrorCode_CHT.Add(ErrorCode.CreateCompanionSuccess, new ErrorDesc.Desc("創建靈魂夥伴隊伍成功", string.Empty, DescType.Tips));
            // The soul companion entries run to CompanionCantCommingFromNotNormalMap. They cover
            // creating, kicking, leaving, dissolving, inviting, joining, companion instances and
            // summoning; entries that name another player use {0} with the token "s".
            errorDescErrorCode_CHT.Add(ErrorCode.CreateCompanionFailed, new ErrorDesc.Desc("創建靈魂夥伴隊伍失敗", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.KickCompanionMemberFailed, new ErrorDesc.Desc("驅逐隊員失敗", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.ExitCompanionUnKnowError, new ErrorDesc.Desc("靈魂夥伴退出時未知錯誤", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.ExitCompanionSuccess, new ErrorDesc.Desc("退出靈魂夥伴隊伍成功", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.ExitCompanionFailed, new ErrorDesc.Desc("退出靈魂夥伴隊伍失敗", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.ExitAllCompanionSuccess, new ErrorDesc.Desc("解散靈魂夥伴隊伍成功", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.ExitAllCompanionFailed, new ErrorDesc.Desc("解散靈魂夥伴隊伍失敗", string.Empty, DescType.Tips));
            // InviteFriendFailed, TargetInKaoLuJoinYouCompanion, TargetAgreeYouInvite and
            // TargetRefuseYouInvite each begin with the invitee's name in {0}, followed by the
            // state of the invitation.
            errorDescErrorCode_CHT.Add(ErrorCode.InviteFriendFailed, new ErrorDesc.Desc("{0} 已擁有一個靈魂夥伴隊伍", "s", DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.TargetInKaoLuJoinYouCompanion, new ErrorDesc.Desc("{0} 正在考慮是否加入靈魂夥伴隊伍", "s", DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.TargetAgreeYouInvite, new ErrorDesc.Desc("{0} 接受了你的靈魂夥伴隊伍邀請", "s", DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.TargetRefuseYouInvite, new ErrorDesc.Desc("{0} 拒絕了你的靈魂夥伴隊伍邀請", "s", DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.JoinCompanionSuccess, new ErrorDesc.Desc("加入成功", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.JoinCompanionFailed, new ErrorDesc.Desc("加入失敗", string.Empty, DescType.Tips));
            // JSCompanionTips and YouBeExitCompanion tell members the companion team was dissolved
            // or that they were expelled.
            errorDescErrorCode_CHT.Add(ErrorCode.JSCompanionTips, new ErrorDesc.Desc("靈魂夥伴隊伍已解散", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.YouBeExitCompanion, new ErrorDesc.Desc("你被驅逐出靈魂夥伴隊伍", string.Empty, DescType.Tips));
            // Companion instance entry checks: not a member, wrong member count, members from
            // different companion teams, leader mismatch, and not in a team.
            errorDescErrorCode_CHT.Add(ErrorCode.CompanionCopyMapNotMember, new ErrorDesc.Desc("你不是靈魂隊伍成員，進入失敗", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.CompanionCopyMapNotMemberNumber, new ErrorDesc.Desc("你所在的隊伍成員數量不滿足靈魂副本進入條件", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.CompanionCopyMapNotMemberOne, new ErrorDesc.Desc("你所在的隊伍成員不是同一個靈魂隊伍成員", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.CompanionCopyMapNotLeader, new ErrorDesc.Desc("你所在的隊伍隊長不是靈魂隊伍的隊長", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.CompanionCopyMapInTeam, new ErrorDesc.Desc("必須是隊伍才能進入靈魂副本", string.Empty, DescType.Tips));
            // Companion invitation failures: friend offline or cross-server, you on their
            // blacklist, and no companion team of your own yet.
            errorDescErrorCode_CHT.Add(ErrorCode.CompanionInivteFriendOffline, new ErrorDesc.Desc("目標好友當前不線上或跨服中，邀請失敗", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.CompanionInivteFriendInBlack, new ErrorDesc.Desc("你在對方黑名單中，邀請失敗", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.CompanionInivteFriendSelfState, new ErrorDesc.Desc("您尚未建立靈魂夥伴隊伍，無法邀請", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.Target_JoinCompanionFailed, new ErrorDesc.Desc("{0} 加入靈魂夥伴隊伍失敗", "s", DescType.Tips));
            // InviteFriendEnterCompanionFailedLvl has a name in {0} and the required level in {1},
            // tokens "s,u". A and 30 give A 等級不足 30，加入靈魂夥伴隊伍失敗.
            errorDescErrorCode_CHT.Add(ErrorCode.InviteFriendEnterCompanionFailedLvl, new ErrorDesc.Desc("{0} 等級不足 {1}，加入靈魂夥伴隊伍失敗", "s,u", DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.CompanionToFriend, new ErrorDesc.Desc("傳送失敗，夥伴當前不線上或跨服中", string.Empty, DescType.Tips));
            // CompanionIscomming and CompanionIsNotcomming name the summoned companion in {0},
            // reporting either on the way or busy.
            errorDescErrorCode_CHT.Add(ErrorCode.CompanionIscomming, new ErrorDesc.Desc("{0}已接收請求，正在前往途中", "s", DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.CompanionIsNotcomming, new ErrorDesc.Desc("{0}正在忙碌，暫未趕來", "s", DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.CompanionInvited, new ErrorDesc.Desc("已向線上靈魂夥伴發出支援消息", string.Empty, DescType.Tips));
            // The last four companion entries enforce normal maps: no summoning from a non-normal
            // map, no transfer to or from one, and a named companion who is not on one cannot
            // come.
            errorDescErrorCode_CHT.Add(ErrorCode.CompanionCantInviteNotNormalMap, new ErrorDesc.Desc("非普通地圖不能發起召喚", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.CompanionCantTransferToNotNormalMap, new ErrorDesc.Desc("目的地不是普通地圖，不能進入", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.CompanionCantTransferFromNotNormalMap, new ErrorDesc.Desc("不在普通地圖，不能傳送", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.CompanionCantCommingFromNotNormalMap, new ErrorDesc.Desc("{0}不在普通地圖，暫未趕來", "s", DescType.Tips));

            //殺戮模式
            errorDescErrorCode_CHT.Add(ErrorCode.KillModePeaceMap, new ErrorDesc.Desc("和平地圖不能切換PK狀態", string.Empty, DescType.Tips));
            // Switching PK state is refused on peace maps (the unnumbered entry above), on
            // activity maps, and during night protection.
            errorDescErrorCode_CHT.Add(ErrorCode.KillModeActivityMap, new ErrorDesc.Desc("活動地圖不能切換PK狀態", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.KillModeNightProtect, new ErrorDesc.Desc("夜間保護模式不能切換PK狀態", string.Empty, DescType.Tips));

            //天賦提升
            errorDescErrorCode_CHT.Add(ErrorCode.TalentLevelMax, new ErrorDesc.Desc("天賦已升至滿級", string.Empty, DescType.Tips));
            // The talent entries cover max level, too little experience, a max-level requirement,
            // and the success and failure of levelling.
            errorDescErrorCode_CHT.Add(ErrorCode.TalentNeedExpNotEnough, new ErrorDesc.Desc("升級天賦的經驗不足", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.TalentLevelIsNotMax, new ErrorDesc.Desc("滿級才能提升天賦PK狀態", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.TalentLevelUpSuccess, new ErrorDesc.Desc("天賦升級成功", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.TalentLevelUpFailed, new ErrorDesc.Desc("天賦升級失敗", string.Empty, DescType.Tips));

            //勇士試煉
            errorDescErrorCode_CHT.Add(ErrorCode.WarriorTrialBagIsAmostFull, new ErrorDesc.Desc("背包格子小於五個，請清理背包再掃蕩", string.Empty, DescType.Tips));
            // WarriorTrialBagIsAmostFull (the unnumbered entry above) states the five-free-slot
            // rule in its text. The rest cover the sweep limit, challenge results, top stage,
            // sweep results and level.
            errorDescErrorCode_CHT.Add(ErrorCode.WarriorTrialCanOnlySweepPass, new ErrorDesc.Desc("已掃蕩到最高可掃蕩關卡！", string.Empty, DescType.Tips));
            // Success, death and timeout are separate challenge results. WarriorTrialFailed
            // further down is a bare failure text without a cause.
            errorDescErrorCode_CHT.Add(ErrorCode.WarriorTrialSuccess, new ErrorDesc.Desc("挑戰成功,請再接再厲", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.WarriorTrialPlayerDead, new ErrorDesc.Desc("挑戰失敗，請繼續提升自己的實力吧", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.WarriorTrialTimeOut, new ErrorDesc.Desc("挑戰時間到，挑戰失敗", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.WarriorTrialMaxMission, new ErrorDesc.Desc("你已經登峰造極啦", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.WarriorTrialSweepSuccess, new ErrorDesc.Desc("掃蕩成功", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.WarriorTrialSweepFailed, new ErrorDesc.Desc("掃蕩失敗", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.WarriorTrialFailed, new ErrorDesc.Desc("挑戰失敗", string.Empty, DescType.Tips));
            // WarriorTrialLevelLimited uses 等級不足, the same text as SkillLevelNotEnough.
            errorDescErrorCode_CHT.Add(ErrorCode.WarriorTrialLevelLimited, new ErrorDesc.Desc("等級不足", string.Empty, DescType.Tips));

            //1v1競技場挑戰
            errorDescErrorCode_CHT.Add(ErrorCode.Ladder1v1_CanntChallengeMonster, new ErrorDesc.Desc("不能反擊占榜首領", string.Empty, DescType.Tips));
            // Ladder1v1_ChallengeSuccess names the challenged player in {0} and tells the
            // challenger to wait for an arena to be assigned.
            errorDescErrorCode_CHT.Add(ErrorCode.Ladder1v1_ChallengeSuccess, new ErrorDesc.Desc("向 {0} 發起挑戰成功，請等待分配比賽場地！", "s", DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.Ladder1v1_YourAlreadyChall, new ErrorDesc.Desc("你已經被其他人挑戰了", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.Ladder1v1_TargetAlreadyChall, new ErrorDesc.Desc("挑戰失敗，對方已經在比賽中", string.Empty, DescType.Tips));
            // Ladder1v1_NoChallengeTimes and Ladder1v1_NoWorShipTimes are separate daily limits
            // for challenges and for worship.
            errorDescErrorCode_CHT.Add(ErrorCode.Ladder1v1_NoChallengeTimes, new ErrorDesc.Desc("今日挑戰次數已經用完", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.Ladder1v1_NoWorShipTimes, new ErrorDesc.Desc("今日膜拜次數已經用完", string.Empty, DescType.Tips));
            // Ladder1v1_WorShipSuccess has the target's name in {0} and merit gained in {1},
            // tokens "s,u". A and 20 give 膜拜 A 成功，獲得功勳: 20.
            errorDescErrorCode_CHT.Add(ErrorCode.Ladder1v1_WorShipSuccess, new ErrorDesc.Desc("膜拜 {0} 成功，獲得功勳: {1}", "s,u", DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.Ladder1v1_WorShipFailed, new ErrorDesc.Desc("膜拜 {0} 失敗", "s", DescType.Tips));
            // Ladder1v1_Prepare_StartTime gives seconds until the fight starts in {0}.
            // Ladder1v1_WorShip_To_You names who worshipped you.
            errorDescErrorCode_CHT.Add(ErrorCode.Ladder1v1_Prepare_StartTime, new ErrorDesc.Desc("{0} 秒後戰鬥開始", "u", DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.Ladder1v1_WorShip_To_You, new ErrorDesc.Desc("{0} 在競技場中對您進行膜拜", "s", DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.Ladder1v1_WorShipFailed_Self, new ErrorDesc.Desc("不能膜拜自己", string.Empty, DescType.Tips));

            //神器系統
            errorDescErrorCode_CHT.Add(ErrorCode.GodWeapon_Unlock_Success, new ErrorDesc.Desc("解鎖神器成功", string.Empty, DescType.Tips));
            // God weapon texts come in success, failure and not-enough-cost groups for unlocking,
            // levelling and skill levelling, plus already unlocked, still locked, and two
            // max-level texts.
            errorDescErrorCode_CHT.Add(ErrorCode.GodWeapon_Unlock_failed, new ErrorDesc.Desc("解鎖神器失敗", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GodWeapon_Unlock_Not_Enough_Item, new ErrorDesc.Desc("解鎖神器所需道具不足", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GodWeapon_Already_Unlock, new ErrorDesc.Desc("神器已經解鎖", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GodWeapon_LevelUp_Success, new ErrorDesc.Desc("神器升級成功", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GodWeapon_LevelUp_Failed, new ErrorDesc.Desc("神器升級失敗", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GodWeapon_LevelUp_Not_Enough_Cost, new ErrorDesc.Desc("神器升級所需消耗不足", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GodWeapon_Is_Lock, new ErrorDesc.Desc("神器還未解鎖", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GodWeapon_Skill_LevelUp_Success, new ErrorDesc.Desc("神器技能升級成功", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GodWeapon_Skill_LevelUp_Failed, new ErrorDesc.Desc("神器技能升級失敗", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GodWeapon_Skill_LevelUp_Not_Enough_Cost, new ErrorDesc.Desc("神器技能升級所需消耗不足", string.Empty, DescType.Tips));
            // GodWeapon_Weapon_Level_Max and GodWeapon_Skill_Level_Max separate the weapon's own
            // top level from its skill's.
            errorDescErrorCode_CHT.Add(ErrorCode.GodWeapon_Weapon_Level_Max, new ErrorDesc.Desc("該神器等級已經提升到最高", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GodWeapon_Skill_Level_Max, new ErrorDesc.Desc("該神器技能等級已經提升到最高", string.Empty, DescType.Tips));

            //護送系統
            errorDescErrorCode_CHT.Add(ErrorCode.Escort_EnterNeedTeam, new ErrorDesc.Desc("多人護送需要組隊才能進入", string.Empty, DescType.Tips));
            // Escort_NoEnoughItem and Escort_NoEnoughDaily separate running out of escort passes
            // from running out of daily escort attempts.
            errorDescErrorCode_CHT.Add(ErrorCode.Escort_NoEnoughItem, new ErrorDesc.Desc("沒有足夠的護送證", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.Escort_NoEnoughDaily, new ErrorDesc.Desc("該護送今日次數已經用完", string.Empty, DescType.Tips));
            // Escort_Already_Solo_Escort and Escort_Already_Team_Escort refuse joining an escort
            // while already in a solo or a team escort.
            errorDescErrorCode_CHT.Add(ErrorCode.Escort_Already_Solo_Escort, new ErrorDesc.Desc("你當前已經參加了單人護送", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.Escort_Already_Team_Escort, new ErrorDesc.Desc("你當前已經參加了多人護送", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.Escort_UnKnow_Error, new ErrorDesc.Desc("參加護送失敗", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.Escort_HaveMorePlayer_Team, new ErrorDesc.Desc("護送人數已經足夠", string.Empty, DescType.Tips));
            // Escort_Wait_alloc_escortmap asks for patience. Escort_apply_Wait_alloc_escortmap two
            // lines down adds that registration succeeded.
            errorDescErrorCode_CHT.Add(ErrorCode.Escort_Wait_alloc_escortmap, new ErrorDesc.Desc("請耐心等待分配護送地圖", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.Escort_activity_nostart, new ErrorDesc.Desc("護送活動未開啟", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.Escort_apply_Wait_alloc_escortmap, new ErrorDesc.Desc("報名成功，請等待分配護送地圖", string.Empty, DescType.Tips));
            // Escort_request_rob_failed's text says the escort task has already ended.
            errorDescErrorCode_CHT.Add(ErrorCode.Escort_request_rob_failed, new ErrorDesc.Desc("該護送任務已經結束", string.Empty, DescType.Tips));
            // Escort_HaveMorePlayer_Rob and Escort_NoEnoughRobItem cover the raiding side: enough
            // raiders, and not enough raid passes.
            errorDescErrorCode_CHT.Add(ErrorCode.Escort_HaveMorePlayer_Rob, new ErrorDesc.Desc("劫掠人數已經足夠", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.Escort_NoEnoughRobItem, new ErrorDesc.Desc("沒有足夠的劫掠憑證", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.Escort_TeamLeaderOpenTeamEscort, new ErrorDesc.Desc("請等待隊長開啟多人護送", string.Empty, DescType.Tips));

            // Escort_EnterLevelLimit gives the required level in {0}, with a space on each side in
            // the text: 25 yields 等級不足 25 ，進入失敗.
            errorDescErrorCode_CHT.Add(ErrorCode.Escort_EnterLevelLimit, new ErrorDesc.Desc("等級不足 {0} ，進入失敗", "u", DescType.Tips));
            // Escort_NoEnoughRobItemWaitLeaveMap tells a player without raid passes that they will
            // be moved out of the escort map after reviving.
            errorDescErrorCode_CHT.Add(ErrorCode.Escort_NoEnoughRobItemWaitLeaveMap, new ErrorDesc.Desc("您沒有足夠的劫掠證，復活成功後將自動傳出護送地圖", string.Empty, DescType.Tips));
	//======================遠征系統=================

            errorDescErrorCode_CHT.Add(ErrorCode.PvePet_Not_Exist, new ErrorDesc.Desc("遠征寵物不存在", string.Empty, DescType.Tips));
            // Expedition entries after the unnumbered missing-pet text: diamonds short for
            // tickets, not open, no pet or monster placed, stamina, duplicate pet, purchase
            // limits, sweep conditions, star count, and purchase success.
            errorDescErrorCode_CHT.Add(ErrorCode.PvePet_Not_Enough_Diamond, new ErrorDesc.Desc("鑽石不足,不夠購買遠征卷", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.PvePet_Not_Open, new ErrorDesc.Desc("遠征副本未開啟", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.PvePet_Not_Battle, new ErrorDesc.Desc("遠征副本沒有放置出戰寵物", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.PvePet_Not_Phys, new ErrorDesc.Desc("遠征副本體力值不夠", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.PvePet_Not_Repeat, new ErrorDesc.Desc("遠征副本放置出戰寵物重複", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.PvePet_Not_BattleMonster, new ErrorDesc.Desc("遠征副本沒有放置出戰怪物", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.PvePet_Not_Purc_Num, new ErrorDesc.Desc("遠征副本購買遠征卷次數不足", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.PvePet_Not_Purc_Diamond, new ErrorDesc.Desc("遠征副本購買遠征卷鑽石不足", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.PvePet_Not_Sweep_Pass, new ErrorDesc.Desc("遠征副本掃蕩未通關", string.Empty, DescType.Tips));
            // PvePet_Not_Sweep_Score writes the three-star sweep requirement into the text as the
            // digit 3.
            errorDescErrorCode_CHT.Add(ErrorCode.PvePet_Not_Sweep_Score, new ErrorDesc.Desc("遠征副本掃蕩未達到3星", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.PvePet_Not_Sweep_Num, new ErrorDesc.Desc("遠征副本掃蕩次數不夠", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.PvePet_Not_Star, new ErrorDesc.Desc("遠征副本領取獎勵星星數量不夠", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.PvePet_Purc_Succ, new ErrorDesc.Desc("遠征卷購買成功", string.Empty, DescType.Tips));
            //盜寶賊
            errorDescErrorCode_CHT.Add(ErrorCode.Goblin_LeftNum, new ErrorDesc.Desc("當前地圖還剩{0}個盜寶賊，大家趕快去剿滅他們！！", "u", DescType.Tips));
            // Goblin_LeftNum (the unnumbered entry above) reports the thieves left on the map in
            // {0}. Goblin_AllDead and Goblin_BossDead are fixed completion notices.
            errorDescErrorCode_CHT.Add(ErrorCode.Goblin_AllDead, new ErrorDesc.Desc("盜寶賊已經被成功剿滅！", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.Goblin_BossDead, new ErrorDesc.Desc("盜寶賊首領已經被成功剿滅！", string.Empty, DescType.Tips));

            // 占卜
            errorDescErrorCode_CHT.Add(ErrorCode.LotteryStarCardCondition, new ErrorDesc.Desc("你當前不滿足占卜核心牌的條件", string.Empty, DescType.Tips));
            // LotterySuccessGetItem names what was won in {0} (token "s"). LotteryGetGold and
            // LotteryGetDiamond give bound amounts in {0} with the token "u".
            errorDescErrorCode_CHT.Add(ErrorCode.LotterySuccessButNoItem, new ErrorDesc.Desc("悲劇,你本次什麼也沒有獲得！", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.LotterySuccessGetItem, new ErrorDesc.Desc("占卜成功，獲得 {0}", "s", DescType.Tips));
            // With 1000 in {0}, LotteryGetGold reads 獲得了 1000 綁定金幣. The diamond entry on the next
            // line has the same shape.
            errorDescErrorCode_CHT.Add(ErrorCode.LotteryGetGold, new ErrorDesc.Desc("獲得了 {0} 綁定金幣", "u", DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.LotteryGetDiamond, new ErrorDesc.Desc("獲得了 {0} 綁定鑽石", "u", DescType.Tips));

            //黑暗之地
            errorDescErrorCode_CHT.Add(ErrorCode.Darkness_EnterCDTime, new ErrorDesc.Desc("請求進入黑暗之地CD中，請稍候再試", string.Empty, DescType.Tips));
            // Darkness entries: entry cooldown (the unnumbered entry above), already queued,
            // joined a floor's queue, top floor, wrong floor, and boss not dead.
            errorDescErrorCode_CHT.Add(ErrorCode.Darkness_WaitAllocInQuenen, new ErrorDesc.Desc("您已經在排隊列表中，請耐心等待系統分配進入", string.Empty, DescType.Tips));
            // Darkness_JoinSuccess puts the floor number in {0}. A value of 3 gives
            // 加入第3層排隊列表成功，請等待系統分配進入.
            errorDescErrorCode_CHT.Add(ErrorCode.Darkness_JoinSuccess, new ErrorDesc.Desc("加入第{0}層排隊列表成功，請等待系統分配進入", "u", DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.Darkness_MaxFloor, new ErrorDesc.Desc("當前已經是黑暗之地最大層了", string.Empty, DescType.Tips));
            // Darkness_TargetMapError gives the only floor the player may enter in {0}.
            errorDescErrorCode_CHT.Add(ErrorCode.Darkness_TargetMapError, new ErrorDesc.Desc("當前只能進入第{0}層", "u", DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.Darkness_BOSSNotDead, new ErrorDesc.Desc("請殺死本層BOSS再進入下一層", string.Empty, DescType.Tips));
            // System_Error_Unknow, a generic system-error text, sits in the middle of the darkness
            // entries. Where it sits has no bearing on its key.
            errorDescErrorCode_CHT.Add(ErrorCode.System_Error_Unknow, new ErrorDesc.Desc("系統錯誤", string.Empty, DescType.Tips));
            // Darkness_ActivityNoStart names the opening weekdays (Tuesday, Thursday, Saturday) as
            // part of the string, not as arguments.
            errorDescErrorCode_CHT.Add(ErrorCode.Darkness_ActivityNoStart, new ErrorDesc.Desc("勢力活動週二、四、六開啟", string.Empty, DescType.Tips));
            // Darkness_PlayerLevel_Low gives the required level in {0}.
            errorDescErrorCode_CHT.Add(ErrorCode.Darkness_PlayerLevel_Low, new ErrorDesc.Desc("等級不足{0} ,不能進入黑暗之地", "u", DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.Darkness_AddPebble_AddMax, new ErrorDesc.Desc("今日增加黑暗硬幣達到上限，增加失敗", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.Darkness_NextPlayerMore_Wait, new ErrorDesc.Desc("下一個場地人數已滿，請等待系統分配進入", string.Empty, DescType.Tips));
            // Darkness_Quenen_Sort_MC gives the floor in {0} and the queue position in {1}, tokens
            // "u,u". Floor 2, position 7 gives 您當前位於第2層進入地圖的第7位.
            errorDescErrorCode_CHT.Add(ErrorCode.Darkness_Quenen_Sort_MC, new ErrorDesc.Desc("您當前位於第{0}層進入地圖的第{1}位", "u,u", DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.Darkness_Not_UseItem, new ErrorDesc.Desc("該道具只能在黑暗之地中使用", string.Empty, DescType.Tips));
            // Darkness_Already_In_Floor and Darkness_Transform_Failed_BOSS each take one floor
            // number in {0}.
            errorDescErrorCode_CHT.Add(ErrorCode.Darkness_Already_In_Floor, new ErrorDesc.Desc("你當前已經在第{0}層中", "u", DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.Darkness_Transform_Failed_BOSS, new ErrorDesc.Desc("第{0}層有BOSS阻擋，傳送失敗", "u", DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.Darkness_Need_Kill_BOSS, new ErrorDesc.Desc("必須殺死本層BOSS才能傳送", string.Empty, DescType.Tips));
            // Darkness_SelectCamp wraps its instruction in full-width quotation marks that are
            // part of the text.
            errorDescErrorCode_CHT.Add(ErrorCode.Darkness_SelectCamp, new ErrorDesc.Desc("請先“選擇勢力”", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.Darkness_SelectCampED, new ErrorDesc.Desc("你已經選擇過勢力了", string.Empty, DescType.Tips));
            // Darkness_JoinCamp names the faction joined in {0} with the token "s".
            errorDescErrorCode_CHT.Add(ErrorCode.Darkness_JoinCamp, new ErrorDesc.Desc("成功加入{0}", "s", DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.Darkness_KillMonsterMax, new ErrorDesc.Desc("今日擊殺精英怪物已達上限，無法獲得黑暗硬幣", string.Empty, DescType.Tips));
            // Darkness_KillMonsterNow reports today's elite kills in {0} and the cap in {1}. With
            // 8 and 10 it gives 你今日已擊殺8個精英，上限10個.
            errorDescErrorCode_CHT.Add(ErrorCode.Darkness_KillMonsterNow, new ErrorDesc.Desc("你今日已擊殺{0}個精英，上限{1}個", "u,u", DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.Darkness_CurMapMonsterNumber, new ErrorDesc.Desc("當前地圖剩餘{0}個精英怪物", "u", DescType.Tips));
            // Darkness_PointReward shows the base reward in {0} and an extra amount in {1}, the
            // extra inside full-width parentheses: 100 and 20 give 戰階基礎獎勵100（額外20）.
            errorDescErrorCode_CHT.Add(ErrorCode.Darkness_PointReward, new ErrorDesc.Desc("戰階基礎獎勵{0}（額外{1}）", "u,u", DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.Darkness_Not_UseItem_SameFloor, new ErrorDesc.Desc("不能重複使用進入同層的傳送卷", string.Empty, DescType.Tips));

            // The lottery limit entries resume after the darkness block: daily cap, free-use
            // cooldown and free count used up, first for the ordinary lottery, then the same three
            // for the fate lottery.
            errorDescErrorCode_CHT.Add(ErrorCode.LotteryGoldLimitCount, new ErrorDesc.Desc("今日普通占卜達到最大次數", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.LotteryGoldFreeRstTime, new ErrorDesc.Desc("普通占卜CD中", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.LotteryGoldFreeLimitCount, new ErrorDesc.Desc("今日免費普通占卜次數已用完", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.LotteryDiamondLimitCount, new ErrorDesc.Desc("今日命運占卜達到最大次數", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.LotteryDiamondFreeRstTime, new ErrorDesc.Desc("免費命運占卜CD中", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.LotteryDiamondFreeLimitCount, new ErrorDesc.Desc("今日免費命運占卜次數已用完", string.Empty, DescType.Tips));

            //骑宠掠夺的提示
            errorDescErrorCode_CHT.Add(ErrorCode.PvpPet_Reel_Max, new ErrorDesc.Desc("掠奪令已達最大值,不能購買", string.Empty, DescType.Tips));
            // Raid ticket purchase: cap reached (the unnumbered entry above), diamonds short, gold
            // short, and success. The entries after it cover choosing a pet, the ticket shortage,
            // and territory state.
            errorDescErrorCode_CHT.Add(ErrorCode.PvpPet_Not_Enough_Diamond, new ErrorDesc.Desc("鑽石不足,無法購買掠奪令", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.PvpPet_Not_Enough_Coin, new ErrorDesc.Desc("金幣不足,無法購買掠奪令", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.PvpPet_Purc_Reel_Succ, new ErrorDesc.Desc("購買掠奪令成功", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.PvpPet_No_Battle_Pet, new ErrorDesc.Desc("請選擇出戰騎寵", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.PvpPet_No_Reel, new ErrorDesc.Desc("掠奪令不足", string.Empty, DescType.Tips));
            // PvpPet_Have_City_Occupy says territory ownership has changed and points the player
            // to the refresh button in the top-right corner.
            errorDescErrorCode_CHT.Add(ErrorCode.PvpPet_Have_City_Occupy, new ErrorDesc.Desc("領地歸屬發生改變,請點擊右上角刷新按鈕", string.Empty, DescType.Tips));
            // PvpPet_Have_Exist's text says the pet does not exist, the same string as
            // PetNotExistError earlier.
            errorDescErrorCode_CHT.Add(ErrorCode.PvpPet_Have_Repeat, new ErrorDesc.Desc("寵物重複出戰", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.PvpPet_Have_Exist, new ErrorDesc.Desc("寵物不存在", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.PvpPet_Have_Occupy, new ErrorDesc.Desc("寵物已佔領其他領地", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.PvpPet_Have_Not_City, new ErrorDesc.Desc("領地不存在", string.Empty, DescType.Tips));
            // PvpPet_Have_Proc_Time gives the remaining protection time in seconds through {0}. A
            // value of 60 gives 領地暫時處於保護中,60秒之後才可被掠奪.
            errorDescErrorCode_CHT.Add(ErrorCode.PvpPet_Have_Proc_Time, new ErrorDesc.Desc("領地暫時處於保護中,{0}秒之後才可被掠奪", "u", DescType.Tips));
            // PvpPet_Have_No_Open names the daily opening window inside the text. The hours are
            // fixed characters, not placeholders.
            errorDescErrorCode_CHT.Add(ErrorCode.PvpPet_Have_No_Open, new ErrorDesc.Desc("活動每日10:00-22:00開啟", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.PvpPet_Have_MySelf, new ErrorDesc.Desc("您已經佔領了該領地", string.Empty, DescType.Tips));

            //軍團爭霸戰
            errorDescErrorCode_CHT.Add(ErrorCode.GuildWar_OnlyVicLeader, new ErrorDesc.Desc("只有副軍團長及以上職位才能參與競價", string.Empty, DescType.Tips));
            // Guild war bidding: a rank requirement (the unnumbered entry above), guild not on the
            // list, bid results, supply requirements, a one-qualification limit, a full list,
            // guild-only entry, and the bidding time window.
            errorDescErrorCode_CHT.Add(ErrorCode.GuildWar_YourGuildNotIn, new ErrorDesc.Desc("你方軍團不在競價列表中", string.Empty, DescType.Tips));
            // GuildWar_CHUJIASuccess shows the current bid in {0}. A bid of 500 gives 成功出價，當前出價為
            // 500.
            errorDescErrorCode_CHT.Add(ErrorCode.GuildWar_CHUJIASuccess, new ErrorDesc.Desc("成功出價，當前出價為 {0}", "u", DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildWar_CHUJIAFailed, new ErrorDesc.Desc("物資不足，出價失敗", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildWar_GuildOneZG, new ErrorDesc.Desc("只能競價1個軍團爭霸資格", string.Empty, DescType.Tips));
            // GuildWar_JingJiaFailed states how many guild supplies the current bid needs, through
            // {0} with the token "u".
            errorDescErrorCode_CHT.Add(ErrorCode.GuildWar_JingJiaFailed, new ErrorDesc.Desc("當前競價需要軍團物資 {0}", "u", DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildWar_JingJiaSuccess, new ErrorDesc.Desc("競價成功", string.Empty, DescType.Tips));
            // GuildWar_JingJiaSuccessQD names the guild that was replaced in {0}.
            errorDescErrorCode_CHT.Add(ErrorCode.GuildWar_JingJiaSuccessQD, new ErrorDesc.Desc("競價成功，取代 {0} 軍團", "s", DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildWar_JingJiaKengMore, new ErrorDesc.Desc("競價列表已滿", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildWar_OnlyGuildJoin, new ErrorDesc.Desc("只有軍團才能參加爭霸", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildWar_NotInTime, new ErrorDesc.Desc("不在競價時間段", string.Empty, DescType.Tips));
            // GuildWar_OnlyGuildAdminJoin sets elite or above as the rank needed to enter, lower
            // than the vice-leader rank needed for bidding.
            errorDescErrorCode_CHT.Add(ErrorCode.GuildWar_OnlyGuildAdminJoin, new ErrorDesc.Desc("只有軍團精英及以上職位才能進入爭霸賽", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildWar_NotStartBattle, new ErrorDesc.Desc("你的軍團不在對戰列表中", string.Empty, DescType.Tips));
            // GuildWar_CannonInCD and GuildWar_UseCannonSuccess both take the cannon's name in {0}
            // with the token "s". Unlike most cooldown texts, this one names what is cooling down.
            errorDescErrorCode_CHT.Add(ErrorCode.GuildWar_CannonInCD, new ErrorDesc.Desc("{0} 正在冷卻CD中", "s", DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildWar_UseCannonSuccess, new ErrorDesc.Desc("使用 {0} 成功！", "s", DescType.Tips));

            //軍團戰技能及福利
            errorDescErrorCode_CHT.Add(ErrorCode.GuildWar_GuildLeaderResearchSkill, new ErrorDesc.Desc("只有副軍團長及以上職位才能研究技能", string.Empty, DescType.Tips));
            // Guild skill research: the rank requirement is the unnumbered entry above, followed
            // by research failure, guild level, guild supplies, and research success.
            errorDescErrorCode_CHT.Add(ErrorCode.GuildWar_GuildSearchFailed, new ErrorDesc.Desc("研究軍團技能失敗", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildWar_GuildLevelNot, new ErrorDesc.Desc("當前軍團等級不足", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildWar_GuildResNot, new ErrorDesc.Desc("當前軍團物資不足", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildWar_GuildSearchSuccess, new ErrorDesc.Desc("研究軍團技能成功", string.Empty, DescType.Tips));
            // GuildWar_GuildSkillStudySuccess adds that the newly learned skill replaces the
            // lower-level effect.
            errorDescErrorCode_CHT.Add(ErrorCode.GuildWar_GuildSkillStudySuccess, new ErrorDesc.Desc("學習軍團技能成功，替換低等級技能效果", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildWar_GuildSkillStudyFailed, new ErrorDesc.Desc("學習軍團技能失敗", string.Empty, DescType.Tips));
            // GuildWar_PrestigeNotEnough and GuildWar_SelfGuildResEnough cover the player's own
            // costs: prestige and guild contribution points.
            errorDescErrorCode_CHT.Add(ErrorCode.GuildWar_PrestigeNotEnough, new ErrorDesc.Desc("聲望值不足", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildWar_SelfGuildResEnough, new ErrorDesc.Desc("軍團貢獻點不足", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildWar_GuildSkillNotYanJiu, new ErrorDesc.Desc("當前等級技能尚未研究", string.Empty, DescType.Tips));
            // Guild perks have buy and claim pairs, each with a success and a failure text.
            errorDescErrorCode_CHT.Add(ErrorCode.GuildWar_BuyGuildBuffFailed, new ErrorDesc.Desc("購買軍團福利失敗", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildWar_BuyGuildBuffSuccess, new ErrorDesc.Desc("購買軍團福利成功", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildWar_GetGuildBuffFailed, new ErrorDesc.Desc("領取軍團福利失敗", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildWar_GetGuildBuffSuccess, new ErrorDesc.Desc("領取軍團福利成功", string.Empty, DescType.Tips));
            // These three texts separate the perk states: already bought by someone, not yet
            // bought today, and already claimed by this player today.
            errorDescErrorCode_CHT.Add(ErrorCode.GuildWar_GuildBuffAlreadyBuy, new ErrorDesc.Desc("該福利已經有人購買了", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildWar_GuildBuffNotBuy, new ErrorDesc.Desc("該福利今日尚未有人購買", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.GuildWar_AlreadyGetGuildBuff, new ErrorDesc.Desc("你今天已經領取過該福利了", string.Empty, DescType.Tips));

            //軍團駐地

            errorDescErrorCode_CHT.Add(ErrorCode.GuildHome_PlayerMoreEnterFailed, new ErrorDesc.Desc("目標軍團駐地人數已滿，進入失敗", string.Empty, DescType.Tips));
            // GuildHome_PlayerEnter is flagged Chat, not Tips, and puts the guild name in {0}
            // between literal angle brackets. The full-station refusal just above is a Tips text.
            errorDescErrorCode_CHT.Add(ErrorCode.GuildHome_PlayerEnter, new ErrorDesc.Desc("您當前位於<{0}>的軍團駐地", "s", DescType.Chat));

            //跨服戰場
            errorDescErrorCode_CHT.Add(ErrorCode.CrosBattle_CurMaxMapLine, new ErrorDesc.Desc("當前跨服戰場線路已滿", string.Empty, DescType.Tips));
            // CrosBattle_AcHasNotOpen and CrosBattle_EnterFailed are the not-open and generic
            // entry failures for the cross-server battlefield.
            errorDescErrorCode_CHT.Add(ErrorCode.CrosBattle_AcHasNotOpen, new ErrorDesc.Desc("當前活動未開放", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.CrosBattle_EnterFailed, new ErrorDesc.Desc("進入跨服戰場失敗", string.Empty, DescType.Tips));
            // CrosBattle_AllocLineBusy asks for a retry later. The unnumbered entry above says
            // every line is full.
            errorDescErrorCode_CHT.Add(ErrorCode.CrosBattle_AllocLineBusy, new ErrorDesc.Desc("分配線路繁忙,請稍後再試", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.CrosBattle_AlreadyCollect, new ErrorDesc.Desc("您當前階段已經拾取過該寶藏，給其他小夥伴留一些吧！", string.Empty, DescType.Tips));
            // CrosBattle_AddRecord reports war merit gained in {0}. A value of 15 gives 獲得戰功:15.
            errorDescErrorCode_CHT.Add(ErrorCode.CrosBattle_AddRecord, new ErrorDesc.Desc("獲得戰功:{0}", "u", DescType.Tips));
            // CrosBattle_AlreadyClose says the cross-server server has closed.
            errorDescErrorCode_CHT.Add(ErrorCode.CrosBattle_AlreadyClose, new ErrorDesc.Desc("跨服伺服器已經關閉", string.Empty, DescType.Tips));

            //錯誤提示
            errorDescErrorCode_CHT.Add(ErrorCode.CrosArenaTeamNull, new ErrorDesc.Desc("當前隊伍不存在成員", string.Empty, DescType.Tips));
            // The cross-server arena entries run to CrosArenaGatherBuff and cover team, room,
            // matching, invitation and entry states. All but the last are fixed texts.
            errorDescErrorCode_CHT.Add(ErrorCode.CrosArenaNotHeader, new ErrorDesc.Desc("對不起！你不是隊長，不能匹配", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.CrosArenaNotReady, new ErrorDesc.Desc("隊友未準備", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.CrosArenaHourseNull, new ErrorDesc.Desc("當前房間不存在", string.Empty, DescType.Tips));
            // CrosArenaPlayerNotOnline and CrosArenaPlayerActiveing refuse players who are offline
            // or already busy in an activity.
            errorDescErrorCode_CHT.Add(ErrorCode.CrosArenaPlayerNotOnline, new ErrorDesc.Desc("當前玩家不再線", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.CrosArenaPlayerActiveing, new ErrorDesc.Desc("當前玩家正在活動中", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.CrosArenaAlreadyStart, new ErrorDesc.Desc("當前房間正在遊戲中", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.CrosArenaAlreadyFull, new ErrorDesc.Desc("當前房間已滿", string.Empty, DescType.Tips));
            // CrosArenaRefuse and CrosArenaReadyFail cover a player declining, and readying before
            // entering the room.
            errorDescErrorCode_CHT.Add(ErrorCode.CrosArenaRefuse, new ErrorDesc.Desc("玩家拒絕參加", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.CrosArenaReadyFail, new ErrorDesc.Desc("玩家未進入房間,不能準備", string.Empty, DescType.Tips));
            // CrosArenaKickFail and CrosArenaNotHeader share the opening apology and the
            // not-leader reason, and differ only in the refused action: kicking or matching.
            errorDescErrorCode_CHT.Add(ErrorCode.CrosArenaKickFail, new ErrorDesc.Desc("對不起！你不是隊長，不能踢出", string.Empty, DescType.Tips));
            // The two timeouts are separate: finding teammates and finding opponents.
            errorDescErrorCode_CHT.Add(ErrorCode.CrosArenaMatchMateTimeOut, new ErrorDesc.Desc("匹配隊友超時", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.CrosArenaMatchTeamTimeOut, new ErrorDesc.Desc("匹配對手超時", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.CrosArenaEnterFailed, new ErrorDesc.Desc("進入跨服競技場失敗", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.CrosArenaAlreadyExist, new ErrorDesc.Desc("你已經在房間中", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.CrosArenaJoinSucc, new ErrorDesc.Desc("已發送邀請給對方", string.Empty, DescType.Tips));
            // CrosArenaAlreadyMatch, CrosArenaMatchIng and CrosArenaHasNoMatch report the room's
            // matching state as already started, in progress, or not matched.
            errorDescErrorCode_CHT.Add(ErrorCode.CrosArenaAlreadyMatch, new ErrorDesc.Desc("房間已經開始匹配", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.CrosArenaAlreadyGame, new ErrorDesc.Desc("玩家處於跨服競技場中", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.CrosArenaMatchIng, new ErrorDesc.Desc("當前房間正在匹配中", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.CrosArenaHasNoMatch, new ErrorDesc.Desc("當前房間未匹配", string.Empty, DescType.Tips));
            // CrosArenaHasCd's text names a specific cannon's cooldown directly, while
            // GuildWar_CannonInCD takes the name as an argument.
            errorDescErrorCode_CHT.Add(ErrorCode.CrosArenaHasCd, new ErrorDesc.Desc("神武大炮CD中", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.CrosArenaHasFull, new ErrorDesc.Desc("跨服競技場人數過多，請稍後再試", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.CrosArenaHasClose, new ErrorDesc.Desc("跨服競技場已經關閉", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.CrosArenaLevelNotEnougth, new ErrorDesc.Desc("邀請玩家等級不足", string.Empty, DescType.Tips));
            // CrosArenaGatherBuff names the buff gained in {0} with the token "s". A name B gives
            // 不錯哦！你獲得B buff.
            errorDescErrorCode_CHT.Add(ErrorCode.CrosArenaGatherBuff, new ErrorDesc.Desc("不錯哦！你獲得{0} buff", "s", DescType.Tips));

            //其他活動
            errorDescErrorCode_CHT.Add(ErrorCode.MiscSysHasNotSign, new ErrorDesc.Desc("已經簽到", string.Empty, DescType.Tips));
            // Sign-in entries: the already-signed text (the unnumbered entry above), diamonds
            // short for a make-up sign-in, missing cumulative reward, not enough sign-ins, and
            // reward already taken.
            errorDescErrorCode_CHT.Add(ErrorCode.MiscSysHasNotCoin, new ErrorDesc.Desc("補簽鑽石不夠", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.MiscSysHasNotExist, new ErrorDesc.Desc("累計簽到獎勵不存在", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.MiscSysHasNotEougth, new ErrorDesc.Desc("累計簽到次數不夠", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.MiscSysHasGetReward, new ErrorDesc.Desc("累計簽到已經領取", string.Empty, DescType.Tips));
            // The two online-reward texts cover a reward already claimed and not enough online
            // time.
            errorDescErrorCode_CHT.Add(ErrorCode.MiscSysOnlineHasGetReward, new ErrorDesc.Desc("線上獎勵已經領取", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.MiscSysOnlineNotEnough, new ErrorDesc.Desc("時間不夠，不能領取", string.Empty, DescType.Tips));
            // PlayerLevelRewardNotEnoughLevel contains the escape sequence \t, so the stored
            // string has a tab character between its two parts.
            errorDescErrorCode_CHT.Add(ErrorCode.PlayerLevelRewardNotEnoughLevel, new ErrorDesc.Desc("等級不足無法領取 \t等級禮包", string.Empty, DescType.Tips));
            // PlayerLevelRewardHadReward refuses claiming the same level pack tier twice.
            errorDescErrorCode_CHT.Add(ErrorCode.PlayerLevelRewardHadReward, new ErrorDesc.Desc("您已領取過該檔獎勵",string.Empty,DescType.Tips));

            //天使投資
            errorDescErrorCode_CHT.Add(ErrorCode.AngelInvestmentBuy_OutOfTime, new ErrorDesc.Desc("天使投資購買活動已結束", string.Empty, DescType.Tips));
            // Angel investment: purchase period over (the unnumbered entry above), already bought,
            // not bought, claimed today, and fully paid out.
            errorDescErrorCode_CHT.Add(ErrorCode.AngelInvestmentBuy_Exist, new ErrorDesc.Desc("已經購買", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.AngelInvestmentGet_NotExist, new ErrorDesc.Desc("還未購買該投資", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.AngelInvestmentGet_NextDay, new ErrorDesc.Desc("今天已經領取該投資", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.AngelInvestmentGet_OutOfNumber, new ErrorDesc.Desc("該投資已經領完", string.Empty, DescType.Tips));

            //提督輔導器
            errorDescErrorCode_CHT.Add(ErrorCode.SevenDayMission_NotCompletion, new ErrorDesc.Desc("該任務尚未完成", string.Empty, DescType.Tips));
            // SevenDayMission_IsFinish is the task-ended text, paired with the not-completed text
            // above.
            errorDescErrorCode_CHT.Add(ErrorCode.SevenDayMission_IsFinish, new ErrorDesc.Desc("該任務已經結束", string.Empty, DescType.Tips));

            //無敵之塔占卜結果
            errorDescErrorCode_CHT.Add(ErrorCode.LotteryForTower_NotEnoughMoney, new ErrorDesc.Desc("NoData", string.Empty, DescType.Tips));

            //BOSS活動
            errorDescErrorCode_CHT.Add(ErrorCode.CnText4BossWaring, new ErrorDesc.Desc("異界首領開始入侵世界，勇士們為了榮譽而戰吧！", string.Empty, DescType.Chat));
            // Most boss-invasion notices here are flagged Chat. CnText4BossLuckerNotice puts the
            // lucky player's name in {0} inside angle brackets, and the item name sits in
            // full-width quotes.
            errorDescErrorCode_CHT.Add(ErrorCode.CnText4BossLuckerNotice, new ErrorDesc.Desc("幸運玩家：勇士<{0}>在與異界首領的交戰中人品爆發意外拾取了“虛空落物”。", "s", DescType.Chat));
            errorDescErrorCode_CHT.Add(ErrorCode.CnText4BossDoingNotice, new ErrorDesc.Desc("異界首領的戰鬥正在進行中，勇士們為了榮譽而戰吧", string.Empty, DescType.Chat));
            // CnText4BossTopOneNotice is flagged Tips while the boss notices around it are Chat.
            // It names the top player in {0}.
            errorDescErrorCode_CHT.Add(ErrorCode.CnText4BossTopOneNotice, new ErrorDesc.Desc("拿第一的玩家：勇士<{0}>驍勇善戰，在與異界首領的對抗中作出了傑出貢獻，故此獎勵“虛空王者寶箱", "s", DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.CnText4BossSuccEndNotice, new ErrorDesc.Desc("勇士們，你們成功擊退了異界首領，世界恢復了和平。", string.Empty, DescType.Chat));
            errorDescErrorCode_CHT.Add(ErrorCode.CnText4BossFailEndNotice, new ErrorDesc.Desc("扭曲的虛空發生了異動，異界的首領暫且退去，世界恢復了往昔的寧靜。", string.Empty, DescType.Chat));
            // CnText4BossScheduleEndNotice writes the 30-second gap before a stronger boss appears
            // into the text. The five-minute and one-minute warnings below carry their minutes as
            // fixed digits in the same way.
            errorDescErrorCode_CHT.Add(ErrorCode.CnText4BossScheduleEndNotice, new ErrorDesc.Desc("勇士們，你們成功擊退了一名異界首領，在30秒後更強大的異界首領將會出現在這個戰場，做好準備吧。", string.Empty, DescType.Chat));
            errorDescErrorCode_CHT.Add(ErrorCode.CnText4BossFiveMinuteNotice, new ErrorDesc.Desc("異界首領將會在5分鐘後入侵，請勇士們做好應戰準備", string.Empty, DescType.Chat));
            errorDescErrorCode_CHT.Add(ErrorCode.CnText4BossOneMinuteNotice, new ErrorDesc.Desc("異界首領將會在1分鐘後入侵，請勇士們做好應戰準備", string.Empty, DescType.Chat));
            // CnText4BossEndNotice says the invasion is over and the map will close after one
            // minute.
            errorDescErrorCode_CHT.Add(ErrorCode.CnText4BossEndNotice, new ErrorDesc.Desc("異界首領入侵活動已結束，地圖即將在1分鐘後關閉", string.Empty, DescType.Chat));

            //盜寶賊活動
            errorDescErrorCode_CHT.Add(ErrorCode.CnTextGoblinWarningNotice, new ErrorDesc.Desc("傳言，世界各處發現了寶圖盜寶賊的蹤跡，3分鐘後將會暴露他們的行蹤！", string.Empty, DescType.Chat));
            // The goblin begin and in-progress notices come in four sizes each, taking one to four
            // map names in {0} to {3}. Each variant's token list has one "s" per placeholder.
            errorDescErrorCode_CHT.Add(ErrorCode.CnTextGoblinBeginNotice1, new ErrorDesc.Desc("傳言，在<{0}>尋覓到了寶圖盜寶賊的蹤跡，消滅他們搶奪他們的寶圖吧。", "s", DescType.Chat));
            errorDescErrorCode_CHT.Add(ErrorCode.CnTextGoblinBeginNotice2, new ErrorDesc.Desc("傳言，在<{0}>與<{1}>尋覓到了寶圖盜寶賊的蹤跡，消滅他們搶奪他們的寶圖吧。", "s,s", DescType.Chat));
            // With maps A, B and C, the three-name text reads 傳言，在<A>
            // <B>與<C>尋覓到了寶圖盜寶賊的蹤跡，消滅他們搶奪他們的寶圖吧。
            errorDescErrorCode_CHT.Add(ErrorCode.CnTextGoblinBeginNotice3, new ErrorDesc.Desc("傳言，在<{0}> <{1}>與<{2}>尋覓到了寶圖盜寶賊的蹤跡，消滅他們搶奪他們的寶圖吧。", "s,s,s", DescType.Chat));
            errorDescErrorCode_CHT.Add(ErrorCode.CnTextGoblinBeginNotice4, new ErrorDesc.Desc("傳言，在<{0}> <{1}> <{2}>與<{3}>尋覓到了寶圖盜寶賊的蹤跡，消滅他們搶奪他們的寶圖吧。", "s,s,s,s", DescType.Chat));
            // The in-progress notices repeat the one-to-four-name pattern, listing the maps where
            // thieves have appeared.
            errorDescErrorCode_CHT.Add(ErrorCode.CnTextGoblinInProcessNotice1, new ErrorDesc.Desc("寶圖盜寶賊活動進行中，盜寶賊已經出現在<{0}>各處。", "s", DescType.Chat));
            errorDescErrorCode_CHT.Add(ErrorCode.CnTextGoblinInProcessNotice2, new ErrorDesc.Desc("寶圖盜寶賊活動進行中，盜寶賊已經出現在<{0}> <{1}>各處。", "s,s", DescType.Chat));
            errorDescErrorCode_CHT.Add(ErrorCode.CnTextGoblinInProcessNotice3, new ErrorDesc.Desc("寶圖盜寶賊活動進行中，盜寶賊已經出現在<{0}> <{1}> <{2}>各處。", "s,s,s", DescType.Chat));
            errorDescErrorCode_CHT.Add(ErrorCode.CnTextGoblinInProcessNotice4, new ErrorDesc.Desc("寶圖盜寶賊活動進行中，盜寶賊已經出現在<{0}> <{1}> <{2}>與<{3}>各處。", "s,s,s,s", DescType.Chat));
            // CnTextGoblinEndNotice and CnTextGoblinBossNotice are fixed Chat notices for the end
            // of the event and the boss appearing.
            errorDescErrorCode_CHT.Add(ErrorCode.CnTextGoblinEndNotice, new ErrorDesc.Desc("盜寶賊們消失了蹤跡，寶圖盜寶賊活動結束！", string.Empty, DescType.Chat));
            errorDescErrorCode_CHT.Add(ErrorCode.CnTextGoblinBossNotice, new ErrorDesc.Desc("盜寶賊首領已出現！！！擊敗他們可獲得“黃金藏寶圖匣子”！！", string.Empty, DescType.Chat));

            //添加靈魂夥伴增益效果文字提示
            errorDescErrorCode_CHT.Add(ErrorCode.CnTextCompanion1, new ErrorDesc.Desc("靈魂夥伴1級增益效果：[00ff00]體質+3%[-]", string.Empty, DescType.Chat));
            // The companion buff texts embed a bracketed markup segment before the effect and [-]
            // after it. These are literal characters in the string, passed along with the Chat
            // message, and the 3% figures are part of the text too.
            errorDescErrorCode_CHT.Add(ErrorCode.CnTextCompanion2, new ErrorDesc.Desc("靈魂夥伴2級增益效果：[00ff00]體質、物理防禦、魔法防禦+3%[-]", string.Empty, DescType.Chat));
            errorDescErrorCode_CHT.Add(ErrorCode.CnTextCompanion3, new ErrorDesc.Desc("靈魂夥伴3級增益效果：[00ff00]體質、物理防禦、魔法防禦、神聖傷害、物理傷害、暗影傷害、元素傷害+3%[-]", string.Empty, DescType.Chat));

            //答題活動完成文字提示
            errorDescErrorCode_CHT.Add(ErrorCode.CnTextAnswerPlayResult, new ErrorDesc.Desc("神秘人，第{0}題，選擇{1}。", "u,s", DescType.Chat));
            // CnTextAnswerRewardFirst and CnTextAnswerRewardLucky give extra experience in {0} and
            // gold in {1}, tokens "u,u". With 500 and 200 the end reads 額外經驗500，金幣200. The triple
            // and double multipliers are written into the text.
            errorDescErrorCode_CHT.Add(ErrorCode.CnTextAnswerRewardFirst, new ErrorDesc.Desc("恭喜你在本輪“幸運選擇題”中獲得搶答王，收益額外獲得3倍。額外經驗{0}，金幣{1}", "u,u", DescType.Chat));
            errorDescErrorCode_CHT.Add(ErrorCode.CnTextAnswerRewardLucky, new ErrorDesc.Desc("恭喜你在本輪“幸運選擇題”中被抽中為幸運玩家，收益額外獲得2倍。額外經驗{0}，金幣{1}", "u,u", DescType.Chat));
            // CnTextAnswerPlayNoStart says the quiz has ended. It is flagged Chat like the other
            // quiz texts.
            errorDescErrorCode_CHT.Add(ErrorCode.CnTextAnswerPlayNoStart, new ErrorDesc.Desc("幸運選擇題活動已經結束", string.Empty, DescType.Chat));

            //野外BOSS擊殺文字提示
            errorDescErrorCode_CHT.Add(ErrorCode.CnTextWildBossDead, new ErrorDesc.Desc("勇士<{0}>成功擊退了野外首領<{1}>，並且獲得了大量的財富！", "s,s", DescType.Chat));

            // CnReuseReNameItem says the rename item has already been used and the rename happens
            // at login. Like the entries after it, it is flagged Tips, not Chat.
            errorDescErrorCode_CHT.Add(ErrorCode.CnReuseReNameItem, new ErrorDesc.Desc("您已經使用了改名道具。請在登錄時,改名喲!", string.Empty, DescType.Tips));

            // Wing upgrades are refused at max level or for lack of gold. CnWingNotOk says wings
            // are not open yet.
            errorDescErrorCode_CHT.Add(ErrorCode.CnWingLevelLimit, new ErrorDesc.Desc("翅膀等級已達上限，不能再升級!", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.CnWingRiseNeedGold, new ErrorDesc.Desc("翅膀升級所需金幣不足，不能升級!", string.Empty, DescType.Tips));
            errorDescErrorCode_CHT.Add(ErrorCode.CnWingNotOk, new ErrorDesc.Desc("翅膀暫未開啟!", string.Empty, DescType.Tips));

            // CnHolidayActiveNotBeenTime is the last Add. The method returns nothing, so the
            // filled table is its only effect.
            errorDescErrorCode_CHT.Add(ErrorCode.CnHolidayActiveNotBeenTime, new ErrorDesc.Desc("沒有到活動時間", string.Empty, DescType.Tips));

        }

    }
}
