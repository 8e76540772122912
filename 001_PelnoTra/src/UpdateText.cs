/*
 * Supplies the status, error, prompt and button texts shown while the client checks, downloads,
 * unzips and verifies resources, each in one of eight languages. Every public static property
 * reads Localize.language again on each access and returns a literal chosen by a switch, so this
 * class holds no state and a language change takes effect on the next read. Callers only need
 * Localize.language to be set before reading. LanguageType.None, or any value that no case
 * matches, gives string.Empty rather than null, so a result can go straight into concatenation,
 * string.Format or a label.
 */
using UnityEngine;
using System;
using Database;

/// <summary>
/// A static class with no fields and no constructor: each property below has the same shape, a
/// switch over Localize.language that assigns one literal and returns it. To add a language, add a
/// case to every property; a property that lacks the case will return string.Empty for that
/// language without any error.
/// </summary>
public static class UpdateText
{

	#region resourceUpdate

	//状态

	//初始化资源
	public static string STATE_CHECK_RES {
		// tmpstr starts as string.Empty, so a language value with no matching case falls through
		// the switch and returns empty text. For example, TW matches its case and returns 初始化資源,
		// while None returns the empty string.
		get {
			var tmpstr = string.Empty;
			// The switch runs on every read, so the returned text follows whatever
			// Localize.language holds at that moment; switching the language mid-update changes
			// the next label refresh with no other step.
			switch (Localize.language) {
			case LanguageType.CN:
				tmpstr = "初始化资源";
				break;
			case LanguageType.TW:
				tmpstr = "初始化資源"; 
				break;
			case LanguageType.KR:
				tmpstr = "리소스 초기화";
				break;
			case LanguageType.English:
				// The English literals in this class end with a trailing space. If a caller
				// compares the result with another string or measures its length, trim it first or
				// the space will count.
				tmpstr = "Initializing Resources ";
				break;
			case LanguageType.JP:
				tmpstr = "データ更新";
				break;	
			case LanguageType.RU:
				tmpstr = "Инициализация ресурсов";
				break;
			case LanguageType.TH:
				tmpstr = "เริ่มต้นค่าทรัพยฯ";
				break;
			case LanguageType.VN:
				// VN returns the same English literal as the English case, trailing space
				// included, so any change to the English wording has to be copied here to keep the
				// two the same.
				tmpstr = "Initializing Resources ";
				break;
			case LanguageType.None:
				tmpstr = string.Empty;
				break;
			}
			return tmpstr;
		}
	}

	//更新客户端
	public static string STATE_UPDATE_APP {
		// Text for the client-update stage, chosen per language in the same way as the other state
		// labels; only the text differs.
		get {
			var tmpstr = string.Empty;
			switch (Localize.language) {
			case LanguageType.CN:
				tmpstr = "更新客户端";
				break;
			case LanguageType.TW:
				tmpstr = "更新用戶端"; 
				break;
			case LanguageType.KR:
				tmpstr = "클라이언트 업데이트";
				break;
			case LanguageType.English:
				tmpstr = "Updating Game Client ";
				break;
			case LanguageType.JP:
				tmpstr = "データ更新中";
				break;
			case LanguageType.RU:
				tmpstr = "Обновить приложение";
				break;
			case LanguageType.TH:
				tmpstr = "อัพเดตไคลเอ็นท์";
				break;
			case LanguageType.VN:
				tmpstr = "Updating Game Client ";
				break;
			case LanguageType.None:
				tmpstr = string.Empty;
				break;
			}
			return tmpstr;
		}
	}

	//更新基础资源
	public static string STATE_DOWNLOAD_BASE_RES {
		get {
			var tmpstr = string.Empty;
			// Text for the base-resource download stage. It uses the same fallback as every other
			// property: empty text for None or for a language with no case.
			switch (Localize.language) {
			case LanguageType.CN:
				tmpstr = "更新基础资源";
				break;
			case LanguageType.TW:
				tmpstr = "更新基礎資源"; 
				break;
			case LanguageType.KR:
				tmpstr = "기본 리소스 업데이트";
				break;
			case LanguageType.English:
				tmpstr = "Updating Basic Resources ";
				break;
			case LanguageType.JP:
				tmpstr = "基本データ更新中";
				break;
			case LanguageType.RU:
				tmpstr = "Обнов. базовые ресурсы";
				break;
			case LanguageType.TH:
				tmpstr = "อัพเดตทรัพยฯพื้นฐาน";
				break;
			case LanguageType.VN:
				tmpstr = "Updating Basic Resources ";
				break;
			case LanguageType.None:
				tmpstr = string.Empty;
				break;
			}
			return tmpstr;
		}
	}

	//资源释放中
	public static string STATE_UNZIP_RES {
		// Text for the stage where downloaded resources are unpacked. The matching failure text is
		// RET_FAIL_UNZIP_RES_FILE, and the related error text is
		// common_ResourcesTransition_Message2.
		get {
			var tmpstr = string.Empty;
			switch (Localize.language) {
			case LanguageType.CN:
				tmpstr = "资源释放中";
				break;
			case LanguageType.TW:
				tmpstr = "資源釋放中"; 
				break;
			case LanguageType.KR:
				tmpstr = "리소스 압축 해제 중";
				break;
			case LanguageType.English:
				tmpstr = "Releasing Resources ";
				break;
			case LanguageType.JP:
				tmpstr = "データインストール中";
				break;
			case LanguageType.RU:
				tmpstr = "Ресурсы выпускаются";
				break;
			case LanguageType.TH:
				tmpstr = "กำลังปล่อยทรัพยฯ";
				break;
			case LanguageType.VN:
				tmpstr = "Releasing Resources ";
				break;
			case LanguageType.None:
				tmpstr = string.Empty;
				break;
			}
			return tmpstr;
		}
	}

	//下载补丁资源
	public static string STATE_DOWNLOAD_PATCH_RES {
		// Text for the patch-download stage. Its JP literal is the same as the JP literal in
		// STATE_REPAIR_DOWNLOAD, so for JP users the two stages look the same on screen.
		get {
			var tmpstr = string.Empty;
			switch (Localize.language) {
			case LanguageType.CN:
				tmpstr = "下载补丁资源";
				break;
			case LanguageType.TW:
				tmpstr = "下載補丁資源"; 
				break;
			case LanguageType.KR:
				tmpstr = "리소스 패치 다운로드";
				break;
			case LanguageType.English:
				tmpstr = "Downloading Patch Resources ";
				break;
			case LanguageType.JP:
				tmpstr = "データダウンロード中";
				break;
			case LanguageType.RU:
				tmpstr = "Скачать ресурсы патча";
				break;
			case LanguageType.TH:
				tmpstr = "ดาวน์โหลดทรัพยฯปะ";
				break;
			case LanguageType.VN:
				tmpstr = "Downloading Patch Resources ";
				break;
			case LanguageType.None:
				tmpstr = string.Empty;
				break;
			}
			return tmpstr;
		}
	}

