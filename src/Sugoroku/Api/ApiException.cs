/*
 * Carries a server error code and message from ApiBroker to callbacks that read apiException, and
 * defines the known error codes, each paired with a Japanese message constant. ApiBroker branches
 * on five of these codes itself; the rest are for callers comparing GetErrorCode().
 */
using System;

namespace Sugoroku.Api {
	public class ApiException : Exception {

		// ユーザーIDが存在しない
		public const long ERROR_CODE_NO_USER_ID = 20106;

		// 機種変更済み端末
		public const long ERROR_CODE_ALREADY_DEVICE_CHANGE = 20108;

		// アカウント凍結
		public const long ERROR_CODE_ACCOUNT_NOT_AVAILABLE = 20110;

		// アカウント凍結（一時凍結など）
		public const long ERROR_CODE_ACCOUNT_NOT_AVAILABLE_TEMP = 20111;
		
		// 合成の条件を満たしていない
		public const long ERROR_CODE_BASE_CARD_IS_WRONG = 40222;

		// レベルMAX
		public const long ERROR_CODE_ALREADY_MAX_LEVEL = 40230;

		// ＋強化のしすぎエラー
		public const long ERROR_CODE_Card_BOOST_MAX = 40233;

		// HPの限界突破数のエラー
		public const long ERROR_CODE_CARD_BOOST_OVER_HP = 40236;

		// ATKの限界突破数のエラー
		public const long ERROR_CODE_CARD_BOOST_OVER_ATK = 40237;

		// コストオーバー
		public const long ERROR_CODE_COST_OVER = 40507;

		// スタミナ既MAX
		public const long ERROR_CODE_STAMINA_ALREADY_MAX = 40801;

		// カードスロット既に最大数
		public const long ERROR_CODE_CARD_SLOT_ALREADY_MAX = 40802;

		// 緊急メンテナンス中
		public const long ERROR_CODE_MAINTENANCE_EMERGENCY = 99998;

		// メンテナンス中
		public const long ERROR_CODE_MAINTENANCE = 99999;

		// ユーザーIDが存在しない
		public const string ERROR_MESSAGE_NO_USER_ID = "ユーザーIDが見つかりませんでした。";

		// 機種変更済み端末
		public const string ERROR_MESSAGE_ALREADY_DEVICE_CHANGE = "この端末は機種変更手続済みです。\n新しい端末として使用しますか？";

		// アカウント凍結
		public const string ERROR_MESSAGE_ACCOUNT_NOT_AVAILABLE = "このアカウントは凍結されています。";

		// アカウント凍結（一時凍結など）
		public const string ERROR_MESSAGE_ACCOUNT_NOT_AVAILABLE_TEMP = "このアカウントは凍結されています。";

		// 合成の条件を満たしていない
		public const string ERROR_MESSAGE_BASE_CARD_IS_WRONG = "合成の条件を満たしていません。";

		// レベルMAX
		public const string ERROR_MESSAGE_ALREADY_MAX_LEVEL = "レベルの上限に達しています。";

		// HP最大値突破エラー
		public const string ERROR_MESSAGE_CARD_BOOST_OVER_HP = "HPの上限突破限界以上の素材が\n選択されているため\n強化出来ませんでした。";

		// ATK最大値突破エラー
		public const string ERROR_MESSAGE_CARD_BOOST_OVER_ATK = "攻撃力の上限突破限界以上の素材が\n選択されているため\n強化出来ませんでした。";

		// コストオーバー
		public const string ERROR_MESSAGE_COST_OVER = "コストがオーバーしています。";

		// スタミナ既MAX
		public const string ERROR_MESSAGE_STAMINA_ALREADY_MAX = "スタミナはMAXです。\n回復の必要はありません。";

		// カードスロット既に最大数
		public const string ERROR_MESSAGE_CARD_SLOT_ALREADY_MAX = "所持上限に達しました。\nこれ以上の上限拡張はできません。";

		// 緊急メンテナンス中
		public const string ERROR_MESSAGE_MAINTENANCE_EMERGENCY = "緊急メンテナンス中です。タイトル画面へ戻ります。";

		// メンテナンス中
		public const string ERROR_MESSAGE_MAINTENANCE = "メンテナンス中です。タイトル画面へ戻ります。";

		// ＋強化のしすぎエラー
		public const string ERROR_MESSAGE_CARD_BOOST_MAX = "この合成を行うと＋値の上限値を\n超えてしまうため合成できませんでした。";

		/// <summary>
		/// The {0} receives the numeric code, so code 40507 gives a message ending in エラーコード：40507.
		/// </summary>
		private const string ERROR_MESSAGE_COMMON = "通信エラーが発生しました。\n\nエラーコード：{0}";
		
		private long errorCode;
		private string errorMessage;
		
		/// <summary>
		/// The message also goes to Exception, so Message and GetErrorMessage() return the same
		/// text; ApiBroker fills both from the server's error_code and error_message fields.
		/// </summary>
		public ApiException(long errorCode, string errorMessage) : base(errorMessage) {
			this.errorCode = errorCode;
			this.errorMessage = errorMessage;
		}

		/// <summary>
		/// Builds the generic text from the code alone and ignores the server message.
		/// </summary>
		public string GetCommonErrorMessage {
			get { return string.Format(ERROR_MESSAGE_COMMON, errorCode); }
		}

		public long GetErrorCode() {
			return errorCode;
		}

		public string GetErrorMessage() {
			return errorMessage;
		}
	}
}
