/*
 * Fills the Russian-language message table, keyed by ErrorCode, that game code uses to show text
 * for a server or game result. Each entry pairs one code with a Desc built from three parts: the
 * Russian text, a comma-separated letter list with one letter per {n} placeholder in that text
 * (empty when the text has none), and DescType flags that pick the output channels. The only work
 * is one static method that runs a flat, unconditional series of Add calls into the shared static
 * field errorDescErrorCode_RUS. That field has to exist before the method runs, and the method has
 * to run before any Russian lookup is made. Nothing is read back, branched on or checked here, so
 * every entry keeps exactly the text and flags written on its line.
 */
using System;
namespace GameLogic
{
	public partial class ErrorDesc
	{
		/// <summary>
		/// Static and private, so only other parts of the partial ErrorDesc class can call it. It
		/// returns nothing: its whole effect is the entries it adds to errorDescErrorCode_RUS, in
		/// the order written. There is no check for entries that are already present, so it should
		/// run once per fill of the table. Running it a second time would pass every code to Add
		/// again, and what happens then depends on the collection's Add; a Dictionary, for one,
		/// throws ArgumentException on a repeated key and stops the fill at that point.
		/// </summary>
		private static void InitErrorCode_RUS()
		{
			// The only entry that combines four DescType flags (Hide, Console, Chat and Msg),
			// which shows that DescType values are bit flags joined with |. Any code reading them
			// has to test single bits and not compare for equality. The text is the Latin "OK"
			// with no placeholders, so the type list is string.Empty. The first three entries show
			// the pattern that most of this method follows: a fixed Russian text, string.Empty for
			// the type list, and Tips alone as the channel.
			errorDescErrorCode_RUS.Add(ErrorCode.OK, new ErrorDesc.Desc("OK", string.Empty, ErrorDesc.DescType.Hide | ErrorDesc.DescType.Console | ErrorDesc.DescType.Chat | ErrorDesc.DescType.Msg));
			// Opens the group of general System codes. This entry and the next say that a map
			// transfer found no target waypoint or no target map and blame the settings. Because
			// the type list is empty, a caller that supplies arguments for these codes adds
			// nothing to the shown text. All the entries in this group use Tips alone, except the
			// warning two lines down, which goes to other channels.
			errorDescErrorCode_RUS.Add(ErrorCode.SystemChangeMapNoWayPt, new ErrorDesc.Desc("Передача карты не обнаружила целевую точку, проблема с настройками", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.SystemChangeMapNoMap, new ErrorDesc.Desc("Передача карты не обнаружила целевую карту, проблема с настройками", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.SystemChangeMapFailed, new ErrorDesc.Desc("Смена карты не удалась", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.SystemErrorMapCfg, new ErrorDesc.Desc("Ошибка настроек карты", string.Empty, ErrorDesc.DescType.Tips));
			// The stored text says the item was passed on and thanks the player for their
			// feedback. Only the text decides what the player reads; the code name does not. When
			// you rename a code or reuse it elsewhere, read the stored Russian sentence first to
			// be sure it still fits the new case. The same check applies to the other entries
			// below whose names and texts do not plainly match.
			errorDescErrorCode_RUS.Add(ErrorCode.SystemPlayerCoupleBack, new ErrorDesc.Desc("Передано, спасибо за ваш отзыв", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.SystemChangeMapFailedPlayerDeadOrBattle, new ErrorDesc.Desc("В режиме битвы или смерти нельзя передавать", string.Empty, ErrorDesc.DescType.Tips));
			// Goes to Chat and Msg and not to Tips, so this warning about fair play and illegal
			// helper tools is routed differently from its neighbours. The text begins with a
			// space. The method stores the literal exactly as written, so that space is kept in
			// the shown output; removing it changes what players see on both channels.
			errorDescErrorCode_RUS.Add(ErrorCode.SystemWarning, new ErrorDesc.Desc(" Поддерживайте здоровую игру, не используйте незаконные вспомог. средства", string.Empty, ErrorDesc.DescType.Chat | ErrorDesc.DescType.Msg));
			// The Latin abbreviation "CD" appears inside the Russian text and shows up again in
			// many later entries, such as global CD, skill CD and chat CD. A translation pass that
			// replaces "CD" in one place should look at all the other texts that use it, because
			// no shared constant links them.
			errorDescErrorCode_RUS.Add(ErrorCode.SystemTransferMapCD, new ErrorDesc.Desc("Передача карты в CD", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.SystemNotEnoughMoney, new ErrorDesc.Desc("Недостаточно золота", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.SystemGatherFailed, new ErrorDesc.Desc("Не удалось собрать", string.Empty, ErrorDesc.DescType.Tips));
			// Success results share the Tips channel with failures here (gather succeeded,
			// received). DescType therefore says where a message is shown, not whether the action
			// worked. A caller that needs to tell success from failure has to decide that from the
			// code.
			errorDescErrorCode_RUS.Add(ErrorCode.SystemGatherSuccess, new ErrorDesc.Desc("Сбор удачен", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.SystemGettingSuccess, new ErrorDesc.Desc("Получено", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.SystemGettingFailed, new ErrorDesc.Desc("Не удалось получить", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.SystemBitMapPlaneChangeSceneFailed, new ErrorDesc.Desc("На Бит-карте нельзя сменить карту!", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.SystemDeadChangeSceneFailed, new ErrorDesc.Desc("В состоянии смерти нельзя сменить карту!", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.SystemTheSameMapChangeSceneFailed, new ErrorDesc.Desc("Целевая карта одинакова с текущей картой пребывания, смена карты не удалась", string.Empty, ErrorDesc.DescType.Tips));
			// The "4" in the names of this code and the next is kept as written. The texts say
			// there are no items to receive, and "Сначала купите" (buy first). Both keep the empty
			// type list, so no item name is put into these messages.
			errorDescErrorCode_RUS.Add(ErrorCode.SystemGettingFailed4NoneGet, new ErrorDesc.Desc("Нет предметов для получения", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.SystemGettingFailed4NeedBuy, new ErrorDesc.Desc("Сначала купите", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.RoleLoginCannotDelete, new ErrorDesc.Desc("Персонаж уже вошел, нельзя удалить", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.RoleInvalidName, new ErrorDesc.Desc("Недопустимый ник персонажа", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.RoleInvalidCareer, new ErrorDesc.Desc("Недопустимая професия персонажа", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.RoleInvalidCamp, new ErrorDesc.Desc("Лагерь персонажа нелегальный", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.RoleCreateFailed, new ErrorDesc.Desc("Создание персонажа не удалось", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.RoleCreateNameExist, new ErrorDesc.Desc("Ник персонажа занят", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.RoleChangeNamefailed, new ErrorDesc.Desc("Смена ника не удалась", string.Empty, ErrorDesc.DescType.Tips));
			// "Кол-во" shortens "количество" (amount) and "макс." shortens "максимальный". These
			// shortened forms recur through the rest of the method. Nothing here limits text
			// length, so any shortening is simply part of the literal.
			errorDescErrorCode_RUS.Add(ErrorCode.RoleNumOutOfRange, new ErrorDesc.Desc("Кол-во созданных персонажей превысило макс. лимит", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.UseSkillErrorSkill, new ErrorDesc.Desc("Нет этого навыка", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.UseSkillErrorNotLearn, new ErrorDesc.Desc("Не изучили этот навык", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.UseSkillErrorCombo, new ErrorDesc.Desc("Ошибка навыка двойного удара", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.UseSkillErrorGlobalCD, new ErrorDesc.Desc("В общий CD", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.UseSkillErrorCD, new ErrorDesc.Desc("Навык в CD", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.UseSkillErrorNoMp, new ErrorDesc.Desc("Недостаточно маны", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.UseSkillErrorNoEnergy, new ErrorDesc.Desc("Недостаточно энергии", string.Empty, ErrorDesc.DescType.Tips));
			// Reports that the available number of uses is used up. No count is shown, because the
			// type list is empty and the text has no {0}.
			errorDescErrorCode_RUS.Add(ErrorCode.UseSkillErrorNoUseCounter, new ErrorDesc.Desc("Доступное кол-во исчерпано", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.UseSkillErrorNoTarget, new ErrorDesc.Desc("Цель не найдена", string.Empty, ErrorDesc.DescType.Tips));
			// The first entry with Hide as its only flag, and the first with a placeholder: " Цель
			// погибла:  code = {0}" with type list "l". The one letter matches the single {0}.
			// Filled composite-format style with 12 as the argument, it gives " Цель погибла:
			// code = 12", with the leading space and the double space kept. Hide is set without
			// Tips, so this entry is routed apart from the player-facing ones around it.
			errorDescErrorCode_RUS.Add(ErrorCode.UseSkillErrorTargetDead, new ErrorDesc.Desc(" Цель погибла:  code = {0}", "l", ErrorDesc.DescType.Hide));
			errorDescErrorCode_RUS.Add(ErrorCode.UseSkillErrorTargetCamp, new ErrorDesc.Desc(" Целевой лагерь:  code = {0}", "l", ErrorDesc.DescType.Hide));
			errorDescErrorCode_RUS.Add(ErrorCode.UseSkillErrorTarget, new ErrorDesc.Desc(" Недействительная цель:  code = {0}", "l", ErrorDesc.DescType.Hide));
			errorDescErrorCode_RUS.Add(ErrorCode.UseSkillErrorTargetStatus, new ErrorDesc.Desc("Нельзя атаковать цель", string.Empty, ErrorDesc.DescType.Tips));
			// The only entry whose type list has three letters, "l,f,f", matching {0}, {1} and {2}
			// in order. Unlike the "code =" entries above it, it is routed to Tips. Example:
			// filled with 5, 10.5 and 3.25 it reads " Слишком далеко:  code = 5 x = 10.5 y =
			// 3.25". Reordering the placeholders in the text without reordering the letters would
			// pair each value with the wrong letter.
			errorDescErrorCode_RUS.Add(ErrorCode.UseSkillErrorTargetDist, new ErrorDesc.Desc(" Слишком далеко:  code = {0} x = {1} y = {2}", "l,f,f", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.UseSkillErrorSearchType, new ErrorDesc.Desc("Ошибка поиска цели навыка", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.UseSkillErrorNotActive, new ErrorDesc.Desc("Не актив. навык", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.UseSkillErrorNoMatchWeapon, new ErrorDesc.Desc("Необходимо оружие", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.UseSkillErrorNoRelease, new ErrorDesc.Desc("Нельзя выпустить навык маг. серии", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.UseSkillErrorNoMagic, new ErrorDesc.Desc("В этом состоянии нельзя выпускать магию", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.UseSkillErrorActionState, new ErrorDesc.Desc("В этом состоянии нельзя выпускать навык", string.Empty, ErrorDesc.DescType.Tips));
			// The text lists the blocking states in parentheses (transformation, stun, freeze).
			// Those states are written into the sentence and are not checked here. If the set of
			// states that block a dash changes, this literal has to be edited by hand to stay
			// accurate.
			errorDescErrorCode_RUS.Add(ErrorCode.UseDashSkillErrorInStatus, new ErrorDesc.Desc("В текущем состоянии нельзя совершать укол (включ. трансформ., обморок, заморозку)", string.Empty, ErrorDesc.DescType.Tips));
			// Starts four UseDash entries (CD, physical strength, distance) that repeat earlier
			// UseSkill checks with "скользящего навыка" wording. They are separate codes with
			// separate texts, so a change to the general skill messages does not carry over to
			// them.
			errorDescErrorCode_RUS.Add(ErrorCode.UseDashSkillErrorInCD, new ErrorDesc.Desc("Скользящий навык в CD", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.UseDashSkillErrorNoPhys, new ErrorDesc.Desc("Недост. физ. силы скользящего навыка", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.UseDashSkillErrorDist, new ErrorDesc.Desc("Слишком далекое расстояние скольз. навыка", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.UseSkillErrorBlur, new ErrorDesc.Desc("Нельзя применить навык на цель опустошения", string.Empty, ErrorDesc.DescType.Tips));
			// A long sentence with many shortenings ("не-трансформ.", "использ.", "трансформ.").
			// It refuses a post-transformation skill while the player is not transformed. It has
			// no placeholders.
			errorDescErrorCode_RUS.Add(ErrorCode.UseSkillErrorTranSkill, new ErrorDesc.Desc("В состоянии не-трансформ., нельзя использ. навык после трансформ.", string.Empty, ErrorDesc.DescType.Tips));
			// Starts the skill-upgrade refusals (max level, character level, materials, cannot
			// upgrade). They still carry the UseSkill prefix, so searching for upgrade messages by
			// name alone would miss them; the Russian text ("повысить") is the better guide.
			errorDescErrorCode_RUS.Add(ErrorCode.UseSkillErrorUpMax, new ErrorDesc.Desc("Повышено до макс. уровня, нельзя повысить", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.UseSkillErrorUpPlayer, new ErrorDesc.Desc("Ур. персонажа не соотв. требованиям повыш. навыков, нельзя повысить", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.UseSkillErrorUpMaterial, new ErrorDesc.Desc("Недостат. материалов для повыш.", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.UseSkillErrorNotUp, new ErrorDesc.Desc("Этот навык нельзя повысить", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BuyItemErrorNone, new ErrorDesc.Desc("Покупка удачна", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BuyItemErrorNumberLimit, new ErrorDesc.Desc("Лимит кол-ва покупки", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BuyItemErrorNoWealth, new ErrorDesc.Desc("Недостаточно богатства для покупки", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BuyItemErrorNoEmptyBag, new ErrorDesc.Desc("Рюкзак заполнен", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BuyItemErrorNoThisItem, new ErrorDesc.Desc("В магазине нет этого товара", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.TradeError, new ErrorDesc.Desc("Неизвестная ошибка Торгов", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.TradeGold, new ErrorDesc.Desc("Недостаточно золота", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.TradeDiamond, new ErrorDesc.Desc("Недостаточно алмазов", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.TradeHave, new ErrorDesc.Desc("Этот заказ уже есть, нельзя повторно выставить на продажу", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.TradeDown, new ErrorDesc.Desc("Товар уже куплен другим игроком или снят с продажи", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.TradeNotPutSelf, new ErrorDesc.Desc("Нельзя продать себе", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.TradePlayerNotExist, new ErrorDesc.Desc("Указанный игрок не существует", string.Empty, ErrorDesc.DescType.Tips));
			// The "0" in this text is literal Russian prose ("price must not be 0"), not a
			// placeholder; the type list is empty. A check elsewhere against some other floor
			// would not be reflected in this fixed number.
			errorDescErrorCode_RUS.Add(ErrorCode.TradeSellMoneyZero, new ErrorDesc.Desc("Цена продажи не должна быть 0", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.TradeSellMax, new ErrorDesc.Desc("Выставленное на продажу кол-во достигло макс.", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.TradeCDTime, new ErrorDesc.Desc("С момента прошлого действия прошло слишком мало времени, попробуйте позже", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.TradeNotSell, new ErrorDesc.Desc("Этот предмет нельзя выставить на продажу", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.TradeSelled, new ErrorDesc.Desc("Этот предмет уже продан", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.TradeSelf, new ErrorDesc.Desc("Нельзя купить свои предметы", string.Empty, ErrorDesc.DescType.Tips));
			// Combines two outcomes in one sentence: the order could not be deleted, and delisting
			// failed. One code carries both facts, so a caller cannot report only one of them
			// through this entry.
			errorDescErrorCode_RUS.Add(ErrorCode.TradeDelFailed, new ErrorDesc.Desc("Не удалось удалить заказ, снятие с продажи неудачно", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.TradeSuccess, new ErrorDesc.Desc("Покупка удачна", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.TradePutSucc, new ErrorDesc.Desc("Удачно выставлен на продажу", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.TradeDownSucc, new ErrorDesc.Desc("Удачно снят с продажи", string.Empty, ErrorDesc.DescType.Tips));
			// The longest Trade text. It apologises that selling items one at a time is not
			// supported yet and tells the player to choose "Продать все" (sell all). That button
			// label is quoted inside the text, so renaming the button elsewhere would leave this
			// wording stale.
			errorDescErrorCode_RUS.Add(ErrorCode.TradeNonSupportSplitTemp, new ErrorDesc.Desc("Извините, выстав. на продажу предметов по отдельности еще не поддерживается, выберите Продать все", string.Empty, ErrorDesc.DescType.Tips));
			// Starts the Mail group: send failure, attachment failure, own mailbox full, target
			// mailbox full, sender in the blacklist, level too low, target not found. All are
			// fixed Tips texts.
			errorDescErrorCode_RUS.Add(ErrorCode.MailSendFailed, new ErrorDesc.Desc("Не удалось отправить письмо", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GetMailAttachmentFailed, new ErrorDesc.Desc("Не удалось получить вложение", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.YourMailMorer, new ErrorDesc.Desc("Ваша почта переполнена, вовремя получайте письма", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.TargetInboxFull, new ErrorDesc.Desc("Почта оппонента переполнена, не может принять это письмо", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.InYourBlackFriend, new ErrorDesc.Desc("Игроку в Черном списке нельзя отправить письмо", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.YourLevelIsTooLower, new ErrorDesc.Desc("Ваш ур. слишком низкий", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.MailTargetNouFound, new ErrorDesc.Desc("Цель не существует", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.QueryItemTipsFailed, new ErrorDesc.Desc("Просмотр данных предмета не удался", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.TradeCannotSellToBlackList, new ErrorDesc.Desc("Нельзя назначить сделку игроку в Черном списке", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.ChatErrorCDTime, new ErrorDesc.Desc("Чат в CD", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.ChatErrorReceiverOffLine, new ErrorDesc.Desc("Оппонент не в сети или в межсерверном событии", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.ChatErrorMsgTooLong, new ErrorDesc.Desc("Сообщение слишком длинное", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.ChatErrorNoSelf, new ErrorDesc.Desc("Нельзя говорить в чате с собой", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.ChatErrorInBlack, new ErrorDesc.Desc("В Черном списке оппонента", string.Empty, ErrorDesc.DescType.Tips));
			// The text names a chat-ban period but shows no duration, since it has no placeholder.
			// Any remaining ban time would have to be shown by another entry or by other means.
			errorDescErrorCode_RUS.Add(ErrorCode.ChatErrorDenyChatTime, new ErrorDesc.Desc("Время бана чата", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.ChatErrorHornLimit, new ErrorDesc.Desc("Лимит кол-ва использований Рупора", string.Empty, ErrorDesc.DescType.Tips));
			// The single placeholder sits inside square brackets: "[{0}]", with type list "s".
			// Example: filled with a mission name M, the text ends "основную миссию [M]". The
			// brackets are literal characters around the value and take no part in placeholder
			// parsing.
			errorDescErrorCode_RUS.Add(ErrorCode.ChatErrorTaskNosubmit, new ErrorDesc.Desc("Чтобы общаться в чате Мирового канала, надо завершить основную миссию [{0}]", "s", ErrorDesc.DescType.Tips));
			// Type list "u" for one {0}, the level the player must reach to lift the daily chat
			// limit. The alternative, opening a "Титул", is hard-coded in the sentence. Example:
			// with 30, the text says the player must rise to 30 ур. or open a title.
			errorDescErrorCode_RUS.Add(ErrorCode.ChatErrorDailyCount, new ErrorDesc.Desc("Кол-во общений на сегодня достигло лимита, надо повыс. до {0} ур. или открыть Титул, чтобы убрать лимит", "u", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.SkillUpgradedOK, new ErrorDesc.Desc("Повыш. навыков удачно", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.SkillLearnedOK, new ErrorDesc.Desc("Навык успешно изучен", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.SkillCareerNotMatch, new ErrorDesc.Desc("Навык не соответствует професии игрока", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.SkillMoneyNotEnough, new ErrorDesc.Desc("Недостаточно золота", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.SkillLevelNotEnough, new ErrorDesc.Desc("Недост. уровня", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.SkillMaxLevelLimited, new ErrorDesc.Desc("Навык достиг макс. уровня изучения", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.FriendAddOK, new ErrorDesc.Desc("Друг добавлен", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.FriendAddOffline, new ErrorDesc.Desc("Оппонент оффлайн, в межсерверном событии или такой игрок не существует", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.FriendAddRedo, new ErrorDesc.Desc("Оппонент уже ваш друг", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.FriendAddInBlackList, new ErrorDesc.Desc("Этот друг находится в Черном списке", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.FriendAddNoSelf, new ErrorDesc.Desc("Нельзя добавить себя в друзья", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.FriendDelOK, new ErrorDesc.Desc("Друг удален", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.FriendDelFail, new ErrorDesc.Desc("Не удалось удалить друга", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.FriendFindCDTime, new ErrorDesc.Desc("Запрос друзей поблизости в CD", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.FriendOffline, new ErrorDesc.Desc("Друг не в сети или в межсерверном событии", string.Empty, ErrorDesc.DescType.Tips));
			// "Ежедн. 1 раз" (once per day) has the number 1 written into the text. It is not a
			// placeholder, so if the daily limit for this action changes, the literal has to be
			// edited too.
			errorDescErrorCode_RUS.Add(ErrorCode.FriendLoveTodayAlreadyAdd, new ErrorDesc.Desc("Ежедн. 1 раз, приходите завтра", string.Empty, ErrorDesc.DescType.Tips));
			// Type list "s,i" matches {0} and {1}. The name is wrapped in literal angle brackets
			// and followed by "+". Example: with Anna and 5 it gives "Степень близости с
			// <Anna>+5". It is the only entry here whose type list contains the letter "i".
			errorDescErrorCode_RUS.Add(ErrorCode.FriendAddLoveSucc, new ErrorDesc.Desc("Степень близости с <{0}>+{1}", "s,i", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.FriendAddFailedFull, new ErrorDesc.Desc("Не удалось добавить, друзья переполнены", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.FriendAddFailedBlackFull, new ErrorDesc.Desc("Не удалось добавить, Черный список заполнен", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.FriendAddLoveFailedNotFriend, new ErrorDesc.Desc("Вы не друг оппонента", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.TeamLeaderOffline, new ErrorDesc.Desc("Бригадир не в сети или в межсерверном событии", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.TeamInvitorOffline, new ErrorDesc.Desc("Оппонент не в сети или в межсерверном событии", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.TeamOppositeHasOverOne, new ErrorDesc.Desc("(Во время приглашения в команду или ответа на приглашение оппонента) У оппонента уже есть команда.", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.TeamOwnSideHasOverOne, new ErrorDesc.Desc("(Во время подачи заявки на вступление в команду) У вас уже есть команда, нельзя войти в другую команду", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.TeamMatesLimited, new ErrorDesc.Desc("Кол-во людей команды достигло макс.", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.TeamDisagreeInvitation, new ErrorDesc.Desc("Оппонент отклонил приглашение", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.TeamAgreeInvitation, new ErrorDesc.Desc("Оппонент принял приглашение", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.TeamNotLeader, new ErrorDesc.Desc("Не бригадир, нельзя применять действия к команде", string.Empty, ErrorDesc.DescType.Tips));
			// This entry and the next separate "already a teammate" during an invite from "already
			// in the team" during a join request. The message that shows depends only on which
			// code the caller passes.
			errorDescErrorCode_RUS.Add(ErrorCode.TeamMateInviteRepeat, new ErrorDesc.Desc("Во время приглаш. в команду, уже товарищ по команде", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.TeamMateRequestRepeat, new ErrorDesc.Desc("Во время заявки на вступление, уже в команде", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.TeamDissolved, new ErrorDesc.Desc("Команда уже распущена", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.TeamKickOut, new ErrorDesc.Desc("Выгнали из команды", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.TeamRequestSendOut, new ErrorDesc.Desc("Запрос отправлен, ждите подтв. игрока", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.TeamMateNotInMembers, new ErrorDesc.Desc("Оппонент уже не в команде", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.TeamErrorOperate, new ErrorDesc.Desc("Ошибочное действие команды", string.Empty, ErrorDesc.DescType.Tips));
			// Starts the Guild group, where the guild is called "корпус". Type list "s,s" matches
			// the player name {0} and the guild name {1}. Example: with P and G it announces that
			// player P created corps G. The text starts with a space.
			errorDescErrorCode_RUS.Add(ErrorCode.GuildCreateSuccess, new ErrorDesc.Desc(" Игрок {0} создал корпус {1}. Опять появилась новая сила. Неужели это предвещает начало еще одной легенды?", "s,s", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildCreateFailed, new ErrorDesc.Desc("Не удалось создать корпус", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildCreateFailedLevel, new ErrorDesc.Desc("Создать корпус можно, когда ур. достигнет 30", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildCreateFailedGold, new ErrorDesc.Desc("Золото не удовлетв. условий создания корпуса", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildCreateFailedName, new ErrorDesc.Desc("Название не удовлетв. условий создания корпуса", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildCreateFailedRepeatName, new ErrorDesc.Desc("Название корпуса повторяется", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildDeleteFailed, new ErrorDesc.Desc("Не удалось распустить корпус", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildDeleteSuccess, new ErrorDesc.Desc("Корпус уже распущен", string.Empty, ErrorDesc.DescType.Tips));
			// Starts a run of paired succeed/fail messages for leader transfer, notice change and
			// position setting. Each half of a pair is its own code, so callers choose the result
			// explicitly.
			errorDescErrorCode_RUS.Add(ErrorCode.GuildChangeLeaderSucc, new ErrorDesc.Desc("Передача поста командира удачна", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildChangeLeaderFailed, new ErrorDesc.Desc("Передача поста командира не удалась", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildChangeNoticeSucc, new ErrorDesc.Desc("Объявление корпуса удачно изменено", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildChangeNoticeFailed, new ErrorDesc.Desc("Изменение объявления корпуса не удалось", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildPowerLevelChange, new ErrorDesc.Desc("Ваша должность в корпусе изменилась", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildSetPowerLevelSucc, new ErrorDesc.Desc("Установка должности корпуса удачна", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildSetPowerLevelFailed, new ErrorDesc.Desc("Установка должности корпуса не удалась", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildBeKick, new ErrorDesc.Desc("Вас уже удалили из корпуса", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildExitSucc, new ErrorDesc.Desc("Выход из корпуса удался", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildExitFailed, new ErrorDesc.Desc("Выход из корпуса не удался", string.Empty, ErrorDesc.DescType.Tips));
			// One "s" placeholder for the guild name, with a leading space. This entry and the
			// next differ only in "удался" and "не удался" (succeeded / failed).
			errorDescErrorCode_RUS.Add(ErrorCode.GuildAddSucc, new ErrorDesc.Desc(" Вход в корпус {0} удался", "s", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildAddFailed, new ErrorDesc.Desc(" Вход в корпус {0} не удался", "s", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildRequestAddFailed, new ErrorDesc.Desc("Не удалось отправить заявку на вступление в корпус", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildRequestAddSucc, new ErrorDesc.Desc("Заявка на вступление в корпус отправлена", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildRecruitRefuse, new ErrorDesc.Desc("  {0} отклонил(а) ваш набор корпуса", "s", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildRecruitAgree, new ErrorDesc.Desc("  {0} согласился(ась) на ваш набор корпуса", "s", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildRecruitJoinFailed, new ErrorDesc.Desc(" Набранный вами {0} не смог войти в корпус", "s", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildRecruitTargetHaveGuild, new ErrorDesc.Desc("  {0} уже в корпусе, набор не удался", "s", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildDealJoinGuildSuccess, new ErrorDesc.Desc("  {0} удачно вошел(а) в корпус", "s", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildDealJoinGuildFailed, new ErrorDesc.Desc("  {0} не смог(ла) войти в корпус", "s", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildOtherJoinGuildSuccess, new ErrorDesc.Desc("  {0} вошел(а) в корпус", "s", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildOtherExitGuildSuccess, new ErrorDesc.Desc("  {0} покинул(а) корпус", "s", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildKickGuildMemberSuccess, new ErrorDesc.Desc(" Изгнание {0} удачно", "s", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildKickGuildMemberFailed, new ErrorDesc.Desc(" Изгнание {0} не удалось", "s", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.TeamNotJoin, new ErrorDesc.Desc("Вы не вошли в команду", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildNotJoin, new ErrorDesc.Desc("Вы не вошли в корпус", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildDonateFailed, new ErrorDesc.Desc("Вклад не удалось, остав. лимит на сегодня {0}", "u", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildDonateSuccess, new ErrorDesc.Desc("Вклад удалось, остав. лимит на сегодня {0}", "u", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildDonateSuccess2, new ErrorDesc.Desc("Вклад удалось", string.Empty, ErrorDesc.DescType.Tips));
			// Team codes start again after the Guild donation entries. This one refuses to pass
			// leadership to an offline member or one in a cross-server event. The order of the Add
			// calls has no effect on how entries are looked up.
			errorDescErrorCode_RUS.Add(ErrorCode.TeamGiveLeaderToOffLine, new ErrorDesc.Desc("Нельзя передать права бригадира участнику оффлайн или участнику в межсерверном событии.", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.TeamLeaveSuccess, new ErrorDesc.Desc("Удалось покинуть команду", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildBattle_NoGuild, new ErrorDesc.Desc("Нет корпуса, нельзя регистр. в Лиге корпусов", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildBattle_LevelLow, new ErrorDesc.Desc("Корпусы ниже {0} ур. не могут участвовать в Лиге корпусов", "u", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildBattle_PowerLvelLow, new ErrorDesc.Desc("Только игроки с должностью замкомандира и выше могут регистр.", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildBattle_EnterBattleMore, new ErrorDesc.Desc("Кол-во вошедших в битву участников своей стороны заполнено, вход неудачен", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildBattle_SourceLose, new ErrorDesc.Desc("Пункт ресурсов своей стороны потерян!", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildBattle_NotInTime, new ErrorDesc.Desc("Не во времени регистрации", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildBattle_ApplyRepeat, new ErrorDesc.Desc("Уже зарегистр. в Лиге корпусов, нельзя регистр. повторно", string.Empty, ErrorDesc.DescType.Tips));
			// The code name mentions a guild home, but the text says the guild already won this
			// week and cannot enter again. Only the text is shown, so the player sees the
			// weekly-win reason.
			errorDescErrorCode_RUS.Add(ErrorCode.GuildBattle_HaveGuildHome, new ErrorDesc.Desc("Уже выиграли на этой неделе, больше нельзя участвовать в Лиге корпусов", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildBattle_ApplySuccess, new ErrorDesc.Desc("Регистр. в Лиге корпусов удачна", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildBattle_ApplyStart, new ErrorDesc.Desc("Регистрация в битве Лиги {0} открыта. Командиры могут зарегистр. в интерфейсе Лиги корпусов", "s", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildBattle_ApplyEnd, new ErrorDesc.Desc("Регистр. Лиги корпусов закрыта!", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.TeamQuickTeamLevelLimit, new ErrorDesc.Desc("Лимит ур. инстанса, нельзя отправить сообщ. быстрого создания команды", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.TeamQuickTeamCD, new ErrorDesc.Desc("Вы только-что отправили сообщ. быстрого создания команды", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.TeamEnterTeam, new ErrorDesc.Desc(" Вы вступили в команду {0}", "s", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildBattle_EnterBattleFailed, new ErrorDesc.Desc("Нет корпуса, вход в битву не удался", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildBattle_NowCanotEnterBattle, new ErrorDesc.Desc("Сейчас нельзя войти в Лигу корпусов", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildBattle_EnterBattleNotMember, new ErrorDesc.Desc("Вы не участник этой Лиги корпусов, нельзя войти в битву", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildBattle_EnterBattlePowerLow, new ErrorDesc.Desc("Права своего корпуса не удовлетворяют условий вхождения в Лигу корпусов", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.TeamQuickTeamStart, new ErrorDesc.Desc("Быстрое создание команды удачно", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.TeamQuickTeamEnterLevelLimit, new ErrorDesc.Desc("Лимит ур. инстанса, нельзя войти в команду", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildBattle_AppointNpcEnterBattle, new ErrorDesc.Desc("Войдите в битву Лиги с интерфейса корпуса", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.TeamSomeBodyEnterTeam, new ErrorDesc.Desc(" {0} вступил(а) в команду", "s", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.TeamOnlyLeaderCanStartTeam, new ErrorDesc.Desc("Только бригадир может начать быстрое создание команды", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildChangeGuildNameFailed, new ErrorDesc.Desc("Не удалось изменить название корпуса", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildChangeGuildNameSuccess, new ErrorDesc.Desc("Название корпуса изменено", string.Empty, ErrorDesc.DescType.Tips));
			// "u" gives the maximum length of a guild name in characters. Example: with 12 it says
			// the name is longer than 12 символов. The limit itself is not checked here; the
			// number only comes from the caller.
			errorDescErrorCode_RUS.Add(ErrorCode.GuildChangeGuildNameLong, new ErrorDesc.Desc("Длина названия корпуса превышает {0} символов", "u", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildChangeGuildNameLeader, new ErrorDesc.Desc("Только командир может изменить название корпуса", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildRequestGuildCDTime, new ErrorDesc.Desc("Вход в корпус в CD, попробуйте позже", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildRequestGuildCDTime_Target, new ErrorDesc.Desc("Оппонент в CD корпуса, набор не удался", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildContrionFailed, new ErrorDesc.Desc("Добавление ресурсов корпуса не удалось", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildContrionToMax, new ErrorDesc.Desc("Взнос ресурсов в корпус на сегодня достиг лимита", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildContrionSuccess, new ErrorDesc.Desc("Ресурсы корпуса повысились на {0} очк", "u", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.QuickJionTeamNotFound, new ErrorDesc.Desc("Команда, подавшая заявку на быстрое создание команды не существ. Начните создание команды и ждите вступления товарищей", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.Guild_FuNotOpen, new ErrorDesc.Desc("Призыв и развитие святого зверя не открыто", string.Empty, ErrorDesc.DescType.Tips));
			// "топ 10" is written into the text, so the number of guilds that get a daily salary
			// is fixed in this sentence and not taken as an argument.
			errorDescErrorCode_RUS.Add(ErrorCode.GuildHome_Reward_Get_Failed, new ErrorDesc.Desc("Только топ 10 корпусов в рейтинге мощи могут получать ежедн. зарплату", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildHome_SummonMonsterCD, new ErrorDesc.Desc("Призыв в CD, осталось {0} сек.", "u", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.Guild_TargetNotExist, new ErrorDesc.Desc("Целевой корпус не существует", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildTask_AcceptFailed, new ErrorDesc.Desc("Не удалось принять миссию корпуса", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildReward_GetRepeat, new ErrorDesc.Desc("Сегодня уже получали", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildReward_PlayerLevelLow, new ErrorDesc.Desc("Ваш ур. не соотв. требованиям получения зарплаты", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildReward_Failed, new ErrorDesc.Desc("Не удалось получить", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildReward_Success, new ErrorDesc.Desc("Получено", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildHome_JieShan, new ErrorDesc.Desc("Целевой корпус распущен", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildHome_GiveUpTaskCD, new ErrorDesc.Desc("Отказ от миссии корпуса в CD, осталось {0} сек.", "u", ErrorDesc.DescType.Tips));
			// These four lines pair collecting and killing rules with mission kinds given in
			// parentheses: own guild for patrol, target guild for spying. The mission names are
			// fixed in the text.
			errorDescErrorCode_RUS.Add(ErrorCode.GuildTask_Collect_Self, new ErrorDesc.Desc("Можно собирать только предметы своего корпуса (миссия патруля)", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildTask_Collect_Target, new ErrorDesc.Desc("Можно собирать только предметы целевого корпуса (миссия шпионажа)", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildTask_KillMonster_Self, new ErrorDesc.Desc("Можно убивать только оппонентов своего корпуса (миссия патруля)", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildTask_KillMonster_Target, new ErrorDesc.Desc("Можно убивать только оппонентов целевого корпуса (миссия шпионажа)", string.Empty, ErrorDesc.DescType.Tips));
			// "u" is the seconds until the escape from an illusion. It is the only GuildTask entry
			// here that takes a number.
			errorDescErrorCode_RUS.Add(ErrorCode.GuildTask_HX_TaoPao, new ErrorDesc.Desc("Побег из иллюзии через {0} сек.!", "u", ErrorDesc.DescType.Tips));
			// Starts the GuildImpeach entries (who may act, none open, one already open, expired,
			// cannot support one's own, support maxed, no double support, cannot impeach now). All
			// are fixed Tips texts.
			errorDescErrorCode_RUS.Add(ErrorCode.GuildImpeach_OnlySomeOne_Op, new ErrorDesc.Desc("Только зам главы и элита могут совершать действие", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildImpeach_NoExist, new ErrorDesc.Desc("Никто не начал импичмент", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildImpeach_Exist, new ErrorDesc.Desc("Уже кто-то начал импичмент", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildImpeach_Timeout, new ErrorDesc.Desc("Импичмент просрочен", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildImpeach_SupportSelf, new ErrorDesc.Desc("Нельзя поддержать импичмент, который начат вами", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildImpeach_SupportMax, new ErrorDesc.Desc("Уже достигнут макс. поддержки", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildImpeach_AlreadySupport, new ErrorDesc.Desc("Нельзя повторно поддерживать один и тот же импичмент", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildImpeach_CantOp, new ErrorDesc.Desc("Сейчас нельзя объявить главе импичмент", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.TeamFail4meInCopy, new ErrorDesc.Desc("Вы сами в отдельном инстансе, нельзя стать членом команды", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.TeamFail4RoleInCopy, new ErrorDesc.Desc("Приглаш. игрок в отдельном инстансе, нельзя сделать его членом команды", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.TeamFail4UrlFailed, new ErrorDesc.Desc("Эта ссылка на заявку уже недействительна", string.Empty, ErrorDesc.DescType.Tips));
			// Grouped with GuildHome, but its text talks of an enemy target "Гильдия" and not
			// "корпус", unlike the other guild entries. Keep this in mind when searching the texts
			// by term.
			errorDescErrorCode_RUS.Add(ErrorCode.GuildHome_JieShan_NotExist, new ErrorDesc.Desc("Нет враж. целевой Гильдии, пока нельзя принять", string.Empty, ErrorDesc.DescType.Tips));
			// Starts the Bag group, the longest run of entries for one system: slots, enhance
			// levels, opening slots, adding items, equip checks, sorting, item use, gems,
			// recasting, refining, honor and stars.
			errorDescErrorCode_RUS.Add(ErrorCode.BagSlotOverConfigMax, new ErrorDesc.Desc("Ячейки рюкзака достигли макс.", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BagEquipEnLevelOverConfigMaxLevel, new ErrorDesc.Desc("Снаряж. уже усилено до макс. ур.", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BagOpenNewSlotFailed_NoMoney, new ErrorDesc.Desc("Открытие ячейки рюкзака не удалось, недост. золота", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BagOpenNewSlotFailed_LevelLimit, new ErrorDesc.Desc("Открытие ячейки рюкзака не удалось, недост. ур.", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BagAddGoodsToBagFailed, new ErrorDesc.Desc("Не удалось добав. предмет", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BagEquipOnClassNotMeet, new ErrorDesc.Desc("Професия не подходит", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BagEquipOnPlayerLevelNotMeet, new ErrorDesc.Desc("Недост. ур. игрока", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BagEquipResolveSuccess, new ErrorDesc.Desc("Демонтаж удался", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BagResourceExchangeSuccess, new ErrorDesc.Desc("Ресурсы удачно обменяны", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BagResourceExchangeFailed, new ErrorDesc.Desc("Обмен не удался", string.Empty, ErrorDesc.DescType.Tips));
			// The six Sort...Complete entries that follow report finished sorting for the item,
			// equipment and gem bags and their storage. Each has its own code, so adding a new bag
			// type means adding a new pair here.
			errorDescErrorCode_RUS.Add(ErrorCode.BagSortItemBagComplete, new ErrorDesc.Desc("Упоряд. рюкзака предметов завершено", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BagSortEquipBagComplete, new ErrorDesc.Desc("Упоряд. рюкзака снаряж. завершено", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BagSortItemStorageComplete, new ErrorDesc.Desc("Упоряд. склада предметов завершено", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BagSortEquipStorageComplete, new ErrorDesc.Desc("Упоряд. склада снаряж. завершено", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BagSortGemBagComplete, new ErrorDesc.Desc("Упоряд. рюкзака самоцветов завершено", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BagSortGemStorageComplete, new ErrorDesc.Desc("Упоряд. склада самоцветов завершено", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BagItemUseInCD, new ErrorDesc.Desc("Использ. предмета в CD", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BagItemNotUse, new ErrorDesc.Desc("Предмет нельзя использ.", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BagItemUseLevelLimit, new ErrorDesc.Desc("Огранич. уровня использ. предмета", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BagItemUseCareerLimit, new ErrorDesc.Desc("Огранич. професии использ. предмета", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BagItemUseDailyCountLimit, new ErrorDesc.Desc("Использ. не удалось, лимит использ. на сегодня {0} раз, осталось {1} раз", "u,u", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BagSortGemLevelNotSame, new ErrorDesc.Desc("Ур. самоцветов не одинаковый", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BagSortGemUpgradeMakeFailed, new ErrorDesc.Desc("Синтез не удался", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BagSortEquipChangeError, new ErrorDesc.Desc("Во время битвы нельзя менять снаряж.", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BagEquipResolveQualityError, new ErrorDesc.Desc("Снаряж. синего класса и выше можно демонтировать", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BagSortGemTypeNotSame, new ErrorDesc.Desc("Тип самоцветов не одинаковый", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BagEquipResolvefailed, new ErrorDesc.Desc("Демонтаж не удался, недост. золота", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BagSortGemTypeOnFull, new ErrorDesc.Desc("Самоцветы этого типа уже полностью инкрустир.", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BagOpenItemConsumeFailed, new ErrorDesc.Desc("Недост. расход для открытия предмета", string.Empty, ErrorDesc.DescType.Tips));
			// Has a leading space and one "u" for the title prestige gained. Example: with 100 it
			// reads " Получ. престиж титула 100".
			errorDescErrorCode_RUS.Add(ErrorCode.BagGainVipReputation, new ErrorDesc.Desc(" Получ. престиж титула {0}", "u", ErrorDesc.DescType.Tips));
			// Starts the recast ("перелив") refusals: gold, general materials, special materials,
			// property cannot be recast, property missing, no matching property. Each is a fixed
			// Tips sentence.
			errorDescErrorCode_RUS.Add(ErrorCode.BagEquipRecastGoldNotEnough, new ErrorDesc.Desc("Недост. золота для перелива снаряж.", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BagEquipRecastGeneralMaterialNotEnough, new ErrorDesc.Desc("Недост. обычных материалов для перелива снаряж.", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BagEquipRecastUnusualMaterialNotEnough, new ErrorDesc.Desc("Недостат. спец. материалов для перелива снаряж.", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BagEquipPropNotRecast, new ErrorDesc.Desc("Свойства снаряж. нельзя перелить", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BagEquipPropNotExist, new ErrorDesc.Desc("Свойство для замены в переливе снаряж. не существует", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BagEquipPropNotRelace, new ErrorDesc.Desc("Нет соотв. свойства для замены", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BagEquipRefineTypeNotExist, new ErrorDesc.Desc("Место улучшения снаряж. не существует", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BagEquipRefineGoldNotEnough, new ErrorDesc.Desc("Недостат. золота для улучшения снаряж.", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BagEquipRefineMaterialNotEnougth, new ErrorDesc.Desc("Недостат. материалов для улучшения снаряж.", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BagEquipRefineHasMax, new ErrorDesc.Desc("Ур. улучшения снаряж. достиг макс.", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BagEquipHonorNotEnougth, new ErrorDesc.Desc("Недостат. славы", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BagEquipHonorHasMax, new ErrorDesc.Desc("Макс. уровень славы снаряж.", string.Empty, ErrorDesc.DescType.Tips));
			// Refuses an experience potion because a stronger one is already active. The
			// comparison is done by the caller; this entry only holds the sentence.
			errorDescErrorCode_RUS.Add(ErrorCode.BagItemUseExpInDan, new ErrorDesc.Desc("Не удалось использ., уже существует статус более мощной микстуры опыта", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BagTitleWordIsFull, new ErrorDesc.Desc("Словарный фонд заполнен", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BagTitleEffectExist, new ErrorDesc.Desc("Уже есть этот спецэффект", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BagEquipHonorCoinNotEnougth, new ErrorDesc.Desc("Недостат. золота для роста славы снаряж.", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BagTitleWordExist, new ErrorDesc.Desc("Уже есть эта фраза", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BagItemExpInMax, new ErrorDesc.Desc("Использ. не удалось, опыт достиг макс.", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BagItemNotNeedUse, new ErrorDesc.Desc("У вас есть эта вечная одежда, нет необх. использ. повторно", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BagEquipNotPlayerLevel, new ErrorDesc.Desc("Ур. улучшения снаряж. не должен превышать ур. персонажа", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BagItemUseDailyCountSuccess, new ErrorDesc.Desc("Использ. удалось, лимит использ. на сегодня {0} раз, осталось {1} раз", "u,u", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BagResourceExchangeFailedCareer, new ErrorDesc.Desc("Обмен не удался, эта професия не может обменять", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BagResourceExchangeFailedCanPay, new ErrorDesc.Desc("Обмен не удался, недостат. богатства для обмена", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BagResourceExchangeFailedLimit, new ErrorDesc.Desc("Обмен не удался, достигнут лимит доступного кол-ва", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BagResourceExchangeFailedLevel, new ErrorDesc.Desc("Обмен не удался, ур. обмена недостат.", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BagEquipStarLvNotOverPlayer, new ErrorDesc.Desc("Повысьте ур. персонажа", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BagEquipStarMaterialNotEnougth, new ErrorDesc.Desc("Недостат. материалов для прорыва звезд снаряж.", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BagEquipStarCoinNotEnougth, new ErrorDesc.Desc("Недостат. золота для прорыва звезд снаряж.", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BagEquipStarMaxLevel, new ErrorDesc.Desc("Ур. прорыва звезд снаряж макс.", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BagUseItemButErrorTarget, new ErrorDesc.Desc("Использ. не удалось, цель использ. является только др. игроком", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BagUseItemOnlyNormalMap, new ErrorDesc.Desc("Использ. не удалось, использ. можно только на обыч. карте", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BagUseItemKvFailed, new ErrorDesc.Desc("Текущ. знач. убийства 0, нет необх. использ.!", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.FashionPriceExpire, new ErrorDesc.Desc("Текущ. цена одежды просрочена, попробуйте заново", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BuyItem4GrowUpOK, new ErrorDesc.Desc("Подарок роста удачно открыт", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BuyItem4GrowUpNot, new ErrorDesc.Desc("Уже открывали Подарок роста, нельзя повторно действовать", string.Empty, ErrorDesc.DescType.Tips));
			// Starts the Pet group: battle, CD, skills, stars, mounts, naming, show and hide,
			// assist, rebirth, attributes and expiry. All are fixed Tips texts.
			errorDescErrorCode_RUS.Add(ErrorCode.PetHasBattle, new ErrorDesc.Desc("Питомец уже в битве", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.PetHasNotCD, new ErrorDesc.Desc("Питомец в CD", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.PetSkillTypeError, new ErrorDesc.Desc("Ошибка типа навыка питомца", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.PetSkillUnLock, new ErrorDesc.Desc("Навык питомца не разблок.", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.PetSkillCastCoinNotEnough, new ErrorDesc.Desc("Недостат. золота для очистки навыков питомца", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.PetSkillCastMaterialNotEnough, new ErrorDesc.Desc("Недостат. материалов для очистки навыков питомца", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.PetSkillCastError, new ErrorDesc.Desc("Ошибка очистки навыков питомца", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.PetSkillReplaceError, new ErrorDesc.Desc("Ошибка замены навыка питомца", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.PetNotExistError, new ErrorDesc.Desc("Питомец не существует", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.PetUpStarCoinNotEnough, new ErrorDesc.Desc("Недостат. золота для повыш. звезд питомца", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.PetUpStarMaterialNotEnough, new ErrorDesc.Desc("Недостат. материалов для повыш. питомца", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.PetUpStarError, new ErrorDesc.Desc("Ошибка повыш. звезд питомца", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.PetHasExistError, new ErrorDesc.Desc("Питомец уже существует", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.PetMountNotExist, new ErrorDesc.Desc("Питомец не существует", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.PetMountHasBattle, new ErrorDesc.Desc("В режиме битвы, нельзя ехать на питомце", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.PetMountHasSleep, new ErrorDesc.Desc("Питомец в режиме сна", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.PetMountNotSwitch, new ErrorDesc.Desc("В режиме битвы, нельзя сменить питомца", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.PetUpStarMaxLevel, new ErrorDesc.Desc("Ур. повыш. звезд питомца достиг макс.", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.PetEquipStrNotExist, new ErrorDesc.Desc("Усил. снаряж. питомца не существует", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.PetEquipStrMaterialNotEnough, new ErrorDesc.Desc("Недост. материалов для усил. снаряж. питомца", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.PetEquipStrMaxLv, new ErrorDesc.Desc("Ур. усил. снаряж. питомца достиг макс.", string.Empty, ErrorDesc.DescType.Tips));
			// Four name checks: duplicate, illegal characters, too short, too long. No lengths
			// appear in the texts, so the bounds live only where the checks are made.
			errorDescErrorCode_RUS.Add(ErrorCode.PetNameIsName, new ErrorDesc.Desc("Имя питомца повторяется", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.PetNameIsNotValidate, new ErrorDesc.Desc("Имя питомца содержит нелегальные символы", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.PetNameLenNotEnough, new ErrorDesc.Desc("Недостат. длина имени питомца", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.PetNameLenOutMax, new ErrorDesc.Desc("Имя питомца превышает макс. длину", string.Empty, ErrorDesc.DescType.Tips));
			// PetHasShow ("pet summoned") and PetHasHide ("pet returned") report state changes on
			// the Tips channel, like the errors around them.
			errorDescErrorCode_RUS.Add(ErrorCode.PetHasShow, new ErrorDesc.Desc("Питомец призван", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.PetHasHide, new ErrorDesc.Desc("Питомец вернулся", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.PetMountHasNotShow, new ErrorDesc.Desc("Питомец не призван, нельзя ехать на нем", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.PetMountHasAssistBattle, new ErrorDesc.Desc("Питомец помогает в битве", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.PetMountHasCancelAssistBattle, new ErrorDesc.Desc("Помощь в битве питомца отменена", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.PetNameMaterialNotEnough, new ErrorDesc.Desc("Недостат. материалов для смены имени питомца", string.Empty, ErrorDesc.DescType.Tips));
			// Reports that the number of pets in battle has reached the maximum. No count appears,
			// since the type list is empty.
			errorDescErrorCode_RUS.Add(ErrorCode.PetAssistBattleMax, new ErrorDesc.Desc("Кол-во питомца в битве достигло макс.", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.PetRawMaterialNotEnough, new ErrorDesc.Desc("Недостат. материалов для перерожд. питомца", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.PetRawMaxLevel, new ErrorDesc.Desc("Ур. перерожд. питомца достиг макс.", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.PetAttaMaterialNotEnough, new ErrorDesc.Desc("Недост. материалов для повыш. свойств питомца", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.PetAttaNotAdd, new ErrorDesc.Desc("Сначала повысьте свойства питомца", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.PetAttaCoinNotEnough, new ErrorDesc.Desc("Недостат. золота для повыш. свойств питомца", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.PetMountHasOnMount, new ErrorDesc.Desc("Уже в езде на питомце, нельзя ехать верхом еще раз", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.PetMountHasExpress, new ErrorDesc.Desc("Питомец просрочен", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.PetMountExpressNotRaw, new ErrorDesc.Desc("Нельзя соверш. перерожд. врем. езд. животного", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.PetMountExpressNotUpstar, new ErrorDesc.Desc("Нельзя повысить звезды врем. езд. животного", string.Empty, ErrorDesc.DescType.Tips));
			// Starts the CopyMap (instance) group: entry level, team-member level, leader not
			// started, count limit, task condition, item condition, reset rules and status.
			// Success and failure for resets are separate codes.
			errorDescErrorCode_RUS.Add(ErrorCode.CopyMapLevelLimit, new ErrorDesc.Desc("Недост. ур. для входа в инстанс, сначала повысьте ур.", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.CopyMapTeamMemberLevelLimit, new ErrorDesc.Desc("Огранич. ур. участников для входа в инстанс", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.CopyMapLeaderNotStart, new ErrorDesc.Desc("Бригадир еще не открыл этот инстанс", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.CopyMapCountLimit, new ErrorDesc.Desc("Огранич. кол-ва вхождения в инстанс", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.CopyMapNoTaskCond, new ErrorDesc.Desc("Нет настроенной миссии для вхождения в инстанс", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.CopyMapNoItemCond, new ErrorDesc.Desc("Нет необх. предметов для вхождения в инстанс", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.CopyMapInCopyMapReset, new ErrorDesc.Desc("В инстансе нельзя сбрасывать инстанс", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.CopyMapNotFound, new ErrorDesc.Desc("Не найден соотв. инстанс", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.CopyMapResetSuccess, new ErrorDesc.Desc("Сброс инстанса удался", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.CopyMapResetFailed, new ErrorDesc.Desc("Сброс инстанса не удался", string.Empty, ErrorDesc.DescType.Tips));
			// One sentence covers both the "бит-карта" and the instance. The current state that
			// blocks entry is not named in the message.
			errorDescErrorCode_RUS.Add(ErrorCode.CopyMapStatusError, new ErrorDesc.Desc("В текущ. режиме нельзя войти на бит-карту или в инстанс", string.Empty, ErrorDesc.DescType.Tips));
			// Starts with a space and uses "u,u": {0} is the total number of stages and {1} the
			// number completed. Example: 4 and 3 gives " Всего 4 прогрессов, удачно завершили 3
			// прогрессов"; the noun form does not change with the number.
			errorDescErrorCode_RUS.Add(ErrorCode.CopyMapScheduleComplete, new ErrorDesc.Desc(" Всего {0} прогрессов, удачно завершили {1} прогрессов", "u,u", ErrorDesc.DescType.Tips));
			// Starts the Rift entries ("Врем.-простр. Рифт"), which cover entry failures, the
			// leader, level and interval rules, and progress notices.
			errorDescErrorCode_RUS.Add(ErrorCode.EnterRiftBitPlaneFailed, new ErrorDesc.Desc("Вход на бит-карту Врем.-простр. Рифта не удался", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.EnterRiftNotFoundTeamLeader, new ErrorDesc.Desc("Не в одинаковой линии карты с бригадиром, не удалось войти во Врем.-простр. Рифт", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.EnterRiftAlreadyBitMap, new ErrorDesc.Desc("Уже на бит-карте, нельзя войти на другую бит-карту", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.EnterRiftNotRiftMap, new ErrorDesc.Desc("Не карта Врем.-простр. Рифта", string.Empty, ErrorDesc.DescType.Tips));
			// One "u" for the level required to enter this Rift. Example: with 40 it ends "ур.
			// должен достичь 40". The text starts with a space.
			errorDescErrorCode_RUS.Add(ErrorCode.EnterRiftLevelNotEnough, new ErrorDesc.Desc(" Для входа в этот Врем.-простр. Рифт ур. должен достичь {0}", "u", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.EnterRiftYouNotLeader, new ErrorDesc.Desc("Вы не бригадир, нельзя открыть Врем.-простр. Рифт", string.Empty, ErrorDesc.DescType.Tips));
			// "u" is the number of deaths left before the challenge fails. Example: with 2 it says
			// the challenge ends in failure after 2 more deaths.
			errorDescErrorCode_RUS.Add(ErrorCode.CanDieCount, new ErrorDesc.Desc(" Если умрете еще {0} раз, этот вызов закончится неудачей", "u", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.RiftCollectTips, new ErrorDesc.Desc(" Всего {0} Рифтов, сейчас уже починили {1}", "u,u", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.EnterRiftIntervalTime, new ErrorDesc.Desc(" Войти в Рифт можно через {0} сек.", "u", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.RiftKillMonsterComplete, new ErrorDesc.Desc("Уничтожьте монстров Стражей Рифта для завершения починки Рифта", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.RiftCollectItemComplete, new ErrorDesc.Desc("Собкрите фрагм. Рифта для завершения починки Рифта", string.Empty, ErrorDesc.DescType.Tips));
			// Starts the ActivityHD battle event: registration, start and end notices, kill
			// streaks, boss reward, honor and limits. All entries here are routed to Tips,
			// including the broadcast-style announcements.
			errorDescErrorCode_RUS.Add(ErrorCode.ActivityHDApplyAlready, new ErrorDesc.Desc("Уже зарегистр. в битве, нельзя регистр. повторно", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.ActivityHDApplySuccess, new ErrorDesc.Desc("Регистр. в битве удачна", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.ActivityHDNotStart, new ErrorDesc.Desc("Событие битвы еще не открыто", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.ActivityHDLevelNotEnough, new ErrorDesc.Desc("Ур. не соотв. требованиям битвы", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.ActivityHDWillStart, new ErrorDesc.Desc("Битва скоро начнется, кто станет королем в мире, мы ожидаем с нетерпением!", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.ActivityHDAlreadyStart, new ErrorDesc.Desc("Битва уже началась. Сражение кипит! Воины, вступайте в бой ради славы!", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.ActivityHDAlreadyEnd, new ErrorDesc.Desc("Регистрация в битве закрыта! Ожидайте след. открытия!", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.ActivityHDLXKillPlayer1, new ErrorDesc.Desc("Игрок {0} храбрейший в армии, уже убил подряд {1} чел.!!!", "s,u", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.ActivityHDLXKillPlayer2, new ErrorDesc.Desc("Игрок {0} неудержимый, уже убил подряд {1} чел.!!!", "s,u", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.ActivityHDLXKillPlayer3, new ErrorDesc.Desc("Игрок {0} непобедимый, уже убил подряд {1} чел.!!!", "s,u", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.ActivityHDMapNotTeam, new ErrorDesc.Desc("На карте события, нельзя создавать команду", string.Empty, ErrorDesc.DescType.Tips));
			// One "s" for the name of the player who dealt the most damage to the Devil. The text
			// ends with "ему", so it reads as masculine whatever name is filled in.
			errorDescErrorCode_RUS.Add(ErrorCode.ActivityHDKillBossRewardID, new ErrorDesc.Desc("Поздравляем, урон Дьяволу игрока {0} наивысший, финальная награда принадлежит ему!", "s", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.ActivityHDGetHonorNumber, new ErrorDesc.Desc("Получ. {0} очк славы", "u", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.ActivityHDEnterBattleFailed, new ErrorDesc.Desc("Нельзя войти в битву с инстанса или бит-карты", string.Empty, ErrorDesc.DescType.Tips));
			// Tells the player that a title privilege means this instance opening does not count
			// toward the daily limit. It is a fixed sentence, even though it reports good news.
			errorDescErrorCode_RUS.Add(ErrorCode.EnterCopyMapReputationNotJiShu, new ErrorDesc.Desc("Привилегии титула: Открытие инстанса в этот раз не учитывается ежедн. лимит доступного кол-ва", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.ActivityHDBattleEnd, new ErrorDesc.Desc("Эта битва кончается, благодарим за участие", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.ActivityHDBattleGetHonorMax, new ErrorDesc.Desc("Полученная вами слава в битве на сегодня достигла лимита, нельзя больше получать", string.Empty, ErrorDesc.DescType.Tips));
			// The only ActivityCityMonster entry with three placeholders, "u,u,u": wave number,
			// kills, and a third number in parentheses. Example: 2, 15 and 20 gives "В 2-й волне
			// атаки монстров уже убито 15(20)".
			errorDescErrorCode_RUS.Add(ErrorCode.ActivityCityMonsterKillMonsterNumber, new ErrorDesc.Desc("В {0}-й волне атаки монстров уже убито {1}({2})", "u,u,u", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.ActivityCityMonsterNextFresh, new ErrorDesc.Desc("След. волна атаки наступит через {0} сек.", "u", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.ActivityCityMonsterAlreadyCollect, new ErrorDesc.Desc("Вы уже забирали это сокровище сегодня, оставьте немного другим товарищам!", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.ActivityCityMonsterCollectLevelLower, new ErrorDesc.Desc("Игроки с ур. ниже {0} не могут взять это сокровище, повысьте ур.!", "u", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.ActivityCityMonsterFreshBoss, new ErrorDesc.Desc("Конечный вождь уже появился в Небесном городе", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.CopyMapMaxNum, new ErrorDesc.Desc("Кол-во людей в инстансе достигло макс.", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.EnterRiftAlreadyMaxTimes, new ErrorDesc.Desc("На сегодня кол-во входов во Врем.-простр. Рифт достигло макс.", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GoonCopyMap_MustBeLeader, new ErrorDesc.Desc("Только бригадир может выбрать продолж. поход в инстанс", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GoonCopyMap_Failed, new ErrorDesc.Desc("Выбор продолж. похода в инстанс не удался", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.CancelHDBattleApply_Failed, new ErrorDesc.Desc("Выход из регистрации в битву не удался", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.CancelHDBattleApply_Success, new ErrorDesc.Desc("Выход из регистрации в битву удачен", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.KingBattleNoKing, new ErrorDesc.Desc("Пока нет короля", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.KingBattleNotStart, new ErrorDesc.Desc("Событие закрыто! Ожидайте след. открытия!", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.KingBattleNotHaveQuota, new ErrorDesc.Desc("Карта переполнена, попробуйте позже", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.KingGiveFlowerDeny, new ErrorDesc.Desc("Сегодня уже поклонялись королю, приходите завтра", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.KingGiveFlowerFail, new ErrorDesc.Desc("Не удалось поставить лайк королю, попробуйте позже", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.ActExchange_OutOfCount, new ErrorDesc.Desc("Уже достигнуто макс. кол-во обменов", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.ActExchange_OutOfTime, new ErrorDesc.Desc("Не во времени обмена", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.ActExchange_No_Cfg, new ErrorDesc.Desc("Неправильный номер обмена", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.ActExchange_ItemNotEnough, new ErrorDesc.Desc("Недост. необходимых предметов", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.KingGiveFlowerSucc, new ErrorDesc.Desc("Вы поклонились Богу и получили Благослов. Бога", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.KingGiveFlowerDeny4self, new ErrorDesc.Desc("Король не может поклоняться себе", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.CopyMap_OnePlayer_LeaveTeam, new ErrorDesc.Desc("Выйдите из команды для вызова одиноч. инстанса", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.CopyMapEffectiveCountLimit, new ErrorDesc.Desc("Кол-ва прибыли сегодня уже нет.", string.Empty, ErrorDesc.DescType.Tips));
			// Starts the Task group: accepted count maxed, missing, already accepted, level, job,
			// completed, not accepted, conditions, then failures in accepting, updating and
			// submitting.
			errorDescErrorCode_RUS.Add(ErrorCode.TaskFailed_IsMax, new ErrorDesc.Desc("Кол-во принятых миссий достигло макс.", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.TaskFailed_IsNotExit, new ErrorDesc.Desc("Миссия не существует", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.TaskFailed_IsExit, new ErrorDesc.Desc("Уже принимали миссию", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.TaskFailed_Level, new ErrorDesc.Desc("Игрок не достиг ур. принятия миссий", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.TaskFailed_Job, new ErrorDesc.Desc("Професия игрока не подходит", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.TaskFailed_Completed, new ErrorDesc.Desc("Уже завершали", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.TaskFailed_NotAccept, new ErrorDesc.Desc("Еще не приняли эту миссию", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.TaskFailed_NotCondition, new ErrorDesc.Desc("Не достигнуты условия завершения", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.TaskFailed_AcceptFail, new ErrorDesc.Desc("Принятие миссии не удалось", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.TaskFailed_UpdateFail, new ErrorDesc.Desc("Обновл. миссии не удалось", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.TaskFailed_SubmitFail, new ErrorDesc.Desc("Сдача миссии не удалась", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.SettingSaveOk, new ErrorDesc.Desc("Сохранено", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.SettingSaveError, new ErrorDesc.Desc("Не удалось сохранить", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.TaskFailed_LoopTaskFail, new ErrorDesc.Desc("Недостат. кол-ва принятия цикл. миссий", string.Empty, ErrorDesc.DescType.Tips));
			// Starts ActiveCode: received, entered too fast, already used, batch already used,
			// expired, wrong server, exception, not found. Only the first reports success.
			errorDescErrorCode_RUS.Add(ErrorCode.ActiveCode_Succ, new ErrorDesc.Desc("Код активации удачно получен", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.ActiveCode_Fail_TooFast, new ErrorDesc.Desc("Слишком быстрый ввод кода активации", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.ActiveCode_Fail_Used, new ErrorDesc.Desc("Этот код активации уже использован", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.ActiveCode_Fail_BatchUsed, new ErrorDesc.Desc("Вы уже получали код активации из этой партии", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.ActiveCode_Fail_TimeOut, new ErrorDesc.Desc("Код активации просрочен", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.ActiveCode_Fail_ServerID, new ErrorDesc.Desc("Код активации нельзя использ. на этом сервере", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.ActiveCode_Fail_Exception, new ErrorDesc.Desc("Ошибка получения кода активации", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.ActiveCode_Fail_NotExist, new ErrorDesc.Desc("Этот код активации не существует", string.Empty, ErrorDesc.DescType.Tips));
			// Starts Awaken card entries. Several names end in "_Enough", but their texts report
			// that fragments or gold are not enough.
			errorDescErrorCode_RUS.Add(ErrorCode.AwakenCardClass_Error, new ErrorDesc.Desc("Ошибка професии карты пробуждения", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.AwakenActiveCard_Enough, new ErrorDesc.Desc("Недостат. фрагм. для активации карты пробужд.", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.AwakenUpCard_Enough, new ErrorDesc.Desc("Недостат. фрагм. для повышения карты пробужд.", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.AwakenUpCardCoin_Enough, new ErrorDesc.Desc("Недостат. золота для повышения карты пробужд.", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.AwakenUpCard_Error, new ErrorDesc.Desc("Ошибка фрагм. для повышения карты пробужд.", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.AwakenUpCard_Max, new ErrorDesc.Desc("Ур. карты пробуждения достиг макс.", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.AwakenCardNotActive, new ErrorDesc.Desc("Карта пробужд. еще не активирована", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.SignIn_Succ, new ErrorDesc.Desc("Удачно отметились", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.SignIn_Have_Signed, new ErrorDesc.Desc("Уже отмечались", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.SignIn_Can_Not_Signed, new ErrorDesc.Desc("Еще нельзя отметиться", string.Empty, ErrorDesc.DescType.Tips));
			// Starts BindPhone: platform error, failure, number bound to another account, number
			// mismatch, role already bound, award taken, not bound, success.
			errorDescErrorCode_RUS.Add(ErrorCode.BindPhone_Selrifen_Error, new ErrorDesc.Desc("Ошибка привязки на платформе", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BindPhone_Failed, new ErrorDesc.Desc("Привязка не удалась", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BindPhone_Number_Has_Bind, new ErrorDesc.Desc("Номер тел. уже привязан к другому аккаунту", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BindPhone_Number_Is_Different, new ErrorDesc.Desc("Привязнный к аккаунту номер тел. не совпадает с введенным", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BindPhone_Role_Has_Bind, new ErrorDesc.Desc("Персонаж уже привязн к номеру тел.", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BindPhone_Has_Get_Award, new ErrorDesc.Desc("Персонаж уже получил награду", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BindPhone_Not_Bind, new ErrorDesc.Desc("Аккаунт еще не привязан к номеру тел.", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BindPhone_Bind_Success, new ErrorDesc.Desc("Удачно привязано", string.Empty, ErrorDesc.DescType.Tips));
			// Starts the Mall group: success, bag full, diamonds, points, items, delisted,
			// quantity range, failure, bound diamonds.
			errorDescErrorCode_RUS.Add(ErrorCode.MallBuy_Succ, new ErrorDesc.Desc("Покупка удачна", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.MallBuy_Bag_Full, new ErrorDesc.Desc("Рюкзак переполнен, сначала очистите рюкзак", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.MallBuy_Diamond_Not_Enough, new ErrorDesc.Desc("Недостаточно алмазов", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.MallBuy_Integral_Not_Enough, new ErrorDesc.Desc("Недостаточно баллов", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.MallBuy_Item_Not_Enough, new ErrorDesc.Desc("Недост. предметов", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.MallBuy_Delay, new ErrorDesc.Desc("Предмет снят с продажи", string.Empty, ErrorDesc.DescType.Tips));
			// The allowed purchase range "1-999" is written into the text. If the accepted
			// quantity range changes elsewhere, this literal has to be updated by hand to match.
			errorDescErrorCode_RUS.Add(ErrorCode.MallBuy_Error_Num, new ErrorDesc.Desc("Покупка не удалась, диапазон покупки 1-999", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.MallBuy_failed, new ErrorDesc.Desc("Покупка не удалась", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.MallBuy_BindDiamond_Not_Enough, new ErrorDesc.Desc("Недост. связ. алмазов", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.MysteriousShop_ItemOutOfDate, new ErrorDesc.Desc("Текущ. список товаров просрочен", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.MysteriousShop_BuySuccess, new ErrorDesc.Desc("Покупка {0} удачна", "s", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.MysteriousShop_BuyFailed, new ErrorDesc.Desc("Покупка не удалась", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.MysteriousShop_NoMore, new ErrorDesc.Desc("Этот предмет распродан", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.MysteriousShop_FreshSuccess, new ErrorDesc.Desc("Обновл. Тайного магазина вручную удалось", string.Empty, ErrorDesc.DescType.Tips));
			// Starts BattleLearn (PVP duel) refusals: level, CD, dead, missing, map, different
			// map, entry failure, refusal, and both sides' current PVP state.
			errorDescErrorCode_RUS.Add(ErrorCode.BattleLearnErrorLv, new ErrorDesc.Desc("Недост. ур. игрока", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BattleLearnErrorCd, new ErrorDesc.Desc("Еще в CD", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BattleLearnErrorDead, new ErrorDesc.Desc("Игрок PVP погиб", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BattleLearnErrorExist, new ErrorDesc.Desc("Игрок PVP не существует", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BattleLearnErrorMap, new ErrorDesc.Desc("На карте нельзя соверш. PVP", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BattleLearnErrorMapDiff, new ErrorDesc.Desc("Карта оппонента PVP не одинаковая с вашей", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BattleLearnErrorEnterBitMap, new ErrorDesc.Desc("Вход на бит-карту PVP не удался", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BattleLearnErrorRefuse, new ErrorDesc.Desc("Оппонент отклонил PVP", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BattleLearnErrorSelfStatus, new ErrorDesc.Desc("Сами сейчас в PVP", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BattleLearnErrorTargetStatus, new ErrorDesc.Desc("Оппонент сейчас в PVP", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BattleLearnFailure, new ErrorDesc.Desc(" Вызов {0} {1} не удался, был избит до полусмерти", "s,s", ErrorDesc.DescType.Chat));
			errorDescErrorCode_RUS.Add(ErrorCode.BattleLearnWin, new ErrorDesc.Desc(" Вызов {0} {1} удался, мелюзга, побить тебя легче легкого", "s,s", ErrorDesc.DescType.Chat));
			errorDescErrorCode_RUS.Add(ErrorCode.BattleLearnDraw, new ErrorDesc.Desc(" Время PVP {0} и {1} истекло, нет исхода сражения", "s,s", ErrorDesc.DescType.Chat));
			errorDescErrorCode_RUS.Add(ErrorCode.BattleLearnSendOut, new ErrorDesc.Desc("Запрос отправлен, ждите подтв. игрока", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BattleLearnErrorTargetInBlack, new ErrorDesc.Desc("Оппонент в вашем Черном списке", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BattleLearnErrorSelfInBlack, new ErrorDesc.Desc("Вы в Черном списке оппонента", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BattleLearnKillValue, new ErrorDesc.Desc("Ваше знач. убийства повыш. на {0}", "u", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.BattleLearnKillBuff, new ErrorDesc.Desc("Знач. убийства слишком большое, добав. Бафф Кары Небесной, будьте осторожны!", string.Empty, ErrorDesc.DescType.Tips));
			// Starts Treasure: too far from the treasure, item is not a treasure map, digging
			// succeeded. All are fixed text.
			errorDescErrorCode_RUS.Add(ErrorCode.Treasure_Not_Right_Pos, new ErrorDesc.Desc("Слишком далеко от клада", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.Treasure_Not_Treasure_Map, new ErrorDesc.Desc("Этот предмет не карта сокровищ", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.Treasure_Dig_Success, new ErrorDesc.Desc("Раскопка сокровищ удалась", string.Empty, ErrorDesc.DescType.Tips));
			// Starts LuckyCoin gifting and lottery results. Most texts begin "Не удалось подарить"
			// (could not give), followed by the reason.
			errorDescErrorCode_RUS.Add(ErrorCode.LuckyCoin_Not_Your_Friend, new ErrorDesc.Desc("Не удалось подарить, оппонент не ваш друг", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.LuckyCoin_Is_In_Your_BL, new ErrorDesc.Desc("Не удалось подарить, оппонент внесен в Черный список", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.LuckyCoin_Your_In_BL, new ErrorDesc.Desc("Не удалось подарить, оппонент внес вас в Черный список", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.LuckyCoin_Already_Give, new ErrorDesc.Desc("Не удалось подарить, сегодня уже дарили этому другу", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.LuckyCoin_Friend_OffLine, new ErrorDesc.Desc("Не удалось подарить, друг не в сети или в межсерверном событии", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.LuckyCoin_Friend_Coin_Full, new ErrorDesc.Desc("Не удалось подарить, кол-во монет удачи оппонента на сегодня заполнено, больше нельзя получ.!", string.Empty, ErrorDesc.DescType.Tips));
			// The success text fixes the gift at "1 монету удачи". A change to how many coins one
			// gift sends would not show here, since there is no placeholder.
			errorDescErrorCode_RUS.Add(ErrorCode.LuckyCoin_Give_Success, new ErrorDesc.Desc("Удачно подарили, вы подарили оппоненту 1 монету удачи", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.LuckyCoin_Is_Use_Up, new ErrorDesc.Desc("Лотерея не удалась, монеты удачи израсходованы!", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.LuckyCoin_You_Are_In_BL, new ErrorDesc.Desc("Не удалось подарить, оппонент внес вас в Черный список", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.LuckyCoin_You_Are_Not_Friend, new ErrorDesc.Desc("Не удалось подарить, оппонент еще не добавил вас в друзья", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.LuckyCoin_Not_Lucky, new ErrorDesc.Desc("К сожалению, вы не выиграли, благодарим за участие!", string.Empty, ErrorDesc.DescType.Tips));
			// One "s" inside angle brackets for the player who sent the coins. Example: with N it
			// ends "подаренные <N>".
			errorDescErrorCode_RUS.Add(ErrorCode.LuckyCoin_You_Gain_Coin, new ErrorDesc.Desc("Ура!!! Вы получили монеты удачи, подаренные <{0}>", "s", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.LuckyCoin_Lucky, new ErrorDesc.Desc("Вы выиграли приз! Выиграли приз! Выиграли приз!", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.LuckyCoin_Award_Gain_Already, new ErrorDesc.Desc("Награда получена", string.Empty, ErrorDesc.DescType.Tips));
			// This entry and the next write level 20 into the text as the point where the
			// "Попытать удачу" feature opens. One is for the player and one for the friend, and
			// neither takes the level as an argument.
			errorDescErrorCode_RUS.Add(ErrorCode.LuckyCoin_NotOpen, new ErrorDesc.Desc("Не удалось подарить, ваш ур. ниже 20, Попытать удачу еще не откр.", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.LuckyCoin_FriendNotOpen, new ErrorDesc.Desc("Не удалось подарить, ур. игрока ниже 20 ур., Попытать удачу еще не откр.", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.LuckyCoin_OneKeyGiveLuckySuccess, new ErrorDesc.Desc("Удачно подарили монеты удачи всем друзьям онлайн!", string.Empty, ErrorDesc.DescType.Tips));
			// Starts Personality: tag limit, empty tag, impression and like limits, success
			// messages, friendship checks, reports.
			errorDescErrorCode_RUS.Add(ErrorCode.Personality_MaxTags, new ErrorDesc.Desc("Ваше кол-во тэгов достигло лимита", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.Personality_Tag_Empty, new ErrorDesc.Desc("Тэг пустой", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.Personality_Today_Already_Add_Impress, new ErrorDesc.Desc("Сегодня уже добавляли впечатления этому другу", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.Personality_Impress_Full, new ErrorDesc.Desc("Впечатления друзей заполнены", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.Personality_Today_Already_Add_Praise, new ErrorDesc.Desc("Сегодня уже ставили лайк этому игроку", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.Personality_Praise_Success, new ErrorDesc.Desc("Лайк поставлен", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.Personality_AddImpress_Success, new ErrorDesc.Desc("Впечатления добавлены", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.Personality_AddExtenInfo_Success, new ErrorDesc.Desc("Базовые данные удачно добавлены", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.Personality_You_Are_Not_His_Friend, new ErrorDesc.Desc("Этот игрок еще не добавил вас в друзья", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.Personality_Gain_New_Impression, new ErrorDesc.Desc("<{0}> добавил(а) вам новые впечатления, посмотрите!", "s", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.Personality_Not_Friend, new ErrorDesc.Desc("Вы еще не добавили этого игрока в друзья!", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.Personality_Report_Success, new ErrorDesc.Desc("Жалоба подана!", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.Personality_Today_Already_Reported, new ErrorDesc.Desc("На одного и того же игрока можно жаловаться только 1 раз в день", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.Personality_Impression_Empty, new ErrorDesc.Desc("Впечатления не должны быть пустыми", string.Empty, ErrorDesc.DescType.Tips));
			// Starts GuildCopy: open, closed, not open, activation and entry failures, who may
			// open it, CD, already active.
			errorDescErrorCode_RUS.Add(ErrorCode.GuildCopy_Open, new ErrorDesc.Desc("Инстанс корпуса открыт, отправляйся в бой!", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildCopy_Close, new ErrorDesc.Desc("Инстанс корпуса окончен", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildCopy_Not_Open, new ErrorDesc.Desc("Инстанс корпуса еще не открыт", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildCopy_Active_Failed, new ErrorDesc.Desc("Активация инстанса корпуса не удалась", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildCopy_Enter_Failed, new ErrorDesc.Desc("Вход в инстанс корпуса не удался", string.Empty, ErrorDesc.DescType.Tips));
			// The code name mentions guild level, but the text says only the commander can open
			// the multiplayer guild instance. The player sees the commander wording.
			errorDescErrorCode_RUS.Add(ErrorCode.GuildCopy_GuildLevel_limited, new ErrorDesc.Desc("Только командир может открыть Мультиплеер. инстанс корпуса", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildCopy_CD, new ErrorDesc.Desc("Мультиплеер. инстанс корпуса в CD", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildCopy_Already_Active, new ErrorDesc.Desc("Инстанс корпуса открыт, нельзя открыть еще раз", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.RechargeCheckFailCode, new ErrorDesc.Desc("Верификация пополнения не удалась, номер заказа {0}", "s", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.RechargeCheckCode, new ErrorDesc.Desc("Верификация статуса пополнения: не удалось【{0}】, номер заказа {1}", "s,s", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.RechargeDealCode, new ErrorDesc.Desc("Обработка пополнения: не удалось【{0}】, номер заказа {1}", "s,s", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.AchieveErrorNotExist, new ErrorDesc.Desc("% Текущие достиж. не существуют", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.AchieveErrorNotComplete, new ErrorDesc.Desc("% Не достигли условий, нельзя получить достиж.", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.VipLevelLimit, new ErrorDesc.Desc("Недостаточный ур. титула", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.VipRewardHaveGet, new ErrorDesc.Desc("Уже получали эти привилегии", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GetRankRewardFailedNotItem, new ErrorDesc.Desc("Получение не удалось, у вас сейчас нет награды для получения", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GetRankRewardFailed, new ErrorDesc.Desc("Не удалось получить", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GetRankRewardFailedCDTime, new ErrorDesc.Desc("Получение в CD, попробуйте позже", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GetRankRewardSuccess, new ErrorDesc.Desc("Награда получена", string.Empty, ErrorDesc.DescType.Tips));
			// Starts Companion ("партнеры по духу") team entries: create, kick, exit, disband,
			// invites, joining, and the Spirit instance rules.
			errorDescErrorCode_RUS.Add(ErrorCode.CreateCompanionSuccess, new ErrorDesc.Desc("Создание команды партнеров по духу удалось", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.CreateCompanionFailed, new ErrorDesc.Desc("Создание команды партнеров по духу не удалось", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.KickCompanionMemberFailed, new ErrorDesc.Desc("Не удалось выгнать участника", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.ExitCompanionUnKnowError, new ErrorDesc.Desc("Ошибка при выходе из команды партнеров по духу", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.ExitCompanionSuccess, new ErrorDesc.Desc("Выход из команды партнеров по духу удачен", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.ExitCompanionFailed, new ErrorDesc.Desc("Выход из команды партнеров по духу не удался", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.ExitAllCompanionSuccess, new ErrorDesc.Desc("Роспуск команды партнеров по духу удачен", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.ExitAllCompanionFailed, new ErrorDesc.Desc("Роспуск команды партнеров по духу не удался", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.InviteFriendFailed, new ErrorDesc.Desc("У {0} есть команда партнеров по духу", "s", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.TargetInKaoLuJoinYouCompanion, new ErrorDesc.Desc("{0} думает, вступать ли в команду партнеров по духу", "s", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.TargetAgreeYouInvite, new ErrorDesc.Desc("{0} принял ваше приглашение в команду партнеров по духу", "s", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.TargetRefuseYouInvite, new ErrorDesc.Desc("{0} отклонил ваше приглашение в команду партнеров по духу", "s", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.JoinCompanionSuccess, new ErrorDesc.Desc("Вступление удачно", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.JoinCompanionFailed, new ErrorDesc.Desc("Не удалось вступить", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.JSCompanionTips, new ErrorDesc.Desc("Команда партнеров по духу уже распущена", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.YouBeExitCompanion, new ErrorDesc.Desc("Вас выгнали из команды партнеров по духу", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.CompanionCopyMapNotMember, new ErrorDesc.Desc("Вы не член команды партнеров по духу, не удалось вступить", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.CompanionCopyMapNotMemberNumber, new ErrorDesc.Desc("Кол-во членов вашей команды не соотв. условиям входа в Духовный инстанс", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.CompanionCopyMapNotMemberOne, new ErrorDesc.Desc("Члены вашей команды из разных Духовных команд", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.CompanionCopyMapNotLeader, new ErrorDesc.Desc("Бригадир вашей команды не бригадир Духовной команды", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.CompanionCopyMapInTeam, new ErrorDesc.Desc("Только команда может войти в Духовный инстанс", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.CompanionInivteFriendOffline, new ErrorDesc.Desc("Целевой друг сейчас не в сети или в межсерверном событии, приглашение не удалось", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.CompanionInivteFriendInBlack, new ErrorDesc.Desc("Вы в Черном списке оппонента, приглашение не удалось", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.CompanionInivteFriendSelfState, new ErrorDesc.Desc("Вы не создали команду партнеров по духу, нельзя пригласить", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.Target_JoinCompanionFailed, new ErrorDesc.Desc("Вход {0} в команду партнеров по духу не удался", "s", ErrorDesc.DescType.Tips));
			// Type list "s,u": a name, then the level it falls short of. Example: with B and 30 it
			// says level of B is below 30 and joining failed.
			errorDescErrorCode_RUS.Add(ErrorCode.InviteFriendEnterCompanionFailedLvl, new ErrorDesc.Desc("Ур. {0} меньше {1}, не удалось войти в команду партнеров по духу", "s,u", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.CompanionToFriend, new ErrorDesc.Desc("Передача не удалась, партнер не в сети или в межсерверном событии", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.CompanionIscomming, new ErrorDesc.Desc("{0} принял(а) приглашение, сейчас в пути", "s", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.CompanionIsNotcomming, new ErrorDesc.Desc("{0} сейчас занят(а), пока не может прийти", "s", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.CompanionInvited, new ErrorDesc.Desc("Просьба о поддержке отправлена партнерам по духу в сети", string.Empty, ErrorDesc.DescType.Tips));
			// Three normal-map rules: no summoning from a non-normal map, no transfer to one, no
			// transfer from one. Each is a fixed sentence under its own code.
			errorDescErrorCode_RUS.Add(ErrorCode.CompanionCantInviteNotNormalMap, new ErrorDesc.Desc("На не обычной карте нельзя начинать призыв", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.CompanionCantTransferToNotNormalMap, new ErrorDesc.Desc("Место назначения не обычная карта, нельзя войти", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.CompanionCantTransferFromNotNormalMap, new ErrorDesc.Desc("Не на обычной карте, нельзя передать", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.CompanionCantCommingFromNotNormalMap, new ErrorDesc.Desc("{0} не на обычной карте, пока не может прийти", "s", ErrorDesc.DescType.Tips));
			// Three KillMode refusals for switching to PK: peace map, event map, night protection.
			errorDescErrorCode_RUS.Add(ErrorCode.KillModePeaceMap, new ErrorDesc.Desc("На Мирной карте нельзя сменить статус на PK", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.KillModeActivityMap, new ErrorDesc.Desc("На карте события нельзя сменить статус на PK", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.KillModeNightProtect, new ErrorDesc.Desc("В режиме ночной защиты нельзя сменить статус на PK", string.Empty, ErrorDesc.DescType.Tips));
			// Starts Talent: max level, not enough experience, full level needed before "РК",
			// success, failure.
			errorDescErrorCode_RUS.Add(ErrorCode.TalentLevelMax, new ErrorDesc.Desc("Талант повышен до макс уровня", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.TalentNeedExpNotEnough, new ErrorDesc.Desc("Недостаточно опыта для повыш. таланта", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.TalentLevelIsNotMax, new ErrorDesc.Desc("Только при полном ур. можно повысить статус таланта до РК", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.TalentLevelUpSuccess, new ErrorDesc.Desc("Повыш. таланта удачно", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.TalentLevelUpFailed, new ErrorDesc.Desc("Не удалось повысить талант", string.Empty, ErrorDesc.DescType.Tips));
			// "5-ти ячеек" (5 slots) is written into the text as the free-slot threshold for the
			// warrior trial, not passed as an argument.
			errorDescErrorCode_RUS.Add(ErrorCode.WarriorTrialBagIsAmostFull, new ErrorDesc.Desc("В рюкзаке меньше 5-ти ячеек, сначала очистите рюкзак", string.Empty, ErrorDesc.DescType.Tips));
			// Starts WarriorTrial results: sweep maxed, challenge success, death, timeout, peak
			// reached, sweep success and failure, generic failure, level.
			errorDescErrorCode_RUS.Add(ErrorCode.WarriorTrialCanOnlySweepPass, new ErrorDesc.Desc("Рейд проведен до макс возможного уровня!", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.WarriorTrialSuccess, new ErrorDesc.Desc("Вызов удался, продолжайте", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.WarriorTrialPlayerDead, new ErrorDesc.Desc("Вызов не удался, повышайте свою мощь", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.WarriorTrialTimeOut, new ErrorDesc.Desc("Время вызова прошло, вызов не удался", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.WarriorTrialMaxMission, new ErrorDesc.Desc("Вы достигли кульминации", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.WarriorTrialSweepSuccess, new ErrorDesc.Desc("Рейд удался", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.WarriorTrialSweepFailed, new ErrorDesc.Desc("Рейд не удался", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.WarriorTrialFailed, new ErrorDesc.Desc("Вызов неудачен", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.WarriorTrialLevelLimited, new ErrorDesc.Desc("Недост. уровня", string.Empty, ErrorDesc.DescType.Tips));
			// Starts Ladder1v1 arena entries: challenge rules, worship counts and results, start
			// countdown, worship notice.
			errorDescErrorCode_RUS.Add(ErrorCode.Ladder1v1_CanntChallengeMonster, new ErrorDesc.Desc("Нельзя контратаковать занявшего список вождя", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.Ladder1v1_ChallengeSuccess, new ErrorDesc.Desc("Вызов {0} брошен, ожидайте выделения турнирной площадки!", "s", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.Ladder1v1_YourAlreadyChall, new ErrorDesc.Desc("Вам уже бросил вызов другой чел.", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.Ladder1v1_TargetAlreadyChall, new ErrorDesc.Desc("Вызов не удачен, оппонент в турнире", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.Ladder1v1_NoChallengeTimes, new ErrorDesc.Desc("Сегодн. кол-во вызовов исчерпано", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.Ladder1v1_NoWorShipTimes, new ErrorDesc.Desc("Сегодн. кол-во поклонений исчерпано", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.Ladder1v1_WorShipSuccess, new ErrorDesc.Desc("Поклонение {0} удачно, получ. заслуги: {1}", "s,u", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.Ladder1v1_WorShipFailed, new ErrorDesc.Desc("Поклонение {0} не удалось", "s", ErrorDesc.DescType.Tips));
			// "u" is the seconds until the battle starts. Example: with 10 it reads "Начало битвы
			// через 10 сек.".
			errorDescErrorCode_RUS.Add(ErrorCode.Ladder1v1_Prepare_StartTime, new ErrorDesc.Desc("Начало битвы через {0} сек.", "u", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.Ladder1v1_WorShip_To_You, new ErrorDesc.Desc("{0} поклонился вам на арене", "s", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.Ladder1v1_WorShipFailed_Self, new ErrorDesc.Desc("Нельзя поклоняться себе", string.Empty, ErrorDesc.DescType.Tips));
			// Starts GodWeapon (artifact) entries: unlock, level-up, skill level-up and their max
			// levels, each with its own success, failure and cost codes.
			errorDescErrorCode_RUS.Add(ErrorCode.GodWeapon_Unlock_Success, new ErrorDesc.Desc("Артефакт разблок.", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GodWeapon_Unlock_failed, new ErrorDesc.Desc("Не удалось разблок. артефакт", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GodWeapon_Unlock_Not_Enough_Item, new ErrorDesc.Desc("Недостат. предметов для разблок. артефакта", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GodWeapon_Already_Unlock, new ErrorDesc.Desc("Артефакт уже разблок.", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GodWeapon_LevelUp_Success, new ErrorDesc.Desc("Повыш. артефакта удачно", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GodWeapon_LevelUp_Failed, new ErrorDesc.Desc("Повыш. артефакта не удалось", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GodWeapon_LevelUp_Not_Enough_Cost, new ErrorDesc.Desc("Недостат. расходов для повыш. артефакта", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GodWeapon_Is_Lock, new ErrorDesc.Desc("Артефакт еще не разблок.", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GodWeapon_Skill_LevelUp_Success, new ErrorDesc.Desc("Навык артефакта успешно повышен", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GodWeapon_Skill_LevelUp_Failed, new ErrorDesc.Desc("Повышение навыка артефакта не удалось", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GodWeapon_Skill_LevelUp_Not_Enough_Cost, new ErrorDesc.Desc("Недост. расходов для повыш. навыка артефакта", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GodWeapon_Weapon_Level_Max, new ErrorDesc.Desc("Ур. этого артефакта достиг макс.", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GodWeapon_Skill_Level_Max, new ErrorDesc.Desc("Ур. навыка этого артефакта достиг макс.", string.Empty, ErrorDesc.DescType.Tips));
			// Starts Escort entries: team needed, scrolls, daily count, solo and team already
			// done, unknown error, capacity, map allocation, robbing.
			errorDescErrorCode_RUS.Add(ErrorCode.Escort_EnterNeedTeam, new ErrorDesc.Desc("Для входа в Мультипл. эскорт нужна команда", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.Escort_NoEnoughItem, new ErrorDesc.Desc("Недостат. свитков эскорта", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.Escort_NoEnoughDaily, new ErrorDesc.Desc("Сегодн. кол-во этого эскорта исчерпано", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.Escort_Already_Solo_Escort, new ErrorDesc.Desc("Вы уже участвовали в Одиноч. эскорте", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.Escort_Already_Team_Escort, new ErrorDesc.Desc("Вы уже участвовали в Мультипл. эскорте", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.Escort_UnKnow_Error, new ErrorDesc.Desc("Не удалось участв. в эскорте", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.Escort_HaveMorePlayer_Team, new ErrorDesc.Desc("Людей эскорта уже достаточно", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.Escort_Wait_alloc_escortmap, new ErrorDesc.Desc("Ожидайте выделения карты эскорта", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.Escort_activity_nostart, new ErrorDesc.Desc("Событие эскорта не открыто", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.Escort_apply_Wait_alloc_escortmap, new ErrorDesc.Desc("Регистрация удачна, ожидайте выделения карты эскорта", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.Escort_request_rob_failed, new ErrorDesc.Desc("Эта миссия эскорта уже завершилась", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.Escort_HaveMorePlayer_Rob, new ErrorDesc.Desc("Людей грабежа ужа достаточно", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.Escort_NoEnoughRobItem, new ErrorDesc.Desc("Недостаточно свитков грабежа", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.Escort_TeamLeaderOpenTeamEscort, new ErrorDesc.Desc("Ожидайте открытия Мультипл. эскорта бригадиром", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.Escort_EnterLevelLimit, new ErrorDesc.Desc("Ур. не достиг {0}, не удалось войти", "u", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.Escort_NoEnoughRobItemWaitLeaveMap, new ErrorDesc.Desc("У вас недостат. свитков грабежа, после воскрешения вы автом. покинете карту эскорта", string.Empty, ErrorDesc.DescType.Tips));
			// Starts PvePet (expedition) entries: pet, diamonds, open state, battle setup,
			// strength, purchases, sweeps, stars.
			errorDescErrorCode_RUS.Add(ErrorCode.PvePet_Not_Exist, new ErrorDesc.Desc("Питомец экспедиции не существует", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.PvePet_Not_Enough_Diamond, new ErrorDesc.Desc("Недостат. алмазов для покупки свитка экспед.", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.PvePet_Not_Open, new ErrorDesc.Desc("Инстанс экспедиции не открыт", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.PvePet_Not_Battle, new ErrorDesc.Desc("В инстансе экспед. не настроен питомец для боя", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.PvePet_Not_Phys, new ErrorDesc.Desc("Недостат. физ. силы инстанса экспед.", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.PvePet_Not_Repeat, new ErrorDesc.Desc("Повторно настроен питомец для боя в инстансе экспед.", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.PvePet_Not_BattleMonster, new ErrorDesc.Desc("В инстансе экспед. не настроены монстры для боя", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.PvePet_Not_Purc_Num, new ErrorDesc.Desc("Недост. кол-во покупок свитков экспед. в инстансе экспед.", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.PvePet_Not_Purc_Diamond, new ErrorDesc.Desc("Недостат. алмазов для покупки свитков экспед. в инстансе экспед.", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.PvePet_Not_Sweep_Pass, new ErrorDesc.Desc("Рейд инстанса экспед. не пройден", string.Empty, ErrorDesc.DescType.Tips));
			// The 3-star requirement for sweeps is written into the text ("3 зв."), not passed as
			// a placeholder.
			errorDescErrorCode_RUS.Add(ErrorCode.PvePet_Not_Sweep_Score, new ErrorDesc.Desc("Рейд инстанса экспед. не достиг 3 зв.", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.PvePet_Not_Sweep_Num, new ErrorDesc.Desc("Недостат. кол-во рейдов инстанса экспед.", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.PvePet_Not_Star, new ErrorDesc.Desc("Недост. кол-во звезд для получ. награды в инстансе экспед.", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.PvePet_Purc_Succ, new ErrorDesc.Desc("Покупка удачна", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.Goblin_LeftNum, new ErrorDesc.Desc("На текущ. карте осталось {0} разбойников, уничтожьте их!", "u", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.Goblin_AllDead, new ErrorDesc.Desc("Разбойники удачно ликвидированы!", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.Goblin_BossDead, new ErrorDesc.Desc("Вождь разбойников удачно ликвидирован!", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.LotteryStarCardCondition, new ErrorDesc.Desc("Вы не удовлетв. условия основной карты гадания", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.LotterySuccessButNoItem, new ErrorDesc.Desc("Беда, в этот раз вы ничего не получили!", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.LotterySuccessGetItem, new ErrorDesc.Desc("Гадание удачно, получ. {0}", "s", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.LotteryGetGold, new ErrorDesc.Desc("{0} связ. золота получены", "u", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.LotteryGetDiamond, new ErrorDesc.Desc("{0} связ. алмазов получены", "u", ErrorDesc.DescType.Tips));
			// Starts the Darkness ("Земля Тьмы") entries: queue, floors, boss, levels, coins,
			// camps, kills, rewards.
			errorDescErrorCode_RUS.Add(ErrorCode.Darkness_EnterCDTime, new ErrorDesc.Desc("Запрос на вход в Землю Тьмы в CD, попробуйте позже", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.Darkness_WaitAllocInQuenen, new ErrorDesc.Desc("Вы уже в списке очереди, ожидайте распределения системы", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.Darkness_JoinSuccess, new ErrorDesc.Desc("Удачно вошли в список очереди входа на {0} этаж, ожидайте распределения системы", "u", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.Darkness_MaxFloor, new ErrorDesc.Desc("Сейчас уже макс. этаж Земли Тьмы", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.Darkness_TargetMapError, new ErrorDesc.Desc("Сейчас можно войти лишь на {0} этаж", "u", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.Darkness_BOSSNotDead, new ErrorDesc.Desc("Перед входом на след. этаж сначала убейте Босса этого этажа", string.Empty, ErrorDesc.DescType.Tips));
			// System_Error_Unknow is placed among the Darkness entries. Its text is simply "system
			// error", and it is a general fallback despite where it sits.
			errorDescErrorCode_RUS.Add(ErrorCode.System_Error_Unknow, new ErrorDesc.Desc("Ошибка системы", string.Empty, ErrorDesc.DescType.Tips));
			// The event days (Tuesday, Thursday, Saturday) are written into the text. A change to
			// the schedule elsewhere leaves this message unchanged until it is edited.
			errorDescErrorCode_RUS.Add(ErrorCode.Darkness_ActivityNoStart, new ErrorDesc.Desc("Событие Силы открывается во Вт, Чт, Сб", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.Darkness_PlayerLevel_Low, new ErrorDesc.Desc("Ур. не достиг {0}, нельзя войти в Землю Тьмы", "u", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.Darkness_AddPebble_AddMax, new ErrorDesc.Desc("Добав. монет Тьмы на сегодня достигло лимита, добав. не удалось", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.Darkness_NextPlayerMore_Wait, new ErrorDesc.Desc("След. место заполнено, ожидайте распределения системы", string.Empty, ErrorDesc.DescType.Tips));
			// "u,u": the floor the player is on, then the queue place. Example: 3 and 7 gives "на
			// 3 этаже, вступить в 7 место карты".
			errorDescErrorCode_RUS.Add(ErrorCode.Darkness_Quenen_Sort_MC, new ErrorDesc.Desc("Вы сейчас находитесь на {0} этаже, вступить в {1} место карты", "u,u", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.Darkness_Not_UseItem, new ErrorDesc.Desc("Этот предмет можно использ. только на Земле Тьмы", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.Darkness_Already_In_Floor, new ErrorDesc.Desc("Вы сейчас уже на {0} этаже", "u", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.Darkness_Transform_Failed_BOSS, new ErrorDesc.Desc("На {0} этаже есть Босс, передача не удалась", "u", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.Darkness_Need_Kill_BOSS, new ErrorDesc.Desc("Чтобы передать нужно убить Босса текущ. этажа", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.Darkness_SelectCamp, new ErrorDesc.Desc("Выберите \"Выбрать силу\"", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.Darkness_SelectCampED, new ErrorDesc.Desc("Вы уже выбирали силу", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.Darkness_JoinCamp, new ErrorDesc.Desc("Удачно вступили в {0}", "s", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.Darkness_KillMonsterMax, new ErrorDesc.Desc("На сегодня кол-во убийств элит. монстров достигло лимита, нельзя получить монеты Тьмы", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.Darkness_KillMonsterNow, new ErrorDesc.Desc("Вы сегодня убили {0} элит, лимит {1}", "u,u", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.Darkness_CurMapMonsterNumber, new ErrorDesc.Desc("На текущ. карте осталось {0} элит. монстра", "u", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.Darkness_PointReward, new ErrorDesc.Desc("Базовая награда ранга {0} (доп. {1})", "u,u", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.Darkness_Not_UseItem_SameFloor, new ErrorDesc.Desc("Нельзя повторно использ. свиток передачи на один и тот же этаж", string.Empty, ErrorDesc.DescType.Tips));
			// Lottery entries start again. This run covers daily limits and free cooldowns for the
			// normal and the destiny draws, as two parallel sets of three.
			errorDescErrorCode_RUS.Add(ErrorCode.LotteryGoldLimitCount, new ErrorDesc.Desc("Сегодн. кол-во Обычных гаданий достигло максимума", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.LotteryGoldFreeRstTime, new ErrorDesc.Desc("Обычное гадание в CD", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.LotteryGoldFreeLimitCount, new ErrorDesc.Desc("Сегодн. кол-во бесплатных Обычных гаданий исчерпано", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.LotteryDiamondLimitCount, new ErrorDesc.Desc("Сегодн. кол-во Гаданий на судьбу достигло максимума", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.LotteryDiamondFreeRstTime, new ErrorDesc.Desc("Бесплатное Гадание на судьбу в CD", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.LotteryDiamondFreeLimitCount, new ErrorDesc.Desc("Сегодн. кол-во бесплатных Гаданий на судьбу исчерпано", string.Empty, ErrorDesc.DescType.Tips));
			// Starts PvpPet territory entries: capture scrolls, pet selection, ownership changes,
			// repeats, protection time, opening hours.
			errorDescErrorCode_RUS.Add(ErrorCode.PvpPet_Reel_Max, new ErrorDesc.Desc("Свитки захвата достигли макс., нельзя купить", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.PvpPet_Not_Enough_Diamond, new ErrorDesc.Desc("Недост. алмазов, нельзя купить свиток захвата", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.PvpPet_Not_Enough_Coin, new ErrorDesc.Desc("Недост. золота, нельзя купить свиток захвата", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.PvpPet_Purc_Reel_Succ, new ErrorDesc.Desc("Свиток захвата куплен", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.PvpPet_No_Battle_Pet, new ErrorDesc.Desc("Выберите питомца", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.PvpPet_No_Reel, new ErrorDesc.Desc("Недост. свитков захвата", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.PvpPet_Have_City_Occupy, new ErrorDesc.Desc("Владелец территории сменился, нажмите на кнопку обновл. в правом углу", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.PvpPet_Have_Repeat, new ErrorDesc.Desc("Повторный выход в бой питомца", string.Empty, ErrorDesc.DescType.Tips));
			// PvpPet_Have_Exist stores "Питомец не существует" (pet does not exist). What the
			// player sees comes from this text, not from the name.
			errorDescErrorCode_RUS.Add(ErrorCode.PvpPet_Have_Exist, new ErrorDesc.Desc("Питомец не существует", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.PvpPet_Have_Occupy, new ErrorDesc.Desc("Питомец уже занимает другую территорию", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.PvpPet_Have_Not_City, new ErrorDesc.Desc("Территория не существует", string.Empty, ErrorDesc.DescType.Tips));
			// "u" is the seconds of protection left before the territory can be captured. Example:
			// with 60 it ends "можно захватить через 60 сек.".
			errorDescErrorCode_RUS.Add(ErrorCode.PvpPet_Have_Proc_Time, new ErrorDesc.Desc("Территория сейчас под защитой, можно захватить через {0} сек.", "u", ErrorDesc.DescType.Tips));
			// The daily opening hours are written into the text as a fixed clock range. They are
			// not passed as arguments, so changing the actual hours means editing this literal
			// too.
			errorDescErrorCode_RUS.Add(ErrorCode.PvpPet_Have_No_Open, new ErrorDesc.Desc("Событие открыв. ежедн. в 10:00-22:00", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.PvpPet_Have_MySelf, new ErrorDesc.Desc("Вы уже заняли эту территорию", string.Empty, ErrorDesc.DescType.Tips));
			// Starts GuildWar entries: bidding ("борьба цен"), domination entry, cannons, guild
			// skills and guild buffs.
			errorDescErrorCode_RUS.Add(ErrorCode.GuildWar_OnlyVicLeader, new ErrorDesc.Desc("Только игроки с должностю замкомандира и выше могут участв. в борьбе цен", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildWar_YourGuildNotIn, new ErrorDesc.Desc("Ваш корпус не в списке борьбы цен", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildWar_CHUJIASuccess, new ErrorDesc.Desc("Цена предложена, тек. цена {0}", "u", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildWar_CHUJIAFailed, new ErrorDesc.Desc("Недост. ресурсов, нельзя предложить цену", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildWar_GuildOneZG, new ErrorDesc.Desc("В борьбе цен можно бороться только за 1 право Господства корпусов", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildWar_JingJiaFailed, new ErrorDesc.Desc("Для текущ. борьбы цен надо {0} ресурсов корпуса", "u", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildWar_JingJiaSuccess, new ErrorDesc.Desc("Борьба цен удалась", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildWar_JingJiaSuccessQD, new ErrorDesc.Desc("Борьба цен удалась, корпус {0} заменен", "s", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildWar_JingJiaKengMore, new ErrorDesc.Desc("Список борьбы цен заполнен", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildWar_OnlyGuildJoin, new ErrorDesc.Desc("Только корпусы могут участв. в Господстве", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildWar_NotInTime, new ErrorDesc.Desc("Не во времени борьбы цен", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildWar_OnlyGuildAdminJoin, new ErrorDesc.Desc("Только элита корпуса и игроки с высшей должностю могут войти в турнир Господства", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildWar_NotStartBattle, new ErrorDesc.Desc("Ваш корпус не в списке сражения", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildWar_CannonInCD, new ErrorDesc.Desc("{0} в CD", "s", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildWar_UseCannonSuccess, new ErrorDesc.Desc("{0} удачно использ.!", "s", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildWar_GuildLeaderResearchSkill, new ErrorDesc.Desc("Только игроки с должносью замкомандира и выше могут исследовать навыки", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildWar_GuildSearchFailed, new ErrorDesc.Desc("Исслед. навыков корпуса не удалось", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildWar_GuildLevelNot, new ErrorDesc.Desc("Недост. ур. корпуса", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildWar_GuildResNot, new ErrorDesc.Desc("Недост. ресурсов корпуса", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildWar_GuildSearchSuccess, new ErrorDesc.Desc("Исслед. навыков корпуса удалось", string.Empty, ErrorDesc.DescType.Tips));
			// The success text also states that the lower-level skill effect was replaced. That
			// outcome is written in the sentence and not worked out here.
			errorDescErrorCode_RUS.Add(ErrorCode.GuildWar_GuildSkillStudySuccess, new ErrorDesc.Desc("Изучение навыка корпуса удалось, эффект навыка низкого ур. сменен", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildWar_GuildSkillStudyFailed, new ErrorDesc.Desc("Изучение навыка корпуса не удалось", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildWar_PrestigeNotEnough, new ErrorDesc.Desc("Недостаточно престижа", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildWar_SelfGuildResEnough, new ErrorDesc.Desc("Недостаточно вклада корпуса", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildWar_GuildSkillNotYanJiu, new ErrorDesc.Desc("Навык текущего ур. не исследован", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildWar_BuyGuildBuffFailed, new ErrorDesc.Desc("Покупка привилегий корпуса не удалась", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildWar_BuyGuildBuffSuccess, new ErrorDesc.Desc("Привилегии корпуса удачно куплены", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildWar_GetGuildBuffFailed, new ErrorDesc.Desc("Получение привилегий корпуса не удалось", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildWar_GetGuildBuffSuccess, new ErrorDesc.Desc("Получение привилегий корпуса удачно", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildWar_GuildBuffAlreadyBuy, new ErrorDesc.Desc("Эти привилегии уже купили", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildWar_GuildBuffNotBuy, new ErrorDesc.Desc("Эти привилегии сегодня никто не купил", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildWar_AlreadyGetGuildBuff, new ErrorDesc.Desc("Вы получали сегодня эти привилегии", string.Empty, ErrorDesc.DescType.Tips));
			// Two GuildHome entries: the target residence is full, and a Chat-routed notice with
			// an "s" guild name in angle brackets for where the player now is.
			errorDescErrorCode_RUS.Add(ErrorCode.GuildHome_PlayerMoreEnterFailed, new ErrorDesc.Desc("Место дислокации целевого корпуса переполнено, не удалось войти", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.GuildHome_PlayerEnter, new ErrorDesc.Desc("Вы находитесь в месте дислокации корпуса <{0}>", "s", ErrorDesc.DescType.Chat));
			errorDescErrorCode_RUS.Add(ErrorCode.CrosBattle_CurMaxMapLine, new ErrorDesc.Desc("Маршрут Межсерверной битвы заполнен", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.CrosBattle_AcHasNotOpen, new ErrorDesc.Desc("Текущее событие не открыто", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.CrosBattle_EnterFailed, new ErrorDesc.Desc("Вход в Межсерверную битву не удался", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.CrosBattle_AllocLineBusy, new ErrorDesc.Desc("Выделение маршрута занято, попробуйте позже", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.CrosBattle_AlreadyCollect, new ErrorDesc.Desc("На тек. этапе вы получали это сокровище, оставьте немного другим товарищам!", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.CrosBattle_AddRecord, new ErrorDesc.Desc("Полученные заслуги: {0}", "u", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.CrosBattle_AlreadyClose, new ErrorDesc.Desc("Межсерверный сервер уже закрыт", string.Empty, ErrorDesc.DescType.Tips));
			// Starts CrosArena (cross-server arena) rooms and matching: empty team, leader-only
			// actions, readiness, room state, invites, timeouts, level, closed, buff.
			errorDescErrorCode_RUS.Add(ErrorCode.CrosArenaTeamNull, new ErrorDesc.Desc("В тек. команде нет участников", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.CrosArenaNotHeader, new ErrorDesc.Desc("Извини! Ты не бригадир, нельзя подобрать", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.CrosArenaNotReady, new ErrorDesc.Desc("Друзья по команде не готовы", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.CrosArenaHourseNull, new ErrorDesc.Desc("Тек. комната не существует", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.CrosArenaPlayerNotOnline, new ErrorDesc.Desc("Тек. игрок не в сети", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.CrosArenaPlayerActiveing, new ErrorDesc.Desc("Тек. игрок сейчас в событии", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.CrosArenaAlreadyStart, new ErrorDesc.Desc("Текущая комната сейчас в игре", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.CrosArenaAlreadyFull, new ErrorDesc.Desc("Текущая комната переполнена", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.CrosArenaRefuse, new ErrorDesc.Desc("Игрок отказался от участия", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.CrosArenaReadyFail, new ErrorDesc.Desc("Игрок не вошел в комнату, нельзя готовиться", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.CrosArenaKickFail, new ErrorDesc.Desc("Извини! Ты не бригадир, нельзя выгнать", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.CrosArenaMatchMateTimeOut, new ErrorDesc.Desc("Время ожидания подбора друзей по команде истекло", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.CrosArenaMatchTeamTimeOut, new ErrorDesc.Desc("Время ожидания подбора противника истекло", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.CrosArenaEnterFailed, new ErrorDesc.Desc("Не удалось войти в Межсер. Арену", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.CrosArenaAlreadyExist, new ErrorDesc.Desc("Вы уже в комнате", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.CrosArenaJoinSucc, new ErrorDesc.Desc("Приглашение оппоненту отправлено", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.CrosArenaAlreadyMatch, new ErrorDesc.Desc("Комната начала подбор", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.CrosArenaAlreadyGame, new ErrorDesc.Desc("Игрок находится в Межсер. Арене", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.CrosArenaMatchIng, new ErrorDesc.Desc("Текущая комната подбирается", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.CrosArenaHasNoMatch, new ErrorDesc.Desc("Текущая комната не подобрана", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.CrosArenaHasCd, new ErrorDesc.Desc("Божеств. пушка в CD", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.CrosArenaHasFull, new ErrorDesc.Desc("На Межсер. Арене слишком много людей, попробуйте позже", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.CrosArenaHasClose, new ErrorDesc.Desc("Межсерверная Арена закрыта", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.CrosArenaLevelNotEnougth, new ErrorDesc.Desc("Недост. ур. приглашенного игрока", string.Empty, ErrorDesc.DescType.Tips));
			// One "s" names the buff the player gathered. Example: with X it reads "Неплохо! Вы
			// получили Бафф X".
			errorDescErrorCode_RUS.Add(ErrorCode.CrosArenaGatherBuff, new ErrorDesc.Desc("Неплохо! Вы получили Бафф {0}", "s", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.MiscSysHasNotSign, new ErrorDesc.Desc("Уже отметились", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.MiscSysHasNotCoin, new ErrorDesc.Desc("Недостат. алмазов для отметки задним числом", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.MiscSysHasNotExist, new ErrorDesc.Desc("Награда общего посещ. не существует", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.MiscSysHasNotEougth, new ErrorDesc.Desc("Недостат. кол-во общих посещений", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.MiscSysHasGetReward, new ErrorDesc.Desc("Общее посещ. уже получено", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.MiscSysOnlineHasGetReward, new ErrorDesc.Desc("Награда онлайн уже получена", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.MiscSysOnlineNotEnough, new ErrorDesc.Desc("Недостат. времени, нельзя получ.", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.PlayerLevelRewardNotEnoughLevel, new ErrorDesc.Desc("Уровень недост., нельзя получ. Подарок ур.", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.PlayerLevelRewardHadReward, new ErrorDesc.Desc("Уже получали награду этой категории", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.AngelInvestmentBuy_OutOfTime, new ErrorDesc.Desc("Событие покупки Инвестиций Ангела завершилось", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.AngelInvestmentBuy_Exist, new ErrorDesc.Desc("Уже куплено", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.AngelInvestmentGet_NotExist, new ErrorDesc.Desc("Еще не купили эти инвестиции", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.AngelInvestmentGet_NextDay, new ErrorDesc.Desc("Сегодня уже получ. эту инвестицию", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.AngelInvestmentGet_OutOfNumber, new ErrorDesc.Desc("Эти инвестиции получены", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.SevenDayMission_NotCompletion, new ErrorDesc.Desc("Эта миссия пока не окончена", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.SevenDayMission_IsFinish, new ErrorDesc.Desc("Эта миссия завершена", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.LotteryForTower_NotEnoughMoney, new ErrorDesc.Desc("У вас недостаточно несвяз. алмазов", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.CnText4BossWaring, new ErrorDesc.Desc("Вождь иного мира начал вторжение, воины, сражайтесь во имя славы!", string.Empty, ErrorDesc.DescType.Chat));
			// One "s" in angle brackets for the lucky player. The item name inside escaped quotes
			// is fixed text.
			errorDescErrorCode_RUS.Add(ErrorCode.CnText4BossLuckerNotice, new ErrorDesc.Desc("Счастливчик: во время битвы с вождем иного мира воин <{0}> случайно подобрал \"Падающий предмет Пустоты\".", "s", ErrorDesc.DescType.Chat));
			errorDescErrorCode_RUS.Add(ErrorCode.CnText4BossDoingNotice, new ErrorDesc.Desc("Битва с вождем иного мира идет, воины, сражайтесь во имя славы!", string.Empty, ErrorDesc.DescType.Chat));
			errorDescErrorCode_RUS.Add(ErrorCode.CnText4BossTopOneNotice, new ErrorDesc.Desc("Игрок, занявший 1 место: Воин <{0}> внес огромный вклад в борьбу с вождем иного мира, получает награду - \"Сундук Короля Пустоты\".", "s", ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.CnText4BossSuccEndNotice, new ErrorDesc.Desc("Воины, вы отразили атаку вождя иного мира, мир возобновил спокойствие.", string.Empty, ErrorDesc.DescType.Chat));
			errorDescErrorCode_RUS.Add(ErrorCode.CnText4BossFailEndNotice, new ErrorDesc.Desc("В Искаженной Пустоте произошли перемены, вождь иного мира временно отступил, мир восстановил спокойствие.", string.Empty, ErrorDesc.DescType.Chat));
			errorDescErrorCode_RUS.Add(ErrorCode.CnText4BossScheduleEndNotice, new ErrorDesc.Desc("Воины, вы отбросили вождя иного мира, через 30 сек. здесь появится более сильный вождь иного мира, приготовьтесь.", string.Empty, ErrorDesc.DescType.Chat));
			errorDescErrorCode_RUS.Add(ErrorCode.CnText4BossFiveMinuteNotice, new ErrorDesc.Desc("Вождь иного мира вторгнется через 5 мин., приготовьтесь принять бой, воины!", string.Empty, ErrorDesc.DescType.Chat));
			errorDescErrorCode_RUS.Add(ErrorCode.CnText4BossOneMinuteNotice, new ErrorDesc.Desc("Вождь иного мира вторгнется через 1 мин., приготовьтесь принять бой, воины!", string.Empty, ErrorDesc.DescType.Chat));
			errorDescErrorCode_RUS.Add(ErrorCode.CnText4BossEndNotice, new ErrorDesc.Desc("Событие Вторжения вождя иного мира окончено, карта закроется через 1 мин.", string.Empty, ErrorDesc.DescType.Chat));
			// Starts the CnTextGoblin notices. The "3 мин." delay before the locations are
			// revealed is fixed in the text.
			errorDescErrorCode_RUS.Add(ErrorCode.CnTextGoblinWarningNotice, new ErrorDesc.Desc("Говорят, по всему миру обнар. следы разбойников карты сокровищ, через 3 мин. их местонахожд. будет раскрыто!", string.Empty, ErrorDesc.DescType.Chat));
			errorDescErrorCode_RUS.Add(ErrorCode.CnTextGoblinBeginNotice1, new ErrorDesc.Desc("По слухам, в <{0}> отыскали следы разбойников, уничтожь их и забери их карту сокровищ.", "s", ErrorDesc.DescType.Chat));
			errorDescErrorCode_RUS.Add(ErrorCode.CnTextGoblinBeginNotice2, new ErrorDesc.Desc("По слухам, в <{0}> и <{1}> отыскали следы разбойников, уничтожь их и забери их карту сокровищ.", "s,s", ErrorDesc.DescType.Chat));
			errorDescErrorCode_RUS.Add(ErrorCode.CnTextGoblinBeginNotice3, new ErrorDesc.Desc("По слухам, в <{0}>, <{1}> и <{2}> отыскали следы разбойников, уничтожь их и забери их карту сокровищ.", "s,s,s", ErrorDesc.DescType.Chat));
			errorDescErrorCode_RUS.Add(ErrorCode.CnTextGoblinBeginNotice4, new ErrorDesc.Desc("По слухам, в <{0}>, <{1}>, <{2}> и <{3}> отыскали следы разбойников, уничтожь их и забери их карту сокровищ.", "s,s,s,s", ErrorDesc.DescType.Chat));
			errorDescErrorCode_RUS.Add(ErrorCode.CnTextGoblinInProcessNotice1, new ErrorDesc.Desc("Проводится событие карты сокровищ разбойников, разбойники появились в <{0}>.", "s", ErrorDesc.DescType.Chat));
			errorDescErrorCode_RUS.Add(ErrorCode.CnTextGoblinInProcessNotice2, new ErrorDesc.Desc("Проводится событие карты сокровищ разбойников, разбойники появились в <{0}> <{1}>.", "s,s", ErrorDesc.DescType.Chat));
			errorDescErrorCode_RUS.Add(ErrorCode.CnTextGoblinInProcessNotice3, new ErrorDesc.Desc("Проводится событие карты сокровищ разбойников, разбойники появились в <{0}> <{1}> <{2}>.", "s,s,s", ErrorDesc.DescType.Chat));
			errorDescErrorCode_RUS.Add(ErrorCode.CnTextGoblinInProcessNotice4, new ErrorDesc.Desc("Проводится событие карты сокровищ разбойников, разбойники появились в <{0}> <{1}> <{2}> и <{3}>.", "s,s,s,s", ErrorDesc.DescType.Chat));
			errorDescErrorCode_RUS.Add(ErrorCode.CnTextGoblinEndNotice, new ErrorDesc.Desc("Следы разбойников исчезли, событие карты сокровищ разбойников завершилось!", string.Empty, ErrorDesc.DescType.Chat));
			errorDescErrorCode_RUS.Add(ErrorCode.CnTextGoblinBossNotice, new ErrorDesc.Desc("Главарь разбойников уже появился!!! Победи их и получи \"Ящик с золотой картой сокровищ\"!!!", string.Empty, ErrorDesc.DescType.Chat));
			errorDescErrorCode_RUS.Add(ErrorCode.CnTextCompanion1, new ErrorDesc.Desc("Эффект баффа партнеров по духу 1 ур.: [00ff00]здоровье+3%[-]", string.Empty, ErrorDesc.DescType.Chat));
			errorDescErrorCode_RUS.Add(ErrorCode.CnTextCompanion2, new ErrorDesc.Desc("Эффект баффа партнеров по духу 2 ур.: [00ff00]здоровье, физ. защита и маг. защита+3%[-]", string.Empty, ErrorDesc.DescType.Chat));
			errorDescErrorCode_RUS.Add(ErrorCode.CnTextCompanion3, new ErrorDesc.Desc("Эффект баффа партнеров по духу 3 ур.: [00ff00]здоровье, физ. защита, маг. защита, свящ. урон, физ. урон, урон тени, урон элемента+3%[-]", string.Empty, ErrorDesc.DescType.Chat));
			// The type list "u,s" pairs {0} with a question number and {1} with a text choice.
			// Letters follow placeholder order, so any change must keep number first and choice
			// second.
			errorDescErrorCode_RUS.Add(ErrorCode.CnTextAnswerPlayResult, new ErrorDesc.Desc("Таинственный человек, вопрос {0}, выбор {1}.", "u,s", ErrorDesc.DescType.Chat));
			errorDescErrorCode_RUS.Add(ErrorCode.CnTextAnswerRewardFirst, new ErrorDesc.Desc("Поздравляем, вы стали королем этого тура \"Счастливой Викторины\", получили 3-крат. доп. прибыль, {0} доп. опыта и {1} золота", "u,u", ErrorDesc.DescType.Chat));
			errorDescErrorCode_RUS.Add(ErrorCode.CnTextAnswerRewardLucky, new ErrorDesc.Desc("Поздравляем, вы были избраны счастливчиком этого тура \"Счастливой Викторины\", получили 2-крат. доп. прибыль, {0} доп. опыта и {1} золота", "u,u", ErrorDesc.DescType.Chat));
			errorDescErrorCode_RUS.Add(ErrorCode.CnTextAnswerPlayNoStart, new ErrorDesc.Desc("Счастливая викторина окончена", string.Empty, ErrorDesc.DescType.Chat));
			// "s,s": the warrior's name, then the field boss's name, each in angle brackets.
			// Example: W and B gives "Воин <W> отразил атаку Полевого вождя <B>...".
			errorDescErrorCode_RUS.Add(ErrorCode.CnTextWildBossDead, new ErrorDesc.Desc("Воин <{0}> отразил атаку Полевого вождя <{1}>, получил много богатства!", "s,s", ErrorDesc.DescType.Chat));
			// The remaining Cn entries go back to Tips: the rename item hint, then the wing
			// entries for max level, gold and activation.
			errorDescErrorCode_RUS.Add(ErrorCode.CnReuseReNameItem, new ErrorDesc.Desc("Вы использ. предмет для изменения ника. Измените ник во время входа!", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.CnWingLevelLimit, new ErrorDesc.Desc("Ур. крыльев достиг макс., нельзя больше повышать!", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.CnWingRiseNeedGold, new ErrorDesc.Desc("Недостаточно золота для повыш. крыльев, нельзя повысить!", string.Empty, ErrorDesc.DescType.Tips));
			errorDescErrorCode_RUS.Add(ErrorCode.CnWingNotOk, new ErrorDesc.Desc("Крылья не активированы!", string.Empty, ErrorDesc.DescType.Tips));
			// The last entry added. Nothing runs after it, so a new code added at the end of the
			// method becomes the final Add call, with nothing else to update in this method.
			errorDescErrorCode_RUS.Add(ErrorCode.CnHolidayActiveNotBeenTime, new ErrorDesc.Desc("Время события не пришло", string.Empty, ErrorDesc.DescType.Tips));
		}
	}
}