	//资源校验
	public static string STATE_VALIDATE_RES {
		// Text for the resource verification stage. The JP literal ends with a full stop, but most
		// other JP status literals have none, so strings built from these show that difference.
		get {
			var tmpstr = string.Empty;
			switch (Localize.language) {
			case LanguageType.CN:
				tmpstr = "资源校验";
				break;
			case LanguageType.TW:
				tmpstr = "資源校驗"; 
				break;
			case LanguageType.KR:
				tmpstr = "리소스 검사";
				break;
			case LanguageType.English:
				tmpstr = "Verifying Resources ";
				break;
			case LanguageType.JP:
				tmpstr = "データチェック中。";
				break;
			case LanguageType.RU:
				tmpstr = "Проверка ресурсов";
				break;
			case LanguageType.TH:
				tmpstr = "ตรวจเช็คทรัพยฯ";
				break;
			case LanguageType.VN:
				tmpstr = "Verifying Resources ";
				break;
			case LanguageType.None:
				tmpstr = string.Empty;
				break;
			}
			return tmpstr;
		}
	}

	//下载资源中
	public static string STATE_REPAIR_DOWNLOAD {
		// Text for the stage that downloads resources again. Other languages keep it separate from
		// the patch-download label; only the JP value overlaps with it.
		get {
			var tmpstr = string.Empty;
			switch (Localize.language) {
			case LanguageType.CN:
				tmpstr = "下载资源中";
				break;
			case LanguageType.TW:
				tmpstr = "下載資源中"; 
				break;
			case LanguageType.KR:
				tmpstr = "리소스 다운로드 중";
				break;
			case LanguageType.English:
				tmpstr = "Downloading Resources ";
				break;
			case LanguageType.JP:
				tmpstr = "データダウンロード中";
				break;
			case LanguageType.RU:
				tmpstr = "Идет скачивание ресурсов";
				break;
			case LanguageType.TH:
				tmpstr = "กำหลังดาวน์โหลดทรัพยฯ";
				break;
			case LanguageType.VN:
				tmpstr = "Downloading Resources ";
				break;
			case LanguageType.None:
				tmpstr = string.Empty;
				break;
			}
			return tmpstr;
		}
	}

	//载入中
	public static string STATE_UPDATE_FINISH {
		// Text for the final loading stage. The English and VN literals contain a single ellipsis
		// character followed by a space, not three dots, which matters if code searches for or
		// trims that text.
		get {
			var tmpstr = string.Empty;
			switch (Localize.language) {
			case LanguageType.CN:
				tmpstr = "载入中";
				break;
			case LanguageType.TW:
				tmpstr = "載入中"; 
				break;
			case LanguageType.KR:
				tmpstr = "로딩 중";
				break;
			case LanguageType.English:
				tmpstr = "Loading… ";
				break;
			case LanguageType.JP:
				tmpstr = "ダウンロード中";
				break;
			case LanguageType.RU:
				tmpstr = "Идет загрузка";
				break;
			case LanguageType.TH:
				tmpstr = "กำลังโหลด";
				break;
			case LanguageType.VN:
				tmpstr = "Loading… ";
				break;
			case LanguageType.None:
				tmpstr = string.Empty;
				break;
			}
			return tmpstr;
		}
	}

	//更新失败
	public static string RET_FAIL {
		// A general update-failure heading. The RET_FAIL_ properties that follow give more
		// detailed reasons.
		get {
			var tmpstr = string.Empty;
			switch (Localize.language) {
			case LanguageType.CN:
				tmpstr = "更新失败";
				break;
			case LanguageType.TW:
				tmpstr = "更新失敗"; 
				break;
			case LanguageType.KR:
				tmpstr = "업데이트 실패";
				break;
			case LanguageType.English:
				tmpstr = "Update Fails ";
				break;
			case LanguageType.JP:
				tmpstr = "更新失敗";
				break;
			case LanguageType.RU:
				tmpstr = "Обновление не удалось";
				break;
			case LanguageType.TH:
				tmpstr = "อัพเดตล้มเหลว";
				break;
			case LanguageType.VN:
				tmpstr = "Update Fails ";
				break;
			case LanguageType.None:
				tmpstr = string.Empty;
				break;
			}
			return tmpstr;
		}
	}

	//本地localXml文件损坏，或者文件不存在
	public static string RET_FAIL_DOWNLOAD_LOCAL_XML {
		// Failure text for a local XML file that is damaged or missing. It differs from
		// RET_FAIL_LOCAL_XML_NOT_EXIST, which covers only the missing case.
		get {
			var tmpstr = string.Empty;
			switch (Localize.language) {
			case LanguageType.CN:
				// The token localXml stays untranslated inside every language's literal, so
				// renaming that token means editing every case.
				tmpstr = "本地localXml文件损坏，或者文件不存在";
				break;
			case LanguageType.TW:
				tmpstr = "本地localXml檔損壞，或者檔不存在";
				break;
			case LanguageType.KR:
				tmpstr = "localXml문서가 손상되었거나 문서가 존재하지 않습니다.";
				break;
			case LanguageType.English:
				tmpstr = "Local localXml Files Are Damaged Or Do Not Exist ";
				break;
			case LanguageType.JP:
				tmpstr = "localXmlファイルが破損している又は見つかりません。";
				break;
			case LanguageType.RU:
				tmpstr = "Местный файл localXml поврежден или не существует";
				break;
			case LanguageType.TH:
				tmpstr = "ไฟล์localXmlเฉพาะที่เสีย หรือไม่มีไฟล์อยู่";
				break;
			case LanguageType.VN:
				tmpstr = "Local localXml Files Are Damaged Or Do Not Exist ";
				break;
			case LanguageType.None:
				tmpstr = string.Empty;
				break;
			}
			return tmpstr;
		}
	}

	//下载remote文件失败
	public static string RET_FAIL_DOWNLOAD_RES_XML {
		// Failure text for downloading the remote file. The untranslated word remote is embedded
		// in each language in the same way.
		get {
			var tmpstr = string.Empty;
			switch (Localize.language) {
			case LanguageType.CN:
				tmpstr = "下载remote文件失败";
				break;
			case LanguageType.TW:
				tmpstr = "下載remote檔失敗";
				break;
			case LanguageType.KR:
				tmpstr = "remote 문서 다운로드 실패";
				break;
			case LanguageType.English:
				tmpstr = "Downloading remote Files Failed ";
				break;
			case LanguageType.JP:
				tmpstr = "remoteファイルダウンロード失敗";
				break;
			case LanguageType.RU:
				tmpstr = "Скачивание файла remote не удалось";
				break;
			case LanguageType.TH:
				tmpstr = "ดาวน์โหลดไฟล์remoteล้มเหลว";
				break;
			case LanguageType.VN:
				tmpstr = "Downloading remote Files Failed ";
				break;
			case LanguageType.None:
				tmpstr = string.Empty;
				break;
			}
			return tmpstr;
		}
	}

