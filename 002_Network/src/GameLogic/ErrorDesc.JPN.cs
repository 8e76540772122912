/*
 * Fills a Japanese lookup table, errorDescErrorCode_JPN, that pairs each ErrorCode with the text
 * and display kind to use for it, through one Add call per code inside the private static method
 * InitErrorCode_JPN. Each value is an ErrorDesc.Desc built from three arguments: a message
 * template, a comma-separated list of argument codes, and a DescType. Templates with parameters
 * mark slots as {0}, {1} and so on, and in each entry here the code list has one item per marker,
 * in marker order; entries without markers pass string.Empty. The table holds success notices and
 * broadcast texts as well as failures, so what may be added is not limited to errors.
 */
namespace GameLogic
{
	public partial class ErrorDesc
	{
        /// <summary>
        /// Adds the entries in source order and returns nothing; its whole effect is the state left
        /// in errorDescErrorCode_JPN. It reads no input, so each run produces the same set of
        /// pairs. Each line is a separate Add on one shared static table, so running this a second
        /// time on the same table would add the same ErrorCode keys again; it should run once per
        /// table. To add a message, append one Add with an ErrorCode not yet used here, a template,
        /// a code list matching its markers, and a DescType.
        /// </summary>
        private static void InitErrorCode_JPN()
        {
            // The success code is the only entry in this method registered with
            // DescType.HideOnlyNewLine; the other entries use Tips, Hide, Chat or the BroadC|Line
            // combination. Its template is the plain text OK and its code list is string.Empty, so
            // it takes no arguments. Because OK has an entry of its own, a caller that passes any
            // result code through this table finds text for success as well as for failures.
            errorDescErrorCode_JPN.Add(ErrorCode.OK, new ErrorDesc.Desc("OK", string.Empty, ErrorDesc.DescType.HideOnlyNewLine ));
            // The first map-transfer messages say the target way point, and then the target map,
            // could not be found, and call it a property error. When a template holds no {n}
            // marker, as here, the second argument stays string.Empty, because each code in that
            // list answers one marker and an extra code would describe a slot that the text does
            // not have.
            errorDescErrorCode_JPN.Add(ErrorCode.SystemChangeMapNoWayPt, new ErrorDesc.Desc("マップ転送の目標地点が見つかりません。プロパティエラー。", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.SystemChangeMapNoMap, new ErrorDesc.Desc("マップ転送の目標マップが見つかりません。プロパティエラー。", string.Empty, ErrorDesc.DescType.Tips ));
            // A generic map-change failure and a map-configuration error. Neither text names the
            // map involved; showing it would need a {0} marker in the template and a matching code
            // in the second argument, added together, or the one-code-per-marker pairing kept by
            // the rest of the table breaks.
            errorDescErrorCode_JPN.Add(ErrorCode.SystemChangeMapFailed, new ErrorDesc.Desc("マップ切り替え失敗", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.SystemErrorMapCfg, new ErrorDesc.Desc("マップ設定エラー", string.Empty, ErrorDesc.DescType.Tips ));
            // SystemPlayerCoupleBack is registered with a text saying the sending went through,
            // and it uses the Tips kind like the failures around it. DescType does not follow from
            // whether a message reports success or failure: both share Tips here, so a display
            // choice that depends on the outcome cannot be read from DescType alone for these
            // codes.
            errorDescErrorCode_JPN.Add(ErrorCode.SystemPlayerCoupleBack, new ErrorDesc.Desc("送信しました。", string.Empty, ErrorDesc.DescType.Tips ));
            // The text gives the condition that blocked the transfer: the player is dead or in
            // combat. SystemDeadChangeSceneFailed and SystemBitMapPlaneChangeSceneFailed further
            // down describe related blocks with their own texts; each ErrorCode owns its own
            // string, so rewording this one leaves those unchanged.
            errorDescErrorCode_JPN.Add(ErrorCode.SystemChangeMapFailedPlayerDeadOrBattle, new ErrorDesc.Desc("死亡或いは戦闘状態時は転送できません。", string.Empty, ErrorDesc.DescType.Tips));
            // SystemWarning is the only entry here whose DescType joins two values with the
            // bitwise OR operator, BroadC|Line, so DescType is used as a set of flags at least for
            // this entry. Code that inspects the kind must test single flags rather than compare
            // for equality: a comparison with BroadC alone does not match a value that also has
            // Line set.
            errorDescErrorCode_JPN.Add(ErrorCode.SystemWarning, new ErrorDesc.Desc("歩きスマホに気をつけて。", string.Empty,ErrorDesc.DescType.BroadC|ErrorDesc.DescType.Line));


            // Cooldown for map transfer, then a gold shortage. The gold text 金貨不足です。 is repeated
            // word for word for TradeGold, SkillMoneyNotEnough and PvpPet_Not_Enough_Coin further
            // down; those are separate literals under separate keys, so a wording change has to be
            // made in each place where the same meaning is wanted.
            errorDescErrorCode_JPN.Add(ErrorCode.SystemTransferMapCD, new ErrorDesc.Desc("マップ転送冷却中", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.SystemNotEnoughMoney, new ErrorDesc.Desc("金貨不足です。", string.Empty, ErrorDesc.DescType.Tips));
            // Gathering failure and success are two keys with paired texts. Success results live
            // in the same table as failures and use the same Tips kind, so only the ErrorCode
            // tells them apart, never the DescType.
            errorDescErrorCode_JPN.Add(ErrorCode.SystemGatherFailed, new ErrorDesc.Desc("採集失敗", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.SystemGatherSuccess, new ErrorDesc.Desc("採集成功", string.Empty, ErrorDesc.DescType.Tips));
        
        
            // Claim success and claim failure. The same two texts appear again for
            // GuildReward_Success and GuildReward_Failed, and the failure text once more for
            // GetRankRewardFailed; each is an independent literal, so changing one leaves the
            // others as they are.
            errorDescErrorCode_JPN.Add(ErrorCode.SystemGettingSuccess, new ErrorDesc.Desc("受取成功", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.SystemGettingFailed, new ErrorDesc.Desc("受取失敗", string.Empty, ErrorDesc.DescType.Tips ));
            // Three reasons a scene change is refused: being inside a stage, being dead, and
            // asking for the map the player is already on. The caller that chooses the ErrorCode
            // decides which explanation the player reads; none takes arguments, so no map name
            // appears in any of them.
            errorDescErrorCode_JPN.Add(ErrorCode.SystemBitMapPlaneChangeSceneFailed, new ErrorDesc.Desc("ステージ中はマップ切替ができません。", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.SystemDeadChangeSceneFailed, new ErrorDesc.Desc("死亡状態中はマップ切替ができません。", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.SystemTheSameMapChangeSceneFailed, new ErrorDesc.Desc("同じマップのため、マップ切替ができません。", string.Empty, ErrorDesc.DescType.Tips ));


            // Two more specific claim failures, nothing available to claim and a prompt to buy
            // first; they extend SystemGettingFailed with a reason and take no arguments.
            errorDescErrorCode_JPN.Add(ErrorCode.SystemGettingFailed4NoneGet, new ErrorDesc.Desc("受け取り可能なものがありません。", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.SystemGettingFailed4NeedBuy, new ErrorDesc.Desc("購入して下さい。", string.Empty, ErrorDesc.DescType.Tips ));

            // Character management: a logged-in character cannot be deleted, then invalid name,
            // career and camp values and a failed creation. None of these templates shows which
            // value was wrong, since each has no {n} marker and an empty code list.
            errorDescErrorCode_JPN.Add(ErrorCode.RoleLoginCannotDelete, new ErrorDesc.Desc("キャラクターはログインしています。削除できません。", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.RoleInvalidName, new ErrorDesc.Desc("キャラクター名称エラー", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.RoleInvalidCareer, new ErrorDesc.Desc("キャラクター職業エラー", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.RoleInvalidCamp, new ErrorDesc.Desc("キャラクター陣営エラー", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.RoleCreateFailed, new ErrorDesc.Desc("キャラクター作成エラー", string.Empty, ErrorDesc.DescType.Tips ));
            // Duplicate name, rename failure and the character-count limit. RoleNumOutOfRange
            // leaves the limit out of its text; showing the number would take a {0} marker plus
            // one code, the way count messages such as GuildDonateSuccess use u.
            errorDescErrorCode_JPN.Add(ErrorCode.RoleCreateNameExist, new ErrorDesc.Desc("すでに存在するキャラクター名称です。", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.RoleChangeNamefailed, new ErrorDesc.Desc("改名失敗", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.RoleNumOutOfRange, new ErrorDesc.Desc("キャラクター作成数が上限を超えています。", string.Empty, ErrorDesc.DescType.Tips ));


            // Skill-use refusals for an unknown skill, an unlearned skill, a combo error, the
            // shared cooldown, the skill's own cooldown and a lack of MP. The two cooldown texts
            // differ, 公共冷却中 for the shared one and スキル冷却中 for the skill's own, so the ErrorCode
            // passed in selects which one the player reads.
            errorDescErrorCode_JPN.Add(ErrorCode.UseSkillErrorSkill, new ErrorDesc.Desc("このスキルはありません。", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.UseSkillErrorNotLearn, new ErrorDesc.Desc("このスキルは未習得です。", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.UseSkillErrorCombo, new ErrorDesc.Desc("連撃スキルエラー", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.UseSkillErrorGlobalCD, new ErrorDesc.Desc("公共冷却中", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.UseSkillErrorCD, new ErrorDesc.Desc("スキル冷却中", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.UseSkillErrorNoMp, new ErrorDesc.Desc("MP不足", string.Empty, ErrorDesc.DescType.Tips ));
            // Energy shortage and no remaining uses. Both are plain Tips without arguments, so the
            // remaining count is not shown, unlike BagItemUseDailyCountLimit further down, which
            // fills the cap and the remainder into {0} and {1}.
            errorDescErrorCode_JPN.Add(ErrorCode.UseSkillErrorNoEnergy, new ErrorDesc.Desc("エネルギー不足です。", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.UseSkillErrorNoUseCounter, new ErrorDesc.Desc("回数がなくなりました。", string.Empty, ErrorDesc.DescType.Tips ));


            // No target found. This starts the target checks; the next three entries stand apart
            // from almost all others in the table by using DescType.Hide and carrying a code = {0}
            // detail in the text.
            errorDescErrorCode_JPN.Add(ErrorCode.UseSkillErrorNoTarget, new ErrorDesc.Desc("目標未発見", string.Empty, ErrorDesc.DescType.Tips ));
            // Target dead, target camp and invalid target use DescType.Hide and the single code l,
            // which fills the one {0} after code =. The leading space in each template belongs to
            // the string and stays in formatted output; keep it when editing so the three stay
            // alike. Filled by .NET composite formatting with the value 12, this one reads " 敵死亡:
            // code = 12".
            errorDescErrorCode_JPN.Add(ErrorCode.UseSkillErrorTargetDead, new ErrorDesc.Desc(" 敵死亡: code = {0}", "l", ErrorDesc.DescType.Hide));
            errorDescErrorCode_JPN.Add(ErrorCode.UseSkillErrorTargetCamp, new ErrorDesc.Desc(" 敵陣営: code = {0}", "l", ErrorDesc.DescType.Hide ));
            errorDescErrorCode_JPN.Add(ErrorCode.UseSkillErrorTarget, new ErrorDesc.Desc(" 目標無効: code = {0}", "l", ErrorDesc.DescType.Hide));
            // The target cannot be attacked in its present state; this is a Tips entry with no
            // arguments, unlike the three Hide entries just above it.
            errorDescErrorCode_JPN.Add(ErrorCode.UseSkillErrorTargetStatus, new ErrorDesc.Desc("目標に攻撃できません。", string.Empty, ErrorDesc.DescType.Tips));
            // Out-of-range refusal with three slots filled in order from the code list l,f,f: {0}
            // after code =, {1} after x =, {2} after y =. Worked case with composite formatting
            // and the values 7, 1.5 and 2.25: the text becomes " 範囲外: code = 7 x = 1.5 y = 2.25".
            // Adding or removing a marker needs the same change to the code list, or slots and
            // codes no longer line up.
            errorDescErrorCode_JPN.Add(ErrorCode.UseSkillErrorTargetDist, new ErrorDesc.Desc(" 範囲外: code = {0} x = {1} y = {2}", "l,f,f", ErrorDesc.DescType.Tips));


            // Skill target search error, non-main skill and weapon requirement. The weapon text
            // names no weapon, because the template takes no argument.
            errorDescErrorCode_JPN.Add(ErrorCode.UseSkillErrorSearchType, new ErrorDesc.Desc("スキル目標検索エラー", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.UseSkillErrorNotActive, new ErrorDesc.Desc("非メインスキル", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.UseSkillErrorNoMatchWeapon, new ErrorDesc.Desc("必要武器", string.Empty, ErrorDesc.DescType.Tips ));
            // Casting blocked by state: magic skills cannot fire, casting is blocked in this
            // state, and skill use is blocked by action state. The dash entry that follows lists
            // transformation, dizziness and freezing inside its parentheses; that list is literal
            // text and does not follow any change in the game's state rules.
            errorDescErrorCode_JPN.Add(ErrorCode.UseSkillErrorNoRelease, new ErrorDesc.Desc("魔法系スキルは発動できません。", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.UseSkillErrorNoMagic, new ErrorDesc.Desc("この状態で発動できません。", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.UseSkillErrorActionState, new ErrorDesc.Desc("この状態でスキル発動できません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.UseDashSkillErrorInStatus, new ErrorDesc.Desc("この状態では瞬間移動できません。(変形、めまい、凍結を含む)", string.Empty, ErrorDesc.DescType.Tips));
            // Dash-skill cooldown, energy and range refusals, each under its own key. They
            // parallel UseSkillErrorCD, UseSkillErrorNoEnergy and UseSkillErrorTargetDist above
            // but are fixed texts: the dash range message reports no coordinates, where
            // UseSkillErrorTargetDist fills three values.
            errorDescErrorCode_JPN.Add(ErrorCode.UseDashSkillErrorInCD, new ErrorDesc.Desc("スライドスキルは冷却中です。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.UseDashSkillErrorNoPhys, new ErrorDesc.Desc("スライドスキルはエネルギー不足です。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.UseDashSkillErrorDist, new ErrorDesc.Desc("スライドスキルは範囲外です。", string.Empty, ErrorDesc.DescType.Tips));
            // A skill cannot be used on a weakened target, and a transformed-form skill cannot be
            // used outside the transformed state.
            errorDescErrorCode_JPN.Add(ErrorCode.UseSkillErrorBlur, new ErrorDesc.Desc("虚弱状態の目標にスキルは使用できません。", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.UseSkillErrorTranSkill, new ErrorDesc.Desc("変身状態でないと変身後のスキルは使えません。", string.Empty, ErrorDesc.DescType.Tips ));

            // Skill level-up refusals: already at maximum, character level too low, materials
            // short, and a skill that cannot be raised. The required level is not inserted into
            // the text, so the player learns that a condition failed but not by how much.
            errorDescErrorCode_JPN.Add(ErrorCode.UseSkillErrorUpMax, new ErrorDesc.Desc("最大レベルです。", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.UseSkillErrorUpPlayer, new ErrorDesc.Desc("キャラクターLv条件を満たしていません。", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.UseSkillErrorUpMaterial, new ErrorDesc.Desc("材料が不足しています。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.UseSkillErrorNotUp, new ErrorDesc.Desc("このスキルはレベルアップできません。", string.Empty, ErrorDesc.DescType.Tips ));


            // Shop purchase results. BuyItemErrorNone is registered with the purchase-success text
            // 購入成功, so this key produces a success message; the other keys give the quantity
            // limit, lack of funds, a full bag and an item the shop does not carry. The same
            // success text is also used by TradeSuccess and MallBuy_Succ.
            errorDescErrorCode_JPN.Add(ErrorCode.BuyItemErrorNone, new ErrorDesc.Desc("購入成功", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.BuyItemErrorNumberLimit, new ErrorDesc.Desc("購入数量制限", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.BuyItemErrorNoWealth, new ErrorDesc.Desc("購入財産不足です。", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.BuyItemErrorNoEmptyBag, new ErrorDesc.Desc("バッグがいっぱいです。", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.BuyItemErrorNoThisItem, new ErrorDesc.Desc("商店にこのアイテムがありません。", string.Empty, ErrorDesc.DescType.Tips ));


            // Trading-house messages: unknown error, not enough gold or diamonds, already ordered,
            // item gone, buying from oneself, player missing, a price of zero and the quantity
            // cap. TradeSellMoneyZero tells the player to set a value above zero; the text only
            // states that rule and enforces nothing.
            errorDescErrorCode_JPN.Add(ErrorCode.TradeError, new ErrorDesc.Desc("交易商未知エラー", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.TradeGold, new ErrorDesc.Desc("金貨不足です。", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.TradeDiamond, new ErrorDesc.Desc("ダイヤ不足です。", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.TradeHave, new ErrorDesc.Desc("注文済みです。", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.TradeDown, new ErrorDesc.Desc("アイテムはすでになくなりました。", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.TradeNotPutSelf, new ErrorDesc.Desc("自身で購入できません。", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.TradePlayerNotExist, new ErrorDesc.Desc("指定のプレイヤーが存在しません。", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.TradeSellMoneyZero, new ErrorDesc.Desc("0以上で設定してください。", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.TradeSellMax, new ErrorDesc.Desc("数量上限です。", string.Empty, ErrorDesc.DescType.Tips ));

            // Rate limit, unsellable item, item already sold, own item, failed order deletion, and
            // success notices for buying, listing and delisting. TradeSelf here and
            // TradeNotPutSelf above both refuse trading with oneself, under different keys and
            // wording.
            errorDescErrorCode_JPN.Add(ErrorCode.TradeCDTime, new ErrorDesc.Desc("操作間隔が短すぎます。しばらくお待ちください。", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.TradeNotSell, new ErrorDesc.Desc("このアイテムは販売できません。", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.TradeSelled, new ErrorDesc.Desc("このアイテムは売却済みです。", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.TradeSelf, new ErrorDesc.Desc("自身のアイテムは購入できません。", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.TradeDelFailed, new ErrorDesc.Desc("注文削除エラー", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.TradeSuccess, new ErrorDesc.Desc("購入成功", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.TradePutSucc, new ErrorDesc.Desc("出品成功", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.TradeDownSucc, new ErrorDesc.Desc("出品停止成功", string.Empty, ErrorDesc.DescType.Tips ));
            // Splitting a stack for listing is refused; with no argument, the stack size is not
            // shown.
            errorDescErrorCode_JPN.Add(ErrorCode.TradeNonSupportSplitTemp, new ErrorDesc.Desc("アイテムの分割出品はできません。", string.Empty, ErrorDesc.DescType.Tips ));


            // Mail failures: sending, collecting attachments, own inbox full, recipient inbox
            // full, sender blocked, level requirement, target missing and item-info query failure.
            // YourLevelIsTooLower does not name the required level, so any number the player needs
            // has to come from a source other than this text.
            errorDescErrorCode_JPN.Add(ErrorCode.MailSendFailed, new ErrorDesc.Desc("メール送信エラー", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.GetMailAttachmentFailed, new ErrorDesc.Desc("添付受取エラー", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.YourMailMorer, new ErrorDesc.Desc("メールボックスがいっぱいです。", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.TargetInboxFull, new ErrorDesc.Desc("相手のメールボックスがいっぱいのため送信できません。", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.InYourBlackFriend, new ErrorDesc.Desc("ブロックのユーザにメール送信できません。", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.YourLevelIsTooLower, new ErrorDesc.Desc("レベルの条件を満たしていません。", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.MailTargetNouFound, new ErrorDesc.Desc("目標が存在しません。", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.QueryItemTipsFailed, new ErrorDesc.Desc("アイテム情報確認エラー", string.Empty, ErrorDesc.DescType.Tips ));
            // Trading with a blacklisted player is refused. It sits among the mail entries but
            // carries the Trade prefix; where an Add call sits in this method has no effect on the
            // key the entry is stored under.
            errorDescErrorCode_JPN.Add(ErrorCode.TradeCannotSellToBlackList, new ErrorDesc.Desc("ブラックリストとは取引できません。", string.Empty, ErrorDesc.DescType.Tips));

            // Chat refusals: cooldown, receiver offline or on the shared server, message too long,
            // chatting with oneself, being blocked, a chat ban period and a horn use limit. None
            // of the limits or durations is filled in, since these templates have no markers.
            errorDescErrorCode_JPN.Add(ErrorCode.ChatErrorCDTime, new ErrorDesc.Desc("チャット冷却中", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.ChatErrorReceiverOffLine, new ErrorDesc.Desc("相手がオフライン或いは共通サーバにいます。", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.ChatErrorMsgTooLong, new ErrorDesc.Desc("情報が長過ぎます。", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.ChatErrorNoSelf, new ErrorDesc.Desc("自身とはチャットできません。", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.ChatErrorInBlack, new ErrorDesc.Desc("相手のブロックに入っています。", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.ChatErrorDenyChatTime, new ErrorDesc.Desc("チャット発言禁止時間", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.ChatErrorHornLimit, new ErrorDesc.Desc("スピーカー使用回数制限", string.Empty, ErrorDesc.DescType.Tips ));
            // World chat is gated by a main quest: the single code s fills {0} inside the square
            // brackets, so the value 第三章 gives メイン[第三章]任務クリアで世界チャットが利用可能. The next entry states
            // the daily chat cap and that raising the rank level lifts it; that statement is
            // literal text.
            errorDescErrorCode_JPN.Add(ErrorCode.ChatErrorTaskNosubmit, new ErrorDesc.Desc("メイン[{0}]任務クリアで世界チャットが利用可能", "s", ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.ChatErrorDailyCount, new ErrorDesc.Desc("今日のチャット回数が上限。爵位Lvアップで制限が解除されます。", string.Empty, ErrorDesc.DescType.Tips));


            // Skill learning and upgrade outcomes: upgrade and learning success, career mismatch,
            // gold short, level too low and maximum level. SkillMaxLevelLimited here and
            // UseSkillErrorUpMax above both report a maximum, with different wording under
            // different keys.
            errorDescErrorCode_JPN.Add(ErrorCode.SkillUpgradedOK, new ErrorDesc.Desc("スキルレベルアップ成功", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.SkillLearnedOK, new ErrorDesc.Desc("スキル習得成功", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.SkillCareerNotMatch, new ErrorDesc.Desc("スキル与プレイヤー職業不符", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.SkillMoneyNotEnough, new ErrorDesc.Desc("金貨不足です。", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.SkillLevelNotEnough, new ErrorDesc.Desc("レベル不足", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.SkillMaxLevelLimited, new ErrorDesc.Desc("スキルLvが最大です。", string.Empty, ErrorDesc.DescType.Tips ));


            // Friend-list outcomes: add succeeded, target offline or on the shared server or
            // absent, already a friend, target on the block list, adding oneself, deletion success
            // and failure, search cooldown and friend offline. Each refusal has its own key, so a
            // new reason needs a new entry rather than a change to an existing text.
            errorDescErrorCode_JPN.Add(ErrorCode.FriendAddOK, new ErrorDesc.Desc("フレンド登録成功", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.FriendAddOffline, new ErrorDesc.Desc("相手がオフライン或いは共通サーバにいるか存在しません。", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.FriendAddRedo, new ErrorDesc.Desc("すでにフレンド登録済みです。", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.FriendAddInBlackList, new ErrorDesc.Desc("ブロックに名前が存在します。", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.FriendAddNoSelf, new ErrorDesc.Desc("自身をフレンド登録できません", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.FriendDelOK, new ErrorDesc.Desc("フレンド削除成功", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.FriendDelFail, new ErrorDesc.Desc("フレンド削除エラー", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.FriendFindCDTime, new ErrorDesc.Desc("フレンド検索冷却中", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.FriendOffline, new ErrorDesc.Desc("フレンドがオフライン或いは共通サーバにいます。", string.Empty, ErrorDesc.DescType.Tips ));
            // Daily affection limit, then the affection gain notice. FriendAddLoveSucc takes two
            // values in order from s,i: {0} inside the angle brackets and {1} after the plus sign.
            // With PlayerA and 5 the text reads <PlayerA>との親密度+5. This is the only entry in the
            // table whose code list uses i.
            errorDescErrorCode_JPN.Add(ErrorCode.FriendLoveTodayAlreadyAdd, new ErrorDesc.Desc("毎日1回", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.FriendAddLoveSucc, new ErrorDesc.Desc("<{0}>との親密度+{1}", "s,i", ErrorDesc.DescType.Tips ));
            // Adding fails because the friend list or the block list is full, and an affection
            // attempt fails because the other player has not added the caller as a friend.
            errorDescErrorCode_JPN.Add(ErrorCode.FriendAddFailedFull, new ErrorDesc.Desc("登録失敗。フレンドがいっぱいです。", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.FriendAddFailedBlackFull, new ErrorDesc.Desc("登録失敗。ブロックがいっぱいです。", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.FriendAddLoveFailedNotFriend, new ErrorDesc.Desc("相手がフレンド登録していません。", string.Empty, ErrorDesc.DescType.Tips ));

            // Party refusals and notices: leader or invitee offline, target already in a party,
            // caller already in a party when applying, party full, invitation declined or
            // accepted, and leader-only actions. TeamOwnSideHasOverOne starts with a parenthesised
            // note about applying to join; it is part of the stored text and is shown with it.
            errorDescErrorCode_JPN.Add(ErrorCode.TeamLeaderOffline, new ErrorDesc.Desc("隊長がログアウト或いは共通サーバにいます。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.TeamInvitorOffline, new ErrorDesc.Desc("相手がログアウト或いは共通サーバにいます。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.TeamOppositeHasOverOne, new ErrorDesc.Desc("相手はすでにパーティに参加してます。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.TeamOwnSideHasOverOne, new ErrorDesc.Desc("（入隊申請時）すでにパーティに所属しています。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.TeamMatesLimited, new ErrorDesc.Desc("パーティ人数がいっぱいです。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.TeamDisagreeInvitation, new ErrorDesc.Desc("相手が招待を断りました。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.TeamAgreeInvitation, new ErrorDesc.Desc("相手が招待されました。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.TeamNotLeader, new ErrorDesc.Desc("隊長のみパーティの操作が行えます。", string.Empty, ErrorDesc.DescType.Tips ));
            // Duplicate invite and request, party dissolved, kicked out, request sent, member not
            // found and a generic operation error. TeamRequestSendOut and BattleLearnSendOut
            // further down hold the same text, リクエストを送信しました。, as separate literals.
            errorDescErrorCode_JPN.Add(ErrorCode.TeamMateInviteRepeat, new ErrorDesc.Desc("すでにパーティメンバーです。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.TeamMateRequestRepeat, new ErrorDesc.Desc("すでにパーティーに参加してます。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.TeamDissolved, new ErrorDesc.Desc("パーティが解散しました。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.TeamKickOut, new ErrorDesc.Desc("パーティから追放されました。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.TeamRequestSendOut, new ErrorDesc.Desc("リクエストを送信しました。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.TeamMateNotInMembers, new ErrorDesc.Desc("相手がパーティにいません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.TeamErrorOperate, new ErrorDesc.Desc("パーティ操作エラー", string.Empty, ErrorDesc.DescType.Tips ));
            
            // Guild creation notice with two string slots from s,s, {0} first and {1} second in
            // text order. Worked case: PlayerA and Dawn give " プレイヤー PlayerA が軍団 Dawn を設立しました。"
            // with the leading space. GuildCreateFailedLevel below writes the level 30 into its
            // literal; this code ties that number to no setting.
            errorDescErrorCode_JPN.Add(ErrorCode.GuildCreateSuccess, new ErrorDesc.Desc(" プレイヤー {0} が軍団 {1} を設立しました。", "s,s", ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildCreateFailed, new ErrorDesc.Desc("軍団設立エラー", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildCreateFailedLevel, new ErrorDesc.Desc("プレイヤーLv30で軍団設立が可能。", string.Empty, ErrorDesc.DescType.Tips ));
            // Creation refusals for unmet conditions, name rules and a name already taken, then
            // disband, leader change, notice edit and position change results.
            // GuildCreateFailedGold speaks of unmet conditions in general rather than of gold, so
            // the key carries more detail than the wording.
            errorDescErrorCode_JPN.Add(ErrorCode.GuildCreateFailedGold, new ErrorDesc.Desc("軍団の設立条件を満たしていません。", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildCreateFailedName, new ErrorDesc.Desc("軍団名称が軍団の設立条件を満たしていません。", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildCreateFailedRepeatName, new ErrorDesc.Desc("軍団名称がすでに使用済みです。", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildDeleteFailed, new ErrorDesc.Desc("軍団解散エラー", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildDeleteSuccess, new ErrorDesc.Desc("軍団は解散しました。", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildChangeLeaderSucc, new ErrorDesc.Desc("軍団長交代成功", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildChangeLeaderFailed, new ErrorDesc.Desc("軍団長交代エラー", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildChangeNoticeSucc, new ErrorDesc.Desc("軍団告知の修正成功", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildChangeNoticeFailed, new ErrorDesc.Desc("軍団告知の修正失敗", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildPowerLevelChange, new ErrorDesc.Desc("軍団の職位が変更されました。", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildSetPowerLevelSucc, new ErrorDesc.Desc("軍団職位の設定成功", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildSetPowerLevelFailed, new ErrorDesc.Desc("軍団職位の設定エラー", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildBeKick, new ErrorDesc.Desc("軍団から追放されました。", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildExitSucc, new ErrorDesc.Desc("軍団から脱退しました。", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildExitFailed, new ErrorDesc.Desc("軍団脱退エラー", string.Empty, ErrorDesc.DescType.Tips ));
            // Join and recruitment notices each take one name through the code s. Their templates
            // begin with two spaces before {0}; the padding is part of the stored text and
            // survives formatting, so keep or remove it across the whole group to keep these
            // messages alike. Worked case: GuildAddSucc with Dawn gives two spaces, then Dawn
            // 軍団に加入成功.
            errorDescErrorCode_JPN.Add(ErrorCode.GuildAddSucc, new ErrorDesc.Desc("  {0} 軍団に加入成功", "s", ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildAddFailed, new ErrorDesc.Desc("  {0} 軍団に加入失敗", "s", ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildRequestAddFailed, new ErrorDesc.Desc("軍団加入の申請送信エラー", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildRequestAddSucc, new ErrorDesc.Desc("軍団加入の申請を送信しました。", string.Empty, ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildRecruitRefuse, new ErrorDesc.Desc("  {0} が軍団募集を拒否しました。", "s", ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildRecruitAgree, new ErrorDesc.Desc("  {0} が軍団募集に同意しました。", "s", ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildRecruitJoinFailed, new ErrorDesc.Desc("  {0} が軍団加入に失敗しました。", "s", ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildRecruitTargetHaveGuild, new ErrorDesc.Desc("  {0} は軍団に加入済みです。募集失敗。", "s", ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildDealJoinGuildSuccess, new ErrorDesc.Desc("  {0} が軍団加入成功。", "s", ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildDealJoinGuildFailed, new ErrorDesc.Desc("  {0} が軍団加入失敗。", "s", ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildOtherJoinGuildSuccess, new ErrorDesc.Desc("  {0} が軍団に加入しました。", "s", ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildOtherExitGuildSuccess, new ErrorDesc.Desc("  {0} が軍団から脱退しました。", "s", ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildKickGuildMemberSuccess, new ErrorDesc.Desc("  {0} を追放成功。", "s", ErrorDesc.DescType.Tips ));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildKickGuildMemberFailed, new ErrorDesc.Desc("  {0} を追放失敗。", "s", ErrorDesc.DescType.Tips ));
            // Not in a party and not in a guild; the two sit side by side although their keys use
            // different prefixes.
            errorDescErrorCode_JPN.Add(ErrorCode.TeamNotJoin, new ErrorDesc.Desc("パーティに加入していません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildNotJoin, new ErrorDesc.Desc("軍団に加入していません。", string.Empty, ErrorDesc.DescType.Tips));
            // Donation results put the remaining daily allowance into {0} from the single code u.
            // Worked case: a remainder of 300 gives 寄付成功。本日の残り上限：300 on success and the same
            // figure after 寄付失敗 on failure. GuildDonateSuccess2 is a second success key whose text
            // has no figure, for reporting success without one.
            errorDescErrorCode_JPN.Add(ErrorCode.GuildDonateFailed, new ErrorDesc.Desc("寄付失敗。本日の残り上限：{0}", "u", ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildDonateSuccess, new ErrorDesc.Desc("寄付成功。本日の残り上限：{0}", "u", ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildDonateSuccess2, new ErrorDesc.Desc("寄付成功", string.Empty, ErrorDesc.DescType.Tips));



            // Leadership cannot be handed to a member who is logged out or on the shared server;
            // leaving the party succeeded.
            errorDescErrorCode_JPN.Add(ErrorCode.TeamGiveLeaderToOffLine, new ErrorDesc.Desc("隊長権限をログアウト或いは共通サーバにいるメンバーに渡せません。",string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.TeamLeaveSuccess, new ErrorDesc.Desc("パーティを脱退しました。", string.Empty, ErrorDesc.DescType.Tips));

            // Guild league refusals: no guild, guild level too low, leader and deputy only, too
            // many entrants, resource point lost, outside the application window, duplicate
            // application and already a winner this week. GuildBattle_LevelLow puts the level into
            // {0} from u; with 5 it reads 5 レベル以下の軍団は軍団リーグに参加できません。
            errorDescErrorCode_JPN.Add(ErrorCode.GuildBattle_NoGuild, new ErrorDesc.Desc("軍団がないため、軍団リーグ戦に参加できません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildBattle_LevelLow, new ErrorDesc.Desc("{0} レベル以下の軍団は軍団リーグに参加できません。", "u", ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildBattle_PowerLvelLow, new ErrorDesc.Desc("軍団長と副団長のみ申請可能", string.Empty,  ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildBattle_EnterBattleMore, new ErrorDesc.Desc("戦場に参加するメンバーが多すぎます。", string.Empty,  ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildBattle_SourceLose, new ErrorDesc.Desc("資源地を失いました！", string.Empty, ErrorDesc.DescType.Tips));       
            errorDescErrorCode_JPN.Add(ErrorCode.GuildBattle_NotInTime, new ErrorDesc.Desc("申請時間外です。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildBattle_ApplyRepeat, new ErrorDesc.Desc("軍団リーグ戦に参加申請済みです。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildBattle_HaveGuildHome, new ErrorDesc.Desc("今週の軍団リーグ戦に勝利しました。再度参加はできません。", string.Empty, ErrorDesc.DescType.Tips));
            // Application success and the open and close announcements. GuildBattle_ApplyStart
            // puts one string from s at the very start, before リーグ戦, and the rest tells leaders to
            // apply from the league screen.
            errorDescErrorCode_JPN.Add(ErrorCode.GuildBattle_ApplySuccess, new ErrorDesc.Desc("軍団リーグ戦に申請しました。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildBattle_ApplyStart, new ErrorDesc.Desc("{0} リーグ戦の申請が解禁。参加希望の軍団長は軍団リーグ画面から申請してください！", "s", ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildBattle_ApplyEnd, new ErrorDesc.Desc("軍団リーグ戦の申請が終了。", string.Empty, ErrorDesc.DescType.Tips));


            // Quick-party messages: a quest level limit blocks sending quick-party info, an
            // application notice, and joining a party. TeamEnterTeam puts one string into {0}
            // before のパーティ; with PlayerA it reads " PlayerAのパーティに参加しました。" with the leading space.
            errorDescErrorCode_JPN.Add(ErrorCode.TeamQuickTeamLevelLimit, new ErrorDesc.Desc("クエストレベル制限のため、簡易パーティ情報が送信できません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.TeamQuickTeamCD, new ErrorDesc.Desc("即席パーティーの申請を出しました。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.TeamEnterTeam, new ErrorDesc.Desc(" {0}のパーティに参加しました。", "s", ErrorDesc.DescType.Tips));
            // Guild league battlefield entry refusals: no guild, entry closed now, not a listed
            // member, and unmet guild conditions. Each keeps its own key so the player sees the
            // specific reason.
            errorDescErrorCode_JPN.Add(ErrorCode.GuildBattle_EnterBattleFailed, new ErrorDesc.Desc("軍団がないため戦場に入れません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildBattle_NowCanotEnterBattle, new ErrorDesc.Desc("現在、軍団リーグ戦の戦場に入れません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildBattle_EnterBattleNotMember, new ErrorDesc.Desc("今回の軍団リーグ戦のメンバーではないため、戦場に入れません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildBattle_EnterBattlePowerLow, new ErrorDesc.Desc("軍団の条件を満たしていません。", string.Empty, ErrorDesc.DescType.Tips));
            
            // Quick party started, a quest level limit blocks joining, the league field is chosen
            // from the guild screen, someone joined with the name in {0} from s, and only the
            // leader can set up a quick party.
            errorDescErrorCode_JPN.Add(ErrorCode.TeamQuickTeamStart, new ErrorDesc.Desc("簡易パーティ成功", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.TeamQuickTeamEnterLevelLimit, new ErrorDesc.Desc("クエストレベル制限のため、パーティに加入できません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildBattle_AppointNpcEnterBattle, new ErrorDesc.Desc("軍団画面からリーグ戦戦場を選択", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.TeamSomeBodyEnterTeam, new ErrorDesc.Desc(" {0}がパーティに参加しました。", "s", ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.TeamOnlyLeaderCanStartTeam, new ErrorDesc.Desc("隊長のみが簡易パーティの設定を行えます。", string.Empty, ErrorDesc.DescType.Tips));
            // Guild rename results and rules. GuildChangeGuildNameLong puts a character count into
            // {0} from u; with 2 the text asks for a name of 2 or more characters. Renaming is
            // limited to the leader, as GuildChangeGuildNameLeader states.
            errorDescErrorCode_JPN.Add(ErrorCode.GuildChangeGuildNameFailed, new ErrorDesc.Desc("軍団名の修正失敗", string.Empty,  ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildChangeGuildNameSuccess, new ErrorDesc.Desc("軍団名を修正しました。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildChangeGuildNameLong, new ErrorDesc.Desc("軍団名は {0} 文字以上で入力してください。", "u",ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildChangeGuildNameLeader, new ErrorDesc.Desc("軍団長のみ軍団名の変更が可能。", string.Empty, ErrorDesc.DescType.Tips));

            // Join cooldowns for the caller and for the target guild, then supply contributions.
            // GuildContrionSuccess puts the amount added into {0} from u; with 50 it reads 軍団物資 50
            // 増加. GuildContrionToMax says the daily cap is reached without naming the cap.
            errorDescErrorCode_JPN.Add(ErrorCode.GuildRequestGuildCDTime, new ErrorDesc.Desc("軍団加入冷却中。しばらくお待ちください。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildRequestGuildCDTime_Target, new ErrorDesc.Desc("相手の軍団が冷却中です。募集に失敗しました。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildContrionFailed, new ErrorDesc.Desc("軍団物資エラー。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildContrionToMax, new ErrorDesc.Desc("本日、軍団物資貢献が上限になりました。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildContrionSuccess, new ErrorDesc.Desc("軍団物資 {0} 増加", "u", ErrorDesc.DescType.Tips));
            // No party is available for quick join; the text suggests forming a party and
            // recruiting.
            errorDescErrorCode_JPN.Add(ErrorCode.QuickJionTeamNotFound, new ErrorDesc.Desc("パーティがありません。パーティを組んでメンバーを募集しましょう。", string.Empty,  ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.Guild_FuNotOpen, new ErrorDesc.Desc("0", string.Empty,  ErrorDesc.DescType.Tips));
            // Guild home reward rule: the top-ten limit is written into the literal, so a rule
            // change made outside this text does not change what the player reads. The summon
            // cooldown puts the seconds left into {0} from u; with 45 it reads 召喚冷却中、残り45秒.
            errorDescErrorCode_JPN.Add(ErrorCode.GuildHome_Reward_Get_Failed, new ErrorDesc.Desc("軍団戦力上位10位の軍団が毎日給付受取可能", string.Empty,  ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildHome_SummonMonsterCD, new ErrorDesc.Desc("召喚冷却中、残り{0}秒", "u", ErrorDesc.DescType.Tips));
            // Target guild missing, guild task accept failure, and guild reward outcomes: already
            // claimed, conditions not met, failure and success.
            errorDescErrorCode_JPN.Add(ErrorCode.Guild_TargetNotExist, new ErrorDesc.Desc("軍団が存在しません", string.Empty,  ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildTask_AcceptFailed, new ErrorDesc.Desc("軍団任務受け取り失敗", string.Empty,  ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildReward_GetRepeat, new ErrorDesc.Desc("受取済み", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildReward_PlayerLevelLow, new ErrorDesc.Desc("受け取り条件未達成", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildReward_Failed, new ErrorDesc.Desc("受取失敗", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildReward_Success, new ErrorDesc.Desc("受取成功", string.Empty, ErrorDesc.DescType.Tips));
            // Disband notice, task abandon cooldown with seconds in {0}, and collection and attack
            // limits that allow only the caller's own guild's objects; the patrol and scout pairs
            // differ only in the parenthesised task name. GuildTask_HX_TaoPao counts down in {0};
            // with 10 it reads 10秒後に幻影が逃走します.
            errorDescErrorCode_JPN.Add(ErrorCode.GuildHome_JieShan, new ErrorDesc.Desc("軍団は解散しました", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildHome_GiveUpTaskCD, new ErrorDesc.Desc("任務放棄冷却中、残り{0}秒", "u", ErrorDesc.DescType.Tips)); 
            errorDescErrorCode_JPN.Add(ErrorCode.GuildTask_Collect_Self, new ErrorDesc.Desc("自分の軍団物品のみ採取可能(巡回任務)", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildTask_Collect_Target, new ErrorDesc.Desc("自分の軍団物品のみ採取可能(偵察任務)", string.Empty,  ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildTask_KillMonster_Self, new ErrorDesc.Desc("自分の軍団の対象のみ攻撃可能(巡回任務)", string.Empty,  ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildTask_KillMonster_Target, new ErrorDesc.Desc("自分の軍団の対象のみ攻撃可能(偵察任務)", string.Empty,  ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildTask_HX_TaoPao, new ErrorDesc.Desc("{0}秒後に幻影が逃走します", "u", ErrorDesc.DescType.Tips));
            // Impeaching the leader: only deputies or elites may act, no impeachment exists, one
            // already exists, it expired, supporting one's own, support cap reached, supporting
            // the same one twice, and impeachment not possible now.
            errorDescErrorCode_JPN.Add(ErrorCode.GuildImpeach_OnlySomeOne_Op, new ErrorDesc.Desc("副団長または精鋭のみ操作可能。", string.Empty,  ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildImpeach_NoExist, new ErrorDesc.Desc("告発なし", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildImpeach_Exist, new ErrorDesc.Desc("誰かが告発しました", string.Empty,  ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildImpeach_Timeout, new ErrorDesc.Desc("告発期限切れ", string.Empty,  ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildImpeach_SupportSelf, new ErrorDesc.Desc("自分の告発を支持できません", string.Empty,  ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildImpeach_SupportMax, new ErrorDesc.Desc("支持上限に達しました", string.Empty,  ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildImpeach_AlreadySupport, new ErrorDesc.Desc("同じ告発は支持できません", string.Empty,  ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildImpeach_CantOp, new ErrorDesc.Desc("現在団長告発不可能", string.Empty,  ErrorDesc.DescType.Tips));
            // Joining a party is blocked while the caller, or the invited player, is in a solo
            // quest; the invitation has expired. The last entry refuses a claim because there is
            // no opposing guild.
            errorDescErrorCode_JPN.Add(ErrorCode.TeamFail4meInCopy, new ErrorDesc.Desc("ソロクエスト中、加入できません。", string.Empty,  ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.TeamFail4RoleInCopy, new ErrorDesc.Desc("招待プレイヤーはソロクエスト中のため、加入できません。", string.Empty,  ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.TeamFail4UrlFailed, new ErrorDesc.Desc("招待期限切れ", string.Empty,  ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildHome_JieShan_NotExist, new ErrorDesc.Desc("敵対軍団がないため、受取できません。", string.Empty,  ErrorDesc.DescType.Tips));

        
        
            // Bag and equipment caps, bag expansion failures for money and level, failure to add
            // goods, career and level mismatches when equipping, and success notices for
            // dismantling and resource exchange. BagOpenNewSlotFailed_NoMoney's text only says
            // expansion failed; the money reason lives in the key, not in the wording.
            errorDescErrorCode_JPN.Add(ErrorCode.BagSlotOverConfigMax, new ErrorDesc.Desc("バッグはこれ以上拡張できません。", string.Empty,  ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BagEquipEnLevelOverConfigMaxLevel, new ErrorDesc.Desc("装備の強化Lvが最大です。", string.Empty,  ErrorDesc.DescType.Tips));

            errorDescErrorCode_JPN.Add(ErrorCode.BagOpenNewSlotFailed_NoMoney, new ErrorDesc.Desc("バッグの拡張失敗。", string.Empty,  ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BagOpenNewSlotFailed_LevelLimit, new ErrorDesc.Desc("バッグの拡張失敗。レベルが足りません。", string.Empty,  ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BagAddGoodsToBagFailed, new ErrorDesc.Desc("アイテム増加失敗。", string.Empty,  ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BagEquipOnClassNotMeet, new ErrorDesc.Desc("職業が一致しません。", string.Empty,  ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BagEquipOnPlayerLevelNotMeet, new ErrorDesc.Desc("プレイヤーレベル条件を満たしていません。", string.Empty,  ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BagEquipResolveSuccess, new ErrorDesc.Desc("分解成功", string.Empty,  ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BagResourceExchangeSuccess, new ErrorDesc.Desc("資源の交換成功", string.Empty,  ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BagResourceExchangeFailed, new ErrorDesc.Desc("交換失敗", string.Empty,  ErrorDesc.DescType.Tips));

            // Sort-complete notices for item bag, equipment bag, item storage, equipment storage,
            // gem bag and gem storage: six keys and six literals, one per container. A new
            // container needs its own key and entry; no text here is built from another.
            errorDescErrorCode_JPN.Add(ErrorCode.BagSortItemBagComplete, new ErrorDesc.Desc("アイテムバッグの整理完了", string.Empty,  ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BagSortEquipBagComplete, new ErrorDesc.Desc("装備バッグの整理完了", string.Empty,  ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BagSortItemStorageComplete, new ErrorDesc.Desc("アイテム倉庫の整理完了", string.Empty,  ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BagSortEquipStorageComplete, new ErrorDesc.Desc("装備倉庫の整理完了", string.Empty,  ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BagSortGemBagComplete, new ErrorDesc.Desc("宝石バッのグ整理完了", string.Empty,  ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BagSortGemStorageComplete, new ErrorDesc.Desc("宝石倉庫の整理完了", string.Empty,  ErrorDesc.DescType.Tips));

            // Item use refusals: cooldown, unusable item, level limit and career limit.
            // BagItemUseDailyCountLimit takes two values in order from u,u, the daily cap into {0}
            // and the remaining uses into {1}. Worked case: cap 5 and remainder 0 give 使用失敗、本日使用上限
            // 5 回、残り 0 回.
            errorDescErrorCode_JPN.Add(ErrorCode.BagItemUseInCD, new ErrorDesc.Desc("アイテム使用冷却中", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BagItemNotUse, new ErrorDesc.Desc("アイテムが使用できません。", string.Empty,  ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BagItemUseLevelLimit, new ErrorDesc.Desc("アイテム使用Lv制限", string.Empty,  ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BagItemUseCareerLimit, new ErrorDesc.Desc("アイテム使用職業制限", string.Empty,  ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BagItemUseDailyCountLimit, new ErrorDesc.Desc("使用失敗、本日使用上限 {0} 回、残り {1} 回", "u,u",  ErrorDesc.DescType.Tips));
            // Gem merging needs equal levels; merge failure; equipment cannot be swapped in
            // combat; dismantling is limited to grade B and above, a grade fixed in the text; gem
            // types differ; dismantling failed for lack of gold; that gem type is already
            // socketed; not enough items to consume.
            errorDescErrorCode_JPN.Add(ErrorCode.BagSortGemLevelNotSame, new ErrorDesc.Desc("宝石レベルが一致しません。", string.Empty,  ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BagSortGemUpgradeMakeFailed, new ErrorDesc.Desc("合成失敗", string.Empty,  ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BagSortEquipChangeError, new ErrorDesc.Desc("戦闘中は装備の交換ができません。", string.Empty,  ErrorDesc.DescType.Tips));

            errorDescErrorCode_JPN.Add(ErrorCode.BagEquipResolveQualityError, new ErrorDesc.Desc("B級以上の装備の分解が可能", string.Empty,  ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BagSortGemTypeNotSame, new ErrorDesc.Desc("宝石の種類が一致しません。", string.Empty,  ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BagEquipResolvefailed, new ErrorDesc.Desc("分解失敗。金貨が足りません。", string.Empty,  ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BagSortGemTypeOnFull, new ErrorDesc.Desc("この種類の宝石は装着済みです。", string.Empty,  ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BagOpenItemConsumeFailed, new ErrorDesc.Desc("アイテムの使用数量が足りません。", string.Empty,  ErrorDesc.DescType.Tips));
            // Rank reputation gained, with the amount in {0} from u; with 20 it reads " 20の爵位名声獲得"
            // with the leading space. The next entries report recasting shortages of gold, general
            // materials and special materials.
            errorDescErrorCode_JPN.Add(ErrorCode.BagGainVipReputation, new ErrorDesc.Desc(" {0}の爵位名声獲得", "u",  ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BagEquipRecastGoldNotEnough, new ErrorDesc.Desc("装備強化の金貨不足です。", string.Empty,  ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BagEquipRecastGeneralMaterialNotEnough, new ErrorDesc.Desc("装備強化の普通素材不足です。", string.Empty,  ErrorDesc.DescType.Tips));

            errorDescErrorCode_JPN.Add(ErrorCode.BagEquipRecastUnusualMaterialNotEnough, new ErrorDesc.Desc("装備強化の特殊素材不足です。", string.Empty,  ErrorDesc.DescType.Tips));
            // Recast and refine refusals: the property cannot be recast, the property to replace
            // is absent, no matching property, no refine slot, gold or materials short, refine at
            // maximum, and honor value short. None of these names the amounts involved.
            errorDescErrorCode_JPN.Add(ErrorCode.BagEquipPropNotRecast, new ErrorDesc.Desc("装備ステータスは鋳造できません。", string.Empty,  ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BagEquipPropNotExist, new ErrorDesc.Desc("装備強化で入れ替えるステータスが存在しません。", string.Empty,  ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BagEquipPropNotRelace, new ErrorDesc.Desc("対応するステータスがありません。", string.Empty,  ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BagEquipRefineTypeNotExist, new ErrorDesc.Desc("装備の鍛錬部位がありません。", string.Empty,  ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BagEquipRefineGoldNotEnough, new ErrorDesc.Desc("部位鍛錬の金貨不足です。", string.Empty,  ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BagEquipRefineMaterialNotEnougth, new ErrorDesc.Desc("部位鍛錬の素材不足です。", string.Empty,  ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BagEquipRefineHasMax, new ErrorDesc.Desc("部位鍛錬は最大レベルです。", string.Empty,  ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BagEquipHonorNotEnougth, new ErrorDesc.Desc("栄誉値が足りません。", string.Empty,  ErrorDesc.DescType.Tips));
            
            // Honor at maximum, experience item already active, title dictionary full, effect
            // already owned, honor gold short, title owned, experience capped, limited gear owned,
            // refine level capped by character level. BagItemUseDailyCountSuccess mirrors the
            // limit message with 使用成功 and the same u,u slots: cap 5 and remainder 3 give
            // 使用成功、本日使用上限 5 回、残り 3 回.
            errorDescErrorCode_JPN.Add(ErrorCode.BagEquipHonorHasMax, new ErrorDesc.Desc("装備の栄誉は最大レベルです。", string.Empty,  ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BagItemUseExpInDan, new ErrorDesc.Desc("使用失敗。すでにアイテムを使用済みです。", string.Empty,  ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BagTitleWordIsFull, new ErrorDesc.Desc("辞書がいっぱいです。", string.Empty,  ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BagTitleEffectExist, new ErrorDesc.Desc("すでに特殊効果を持っています。", string.Empty,  ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BagEquipHonorCoinNotEnougth, new ErrorDesc.Desc("装備栄誉の金貨不足です。", string.Empty,  ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BagTitleWordExist, new ErrorDesc.Desc("この称号は取得済みです。", string.Empty,  ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BagItemExpInMax, new ErrorDesc.Desc("使用失敗。経験値が最大値です。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BagItemNotNeedUse, new ErrorDesc.Desc("この限定装備すでに取得済みです。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BagEquipNotPlayerLevel, new ErrorDesc.Desc("部位鍛錬LvはキャラクターLvを超えられません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BagItemUseDailyCountSuccess, new ErrorDesc.Desc("使用成功、本日使用上限 {0} 回、残り {1} 回", "u,u", ErrorDesc.DescType.Tips));

            // Resource exchange failures by career, payment, count cap and level, then equipment
            // star-up refusals. The star-up entry asks the player to raise character level; none
            // of these shows the required values.
            errorDescErrorCode_JPN.Add(ErrorCode.BagResourceExchangeFailedCareer, new ErrorDesc.Desc("交換失敗。本職業は交換できません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BagResourceExchangeFailedCanPay, new ErrorDesc.Desc("交換失敗。交換する財産不足です。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BagResourceExchangeFailedLimit, new ErrorDesc.Desc("交換失敗。回数上限です。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BagResourceExchangeFailedLevel, new ErrorDesc.Desc("交換失敗。レベルが足りません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BagEquipStarLvNotOverPlayer, new ErrorDesc.Desc("キャラクターLvを上げてください。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BagEquipStarMaterialNotEnougth, new ErrorDesc.Desc("装備進化素材不足です。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BagEquipStarCoinNotEnougth, new ErrorDesc.Desc("装備進化金貨不足です。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BagEquipStarMaxLevel, new ErrorDesc.Desc("装備進化が最大ランクです。", string.Empty, ErrorDesc.DescType.Tips));
            // Item target and map restrictions, an item that need not be used, a fashion price
            // change that asks the player to retry, and growth-set unlock success and
            // already-unlocked.
            errorDescErrorCode_JPN.Add(ErrorCode.BagUseItemButErrorTarget, new ErrorDesc.Desc("使用失敗。他プレイヤーのみに使用可能。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BagUseItemOnlyNormalMap, new ErrorDesc.Desc("使用失敗。通常マップのみ使用可能。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BagUseItemKvFailed, new ErrorDesc.Desc("使用する必要はありません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.FashionPriceExpire, new ErrorDesc.Desc("限定装備の価額が変動しました。もう一度お試しください。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BuyItem4GrowUpOK, new ErrorDesc.Desc("成長セット解禁成功", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BuyItem4GrowUpNot, new ErrorDesc.Desc("成長セット解禁済み", string.Empty, ErrorDesc.DescType.Tips));

            // Pet battle state, cooldown, skill type, locked skills and skill reset shortages.
            // PetNotExistError, PetMountNotExist and PvpPet_Have_Exist further down carry the same
            // text, 魔獣が存在しません。, under separate keys.
            errorDescErrorCode_JPN.Add(ErrorCode.PetHasBattle, new ErrorDesc.Desc("魔獣出撃済み", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.PetHasNotCD, new ErrorDesc.Desc("魔獣冷却時間未到達", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.PetSkillTypeError, new ErrorDesc.Desc("魔獣スキル種類エラー", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.PetSkillUnLock, new ErrorDesc.Desc("魔獣スキル未解禁", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.PetSkillCastCoinNotEnough, new ErrorDesc.Desc("魔獣スキルリセットの金貨不足です。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.PetSkillCastMaterialNotEnough, new ErrorDesc.Desc("魔獣スキルリセットの素材不足です。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.PetSkillCastError, new ErrorDesc.Desc("魔獣スキルリセットエラー", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.PetSkillReplaceError, new ErrorDesc.Desc("魔獣スキル入替エラー", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.PetNotExistError, new ErrorDesc.Desc("魔獣が存在しません。", string.Empty, ErrorDesc.DescType.Tips));
            // Pet evolution shortages and error, ownership, mounting in combat, a sleeping pet,
            // switching in combat and maximum evolution. Each condition keeps its own key so the
            // caller can report the exact block.
            errorDescErrorCode_JPN.Add(ErrorCode.PetUpStarCoinNotEnough, new ErrorDesc.Desc("魔獣進化の金貨不足です。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.PetUpStarMaterialNotEnough, new ErrorDesc.Desc("魔獣レベルアップの素材不足です。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.PetUpStarError, new ErrorDesc.Desc("魔獣進化エラー", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.PetHasExistError, new ErrorDesc.Desc("魔獣はすでに所有しています。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.PetMountNotExist, new ErrorDesc.Desc("魔獣が存在しません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.PetMountHasBattle, new ErrorDesc.Desc("戦闘状態中は魔獣に乗れません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.PetMountHasSleep, new ErrorDesc.Desc("魔獣は休眠状態です。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.PetMountNotSwitch, new ErrorDesc.Desc("戦闘状態中は、魔獣の切替ができません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.PetUpStarMaxLevel, new ErrorDesc.Desc("魔獣の進化が最大レベルです。", string.Empty, ErrorDesc.DescType.Tips));
            // Pet equipment enhancement and naming rules: duplicate name, invalid characters, too
            // short and too long. The length bounds are not in the text, since these templates
            // take no arguments.
            errorDescErrorCode_JPN.Add(ErrorCode.PetEquipStrNotExist, new ErrorDesc.Desc("魔獣装備の強化が存在しません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.PetEquipStrMaterialNotEnough, new ErrorDesc.Desc("魔獣装備強化の素材不足です。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.PetEquipStrMaxLv, new ErrorDesc.Desc("魔獣装備強化の最大レベルです。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.PetNameIsName, new ErrorDesc.Desc("魔獣名が重複しています。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.PetNameIsNotValidate, new ErrorDesc.Desc("魔獣名に使用できない文字が含まれています。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.PetNameLenNotEnough, new ErrorDesc.Desc("魔獣名が短すぎます。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.PetNameLenOutMax, new ErrorDesc.Desc("魔獣名が長過ぎます。", string.Empty, ErrorDesc.DescType.Tips));
            // Pet summon and recall state, assisting in battle and its cancellation, rename
            // materials, assist cap, rebirth materials and cap, attribute-raise materials, order
            // and gold, already mounted, expired pet, and limited pets that cannot be reborn or
            // evolved.
            errorDescErrorCode_JPN.Add(ErrorCode.PetHasShow, new ErrorDesc.Desc("魔獣は召喚済みです。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.PetHasHide, new ErrorDesc.Desc("魔獣は回収済みです。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.PetMountHasNotShow, new ErrorDesc.Desc("魔獣を召喚していません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.PetMountHasAssistBattle, new ErrorDesc.Desc("魔獣は参戦済みです。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.PetMountHasCancelAssistBattle, new ErrorDesc.Desc("魔獣の参戦取り消し。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.PetNameMaterialNotEnough, new ErrorDesc.Desc("魔獣改名の素材不足です。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.PetAssistBattleMax, new ErrorDesc.Desc("これ以上参戦できません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.PetRawMaterialNotEnough, new ErrorDesc.Desc("魔獣転生の素材不足です。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.PetRawMaxLevel, new ErrorDesc.Desc("魔獣転生の最大レベルです。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.PetAttaMaterialNotEnough, new ErrorDesc.Desc("魔獣ステータスアップの素材不足です。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.PetAttaNotAdd, new ErrorDesc.Desc("先に魔獣ステータスをアップしてください。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.PetAttaCoinNotEnough, new ErrorDesc.Desc("魔獣ステータスアップの金貨不足です。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.PetMountHasOnMount, new ErrorDesc.Desc("すでに魔獣に乗っています。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.PetMountHasExpress, new ErrorDesc.Desc("魔獣期限切れ", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.PetMountExpressNotRaw, new ErrorDesc.Desc("限定魔獣転生不可能", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.PetMountExpressNotUpstar, new ErrorDesc.Desc("限定魔獣進化不可能", string.Empty, ErrorDesc.DescType.Tips));

            // Quest entry rules: level, party member level, leader has not started, count limit,
            // prerequisite task, required item, reset inside a quest, quest not found, reset
            // success and failure, and a state that prevents challenging.
            errorDescErrorCode_JPN.Add(ErrorCode.CopyMapLevelLimit, new ErrorDesc.Desc("クエストレベルが条件を満たしていません", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.CopyMapTeamMemberLevelLimit, new ErrorDesc.Desc("クエストのパーティLv制限", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.CopyMapLeaderNotStart, new ErrorDesc.Desc("隊長がクエストを解禁していません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.CopyMapCountLimit, new ErrorDesc.Desc("クエスト回数制限", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.CopyMapNoTaskCond, new ErrorDesc.Desc("クエストを始める前提任務をクリアしてください。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.CopyMapNoItemCond, new ErrorDesc.Desc("クエストに必要なアイテムがありません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.CopyMapInCopyMapReset, new ErrorDesc.Desc("クエスト中はクエストのリセットができません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.CopyMapNotFound, new ErrorDesc.Desc("クエストが見つかりません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.CopyMapResetSuccess, new ErrorDesc.Desc("クエストリセット成功", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.CopyMapResetFailed, new ErrorDesc.Desc("クエストリセット失敗", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.CopyMapStatusError, new ErrorDesc.Desc("現在ステージ、クエスト挑戦ができません。", string.Empty, ErrorDesc.DescType.Tips));

            // Quest progress takes two counts from u,u, the total into {0} and the completed stage
            // into {1}. Worked case: 5 and 2 give " 全5個の進捗。2個目の進捗まで完了。" with the leading space.
            // Rift entry failures follow: generic failure, leader on another map, already in a
            // stage and not a rift map.
            errorDescErrorCode_JPN.Add(ErrorCode.CopyMapScheduleComplete, new ErrorDesc.Desc(" 全{0}個の進捗。{1}個目の進捗まで完了。", "u,u", ErrorDesc.DescType.Tips));

            errorDescErrorCode_JPN.Add(ErrorCode.EnterRiftBitPlaneFailed, new ErrorDesc.Desc("時空の亀裂ステージ挑戦失敗", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.EnterRiftNotFoundTeamLeader, new ErrorDesc.Desc("隊長と同じマップにいないため、時空の亀裂挑戦に失敗しました。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.EnterRiftAlreadyBitMap, new ErrorDesc.Desc("すでにステージにいるため、他のステージに挑戦できません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.EnterRiftNotRiftMap, new ErrorDesc.Desc("時空の亀裂のマップではありません。", string.Empty, ErrorDesc.DescType.Tips));

            // Rift entry level in {0}, leader-only unlock, deaths left before failure in {0}, rift
            // totals with the total in {0} and the repaired count in {1}, and seconds until
            // re-entry in {0}. Worked case for RiftCollectTips: 4 and 1 give 亀裂合計 4 個、現在 1 個修復.
            // The last two say which action repairs a rift.
            errorDescErrorCode_JPN.Add(ErrorCode.EnterRiftLevelNotEnough, new ErrorDesc.Desc(" 時空の亀裂は{0}レベル以上で進入可能です。", "u", ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.EnterRiftYouNotLeader, new ErrorDesc.Desc("隊長ではないため時空の亀裂の解禁ができません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.CanDieCount, new ErrorDesc.Desc(" あと{0}回死亡で挑戦が失敗。", "u", ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.RiftCollectTips, new ErrorDesc.Desc(" 亀裂合計 {0} 個、現在 {1} 個修復", "u,u", ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.EnterRiftIntervalTime, new ErrorDesc.Desc(" {0}秒後に再度亀裂に進入可能。", "u", ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.RiftKillMonsterComplete, new ErrorDesc.Desc("時空の番人を倒すと亀裂が修復", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.RiftCollectItemComplete, new ErrorDesc.Desc("亀裂破片を採集すると亀裂が修復", string.Empty, ErrorDesc.DescType.Tips));


            // Chaos battlefield application, timing, level and opening notices. None takes
            // arguments, so no times or levels appear; ActivityHDAlreadyStart is an announcement,
            // not a failure, and still uses Tips.
            errorDescErrorCode_JPN.Add(ErrorCode.ActivityHDApplyAlready, new ErrorDesc.Desc("混沌の戦場に申請しました。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.ActivityHDApplySuccess, new ErrorDesc.Desc("混沌の戦場への申請成功", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.ActivityHDNotStart, new ErrorDesc.Desc("混沌の戦場イベントは未解禁です。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.ActivityHDLevelNotEnough, new ErrorDesc.Desc("混沌の戦場の必要レベル条件を満たしていません。", string.Empty, ErrorDesc.DescType.Tips));

            errorDescErrorCode_JPN.Add(ErrorCode.ActivityHDWillStart, new ErrorDesc.Desc("混沌の戦場がまもなく解禁。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.ActivityHDAlreadyStart, new ErrorDesc.Desc("雌雄を決する混沌の戦場が解禁！勇者たちよ、栄光を掴みとれ！", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.ActivityHDAlreadyEnd, new ErrorDesc.Desc("混沌の戦場の申請終了。", string.Empty, ErrorDesc.DescType.Tips));
            // Kill-streak announcements take a name in {0} and a count in {1} from s,u; the three
            // keys differ only in wording. Worked case: PlayerA and 5 in ActivityHDLXKillPlayer1
            // give PlayerA が強い！！ 5 連続キル！！！. Which of the three is shown depends on the ErrorCode
            // the caller passes, not on anything in this table.
            errorDescErrorCode_JPN.Add(ErrorCode.ActivityHDLXKillPlayer1, new ErrorDesc.Desc("{0} が強い！！ {1} 連続キル！！！", "s,u", ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.ActivityHDLXKillPlayer2, new ErrorDesc.Desc("{0} の勢いが止まらない！ {1} 連続撃破！！！", "s,u", ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.ActivityHDLXKillPlayer3, new ErrorDesc.Desc("{0} が栄光を勝ち取るのか？！ {1} 連続キル達成！！！", "s,u", ErrorDesc.DescType.Tips));

            // Parties are not allowed on event maps; top boss damage with a name in {0}; honor
            // gained with the amount in {0} from u, where 30 gives 30 栄誉獲得.
            errorDescErrorCode_JPN.Add(ErrorCode.ActivityHDMapNotTeam, new ErrorDesc.Desc("イベントマップではパーティで挑戦できません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.ActivityHDKillBossRewardID, new ErrorDesc.Desc("{0} が魔王に一番の多くのダメージを与え、最終報酬を獲得しました！", "s", ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.ActivityHDGetHonorNumber, new ErrorDesc.Desc("{0} 栄誉獲得", "u", ErrorDesc.DescType.Tips));

            // Battlefield entry from a quest or stage is refused; a rank perk says this quest
            // entry does not count toward the limit; the battlefield is ending; daily honor is
            // capped.
            errorDescErrorCode_JPN.Add(ErrorCode.ActivityHDEnterBattleFailed, new ErrorDesc.Desc("クエスト或いはステージから戦場へ挑戦できません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.EnterCopyMapReputationNotJiShu, new ErrorDesc.Desc("爵位特典:今回のクエスト解禁は回数制限に含まない", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.ActivityHDBattleEnd, new ErrorDesc.Desc("混沌の戦場はまもなく終了します。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.ActivityHDBattleGetHonorMax, new ErrorDesc.Desc("本日は混沌の戦場でこれ以上の栄誉が獲得できません。", string.Empty, ErrorDesc.DescType.Tips));


            // City defense wave report with three numbers from u,u,u: {0} after 第, then {1} and
            // the parenthesised {2}. Worked case: 3, 10 and 12 give 第 3 波のモンスターが 10(12)を倒しました。.
            // Then the next attack in {0} seconds, a chest already taken today, a chest level
            // floor in {0}, and the final boss appearance.
            errorDescErrorCode_JPN.Add(ErrorCode.ActivityCityMonsterKillMonsterNumber, new ErrorDesc.Desc("第 {0} 波のモンスターが {1}({2})を倒しました。",  "u,u,u", ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.ActivityCityMonsterNextFresh, new ErrorDesc.Desc("次の攻撃は {0} 秒後。",  "u", ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.ActivityCityMonsterAlreadyCollect, new ErrorDesc.Desc("この宝箱は本日取得済みです。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.ActivityCityMonsterCollectLevelLower, new ErrorDesc.Desc("Lv {0} 以下のプレイヤーは宝箱を拾えません。", "u", ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.ActivityCityMonsterFreshBoss, new ErrorDesc.Desc("最終BOSSが天穹城に出現", string.Empty, ErrorDesc.DescType.Tips));

            // Quest player cap reached, daily rift count used up, continue choice limited to the
            // leader and its failure, and battlefield application cancel results.
            errorDescErrorCode_JPN.Add(ErrorCode.CopyMapMaxNum, new ErrorDesc.Desc("クエスト人数が上限に達しました。", string.Empty, ErrorDesc.DescType.Tips));

            errorDescErrorCode_JPN.Add(ErrorCode.EnterRiftAlreadyMaxTimes, new ErrorDesc.Desc("本日の時空の亀裂回数がなくなりました。", string.Empty, ErrorDesc.DescType.Tips));


            errorDescErrorCode_JPN.Add(ErrorCode.GoonCopyMap_MustBeLeader, new ErrorDesc.Desc("隊長のみクエスト継続選択が可能。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GoonCopyMap_Failed, new ErrorDesc.Desc("クエスト継続選択失敗。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.CancelHDBattleApply_Failed, new ErrorDesc.Desc("戦場の申請キャンセル失敗", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.CancelHDBattleApply_Success, new ErrorDesc.Desc("戦場の申請キャンセル成功", string.Empty, ErrorDesc.DescType.Tips));

            // King event: no king, event over, map full, respects already paid today, and a failed
            // like. The ActExchange entries report the exchange count cap, the event time window
            // and an exchange code error.
            errorDescErrorCode_JPN.Add(ErrorCode.KingBattleNoKing, new ErrorDesc.Desc("王者がいません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.KingBattleNotStart, new ErrorDesc.Desc("イベント終了！次回のイベントにご期待ください！", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.KingBattleNotHaveQuota, new ErrorDesc.Desc("マップの人数がいっぱいです。しばらくお待ちください。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.KingGiveFlowerDeny, new ErrorDesc.Desc("今日はすでに参拝しました。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.KingGiveFlowerFail, new ErrorDesc.Desc("王者に「いいね」失敗。再度お試しください。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.ActExchange_OutOfCount, new ErrorDesc.Desc("交換回数が最大です。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.ActExchange_OutOfTime, new ErrorDesc.Desc("交換イベント時間外です。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.ActExchange_No_Cfg, new ErrorDesc.Desc("交換コードエラー", string.Empty, ErrorDesc.DescType.Tips));


            // Exchange items short; respects paid and blessing received; paying respects to
            // oneself refused; a single-player quest cannot be taken by several; daily reward
            // count capped.
            errorDescErrorCode_JPN.Add(ErrorCode.ActExchange_ItemNotEnough, new ErrorDesc.Desc("必要アイテムが不足しています。", string.Empty, ErrorDesc.DescType.Tips));

            errorDescErrorCode_JPN.Add(ErrorCode.KingGiveFlowerSucc, new ErrorDesc.Desc("神を参拝して、神の祝福を得ました。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.KingGiveFlowerDeny4self, new ErrorDesc.Desc("自身への参拝はできません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.CopyMap_OnePlayer_LeaveTeam, new ErrorDesc.Desc("シングルクエストは複数では挑めません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.CopyMapEffectiveCountLimit, new ErrorDesc.Desc("本日の収益回数が最大です。", string.Empty, ErrorDesc.DescType.Tips));

            // Task refusals: task cap, task missing, already accepted, level, job, completed, not
            // accepted, conditions unmet, and failures to accept, update and submit. SettingSaveOk
            // and SettingSaveError sit in this run; their position does not change how they are
            // keyed.
            errorDescErrorCode_JPN.Add(ErrorCode.TaskFailed_IsMax, new ErrorDesc.Desc("これ以上任務を受注できません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.TaskFailed_IsNotExit, new ErrorDesc.Desc("任務がありません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.TaskFailed_IsExit, new ErrorDesc.Desc("すでに受注済みの任務です。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.TaskFailed_Level, new ErrorDesc.Desc("レベル条件を満たしていません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.TaskFailed_Job, new ErrorDesc.Desc("プレイヤー職業が一致しません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.TaskFailed_Completed, new ErrorDesc.Desc("クリア済み", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.TaskFailed_NotAccept, new ErrorDesc.Desc("この任務は受注していません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.TaskFailed_NotCondition, new ErrorDesc.Desc("クリア条件を達成していません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.TaskFailed_AcceptFail, new ErrorDesc.Desc("任務受注失敗", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.TaskFailed_UpdateFail, new ErrorDesc.Desc("任務更新失敗", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.TaskFailed_SubmitFail, new ErrorDesc.Desc("任務完了失敗", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.SettingSaveOk, new ErrorDesc.Desc("保存成功", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.SettingSaveError, new ErrorDesc.Desc("保存失敗", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.TaskFailed_LoopTaskFail, new ErrorDesc.Desc("循環任務の受注会数不足です。", string.Empty, ErrorDesc.DescType.Tips));

            // Activation code results: success, entry too fast, already used, same batch already
            // used, expired, wrong server, exception and code not found. Each reason has its own
            // key, so the caller must pick the specific one for the player to see it.
            errorDescErrorCode_JPN.Add(ErrorCode.ActiveCode_Succ, new ErrorDesc.Desc("コード受取成功", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.ActiveCode_Fail_TooFast, new ErrorDesc.Desc("コード入力が早すぎます", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.ActiveCode_Fail_Used, new ErrorDesc.Desc("このコードは使用済みです。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.ActiveCode_Fail_BatchUsed, new ErrorDesc.Desc("同種のコードで受取済みです。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.ActiveCode_Fail_TimeOut, new ErrorDesc.Desc("コードの期限切れです。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.ActiveCode_Fail_ServerID, new ErrorDesc.Desc("コードは本サーバでは利用できません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.ActiveCode_Fail_Exception, new ErrorDesc.Desc("コード受取エラー", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.ActiveCode_Fail_NotExist, new ErrorDesc.Desc("コードが存在しません。", string.Empty, ErrorDesc.DescType.Tips));
            // Awakening card refusals: wrong career, fragments short for unlock and for level-up,
            // gold short, fragment error, maximum level and card not unlocked. SignIn_Succ follows
            // at the end of this run.
            errorDescErrorCode_JPN.Add(ErrorCode.AwakenCardClass_Error, new ErrorDesc.Desc("覚醒カード職業エラー", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.AwakenActiveCard_Enough, new ErrorDesc.Desc("覚醒カード解禁の破片不足です。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.AwakenUpCard_Enough, new ErrorDesc.Desc("覚醒カードレベルアップの破片不足です。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.AwakenUpCardCoin_Enough, new ErrorDesc.Desc("覚醒カードレベルアップの金貨不足です。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.AwakenUpCard_Error, new ErrorDesc.Desc("覚醒カードレベルアップの破片エラーです。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.AwakenUpCard_Max, new ErrorDesc.Desc("覚醒カードが最大レベルです。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.AwakenCardNotActive, new ErrorDesc.Desc("覚醒カードが未解禁です。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.SignIn_Succ, new ErrorDesc.Desc("ログイン成功", string.Empty, ErrorDesc.DescType.Tips));

            // Sign-in state and phone binding. BindPhone_Selrifen_Error and BindPhone_Failed share
            // the text 新規登録失敗; the rest cover a number bound to another account, a number
            // differing from the account's, a role already bound, an award already taken, an
            // unbound account and success.
            errorDescErrorCode_JPN.Add(ErrorCode.SignIn_Have_Signed, new ErrorDesc.Desc("ログイン済みです。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.SignIn_Can_Not_Signed, new ErrorDesc.Desc("未ログインです。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BindPhone_Selrifen_Error, new ErrorDesc.Desc("新規登録失敗", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BindPhone_Failed, new ErrorDesc.Desc("新規登録失敗", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BindPhone_Number_Has_Bind, new ErrorDesc.Desc("番号が他のアカウントで登録されています。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BindPhone_Number_Is_Different, new ErrorDesc.Desc("登録されたアカウントと番号が一致しません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BindPhone_Role_Has_Bind, new ErrorDesc.Desc("キャラクターは登録済みです。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BindPhone_Has_Get_Award, new ErrorDesc.Desc("キャラクターの報酬は受取済みです。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BindPhone_Not_Bind, new ErrorDesc.Desc("アカウントは登録されていません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BindPhone_Bind_Success, new ErrorDesc.Desc("登録成功", string.Empty, ErrorDesc.DescType.Tips));

            // Mall purchase results: success, bag full, diamonds, points and items short, item
            // withdrawn, a count outside 1-999 stated in the text, generic failure and bound
            // diamonds short. The 1-999 range is literal, so a change to the allowed count made
            // elsewhere leaves this text as it is.
            errorDescErrorCode_JPN.Add(ErrorCode.MallBuy_Succ, new ErrorDesc.Desc("購入成功", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.MallBuy_Bag_Full, new ErrorDesc.Desc("バッグがいっぱいです。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.MallBuy_Diamond_Not_Enough, new ErrorDesc.Desc("ダイヤ不足です。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.MallBuy_Integral_Not_Enough, new ErrorDesc.Desc("得点不足です。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.MallBuy_Item_Not_Enough, new ErrorDesc.Desc("アイテム不足です。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.MallBuy_Delay, new ErrorDesc.Desc("アイテムは出品停止されました。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.MallBuy_Error_Num, new ErrorDesc.Desc("購入失敗。1-999の数字を入力してください。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.MallBuy_failed, new ErrorDesc.Desc("購入失敗。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.MallBuy_BindDiamond_Not_Enough, new ErrorDesc.Desc("特殊ダイヤ不足です。", string.Empty, ErrorDesc.DescType.Tips));

            // Mysterious shop: listing expired, bought with the item name in {0} from s (Elixir
            // gives Elixir 購入成功), failure, sold out and refreshed.
            errorDescErrorCode_JPN.Add(ErrorCode.MysteriousShop_ItemOutOfDate, new ErrorDesc.Desc("商品リストの期限切れです。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.MysteriousShop_BuySuccess, new ErrorDesc.Desc("{0} 購入成功", "s", ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.MysteriousShop_BuyFailed, new ErrorDesc.Desc("購入失敗。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.MysteriousShop_NoMore, new ErrorDesc.Desc("この商品は売却済みです。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.MysteriousShop_FreshSuccess, new ErrorDesc.Desc("神秘の店をこ更新しました。", string.Empty, ErrorDesc.DescType.Tips));

            // Duel refusals: level, cooldown, opponent dead or missing, map forbids duels, players
            // on different maps, failure to enter the duel stage, refusal, and either side already
            // dueling.
            errorDescErrorCode_JPN.Add(ErrorCode.BattleLearnErrorLv, new ErrorDesc.Desc("プレイヤーレベル条件を満たしていません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BattleLearnErrorCd, new ErrorDesc.Desc("冷却時間未到達", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BattleLearnErrorDead, new ErrorDesc.Desc("対戦プレイヤーが死亡しました。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BattleLearnErrorExist, new ErrorDesc.Desc("対戦プレイヤーが存在しません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BattleLearnErrorMap, new ErrorDesc.Desc("マップでは対戦できません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BattleLearnErrorMapDiff, new ErrorDesc.Desc("対戦相手と別のマップにいます。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BattleLearnErrorEnterBitMap, new ErrorDesc.Desc("対戦ステージの移動失敗。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BattleLearnErrorRefuse, new ErrorDesc.Desc("相手が対戦を拒否", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BattleLearnErrorSelfStatus, new ErrorDesc.Desc("対戦中", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BattleLearnErrorTargetStatus, new ErrorDesc.Desc("相手が対戦中", string.Empty, ErrorDesc.DescType.Tips));
            // Duel results use DescType.Chat instead of Tips and take two names from s,s, {0}
            // first and {1} second. Worked case: PlayerA and PlayerB in BattleLearnWin give "
            // PlayerA が PlayerB への挑戦成功。" with the leading space. The draw text says time ran out
            // with no winner.
            errorDescErrorCode_JPN.Add(ErrorCode.BattleLearnFailure, new ErrorDesc.Desc(" {0} が {1} への挑戦失敗。", "s,s", ErrorDesc.DescType.Chat));
            errorDescErrorCode_JPN.Add(ErrorCode.BattleLearnWin, new ErrorDesc.Desc(" {0} が {1} への挑戦成功。", "s,s", ErrorDesc.DescType.Chat));
            errorDescErrorCode_JPN.Add(ErrorCode.BattleLearnDraw, new ErrorDesc.Desc(" {0} と {1} の対戦時間が超過。勝敗つかず。", "s,s", ErrorDesc.DescType.Chat));
            // Request sent, block-list refusals in both directions, kill value increase with the
            // amount in {0} (3 gives 殺戮値 3 増加), and a warning that a high kill value adds a
            // penalty buff.
            errorDescErrorCode_JPN.Add(ErrorCode.BattleLearnSendOut, new ErrorDesc.Desc("リクエストを送信しました。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BattleLearnErrorTargetInBlack, new ErrorDesc.Desc("相手はブロックに登録されています。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BattleLearnErrorSelfInBlack, new ErrorDesc.Desc("相手のブロックに登録されています。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BattleLearnKillValue, new ErrorDesc.Desc("殺戮値 {0} 増加", "u", ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.BattleLearnKillBuff, new ErrorDesc.Desc("殺戮値が多いと、懲罰BUFFが増加！ご注意を！", string.Empty, ErrorDesc.DescType.Tips));
            // Treasure digging: the chest is too far away, the item is not a treasure map, and
            // digging succeeded.
            errorDescErrorCode_JPN.Add(ErrorCode.Treasure_Not_Right_Pos, new ErrorDesc.Desc("宝箱の位置が遠すぎます。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.Treasure_Not_Treasure_Map, new ErrorDesc.Desc("宝の地図ではありません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.Treasure_Dig_Success, new ErrorDesc.Desc("トレジャー成功", string.Empty, ErrorDesc.DescType.Tips));

            // Lucky coin gift failures: not a friend, blocked, blocked by the target, already
            // given, friend offline and friend's daily cap; then success and a failed draw.
            // LuckyCoin_Your_In_BL and LuckyCoin_You_Are_In_BL hold identical text under two keys,
            // so each must be edited separately.
            errorDescErrorCode_JPN.Add(ErrorCode.LuckyCoin_Not_Your_Friend, new ErrorDesc.Desc("プレゼント失敗。相手がフレンドではありません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.LuckyCoin_Is_In_Your_BL, new ErrorDesc.Desc("プレゼント失敗。ブロックに入っています。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.LuckyCoin_Your_In_BL, new ErrorDesc.Desc("プレゼント失敗。相手のブロックに入っています。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.LuckyCoin_Already_Give, new ErrorDesc.Desc("プレゼント失敗。すでに送付済みです。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.LuckyCoin_Friend_OffLine, new ErrorDesc.Desc("送信失敗。フレンドがオフライン或いは共通サーバにいます。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.LuckyCoin_Friend_Coin_Full, new ErrorDesc.Desc("プレゼント失敗。相手の幸運コインの本日収集数がMAXです。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.LuckyCoin_Give_Success, new ErrorDesc.Desc("プレゼント成功。相手に幸運コインを贈りました。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.LuckyCoin_Is_Use_Up, new ErrorDesc.Desc("抽選失敗。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.LuckyCoin_You_Are_In_BL, new ErrorDesc.Desc("プレゼント失敗。相手のブロックに入っています。", string.Empty, ErrorDesc.DescType.Tips));

            // Not on the target's friend list, no bonus, a coin received from a name in {0} inside
            // angle brackets, bonus, and reward already taken. The level 20 in the two NotOpen
            // texts is literal. The last entry confirms gifts sent to online friends.
            errorDescErrorCode_JPN.Add(ErrorCode.LuckyCoin_You_Are_Not_Friend, new ErrorDesc.Desc("プレゼント失敗。相手にフレンド登録されていません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.LuckyCoin_Not_Lucky, new ErrorDesc.Desc("残念。ボーナスが獲得できませんでした。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.LuckyCoin_You_Gain_Coin, new ErrorDesc.Desc("<{0}>から幸運コインをもらいました。", "s", ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.LuckyCoin_Lucky, new ErrorDesc.Desc("BONUS！！", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.LuckyCoin_Award_Gain_Already, new ErrorDesc.Desc("報酬受取済み", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.LuckyCoin_NotOpen, new ErrorDesc.Desc("プレゼント失敗。Lv20で解禁されます。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.LuckyCoin_FriendNotOpen, new ErrorDesc.Desc("プレゼント失敗。フレンドがLv20以下です。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.LuckyCoin_OneKeyGiveLuckySuccess, new ErrorDesc.Desc("現在オンラインのフレンドに幸運コインを贈りました！", string.Empty, ErrorDesc.DescType.Tips));

            // Profile messages: tag cap, no tags, impression already added today, impressions
            // full, like already given today, like success, impression added and intro added.
            errorDescErrorCode_JPN.Add(ErrorCode.Personality_MaxTags, new ErrorDesc.Desc("ラベル数上限です。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.Personality_Tag_Empty, new ErrorDesc.Desc("ラベルがありません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.Personality_Today_Already_Add_Impress, new ErrorDesc.Desc("本日、このフレンドに印象を記入済みです。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.Personality_Impress_Full, new ErrorDesc.Desc("フレンドの印象がいっぱいです。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.Personality_Today_Already_Add_Praise, new ErrorDesc.Desc("本日このプレイヤーにはすでにいいねをつけています。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.Personality_Praise_Success, new ErrorDesc.Desc("いいね成功", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.Personality_AddImpress_Success, new ErrorDesc.Desc("印象を記入しました。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.Personality_AddExtenInfo_Success, new ErrorDesc.Desc("紹介を記入しました。", string.Empty, ErrorDesc.DescType.Tips));
            // Friendship checks for impressions, a new impression notice with a name in {0},
            // reports and the once-per-day report rule written into the text, and an empty
            // impression.
            errorDescErrorCode_JPN.Add(ErrorCode.Personality_You_Are_Not_His_Friend, new ErrorDesc.Desc("このプレイヤーにフレンド登録されていません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.Personality_Gain_New_Impression, new ErrorDesc.Desc("<{0}>新しい印象が記入されました。", "s", ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.Personality_Not_Friend, new ErrorDesc.Desc("このプレイヤーをフレンド登録していません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.Personality_Report_Success, new ErrorDesc.Desc("通報しました。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.Personality_Today_Already_Reported, new ErrorDesc.Desc("同じプレイヤーの通報は1日1回のみです。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.Personality_Impression_Empty, new ErrorDesc.Desc("印象を記入してください。", string.Empty, ErrorDesc.DescType.Tips));

            // Guild quest opened, closed, not open, unlock failure, entry failure, leader-only
            // unlock, cooldown and already active.
            errorDescErrorCode_JPN.Add(ErrorCode.GuildCopy_Open, new ErrorDesc.Desc("軍団クエスト解禁！", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildCopy_Close, new ErrorDesc.Desc("軍団クエスト終了", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildCopy_Not_Open, new ErrorDesc.Desc("軍団クエスト未解禁", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildCopy_Active_Failed, new ErrorDesc.Desc("軍団クエスト解禁失敗", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildCopy_Enter_Failed, new ErrorDesc.Desc("軍団クエスト挑戦失敗", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildCopy_GuildLevel_limited, new ErrorDesc.Desc("軍団長のみ軍団チームクエストの解禁が可能", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildCopy_CD, new ErrorDesc.Desc("軍団チームクエスト冷却中", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildCopy_Already_Active, new ErrorDesc.Desc("軍団クエスト解禁中は再度解禁ができません。", string.Empty, ErrorDesc.DescType.Tips));
            // Diamond purchase checks. RechargeCheckFailCode puts one string into {0}; the next
            // two take two strings from s,s, an error value into {0} and an order number into {1}.
            // Worked case: E1 and A100 in RechargeDealCode give ダイヤ購入処理：エラー【E1】、注文番号A100.
            errorDescErrorCode_JPN.Add(ErrorCode.RechargeCheckFailCode, new ErrorDesc.Desc("ダイヤ購入認証操作エラー、注文番号{0}", "s", ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.RechargeCheckCode, new ErrorDesc.Desc("ダイヤ購入状態認証：エラー【{0}】、注文番号{1}", "s,s", ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.RechargeDealCode, new ErrorDesc.Desc("ダイヤ購入処理：エラー【{0}】、注文番号{1}", "s,s", ErrorDesc.DescType.Tips));

            // Achievement messages with an empty code list; the percent sign has no meaning to
            // composite formatting, which treats only braces as markers, so it is stored and shown
            // as written. VIP level short, VIP perk already taken and rank reward results follow.
            errorDescErrorCode_JPN.Add(ErrorCode.AchieveErrorNotExist, new ErrorDesc.Desc("%の実績がありません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.AchieveErrorNotComplete, new ErrorDesc.Desc("%が条件を満たしていません。", string.Empty, ErrorDesc.DescType.Tips));

            errorDescErrorCode_JPN.Add(ErrorCode.VipLevelLimit, new ErrorDesc.Desc("爵位レベル不足です。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.VipRewardHaveGet, new ErrorDesc.Desc("この特典は受取済みです。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GetRankRewardFailedNotItem, new ErrorDesc.Desc("受取失敗。受取可能な報酬がありません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GetRankRewardFailed, new ErrorDesc.Desc("受取失敗", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GetRankRewardFailedCDTime, new ErrorDesc.Desc("受取冷却時間中。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GetRankRewardSuccess, new ErrorDesc.Desc("報酬を受取ました。", string.Empty, ErrorDesc.DescType.Tips));

            // Soul-bond team creation, kick, exit and disband results, invitation notices with a
            // name in {0} from s, join results, the disband notice and being kicked out.
            errorDescErrorCode_JPN.Add(ErrorCode.CreateCompanionSuccess, new ErrorDesc.Desc("魂の絆チーム設立成功", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.CreateCompanionFailed, new ErrorDesc.Desc("魂の絆チーム設立失敗", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.KickCompanionMemberFailed, new ErrorDesc.Desc("メンバー追放失敗", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.ExitCompanionUnKnowError, new ErrorDesc.Desc("魂の絆脱退時、未知のエラー", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.ExitCompanionSuccess, new ErrorDesc.Desc("魂の絆チーム脱退成功", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.ExitCompanionFailed, new ErrorDesc.Desc("魂の絆チーム脱退失敗", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.ExitAllCompanionSuccess, new ErrorDesc.Desc("魂の絆チーム解散成功", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.ExitAllCompanionFailed, new ErrorDesc.Desc("魂の絆チーム解散失敗", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.InviteFriendFailed, new ErrorDesc.Desc("{0}は魂の絆に加入済みです。", "s", ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.TargetInKaoLuJoinYouCompanion, new ErrorDesc.Desc("{0}がチーム加入検討中", "s", ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.TargetAgreeYouInvite, new ErrorDesc.Desc("{0}がチーム招待に同意", "s", ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.TargetRefuseYouInvite, new ErrorDesc.Desc("{0}がチーム招待を拒否", "s", ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.JoinCompanionSuccess, new ErrorDesc.Desc("加入成功", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.JoinCompanionFailed, new ErrorDesc.Desc("加入失敗", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.JSCompanionTips, new ErrorDesc.Desc("魂の絆チームは解散しました。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.YouBeExitCompanion, new ErrorDesc.Desc("魂の絆チームから追放されました。", string.Empty, ErrorDesc.DescType.Tips));

            // Soul-bond quest entry rules: not a member, too few members, a party member outside
            // the bond, party leader not the bond leader, party required, and invitation failures
            // for an offline friend, a block and no team yet.
            errorDescErrorCode_JPN.Add(ErrorCode.CompanionCopyMapNotMember, new ErrorDesc.Desc("魂の絆のチームメンバーではありません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.CompanionCopyMapNotMemberNumber, new ErrorDesc.Desc("パーティメンバー数を満たしていません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.CompanionCopyMapNotMemberOne, new ErrorDesc.Desc("パーティメンバーが魂の絆のメンバーではありません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.CompanionCopyMapNotLeader, new ErrorDesc.Desc("パーティ隊長が魂の絆の隊長ではありません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.CompanionCopyMapInTeam, new ErrorDesc.Desc("パーティでのみ魂の絆クエストに参加可能。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.CompanionInivteFriendOffline, new ErrorDesc.Desc("フレンドがオフライン或いは共通サーバにいます。申請失敗。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.CompanionInivteFriendInBlack, new ErrorDesc.Desc("相手のブロックに登録されています。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.CompanionInivteFriendSelfState, new ErrorDesc.Desc("魂の絆チームを設立していません。", string.Empty, ErrorDesc.DescType.Tips));

            // Join failure with a name in {0}; a level shortfall with a name in {0} and a level in
            // {1} from s,u, where PlayerA and 30 give PlayerA Lv30不足です。 followed by the rest;
            // transfer failure; two notices on whether a named member is coming; rescue request
            // sent.
            errorDescErrorCode_JPN.Add(ErrorCode.Target_JoinCompanionFailed, new ErrorDesc.Desc("{0}の魂の絆チーム加入失敗", "s", ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.InviteFriendEnterCompanionFailedLvl, new ErrorDesc.Desc("{0}Lv{1}不足です。魂の絆チームに加入できません。", "s,u", ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.CompanionToFriend, new ErrorDesc.Desc("転送失敗。相手がオフラインか共通サーバにいます。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.CompanionIscomming, new ErrorDesc.Desc("{0} がリクエストを受け取り。現在移動中。", "s", ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.CompanionIsNotcomming, new ErrorDesc.Desc("{0} が作業中のため参加不可。", "s", ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.CompanionInvited, new ErrorDesc.Desc("魂の絆メンバーに救援を送信しました", string.Empty, ErrorDesc.DescType.Tips));

            // Soul-bond summon and transfer are limited to normal maps; combat is blocked on
            // neutral and event maps and under night protection; talent is at maximum.
            errorDescErrorCode_JPN.Add(ErrorCode.CompanionCantInviteNotNormalMap, new ErrorDesc.Desc("通常マップ以外では召喚できません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.CompanionCantTransferToNotNormalMap, new ErrorDesc.Desc("目的地が通常マップではないため入れません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.CompanionCantTransferFromNotNormalMap, new ErrorDesc.Desc("通常マップにいないため、転送できません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.CompanionCantCommingFromNotNormalMap, new ErrorDesc.Desc("{0}が通常マップにいないため参加不可。", "s", ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.KillModePeaceMap, new ErrorDesc.Desc("中立マップでは戦闘できません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.KillModeActivityMap, new ErrorDesc.Desc("イベントマップでは戦闘できません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.KillModeNightProtect, new ErrorDesc.Desc("夜間保護状態では戦闘できません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.TalentLevelMax, new ErrorDesc.Desc("天賦が最大レベルです。", string.Empty, ErrorDesc.DescType.Tips));

            // Talent level-up: experience short, maximum level needed before the PK state can
            // rise, and success and failure.
            errorDescErrorCode_JPN.Add(ErrorCode.TalentNeedExpNotEnough, new ErrorDesc.Desc("天賦レベルアップの経験値不足です。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.TalentLevelIsNotMax, new ErrorDesc.Desc("最大レベルで天賦PK状態がアップできます。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.TalentLevelUpSuccess, new ErrorDesc.Desc("天賦レベルアップ成功", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.TalentLevelUpFailed, new ErrorDesc.Desc("天賦レベルアップ失敗", string.Empty, ErrorDesc.DescType.Tips));

            // Warrior trial: the bag needs five free slots, a count fixed in the text; no more
            // sweeps; success, death, timeout, top level reached, sweep success and failure,
            // defeat and level too low.
            errorDescErrorCode_JPN.Add(ErrorCode.WarriorTrialBagIsAmostFull, new ErrorDesc.Desc("バッグの枠が5つ足りません。", string.Empty,  ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.WarriorTrialCanOnlySweepPass, new ErrorDesc.Desc("これ以上掃討できません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.WarriorTrialSuccess, new ErrorDesc.Desc("挑戦成功", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.WarriorTrialPlayerDead, new ErrorDesc.Desc("挑戦失敗", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.WarriorTrialTimeOut, new ErrorDesc.Desc("挑戦時間切れ、挑戦失敗", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.WarriorTrialMaxMission, new ErrorDesc.Desc("すでに極めました。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.WarriorTrialSweepSuccess, new ErrorDesc.Desc("掃討成功", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.WarriorTrialSweepFailed, new ErrorDesc.Desc("掃討失敗", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.WarriorTrialFailed, new ErrorDesc.Desc("敗北", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.WarriorTrialLevelLimited, new ErrorDesc.Desc("レベル不足", string.Empty, ErrorDesc.DescType.Tips));

            // Ladder duels. Ladder1v1_WorShipSuccess puts a name into {0} and merit into {1} from
            // s,u: PlayerA and 10 give PlayerA を参拝。獲得功績: 10. Ladder1v1_Prepare_StartTime counts
            // down seconds in {0}, and paying respects to oneself is refused.
            errorDescErrorCode_JPN.Add(ErrorCode.Ladder1v1_CanntChallengeMonster, new ErrorDesc.Desc("反撃時に首位はとれません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.Ladder1v1_ChallengeSuccess, new ErrorDesc.Desc("{0} への挑戦成功。戦闘までしばらくお待ちください。", "s", ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.Ladder1v1_YourAlreadyChall, new ErrorDesc.Desc("他プレイヤーからの挑戦を受けています。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.Ladder1v1_TargetAlreadyChall, new ErrorDesc.Desc("挑戦失敗。相手が戦闘中です。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.Ladder1v1_NoChallengeTimes, new ErrorDesc.Desc("本日の挑戦回数がなくなりました。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.Ladder1v1_NoWorShipTimes, new ErrorDesc.Desc("本日の参拝回数がなくなりました。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.Ladder1v1_WorShipSuccess, new ErrorDesc.Desc("{0} を参拝。獲得功績: {1}", "s,u", ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.Ladder1v1_WorShipFailed, new ErrorDesc.Desc("{0} 参拝失敗", "s", ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.Ladder1v1_Prepare_StartTime, new ErrorDesc.Desc("{0} 秒後戦闘開始", "u", ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.Ladder1v1_WorShip_To_You, new ErrorDesc.Desc("{0} が競技場であなたに参拝しました。", "s", ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.Ladder1v1_WorShipFailed_Self, new ErrorDesc.Desc("自身には参拝できません。", string.Empty, ErrorDesc.DescType.Tips));

            // Divine weapon unlock, level-up and skill level-up results, material shortages and
            // level caps. Each success key has a matching failure key beside it.
            errorDescErrorCode_JPN.Add(ErrorCode.GodWeapon_Unlock_Success, new ErrorDesc.Desc("神器解禁成功", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GodWeapon_Unlock_failed, new ErrorDesc.Desc("神器解禁失敗", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GodWeapon_Unlock_Not_Enough_Item, new ErrorDesc.Desc("神器解禁の必要アイテム不足です。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GodWeapon_Already_Unlock, new ErrorDesc.Desc("神器は解禁されています。", string.Empty, ErrorDesc.DescType.Tips));

            errorDescErrorCode_JPN.Add(ErrorCode.GodWeapon_LevelUp_Success, new ErrorDesc.Desc("神器レベルアップ成功", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GodWeapon_LevelUp_Failed, new ErrorDesc.Desc("神器レベルアップ失敗", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GodWeapon_LevelUp_Not_Enough_Cost, new ErrorDesc.Desc("神器レベルアップの素材不足です。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GodWeapon_Is_Lock, new ErrorDesc.Desc("神器は未解禁です。", string.Empty, ErrorDesc.DescType.Tips));

            errorDescErrorCode_JPN.Add(ErrorCode.GodWeapon_Skill_LevelUp_Success, new ErrorDesc.Desc("神器スキルレベルアップ成功", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GodWeapon_Skill_LevelUp_Failed, new ErrorDesc.Desc("神器スキルレベルアップ失敗", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GodWeapon_Skill_LevelUp_Not_Enough_Cost, new ErrorDesc.Desc("神器スキルレベルアップの素材不足です。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GodWeapon_Weapon_Level_Max, new ErrorDesc.Desc("神器Lvが最大レベルです。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GodWeapon_Skill_Level_Max, new ErrorDesc.Desc("神器スキルレベルが最大レベルです。", string.Empty, ErrorDesc.DescType.Tips));

            // Escorts: party required, pass missing, daily cap, already in solo or team escort,
            // unknown error, team full, map pending, not started, application accepted, escort
            // done, robbery full, robbery pass missing, waiting for the leader, level shortfall in
            // {0}. Two robbery-pass keys share 略奪証不足です。.
            errorDescErrorCode_JPN.Add(ErrorCode.Escort_EnterNeedTeam, new ErrorDesc.Desc("チーム護送はパーティで参加可能", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.Escort_NoEnoughItem, new ErrorDesc.Desc("護送証不足です。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.Escort_NoEnoughDaily, new ErrorDesc.Desc("本日はこれ以上護送できません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.Escort_Already_Solo_Escort, new ErrorDesc.Desc("個人護送に参加済みです。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.Escort_Already_Team_Escort, new ErrorDesc.Desc("チーム護送に参加済みです。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.Escort_UnKnow_Error, new ErrorDesc.Desc("護送参加失敗", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.Escort_HaveMorePlayer_Team, new ErrorDesc.Desc("護送人数がいっぱいです。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.Escort_Wait_alloc_escortmap, new ErrorDesc.Desc("護送マップ設定中。", string.Empty, ErrorDesc.DescType.Tips));

            errorDescErrorCode_JPN.Add(ErrorCode.Escort_activity_nostart, new ErrorDesc.Desc("護送イベント未解禁", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.Escort_apply_Wait_alloc_escortmap, new ErrorDesc.Desc("申請成功。しばらくお待ちください。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.Escort_request_rob_failed, new ErrorDesc.Desc("この護送任務はクリア済みです。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.Escort_HaveMorePlayer_Rob, new ErrorDesc.Desc("略奪人数がいっぱいです。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.Escort_NoEnoughRobItem, new ErrorDesc.Desc("略奪証不足です。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.Escort_TeamLeaderOpenTeamEscort, new ErrorDesc.Desc("隊長のチーム護送解禁までお待ち下さい。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.Escort_EnterLevelLimit, new ErrorDesc.Desc("Lv {0} 不足です。", "u", ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.Escort_NoEnoughRobItemWaitLeaveMap, new ErrorDesc.Desc("略奪証不足です。", string.Empty, ErrorDesc.DescType.Tips));

            // Pet expedition: pet missing, diamonds short, not open, no pet set, stamina short,
            // repeated pet, no battle pet, ticket purchase count short, sweep needs a clear, sweep
            // needs three stars as stated in the text, sweep count short, stars short for rewards,
            // and ticket bought.
            errorDescErrorCode_JPN.Add(ErrorCode.PvePet_Not_Exist, new ErrorDesc.Desc("遠征魔獣がいません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.PvePet_Not_Enough_Diamond, new ErrorDesc.Desc("ダイヤ不足です。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.PvePet_Not_Open, new ErrorDesc.Desc("遠征クエスト未解禁", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.PvePet_Not_Battle, new ErrorDesc.Desc("遠征クエストの魔獣が未設定", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.PvePet_Not_Phys, new ErrorDesc.Desc("遠征クエストの体力不足です。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.PvePet_Not_Repeat, new ErrorDesc.Desc("遠征クエストの魔獣が重複しています。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.PvePet_Not_BattleMonster, new ErrorDesc.Desc("遠征クエストの魔獣が未設定。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.PvePet_Not_Purc_Num, new ErrorDesc.Desc("遠征券の購入回数不足です。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.PvePet_Not_Purc_Diamond, new ErrorDesc.Desc("ダイヤ不足です。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.PvePet_Not_Sweep_Pass, new ErrorDesc.Desc("未クリアのため掃討できません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.PvePet_Not_Sweep_Score, new ErrorDesc.Desc("3☆クリアで掃討できます。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.PvePet_Not_Sweep_Num, new ErrorDesc.Desc("遠征クエストの掃討回数不足です。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.PvePet_Not_Star, new ErrorDesc.Desc("遠征クエストの☆数不足のため報酬受取できません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.PvePet_Purc_Succ, new ErrorDesc.Desc("遠征券購入成功", string.Empty, ErrorDesc.DescType.Tips));

            // Goblin raid remaining count in {0}, all defeated, boss defeated, lottery conditions
            // unmet, a draw with nothing, and a successful draw naming the item in {0} from s.
            errorDescErrorCode_JPN.Add(ErrorCode.Goblin_LeftNum, new ErrorDesc.Desc("現在のマップ、盗賊団残り{0}！！", "u", ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.Goblin_AllDead, new ErrorDesc.Desc("盗賊団は全て討伐されました！", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.Goblin_BossDead, new ErrorDesc.Desc("盗賊団首領は討伐されました！", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.LotteryStarCardCondition, new ErrorDesc.Desc("条件を満たしていません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.LotterySuccessButNoItem, new ErrorDesc.Desc("残念！今回は何も獲得できませんでした。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.LotterySuccessGetItem, new ErrorDesc.Desc("占い成功、{0} を獲得。", "s", ErrorDesc.DescType.Tips));


            // Lottery special gold and special diamonds with the amount in {0} from u; 100 gives
            // 100 特殊金貨を獲得。.
            errorDescErrorCode_JPN.Add(ErrorCode.LotteryGetGold, new ErrorDesc.Desc("{0} 特殊金貨を獲得。", "u", ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.LotteryGetDiamond, new ErrorDesc.Desc("{0} 特殊ダイヤを獲得。", "u", ErrorDesc.DescType.Tips));

            // Dark land queue and floors: entry cooldown, waiting for a match, joined floor in
            // {0}, top floor, floor restriction in {0}, boss gate, a system error, the opening
            // days written into the text, level shortfall in {0}, and the daily coin cap.
            errorDescErrorCode_JPN.Add(ErrorCode.Darkness_EnterCDTime, new ErrorDesc.Desc("暗黒の地挑戦待機中。しばらくお待ちください。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.Darkness_WaitAllocInQuenen, new ErrorDesc.Desc("現在、順番待ち。マッチングをお待ち下さい。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.Darkness_JoinSuccess, new ErrorDesc.Desc("第{0}層リスト加入成功。しばらくお待ちください", "u", ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.Darkness_MaxFloor, new ErrorDesc.Desc("暗黒の地の最大層です。", string.Empty, ErrorDesc.DescType.Tips));

            errorDescErrorCode_JPN.Add(ErrorCode.Darkness_TargetMapError, new ErrorDesc.Desc("現在第{0}層のみ挑戦可能", "u", ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.Darkness_BOSSNotDead, new ErrorDesc.Desc("この層のBOSS撃破で次の層に移動可能", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.System_Error_Unknow, new ErrorDesc.Desc("システムエラー", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.Darkness_ActivityNoStart, new ErrorDesc.Desc("勢力イベント毎週火曜、木曜、土曜解禁。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.Darkness_PlayerLevel_Low, new ErrorDesc.Desc("{0} レベル不足です。暗黒の地に挑戦できません。", "u", ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.Darkness_AddPebble_AddMax, new ErrorDesc.Desc("本日の暗黒コイン上限です。これ以上増加しません。", string.Empty, ErrorDesc.DescType.Tips));

            // Queue full; queue place with the floor in {0} and the rank in {1} from u,u, where 4
            // and 12 give 現在、第4層の順番待ちリスト第12位です。; item use limits; current floor; a boss blocking
            // transfer; faction choice; joining a named faction; daily elite cap.
            errorDescErrorCode_JPN.Add(ErrorCode.Darkness_NextPlayerMore_Wait, new ErrorDesc.Desc("人数がいっぱいです。マッチングまでしばらくお待ちください。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.Darkness_Quenen_Sort_MC, new ErrorDesc.Desc("現在、第{0}層の順番待ちリスト第{1}位です。", "u,u", ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.Darkness_Not_UseItem, new ErrorDesc.Desc("このアイテムは暗黒の地のみ使用可能です。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.Darkness_Already_In_Floor, new ErrorDesc.Desc("第{0}層にいます。", "u", ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.Darkness_Transform_Failed_BOSS, new ErrorDesc.Desc("第{0}層のBOSSに転送が阻止されました。", "u", ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.Darkness_Need_Kill_BOSS, new ErrorDesc.Desc("この層のBOSS撃破で転送可能。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.Darkness_SelectCamp, new ErrorDesc.Desc("勢力を選択", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.Darkness_SelectCampED, new ErrorDesc.Desc("勢力は選択済みです。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.Darkness_JoinCamp, new ErrorDesc.Desc("{0}加入成功。", "s", ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.Darkness_KillMonsterMax, new ErrorDesc.Desc("本日、精鋭モンスターの撃破が上限になりました。暗黒コインは入手できません。", string.Empty, ErrorDesc.DescType.Tips));

            // Elites killed today in {0} against the cap in {1}, elites left on the map in {0},
            // and a point reward with the base in {0} and the special part in {1}. Reusing a
            // scroll on the same floor is refused. Ordinary and diamond lottery limits and
            // cooldowns follow.
            errorDescErrorCode_JPN.Add(ErrorCode.Darkness_KillMonsterNow, new ErrorDesc.Desc("本日、{0}体の精鋭を撃破、上限{1}体", "u,u", ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.Darkness_CurMapMonsterNumber, new ErrorDesc.Desc("現在のマップ残り{0}体の精鋭モンスター", "u",ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.Darkness_PointReward, new ErrorDesc.Desc("戦績基礎報酬{0}（特殊{1}）", "u,u", ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.Darkness_Not_UseItem_SameFloor, new ErrorDesc.Desc("同じ階層の巻物を重複して使用できません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.LotteryGoldLimitCount, new ErrorDesc.Desc("本日はこれ以上普通占いができません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.LotteryGoldFreeRstTime, new ErrorDesc.Desc("普通占い冷却中", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.LotteryGoldFreeLimitCount, new ErrorDesc.Desc("本日の普通占い回数がなくなりました。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.LotteryDiamondLimitCount, new ErrorDesc.Desc("本日はこれ以上運命占いができません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.LotteryDiamondFreeRstTime, new ErrorDesc.Desc("無料運命占い冷却中", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.LotteryDiamondFreeLimitCount, new ErrorDesc.Desc("本日の運命占い回数がなくなりました。", string.Empty, ErrorDesc.DescType.Tips));

            // Pet territory battles: order purchase cap, diamonds and gold short, purchase
            // success, no pet chosen, no order, territory changed, repeated pet and pet missing.
            errorDescErrorCode_JPN.Add(ErrorCode.PvpPet_Reel_Max, new ErrorDesc.Desc("略奪令はこれ以上購入できません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.PvpPet_Not_Enough_Diamond, new ErrorDesc.Desc("ダイヤ不足です。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.PvpPet_Not_Enough_Coin, new ErrorDesc.Desc("金貨不足です。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.PvpPet_Purc_Reel_Succ, new ErrorDesc.Desc("略奪令購入成功", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.PvpPet_No_Battle_Pet, new ErrorDesc.Desc("出陣する魔獣を選択", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.PvpPet_No_Reel, new ErrorDesc.Desc("略奪令不足です。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.PvpPet_Have_City_Occupy, new ErrorDesc.Desc("領地に変化が生じました。右上の更新ボタンを押してください。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.PvpPet_Have_Repeat, new ErrorDesc.Desc("魔獣の出陣が重複しています。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.PvpPet_Have_Exist, new ErrorDesc.Desc("魔獣が存在しません。", string.Empty, ErrorDesc.DescType.Tips));

            // Pet already holds territory, territory missing, protection with seconds in {0}, the
            // opening hours written into the text, and territory already held.
            errorDescErrorCode_JPN.Add(ErrorCode.PvpPet_Have_Occupy, new ErrorDesc.Desc("魔獣はすでに他の領地を占領しています。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.PvpPet_Have_Not_City, new ErrorDesc.Desc("領地が存在しません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.PvpPet_Have_Proc_Time, new ErrorDesc.Desc("領地は保護中です。{0}秒後、保護が解除されます。", "u", ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.PvpPet_Have_No_Open, new ErrorDesc.Desc("イベントは毎日10:00-22:00に開催", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.PvpPet_Have_MySelf, new ErrorDesc.Desc("この領地は占領済みです。", string.Empty, ErrorDesc.DescType.Tips));


            // Guild war bidding: deputy rank required, guild not listed, bid success with the
            // current bid in {0}, supplies short, one bid per guild, required supplies in {0},
            // success, success replacing a named guild in {0}, and list full.
            errorDescErrorCode_JPN.Add(ErrorCode.GuildWar_OnlyVicLeader, new ErrorDesc.Desc("副団長以上の職位で入札に参加可能。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildWar_YourGuildNotIn, new ErrorDesc.Desc("軍団は入札リスト上にありません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildWar_CHUJIASuccess, new ErrorDesc.Desc("入札成功。現在の入札 {0}", "u", ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildWar_CHUJIAFailed, new ErrorDesc.Desc("物資不足です。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildWar_GuildOneZG, new ErrorDesc.Desc("入札は1件のみ可能。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildWar_JingJiaFailed, new ErrorDesc.Desc("入札必要軍団物資 {0}", "u", ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildWar_JingJiaSuccess, new ErrorDesc.Desc("入札成功。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildWar_JingJiaSuccessQD, new ErrorDesc.Desc("入札成功。{0} 軍団と入れ変わりました。", "s", ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildWar_JingJiaKengMore, new ErrorDesc.Desc("入札リストがいっぱいです。", string.Empty, ErrorDesc.DescType.Tips));
            // Guild war entry and cannons: guilds only, outside bidding time, elite rank required,
            // not on the match list, cannon waiting and cannon used with a name in {0}; then guild
            // skill research and learning with level, supply, prestige and contribution shortages.
            errorDescErrorCode_JPN.Add(ErrorCode.GuildWar_OnlyGuildJoin, new ErrorDesc.Desc("軍団のみ軍団戦争に参加可能。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildWar_NotInTime, new ErrorDesc.Desc("入札時間ではありません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildWar_OnlyGuildAdminJoin, new ErrorDesc.Desc("軍団精鋭以上の職位で軍団戦争に参加可能。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildWar_NotStartBattle, new ErrorDesc.Desc("軍団が対戦リストにありません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildWar_CannonInCD, new ErrorDesc.Desc("{0} は現在待機中です。", "s", ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildWar_UseCannonSuccess, new ErrorDesc.Desc("{0} 使用成功！", "s", ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildWar_GuildLeaderResearchSkill, new ErrorDesc.Desc("副団長以上の職位でスキル研究が可能。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildWar_GuildSearchFailed, new ErrorDesc.Desc("軍団スキル研究失敗。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildWar_GuildLevelNot, new ErrorDesc.Desc("軍団レベル不足です。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildWar_GuildResNot, new ErrorDesc.Desc("軍団物資不足です。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildWar_GuildSearchSuccess, new ErrorDesc.Desc("軍団スキル研究成功。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildWar_GuildSkillStudySuccess, new ErrorDesc.Desc("軍団スキル習得成功。低級スキル効果を入れ替え。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildWar_GuildSkillStudyFailed, new ErrorDesc.Desc("軍団スキル習得失敗。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildWar_PrestigeNotEnough, new ErrorDesc.Desc("名声不足です。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildWar_SelfGuildResEnough, new ErrorDesc.Desc("軍団貢献不足です。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildWar_GuildSkillNotYanJiu, new ErrorDesc.Desc("現在のレベルスキルは未研究です。", string.Empty, ErrorDesc.DescType.Tips));

            // Guild perk purchase and claim results, already bought, not bought today, and already
            // claimed today.
            errorDescErrorCode_JPN.Add(ErrorCode.GuildWar_BuyGuildBuffFailed, new ErrorDesc.Desc("軍団特典購入失敗", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildWar_BuyGuildBuffSuccess, new ErrorDesc.Desc("軍団特典購入成功", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildWar_GetGuildBuffFailed, new ErrorDesc.Desc("軍団特典受け取り失敗", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildWar_GetGuildBuffSuccess, new ErrorDesc.Desc("軍団特典受け取り成功", string.Empty, ErrorDesc.DescType.Tips));

            errorDescErrorCode_JPN.Add(ErrorCode.GuildWar_GuildBuffAlreadyBuy, new ErrorDesc.Desc("この特典はすでに購入済みです。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildWar_GuildBuffNotBuy, new ErrorDesc.Desc("この特典は本日未購入です。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildWar_AlreadyGetGuildBuff, new ErrorDesc.Desc("本日、この特典は受取済みです。", string.Empty, ErrorDesc.DescType.Tips));

            // Guild home full, and the current guild home notice sent with DescType.Chat and a
            // guild name in {0} inside angle brackets.
            errorDescErrorCode_JPN.Add(ErrorCode.GuildHome_PlayerMoreEnterFailed, new ErrorDesc.Desc("その軍団駐屯地は人数がいっぱいです。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.GuildHome_PlayerEnter, new ErrorDesc.Desc("現在<{0}>の軍団駐屯地に所属", "s", ErrorDesc.DescType.Chat));


            // Cross-server battlefield: full, not open, entry failure, allocation busy, leave
            // chests for others, war record gained in {0} from u (50 gives 獲得戦功:50), and server
            // closed.
            errorDescErrorCode_JPN.Add(ErrorCode.CrosBattle_CurMaxMapLine, new ErrorDesc.Desc("共通サーバ戦場が満員です。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.CrosBattle_AcHasNotOpen, new ErrorDesc.Desc("イベント未開催", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.CrosBattle_EnterFailed, new ErrorDesc.Desc("サーバ間戦場移動失敗", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.CrosBattle_AllocLineBusy, new ErrorDesc.Desc("しばらくお待ち下さい。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.CrosBattle_AlreadyCollect, new ErrorDesc.Desc("他のプレイヤーのためにも宝箱を残してあげてください。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.CrosBattle_AddRecord, new ErrorDesc.Desc("獲得戦功:{0}", "u", ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.CrosBattle_AlreadyClose, new ErrorDesc.Desc("共通サーバーが閉じました。", string.Empty, ErrorDesc.DescType.Tips));


            // Cross-server arena team and room checks: empty party, not leader, members not ready,
            // room missing, offline, in an event, room in play, room full, refused, not in a room
            // and kick failure. CrosArenaNotHeader and CrosArenaKickFail hold the same text under
            // two keys.
            errorDescErrorCode_JPN.Add(ErrorCode.CrosArenaTeamNull, new ErrorDesc.Desc("現在パーティにメンバーはいません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.CrosArenaNotHeader, new ErrorDesc.Desc("あなたは隊長ではありません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.CrosArenaNotReady, new ErrorDesc.Desc("メンバーが揃っていません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.CrosArenaHourseNull, new ErrorDesc.Desc("ルームが存在しません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.CrosArenaPlayerNotOnline, new ErrorDesc.Desc("オフライン", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.CrosArenaPlayerActiveing, new ErrorDesc.Desc("イベントに参加中", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.CrosArenaAlreadyStart, new ErrorDesc.Desc("ルームでプレイ中", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.CrosArenaAlreadyFull, new ErrorDesc.Desc("ルームがいっぱいです。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.CrosArenaRefuse, new ErrorDesc.Desc("参加を拒否されました。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.CrosArenaReadyFail, new ErrorDesc.Desc("ルーム参加してません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.CrosArenaKickFail, new ErrorDesc.Desc("あなたは隊長ではありません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.CrosArenaMatchMateTimeOut, new ErrorDesc.Desc("メンバーマッチング超過", string.Empty, ErrorDesc.DescType.Tips));

            // Match timeouts, entry failure, already in the room, invite sent, matching started,
            // already in the arena, matching in progress, not matching, cannon cooldown, retry,
            // arena closed, invite level short, and a buff gained with a name in {0}.
            errorDescErrorCode_JPN.Add(ErrorCode.CrosArenaMatchTeamTimeOut, new ErrorDesc.Desc("相手のマッチング超過", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.CrosArenaEnterFailed, new ErrorDesc.Desc("入場失敗", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.CrosArenaAlreadyExist, new ErrorDesc.Desc("ルーム内参加済み", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.CrosArenaJoinSucc, new ErrorDesc.Desc("招待を送信しました", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.CrosArenaAlreadyMatch, new ErrorDesc.Desc("マッチング開始", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.CrosArenaAlreadyGame, new ErrorDesc.Desc("サーバ間競技場に参加中", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.CrosArenaMatchIng, new ErrorDesc.Desc("マッチング中", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.CrosArenaHasNoMatch, new ErrorDesc.Desc("マッチングしてません", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.CrosArenaHasCd, new ErrorDesc.Desc("大砲冷却中", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.CrosArenaHasFull, new ErrorDesc.Desc("再度お試しください。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.CrosArenaHasClose, new ErrorDesc.Desc("サーバ間競技場は終了しました。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.CrosArenaLevelNotEnougth, new ErrorDesc.Desc("招待レベル不足です。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.CrosArenaGatherBuff, new ErrorDesc.Desc("{0} BUFFを獲得", "s", ErrorDesc.DescType.Tips));

            // Sign-in and login rewards: already signed, diamonds short, no reward, login count
            // short, reward taken, online reward taken and online time not reached.
            errorDescErrorCode_JPN.Add(ErrorCode.MiscSysHasNotSign, new ErrorDesc.Desc("チェック済み", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.MiscSysHasNotCoin, new ErrorDesc.Desc("ダイヤ不足", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.MiscSysHasNotExist, new ErrorDesc.Desc("累計ログイン報酬なし", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.MiscSysHasNotEougth, new ErrorDesc.Desc("累計ログイン回数不足", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.MiscSysHasGetReward, new ErrorDesc.Desc("累計ログイン報酬受取済み", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.MiscSysOnlineHasGetReward, new ErrorDesc.Desc("オンライン報酬受取済み", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.MiscSysOnlineNotEnough, new ErrorDesc.Desc("時間未達成、受け取れません", string.Empty, ErrorDesc.DescType.Tips));

            // Level rewards, angel investment, seven-day missions and the tower lottery; none of
            // these templates takes arguments.
            errorDescErrorCode_JPN.Add(ErrorCode.PlayerLevelRewardNotEnoughLevel, new ErrorDesc.Desc("レベル不足のため受け取れません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.PlayerLevelRewardHadReward, new ErrorDesc.Desc("当報酬受取済み", string.Empty, ErrorDesc.DescType.Tips));

            errorDescErrorCode_JPN.Add(ErrorCode.AngelInvestmentBuy_OutOfTime, new ErrorDesc.Desc("天使の投資イベントは終了しました", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.AngelInvestmentBuy_Exist, new ErrorDesc.Desc("購入済み", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.AngelInvestmentGet_NotExist, new ErrorDesc.Desc("未購入", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.AngelInvestmentGet_NextDay, new ErrorDesc.Desc("本日の投資は受取済みです。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.AngelInvestmentGet_OutOfNumber, new ErrorDesc.Desc("当投資の受取は終了", string.Empty, ErrorDesc.DescType.Tips));

            errorDescErrorCode_JPN.Add(ErrorCode.SevenDayMission_NotCompletion, new ErrorDesc.Desc("任務が完了していません", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.SevenDayMission_IsFinish, new ErrorDesc.Desc("任務終了", string.Empty, ErrorDesc.DescType.Tips));

            errorDescErrorCode_JPN.Add(ErrorCode.LotteryForTower_NotEnoughMoney, new ErrorDesc.Desc("特殊ダイヤ不足です。", string.Empty, ErrorDesc.DescType.Tips));

            // World boss announcements use DescType.Chat; CnText4BossLuckerNotice puts a player
            // name into {0} inside angle brackets.
            errorDescErrorCode_JPN.Add(ErrorCode.CnText4BossWaring, new ErrorDesc.Desc("異界BOSSが世界への侵略を開始！勇者たちよ、剣を取り戦いに備えよ！", string.Empty, ErrorDesc.DescType.Chat));
            errorDescErrorCode_JPN.Add(ErrorCode.CnText4BossLuckerNotice, new ErrorDesc.Desc("幸運プレイヤー：勇者<{0}>が異界BOSSとの交戦中「虚空の落し物」を獲得。", "s", ErrorDesc.DescType.Chat));
            errorDescErrorCode_JPN.Add(ErrorCode.CnText4BossDoingNotice, new ErrorDesc.Desc("異界BOSSの戦闘が進行中！", string.Empty, ErrorDesc.DescType.Chat));

            // The top-player notice is registered with Tips while the boss announcements around it
            // use Chat; the kind is set per entry, not per group of keys.
            errorDescErrorCode_JPN.Add(ErrorCode.CnText4BossTopOneNotice, new ErrorDesc.Desc("TOPプレイヤー：勇者<{0}>が異界BOSSとの戦闘で大活躍！「虚空王者宝箱」を獲得。", "s", ErrorDesc.DescType.Tips));

            // Boss driven off after a hard fight; one closing message each for withdrawal and for
            // defeat.
            errorDescErrorCode_JPN.Add(ErrorCode.CnText4BossSuccEndNotice, new ErrorDesc.Desc("激戦の末、異界BOSSを撃退。世界に平和を取り戻した。", string.Empty, ErrorDesc.DescType.Chat));

            errorDescErrorCode_JPN.Add(ErrorCode.CnText4BossFailEndNotice, new ErrorDesc.Desc("異界BOSSが一時撤退？！世界につかの間の平和が訪れた。", string.Empty, ErrorDesc.DescType.Chat));

            // The stronger boss returns after a delay of 30 seconds that is written into the text;
            // nothing here links that number to a timer.
            errorDescErrorCode_JPN.Add(ErrorCode.CnText4BossScheduleEndNotice, new ErrorDesc.Desc("勇者たちが異界BOSSを撃破！！しかし、それもつかの間、30秒後に更に強力な異界BOSSが戦場に出現。戦いに備えよ。", string.Empty, ErrorDesc.DescType.Chat));

            // Five-minute and one-minute warnings; the times are literal in each text.
            errorDescErrorCode_JPN.Add(ErrorCode.CnText4BossFiveMinuteNotice, new ErrorDesc.Desc("異界BOSSが5分後に出現！勇者たち、迎撃体制を整えよ！", string.Empty, ErrorDesc.DescType.Chat));

            errorDescErrorCode_JPN.Add(ErrorCode.CnText4BossOneMinuteNotice, new ErrorDesc.Desc("異界BOSSは1分後に出現！戦闘準備！", string.Empty, ErrorDesc.DescType.Chat));

            // Event end, with the map said to vanish after one minute, a literal value.
            errorDescErrorCode_JPN.Add(ErrorCode.CnText4BossEndNotice, new ErrorDesc.Desc("異界BOSS出現イベント終了。マップは1分後に消失。", string.Empty, ErrorDesc.DescType.Chat));

            // Goblin warning with a three-minute delay fixed in the text.
            errorDescErrorCode_JPN.Add(ErrorCode.CnTextGoblinWarningNotice, new ErrorDesc.Desc("世界各地に盗賊団の痕跡を発見！3分後に彼らの行方が判明！", string.Empty, ErrorDesc.DescType.Chat));

            // Goblin start notices come in four arities, one key each: Notice1 takes one map name,
            // Notice2 two, Notice3 three, Notice4 four, with code lists s, s,s, s,s,s and s,s,s,s.
            // The caller picks the key matching the number of names; five names would need a new
            // key. Worked case: Notice2 with A and B reads <A>と<B>で財宝盗賊団...
            errorDescErrorCode_JPN.Add(ErrorCode.CnTextGoblinBeginNotice1, new ErrorDesc.Desc("<{0}>で財宝盗賊団の痕跡を発見。ヤツらを殲滅し、宝の地図を手に入れろ！", "s", ErrorDesc.DescType.Chat));

            errorDescErrorCode_JPN.Add(ErrorCode.CnTextGoblinBeginNotice2, new ErrorDesc.Desc("<{0}>と<{1}>で財宝盗賊団の痕跡を発見！ヤツらを殲滅し、宝の地図を手に入れろ！", "s,s", ErrorDesc.DescType.Chat));

            errorDescErrorCode_JPN.Add(ErrorCode.CnTextGoblinBeginNotice3, new ErrorDesc.Desc("<{0}> <{1}> <{2}>で財宝盗賊団の痕跡を発見！ヤツらを殲滅し、宝の地図を手に入れろ！", "s,s,s", ErrorDesc.DescType.Chat));

            errorDescErrorCode_JPN.Add(ErrorCode.CnTextGoblinBeginNotice4, new ErrorDesc.Desc("<{0}> <{1}> <{2}> <{3}>で財宝盗賊団の痕跡を発見！ヤツらを殲滅し、宝の地図を手に入れろ！", "s,s,s,s", ErrorDesc.DescType.Chat));

            // In-progress notices repeat the four-arity scheme: one to four names in angle
            // brackets separated by spaces, the code list growing by one s per name.
            errorDescErrorCode_JPN.Add(ErrorCode.CnTextGoblinInProcessNotice1, new ErrorDesc.Desc("財宝盗賊団イベント進行中。盗賊団が<{0}>各地に出現中。", "s", ErrorDesc.DescType.Chat));

            errorDescErrorCode_JPN.Add(ErrorCode.CnTextGoblinInProcessNotice2, new ErrorDesc.Desc("財宝盗賊団イベント進行中。盗賊団が<{0}> <{1}>各地に出現中。", "s,s", ErrorDesc.DescType.Chat));

            errorDescErrorCode_JPN.Add(ErrorCode.CnTextGoblinInProcessNotice3, new ErrorDesc.Desc("財宝盗賊団イベント進行中。盗賊団が<{0}> <{1}> <{2}>各地に出現中。", "s,s,s", ErrorDesc.DescType.Chat));

            errorDescErrorCode_JPN.Add(ErrorCode.CnTextGoblinInProcessNotice4, new ErrorDesc.Desc("財宝盗賊団イベント進行中。盗賊団が<{0}> <{1}> <{2}> <{3}>各地に出現中。", "s,s,s,s", ErrorDesc.DescType.Chat));

            // Goblin event end and boss appearance, both Chat without arguments.
            errorDescErrorCode_JPN.Add(ErrorCode.CnTextGoblinEndNotice, new ErrorDesc.Desc("盗賊団たちが姿を消した。財宝盗賊団イベント終了！", string.Empty, ErrorDesc.DescType.Chat));

            errorDescErrorCode_JPN.Add(ErrorCode.CnTextGoblinBossNotice, new ErrorDesc.Desc("盗賊団首領が出現！！！ヤツを倒せば「宝地図の黄金箱」が入手可能！！", string.Empty, ErrorDesc.DescType.Chat));


            // Soul-bond buff texts for levels 1 to 3. The bracketed markers around each effect are
            // plain characters in the literal with no braces, so composite formatting leaves them
            // exactly as written.
            errorDescErrorCode_JPN.Add(ErrorCode.CnTextCompanion1, new ErrorDesc.Desc("魂の絆Lv1 BUFF効果：[00ff00]体力+3%[-]", string.Empty, ErrorDesc.DescType.Chat));
            errorDescErrorCode_JPN.Add(ErrorCode.CnTextCompanion2, new ErrorDesc.Desc("魂の絆Lv2 BUFF効果：[00ff00]体力、物理防御、魔法防御+3%[-]", string.Empty, ErrorDesc.DescType.Chat));
            errorDescErrorCode_JPN.Add(ErrorCode.CnTextCompanion3, new ErrorDesc.Desc("魂の絆Lv3 BUFF効果：[00ff00]体力、物理防御、魔法防御、光ダメージ、物理ダメージ、闇ダメージ、魔法ダメージ+3%[-]", string.Empty, ErrorDesc.DescType.Chat));

            // Quiz: question number in {0} and choice in {1} from u,s, so 2 and B give 第2題、Bを選択。.
            // The quiz king and lucky rewards take experience in {0} and gold in {1}; their 3x and
            // 2x multipliers are literal text.
            errorDescErrorCode_JPN.Add(ErrorCode.CnTextAnswerPlayResult, new ErrorDesc.Desc("第{0}題、{1}を選択。", "u,s", ErrorDesc.DescType.Chat));
            errorDescErrorCode_JPN.Add(ErrorCode.CnTextAnswerRewardFirst, new ErrorDesc.Desc("「幸運クイズ」でクイズ王になりました。クイズ王は3倍の収益を獲得。経験値{0}、金貨{1}。", "u,u", ErrorDesc.DescType.Chat));
            errorDescErrorCode_JPN.Add(ErrorCode.CnTextAnswerRewardLucky, new ErrorDesc.Desc("「幸運クイズ」で幸運プレイヤーに選出されました。2倍の収益を獲得。経験値{0}、金貨{1}。", "u,u", ErrorDesc.DescType.Chat));
            errorDescErrorCode_JPN.Add(ErrorCode.CnTextAnswerPlayNoStart, new ErrorDesc.Desc("幸運クイズイベントが終了しました。", string.Empty, ErrorDesc.DescType.Chat));

            // A wild boss kill with a player in {0} and the boss in {1} from s,s, then rename item
            // used, wing level cap, wing gold short, wing locked and holiday event timing.
            errorDescErrorCode_JPN.Add(ErrorCode.CnTextWildBossDead, new ErrorDesc.Desc("勇者<{0}>が野外BOSS<{1}>を討伐。大量の財産を獲得！", "s,s", ErrorDesc.DescType.Chat));

            errorDescErrorCode_JPN.Add(ErrorCode.CnReuseReNameItem, new ErrorDesc.Desc("改名アイテムを使用しました。ログイン時、改名が可能です。", string.Empty, ErrorDesc.DescType.Tips));

            errorDescErrorCode_JPN.Add(ErrorCode.CnWingLevelLimit, new ErrorDesc.Desc("翼レベルアップ上限です。これ以上レベルアップできません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.CnWingRiseNeedGold, new ErrorDesc.Desc("翼レベルアップに必要な金貨が足りません。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.CnWingNotOk, new ErrorDesc.Desc("翼は未解禁です。", string.Empty, ErrorDesc.DescType.Tips));
            errorDescErrorCode_JPN.Add(ErrorCode.CnHolidayActiveNotBeenTime, new ErrorDesc.Desc("イベントは終了していません", string.Empty, ErrorDesc.DescType.Tips));


        }

    }
}
