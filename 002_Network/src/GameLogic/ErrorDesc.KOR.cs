/*
 * Fills the Korean message table, keyed by server result code, that ErrorDesc uses to turn a code
 * into text a player can read. InitErrorCode_KOR takes no input and returns nothing. It makes one
 * Add call per code into the shared static collection ErrorDesc.errorDescErrorCode_KOR. Each value
 * is an ErrorDesc.Desc whose constructor stores three things unchanged in text, paramTypes and
 * enumValue: the message, its comma-separated argument letters, and its DescType bits. Because the
 * table is static state filled by side effect, this method has to run before any Korean lookup,
 * and running it a second time would repeat every Add. Nearly every entry carries Tips (bit value
 * 1). A smaller set carries Chat (4), three carry Hide (2), and the Log bit (128) appears only on
 * OK and SystemWarning.
 */
namespace GameLogic
{
	public partial class ErrorDesc
	{
		/// <summary>
		/// Registers the Korean text for every server result code in the Korean table. Each entry
		/// pairs a code with three things: the message text, a comma-separated list of argument
		/// type letters, and the DescType flags that choose where the message shows. Each code is
		/// added once. A code registered twice, or one added again after this method has run,
		/// depends on how the table handles repeated keys, so new codes belong in a single new
		/// line.
		/// </summary>
		private static void InitErrorCode_KOR()
		{
			// OK is the only entry that sets all four flags: Tips, Chat, Log and Report. This
			// shows DescType is a bit set whose channels can be combined with |. The text is "OK"
			// with no arguments, so the type list stays empty.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.OK, new ErrorDesc.Desc("OK", string.Empty, ErrorDesc.DescType.Tips | ErrorDesc.DescType.Chat | ErrorDesc.DescType.Log | ErrorDesc.DescType.Report));
			// When the text has no {n} placeholders, the type list is string.Empty. Every entry
			// follows this rule: the number of letters in the list equals the number of distinct
			// placeholders in the text.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.SystemChangeMapNoWayPt, new ErrorDesc.Desc("목표 지점으로 워프하지 못했습니다. 설정에 오류가 있습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// Tips alone puts the value 1 in enumValue. The text says the warp to the map failed
			// because of a settings error. Unlike the waypoint line above, no argument says which
			// map was meant, so the type list is empty and the placeholder count stays at zero.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.SystemChangeMapNoMap, new ErrorDesc.Desc("해당 맵으로 워프하지 못했습니다. 설정에 오류가 있습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// This is a general map-change failure whose text gives no cause. More specific
			// causes, such as death, illusion state or a target equal to the current map, have
			// codes of their own further down. Each of those has its own fixed sentence, and which
			// one appears depends only on the code the server sends.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.SystemChangeMapFailed, new ErrorDesc.Desc("맵 전환 실패", string.Empty, ErrorDesc.DescType.Tips));
			// The text reports a map settings error in two words. Like every entry without
			// placeholders, it passes string.Empty as the type list, so zero letters match zero
			// placeholders.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.SystemErrorMapCfg, new ErrorDesc.Desc("맵 설정 오류", string.Empty, ErrorDesc.DescType.Tips));
			// The comma inside the text has no space after it. Many Korean entries here use that
			// style, so it is part of the literal text and not a separator read by code.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.SystemPlayerCoupleBack, new ErrorDesc.Desc("제출 성공,소중한 의견 감사합니다!", string.Empty, ErrorDesc.DescType.Tips));
			// Death and battle are named together in this sentence. SystemDeadChangeSceneFailed
			// further down covers death alone. The player sees whichever sentence belongs to the
			// code the server returns, and no check in this table chooses between them.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.SystemChangeMapFailedPlayerDeadOrBattle, new ErrorDesc.Desc("사망 혹은 전투 상태에서는 워프할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The leading space is part of the stored text. This entry also sets the Log flag
			// along with Tips, so the warning is both shown to the player and logged.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.SystemWarning, new ErrorDesc.Desc(" 건전한 게임을 추구하며 불법 프로그램 사용을 금지합니다.", string.Empty, ErrorDesc.DescType.Tips | ErrorDesc.DescType.Log));
			// The cooldown text gives no remaining time. Entries that do show a countdown, such as
			// GuildHome_SummonMonsterCD, carry a "u" letter and a {0} placeholder. Showing a time
			// here would need both the placeholder in the text and the letter in the type list.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.SystemTransferMapCD, new ErrorDesc.Desc("맵 워프 쿨타임 중입니다. 잠시 후에 시도해 주세요.", string.Empty, ErrorDesc.DescType.Tips));
			// The text means "not enough gold". SkillMoneyNotEnough further down registers an
			// identical string under a different code. The two literals are separate, so editing
			// one leaves the other unchanged.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.SystemNotEnoughMoney, new ErrorDesc.Desc("골드 부족", string.Empty, ErrorDesc.DescType.Tips));
			// Gather failure and gather success are adjacent codes with short fixed texts, and
			// both carry only the Tips bit.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.SystemGatherFailed, new ErrorDesc.Desc("수집 실패", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.SystemGatherSuccess, new ErrorDesc.Desc("수집 성공", string.Empty, ErrorDesc.DescType.Tips));
			// The receive-success text here is repeated word for word under GuildReward_Success.
			// The failure text on the next line is repeated under GuildReward_Failed and
			// GetRankRewardFailed. Each copy is its own literal, so a wording change has to be
			// made in every place.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.SystemGettingSuccess, new ErrorDesc.Desc("수령 성공", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.SystemGettingFailed, new ErrorDesc.Desc("수령 실패", string.Empty, ErrorDesc.DescType.Tips));
			// The text refers to the illusion state. It is stored exactly as typed, so spacing
			// such as "전환할수" without a space is shown as written.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.SystemBitMapPlaneChangeSceneFailed, new ErrorDesc.Desc("일루젼 상태에서는 맵을 전환할수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// This is the death-only counterpart of the dead-or-battle code above. The two texts
			// differ only in naming battle, so the code alone decides which wording appears.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.SystemDeadChangeSceneFailed, new ErrorDesc.Desc("사망 상태에서는 맵을 전환할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text refuses a map change because the target map is the one the player is
			// already on. The comparison happens wherever this code is raised. This entry only
			// supplies the sentence.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.SystemTheSameMapChangeSceneFailed, new ErrorDesc.Desc("목표 맵과 자신이 위치한 맵이 동일하여 맵 전환에 실패했습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// These two variants of SystemGettingFailed give a reason: nothing can be accepted, or
			// something has to be bought first. The plain failure code above gives no reason.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.SystemGettingFailed4NoneGet, new ErrorDesc.Desc("수락 가능한 항목이 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.SystemGettingFailed4NeedBuy, new ErrorDesc.Desc("구매한 뒤 다시 시도해 주세요.", string.Empty, ErrorDesc.DescType.Tips));
			// The role codes start here and cover deletion, creation, naming and the character
			// count. None of them takes an argument, so a rejected name, career or limit is never
			// written into the text.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.RoleLoginCannotDelete, new ErrorDesc.Desc("캐릭터가 접속한 상태에서는 삭제할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The name, career and camp creation failures each have their own code. Their fixed
			// texts all end in the same "생성 실패" phrase and differ only in the word before it.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.RoleInvalidName, new ErrorDesc.Desc("캐릭터명 생성 실패", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.RoleInvalidCareer, new ErrorDesc.Desc("캐릭터 직업 생성 실패", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.RoleInvalidCamp, new ErrorDesc.Desc("캐릭터 진영 생성 실패", string.Empty, ErrorDesc.DescType.Tips));
			// RoleCreateFailed is the general creation failure. It is kept apart from the three
			// specific causes above, which name the field that failed.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.RoleCreateFailed, new ErrorDesc.Desc("캐릭터 생성 실패", string.Empty, ErrorDesc.DescType.Tips));
			// The text says the character name is already taken. The name is not passed in, so the
			// type list is string.Empty and the message reads the same for every name.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.RoleCreateNameExist, new ErrorDesc.Desc("사용 중인 캐릭터 명입니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.RoleChangeNamefailed, new ErrorDesc.Desc("캐릭터명 변경 실패", string.Empty, ErrorDesc.DescType.Tips));
			// The text says too many characters have been created. The actual limit is not an
			// argument, so it never appears in the message.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.RoleNumOutOfRange, new ErrorDesc.Desc("생성한 캐릭터가 너무 많습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The UseSkillError codes start here. Most are short fixed tips. Only the
			// target-related codes further down in this group carry arguments, and three of those
			// also carry Hide instead of Tips.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.UseSkillErrorSkill, new ErrorDesc.Desc("해당 스킬이 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.UseSkillErrorNotLearn, new ErrorDesc.Desc("해당 스킬을 배우지 않았습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.UseSkillErrorCombo, new ErrorDesc.Desc("연속 스킬 오류", string.Empty, ErrorDesc.DescType.Tips));
			// The global cooldown and the skill's own cooldown are separate codes with separate
			// texts, so the player can tell which of the two timers blocked the skill.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.UseSkillErrorGlobalCD, new ErrorDesc.Desc("공동 쿨타임 중", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.UseSkillErrorCD, new ErrorDesc.Desc("스킬 쿨타임 중", string.Empty, ErrorDesc.DescType.Tips));
			// The text means "not enough energy". The next code, UseSkillErrorNoEnergy, registers
			// the same words.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.UseSkillErrorNoMp, new ErrorDesc.Desc("에너지 부족", string.Empty, ErrorDesc.DescType.Tips));
			// This code shares its text with UseSkillErrorNoMp above. The two codes stay distinct
			// keys even though the player sees the same words.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.UseSkillErrorNoEnergy, new ErrorDesc.Desc("에너지 부족", string.Empty, ErrorDesc.DescType.Tips));
			// The text says the allowed uses are spent. The count is not an argument, so it is
			// never shown.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.UseSkillErrorNoUseCounter, new ErrorDesc.Desc("횟수 사용 완료", string.Empty, ErrorDesc.DescType.Tips));
			// The text says no target was found. It is a plain tip with no argument, while the
			// three target errors that follow carry a code argument and the Hide bit.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.UseSkillErrorNoTarget, new ErrorDesc.Desc("목표 발견 못함", string.Empty, ErrorDesc.DescType.Tips));
			// Hide keeps this message off the player's screen while it is still registered. The
			// single "l" argument fills {0} in " 목표사망: code = {0}".
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.UseSkillErrorTargetDead, new ErrorDesc.Desc(" 목표사망: code = {0}", "l", ErrorDesc.DescType.Hide));
			// This is hidden like the entry above. Its one argument, of type "l", fills the code
			// placeholder.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.UseSkillErrorTargetCamp, new ErrorDesc.Desc(" 목표 진영: code = {0}", "l", ErrorDesc.DescType.Hide));
			// This is hidden too. The letter "l" must stay in step with {0}. Adding a placeholder
			// without adding a letter would leave the two lists out of step.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.UseSkillErrorTarget, new ErrorDesc.Desc(" 무효 목표: code = {0}", "l", ErrorDesc.DescType.Hide));
			// The text says the target cannot be attacked. It carries Tips (1), where the three
			// entries before it carry Hide (2), and it takes no argument.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.UseSkillErrorTargetStatus, new ErrorDesc.Desc("목표 공격 불가", string.Empty, ErrorDesc.DescType.Tips));
			// The three placeholders take "l,f,f" in order: the code, then x and y. For example,
			// 7, 12.5 and 3.0 become " 거리가 너무 멉니다: code = 7 x = 12.5 y = 3" once formatted. The
			// numbers shown depend on the formatter's default float output. Unlike the three
			// entries above, this one is shown as a tip.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.UseSkillErrorTargetDist, new ErrorDesc.Desc(" 거리가 너무 멉니다: code = {0} x = {1} y = {2}", "l,f,f", ErrorDesc.DescType.Tips));
			// The text reports an error while searching for the skill's target. It is fixed and
			// has no placeholder.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.UseSkillErrorSearchType, new ErrorDesc.Desc("스킬 목표 검색 오류", string.Empty, ErrorDesc.DescType.Tips));
			// For UseSkillErrorNotActive the text says only "passive skill". The reason the skill
			// cannot be cast is left for the player to infer.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.UseSkillErrorNotActive, new ErrorDesc.Desc("패시브 스킬", string.Empty, ErrorDesc.DescType.Tips));
			// The text says a weapon is required. Which weapon is needed is not passed in.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.UseSkillErrorNoMatchWeapon, new ErrorDesc.Desc("무기 필요", string.Empty, ErrorDesc.DescType.Tips));
			// UseSkillErrorNoRelease says magic skills cannot be used at all. The next code,
			// UseSkillErrorNoMagic, says casting is blocked in the current state. They are two
			// codes with two different sentences.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.UseSkillErrorNoRelease, new ErrorDesc.Desc("마법 스킬을 사용할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.UseSkillErrorNoMagic, new ErrorDesc.Desc("해당 상태에서 마법 시전을 할수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// UseSkillErrorActionState is the general state block for skills. The dash-specific
			// state message registered next lists its blocked states inside its own text.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.UseSkillErrorActionState, new ErrorDesc.Desc("해당 상태에서 스킬을 사용할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The bracketed list of states is part of the literal text. It is not built from
			// arguments, so it stays fixed if the server blocks dashing in other states.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.UseDashSkillErrorInStatus, new ErrorDesc.Desc("해당 상태에서 돌격할수 없습니다(변신,기절,빙결)", string.Empty, ErrorDesc.DescType.Tips));
			// The dash skill has three more failure codes: cooldown, lack of stamina, and
			// distance. Each has a fixed text and none takes an argument.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.UseDashSkillErrorInCD, new ErrorDesc.Desc("슬라이드 스킬 쿨타임 중", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.UseDashSkillErrorNoPhys, new ErrorDesc.Desc("슬라이드 스킬 체력 부족", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.UseDashSkillErrorDist, new ErrorDesc.Desc("슬라이드 스킬 거리가 너무 멉니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text says skills cannot be used on a virtual target.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.UseSkillErrorBlur, new ErrorDesc.Desc("가상 목표에 스킬을 사용할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text refuses a post-transformation skill while the player is not transformed.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.UseSkillErrorTranSkill, new ErrorDesc.Desc("변신하지 않은 상태에서 변신 후의 스킬을 사용할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The skill upgrade failures for maximum level, low character level, missing materials
			// and a skill that cannot be upgraded are four codes. Each has its own fixed sentence
			// and none carries a number.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.UseSkillErrorUpMax, new ErrorDesc.Desc("이미 최고 레벨입니다. 더 강화할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.UseSkillErrorUpPlayer, new ErrorDesc.Desc("캐릭터 레벨이 부족하여 스킬을 강화할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.UseSkillErrorUpMaterial, new ErrorDesc.Desc("강화 재료 부족", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.UseSkillErrorNotUp, new ErrorDesc.Desc("해당 스킬은 강화할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// Although the code is in the BuyItemError group, its text is the purchase success
			// message "구매 성공". The identical string is registered again for TradeSuccess and
			// MallBuy_Succ.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BuyItemErrorNone, new ErrorDesc.Desc("구매 성공", string.Empty, ErrorDesc.DescType.Tips));
			// The text reports a purchase quantity limit. The limit itself is not an argument.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BuyItemErrorNumberLimit, new ErrorDesc.Desc("구매 수량 제한", string.Empty, ErrorDesc.DescType.Tips));
			// The text says the currency needed for the purchase is short. It does not say which
			// currency.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BuyItemErrorNoWealth, new ErrorDesc.Desc("구매 재화 부족", string.Empty, ErrorDesc.DescType.Tips));
			// The text says the bag is full. MallBuy_Bag_Full further down uses a longer sentence
			// that also asks the player to tidy the bag.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BuyItemErrorNoEmptyBag, new ErrorDesc.Desc("가방이 가득 찼습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text says the shop does not have this item.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BuyItemErrorNoThisItem, new ErrorDesc.Desc("상점에 해당 상품이 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The Trade codes start here. TradeError's text is an unknown-error message for the
			// exchange, used when no more specific code applies.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TradeError, new ErrorDesc.Desc("거래소 알 수 없는 오류", string.Empty, ErrorDesc.DescType.Tips));
			// Gold and diamond shortages for trades are separate codes with full-sentence texts.
			// Their wording differs from the shorter shortage texts used elsewhere.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TradeGold, new ErrorDesc.Desc("골드가 부족합니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TradeDiamond, new ErrorDesc.Desc("다이아가 부족합니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text refuses a second listing when the same order already exists.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TradeHave, new ErrorDesc.Desc("이미 해당 주문이 있어 중복하여 판매 등록할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text says the listing was already taken by someone else or withdrawn. Both cases
			// share one code and one sentence.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TradeDown, new ErrorDesc.Desc("이미 다른 사람이 주문하거나 판매 중지 되었습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// Selling to oneself and buying one's own item are different codes: this one, and
			// TradeSelf further down.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TradeNotPutSelf, new ErrorDesc.Desc("자신에게 판매할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TradePlayerNotExist, new ErrorDesc.Desc("지정 유저가 존재하지 않습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The zero here is literal text. It is not a placeholder, so the type list is empty.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TradeSellMoneyZero, new ErrorDesc.Desc("판매가는 0으로 설정할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text says the listing count has reached its maximum. No number is passed in.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TradeSellMax, new ErrorDesc.Desc("판매 등록 수량이 최대치에 도달했습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text says too little time has passed since the last operation and asks for a
			// retry. No wait time is shown.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TradeCDTime, new ErrorDesc.Desc("이전 조작 시간과의 차이가 너무 짧습니다. 잠시 후에 다시 시도해 주세요.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TradeNotSell, new ErrorDesc.Desc("해당 아이템은 판매 등록을 할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TradeSelled, new ErrorDesc.Desc("해당 아이템은 판매되었습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TradeSelf, new ErrorDesc.Desc("자신의 아이템은 구매 할수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// Two failures are joined into one sentence with a comma and no space: order deletion
			// failed, and stopping the sale failed.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TradeDelFailed, new ErrorDesc.Desc("주문 삭제 실패,판매 중지 실패", string.Empty, ErrorDesc.DescType.Tips));
			// This is the same "구매 성공" literal as BuyItemErrorNone and MallBuy_Succ.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TradeSuccess, new ErrorDesc.Desc("구매 성공", string.Empty, ErrorDesc.DescType.Tips));
			// Listing success and stop-selling success each have a short fixed text, both Tips
			// only.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TradePutSucc, new ErrorDesc.Desc("판매 등록 성공", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TradeDownSucc, new ErrorDesc.Desc("판매 중지 성공", string.Empty, ErrorDesc.DescType.Tips));
			// The text says partial selling of an item stack is not supported yet and asks the
			// player to sell the whole stack. It has no argument.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TradeNonSupportSplitTemp, new ErrorDesc.Desc("죄송합니다. 현재까지는 아이템 부분 판매가 되지 않습니다. 전체 아이템을 판매해주세요.", string.Empty, ErrorDesc.DescType.Tips));
			// The mail codes start here. MailSendFailed is the general sending failure.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.MailSendFailed, new ErrorDesc.Desc("우편 발송 실패", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GetMailAttachmentFailed, new ErrorDesc.Desc("첨부 아이템 수락 실패", string.Empty, ErrorDesc.DescType.Tips));
			// YourMailMorer is about the player's own full inbox. TargetInboxFull on the next line
			// is about the recipient's full inbox.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.YourMailMorer, new ErrorDesc.Desc("수신함이 가득 찼습니다. 어서 우편을 삭제해 주세요.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TargetInboxFull, new ErrorDesc.Desc("상대의 수신함이 가득 차서 다른 우편을 받을 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text refuses mail to someone on the player's blacklist.
			// TradeCannotSellToBlackList further down refuses a direct trade in the same case.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.InYourBlackFriend, new ErrorDesc.Desc("블랙리스트에 포함된 사람에게 우편을 발송할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.YourLevelIsTooLower, new ErrorDesc.Desc("레벨이 너무 낮습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text says the mail target does not exist. The target's name is not included.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.MailTargetNouFound, new ErrorDesc.Desc("목표가 존재하지 않습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text reports a failed item information query.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.QueryItemTipsFailed, new ErrorDesc.Desc("아이템 정보 조회 실패", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TradeCannotSellToBlackList, new ErrorDesc.Desc("블랙리스트의 유저에게 지정거래를 신청할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The chat codes start here. The cooldown text gives no remaining time.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.ChatErrorCDTime, new ErrorDesc.Desc("채팅 쿨타임 중", string.Empty, ErrorDesc.DescType.Tips));
			// The text says the receiver is logged out or inside the cross-server battle. Several
			// friend, team and companion codes below use nearly the same two-part wording.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.ChatErrorReceiverOffLine, new ErrorDesc.Desc("상대가 로그아웃 중이거나 서버 대전 내에 있습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text says the message is too long. The allowed length is not an argument.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.ChatErrorMsgTooLong, new ErrorDesc.Desc("발송 내용이 너무 깁니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.ChatErrorNoSelf, new ErrorDesc.Desc("자신과 채팅할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The direction is reversed from the blacklist lines above: here the player is on the
			// other person's blacklist.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.ChatErrorInBlack, new ErrorDesc.Desc("당신은 상대의 블랙리스트에 추가 되어있습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text says chat is banned for a time. The remaining ban time is not shown.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.ChatErrorDenyChatTime, new ErrorDesc.Desc("채팅 금지 시간", string.Empty, ErrorDesc.DescType.Tips));
			// The text says the limit on speaker uses has been reached.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.ChatErrorHornLimit, new ErrorDesc.Desc("스피커 사용 횟수 제한", string.Empty, ErrorDesc.DescType.Tips));
			// {0} takes a string, the quest name, inside the square brackets. The "(를)" after "을"
			// is fixed text that covers both Korean particle forms, so any name can be inserted
			// without choosing the particle.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.ChatErrorTaskNosubmit, new ErrorDesc.Desc("일반 퀘스트 [{0}]을(를) 완료해야 월드 채널을 사용할 수 있습니다", "s", ErrorDesc.DescType.Tips));
			// {0} is an unsigned number, the level that removes the daily limit. A value of 40
			// gives "…40레벨 또는 직위를 획득하면…".
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.ChatErrorDailyCount, new ErrorDesc.Desc("오늘의 채팅 횟수를 초과했습니다. {0}레벨 또는 직위를 획득하면 무제한으로 사용할 수 있습니다", "u", ErrorDesc.DescType.Tips));
			// The skill success and failure codes all go through this same table. SkillUpgradedOK
			// and SkillLearnedOK are plain success tips.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.SkillUpgradedOK, new ErrorDesc.Desc("스킬 승급 성공", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.SkillLearnedOK, new ErrorDesc.Desc("스킬 학습 성공", string.Empty, ErrorDesc.DescType.Tips));
			// The text says the skill does not match the character's career.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.SkillCareerNotMatch, new ErrorDesc.Desc("스킬과 직업이 맞지 않습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// This is the same "골드 부족" literal as SystemNotEnoughMoney near the top.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.SkillMoneyNotEnough, new ErrorDesc.Desc("골드 부족", string.Empty, ErrorDesc.DescType.Tips));
			// The text "레벨 부족" is registered again under WarriorTrialLevelLimited.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.SkillLevelNotEnough, new ErrorDesc.Desc("레벨 부족", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.SkillMaxLevelLimited, new ErrorDesc.Desc("스킬이 최대 레벨에 도달했습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The friend codes start here. Success and failure for adding and deleting friends are
			// separate fixed texts.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.FriendAddOK, new ErrorDesc.Desc("친구 추가 성공", string.Empty, ErrorDesc.DescType.Tips));
			// The text covers three cases in one sentence: logged out, in the cross-server battle,
			// or not existing.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.FriendAddOffline, new ErrorDesc.Desc("상대가 로그아웃 중이거나 서버 대전 내 혹은 존재하지 않습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.FriendAddRedo, new ErrorDesc.Desc("상대방과 친구 관계입니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.FriendAddInBlackList, new ErrorDesc.Desc("추가할 친구가 블랙리스트에 있습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text refuses adding oneself as a friend.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.FriendAddNoSelf, new ErrorDesc.Desc("자신을 친구로 추가할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.FriendDelOK, new ErrorDesc.Desc("친구 삭제 성공", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.FriendDelFail, new ErrorDesc.Desc("친구 삭제 실패", string.Empty, ErrorDesc.DescType.Tips));
			// The text says the nearby-friend search is on cooldown. No time remaining is given.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.FriendFindCDTime, new ErrorDesc.Desc("근처 친구 찾기 쿨타임중", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.FriendOffline, new ErrorDesc.Desc("친구가 로그아웃 중이거나 서버 대전 내에 있습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text says this can be done once a day and to come back tomorrow. The once-a-day
			// rule is enforced wherever the code is raised.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.FriendLoveTodayAlreadyAdd, new ErrorDesc.Desc("하루에 한 번만 가능합니다. 내일 다시 오세요.", string.Empty, ErrorDesc.DescType.Tips));
			// The "s,i" pair fills {0} with the friend's name and {1} with a signed integer. For
			// example, "Ann" and 5 give "<Ann>와의 친밀도+5". The angle brackets around {0} are literal
			// text.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.FriendAddLoveSucc, new ErrorDesc.Desc("<{0}>와의 친밀도+{1}", "s,i", ErrorDesc.DescType.Tips));
			// The comma with no space after it separates "add failed" from the reason: the friend
			// list is full. The next line uses the same pattern for a full blacklist.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.FriendAddFailedFull, new ErrorDesc.Desc("추가 실패,친구가 가득 찼습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.FriendAddFailedBlackFull, new ErrorDesc.Desc("추가 실패,블랙리스트가 가득 찼습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text says the player is not the other person's friend.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.FriendAddLoveFailedNotFriend, new ErrorDesc.Desc("상대의 친구가 아닙니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The team codes start here. Leader offline and invitee offline are separate codes
			// with similar wording.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TeamLeaderOffline, new ErrorDesc.Desc("파티장이 로그아웃 중이거나 서버 대전 내에 있습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TeamInvitorOffline, new ErrorDesc.Desc("상대가 로그아웃을 했거나 서버 대전 내에 있습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// TeamOppositeHasOverOne says the other player already has a team.
			// TeamOwnSideHasOverOne on the next line says the player's own membership blocks
			// joining another.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TeamOppositeHasOverOne, new ErrorDesc.Desc("상대가 이미 파티가 있습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TeamOwnSideHasOverOne, new ErrorDesc.Desc("파티에 가입되어 있어 다른 파티에 가입할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text says the team is full. The size limit is not an argument.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TeamMatesLimited, new ErrorDesc.Desc("파티가 가득 찼습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// Refusal and acceptance of an invitation are adjacent codes with mirrored fixed
			// texts.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TeamDisagreeInvitation, new ErrorDesc.Desc("상대가 초대를 거절했습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TeamAgreeInvitation, new ErrorDesc.Desc("상대가 초대를 수락했습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text says only the team leader can use team functions.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TeamNotLeader, new ErrorDesc.Desc("파티장만 파티 기능을 실행할 수 있습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// TeamMateInviteRepeat and TeamMateRequestRepeat both report an existing membership,
			// with slightly different sentences.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TeamMateInviteRepeat, new ErrorDesc.Desc("이미 같은 파티에 있습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TeamMateRequestRepeat, new ErrorDesc.Desc("이미 파티에 소속되어 있습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// Dissolution and being kicked out are separate codes, both fixed tips.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TeamDissolved, new ErrorDesc.Desc("파티가 해산되었습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TeamKickOut, new ErrorDesc.Desc("파티에서 추방당했습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text says the request was sent and to wait for the other side's confirmation.
			// BattleLearnSendOut further down registers the identical string.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TeamRequestSendOut, new ErrorDesc.Desc("요청 발송 완료,상대의 확인을 기다리세요.", string.Empty, ErrorDesc.DescType.Tips));
			// The text says the other player is not in the team.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TeamMateNotInMembers, new ErrorDesc.Desc("상대가 파티에 있지 않습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text reports a general team operation error.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TeamErrorOperate, new ErrorDesc.Desc("파티 조작 오류", string.Empty, ErrorDesc.DescType.Tips));
			// The two "s" arguments are the player name first and the guild name second. Swapping
			// their order in the text without swapping the arguments at the call site would print
			// the names the wrong way round.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildCreateSuccess, new ErrorDesc.Desc("  유저 {0} 님이 {1} 길드를 창설하여 새로운 세력이 출현했습니다.", "s,s", ErrorDesc.DescType.Tips));
			// The guild creation failures start here. This one is general. Level, gold, name
			// validity and duplicate name follow as separate codes.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildCreateFailed, new ErrorDesc.Desc("길드 생성 실패", string.Empty, ErrorDesc.DescType.Tips));
			// The level 30 is written into the text. If the server's required level changes, this
			// string has to be edited by hand, because no argument carries the value.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildCreateFailedLevel, new ErrorDesc.Desc("30레벨 달성 후 길드를 생성할 수 있습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text says there is not enough gold to create a guild. The cost is not an
			// argument.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildCreateFailedGold, new ErrorDesc.Desc("길드 생성 골드가 부족합니다.", string.Empty, ErrorDesc.DescType.Tips));
			// GuildCreateFailedName says the name is unsuitable. GuildCreateFailedRepeatName on
			// the next line says it is a duplicate.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildCreateFailedName, new ErrorDesc.Desc("길드명이 부적절합니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildCreateFailedRepeatName, new ErrorDesc.Desc("길드명 중복", string.Empty, ErrorDesc.DescType.Tips));
			// Guild deletion failure and success are a pair of fixed texts.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildDeleteFailed, new ErrorDesc.Desc("길드 해산 실패", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildDeleteSuccess, new ErrorDesc.Desc("길드가 해산되었습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The leader handover, notice edit and rank setting each register a success text and a
			// failure text as adjacent codes.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildChangeLeaderSucc, new ErrorDesc.Desc("길드장 위임 완료", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildChangeLeaderFailed, new ErrorDesc.Desc("길드장 위임 실패", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildChangeNoticeSucc, new ErrorDesc.Desc("길드 공지 수정 완료", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildChangeNoticeFailed, new ErrorDesc.Desc("길드 공지 수정 실패", string.Empty, ErrorDesc.DescType.Tips));
			// GuildPowerLevelChange tells the player their guild rank changed. It does not say the
			// new rank.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildPowerLevelChange, new ErrorDesc.Desc("길드 직위가 바뀌었습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildSetPowerLevelSucc, new ErrorDesc.Desc("길드 직위 설정 완료", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildSetPowerLevelFailed, new ErrorDesc.Desc("길드 직위 설정 실패", string.Empty, ErrorDesc.DescType.Tips));
			// The text says the player was expelled from the guild. The guild name is not
			// included.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildBeKick, new ErrorDesc.Desc("길드에서 추방당했습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// Leaving the guild has a success and a failure code, both fixed.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildExitSucc, new ErrorDesc.Desc("길드 탈퇴 완료", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildExitFailed, new ErrorDesc.Desc("길드 탈퇴 실패", string.Empty, ErrorDesc.DescType.Tips));
			// The leading spaces in this and the following guild lines are part of the text. Each
			// takes one string argument for {0}.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildAddSucc, new ErrorDesc.Desc("  {0} 길드 가입 완료", "s", ErrorDesc.DescType.Tips));
			// This is the failure counterpart of GuildAddSucc above, with the same two leading
			// spaces and one "s" argument for {0}.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildAddFailed, new ErrorDesc.Desc("  {0} 길드 가입 실패", "s", ErrorDesc.DescType.Tips));
			// The join-request codes carry no guild name. The next line is the success form of
			// this failure.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildRequestAddFailed, new ErrorDesc.Desc("길드 가입 신청 정보 발송 실패", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildRequestAddSucc, new ErrorDesc.Desc("길드 가입 신청 정보 발송 완료", string.Empty, ErrorDesc.DescType.Tips));
			// Refusal and acceptance of a guild invitation each take the player's name as one "s"
			// argument for {0}, after two leading spaces.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildRecruitRefuse, new ErrorDesc.Desc("  {0} 유저가 길드 가입을 거절했습니다.", "s", ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildRecruitAgree, new ErrorDesc.Desc("  {0} 유저가 길드 가입을 수락했습니다.", "s", ErrorDesc.DescType.Tips));
			// This line has one leading space where its neighbours have two. The stored text keeps
			// whichever spacing was typed.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildRecruitJoinFailed, new ErrorDesc.Desc(" 당신이 모집한 {0} 유저가 길드 가입에 실패했습니다", "s", ErrorDesc.DescType.Tips));
			// The comma in the middle has no space after it. It is literal text and has nothing to
			// do with the comma-separated type list, which here is the single letter "s".
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildRecruitTargetHaveGuild, new ErrorDesc.Desc("  {0} 유저가 이미 길드가 있어,모집하지 못 했습니다.", "s", ErrorDesc.DescType.Tips));
			// GuildDealJoinGuildSuccess and GuildDealJoinGuildFailed repeat the texts and the "s"
			// argument of GuildAddSucc and GuildAddFailed word for word.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildDealJoinGuildSuccess, new ErrorDesc.Desc("  {0} 길드 가입 완료", "s", ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildDealJoinGuildFailed, new ErrorDesc.Desc("  {0} 길드 가입 실패", "s", ErrorDesc.DescType.Tips));
			// Another member joining or leaving the guild uses one "s" argument for {0} in a short
			// fixed phrase.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildOtherJoinGuildSuccess, new ErrorDesc.Desc("  {0} 길드 가입", "s", ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildOtherExitGuildSuccess, new ErrorDesc.Desc("  {0} 길드 탈퇴", "s", ErrorDesc.DescType.Tips));
			// Kick success and kick failure each take one "s" argument for {0}.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildKickGuildMemberSuccess, new ErrorDesc.Desc("  {0} 추방 완료", "s", ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildKickGuildMemberFailed, new ErrorDesc.Desc("  {0} 추방 실패", "s", ErrorDesc.DescType.Tips));
			// TeamNotJoin and GuildNotJoin are parallel "not a member" texts for team and guild.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TeamNotJoin, new ErrorDesc.Desc("가입 파티가 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildNotJoin, new ErrorDesc.Desc("가입 길드가 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// {0} is the remaining daily donation amount as an unsigned number. The failure text
			// and the success text on the next line take the same argument shape.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildDonateFailed, new ErrorDesc.Desc("기부 실패,오늘 남은 한도: {0}", "u", ErrorDesc.DescType.Tips));
			// This is the success twin of the donation failure above. The one "u" argument fills
			// the remaining daily amount, so 200 would read "기부 성공,오늘 남은 한도: 200".
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildDonateSuccess, new ErrorDesc.Desc("기부 성공,오늘 남은 한도: {0}", "u", ErrorDesc.DescType.Tips));
			// This is a second success code with no argument. It is used when no remaining amount
			// is reported.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildDonateSuccess2, new ErrorDesc.Desc("기부 성공", string.Empty, ErrorDesc.DescType.Tips));
			// The text refuses handing team leadership to a player who is logged off or in the
			// cross-server battle.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TeamGiveLeaderToOffLine, new ErrorDesc.Desc("파티장의 권한을 로그오프 중이거나 서버 대전 내에 있는 유저에게 넘길 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text confirms leaving the team.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TeamLeaveSuccess, new ErrorDesc.Desc("파티 탈퇴 성공", string.Empty, ErrorDesc.DescType.Tips));
			// The guild league codes start here. This one refuses an application from a player
			// with no guild.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildBattle_NoGuild, new ErrorDesc.Desc("길드가 없어 길드 리그전 참가 신청을 할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// {0} is the guild level as an unsigned number. The text reads "{0}레벨 이하", so the
			// number shown is the threshold itself.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildBattle_LevelLow, new ErrorDesc.Desc("{0}레벨 이하의 길드는 길드 리그전에 참가할 수 없습니다.", "u", ErrorDesc.DescType.Tips));
			// The text says only players ranked vice guild leader or higher can apply.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildBattle_PowerLvelLow, new ErrorDesc.Desc("부길드장 이상의 권한을 가진 유저만 참가 신청할 수 있습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text says the battlefield is already full. No capacity figure is passed in.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildBattle_EnterBattleMore, new ErrorDesc.Desc("전장에 입장한 유저가 이미 만원이여서 입장할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text announces that a resource point of the player's side was looted.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildBattle_SourceLose, new ErrorDesc.Desc("아군 자원 포인트 약탈!", string.Empty, ErrorDesc.DescType.Tips));
			// Application outside the allowed time, a duplicate application, and a guild that
			// already won this week's league are three separate refusal codes.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildBattle_NotInTime, new ErrorDesc.Desc("참가 신청 시간대가 아닙니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildBattle_ApplyRepeat, new ErrorDesc.Desc("이미 길드 리그전에 신청하여 중복 신청할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildBattle_HaveGuildHome, new ErrorDesc.Desc("이미 금주 길드 리그전에서 승리하여 다시 참가할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text confirms a successful application to the guild league.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildBattle_ApplySuccess, new ErrorDesc.Desc("길드 리그전 신청 완료", string.Empty, ErrorDesc.DescType.Tips));
			// {0} is a string, not a number, so the caller supplies preformatted text for the
			// league name or round.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildBattle_ApplyStart, new ErrorDesc.Desc("{0} 리그전 신청이 시작되었습니다. 참가를 원하는 길드장은 길드 리그전 화면에서 신청해 주세요!", "s", ErrorDesc.DescType.Tips));
			// The text announces the end of applications. It takes no argument, unlike the start
			// notice above.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildBattle_ApplyEnd, new ErrorDesc.Desc("길드 리그전 신청 종료!", string.Empty, ErrorDesc.DescType.Tips));
			// The text refuses sending a team-forming message because of the dungeon level limit.
			// The comma with no space joins the cause and the effect.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TeamQuickTeamLevelLimit, new ErrorDesc.Desc("던전 레벨 제한,파티 생성 메시지를 발송할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text says a team recruitment post already exists and asks for a retry later.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TeamQuickTeamCD, new ErrorDesc.Desc("이미 파티 모집글을 등록하였습니다. 잠시 후 다시 시도해주세요.", string.Empty, ErrorDesc.DescType.Tips));
			// The two leading spaces are kept. {0} is the name of the player whose team was
			// joined, from the single "s" letter.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TeamEnterTeam, new ErrorDesc.Desc("  {0} 유저의 파티에 가입했습니다.", "s", ErrorDesc.DescType.Tips));
			// The text says entering the battlefield failed because the player has no guild. The
			// comma has no space after it.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildBattle_EnterBattleFailed, new ErrorDesc.Desc("길드가 없어,전쟁터 입장에 실패했습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The refusals for entering the league battlefield are split into separate codes: not
			// allowed now, not a member of a participating guild, and guild rank too low.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildBattle_NowCanotEnterBattle, new ErrorDesc.Desc("길드 리그전 전장에 입장할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildBattle_EnterBattleNotMember, new ErrorDesc.Desc("이번 참가 길드의 길드원이 아니므로 전쟁터에 입장할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildBattle_EnterBattlePowerLow, new ErrorDesc.Desc("길드 권한이 전투장 입장 조건에 부족합니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text confirms that the team recruitment post was registered.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TeamQuickTeamStart, new ErrorDesc.Desc("파티 모집글을 등록하였습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// This is the join-side counterpart of TeamQuickTeamLevelLimit: joining failed because
			// of the dungeon level limit.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TeamQuickTeamEnterLevelLimit, new ErrorDesc.Desc("던전 레벨 제한,파티 가입 실패", string.Empty, ErrorDesc.DescType.Tips));
			// The text directs the player to enter the guild league from the guild screen.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildBattle_AppointNpcEnterBattle, new ErrorDesc.Desc("길드 화면에서 길드 리그전 입장을 선택해 주세요.", string.Empty, ErrorDesc.DescType.Tips));
			// {0} is the name of the player who joined, with two leading spaces, as in
			// TeamEnterTeam.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TeamSomeBodyEnterTeam, new ErrorDesc.Desc("  {0} 유저가 파티에 가입했습니다.", "s", ErrorDesc.DescType.Tips));
			// The text says only the team leader can post recruitment.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TeamOnlyLeaderCanStartTeam, new ErrorDesc.Desc("파티장만 파티 모집글을 등록할 수 있습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// Guild rename failure and success are fixed texts. The length limit has its own code
			// with a "u" argument.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildChangeGuildNameFailed, new ErrorDesc.Desc("길드명 변경 실패", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildChangeGuildNameSuccess, new ErrorDesc.Desc("길드명 변경 완료", string.Empty, ErrorDesc.DescType.Tips));
			// {0} is the maximum length of a guild name as an unsigned number. The limit is taken
			// from the argument rather than written into the text.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildChangeGuildNameLong, new ErrorDesc.Desc("길드 이름은 {0} 글자를 넘을 수 없습니다.", "u", ErrorDesc.DescType.Tips));
			// The text says only the guild leader can change the guild name.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildChangeGuildNameLeader, new ErrorDesc.Desc("길드장만 길드명을 변경할 수 있습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The request cooldown has a self form and a target form (_Target). Neither form shows
			// the remaining time.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildRequestGuildCDTime, new ErrorDesc.Desc("길드 가입 쿨타임 중,이 후에 다시 시도해 주세요.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildRequestGuildCDTime_Target, new ErrorDesc.Desc("상대가 길드 가입 쿨타임 중입니다. 이 후에 다시 시도해 주세요.", string.Empty, ErrorDesc.DescType.Tips));
			// GuildContrionFailed's text says the player has no guild and should create or join
			// one.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildContrionFailed, new ErrorDesc.Desc("길드가 없습니다. 길드를 창설하거나 가입해주세요.", string.Empty, ErrorDesc.DescType.Tips));
			// The text says today's guild fund contribution is already at its maximum. No number
			// is shown.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildContrionToMax, new ErrorDesc.Desc("오늘의 공헌 길드 자금이 이미 최대치입니다.", string.Empty, ErrorDesc.DescType.Tips));
			// {0} is the guild fund added, from the single "u" letter. A value of 500 gives "길드 자금
			// 500 추가".
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildContrionSuccess, new ErrorDesc.Desc("길드 자금 {0} 추가", "u", ErrorDesc.DescType.Tips));
			// The text says no quick-team entry exists and suggests creating a team and waiting
			// for others.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.QuickJionTeamNotFound, new ErrorDesc.Desc("빠른 파티 신청이 존재하지 않습니다. 파티를 생성한 뒤 다른 파티원이 들어오길 기다려 주세요.", string.Empty, ErrorDesc.DescType.Tips));
			// The text says summoning and raising the guild beast is not open.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Guild_FuNotOpen, new ErrorDesc.Desc("신수 소환 및 육성이 오픈되지 않았습니다", string.Empty, ErrorDesc.DescType.Tips));
			// The ranking cutoff of 10 is literal text, so it does not follow any change to the
			// server's cutoff.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildHome_Reward_Get_Failed, new ErrorDesc.Desc("길드 전투력 랭킹 10위 내의 길드는 매일 급여를 받을 수 있습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// {0} is the remaining cooldown in seconds. A value of 45 gives "쿨타임 중,잔여 45초".
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildHome_SummonMonsterCD, new ErrorDesc.Desc("쿨타임 중,잔여 {0}초", "u", ErrorDesc.DescType.Tips));
			// Guild_TargetNotExist says the target guild does not exist. GuildHome_JieShan further
			// down says the target guild was disbanded.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Guild_TargetNotExist, new ErrorDesc.Desc("타겟 길드가 존재하지 않습니다", string.Empty, ErrorDesc.DescType.Tips));
			// The text says accepting the guild quest failed.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildTask_AcceptFailed, new ErrorDesc.Desc("길드 퀘스트 획득 실패", string.Empty, ErrorDesc.DescType.Tips));
			// The guild salary codes follow: already received today, level too low, failure and
			// success. None carries an amount.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildReward_GetRepeat, new ErrorDesc.Desc("오늘은 이미 받았습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildReward_PlayerLevelLow, new ErrorDesc.Desc("레벨이 급여 조건을 만족하지 않습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// "수령 실패" here is the same literal as SystemGettingFailed and GetRankRewardFailed.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildReward_Failed, new ErrorDesc.Desc("수령 실패", string.Empty, ErrorDesc.DescType.Tips));
			// "수령 성공" here is the same literal as SystemGettingSuccess.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildReward_Success, new ErrorDesc.Desc("수령 성공", string.Empty, ErrorDesc.DescType.Tips));
			// The text says the target guild has been disbanded.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildHome_JieShan, new ErrorDesc.Desc("타겟 길드가 해산되었습니다", string.Empty, ErrorDesc.DescType.Tips));
			// This line has the same shape as the summon cooldown above: one unsigned count of
			// seconds.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildHome_GiveUpTaskCD, new ErrorDesc.Desc("퀘스트 포기 길드 쿨타임 중,잔여 {0}초", "u", ErrorDesc.DescType.Tips));
			// The four GuildTask collect and kill lines use parenthesised quest names at the end
			// of fixed text. The patrol form and the spy form are separate codes with their own
			// strings.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildTask_Collect_Self, new ErrorDesc.Desc("자신의 길드 아이템만 채집이 가능합니다(순찰 퀘스트)", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildTask_Collect_Target, new ErrorDesc.Desc("자신의 길드 아이템만 채집이 가능합니다(염탐 퀘스트)", string.Empty, ErrorDesc.DescType.Tips));
			// The kill-side pair follows the same pattern as the collect pair above: one code per
			// quest kind, each with fixed text.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildTask_KillMonster_Self, new ErrorDesc.Desc("타겟 길드원만 처치 가능합니다(순찰 퀘스트)", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildTask_KillMonster_Target, new ErrorDesc.Desc("타겟 길드원만 처치 가능합니다(염탄 퀘스트)", string.Empty, ErrorDesc.DescType.Tips));
			// {0} is the number of seconds until the figure disappears, as an unsigned number.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildTask_HX_TaoPao, new ErrorDesc.Desc("형상이 {0}초 뒤 사라집니다!", "u", ErrorDesc.DescType.Tips));
			// The impeachment codes start here. This one limits the action to vice leaders and
			// elite members.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildImpeach_OnlySomeOne_Op, new ErrorDesc.Desc("부길드장과 정예 길드원만 조작할 수 있습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// No impeachment exists, one already exists, and the impeachment has expired are three
			// separate codes.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildImpeach_NoExist, new ErrorDesc.Desc("아무도 탄핵을 신청하지 않았습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildImpeach_Exist, new ErrorDesc.Desc("이미 탄핵을 신청했습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildImpeach_Timeout, new ErrorDesc.Desc("탄핵 유효 기간이 지났습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The support refusals for impeachment are separate codes: supporting one's own
			// impeachment, reaching the support limit, and supporting twice.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildImpeach_SupportSelf, new ErrorDesc.Desc("자신이 신청한 탄핵을 지지할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildImpeach_SupportMax, new ErrorDesc.Desc("동의 제한에 다다랐습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildImpeach_AlreadySupport, new ErrorDesc.Desc("중복 지지할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text says the current guild leader cannot be impeached.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildImpeach_CantOp, new ErrorDesc.Desc("현재 길드장을 탄핵할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// TeamFail4meInCopy blocks joining because the player is in an independent dungeon.
			// TeamFail4RoleInCopy blocks it because the other player is.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TeamFail4meInCopy, new ErrorDesc.Desc("독립된 던전에 있어 파티에 가입할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TeamFail4RoleInCopy, new ErrorDesc.Desc("상대가 독립된 던전에 있어 파티에 가입할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text says connecting the request failed.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TeamFail4UrlFailed, new ErrorDesc.Desc("해당 요청 연결에 실패하였습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text refuses acceptance because the target guild no longer exists.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildHome_JieShan_NotExist, new ErrorDesc.Desc("타겟 길드가 존재하지 않아 수락할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The bag codes start here. The slot maximum and the enhancement maximum are separate
			// fixed texts.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BagSlotOverConfigMax, new ErrorDesc.Desc("가방 슬롯이 최대에 도달했습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BagEquipEnLevelOverConfigMaxLevel, new ErrorDesc.Desc("장비를 최대 레벨로 강화했습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The two slot-opening failures name their cause after a comma with no space: lack of
			// gold, then lack of level.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BagOpenNewSlotFailed_NoMoney, new ErrorDesc.Desc("가방 슬롯 오픈 실패,골드 부족", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BagOpenNewSlotFailed_LevelLimit, new ErrorDesc.Desc("가방 슬롯 오픈 실패,레벨 부족", string.Empty, ErrorDesc.DescType.Tips));
			// The text says adding the item failed. The item is not named.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BagAddGoodsToBagFailed, new ErrorDesc.Desc("아이템 추가 실패", string.Empty, ErrorDesc.DescType.Tips));
			// "직업이 적합하지 않습니다." is also registered under TaskFailed_Job.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BagEquipOnClassNotMeet, new ErrorDesc.Desc("직업이 적합하지 않습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// "유저 레벨 부족" is also registered under BattleLearnErrorLv.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BagEquipOnPlayerLevelNotMeet, new ErrorDesc.Desc("유저 레벨 부족", string.Empty, ErrorDesc.DescType.Tips));
			// Dismantle success and resource exchange success are short fixed confirmations.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BagEquipResolveSuccess, new ErrorDesc.Desc("분해 성공", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BagResourceExchangeSuccess, new ErrorDesc.Desc("자원 교환 성공", string.Empty, ErrorDesc.DescType.Tips));
			// The text is a bare "exchange failed". The reasoned forms, such as career, cost,
			// limit and level, are registered further down under BagResourceExchangeFailed codes.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BagResourceExchangeFailed, new ErrorDesc.Desc("교환 실패", string.Empty, ErrorDesc.DescType.Tips));
			// Each sort confirmation names the container that was sorted: item bag, equipment bag,
			// item storage, equipment storage, gem bag or gem storage. Each is its own code.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BagSortItemBagComplete, new ErrorDesc.Desc("아이템 가방 정리 완료", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BagSortEquipBagComplete, new ErrorDesc.Desc("장비 가방 정리 완료", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BagSortItemStorageComplete, new ErrorDesc.Desc("아이템 창고 정리 완료", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BagSortEquipStorageComplete, new ErrorDesc.Desc("장비 창고 정리 완료", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BagSortGemBagComplete, new ErrorDesc.Desc("보석 가방 정리 완료", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BagSortGemStorageComplete, new ErrorDesc.Desc("보석 창고 정리 완료", string.Empty, ErrorDesc.DescType.Tips));
			// The item use refusals that follow are separate codes for cooldown, unusable item,
			// level limit and career limit.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BagItemUseInCD, new ErrorDesc.Desc("아이템 사용 쿨타임 중", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BagItemNotUse, new ErrorDesc.Desc("아이템 사용 불가", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BagItemUseLevelLimit, new ErrorDesc.Desc("아이템 사용 레벨 제한", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BagItemUseCareerLimit, new ErrorDesc.Desc("아이템 사용 직업 제한", string.Empty, ErrorDesc.DescType.Tips));
			// The two unsigned arguments are the daily limit first and the remaining uses second.
			// For example, 5 and 2 give "사용 실패,오늘의 사용 한도 5회,잔여 2회".
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BagItemUseDailyCountLimit, new ErrorDesc.Desc("사용 실패,오늘의 사용 한도 {0}회,잔여 {1}회", "u,u", ErrorDesc.DescType.Tips));
			// The gem codes report mismatched levels, failed synthesis and mismatched types. Each
			// has a fixed text.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BagSortGemLevelNotSame, new ErrorDesc.Desc("보석 레벨 동일하지 않습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BagSortGemUpgradeMakeFailed, new ErrorDesc.Desc("합성 실패", string.Empty, ErrorDesc.DescType.Tips));
			// The text says equipment cannot be changed during combat.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BagSortEquipChangeError, new ErrorDesc.Desc("전투 중에는 장비를 교체할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text says equipment of rare grade or higher can be dismantled. The grade is
			// fixed text, not an argument.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BagEquipResolveQualityError, new ErrorDesc.Desc("희귀 이상 등급의 장비를 분해할 수 있습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BagSortGemTypeNotSame, new ErrorDesc.Desc("보석 유형이 일치하지 않습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text joins "dismantle failed" and "not enough gold" with a comma and no space.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BagEquipResolvefailed, new ErrorDesc.Desc("분해 실패,골드 부족", string.Empty, ErrorDesc.DescType.Tips));
			// The text says gems of this type are already engraved to the maximum.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BagSortGemTypeOnFull, new ErrorDesc.Desc("해당 유형의 보석은 이미 최대치로 각인되었습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text says the cost to open the item is short.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BagOpenItemConsumeFailed, new ErrorDesc.Desc("아이템 오픈에 필요한 비용이 부족합니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The leading spaces are kept. {0} is an unsigned number placed directly before "직위".
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BagGainVipReputation, new ErrorDesc.Desc("  {0}직위 명성을 획득했습니다.", "u", ErrorDesc.DescType.Tips));
			// The enchanting shortfalls are split into gold, general material and special material
			// codes.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BagEquipRecastGoldNotEnough, new ErrorDesc.Desc("마법 부여에 필요한 골드가 부족합니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BagEquipRecastGeneralMaterialNotEnough, new ErrorDesc.Desc("마법 부여에 필요한 일반 재료가 부족합니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BagEquipRecastUnusualMaterialNotEnough, new ErrorDesc.Desc("마법 부여에 필요한 특수 재료가 부족합니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The equipment property texts cover a property that cannot be changed, a missing
			// property to replace, and no matching replacement.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BagEquipPropNotRecast, new ErrorDesc.Desc("장비 속성은 정비될 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BagEquipPropNotExist, new ErrorDesc.Desc("마법 부여 시 교체할 속성이 존재하지 않습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BagEquipPropNotRelace, new ErrorDesc.Desc("상응하는 교체 속성이 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The refine codes cover a missing part, gold, materials and maximum grade, each as
			// fixed text.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BagEquipRefineTypeNotExist, new ErrorDesc.Desc("장비 강화 부위가 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BagEquipRefineGoldNotEnough, new ErrorDesc.Desc("장비 강화 골드가 부족합니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BagEquipRefineMaterialNotEnougth, new ErrorDesc.Desc("장비 강화 재료가 부족합니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BagEquipRefineHasMax, new ErrorDesc.Desc("장비 강화 최대 등급에 도달했습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The honor codes cover lack of honor, honor maximum level, and later a lack of honor
			// growth gold.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BagEquipHonorNotEnougth, new ErrorDesc.Desc("명예 부족", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BagEquipHonorHasMax, new ErrorDesc.Desc("장비 명예 최대 레벨", string.Empty, ErrorDesc.DescType.Tips));
			// The text refuses a use because a higher-grade experience potion is already active.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BagItemUseExpInDan, new ErrorDesc.Desc("사용 실패,이미 더 높은 등급의 경험물약을 사용 중 입니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The title codes cover a full title storage, an effect already owned, and a word
			// already owned.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BagTitleWordIsFull, new ErrorDesc.Desc("칭호 보관함이 가득 찼습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BagTitleEffectExist, new ErrorDesc.Desc("이미 해당 특수 효과를 가지고 있습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// This honor growth gold shortage sits among the title codes but belongs to the honor
			// group above.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BagEquipHonorCoinNotEnougth, new ErrorDesc.Desc("장비 명예 성장 골드가 부족합니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BagTitleWordExist, new ErrorDesc.Desc("이미 해당 단어를 가지고 있습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text refuses a use because experience is already at its maximum.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BagItemExpInMax, new ErrorDesc.Desc("사용 실패,경험치가 최대치에 도달했습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text says the permanent costume is already owned, so the item need not be used.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BagItemNotNeedUse, new ErrorDesc.Desc("이미 해당 영구 코스튬을 보유하고 있어 사용할 필요가 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text says equipment enhancement grade cannot exceed the character level.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BagEquipNotPlayerLevel, new ErrorDesc.Desc("장비 강화 등급은 캐릭터 레벨을 초과할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// This is the success twin of the daily-limit line above. It takes the same "u,u"
			// order: the limit, then the remaining uses.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BagItemUseDailyCountSuccess, new ErrorDesc.Desc("사용 성공,오늘의 사용 한도 {0}회,잔여 {1}회", "u,u", ErrorDesc.DescType.Tips));
			// The reasoned exchange failures all start with "교환 실패," followed by the cause:
			// career, cost, limit or level.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BagResourceExchangeFailedCareer, new ErrorDesc.Desc("교환 실패,해당 직업은 교환할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BagResourceExchangeFailedCanPay, new ErrorDesc.Desc("교환 실패,교환 재산이 부족합니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BagResourceExchangeFailedLimit, new ErrorDesc.Desc("교환 실패,제한 횟수를 전부 사용했습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BagResourceExchangeFailedLevel, new ErrorDesc.Desc("교환 실패,교환 레벨이 부족합니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The star upgrade codes cover character level, materials, gold and maximum level.
			// BagEquipStarLvNotOverPlayer asks the player to raise the character's level.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BagEquipStarLvNotOverPlayer, new ErrorDesc.Desc("캐릭터의 레벨을 올려주세요.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BagEquipStarMaterialNotEnougth, new ErrorDesc.Desc("장비 승급 재료 부족", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BagEquipStarCoinNotEnougth, new ErrorDesc.Desc("장비 승급 골드 부족", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BagEquipStarMaxLevel, new ErrorDesc.Desc("최고 승급 레벨입니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The two item use failures here say the target must be another user and that the item
			// works only on normal maps.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BagUseItemButErrorTarget, new ErrorDesc.Desc("사용 실패,사용 대상은 다른 유저로 선택해야 합니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BagUseItemOnlyNormalMap, new ErrorDesc.Desc("사용 실패,일반 맵에서만 사용할 수 있습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The zero is literal text. The message takes no argument.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BagUseItemKvFailed, new ErrorDesc.Desc("현재 살생치가 0이므로 사용할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text says the costume price changed and asks for a retry.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.FashionPriceExpire, new ErrorDesc.Desc("코스튬 가격이 변경되었습니다. 다시 시도해 주세요.", string.Empty, ErrorDesc.DescType.Tips));
			// The growth package success and the already-opened refusal are a pair of fixed texts.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BuyItem4GrowUpOK, new ErrorDesc.Desc("성장 패키지 오픈 성공!", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BuyItem4GrowUpNot, new ErrorDesc.Desc("성장 패키지를 이미 오픈하여 다시 오픈할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The pet and mount codes start here. PetHasBattle's text means the mount went into
			// battle. PetMountHasAssistBattle further down uses a similar success text.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PetHasBattle, new ErrorDesc.Desc("탈것 출전 완료", string.Empty, ErrorDesc.DescType.Tips));
			// The text says the summon is on cooldown. No time is shown.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PetHasNotCD, new ErrorDesc.Desc("탈것 소환 쿨타임 상태입니다. 잠시 후 시도해주세요.", string.Empty, ErrorDesc.DescType.Tips));
			// The pet skill codes cover type error, not unlocked, coin and material shortage for
			// recasting, and cast or replace errors. Each has its own text.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PetSkillTypeError, new ErrorDesc.Desc("탈것 스킬 오류", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PetSkillUnLock, new ErrorDesc.Desc("탈것 스킬 미오픈", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PetSkillCastCoinNotEnough, new ErrorDesc.Desc("탈것 스킬 교체 골드 부족", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PetSkillCastMaterialNotEnough, new ErrorDesc.Desc("탈것 스킬 교체 재료 부족", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PetSkillCastError, new ErrorDesc.Desc("탈것 스킬 교체 오류", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PetSkillReplaceError, new ErrorDesc.Desc("탈것 스킬 전환 오류", string.Empty, ErrorDesc.DescType.Tips));
			// "탈것이 없습니다." is registered three times: under PetNotExistError, PetMountNotExist and
			// PvpPet_Have_Exist.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PetNotExistError, new ErrorDesc.Desc("탈것이 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// PetUpStarCoinNotEnough speaks of upgrading, while PetUpStarMaterialNotEnough on the
			// next line speaks of leveling up. The wording differs but the pattern is the same.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PetUpStarCoinNotEnough, new ErrorDesc.Desc("탈것 승급 골드 부족", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PetUpStarMaterialNotEnough, new ErrorDesc.Desc("탈것 레벨업 재료 부족", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PetUpStarError, new ErrorDesc.Desc("탈것 승급 오류", string.Empty, ErrorDesc.DescType.Tips));
			// The text says the mount already exists.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PetHasExistError, new ErrorDesc.Desc("탈것이 이미 있습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PetMountNotExist, new ErrorDesc.Desc("탈것이 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// Using a mount and switching mounts while in combat are refused by separate codes
			// with separate sentences.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PetMountHasBattle, new ErrorDesc.Desc("전투상태에서 탈것을 사용할수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text says the mount is currently resting.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PetMountHasSleep, new ErrorDesc.Desc("탈것은 현재 휴식 중입니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PetMountNotSwitch, new ErrorDesc.Desc("전투상태에서 탈것을 교체할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text reports the upgrade maximum level for the mount.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PetUpStarMaxLevel, new ErrorDesc.Desc("탈것 승급 최대 레벨", string.Empty, ErrorDesc.DescType.Tips));
			// The mount equipment enhancement codes cover a missing enhancement, lack of materials
			// and maximum level.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PetEquipStrNotExist, new ErrorDesc.Desc("탈것 장비 강화가 없습니다", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PetEquipStrMaterialNotEnough, new ErrorDesc.Desc("탈것 장비 강화 재료 부족", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PetEquipStrMaxLv, new ErrorDesc.Desc("탈것 강화 장비 최대 레벨", string.Empty, ErrorDesc.DescType.Tips));
			// The naming codes cover a duplicate name, forbidden words, and names too short or too
			// long. The length limits are not arguments.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PetNameIsName, new ErrorDesc.Desc("탈것 이름 중복", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PetNameIsNotValidate, new ErrorDesc.Desc("탈것 이름에 금칙어가 포함되었습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PetNameLenNotEnough, new ErrorDesc.Desc("탈것 이름 글자수 미달", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PetNameLenOutMax, new ErrorDesc.Desc("탈것 이름 글자수 초과", string.Empty, ErrorDesc.DescType.Tips));
			// Show and hide confirmations for the mount are adjacent fixed texts.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PetHasShow, new ErrorDesc.Desc("탈것 소환 완료", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PetHasHide, new ErrorDesc.Desc("탈것 회수 완료", string.Empty, ErrorDesc.DescType.Tips));
			// The text says the player cannot ride because the mount is not summoned.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PetMountHasNotShow, new ErrorDesc.Desc("탈것이 소환되지 않아 탑승할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// Joining and cancelling the assisting battle role are adjacent success texts.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PetMountHasAssistBattle, new ErrorDesc.Desc("탈것 출전 성공", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PetMountHasCancelAssistBattle, new ErrorDesc.Desc("탈것 출전 취소", string.Empty, ErrorDesc.DescType.Tips));
			// The text says materials for renaming the mount are short.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PetNameMaterialNotEnough, new ErrorDesc.Desc("탈것 개명 재료 부족", string.Empty, ErrorDesc.DescType.Tips));
			// The text says the maximum number of assisting mounts is exceeded. No count is shown.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PetAssistBattleMax, new ErrorDesc.Desc("탈것 보조출전 최대 개수 초과", string.Empty, ErrorDesc.DescType.Tips));
			// The inheritance codes cover lack of material and maximum level.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PetRawMaterialNotEnough, new ErrorDesc.Desc("탈것 계승 재료 부족", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PetRawMaxLevel, new ErrorDesc.Desc("탈것 계승 최대 레벨", string.Empty, ErrorDesc.DescType.Tips));
			// The attribute upgrade codes cover materials, upgrading the attribute, and gold for
			// enhancement.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PetAttaMaterialNotEnough, new ErrorDesc.Desc("탈것 속성 승급 재료 부족", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PetAttaNotAdd, new ErrorDesc.Desc("탈것 속성을 승급해 주세요", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PetAttaCoinNotEnough, new ErrorDesc.Desc("탈것 속성 강화 골드 부족", string.Empty, ErrorDesc.DescType.Tips));
			// The text refuses mounting because the player is already riding.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PetMountHasOnMount, new ErrorDesc.Desc("이미 탑승 중입니다. 다시 탑승할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text says the mount's term has expired. The next two codes refuse inheriting and
			// upgrading a mount with a time limit.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PetMountHasExpress, new ErrorDesc.Desc("탈것 기간이 만료되었습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PetMountExpressNotRaw, new ErrorDesc.Desc("기간제 탈것은 계승할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PetMountExpressNotUpstar, new ErrorDesc.Desc("기간제 탈것은 승급할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The dungeon (CopyMap) codes start here. The level refusal gives no required level.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CopyMapLevelLimit, new ErrorDesc.Desc("레벨이 낮아 입장할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text reports the member level limit for entering the dungeon as a team.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CopyMapTeamMemberLevelLimit, new ErrorDesc.Desc("던전 입장 파티원 레벨 제한", string.Empty, ErrorDesc.DescType.Tips));
			// The text says the team leader has not opened this dungeon yet.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CopyMapLeaderNotStart, new ErrorDesc.Desc("파티장이 아직 해당 던전을 오픈하지 않았습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text reports the entry count limit without a number.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CopyMapCountLimit, new ErrorDesc.Desc("던전 입장 횟수 제한", string.Empty, ErrorDesc.DescType.Tips));
			// The missing prerequisite quest and the missing entry item are separate codes.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CopyMapNoTaskCond, new ErrorDesc.Desc("사전 퀘스트를 완료하지 않았습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CopyMapNoItemCond, new ErrorDesc.Desc("입장에 필요한 아이템이 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text refuses resetting a dungeon while inside one.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CopyMapInCopyMapReset, new ErrorDesc.Desc("던전에서 던전 초기화를 할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CopyMapNotFound, new ErrorDesc.Desc("해당 던전을 찾을 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// Reset success and reset failure are a pair of fixed texts.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CopyMapResetSuccess, new ErrorDesc.Desc("던전 초기화 성공", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CopyMapResetFailed, new ErrorDesc.Desc("던전 초기화에 실패했습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text says neither an illusion nor a dungeon can be entered in the current state.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CopyMapStatusError, new ErrorDesc.Desc("현재 상태에서 일루젼 또는 던전에 입장할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The first "u" is the total count and the second is the position just completed. For
			// example, 5 and 3 give "  5 개 중 3 번째 완료".
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CopyMapScheduleComplete, new ErrorDesc.Desc("  {0} 개 중 {1} 번째 완료", "u,u", ErrorDesc.DescType.Tips));
			// The rift (EnterRift) codes start here. This one reports a failed entry into the rift
			// illusion.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.EnterRiftBitPlaneFailed, new ErrorDesc.Desc("시공의 균열 일루션 입장 실패", string.Empty, ErrorDesc.DescType.Tips));
			// The text says entry failed because the player is not with the team leader.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.EnterRiftNotFoundTeamLeader, new ErrorDesc.Desc("파티장과 함께 있지 않아 시공의 균열 입장에 실패했습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text says the player is already in an illusion and cannot enter another.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.EnterRiftAlreadyBitMap, new ErrorDesc.Desc("이미 일루젼에 있습니다. 다른 일루션으로 입장할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text says this is not a rift map.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.EnterRiftNotRiftMap, new ErrorDesc.Desc("시공의 균열 맵이 아닙니다.", string.Empty, ErrorDesc.DescType.Tips));
			// {0} is the required level as an unsigned number. The two leading spaces are part of
			// the text.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.EnterRiftLevelNotEnough, new ErrorDesc.Desc("  이 시공의 균열은 {0}레벨 후 입장이 가능합니다.", "u", ErrorDesc.DescType.Tips));
			// The text refuses rift entry for a player who is not the team leader.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.EnterRiftYouNotLeader, new ErrorDesc.Desc("파티장이 아니기 때문에 시공의 균열에 입장할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// {0} is the number of further deaths allowed before the challenge fails.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CanDieCount, new ErrorDesc.Desc("  {0}회 추가 사망 시 도전에 실패합니다.", "u", ErrorDesc.DescType.Tips));
			// This follows the same pattern as the schedule line: the total first, then the number
			// collected.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.RiftCollectTips, new ErrorDesc.Desc("  총 {0} 개 중 {1} 개 수집 완료", "u,u", ErrorDesc.DescType.Tips));
			// {0} is the wait in seconds before re-entry is allowed.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.EnterRiftIntervalTime, new ErrorDesc.Desc("  {0} 초 후에 다시 입장할 수 있습니다.", "u", ErrorDesc.DescType.Tips));
			// Repair complete after killing the rift guards and repair complete after collecting
			// rift fragments are fixed notices.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.RiftKillMonsterComplete, new ErrorDesc.Desc("균열 경비병 처치 후 수리 완성", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.RiftCollectItemComplete, new ErrorDesc.Desc("균열 조각 채집 후 수리 완성", string.Empty, ErrorDesc.DescType.Tips));
			// The activity battlefield (ActivityHD) codes start here: duplicate application, then
			// application success.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.ActivityHDApplyAlready, new ErrorDesc.Desc("전장에는 중복 참가신청 할 수 없습니다", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.ActivityHDApplySuccess, new ErrorDesc.Desc("전장 참가 신청 성공", string.Empty, ErrorDesc.DescType.Tips));
			// The text says the battlefield event has not opened.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.ActivityHDNotStart, new ErrorDesc.Desc("전장 이벤트가 오프되지 않았습니다", string.Empty, ErrorDesc.DescType.Tips));
			// The text refuses participation for low level. No level is shown.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.ActivityHDLevelNotEnough, new ErrorDesc.Desc("레벨이 부족해 전장에 참가할 수 없습니다", string.Empty, ErrorDesc.DescType.Tips));
			// The "will start", "already started" and "application ended" notices are fixed Tips
			// texts with no time argument.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.ActivityHDWillStart, new ErrorDesc.Desc("전장이 곧 오픈됩니다. 모두 준비해주세요!", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.ActivityHDAlreadyStart, new ErrorDesc.Desc("전장이 오픈되었습니다! 용사들이여! 영광을 위해 싸우세요!", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.ActivityHDAlreadyEnd, new ErrorDesc.Desc("전장 참가 신청이 종료되었습니다! 다음에 참여해주세요!", string.Empty, ErrorDesc.DescType.Tips));
			// These three streak lines share the argument shape "s,u": the player name, then the
			// kill count. Only the closing phrase differs between them, so which tier is shown is
			// chosen by the code the server sends, not by the count.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.ActivityHDLXKillPlayer1, new ErrorDesc.Desc("{0} 유저님이 {1}명을 연속해서 처치했습니다! 엄청난 기세입니다!", "s,u", ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.ActivityHDLXKillPlayer2, new ErrorDesc.Desc("{0} 유저님이 {1}명을 연속해서 처치했습니다! 도저히 막을 수 없습니다!", "s,u", ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.ActivityHDLXKillPlayer3, new ErrorDesc.Desc("{0} 유저님이 {1}명을 연속해서 처치했습니다! 천하무적의 경지입니다!", "s,u", ErrorDesc.DescType.Tips));
			// The text says teams cannot be formed during the event.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.ActivityHDMapNotTeam, new ErrorDesc.Desc("이벤트 중에는 파티를 만들 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The code name says RewardID, but this text takes one string, the player's name.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.ActivityHDKillBossRewardID, new ErrorDesc.Desc("{0} 님이 마왕에게 최고 피해를 입혔습니다!", "s", ErrorDesc.DescType.Tips));
			// {0} is the amount of honor gained as an unsigned number.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.ActivityHDGetHonorNumber, new ErrorDesc.Desc("{0} 명예 획득", "u", ErrorDesc.DescType.Tips));
			// The text refuses battlefield entry from a dungeon or illusion. The comma with no
			// space joins the two places.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.ActivityHDEnterBattleFailed, new ErrorDesc.Desc("던전,일루션에서는 전장에 입장할 수 없습니다", string.Empty, ErrorDesc.DescType.Tips));
			// The text states a rank privilege: the dungeon just opened has no daily count limit.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.EnterCopyMapReputationNotJiShu, new ErrorDesc.Desc("직위 혜택: 이번에 오픈된 던전은 매일 횟수 제한이 적용되지 않습니다", string.Empty, ErrorDesc.DescType.Tips));
			// The text announces the battlefield will end soon.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.ActivityHDBattleEnd, new ErrorDesc.Desc("전장이 곧 종료됩니다. 참여해주셔서 감사합니다!", string.Empty, ErrorDesc.DescType.Tips));
			// The text says all honor obtainable from the battlefield today has been gained.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.ActivityHDBattleGetHonorMax, new ErrorDesc.Desc("이미 오늘 전장을 통해 획득할 수 있는 명예를 모두 획득했습니다!", string.Empty, ErrorDesc.DescType.Tips));
			// Three unsigned arguments fill, in order, the wave number, the kills so far and the
			// bracketed value. For example, 2, 15 and 30 give "2턴 공격 몬스터 처치: 15(30)".
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.ActivityCityMonsterKillMonsterNumber, new ErrorDesc.Desc("{0}턴 공격 몬스터 처치: {1}({2})", "u,u,u", ErrorDesc.DescType.Tips));
			// {0} is the delay in seconds before the next wave starts.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.ActivityCityMonsterNextFresh, new ErrorDesc.Desc("다음 턴은 {0} 초 이후 시작됩니다.", "u", ErrorDesc.DescType.Tips));
			// The text says treasure was already obtained today and asks the player to share with
			// others.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.ActivityCityMonsterAlreadyCollect, new ErrorDesc.Desc("오늘 보물을 획득하여 다른 메이트에게 나누어 주세요!", string.Empty, ErrorDesc.DescType.Tips));
			// {0} is the level threshold as an unsigned number.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.ActivityCityMonsterCollectLevelLower, new ErrorDesc.Desc("레벨이 {0} 이하인 유저들은 보물 획득이 되지 않습니다. 어서 레벨업을 하세요!", "u", ErrorDesc.DescType.Tips));
			// The text announces the final boss in the sky city.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.ActivityCityMonsterFreshBoss, new ErrorDesc.Desc("최종 보스가 하늘성에 출현했습니다", string.Empty, ErrorDesc.DescType.Tips));
			// The text says the dungeon's capacity is exceeded.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CopyMapMaxNum, new ErrorDesc.Desc("던전 정원이 초과되었습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text reports today's maximum rift entries.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.EnterRiftAlreadyMaxTimes, new ErrorDesc.Desc("오늘 시공의 균열 최대 입장 횟수를 초과했습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The consecutive reset codes cover leader only and failure.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GoonCopyMap_MustBeLeader, new ErrorDesc.Desc("파티장만 연속 리셋을 선택할 수 있습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GoonCopyMap_Failed, new ErrorDesc.Desc("연속 리셋 실패", string.Empty, ErrorDesc.DescType.Tips));
			// Cancelling the battlefield application has a failure text and a success text.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CancelHDBattleApply_Failed, new ErrorDesc.Desc("전장 참가 신청 이탈 실패", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CancelHDBattleApply_Success, new ErrorDesc.Desc("전장 참가 신청 이탈 성공", string.Empty, ErrorDesc.DescType.Tips));
			// The king battle codes start here. This one says there is currently no king.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.KingBattleNoKing, new ErrorDesc.Desc("현재 왕자가 없습니다", string.Empty, ErrorDesc.DescType.Tips));
			// The text for KingBattleNotStart says the event has ended and looks ahead to the next
			// one.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.KingBattleNotStart, new ErrorDesc.Desc("이벤트는 종료되었습니다! 다음을 기약해주세요!", string.Empty, ErrorDesc.DescType.Tips));
			// The text says map capacity is full and asks for a retry.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.KingBattleNotHaveQuota, new ErrorDesc.Desc("맵 정원이 가득 찼습니다. 잠시 후 다시 시도해 주세요!", string.Empty, ErrorDesc.DescType.Tips));
			// The worship refusals cover already worshipped today, and a failure with a retry
			// request.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.KingGiveFlowerDeny, new ErrorDesc.Desc("오늘은 이미 왕자를 경배했으니 내일 다시 오세요.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.KingGiveFlowerFail, new ErrorDesc.Desc("왕자에게 좋아요 실패, 잠시 후 다시 시도해 주세요.", string.Empty, ErrorDesc.DescType.Tips));
			// The exchange event codes cover used-up count, outside event period, bad exchange
			// number and missing items.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.ActExchange_OutOfCount, new ErrorDesc.Desc("이미 교환 횟수를 전부 사용하였습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.ActExchange_OutOfTime, new ErrorDesc.Desc("이벤트 기간이 아닙니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.ActExchange_No_Cfg, new ErrorDesc.Desc("교환번호 오류", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.ActExchange_ItemNotEnough, new ErrorDesc.Desc("필요 아이템이 부족합니다.", string.Empty, ErrorDesc.DescType.Tips));
			// KingGiveFlowerSucc's text says the player worshipped and received a blessing.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.KingGiveFlowerSucc, new ErrorDesc.Desc("이미 신에게 경배하고 신의 축복을 획득했습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text says the king cannot worship himself.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.KingGiveFlowerDeny4self, new ErrorDesc.Desc("왕자는 자신을 경배할 수 없습니다", string.Empty, ErrorDesc.DescType.Tips));
			// The text asks the player to leave the team before a solo dungeon.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CopyMap_OnePlayer_LeaveTeam, new ErrorDesc.Desc("파티 탈퇴 후 개인 던전에 도전하세요.", string.Empty, ErrorDesc.DescType.Tips));
			// The text is the literal "NoData". It has no placeholders, so the type list stays
			// empty.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CopyMapEffectiveCountLimit, new ErrorDesc.Desc("NoData", string.Empty, ErrorDesc.DescType.Tips));
			// The quest (TaskFailed) codes start here. Each refusal reason is its own code with
			// fixed text.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TaskFailed_IsMax, new ErrorDesc.Desc("수락가능한 퀘스트 수를 초과했습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TaskFailed_IsNotExit, new ErrorDesc.Desc("퀘스트가 존재하지 않습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TaskFailed_IsExit, new ErrorDesc.Desc("퀘스트를 이미 수락했습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TaskFailed_Level, new ErrorDesc.Desc("아직 퀘스트 필요 레벨에 도달하지 못했습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// "직업이 적합하지 않습니다." here matches BagEquipOnClassNotMeet.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TaskFailed_Job, new ErrorDesc.Desc("직업이 적합하지 않습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TaskFailed_Completed, new ErrorDesc.Desc("이미 완성했습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TaskFailed_NotAccept, new ErrorDesc.Desc("해당 퀘스트를 수락한 적이 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TaskFailed_NotCondition, new ErrorDesc.Desc("완성 조건에 도달하지 않았습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// Accept, update and submit failures for quests are three adjacent fixed texts.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TaskFailed_AcceptFail, new ErrorDesc.Desc("퀘스트 수락 실패", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TaskFailed_UpdateFail, new ErrorDesc.Desc("퀘스트 새로고침 실패", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TaskFailed_SubmitFail, new ErrorDesc.Desc("퀘스트 완료 실패", string.Empty, ErrorDesc.DescType.Tips));
			// Setting save success and failure are a pair.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.SettingSaveOk, new ErrorDesc.Desc("저장 성공", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.SettingSaveError, new ErrorDesc.Desc("저장 실패", string.Empty, ErrorDesc.DescType.Tips));
			// The text says the daily quest acceptance count is used up.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TaskFailed_LoopTaskFail, new ErrorDesc.Desc("일일 퀘스트 수락 횟수 부족", string.Empty, ErrorDesc.DescType.Tips));
			// The coupon (ActiveCode) codes start here. Success and each failure cause, including
			// too fast, used, batch used, expired, wrong server, exception and not existing, have
			// their own text.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.ActiveCode_Succ, new ErrorDesc.Desc("쿠폰 입력 성공", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.ActiveCode_Fail_TooFast, new ErrorDesc.Desc("쿠폰 입력 속도가 빠릅니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.ActiveCode_Fail_Used, new ErrorDesc.Desc("이미 사용된 쿠폰입니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.ActiveCode_Fail_BatchUsed, new ErrorDesc.Desc("다른 쿠폰을 이미 사용하였습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.ActiveCode_Fail_TimeOut, new ErrorDesc.Desc("쿠폰 기간이 만료되었습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.ActiveCode_Fail_ServerID, new ErrorDesc.Desc("본 서버에서 해당 쿠폰을 사용할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.ActiveCode_Fail_Exception, new ErrorDesc.Desc("쿠폰 입력 시 오류가 생겼습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.ActiveCode_Fail_NotExist, new ErrorDesc.Desc("존재하지 않는 쿠폰 번호입니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The goddess awakening codes cover career mismatch, material shortages, gold
			// shortage, wrong material, maximum level and not activated.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.AwakenCardClass_Error, new ErrorDesc.Desc("여신 승급 직업이 맞지 않습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.AwakenActiveCard_Enough, new ErrorDesc.Desc("여신 활성화 재료가 부족합니다", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.AwakenUpCard_Enough, new ErrorDesc.Desc("여신 승급 재료가 부족합니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.AwakenUpCardCoin_Enough, new ErrorDesc.Desc("여신 승급 골드가 부족합니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.AwakenUpCard_Error, new ErrorDesc.Desc("여신 승급 재료가 맞지 않습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.AwakenUpCard_Max, new ErrorDesc.Desc("여신 승급이 최고 레벨에 도달했습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.AwakenCardNotActive, new ErrorDesc.Desc("여신 각성이 활성화 되지 않았습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The sign-in codes cover success, already signed, and not yet allowed.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.SignIn_Succ, new ErrorDesc.Desc("출석 체크 성공", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.SignIn_Have_Signed, new ErrorDesc.Desc("이미 출석 체크 했습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.SignIn_Can_Not_Signed, new ErrorDesc.Desc("아직 출석할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The phone binding codes start here. Platform binding failure and general binding
			// failure are separate codes.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BindPhone_Selrifen_Error, new ErrorDesc.Desc("플랫폼 연동 실패", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BindPhone_Failed, new ErrorDesc.Desc("연동 실패", string.Empty, ErrorDesc.DescType.Tips));
			// The number-related binding refusals cover a number bound to another account, a
			// mismatched number, and a character that already has a number.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BindPhone_Number_Has_Bind, new ErrorDesc.Desc("해당 번호는 이미 다른 계정에 연동되었습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BindPhone_Number_Is_Different, new ErrorDesc.Desc("입력한 번호와 계정 연동 번호가 일치하지 않습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BindPhone_Role_Has_Bind, new ErrorDesc.Desc("해당 캐릭터에 이미 연동된 번호가 있습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text says the binding reward was already accepted.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BindPhone_Has_Get_Award, new ErrorDesc.Desc("이미 보상을 수락했습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BindPhone_Not_Bind, new ErrorDesc.Desc("계정에 연동된 번호가 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text confirms a successful binding.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BindPhone_Bind_Success, new ErrorDesc.Desc("연동 성공", string.Empty, ErrorDesc.DescType.Tips));
			// This is the same "구매 성공" literal as BuyItemErrorNone and TradeSuccess.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.MallBuy_Succ, new ErrorDesc.Desc("구매 성공", string.Empty, ErrorDesc.DescType.Tips));
			// This longer bag-full text adds a request to tidy the bag, unlike
			// BuyItemErrorNoEmptyBag.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.MallBuy_Bag_Full, new ErrorDesc.Desc("가방이 가득 찼습니다. 가방을 정리해 주세요.", string.Empty, ErrorDesc.DescType.Tips));
			// The mall shortage codes cover diamond, points, items and later bound diamond, each
			// with short fixed texts.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.MallBuy_Diamond_Not_Enough, new ErrorDesc.Desc("다이아 부족", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.MallBuy_Integral_Not_Enough, new ErrorDesc.Desc("포인트 부족", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.MallBuy_Item_Not_Enough, new ErrorDesc.Desc("아이템 부족", string.Empty, ErrorDesc.DescType.Tips));
			// MallBuy_Delay's text says sales have ended.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.MallBuy_Delay, new ErrorDesc.Desc("판매 종료", string.Empty, ErrorDesc.DescType.Tips));
			// The purchase range 1 to 999 is literal text. It is not filled from the server's
			// actual limits.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.MallBuy_Error_Num, new ErrorDesc.Desc("구매 실패,구매 범위: 1-999", string.Empty, ErrorDesc.DescType.Tips));
			// "구매 실패" is also registered under MysteriousShop_BuyFailed.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.MallBuy_failed, new ErrorDesc.Desc("구매 실패", string.Empty, ErrorDesc.DescType.Tips));
			// The text says bound diamonds are short.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.MallBuy_BindDiamond_Not_Enough, new ErrorDesc.Desc("귀속 다이아 부족", string.Empty, ErrorDesc.DescType.Tips));
			// The text says the current product list has expired.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.MysteriousShop_ItemOutOfDate, new ErrorDesc.Desc("현재 상품 리스트 기한이 만료되었습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// {0} is a string, the item name as it should be displayed.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.MysteriousShop_BuySuccess, new ErrorDesc.Desc("{0} 구매 성공", "s", ErrorDesc.DescType.Tips));
			// "구매 실패" here matches MallBuy_failed.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.MysteriousShop_BuyFailed, new ErrorDesc.Desc("구매 실패", string.Empty, ErrorDesc.DescType.Tips));
			// The text says the item has already been sold.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.MysteriousShop_NoMore, new ErrorDesc.Desc("이미 판매되었습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text confirms that the mysterious shop was refreshed.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.MysteriousShop_FreshSuccess, new ErrorDesc.Desc("신비 상점이 갱신되었습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The duel (BattleLearn) codes start here. "유저 레벨 부족" matches
			// BagEquipOnPlayerLevelNotMeet.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BattleLearnErrorLv, new ErrorDesc.Desc("유저 레벨 부족", string.Empty, ErrorDesc.DescType.Tips));
			// The text is a bare "cooldown" with no time shown.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BattleLearnErrorCd, new ErrorDesc.Desc("쿨타임", string.Empty, ErrorDesc.DescType.Tips));
			// The duel refusals that follow cover a dead player, a missing opponent, a disallowed
			// map, a different map, and failed illusion entry.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BattleLearnErrorDead, new ErrorDesc.Desc("결투 중 유저가 사망했습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BattleLearnErrorExist, new ErrorDesc.Desc("결투할 유저가 존재하지 않습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BattleLearnErrorMap, new ErrorDesc.Desc("이 맵에서는 결투를 할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BattleLearnErrorMapDiff, new ErrorDesc.Desc("결투 대상과 맵 위치가 같지 않습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BattleLearnErrorEnterBitMap, new ErrorDesc.Desc("결투 일루젼 입장 실패", string.Empty, ErrorDesc.DescType.Tips));
			// The text says the duel was refused.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BattleLearnErrorRefuse, new ErrorDesc.Desc("결투를 거절하였습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// Self already duelling and target already duelling are separate codes.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BattleLearnErrorSelfStatus, new ErrorDesc.Desc("현재 결투 중입니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BattleLearnErrorTargetStatus, new ErrorDesc.Desc("상대방이 이미 결투 중입니다.", string.Empty, ErrorDesc.DescType.Tips));
			// This and the next two duel result lines use only the Chat flag, so they appear in
			// chat rather than as popups. Their "s,s" arguments are the challenger first and the
			// opponent second.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BattleLearnFailure, new ErrorDesc.Desc(" {0} 유저가 {1} 유저에게 도전하여 패배했습니다.", "s,s", ErrorDesc.DescType.Chat));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BattleLearnWin, new ErrorDesc.Desc(" {0} 유저가 {1} 유저에게 도전하여 승리했습니다.", "s,s", ErrorDesc.DescType.Chat));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BattleLearnDraw, new ErrorDesc.Desc(" {0} 유저가 {1} 유저에게 도전하였으나 승부를 내지 못했습니다.", "s,s", ErrorDesc.DescType.Chat));
			// This is the same literal as TeamRequestSendOut.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BattleLearnSendOut, new ErrorDesc.Desc("요청 발송 완료,상대의 확인을 기다리세요.", string.Empty, ErrorDesc.DescType.Tips));
			// BattleLearnErrorTargetInBlack and BattleLearnErrorSelfInBlack mirror each other: one
			// says the other side is on the player's blacklist, the other says the reverse.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BattleLearnErrorTargetInBlack, new ErrorDesc.Desc("상대가 블랙리스트에 추가됩니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BattleLearnErrorSelfInBlack, new ErrorDesc.Desc("상대의 블랙리스트에 추가됩니다.", string.Empty, ErrorDesc.DescType.Tips));
			// {0} is the amount added to the kill value, as an unsigned number.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BattleLearnKillValue, new ErrorDesc.Desc("{0} 살생치가 추가됩니다.", "u", ErrorDesc.DescType.Tips));
			// The text warns that too high a kill value adds a debuff.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.BattleLearnKillBuff, new ErrorDesc.Desc("살생치가 너무 높으면 디버프가 추가되니 조심하세요!", string.Empty, ErrorDesc.DescType.Tips));
			// The treasure codes cover being too far from the spot, an item that is not a treasure
			// map, and dig success.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Treasure_Not_Right_Pos, new ErrorDesc.Desc("보물 위치에서 너무 멉니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Treasure_Not_Treasure_Map, new ErrorDesc.Desc("해당 아이템은 보물지도가 아닙니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Treasure_Dig_Success, new ErrorDesc.Desc("도굴 성공", string.Empty, ErrorDesc.DescType.Tips));
			// The lucky coin gift failures start here. Each begins with "선물 발송 실패," and then gives
			// its cause.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.LuckyCoin_Not_Your_Friend, new ErrorDesc.Desc("선물 발송 실패,친구가 아닙니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.LuckyCoin_Is_In_Your_BL, new ErrorDesc.Desc("선물 발송 실패,블랙리스트에 추가된 유저입니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.LuckyCoin_Your_In_BL, new ErrorDesc.Desc("선물 발송 실패,상대의 블랙리스트에 추가되었습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.LuckyCoin_Already_Give, new ErrorDesc.Desc("선물 발송 실패,오늘 이미 선물을 발송했습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// This failure starts with "선물 실패," and not "선물 발송 실패,". The literal is kept as
			// written.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.LuckyCoin_Friend_OffLine, new ErrorDesc.Desc("선물 실패,친구가 로그오프 상태이거나 서버 대전 내에 있습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text says the friend cannot receive more lucky coins today.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.LuckyCoin_Friend_Coin_Full, new ErrorDesc.Desc("선물 발송 실패,친구가 오늘 행운코인을 더 받을 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The "1개" in the text is fixed, so this message always states one coin whatever the
			// server grants.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.LuckyCoin_Give_Success, new ErrorDesc.Desc("선물 발송 성공,친구에게 행운 코인 1개를 선물했습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text says the draw failed because all lucky coins are used.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.LuckyCoin_Is_Use_Up, new ErrorDesc.Desc("추첨 실패,행운 코인을 모두 사용했습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// This is the same literal as LuckyCoin_Your_In_BL.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.LuckyCoin_You_Are_In_BL, new ErrorDesc.Desc("선물 발송 실패,상대의 블랙리스트에 추가되었습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text says the two players are not friends yet.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.LuckyCoin_You_Are_Not_Friend, new ErrorDesc.Desc("선물 발송 실패,아직 친구 관계가 아닙니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text says the draw did not win and thanks the player.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.LuckyCoin_Not_Lucky, new ErrorDesc.Desc("당첨되지 않았습니다. 참여해 주셔서 감사합니다.", string.Empty, ErrorDesc.DescType.Tips));
			// {0} is the sender's name, placed inside literal angle brackets.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.LuckyCoin_You_Gain_Coin, new ErrorDesc.Desc("축하합니다~ <{0}> 가 행운코인을 선물했어요!", "s", ErrorDesc.DescType.Tips));
			// Winning and already-claimed reward are fixed texts.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.LuckyCoin_Lucky, new ErrorDesc.Desc("당첨을 축하합니다!", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.LuckyCoin_Award_Gain_Already, new ErrorDesc.Desc("보상을 이미 받았습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The level 20 is literal text, not an argument.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.LuckyCoin_NotOpen, new ErrorDesc.Desc("선물 보내기에 실패했습니다. 20레벨 미만입니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text says the friend's level is too low. No level number is shown.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.LuckyCoin_FriendNotOpen, new ErrorDesc.Desc("선물 발송 실패,친구의 레벨이 낮습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text confirms gifts sent to all online friends at once.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.LuckyCoin_OneKeyGiveLuckySuccess, new ErrorDesc.Desc("접속 중인 모든 친구에게 선물을 보냈습니다!", string.Empty, ErrorDesc.DescType.Tips));
			// The personality codes start here: tag maximum, then empty tag.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Personality_MaxTags, new ErrorDesc.Desc("태그 수가 이미 최대치에 달했습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Personality_Tag_Empty, new ErrorDesc.Desc("태그가 비었습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text says the player already left an evaluation for this friend today.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Personality_Today_Already_Add_Impress, new ErrorDesc.Desc("오늘은 이미 이 친구에게 평가를 남겼습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text says the friend cannot receive more evaluations.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Personality_Impress_Full, new ErrorDesc.Desc("더 이상 친구는 평가를 받을 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// Praise is limited per target. Praise and evaluation successes follow as fixed texts.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Personality_Today_Already_Add_Praise, new ErrorDesc.Desc("이미 해당 유저에게 칭찬을 했습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Personality_Praise_Success, new ErrorDesc.Desc("칭찬하기 성공", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Personality_AddImpress_Success, new ErrorDesc.Desc("평가 성공", string.Empty, ErrorDesc.DescType.Tips));
			// The text confirms that basic info was added.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Personality_AddExtenInfo_Success, new ErrorDesc.Desc("기본 정보 추가 성공", string.Empty, ErrorDesc.DescType.Tips));
			// The text says the two players are not friends yet.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Personality_You_Are_Not_His_Friend, new ErrorDesc.Desc("아직 친구 관계가 아닙니다.", string.Empty, ErrorDesc.DescType.Tips));
			// {0} is the evaluator's name, placed inside literal angle brackets.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Personality_Gain_New_Impression, new ErrorDesc.Desc("<{0}>유저가 평가를 남겼습니다. 확인해 보세요!", "s", ErrorDesc.DescType.Tips));
			// The text says the player has not added this person as a friend.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Personality_Not_Friend, new ErrorDesc.Desc("친구로 추가하지 않았습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// Report success and the once-a-day report limit are fixed texts.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Personality_Report_Success, new ErrorDesc.Desc("신고 성공!", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Personality_Today_Already_Reported, new ErrorDesc.Desc("하루에 한 번만 같은 유저를 신고할 수 있습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text says an evaluation cannot be left empty.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Personality_Impression_Empty, new ErrorDesc.Desc("평가는 비워둘 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The guild dungeon codes start here. Open and close notices are Tips.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildCopy_Open, new ErrorDesc.Desc("길드 던전이 오픈되었습니다!", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildCopy_Close, new ErrorDesc.Desc("길드 던전이 종료되었습니다!", string.Empty, ErrorDesc.DescType.Tips));
			// The guild dungeon refusals cover not open, activation failed, entry failed, leader
			// only, cooldown and already active.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildCopy_Not_Open, new ErrorDesc.Desc("길드 던전이 오픈되지 않았습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildCopy_Active_Failed, new ErrorDesc.Desc("길드 던전 활성화 실패", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildCopy_Enter_Failed, new ErrorDesc.Desc("길드 던전 입장 실패", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildCopy_GuildLevel_limited, new ErrorDesc.Desc("길드장만 길드 파티 던전을 오픈할 수 있습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildCopy_CD, new ErrorDesc.Desc("길드 파티 던전 쿨타임 중", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildCopy_Already_Active, new ErrorDesc.Desc("길드 던전이 오픈된 상태에서 다시 오픈 할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// {0} is the order number, passed as a string so that the caller's exact form is
			// printed unchanged.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.RechargeCheckFailCode, new ErrorDesc.Desc("충전 인증 실행 실패,주문번호 {0}", "s", ErrorDesc.DescType.Tips));
			// The "s,s" arguments are the failure reason first, placed inside the 【】 brackets, and
			// the order number second. The recharge processing line below takes the same order.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.RechargeCheckCode, new ErrorDesc.Desc("충전 상태 인증: 실패【{0}】,주문번호 {1}", "s,s", ErrorDesc.DescType.Tips));
			// This line has the same "s,s" order as the line above: the failure reason in 【】
			// first, then the order number.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.RechargeDealCode, new ErrorDesc.Desc("충전 처리: 실패【{0}】,주문번호 {1}", "s,s", ErrorDesc.DescType.Tips));
			// The "%" at the start is literal text, and the type list is empty. No argument is
			// substituted into this message or the next.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.AchieveErrorNotExist, new ErrorDesc.Desc("%님은 업적이 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// Like the line above, the leading "%" is literal and the type list is empty.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.AchieveErrorNotComplete, new ErrorDesc.Desc("%조건을 달성하지 못하여 업적치를 수령할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The rank (Vip) codes cover rank level too low and benefit already received.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.VipLevelLimit, new ErrorDesc.Desc("직위 레벨 부족", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.VipRewardHaveGet, new ErrorDesc.Desc("해당 혜택을 이미 수락했습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The rank reward codes cover nothing to receive, failure, cooldown and success.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GetRankRewardFailedNotItem, new ErrorDesc.Desc("수령 실패,수락할 보상이 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GetRankRewardFailed, new ErrorDesc.Desc("수령 실패", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GetRankRewardFailedCDTime, new ErrorDesc.Desc("수령 쿨타임,잠시 후 다시 시도해 주세요.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GetRankRewardSuccess, new ErrorDesc.Desc("보상 수락 성공", string.Empty, ErrorDesc.DescType.Tips));
			// The companion codes start here. Create, kick, exit and disband each have success or
			// failure texts.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CreateCompanionSuccess, new ErrorDesc.Desc("소울 메이트 생성 성공", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CreateCompanionFailed, new ErrorDesc.Desc("소울 메이트 생성 실패", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.KickCompanionMemberFailed, new ErrorDesc.Desc("조원 내쫓기 실패", string.Empty, ErrorDesc.DescType.Tips));
			// The text reports an unknown error while leaving the companion group.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.ExitCompanionUnKnowError, new ErrorDesc.Desc("소울 메이트 탈퇴 시 알 수 없는 오류", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.ExitCompanionSuccess, new ErrorDesc.Desc("소울 메이트 탈퇴 성공", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.ExitCompanionFailed, new ErrorDesc.Desc("소울 메이트 탈퇴 실패", string.Empty, ErrorDesc.DescType.Tips));
			// Disbanding the whole group has a success text and a failure text.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.ExitAllCompanionSuccess, new ErrorDesc.Desc("소울 메이트 해산 성공", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.ExitAllCompanionFailed, new ErrorDesc.Desc("소울 메이트 해산 실패", string.Empty, ErrorDesc.DescType.Tips));
			// {0} is the invited player's name. The other companion lines that take one "s" use it
			// the same way.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.InviteFriendFailed, new ErrorDesc.Desc("{0} 님은 이미 소울메이트가 있습니다.", "s", ErrorDesc.DescType.Tips));
			// {0} is the name of the invited player, from the single "s" letter.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TargetInKaoLuJoinYouCompanion, new ErrorDesc.Desc("{0} 님에게 소울메이트 초대를 보냈습니다.", "s", ErrorDesc.DescType.Tips));
			// Acceptance and refusal of the invite take the same single name argument.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TargetAgreeYouInvite, new ErrorDesc.Desc("{0} 님은 소울메이트 초대를 수락했습니다.", "s", ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TargetRefuseYouInvite, new ErrorDesc.Desc("{0} 님은 소울메이트 초대를 거절했습니다.", "s", ErrorDesc.DescType.Tips));
			// Join success and join failure are bare two-word texts.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.JoinCompanionSuccess, new ErrorDesc.Desc("가입 성공", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.JoinCompanionFailed, new ErrorDesc.Desc("가입 실패", string.Empty, ErrorDesc.DescType.Tips));
			// The text announces that the companion group was disbanded.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.JSCompanionTips, new ErrorDesc.Desc("소울메이트가 해산되었습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// YouBeExitCompanion's text says a member was kicked.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.YouBeExitCompanion, new ErrorDesc.Desc("메이트원을 강퇴했습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The companion dungeon entry refusals cover not a member, member condition not met,
			// current member not in the group, leader mismatch, and joining first.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CompanionCopyMapNotMember, new ErrorDesc.Desc("소울 메이트 파티원이 아니라서 입장에 실패했습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CompanionCopyMapNotMemberNumber, new ErrorDesc.Desc("메이트 파티원이 소울 메이트 던전 입장 조건을 만족하지 못합니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CompanionCopyMapNotMemberOne, new ErrorDesc.Desc("현재 파티원이 소울 메이트 파티원이 아닙니다", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CompanionCopyMapNotLeader, new ErrorDesc.Desc("현재 파티장이 소울 메이트 파티장이 아닙니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CompanionCopyMapInTeam, new ErrorDesc.Desc("소울 메이트 가입 후 소울 메이트 던전에 입장할 수 있습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The invite refusals cover an offline friend, a blacklisted user, and the player's
			// own missing group.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CompanionInivteFriendOffline, new ErrorDesc.Desc("상대 친구가 현재 로그오프 상태이거나 서버 대전 내에 있어 초대에 실패했습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CompanionInivteFriendInBlack, new ErrorDesc.Desc("블랙리스트 유저는 초대할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CompanionInivteFriendSelfState, new ErrorDesc.Desc("소울 메이트를 생성하지 않아 초대할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// {0} is the name of the player whose join failed.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Target_JoinCompanionFailed, new ErrorDesc.Desc("{0} 유저가 소울 메이트 가입에 실패했습니다.", "s", ErrorDesc.DescType.Tips));
			// The "s,u" arguments are the player name and the required level. For example, "Ann"
			// and 30 give "Ann 유저의 레벨이 30레벨보다 낮아 가입에 실패했습니다.".
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.InviteFriendEnterCompanionFailedLvl, new ErrorDesc.Desc("{0} 유저의 레벨이 {1}레벨보다 낮아 가입에 실패했습니다.", "s,u", ErrorDesc.DescType.Tips));
			// The text starts with "전송 실패," and then says the companion is offline or in the
			// cross-server battle.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CompanionToFriend, new ErrorDesc.Desc("전송 실패,소울메이트가 현재 로그오프 상태이거나 서버 대전 내에 있습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// Coming and not coming each take one name for {0}. The not-coming text has a comma
			// followed by a space.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CompanionIscomming, new ErrorDesc.Desc("{0} 님이 요청을 수락하여 이 곳으로 오고 있습니다.", "s", ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CompanionIsNotcomming, new ErrorDesc.Desc("현재 {0} 님이 바빠, 올 수 없습니다.", "s", ErrorDesc.DescType.Tips));
			// The text says a help request was sent to online companions.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CompanionInvited, new ErrorDesc.Desc("접속한 소울메이트에게 지원 요청을 발송했습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The special-map warp refusals are three codes: inviting from a special map,
			// transferring to one, and transferring from outside a normal map.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CompanionCantInviteNotNormalMap, new ErrorDesc.Desc("특수 맵은 워프 기능을 사용할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CompanionCantTransferToNotNormalMap, new ErrorDesc.Desc("목적지가 특수 맵이므로 진입할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CompanionCantTransferFromNotNormalMap, new ErrorDesc.Desc("일반 맵에 있지 않아 워프 기능을 사용할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// {0} is the name of the companion who cannot come because they are not on a normal
			// map.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CompanionCantCommingFromNotNormalMap, new ErrorDesc.Desc("{0} 유저가 일반 맵에 있지 않아 올 수 없습니다.", "s", ErrorDesc.DescType.Tips));
			// The kill mode refusals cover a peace map, an event map and night protection.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.KillModePeaceMap, new ErrorDesc.Desc("평화 맵에서는 전투 모드를 변경할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.KillModeActivityMap, new ErrorDesc.Desc("이벤트 맵에서는 전투 모드를 변경할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.KillModeNightProtect, new ErrorDesc.Desc("야간 보호 모드에서는 전투 모드를 변경할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The talent codes cover maximum level, lack of experience, not yet maximum, and
			// level-up success or failure.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TalentLevelMax, new ErrorDesc.Desc("특성이 최고 레벨입니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TalentNeedExpNotEnough, new ErrorDesc.Desc("특성 레벨업 경험치 부족", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TalentLevelIsNotMax, new ErrorDesc.Desc("최고 레벨 달성 후에 특성 전투 상태를 강화할 수 있습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TalentLevelUpSuccess, new ErrorDesc.Desc("특성 레벨업 성공", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.TalentLevelUpFailed, new ErrorDesc.Desc("특성 레벨업 실패", string.Empty, ErrorDesc.DescType.Tips));
			// The five free slots named in the text are literal. The check itself is made by
			// whatever raises this code.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.WarriorTrialBagIsAmostFull, new ErrorDesc.Desc("가방 슬롯이 5개 미만입니다. 가방을 다시 정리해 주세요.", string.Empty, ErrorDesc.DescType.Tips));
			// The text says the highest sweepable stage has already been swept.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.WarriorTrialCanOnlySweepPass, new ErrorDesc.Desc("이미 소탕 가능한 최고 스테이지를 소탕했습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The warrior trial outcomes cover success, death, timeout, maximum mission, sweep
			// results and general failure, each with fixed text.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.WarriorTrialSuccess, new ErrorDesc.Desc("도전 성공,계속 분발해 주세요.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.WarriorTrialPlayerDead, new ErrorDesc.Desc("도전 실패,실력을 좀 더 키우세요.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.WarriorTrialTimeOut, new ErrorDesc.Desc("시간 종료,도전 실패", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.WarriorTrialMaxMission, new ErrorDesc.Desc("이미 최고 수준입니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.WarriorTrialSweepSuccess, new ErrorDesc.Desc("소탕 성공", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.WarriorTrialSweepFailed, new ErrorDesc.Desc("소탕 실패", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.WarriorTrialFailed, new ErrorDesc.Desc("도전 실패", string.Empty, ErrorDesc.DescType.Tips));
			// "레벨 부족" matches SkillLevelNotEnough.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.WarriorTrialLevelLimited, new ErrorDesc.Desc("레벨 부족", string.Empty, ErrorDesc.DescType.Tips));
			// The ladder codes start here. The ranking boss cannot be challenged back.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Ladder1v1_CanntChallengeMonster, new ErrorDesc.Desc("랭킹 보스에게는 반격할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// {0} is the challenged player's name.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Ladder1v1_ChallengeSuccess, new ErrorDesc.Desc("{0}에게 도전 신청 성공,경기장이 정해질 때까지 기다려 주세요!", "s", ErrorDesc.DescType.Tips));
			// The text says another user has already challenged.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Ladder1v1_YourAlreadyChall, new ErrorDesc.Desc("다른 유저가 도전 했습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text says the opponent is in a match.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Ladder1v1_TargetAlreadyChall, new ErrorDesc.Desc("도전 실패,상대가 대결 중입니다.", string.Empty, ErrorDesc.DescType.Tips));
			// Challenge count and worship count each have a daily limit text.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Ladder1v1_NoChallengeTimes, new ErrorDesc.Desc("오늘 도전 횟수를 모두 사용했습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Ladder1v1_NoWorShipTimes, new ErrorDesc.Desc("오늘의 경배 횟수를 모두 사용했습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The "s,u" arguments are the worshipped player's name and the merit gained.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Ladder1v1_WorShipSuccess, new ErrorDesc.Desc("{0} 경배에 성공했습니다,획득 공훈: {1}", "s,u", ErrorDesc.DescType.Tips));
			// The worship failure takes only the name, "s", with no merit argument.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Ladder1v1_WorShipFailed, new ErrorDesc.Desc("{0} 경배에 실패했습니다", "s", ErrorDesc.DescType.Tips));
			// {0} is the countdown in seconds before the battle starts.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Ladder1v1_Prepare_StartTime, new ErrorDesc.Desc("{0} 초 후에 전투 시작", "u", ErrorDesc.DescType.Tips));
			// {0} is the name of the player who worshipped you in the arena.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Ladder1v1_WorShip_To_You, new ErrorDesc.Desc("{0} 님이 아레나에서 당신에게 경배했습니다.", "s", ErrorDesc.DescType.Tips));
			// The text refuses worshipping oneself.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Ladder1v1_WorShipFailed_Self, new ErrorDesc.Desc("자신을 경배할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The holy relic (GodWeapon) codes start here. Unlock success, failure, materials and
			// already unlocked come first.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GodWeapon_Unlock_Success, new ErrorDesc.Desc("성물 오픈 성공", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GodWeapon_Unlock_failed, new ErrorDesc.Desc("성물 오픈 실패", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GodWeapon_Unlock_Not_Enough_Item, new ErrorDesc.Desc("성물 오픈 재료 부족", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GodWeapon_Already_Unlock, new ErrorDesc.Desc("성물 오픈", string.Empty, ErrorDesc.DescType.Tips));
			// Relic upgrade and relic skill upgrade each have success, failure and gold-shortage
			// texts.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GodWeapon_LevelUp_Success, new ErrorDesc.Desc("성물 승급 성공", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GodWeapon_LevelUp_Failed, new ErrorDesc.Desc("성물 승급 실패", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GodWeapon_LevelUp_Not_Enough_Cost, new ErrorDesc.Desc("성물 승급 골드 부족", string.Empty, ErrorDesc.DescType.Tips));
			// The text says the relic is not unlocked.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GodWeapon_Is_Lock, new ErrorDesc.Desc("성물 오픈되지 않음", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GodWeapon_Skill_LevelUp_Success, new ErrorDesc.Desc("성물 스킬 승급 성공", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GodWeapon_Skill_LevelUp_Failed, new ErrorDesc.Desc("성물 스킬 승급 실패", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GodWeapon_Skill_LevelUp_Not_Enough_Cost, new ErrorDesc.Desc("성물 스킬 승급 골드 부족", string.Empty, ErrorDesc.DescType.Tips));
			// The relic and relic skill maximum-level texts are adjacent.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GodWeapon_Weapon_Level_Max, new ErrorDesc.Desc("성물이 최고 레벨입니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GodWeapon_Skill_Level_Max, new ErrorDesc.Desc("성물 스킬이 최고 레벨입니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The escort codes start here. The team escort requires a team.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Escort_EnterNeedTeam, new ErrorDesc.Desc("다인 호송은 파티 후 참여할 수 있습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// Escort pass shortage and used-up daily escorts are separate codes.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Escort_NoEnoughItem, new ErrorDesc.Desc("호송증이 부족합니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Escort_NoEnoughDaily, new ErrorDesc.Desc("오늘 호송 횟수를 전부 사용했습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// Already in a solo escort and already in a team escort are separate codes.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Escort_Already_Solo_Escort, new ErrorDesc.Desc("1인 호송에 이미 참여했습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Escort_Already_Team_Escort, new ErrorDesc.Desc("다인 호송에 이미 참여했습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The escort failure text is general. Full capacity, waiting for map allocation and
			// event not open follow.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Escort_UnKnow_Error, new ErrorDesc.Desc("호송 참가 실패", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Escort_HaveMorePlayer_Team, new ErrorDesc.Desc("호송 정원이 가득 찼습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Escort_Wait_alloc_escortmap, new ErrorDesc.Desc("잠시 후 맵에 진입합니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Escort_activity_nostart, new ErrorDesc.Desc("호송 이벤트 미오픈", string.Empty, ErrorDesc.DescType.Tips));
			// The text confirms the application and says map entry follows shortly.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Escort_apply_Wait_alloc_escortmap, new ErrorDesc.Desc("신청 완료,잠시 후 맵에 진입합니다.", string.Empty, ErrorDesc.DescType.Tips));
			// Escort_request_rob_failed's text says the escort quest has already ended.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Escort_request_rob_failed, new ErrorDesc.Desc("호송 퀘스트는 이미 종료되었습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The rob capacity and rob pass shortage codes mirror the escort ones.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Escort_HaveMorePlayer_Rob, new ErrorDesc.Desc("약탈 정원이 가득 찼습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Escort_NoEnoughRobItem, new ErrorDesc.Desc("약탈증 부족", string.Empty, ErrorDesc.DescType.Tips));
			// The text asks the player to wait for the team leader to open the team escort.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Escort_TeamLeaderOpenTeamEscort, new ErrorDesc.Desc("파티장이 다인 호송을 오픈하기를 기다려 주세요.", string.Empty, ErrorDesc.DescType.Tips));
			// {0} is how many levels the player is short, not the required level. For example, 3
			// gives "레벨이 3만큼 부족하여…".
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Escort_EnterLevelLimit, new ErrorDesc.Desc("레벨이 {0}만큼 부족하여 진입에 실패했습니다.", "u", ErrorDesc.DescType.Tips));
			// The text says that, for lack of rob passes, the player will leave the escort map
			// automatically after reviving.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Escort_NoEnoughRobItemWaitLeaveMap, new ErrorDesc.Desc("약탈증이 부족하여 부활 후 자동으로 호송 맵에서 나가게 됩니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The expedition pet (PvePet) codes start here and cover missing pet, diamonds, not
			// open and no pet in battle.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PvePet_Not_Exist, new ErrorDesc.Desc("원정 탈것이 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PvePet_Not_Enough_Diamond, new ErrorDesc.Desc("다이아가 부족하여 원정쿠폰을 살 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PvePet_Not_Open, new ErrorDesc.Desc("원정 던전 미오픈", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PvePet_Not_Battle, new ErrorDesc.Desc("원정 던전 출전 탈것을 설정하지 않았습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The expedition refusals that follow cover stamina, a duplicate pet, no monster set,
			// purchase count and purchase diamonds.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PvePet_Not_Phys, new ErrorDesc.Desc("원정 던전 체력 부족", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PvePet_Not_Repeat, new ErrorDesc.Desc("원정 던전 출전 탈것 중복 설정", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PvePet_Not_BattleMonster, new ErrorDesc.Desc("원정 던전 출전 몬스터 설정 안 함", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PvePet_Not_Purc_Num, new ErrorDesc.Desc("원정 던전의 원정 스크롤 구매 횟수 부족", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PvePet_Not_Purc_Diamond, new ErrorDesc.Desc("원정 던전의 원정 스크롤 구매 다이아 부족", string.Empty, ErrorDesc.DescType.Tips));
			// The sweep refusals cover an uncleared stage, a stage without 3 stars, and sweep
			// count. The 3 stars are literal text.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PvePet_Not_Sweep_Pass, new ErrorDesc.Desc("원정 던전 소탕 스테이지를 완료 하지 못했습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PvePet_Not_Sweep_Score, new ErrorDesc.Desc("원정 던전 소탕 스테이지 3성을 완료 하지 못했습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PvePet_Not_Sweep_Num, new ErrorDesc.Desc("원정 던전 소탕 횟수 부족", string.Empty, ErrorDesc.DescType.Tips));
			// The text says there are not enough stars to claim the reward.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PvePet_Not_Star, new ErrorDesc.Desc("원정 던전 보상 수령 별 갯수 부족", string.Empty, ErrorDesc.DescType.Tips));
			// The text confirms the expedition point purchase.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PvePet_Purc_Succ, new ErrorDesc.Desc("원정 포인트 구매 성공", string.Empty, ErrorDesc.DescType.Tips));
			// {0} is the number of goblins left, as an unsigned number.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Goblin_LeftNum, new ErrorDesc.Desc("현재 고블린이 {0}마리 남았으니,어서 그들을 처치하세요!", "u", ErrorDesc.DescType.Tips));
			// All goblins dead and goblin boss dead are fixed notices.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Goblin_AllDead, new ErrorDesc.Desc("고블린을 전부 처치했습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Goblin_BossDead, new ErrorDesc.Desc("고블린 보스를 처치했습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text says materials to divine a core card are short.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.LotteryStarCardCondition, new ErrorDesc.Desc("핵심 카드를 점 칠 재료가 부족합니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text says nothing was gained from the draw.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.LotterySuccessButNoItem, new ErrorDesc.Desc("안타깝게도 아무것도 획득하지 못하였습니다!", string.Empty, ErrorDesc.DescType.Tips));
			// {0} is the name of the item won, passed as a display string.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.LotterySuccessGetItem, new ErrorDesc.Desc("점성술 성공, {0} 획득", "s", ErrorDesc.DescType.Tips));
			// {0} is the amount of bound gold. The diamond line below takes the same shape.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.LotteryGetGold, new ErrorDesc.Desc("{0} 개 귀속 골드 획득", "u", ErrorDesc.DescType.Tips));
			// This is the diamond twin of LotteryGetGold, with the same single "u" argument.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.LotteryGetDiamond, new ErrorDesc.Desc("{0} 개 귀속 다이아 획득", "u", ErrorDesc.DescType.Tips));
			// The Darkness codes start here. This one is an entry cooldown with no time shown.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Darkness_EnterCDTime, new ErrorDesc.Desc("암흑의 땅 진입 쿨다운입니다. 잠시 후 다시 시도하세요", string.Empty, ErrorDesc.DescType.Tips));
			// The text says the player is already queued.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Darkness_WaitAllocInQuenen, new ErrorDesc.Desc("이미 대기 중입니다. 잠시만 기다려주세요!", string.Empty, ErrorDesc.DescType.Tips));
			// {0} is the floor number. The same "u" floor argument appears in the later Darkness
			// lines that mention a floor.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Darkness_JoinSuccess, new ErrorDesc.Desc("{0}층 진입 대기 중. 잠시만 기다려주세요!", "u", ErrorDesc.DescType.Tips));
			// The text says the player is already on the last floor.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Darkness_MaxFloor, new ErrorDesc.Desc("이미 암흑의 땅 마지막 층에 있습니다", string.Empty, ErrorDesc.DescType.Tips));
			// {0} is the only floor that can currently be entered, from the single "u" letter.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Darkness_TargetMapError, new ErrorDesc.Desc("현재 {0}층만 진입할 수 있습니다", "u", ErrorDesc.DescType.Tips));
			// The text says the floor boss must be killed before moving on.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Darkness_BOSSNotDead, new ErrorDesc.Desc("이 층의 보스 처치 후 다음 층으로 이동해주세요!", string.Empty, ErrorDesc.DescType.Tips));
			// System_Error_Unknow's text is a bare "system error". It sits among the Darkness
			// codes but is general.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.System_Error_Unknow, new ErrorDesc.Desc("시스템 오류", string.Empty, ErrorDesc.DescType.Tips));
			// The weekdays on which the event opens are literal text.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Darkness_ActivityNoStart, new ErrorDesc.Desc("세력 이벤트는 화,목,토에 오픈됩니다.", string.Empty, ErrorDesc.DescType.Tips));
			// Like the escort level line, {0} is the size of the level shortfall.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Darkness_PlayerLevel_Low, new ErrorDesc.Desc("레벨이 {0}만큼 부족하여 어둠의 땅에 진입할 수 없습니다.", "u", ErrorDesc.DescType.Tips));
			// The text says today's dark coins are all gained.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Darkness_AddPebble_AddMax, new ErrorDesc.Desc("오늘 어둠 코인을 모두 획득해 더이상 획득할 수 없습니다", string.Empty, ErrorDesc.DescType.Tips));
			// The text says the next area is full and asks the player to wait.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Darkness_NextPlayerMore_Wait, new ErrorDesc.Desc("다 지역의 인원수가 가득 찾습니다. 잠시만 기다려주세요!", string.Empty, ErrorDesc.DescType.Tips));
			// The "u,u" arguments are the floor number first and the queue position second.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Darkness_Quenen_Sort_MC, new ErrorDesc.Desc("{0}층 맵에 진입하는 {1}번째 입니다.", "u,u", ErrorDesc.DescType.Tips));
			// The text says the item works only in the dark land.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Darkness_Not_UseItem, new ErrorDesc.Desc("해당 아이템은 암흑의 땅에서만 사용 가능합니다", string.Empty, ErrorDesc.DescType.Tips));
			// {0} is the floor the player is already on.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Darkness_Already_In_Floor, new ErrorDesc.Desc("{0}층에 위치하고 있습니다", "u", ErrorDesc.DescType.Tips));
			// {0} is the floor whose boss blocked the warp.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Darkness_Transform_Failed_BOSS, new ErrorDesc.Desc("{0}층의 보스가 이동을 방해해 워프에 실패했습니다", "u", ErrorDesc.DescType.Tips));
			// The text says the floor boss must be killed before moving.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Darkness_Need_Kill_BOSS, new ErrorDesc.Desc("해당 층의 보스를 처치한 뒤 이동할 수 있습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// Select a faction first, and faction already selected, are a pair.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Darkness_SelectCamp, new ErrorDesc.Desc("세력을 먼저 선택해 주세요.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Darkness_SelectCampED, new ErrorDesc.Desc("이미 세력을 선택했습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// {0} is the faction name, from the single "s" letter.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Darkness_JoinCamp, new ErrorDesc.Desc("{0} 가입 성공", "s", ErrorDesc.DescType.Tips));
			// The text says today's elite kill maximum is reached, so no dark coins are gained.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Darkness_KillMonsterMax, new ErrorDesc.Desc("오늘 정예 몬스터 처치 수가 최대에 도달하여 어둠 코인을 획득할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The "u,u" arguments are the kills so far today first and the daily maximum second.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Darkness_KillMonsterNow, new ErrorDesc.Desc("오늘 {0}마리의 정예 몬스터를 처치하였습니다. 최대 {1}마리를 처치할 수 있습니다.", "u,u", ErrorDesc.DescType.Tips));
			// {0} is the number of elite monsters left on the map.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Darkness_CurMapMonsterNumber, new ErrorDesc.Desc("현재 맵에 {0}마리의 정예 몬스터가 남아있습니다.", "u", ErrorDesc.DescType.Tips));
			// The "u,u" arguments are the base reward first and the bonus second. The bonus sits
			// inside the parentheses.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Darkness_PointReward, new ErrorDesc.Desc("포인트 기초 보상 {0}(추가{1})", "u,u", ErrorDesc.DescType.Tips));
			// The text refuses reusing a transfer scroll to the same floor.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.Darkness_Not_UseItem_SameFloor, new ErrorDesc.Desc("같은 층에 진입하는 전송 스크롤을 중복 사용할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The lottery limit codes cover the normal and the destiny divination: maximum count,
			// free cooldown and free count.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.LotteryGoldLimitCount, new ErrorDesc.Desc("오늘의 일반 점성술 최대 횟수", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.LotteryGoldFreeRstTime, new ErrorDesc.Desc("일반 점성술 쿨타임 중", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.LotteryGoldFreeLimitCount, new ErrorDesc.Desc("오늘의 일반 점성술 무료 횟수를 전부 사용했습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.LotteryDiamondLimitCount, new ErrorDesc.Desc("오늘의 운명의 점성술 최대 횟수", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.LotteryDiamondFreeRstTime, new ErrorDesc.Desc("무료 운명의 점성술 쿨타임 중", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.LotteryDiamondFreeLimitCount, new ErrorDesc.Desc("오늘의 운명의 점성술 무료 횟수를 전부 사용했습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The rob pass purchase (PvpPet) codes start here: maximum, diamonds, gold and
			// success.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PvpPet_Reel_Max, new ErrorDesc.Desc("약탈증이 최대치가 되어 더이상 구매할 수 없습니다", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PvpPet_Not_Enough_Diamond, new ErrorDesc.Desc("다이아 부족,약탈증을 구매할 수 없습니다", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PvpPet_Not_Enough_Coin, new ErrorDesc.Desc("골드 부족,약탈증을 구매할 수 없습니다", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PvpPet_Purc_Reel_Succ, new ErrorDesc.Desc("약탈 구매 성공", string.Empty, ErrorDesc.DescType.Tips));
			// The text asks the player to choose a mount to send to battle.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PvpPet_No_Battle_Pet, new ErrorDesc.Desc("출전시킬 탈것을 선택하세요", string.Empty, ErrorDesc.DescType.Tips));
			// "약탈증 부족" matches Escort_NoEnoughRobItem.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PvpPet_No_Reel, new ErrorDesc.Desc("약탈증 부족", string.Empty, ErrorDesc.DescType.Tips));
			// The text says the territory owner changed and points to the refresh at the top
			// right.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PvpPet_Have_City_Occupy, new ErrorDesc.Desc("영지 주인이 변경되었습니다. 오른쪽 상단의 초기화를 사용해주세요.", string.Empty, ErrorDesc.DescType.Tips));
			// The remaining PvpPet refusals cover a duplicate mount, a missing mount, a mount
			// holding another station, and a missing station.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PvpPet_Have_Repeat, new ErrorDesc.Desc("탈것 중복 출전", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PvpPet_Have_Exist, new ErrorDesc.Desc("탈것이 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PvpPet_Have_Occupy, new ErrorDesc.Desc("탈것이 다른 주둔지를 점령했습니다", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PvpPet_Have_Not_City, new ErrorDesc.Desc("주둔지 존재하지 않습니다", string.Empty, ErrorDesc.DescType.Tips));
			// {0} is the remaining protection time in seconds.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PvpPet_Have_Proc_Time, new ErrorDesc.Desc("주둔지 보호 상태에 있어 {0}초 후 다시 약탈할 수 있습니다", "u", ErrorDesc.DescType.Tips));
			// The opening hours are fixed text. They are not passed as arguments.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PvpPet_Have_No_Open, new ErrorDesc.Desc("매일 10:00-22:00 오픈", string.Empty, ErrorDesc.DescType.Tips));
			// The text says the player already holds this territory.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PvpPet_Have_MySelf, new ErrorDesc.Desc("이미 해당 영토를 점령했습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The guild war codes start here. Only vice leaders or higher can join the auction.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildWar_OnlyVicLeader, new ErrorDesc.Desc("부길드장 이상만 경매에 참여할 수 있습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text says the player's guild is not in the auction list.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildWar_YourGuildNotIn, new ErrorDesc.Desc("경매 리스트에 소속 길드가 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// {0} is the bid just submitted, as an unsigned number.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildWar_CHUJIASuccess, new ErrorDesc.Desc("가격 제출 성공,현재 제출 가격은 {0}입니다.", "u", ErrorDesc.DescType.Tips));
			// The text says bid submission failed for lack of funds.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildWar_CHUJIAFailed, new ErrorDesc.Desc("자금 부족,가격 제출에 실패했습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text limits a guild to bidding on one contest slot.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildWar_GuildOneZG, new ErrorDesc.Desc("1개의 길드 쟁탈 자격에만 가격을 제출할 수 있습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// {0} is the guild fund amount the current bid requires.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildWar_JingJiaFailed, new ErrorDesc.Desc("현재 제출 가격은 {0} 길드 자금을 필요로 합니다.", "u", ErrorDesc.DescType.Tips));
			// Auction success without a replaced guild has no argument. The replacement case below
			// takes the guild name.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildWar_JingJiaSuccess, new ErrorDesc.Desc("경매 성공", string.Empty, ErrorDesc.DescType.Tips));
			// {0} is the name of the guild whose slot was taken over.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildWar_JingJiaSuccessQD, new ErrorDesc.Desc("경매 성공, {0} 길드의 자리 대체 성공", "s", ErrorDesc.DescType.Tips));
			// The text says the auction list is full.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildWar_JingJiaKengMore, new ErrorDesc.Desc("경매 리스트가 이미 가득 찼습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text says only guilds can take part in the contest.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildWar_OnlyGuildJoin, new ErrorDesc.Desc("길드만 쟁탈에 참여할 수 있습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text says it is not auction time.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildWar_NotInTime, new ErrorDesc.Desc("경매 시간이 아닙니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text says only elite members or higher can join the contest.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildWar_OnlyGuildAdminJoin, new ErrorDesc.Desc("길드 정예 이상의 길드원만 쟁탈전에 참여할 수 있습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text says the guild is not in the battle list.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildWar_NotStartBattle, new ErrorDesc.Desc("길드가 대전 리스트에 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// {0} is a string, the display name of the weapon that is on cooldown. The success
			// line below uses the same argument.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildWar_CannonInCD, new ErrorDesc.Desc("{0} 가 쿨타임 중입니다.", "s", ErrorDesc.DescType.Tips));
			// {0} is the name of the weapon used successfully.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildWar_UseCannonSuccess, new ErrorDesc.Desc("{0} 사용 성공!", "s", ErrorDesc.DescType.Tips));
			// The guild skill codes follow: research rights, research failure, guild level, funds
			// and research success.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildWar_GuildLeaderResearchSkill, new ErrorDesc.Desc("부길드장 이상만 스킬을 연구할 수 있습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildWar_GuildSearchFailed, new ErrorDesc.Desc("길드 스킬 연구 실패", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildWar_GuildLevelNot, new ErrorDesc.Desc("현재 길드 레벨 부족", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildWar_GuildResNot, new ErrorDesc.Desc("현재 길드 자금 부족", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildWar_GuildSearchSuccess, new ErrorDesc.Desc("길드 스킬 연구 성공", string.Empty, ErrorDesc.DescType.Tips));
			// The text confirms learning and replaces the lower-level guild skill. The comma has
			// no space after it.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildWar_GuildSkillStudySuccess, new ErrorDesc.Desc("길드 스킬 학습 성공,저레벨의 길드 스킬과 교체합니다.", string.Empty, ErrorDesc.DescType.Tips));
			// Study failure, prestige shortage, contribution shortage and an unlearned grade each
			// have their own code.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildWar_GuildSkillStudyFailed, new ErrorDesc.Desc("길드 스킬 학습 실패", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildWar_PrestigeNotEnough, new ErrorDesc.Desc("명성치 부족", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildWar_SelfGuildResEnough, new ErrorDesc.Desc("길드 공헌 부족", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildWar_GuildSkillNotYanJiu, new ErrorDesc.Desc("해당 등급의 스킬을 아직 배우지 않았습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The guild buff codes cover buy failure, buy success, get failure and get success.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildWar_BuyGuildBuffFailed, new ErrorDesc.Desc("길드 혜택 구매 실패", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildWar_BuyGuildBuffSuccess, new ErrorDesc.Desc("길드 혜택 구매 성공", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildWar_GetGuildBuffFailed, new ErrorDesc.Desc("길드 혜택 수락 실패", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildWar_GetGuildBuffSuccess, new ErrorDesc.Desc("길드 혜택 수락 성공", string.Empty, ErrorDesc.DescType.Tips));
			// The text says another user already bought the benefit.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildWar_GuildBuffAlreadyBuy, new ErrorDesc.Desc("해당 혜택을 이미 다른 유저가 구매했습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text says no one bought the benefit today.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildWar_GuildBuffNotBuy, new ErrorDesc.Desc("해당 혜택을 오늘 아무도 구매하지 않았습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text says the benefit was already accepted today.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildWar_AlreadyGetGuildBuff, new ErrorDesc.Desc("오늘 이미 해당 혜택을 수락했습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text says the target station is full and entry failed.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildHome_PlayerMoreEnterFailed, new ErrorDesc.Desc("타겟 길드 주둔지가 가득 찼습니다,진입 실패", string.Empty, ErrorDesc.DescType.Tips));
			// This is one of the few non-broadcast lines that use Chat instead of Tips. {0} is the
			// guild name, placed inside literal angle brackets.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.GuildHome_PlayerEnter, new ErrorDesc.Desc("당신은 현재 <{0}>의 길드 주둔지에 있습니다.", "s", ErrorDesc.DescType.Chat));
			// The cross-server battle (CrosBattle) codes start here: full, not open, entry failed
			// and busy.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CrosBattle_CurMaxMapLine, new ErrorDesc.Desc("현재 서버대전 인원이 가득 찼습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CrosBattle_AcHasNotOpen, new ErrorDesc.Desc("이벤트가 오픈되지 않았습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CrosBattle_EnterFailed, new ErrorDesc.Desc("서버 대전 진입 실패", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CrosBattle_AllocLineBusy, new ErrorDesc.Desc("요청이 많습니다. 잠시 후 다시 시도해 주세요.", string.Empty, ErrorDesc.DescType.Tips));
			// The text says treasure was already picked up at this stage.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CrosBattle_AlreadyCollect, new ErrorDesc.Desc("현재 단계에서 이미 보물을 주웠습니다. 다른 동료에게 보물을 양보하세요!", string.Empty, ErrorDesc.DescType.Tips));
			// {0} is the contribution gained, as an unsigned number.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CrosBattle_AddRecord, new ErrorDesc.Desc("획득 공헌:{0}", "u", ErrorDesc.DescType.Tips));
			// The text says the cross-server battle has closed.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CrosBattle_AlreadyClose, new ErrorDesc.Desc("서버 대전이 닫혔습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The cross-server arena (CrosArena) codes start here. This one says there are no
			// companion members.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CrosArenaTeamNull, new ErrorDesc.Desc("현재 소울메이트 구성원이 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text refuses matching because the player is not the leader.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CrosArenaNotHeader, new ErrorDesc.Desc("죄송합니다! 파티장이 아니기 때문에 매칭할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text says members are not ready.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CrosArenaNotReady, new ErrorDesc.Desc("파티원이 준비하지 않았습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text says the room does not exist.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CrosArenaHourseNull, new ErrorDesc.Desc("방이 존재하지 않습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The player-state refusals cover logged out and already in an event.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CrosArenaPlayerNotOnline, new ErrorDesc.Desc("유저가 로그아웃 상태입니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CrosArenaPlayerActiveing, new ErrorDesc.Desc("유저가 이벤트 참여 중 입니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The room-state refusals cover a game in progress and a full room.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CrosArenaAlreadyStart, new ErrorDesc.Desc("방이 이미 게임을 진행 중 입니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CrosArenaAlreadyFull, new ErrorDesc.Desc("방이 이미 가득 찼습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text says the player refused to join.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CrosArenaRefuse, new ErrorDesc.Desc("유저가 참가를 거절했습니다", string.Empty, ErrorDesc.DescType.Tips));
			// The text refuses readying before entering the waiting room.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CrosArenaReadyFail, new ErrorDesc.Desc("유저가 대기실에 진입하지 않았으므로,준비할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text refuses kicking because the player is not the leader.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CrosArenaKickFail, new ErrorDesc.Desc("죄송합니다! 파티장이 아니기 때문에 강퇴할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// Mate matching timeout and team matching timeout are separate codes.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CrosArenaMatchMateTimeOut, new ErrorDesc.Desc("팀원 매칭 시간 초과", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CrosArenaMatchTeamTimeOut, new ErrorDesc.Desc("상대 매칭 시간 초과", string.Empty, ErrorDesc.DescType.Tips));
			// The text says battlefield entry failed.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CrosArenaEnterFailed, new ErrorDesc.Desc("전장 진입 실패", string.Empty, ErrorDesc.DescType.Tips));
			// The text says the player is already in a room.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CrosArenaAlreadyExist, new ErrorDesc.Desc("이미 방에 있습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text says an invitation was sent.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CrosArenaJoinSucc, new ErrorDesc.Desc("상대방에 초대를 발송했습니다", string.Empty, ErrorDesc.DescType.Tips));
			// The match-state codes cover matching started, in a battle map, matching in progress,
			// and not matched.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CrosArenaAlreadyMatch, new ErrorDesc.Desc("대기실 매칭이 시작되었습니다", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CrosArenaAlreadyGame, new ErrorDesc.Desc("유저가 전장 맵에 있습니다", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CrosArenaMatchIng, new ErrorDesc.Desc("방이 이미 매칭을 진행 중 입니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CrosArenaHasNoMatch, new ErrorDesc.Desc("방이 매칭되지 않았습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// CrosArenaHasCd's text names a cannon cooldown.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CrosArenaHasCd, new ErrorDesc.Desc("멸신 대포 쿨타임", string.Empty, ErrorDesc.DescType.Tips));
			// The text says the cross-server battle is too crowded.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CrosArenaHasFull, new ErrorDesc.Desc("서버대전의 인원이 너무 많습니다. 잠시 후 다시 시도해 주세요.", string.Empty, ErrorDesc.DescType.Tips));
			// The text says the duel arena is not open.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CrosArenaHasClose, new ErrorDesc.Desc("결투장이 오픈되지 않았습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text says the invited friend's level is too low.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CrosArenaLevelNotEnougth, new ErrorDesc.Desc("초대한 친구의 레벨이 부족합니다.", string.Empty, ErrorDesc.DescType.Tips));
			// {0} is the name of the buff gained.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CrosArenaGatherBuff, new ErrorDesc.Desc("멋져요! {0} 버프를 획득했습니다.", "s", ErrorDesc.DescType.Tips));
			// The misc sign-in codes start here. MiscSysHasNotSign's text says sign-in is done.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.MiscSysHasNotSign, new ErrorDesc.Desc("출석 완료", string.Empty, ErrorDesc.DescType.Tips));
			// The text says diamonds for a make-up sign-in are short.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.MiscSysHasNotCoin, new ErrorDesc.Desc("출석 보충 다이아 부족", string.Empty, ErrorDesc.DescType.Tips));
			// The cumulative sign-in codes cover no reward, count too low, and reward taken.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.MiscSysHasNotExist, new ErrorDesc.Desc("누적 출석 보상이 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.MiscSysHasNotEougth, new ErrorDesc.Desc("누적 출석 횟수가 부족합니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.MiscSysHasGetReward, new ErrorDesc.Desc("누적 출석 보상을 이미 받았습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The online-time reward codes cover already received and time too short.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.MiscSysOnlineHasGetReward, new ErrorDesc.Desc("접속 유지 보상을 이미 받았습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.MiscSysOnlineNotEnough, new ErrorDesc.Desc("시간이 부족하여 받을 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The level reward codes cover level too low and reward already received.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PlayerLevelRewardNotEnoughLevel, new ErrorDesc.Desc("레벨이 부족하여 레벨 달성 보상을 받을 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.PlayerLevelRewardHadReward, new ErrorDesc.Desc("이미 해당 보상을 받았습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The angel investment codes cover event over, already bought, not invested, already
			// collected today, and all collected.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.AngelInvestmentBuy_OutOfTime, new ErrorDesc.Desc("천사의 투자 이벤트가 종료되었습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.AngelInvestmentBuy_Exist, new ErrorDesc.Desc("이미 구매했습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.AngelInvestmentGet_NotExist, new ErrorDesc.Desc("아직 해당 항목에 투자하지 않았습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.AngelInvestmentGet_NextDay, new ErrorDesc.Desc("오늘 이미 해당 투자 보상을 수령하였습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.AngelInvestmentGet_OutOfNumber, new ErrorDesc.Desc("해당 투자 보상을 모두 수령했습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The seven-day mission codes cover not completed and already ended.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.SevenDayMission_NotCompletion, new ErrorDesc.Desc("해당 퀘스트를 아직 완료하지 않았습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.SevenDayMission_IsFinish, new ErrorDesc.Desc("해당 퀘스트는 이미 종료되었습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// This is the same "NoData" literal as CopyMapEffectiveCountLimit. It has no
			// placeholder, so the type list is empty.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.LotteryForTower_NotEnoughMoney, new ErrorDesc.Desc("NoData", string.Empty, ErrorDesc.DescType.Tips));
			// The boss-event notices from here on are mostly Chat-only broadcasts. The exception
			// is the top-damage notice, which is shown as a tip.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CnText4BossWaring, new ErrorDesc.Desc("이계의 보스가 침략을 했습니다! 수호자들이여! 명예를 위해 싸우세요!", string.Empty, ErrorDesc.DescType.Chat));
			// The \" sequences are C# escapes. The stored text has plain double quotes around the
			// treasure name, and {0} takes the lucky player's name inside literal angle brackets.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CnText4BossLuckerNotice, new ErrorDesc.Desc("행운의 유저: <{0}>님이 이계 보스와의 전투에서 \"허공의 보물\"을 획득했습니다!", "s", ErrorDesc.DescType.Chat));
			// This in-progress notice carries only Chat (4) and takes no argument.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CnText4BossDoingNotice, new ErrorDesc.Desc("이계 보스와의 전투가 진행 중입니다. 수호자들이여! 영광을 위해 싸우세요!", string.Empty, ErrorDesc.DescType.Chat));
			// This is the one boss notice that uses Tips rather than Chat. {0} is the top player's
			// name.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CnText4BossTopOneNotice, new ErrorDesc.Desc("1위: <{0}>님이 이계 보스와의 전투에서 눈부신 활약을 하여 \"허공 용사 보물상자\"를 선물합니다!", "s", ErrorDesc.DescType.Tips));
			// Success end and failure end of the boss event are Chat notices with no argument.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CnText4BossSuccEndNotice, new ErrorDesc.Desc("수호자들이여! 이계 보스를 처치해 세계의 평화를 지켜냈습니다! 축하합니다!", string.Empty, ErrorDesc.DescType.Chat));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CnText4BossFailEndNotice, new ErrorDesc.Desc("뒤틀린 허공에 이상이 생기며 이계 보스가 후퇴했습니다. 세계는 잠시 평화를 되찾게 되었습니다!", string.Empty, ErrorDesc.DescType.Chat));
			// The 30-second delay is literal text, so it does not follow a change to the server's
			// timing.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CnText4BossScheduleEndNotice, new ErrorDesc.Desc("용사들이여! 이계 보스 1마리를 성공적으로 처지했습니다. 하지만 30초 후 더 강력한 이계 보스가 나타나니 전투를 준비하세요!", string.Empty, ErrorDesc.DescType.Chat));
			// The five-minute and one-minute warnings are separate codes, and their times are
			// literal text.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CnText4BossFiveMinuteNotice, new ErrorDesc.Desc("이계 보스가 5분 후 침략을 시작합니다! 전투를 준비하세요!", string.Empty, ErrorDesc.DescType.Chat));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CnText4BossOneMinuteNotice, new ErrorDesc.Desc("이계 보스가 1분 후 침략을 시작합니다! 전투를 준비하세요!", string.Empty, ErrorDesc.DescType.Chat));
			// The one-minute map closing delay is literal text.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CnText4BossEndNotice, new ErrorDesc.Desc("이계 보스 습격 이벤트가 종료되었습니다. 맵은 1분 후 닫힙니다", string.Empty, ErrorDesc.DescType.Chat));
			// The three-minute delay before locations are sent is literal text, and the notice
			// takes no argument.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CnTextGoblinWarningNotice, new ErrorDesc.Desc("세계 여러 지역에서 고블린을 발견했다는 정보가 들어왔습니다! 3분 후 정확한 위치가 전송될 예정이니 절대 그들을 놓치지 마세요!", string.Empty, ErrorDesc.DescType.Chat));
			// Notices 1 to 4 differ only in how many map names they take. The caller has to pick
			// the variant whose number of "s" letters matches the number of names it has, from one
			// up to four.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CnTextGoblinBeginNotice1, new ErrorDesc.Desc("<{0}>에서 고블린을 발견했다는 정보가 들어왔습니다! 그들을 처치하고 보물을 차지하세요!", "s", ErrorDesc.DescType.Chat));
			// This is the two-map variant. The letter count "s,s" matches placeholders {0} and
			// {1}.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CnTextGoblinBeginNotice2, new ErrorDesc.Desc("<{0}>,<{1}>에서 고블린을 발견했다는 정보가 들어왔습니다! 그들을 처치하고 보물을 차지하세요!", "s,s", ErrorDesc.DescType.Chat));
			// This is the three-map variant, "s,s,s".
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CnTextGoblinBeginNotice3, new ErrorDesc.Desc("<{0}>,<{1}>,<{2}>에서 고블린을 발견했다는 정보가 들어왔습니다! 그들을 처치하고 보물을 차지하세요!", "s,s,s", ErrorDesc.DescType.Chat));
			// This is the four-map variant, "s,s,s,s". The number in the code name equals the
			// count of "s" letters.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CnTextGoblinBeginNotice4, new ErrorDesc.Desc("<{0}>,<{1}>,<{2}>,<{3}>에서 고블린을 발견했다는 정보가 들어왔습니다! 그들을 처치하고 보물을 차지하세요!", "s,s,s,s", ErrorDesc.DescType.Chat));
			// This follows the same rule as the start notices: the variant's number is the count
			// of "s" arguments.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CnTextGoblinInProcessNotice1, new ErrorDesc.Desc("고블린 잡기 이벤트가 진행 중입니다. 고블린이 이미 <{0}>에 나타났습니다!", "s", ErrorDesc.DescType.Chat));
			// This is the two-map in-process variant, with the same letter rule.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CnTextGoblinInProcessNotice2, new ErrorDesc.Desc("고블린 잡기 이벤트가 진행 중입니다. 고블린이 이미 <{0}>,<{1}>에 나타났습니다!", "s,s", ErrorDesc.DescType.Chat));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CnTextGoblinInProcessNotice3, new ErrorDesc.Desc("고블린 잡기 이벤트가 진행 중입니다. 고블린이 이미 <{0}>,<{1}>,<{2}>에 나타났습니다!", "s,s,s", ErrorDesc.DescType.Chat));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CnTextGoblinInProcessNotice4, new ErrorDesc.Desc("고블린 잡기 이벤트가 진행 중입니다. 고블린이 이미 <{0}>,<{1}>,<{2}>,<{3}>에 나타났습니다!", "s,s,s,s", ErrorDesc.DescType.Chat));
			// The goblin end notice takes no argument.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CnTextGoblinEndNotice, new ErrorDesc.Desc("고블린이 사라졌습니다! 이벤트가 종료 되었습니다!", string.Empty, ErrorDesc.DescType.Chat));
			// The \" escapes put plain quotes around the chest name in the stored text.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CnTextGoblinBossNotice, new ErrorDesc.Desc("고블린 두목이 나타났습니다!!! 그들을 처치하면 \"황금 보물 상자\"를 획득할 수 있습니다!!", string.Empty, ErrorDesc.DescType.Chat));
			// The bracketed color spans are part of the stored text. Each opening tag has to keep
			// its closing [-] when the wording is edited.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CnTextCompanion1, new ErrorDesc.Desc("소울 메이트 1레벨 버프: [00ff00]체력+3%[-]", string.Empty, ErrorDesc.DescType.Chat));
			// The level 2 buff lists more stats inside the same [00ff00]…[-] span. The 3% figure
			// is literal text.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CnTextCompanion2, new ErrorDesc.Desc("소울 메이트 2레벨 버프: [00ff00]체력,물리방어,마법방어+3%[-]", string.Empty, ErrorDesc.DescType.Chat));
			// The level 3 buff keeps one tag pair around the whole list, so the whole list sits
			// inside one span.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CnTextCompanion3, new ErrorDesc.Desc("소울 메이트 3레벨 버프: [00ff00]체력,물리방어,마법방어,신성피해,물리피해,암흑피해,원소피해+3%[-]", string.Empty, ErrorDesc.DescType.Chat));
			// The "d,s" arguments are the question number first and the chosen answer second. The
			// leading "@," is literal text.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CnTextAnswerPlayResult, new ErrorDesc.Desc("@,{0}번 문제,{1} 선택", "d,s", ErrorDesc.DescType.Chat));
			// The "d,d" arguments are the gold first and the experience second. The lucky-winner
			// line below takes the same order and starts with a literal "@".
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CnTextAnswerRewardFirst, new ErrorDesc.Desc("이번 \"행운의 퀴즈\"에서 퀴즈왕이 되신 것을 축하합니다! 3배의 보상과  추가 경험치를 받으실 수 있습니다! 골드: {0},경험치: {1}", "d,d", ErrorDesc.DescType.Chat));
			// This line has the same "d,d" order as the quiz-king line above: gold first, then
			// experience. The leading "@" and the double spaces are part of the literal.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CnTextAnswerRewardLucky, new ErrorDesc.Desc("@이번 \"행운의 퀴즈\"에서 행운의 유저로 당첨 되셨습니다! 축하합니다! 2배의 보상과  추가 경험치를 받으실 수 있습니다!  골드: {0},경험치: {1}", "d,d", ErrorDesc.DescType.Chat));
			// The text says the lucky quiz event has ended, and it carries only Chat.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CnTextAnswerPlayNoStart, new ErrorDesc.Desc("행운의 퀴즈 이벤트가 종료되었습니다!!", string.Empty, ErrorDesc.DescType.Chat));
			// The "s,s" arguments are the player name first and the boss name second. Both are
			// placed inside literal angle brackets.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CnTextWildBossDead, new ErrorDesc.Desc("<{0}>님이 필드보스 <{1}>을(를) 처치해 대량의 보물을 획득했습니다!", "s,s", ErrorDesc.DescType.Chat));
			// The text confirms the rename card was used and asks for a rename at login. It
			// carries Tips, not Chat.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CnReuseReNameItem, new ErrorDesc.Desc("캐릭터 이름 변경 카드를 사용했습니다. 로그인 시 캐릭터 명을 변경해 주세요!", string.Empty, ErrorDesc.DescType.Tips));
			// The wing codes cover maximum level, gold for upgrading, and wings not yet open.
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CnWingLevelLimit, new ErrorDesc.Desc("날개가 최고 레벨이 되어,더 승급할 수 없습니다.", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CnWingRiseNeedGold, new ErrorDesc.Desc("날개 승급에 필요한 골드가 부족하여 승급할 수 없습니다!", string.Empty, ErrorDesc.DescType.Tips));
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CnWingNotOk, new ErrorDesc.Desc("날개가 아직 오픈되지 않았습니다.", string.Empty, ErrorDesc.DescType.Tips));
			// The text says it is not event time. The wording differs from ActExchange_OutOfTime's
			// "이벤트 기간이 아닙니다."
			ErrorDesc.errorDescErrorCode_KOR.Add(ErrorCode.CnHolidayActiveNotBeenTime, new ErrorDesc.Desc("이벤트 시간이 아닙니다.", string.Empty, ErrorDesc.DescType.Tips));
		}
	}
}