	//remote文件保存路径出错
	public static string RET_FAIL_RES_XML_PATH_ERROR {
		// Failure text for a bad save path for the remote file. The English and VN wording speaks
		// of saving failing, while the CN text speaks of the path.
		get {
			var tmpstr = string.Empty;
			switch (Localize.language) {
			case LanguageType.CN:
				tmpstr = "remote文件保存路径出错";
				break;
			case LanguageType.TW:
				tmpstr = "remote檔保存路徑出錯";
				break;
			case LanguageType.KR:
				tmpstr = "remote문서 저장 경로에 이상이 생겼습니다.";
				break;
			case LanguageType.English:
				tmpstr = "Saving remote Files Failed ";
				break;
			case LanguageType.JP:
				tmpstr = "remoteファイル保存エラー";
				break;
			case LanguageType.RU:
				tmpstr = "Ошибка маршрута хранения файла remote";
				break;
			case LanguageType.TH:
				tmpstr = "เส้นทางบันทึกไฟล์remoteผิดพลาด";
				break;
			case LanguageType.VN:
				tmpstr = "Saving remote Files Failed ";
				break;
			case LanguageType.None:
				tmpstr = string.Empty;
				break;
			}
			return tmpstr;
		}
	}

	//下载map文件失败
	public static string RET_FAIL_DOWNLOAD_MAP_FILE {
		// Failure text for downloading the map file. RET_FAIL_PARSE_MAP_FILE covers a map file
		// that downloaded but could not be parsed.
		get {
			var tmpstr = string.Empty;
			switch (Localize.language) {
			case LanguageType.CN:
				tmpstr = "下载map文件失败";
				break;
			case LanguageType.TW:
				tmpstr = "下載map檔失敗";
				break;
			case LanguageType.KR:
				tmpstr = "map문서 다운로드 실패";
				break;
			case LanguageType.English:
				tmpstr = "Downloading map Files Failed ";
				break;
			case LanguageType.JP:
				tmpstr = "mapファイルダウンロード失敗";
				break;
			case LanguageType.RU:
				tmpstr = "Скачивание файла map не удалось";
				break;
			case LanguageType.TH:
				tmpstr = "ดาวน์โหลดไฟล์mapล้มเหลว";
				break;
			case LanguageType.VN:
				tmpstr = "Downloading map Files Failed ";
				break;
			case LanguageType.None:
				tmpstr = string.Empty;
				break;
			}
			return tmpstr;
		}
	}

	//网络不稳定或已断开，请检查网络后重试！
	public static string RET_FAIL_MAP_MD5_ERROR {
		// Despite the hash-related name, this returns a network-instability message that asks the
		// user to check the connection and retry. In every language it is identical to
		// RET_FAIL_RES_FILE_MD5_ERROR.
		get {
			var tmpstr = string.Empty;
			switch (Localize.language) {
			case LanguageType.CN:
				tmpstr = "网络不稳定或已断开，请检查网络后重试！";
				break;
			case LanguageType.TW:
				tmpstr = "網路不穩定或已斷開，請檢查網路後重試！";
				break;
			case LanguageType.KR:
				tmpstr = "네크워크가 불안하거나 이미 끊겼습니다. 확인 후 다시 시도해주세요.";
				break;
			case LanguageType.English:
				tmpstr = "Network Is Unstable Or Disconnects. Please Try Again. ";
				break;
			case LanguageType.JP:
				tmpstr = "ネットワークエラー。再度接続してください。";
				break;
			case LanguageType.RU:
				tmpstr = "Соединение нестабильно или прервано, проверьте Интернет-соединение!";
				break;
			case LanguageType.TH:
				tmpstr = "เน็ตไม่เสถียรหรือตัดขาด กรุณาลองใหม่หลังตรวจเน็ต!";
				break;
			case LanguageType.VN:
				tmpstr = "Network Is Unstable Or Disconnects. Please Try Again. ";
				break;
			case LanguageType.None:
				tmpstr = string.Empty;
				break;
			}
			return tmpstr;
		}
	}

	//本地localXml不存在
	public static string RET_FAIL_LOCAL_XML_NOT_EXIST {
		// Failure text for a local XML file that does not exist. The CN and TW literals are the
		// same string.
		get {
			var tmpstr = string.Empty;
			switch (Localize.language) {
			case LanguageType.CN:
				tmpstr = "本地localXml不存在";
				break;
			case LanguageType.TW:
				tmpstr = "本地localXml不存在";
				break;
			case LanguageType.KR:
				tmpstr = "localXml이 없습니다.";
				break;
			case LanguageType.English:
				tmpstr = "Local localXml Does Not Exist ";
				break;
			case LanguageType.JP:
				tmpstr = "ローカルlocalXmlが存在しません。";
				break;
			case LanguageType.RU:
				tmpstr = "Местный файл localXml не существует";
				break;
			case LanguageType.TH:
				tmpstr = "localXmlท้องถิ่นไม่มีอยู่";
				break;
			case LanguageType.VN:
				tmpstr = "Local localXml Does Not Exist ";
				break;
			case LanguageType.None:
				tmpstr = string.Empty;
				break;
			}
			return tmpstr;
		}
	}

	//remote文件不存在
	public static string RET_FAIL_RES_FILE_NOT_EXIST {
		// Failure text for a remote file that does not exist. It follows the same
		// untranslated-token pattern as the other remote texts.
		get {
			var tmpstr = string.Empty;
			switch (Localize.language) {
			case LanguageType.CN:
				tmpstr = "remote文件不存在";
				break;
			case LanguageType.TW:
				tmpstr = "remote檔不存在";
				break;
			case LanguageType.KR:
				tmpstr = "remote문서가 존재하지 않습니다.";
				break;
			case LanguageType.English:
				tmpstr = "remote Files Do Not Exist ";
				break;
			case LanguageType.JP:
				tmpstr = "remoteファイルが存在しません。";
				break;
			case LanguageType.RU:
				tmpstr = "Файл remote не существует";
				break;
			case LanguageType.TH:
				tmpstr = "ไฟล์remoteไม่มีอยู่";
				break;
			case LanguageType.VN:
				tmpstr = "remote Files Do Not Exist ";
				break;
			case LanguageType.None:
				tmpstr = string.Empty;
				break;
			}
			return tmpstr;
		}
	}

	//网络不稳定或已断开，请检查网络后重试！
	public static string RET_FAIL_RES_FILE_MD5_ERROR {
		// Returns exactly the same literal for each language as RET_FAIL_MAP_MD5_ERROR. A change
		// to one will not reach the other unless both are edited.
		get {
			var tmpstr = string.Empty;
			switch (Localize.language) {
			case LanguageType.CN:
				tmpstr = "网络不稳定或已断开，请检查网络后重试！";
				break;
			case LanguageType.TW:
				tmpstr = "網路不穩定或已斷開，請檢查網路後重試！";
				break;
			case LanguageType.KR:
				tmpstr = "네크워크가 불안하거나 이미 끊겼습니다. 확인 후 다시 시도해주세요.";
				break;
			case LanguageType.English:
				tmpstr = "Network Is Unstable Or Disconnects. Please Try Again. ";
				break;
			case LanguageType.JP:
				tmpstr = "ネットワークエラー。再度接続してください。";
				break;
			case LanguageType.RU:
				tmpstr = "Соединение нестабильно или прервано, проверьте Интернет-соединение!";
				break;
			case LanguageType.TH:
				tmpstr = "เน็ตไม่เสถียรหรือตัดขาด กรุณาลองใหม่หลังตรวจเน็ต!";
				break;
			case LanguageType.VN:
				tmpstr = "Network Is Unstable Or Disconnects. Please Try Again. ";
				break;
			case LanguageType.None:
				tmpstr = string.Empty;
				break;
			}
			return tmpstr;
		}
	}

	//map文件解析失败
	public static string RET_FAIL_PARSE_MAP_FILE {
		// Failure text for parsing the map file. The English and VN text says resources rather
		// than files.
		get {
			var tmpstr = string.Empty;
			switch (Localize.language) {
			case LanguageType.CN:
				tmpstr = "map文件解析失败";
				break;
			case LanguageType.TW:
				tmpstr = "map檔解析失敗";
				break;
			case LanguageType.KR:
				tmpstr = "map문서 분석 실패";
				break;
			case LanguageType.English:
				tmpstr = "Analyzing map Resources Failed ";
				break;
			case LanguageType.JP:
				tmpstr = "mapファイル解析失敗";
				break;
			case LanguageType.RU:
				tmpstr = "Анализ файла map не удался";
				break;
			case LanguageType.TH:
				tmpstr = "แยกไฟล์mapล้มเหลว";
				break;
			case LanguageType.VN:
				tmpstr = "Analyzing map Resources Failed ";
				break;
			case LanguageType.None:
				tmpstr = string.Empty;
				break;
			}
			return tmpstr;
		}
	}

	//资源解压失败
	public static string RET_FAIL_UNZIP_RES_FILE {
		// Failure text for unpacking resources. It pairs with the STATE_UNZIP_RES stage label.
		get {
			var tmpstr = string.Empty;
			switch (Localize.language) {
			case LanguageType.CN:
				tmpstr = "资源解压失败";
				break;
			case LanguageType.TW:
				tmpstr = "資源解壓失敗";
				break;
			case LanguageType.KR:
				tmpstr = "데이터 압축 해제 실패";
				break;
			case LanguageType.English:
				tmpstr = "Unzipping Resources Failed ";
				break;
			case LanguageType.JP:
				tmpstr = "データ解凍失敗";
				break;
			case LanguageType.RU:
				tmpstr = "Распаковка ресурсов не удалась";
				break;
			case LanguageType.TH:
				tmpstr = "แตกทรัพยฯล้มเหลว";
				break;
			case LanguageType.VN:
				tmpstr = "Unzipping Resources Failed ";
				break;
			case LanguageType.None:
				tmpstr = string.Empty;
				break;
			}
			return tmpstr;
		}
	}

	//localXml解析失败
	public static string RET_FAIL_PARSE_LOCAL_XML_FILE {
		// Failure text for parsing the local XML file. The CN and JP literals are the same string.
		get {
			var tmpstr = string.Empty;
			switch (Localize.language) {
			case LanguageType.CN:
				tmpstr = "localXml解析失败";
				break;
			case LanguageType.TW:
				tmpstr = "localXml解析失敗";
				break;
			case LanguageType.KR:
				tmpstr = "localXml 분석 실패";
				break;
			case LanguageType.English:
				tmpstr = "Analyzing localXml Failed ";
				break;
			case LanguageType.JP:
				tmpstr = "localXml解析失敗";
				break;
			case LanguageType.RU:
				tmpstr = "Ошибка анализа localXml";
				break;
			case LanguageType.TH:
				tmpstr = "แยกlocalXmlล้มเหลว";
				break;
			case LanguageType.VN:
				tmpstr = "Analyzing localXml Failed ";
				break;
			case LanguageType.None:
				tmpstr = string.Empty;
				break;
			}
			return tmpstr;
		}
	}

	//localXml保存失败
	public static string RET_FAIL_SAVE_LOCAL_XML_FILE {
		// Failure text for saving the local XML file. The JP literal is the same as the CN
		// literal, and the TW literal differs only in its last character.
		get {
			var tmpstr = string.Empty;
			switch (Localize.language) {
			case LanguageType.CN:
				tmpstr = "localXml保存失败";
				break;
			case LanguageType.TW:
				tmpstr = "localXml保存失敗";
				break;
			case LanguageType.KR:
				tmpstr = "localXml 저장 실패";
				break;
			case LanguageType.English:
				tmpstr = "Saving localXml Failed ";
				break;
			case LanguageType.JP:
				tmpstr = "localXml保存失敗";
				break;
			case LanguageType.RU:
				tmpstr = "Ошибка сохранения localXml";
				break;
			case LanguageType.TH:
				tmpstr = "บันทึกlocalXmล้มเหลว";
				break;
			case LanguageType.VN:
				tmpstr = "Saving localXml Failed ";
				break;
			case LanguageType.None:
				tmpstr = string.Empty;
				break;
			}
			return tmpstr;
		}
	}

	//remote文件解析失败
	public static string RET_FAIL_PARSE_RES_XML_FILE {
		// Failure text for parsing the remote file. It follows the same case order and fallback as
		// every other property here.
		get {
			var tmpstr = string.Empty;
			switch (Localize.language) {
			case LanguageType.CN:
				tmpstr = "remote文件解析失败";
				break;
			case LanguageType.TW:
				tmpstr = "remote檔解析失敗";
				break;
			case LanguageType.KR:
				tmpstr = "remote문서 분석 실패";
				break;
			case LanguageType.English:
				tmpstr = "Analyzing remote Files Failed ";
				break;
			case LanguageType.JP:
				tmpstr = "remoteファイル解析失敗";
				break;
			case LanguageType.RU:
				tmpstr = "Анализ файла remote не удался";
				break;
			case LanguageType.TH:
				tmpstr = "แยกไฟล์remoteล้มเหลว";
				break;
			case LanguageType.VN:
				tmpstr = "Analyzing remote Files Failed ";
				break;
			case LanguageType.None:
				tmpstr = string.Empty;
				break;
			}
			return tmpstr;
		}
	}

	//服务器异常，文件下载失败
	public static string RET_FAIL_EXCEPTION_DOWNLOAD {
		// Failure text for a server-side download error. Each language combines the server fault
		// and the failed download in one sentence.
		get {
			var tmpstr = string.Empty;
			switch (Localize.language) {
			case LanguageType.CN:
				tmpstr = "服务器异常，文件下载失败";
				break;
			case LanguageType.TW:
				tmpstr = "伺服器異常，檔下載失敗";
				break;
			case LanguageType.KR:
				tmpstr = "서버에 이상이 생겨 파일 다운로드에 실패했습니다.";
				break;
			case LanguageType.English:
				tmpstr = "Server Is Abnormal. Downloading Files Fails. ";
				break;
			case LanguageType.JP:
				tmpstr = "サーバエラー、ファイルダウンロード";
				break;
			case LanguageType.RU:
				tmpstr = "Ошибка сервера, не удалось скачать файл";
				break;
			case LanguageType.TH:
				tmpstr = "เซิร์ฟเวอร์ผิดปกติ ดาวน์โหลดไฟล์ล้มเหลว";
				break;
			case LanguageType.VN:
				tmpstr = "Server Is Abnormal. Downloading Files Fails. ";
				break;
			case LanguageType.None:
				tmpstr = string.Empty;
				break;
			}
			return tmpstr;
		}
	}

	//当前是WIFI环境
	public static string TEXT_WIFI_STATE {
		// Notice shown when the device is on WIFI. TEXT_DATA_STATE is its counterpart for mobile
		// data.
		get {
			var tmpstr = string.Empty;
			switch (Localize.language) {
			case LanguageType.CN:
				tmpstr = "当前是WIFI环境";
				break;
			case LanguageType.TW:
				tmpstr = "當前是WIFI環境";
				break;
			case LanguageType.KR:
				tmpstr = "현재 WiFi 사용 중";
				break;
			case LanguageType.English:
				tmpstr = "With WIFI Now ";
				break;
			case LanguageType.JP:
				tmpstr = "WIFI環境です。";
				break;
			case LanguageType.RU:
				tmpstr = "Текущая среда - WIFI";
				break;
			case LanguageType.TH:
				tmpstr = "ขณะนี้คือสภาวะWIFI";
				break;
			case LanguageType.VN:
				tmpstr = "With WIFI Now ";
				break;
			case LanguageType.None:
				tmpstr = string.Empty;
				break;
			}
			return tmpstr;
		}
	}

	//当前是2g/3g/4g 环境，请注意流量
	public static string TEXT_DATA_STATE {
		// Notice for a mobile-data connection that warns about data use. The KR literal names only
		// 3g and 4g, while the other languages list 2g/3g/4g.
		get {
			var tmpstr = string.Empty;
			switch (Localize.language) {
			case LanguageType.CN:
				tmpstr = "当前是2g/3g/4g 环境，请注意流量";
				break;
			case LanguageType.TW:
				tmpstr = "當前是2g/3g/4g 環境，請注意流量";
				break;
			case LanguageType.KR:
				tmpstr = "현재 3g/4g 환경입니다. 데이터가 사용됩니다.";
				break;
			case LanguageType.English:
				tmpstr = "Using 2G/3G/4G Traffic Now. Please Be Aware! ";
				break;
			case LanguageType.JP:
				tmpstr = "2G/3G/4G 環境です。通信容量に注意してください。";
				break;
			case LanguageType.RU:
				tmpstr = "Текущая среда 2g/3g/4g, следите за трафиком";
				break;
			case LanguageType.TH:
				tmpstr = "ขณะนี้คือสภาวะ2g/3g/4g  กรุณาระวังData";
				break;
			case LanguageType.VN:
				tmpstr = "Using 2G/3G/4G Traffic Now. Please Be Aware! ";
				break;
			case LanguageType.None:
				tmpstr = string.Empty;
				break;
			}
			return tmpstr;
		}
	}
	
	//当前版本
	public static string TEXT_CURRENT_PATCH_VERSION {
		// Label for the current patch version. The KR literal is a single word without a version
		// noun, so a caller that adds a number after it gets a shorter phrase in Korean.
		get {
			var tmpstr = string.Empty;
			switch (Localize.language) {
			case LanguageType.CN:
				tmpstr = "当前版本";
				break;
			case LanguageType.TW:
				tmpstr = "當前版本";
				break;
			case LanguageType.KR:
				tmpstr = "현재";
				break;
			case LanguageType.English:
				tmpstr = "Current Version ";
				break;
			case LanguageType.JP:
				tmpstr = "バージョン";
				break;
			case LanguageType.RU:
				tmpstr = "Текущая версия";
				break;
			case LanguageType.TH:
				tmpstr = "เวอร์ชั่นขณะนี้";
				break;
			case LanguageType.VN:
				tmpstr = "Current Version ";
				break;
			case LanguageType.None:
				tmpstr = string.Empty;
				break;
			}
			return tmpstr;
		}
	}

	//最新版本
	public static string TEXT_NEXT_PATCH_VERSION {
		// Label for the newest patch version. The KR literal is likewise a single word.
		get {
			var tmpstr = string.Empty;
			switch (Localize.language) {
			case LanguageType.CN:
				tmpstr = "最新版本";
				break;
			case LanguageType.TW:
				tmpstr = "最新版本";
				break;
			case LanguageType.KR:
				tmpstr = "최신";
				break;
			case LanguageType.English:
				tmpstr = "Latest Version ";
				break;
			case LanguageType.JP:
				tmpstr = "最新バージョン";
				break;
			case LanguageType.RU:
				tmpstr = "Новая версия";
				break;
			case LanguageType.TH:
				tmpstr = "เวอร์ชั่นล่าสุด";
				break;
			case LanguageType.VN:
				tmpstr = "Latest Version ";
				break;
			case LanguageType.None:
				tmpstr = string.Empty;
				break;
			}
			return tmpstr;
		}
	}

	//当前资源段
	public static string TEXT_CURRENT_BASE_VERSION {
		// Label for the current resource section. It is the base-version counterpart of
		// TEXT_CURRENT_PATCH_VERSION.
		get {
			var tmpstr = string.Empty;
			switch (Localize.language) {
			case LanguageType.CN:
				tmpstr = "当前资源段";
				break;
			case LanguageType.TW:
				tmpstr = "當前資源段";
				break;
			case LanguageType.KR:
				tmpstr = "현재 리소스 팩";
				break;
			case LanguageType.English:
				tmpstr = "Current Resource Phase ";
				break;
			case LanguageType.JP:
				tmpstr = "現在のデータ";
				break;
			case LanguageType.RU:
				tmpstr = "Тек. участок ресурсов";
				break;
			case LanguageType.TH:
				tmpstr = "ขั้นทรัพยฯขณะนี้";
				break;
			case LanguageType.VN:
				tmpstr = "Current Resource Phase ";
				break;
			case LanguageType.None:
				tmpstr = string.Empty;
				break;
			}
			return tmpstr;
		}
	}

	//下一资源段
	public static string TEXT_NEXT_BASE_VERSION {
		// Label for the next resource section. It pairs with TEXT_CURRENT_BASE_VERSION.
		get {
			var tmpstr = string.Empty;
			switch (Localize.language) {
			case LanguageType.CN:
				tmpstr = "下一资源段";
				break;
			case LanguageType.TW:
				tmpstr = "下一資源段";
				break;
			case LanguageType.KR:
				tmpstr = "다음 리소스 팩";
				break;
			case LanguageType.English:
				tmpstr = "Next Resource Phase ";
				break;
			case LanguageType.JP:
				tmpstr = "次のデータ";
				break;
			case LanguageType.RU:
				tmpstr = "След. участок ресурсов";
				break;
			case LanguageType.TH:
				tmpstr = "ช่วงทรัพยฯถัดไป";
				break;
			case LanguageType.VN:
				tmpstr = "Next Resource Phase ";
				break;
			case LanguageType.None:
				tmpstr = string.Empty;
				break;
			}
			return tmpstr;
		}
	}

	//网络已断开连接！
	public static string NetDisconnected {
		// Message for a lost network connection. The English and VN literal is a single word plus
		// the trailing space.
		get {
			var tmpstr = string.Empty;
			switch (Localize.language) {
			case LanguageType.CN:
				tmpstr = "网络已断开连接！";
				break;
			case LanguageType.TW:
				tmpstr = "網路已斷開連接！";
				break;
			case LanguageType.KR:
				tmpstr = "네트워크 연결이 끊겼습니다.";
				break;
			case LanguageType.English:
				tmpstr = "Disconnected! ";
				break;
			case LanguageType.JP:
				tmpstr = "ネットワークが切断されました";
				break;
			case LanguageType.RU:
				tmpstr = "Соединение прервано сетью!";
				break;
			case LanguageType.TH:
				tmpstr = "ตัดขาดจากโครงข่าย!";
				break;
			case LanguageType.VN:
				tmpstr = "Disconnected! ";
				break;
			case LanguageType.None:
				tmpstr = string.Empty;
				break;
			}
			return tmpstr;
		}
	}

	//确定
	public static string TEXT_OK {
		// Confirm-button caption. The English and VN return "OK " with a trailing space, but JP
		// returns "OK" without one, so an equality check against the caption only matches for some
		// languages.
		get {
			var tmpstr = string.Empty;
			switch (Localize.language) {
			case LanguageType.CN:
				tmpstr = "确定";
				break;
			case LanguageType.TW:
				tmpstr = "確定";
				break;
			case LanguageType.KR:
				tmpstr = "확인";
				break;
			case LanguageType.English:
				tmpstr = "OK ";
				break;
			case LanguageType.JP:
				tmpstr = "OK";
				break;
			case LanguageType.RU:
				tmpstr = "ОК";
				break;
			case LanguageType.TH:
				tmpstr = "ยืนยัน";
				break;
			case LanguageType.VN:
				tmpstr = "OK ";
				break;
			case LanguageType.None:
				tmpstr = string.Empty;
				break;
			}
			return tmpstr;
		}
	}

	//取消
	public static string TEXT_CANCEL {
		// Cancel-button caption. The JP literal is the word NO, not a translation of cancel.
		get {
			var tmpstr = string.Empty;
			switch (Localize.language) {
			case LanguageType.CN:
				tmpstr = "取消";
				break;
			case LanguageType.TW:
				tmpstr = "取消";
				break;
			case LanguageType.KR:
				tmpstr = "취소";
				break;
			case LanguageType.English:
				tmpstr = "Cancel ";
				break;
			case LanguageType.JP:
				tmpstr = "NO";
				break;
			case LanguageType.RU:
				tmpstr = "Отмена";
				break;
			case LanguageType.TH:
				tmpstr = "ยกเลิก";
				break;
			case LanguageType.VN:
				tmpstr = "Cancel ";
				break;
			case LanguageType.None:
				tmpstr = string.Empty;
				break;
			}
			return tmpstr;
		}
	}
	
	//需要新资源,是否更新资源?
	public static string login_updateAssets {
		// Prompt that asks whether to download new resources. It is worded as a yes/no question,
		// so it is normally shown together with TEXT_OK and TEXT_CANCEL or similar buttons.
		get {
			var tmpstr = string.Empty;
			switch (Localize.language) {
			case LanguageType.CN:
				tmpstr = "需要新资源,是否更新资源?";
				break;
			case LanguageType.TW:
				tmpstr = "需要新資源,是否更新資源?";
				break;
			case LanguageType.KR:
				tmpstr = "신규 리소스가 필요합니다. 업데이트 하겠습니까?";
				break;
			case LanguageType.English:
				tmpstr = "Need New Resources. Update Now? ";
				break;
			case LanguageType.JP:
				tmpstr = "新しいデータをダウンロードしますか？";
				break;
			case LanguageType.RU:
				tmpstr = "Необходимы новые ресурсы, обновить ресурсы?";
				break;
			case LanguageType.TH:
				tmpstr = "ต้องการทรัพยฯใหม่ อัพเดตทรัพยฯหรือไม่?";
				break;
			case LanguageType.VN:
				tmpstr = "Need New Resources. Update Now? ";
				break;
			case LanguageType.None:
				tmpstr = string.Empty;
				break;
			}
			return tmpstr;
		}
	}
	//更新成功，点击确定重启游戏！
	public static string common_ResourcePatch_Message1 {
		// Success message that asks the user to tap OK to restart the game. Its RU literal
		// contains escaped double quotes, so the returned text includes quotation marks around ОК.
		get {
			var tmpstr = string.Empty;
			switch (Localize.language) {
			case LanguageType.CN:
				tmpstr = "更新成功，点击确定重启游戏！";
				break;
			case LanguageType.TW:
				tmpstr = "更新成功，點擊確定重啟遊戲！";
				break;
			case LanguageType.KR:
				tmpstr = "업데이트 성공,게임을 재실행 해주세요";
				break;
			case LanguageType.English:
				tmpstr = "Update Is Successful. Tap OK To Restart Game! ";
				break;
			case LanguageType.JP:
				tmpstr = "更新しました。OKを押してゲームを再起動してください。";
				break;
			case LanguageType.RU:
				tmpstr = "Обновление удачно, нажмите \"ОК\" для входа в игру заново!";
				break;
			case LanguageType.TH:
				tmpstr = "อัพเดตสำเร็จ คลิกยืนยันเริ่มเข้าเกมต่อ!";
				break;
			case LanguageType.VN:
				tmpstr = "Update Is Successful. Tap OK To Restart Game! ";
				break;
			case LanguageType.None:
				tmpstr = string.Empty;
				break;
			}
			return tmpstr;
		}
	}
	//更新成功，请点击确定关闭客户端，手动重启游戏！
	public static string common_ResourcePatch_Message2 {
		// Success message that asks the user to close the client and restart by hand, unlike
		// Message1, which only asks for a restart.
		get {
			var tmpstr = string.Empty;
			switch (Localize.language) {
			case LanguageType.CN:
				tmpstr = "更新成功，请点击确定关闭客户端，手动重启游戏！";
				break;
			case LanguageType.TW:
				tmpstr = "更新成功，請點擊確定關閉用戶端，手動重啟遊戲！";
				break;
			case LanguageType.KR:
				tmpstr = "업데이트 성공,확인을 누르면 클라이언트가 종료되며 게임을 재시작 해주세요";
				break;
			case LanguageType.English:
				tmpstr = "Update Is Successful. Tap OK To Close Game And Restart Manually! ";
				break;
			case LanguageType.JP:
				tmpstr = "更新しました。手動でゲームを再起動してください。";
				break;
			case LanguageType.RU:
				tmpstr = "Обновление удачно, нажмите \"ОК\", закройте приложение и войдите в игру заново вручную!";
				break;
			case LanguageType.TH:
				tmpstr = "อัพเดตสำเร็จ กรุณาคลิกยืนยันปิดไคลเอ็นท์ เริ่มเข้าเกมต่อแมนนวล!";
				break;
			case LanguageType.VN:
				tmpstr = "Update Is Successful. Tap OK To Close Game And Restart Manually! ";
				break;
			case LanguageType.None:
				tmpstr = string.Empty;
				break;
			}
			return tmpstr;
		}
	}
	//重试
	public static string login_getLSOnlineFailedMsg {
		// Despite the name, every language returns a one-word retry caption, which fits a button
		// more than a message body.
		get {
			var tmpstr = string.Empty;
			switch (Localize.language) {
			case LanguageType.CN:
				tmpstr = "重试";
				break;
			case LanguageType.TW:
				tmpstr = "重試";
				break;
			case LanguageType.KR:
				tmpstr = "재시도";
				break;
			case LanguageType.English:
				tmpstr = "Retry ";
				break;
			case LanguageType.JP:
				tmpstr = "再接続";
				break;					
			case LanguageType.RU:
				tmpstr = "Повторите попытку";
				break;
			case LanguageType.TH:
				tmpstr = "ลองใหม่";
				break;
			case LanguageType.VN:
				tmpstr = "Retry ";
				break;
			case LanguageType.None:
				tmpstr = string.Empty;
				break;
			}
			return tmpstr;
		}
	}
	//资源释放异常
	public static string common_ResourcesTransition_Message2 {
		// Error text for unpacking resources. The KR literal words the error differently from the
		// other languages.
		get {
			var tmpstr = string.Empty;
			switch (Localize.language) {
			case LanguageType.CN:
				tmpstr = "资源释放异常";
				break;
			case LanguageType.TW:
				tmpstr = "資源釋放異常";
				break;
			case LanguageType.KR:
				tmpstr = "비정상적인 리소스 사용";
				break;
			case LanguageType.English:
				tmpstr = "Resource Releasing Error ";
				break;
			case LanguageType.JP:
				tmpstr = "資源以上発生";
				break;
			case LanguageType.RU:
				tmpstr = "Ошибка выпуска ресурсов";
				break;
			case LanguageType.TH:
				tmpstr = "ปล่อยทรัพยฯผิดปกติ";
				break;
			case LanguageType.VN:
				tmpstr = "Resource Releasing Error ";
				break;
			case LanguageType.None:
				tmpstr = string.Empty;
				break;
			}
			return tmpstr;
		}
	}
	//您当前处于非WIFI网络情况下，是否继续游戏
	public static string login_noWifiUpdate {
		// Prompt that asks whether to continue without WIFI. The KR literal is the same as the KR
		// literal in login_updatePrompt.
		get {
			var tmpstr = string.Empty;
			switch (Localize.language) {
			case LanguageType.CN:
				tmpstr = "您当前处于非WIFI网络情况下，是否继续游戏";
				break;
			case LanguageType.TW:
				tmpstr = "您當前處於非WIFI網路情況下，是否繼續遊戲";
				break;
			case LanguageType.KR:
				tmpstr = "WiFi 환경에서 다운로드 하는 것을 권장합니다.";
				break;
			case LanguageType.English:
				tmpstr = "Not With WIFI Now. Continue? ";
				break;
			case LanguageType.JP:
				tmpstr = "WIFI環境ではありません。ゲームを続けますか？";
				break;
			case LanguageType.RU:
				tmpstr = "Вы находитесь не в среде WIFI, хотите продолжить игру";
				break;
			case LanguageType.TH:
				tmpstr = "ขณะนี้ท่านไม่ได้อยู่สภาวะWIFI ดำเนืนการเกมต่อหรือไม่";
				break;
			case LanguageType.VN:
				tmpstr = "Not With WIFI Now. Continue? ";
				break;
			case LanguageType.None:
				tmpstr = string.Empty;
				break;
			}
			return tmpstr;
		}
	}
	//提示：建议您在WIFI网络环境下载更新
	public static string login_updatePrompt {
		// Every language except KR begins with a bracketed hex colour tag that stays in the
		// returned string; a label that does not read such tags shows the tag as plain characters.
		// The KR text has no tag, so it keeps the label's default colour.
		get {
			var tmpstr = string.Empty;
			switch (Localize.language) {
			case LanguageType.CN:
				tmpstr = "[00ff00]提示：建议您在WIFI网络环境下载更新";
				break;
			case LanguageType.TW:
				tmpstr = "[00ff00]提示：建議您在WIFI網路環境下載更新";
				break;
			case LanguageType.KR:
				tmpstr = "WiFi 환경에서 다운로드 하는 것을 권장합니다.";
				break;
			case LanguageType.English:
				tmpstr = "[00ff00]Tips: You Are Suggested To Download Updates With WIFI ";
				break;
			case LanguageType.JP:
				tmpstr = "[00ff00]情報：WIFI環境でのダウンロードをオススメします。";
				break;
			case LanguageType.RU:
				tmpstr = "[00ff00]Напоминание: рекомендуем скачивать обновление в среде WIFI.";
				break;
			case LanguageType.TH:
				tmpstr = "[00ff00]Tip:แนะนำดาวน์โหลดอัพเดตในสภาวะWIFI";
				break;
			case LanguageType.VN:
				tmpstr = "[00ff00]Tips: You Are Suggested To Download Updates With WIFI ";
				break;
			case LanguageType.None:
				tmpstr = string.Empty;
				break;
			}
			return tmpstr;
		}
	}
	//请手动退出游戏
	public static string login_handQuitGame {
		// Asks the user to quit the game by hand. The CN and TW assignments have an extra space
		// after the equals sign, which does not change the value.
		get {
			var tmpstr = string.Empty;
			switch (Localize.language) {
			case LanguageType.CN:
				tmpstr =  "请手动退出游戏";
				break;
			case LanguageType.TW:
				tmpstr =  "請手動退出遊戲";
				break;
			case LanguageType.KR:
				tmpstr = "게임을 수동으로 종료해 주세요.";
				break;
			case LanguageType.English:
				tmpstr = "Please Exit From Game Manually ";
				break;
			case LanguageType.JP:
				tmpstr = "ゲームを終了してください。";
				break;
			case LanguageType.RU:
				tmpstr = "Выйдете из игры вручную";
				break;
			case LanguageType.TH:
				tmpstr = "กรุณาออกเกมแมนนวล";
				break;
			case LanguageType.VN:
				tmpstr = "Please Exit From Game Manually ";
				break;
			case LanguageType.None:
				tmpstr = string.Empty;
				break;
			}
			return tmpstr;
		}
	}

	//版本过低，无法进行游戏 请更新后再试
	public static string app_update_comfirm {
		// Each literal contains a \n escape, so the returned text spans two lines, for example
		// "...Cannot Enter. " and then "Please Update And Try Again. " for English. In RU a space
		// follows the break, so the second line starts with a space.
		get {
			var tmpstr = string.Empty;
			switch (Localize.language) {
			case LanguageType.CN:
				tmpstr = "版本过低，无法进行游戏\n请更新后再试";
				break;
			case LanguageType.TW:
				tmpstr = "版本過低，無法進行遊戲\n請更新後再試";
				break;
			case LanguageType.KR:
				tmpstr = "버전이 낮아 게임을 진행할 수 없습니다.\n업데이트 후 다시 시도해 주세요.";
				break;
			case LanguageType.English:
				tmpstr = "Game Version Is Too Low. Cannot Enter. \nPlease Update And Try Again. ";
				break;
			case LanguageType.JP:
				tmpstr = "バージョンが古いです。\n更新を行ってください。";
				break;
			case LanguageType.RU:
				tmpstr = "Слишком низкая версия, нельзя играть\n Попробуйте заново после обновления";
				break;
			case LanguageType.TH:
				tmpstr = "เวอร์ชั่นต่ำ  เข้าเกมไม่ได้\nกรุณาอัพเดตอีกลองใหม่";
				break;
			case LanguageType.VN:
				tmpstr = "Game Version Is Too Low. Cannot Enter. \nPlease Update And Try Again. ";
				break;
			case LanguageType.None:
				tmpstr = string.Empty;
				break;
			}
			return tmpstr;
		}
	}

	//更新
	public static string app_update {
		// Caption for the update action. The English and VN literal ends with two spaces, one more
		// than the other English entries.
		get {
			var tmpstr = string.Empty;
			switch (Localize.language) {
			case LanguageType.CN:
				tmpstr = "更新";
				break;
			case LanguageType.TW:
				tmpstr = "更新";
				break;
			case LanguageType.KR:
				tmpstr = "업데이트";
				break;
			case LanguageType.English:
				tmpstr = "Update  ";
				break;
			case LanguageType.JP:
				tmpstr = "更新";
				break;
			case LanguageType.RU:
				tmpstr = "Обновить";
				break;
			case LanguageType.TH:
				tmpstr = "อัพเดต";
				break;
			case LanguageType.VN:
				tmpstr = "Update  ";
				break;
			case LanguageType.None:
				tmpstr = string.Empty;
				break;
			}
			return tmpstr;
		}
	}
	//是否提交最近{0}次游戏日志
	public static string submit_log_comfirm {
		// The literals contain a {0} placeholder for the number of recent sessions, so callers
		// format the result. For example, string.Format(submit_log_comfirm, 3) in English gives
		// "Confirm To Submit Game Log Of Recent 3 Times? ". For None the template is empty, and
		// formatting it gives an empty string.
		get {
			var tmpstr = string.Empty;
			switch (Localize.language) {
			case LanguageType.CN:
				// The CN literal ends with a full-width question mark, but TW uses an ASCII one.
				// The placeholder index stays {0} in every language, so a caller only ever passes
				// one argument.
				tmpstr = "是否提交最近{0}次游戏日志？";
				break;
			case LanguageType.TW:
				tmpstr = "是否提交最近{0}次遊戲日誌?";
				break;
			case LanguageType.KR:
				tmpstr = "최근 {0}회의 게임 로그를 제출하겠습니까?";
				break;
			case LanguageType.English:
				tmpstr = "Confirm To Submit Game Log Of Recent {0} Times? ";
				break;
			case LanguageType.JP:
				tmpstr = "直近{0}回のゲームログを送信しますか？";
				break;
			case LanguageType.RU:
				tmpstr = "Хотите сдать дневники недавних {0} раз игры?";
				break;
			case LanguageType.TH:
				tmpstr = "จะส่งบันทึกเกม{0}ครั้งช่วงนี้หรือไม่?";
				break;
			case LanguageType.VN:
				tmpstr = "Confirm To Submit Game Log Of Recent {0} Times? ";
				break;
			case LanguageType.None:
				tmpstr = string.Empty;
				break;
			}
			return tmpstr;
		}
	}

	//感谢的你的参与！
	public static string system_log_submit_tips {
		// Thank-you notice shown after logs are submitted. The TW literal has no closing
		// exclamation mark, while the CN literal has a full-width one.
		get {
			var tmpstr = string.Empty;
			switch (Localize.language) {
			case LanguageType.CN:
				tmpstr = "感谢的你的参与！";
				break;
			case LanguageType.TW:
				tmpstr = "感謝的你的參與";
				break;
			case LanguageType.KR:
				tmpstr = "참여해주셔서 감사합니다!";
				break;
			case LanguageType.English:
				tmpstr = "Thanks For Your Time! ";
				break;
			case LanguageType.JP:
				tmpstr = "ご参加ありがとうございます！";
				break;
			case LanguageType.RU:
				tmpstr = "Благодарим за участие!";
				break;
			case LanguageType.TH:
				tmpstr = "ขอบท่านที่ท่านเข้าร่วม!";
				break;
			case LanguageType.VN:
				tmpstr = "Thanks For Your Time! ";
				break;
			case LanguageType.None:
				tmpstr = string.Empty;
				break;
			}
			return tmpstr;
		}
	}
	#endregion
}
