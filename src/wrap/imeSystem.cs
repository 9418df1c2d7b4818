/*
 * Runs a single text-entry session. imeOn stores the starting text, sets the status to input and,
 * on a connected native smartphone player, opens the platform touch keyboard. imeDraw must be
 * called repeatedly, for example on each GUI pass. It watches the native keyboard, or draws a
 * centred IMGUI text box with an OK button, and moves the status to committed or canceled. Callers
 * poll imeGetInfo and then read the result with imeGetText. The keyboard-shown flag and its timer
 * are static, so all instances share them.
 */
namespace wrap
{
	using System;
	using UnityEngine;
	//=============================================================
	/**
	* @brief IME（文字入力）の表示と入力状態の管理を行う。
	* 
	*/
	public class imeSystem
	{
		//----------------------------------------------
		// キーボードの種類
		public enum KEYBOARD_TYPE
		{
			DEFAULT,
			ASCII_CAPABLE,
			NUMBERS_AND_PUNCTUATION,
			URL,
			NUMBER_PAD,
			PHONE_PAD,
			NAME_PHONE_PAD,
			EMAIL_ADDRESS,
		}

		// 制御用定数テーブル
		public const int		IME_TYPE_NULL = 0;
		/// <summary>
		/// These are the status values returned by imeGetInfo. clean sets the null state and imeOn
		/// sets input; only imeDraw sets committed or canceled.
		/// </summary>
		public const int		IME_TYPE_INPUT = 1;
		public const int		IME_TYPE_COMMITTED = 2;
		public const int		IME_TYPE_CANCELED = 3;

		private string			ime_text;
		private int				ime_status;

		// IME設定用パラメータ
		private int				IME_INPUTSIZE;
		private int				IME_INPUTAREASIZE;
		/// <summary>
		/// Size and top-left corner, in pixels, of the fallback input box, which is centred on the
		/// screen.
		/// </summary>
		private int				IME_POSW;
		private int				IME_POSH;
		private int				IME_POSX;
		private int				IME_POSY;
		private int				IME_BUTTON_W;
		private int				IME_BUTTON_H;
		/// <summary>
		/// When true, the fallback box is a multi-line TextArea instead of a single-line TextField.
		/// </summary>
		private bool			IME_AREA;
		private TouchScreenKeyboard	ime_keyboard;

		/// <summary>
		/// IMEをキャンセルする時間
		/// </summary>
		private const float IME_CANCEL_TIME = 3.0f;

		// IMEクローズ時間
		private static float		_fIMETimer = 0;

		//============================================================
		/// <summary>
		/// IMEの初期化
		/// </summary>
		public imeSystem()
		{
			// 初期化
			clean();

			// IME:パラメータ初期化
			IME_INPUTSIZE = 256;
			IME_POSW = 300;
			IME_POSH = 200;
			// For example, on a 1920x1080 screen X is 960-150=810 and Y is 540-100=440.
			IME_POSX = ((Screen.width / 2) - (IME_POSW / 2));
			IME_POSY = ((Screen.height / 2) - (IME_POSH / 2));
			IME_BUTTON_W = 100;
			IME_BUTTON_H = 40;
			IME_AREA = false;
			ime_keyboard = null;

			// Both fields are static, so constructing a new instance also resets the state of any
			// other instance.
			_bIME = false;
			_fIMETimer = 0;

		}

		/**
		 * @brief 文字入力クローズ状態
		 */
		private static bool		_bIME = false;

		//------------------------------------------------
		// IME初期化
		public void	clean()
		{
			ime_status = IME_TYPE_NULL;
		}

		//------------------------------------------------
		// IME呼び出し要求（テキスト初期値を持つ）
		public void	imeOn(String text, String placeHolderText, KEYBOARD_TYPE keyboardType, bool secure, bool multiline)
		{
			// IMEの内容を初期化
			this.ime_text = text.ToString();
			this.ime_status = IME_TYPE_INPUT;
			this.IME_AREA = multiline;

			if (util.Util.isConnectSmartPhonePlatform() && util.Util.isNativeSmartPhonePlayer()) {
				// If a keyboard is already open it is kept, so a repeated call only resets the
				// stored text and the status.
				if (ime_keyboard == null) {
					// IME:ネイティヴ
					TouchScreenKeyboardType cKeyboardType = TouchScreenKeyboardType.Default;
					switch (keyboardType) {
					case KEYBOARD_TYPE.DEFAULT:					cKeyboardType = TouchScreenKeyboardType.Default;					break;
					case KEYBOARD_TYPE.ASCII_CAPABLE:			cKeyboardType = TouchScreenKeyboardType.ASCIICapable;				break;
					case KEYBOARD_TYPE.NUMBERS_AND_PUNCTUATION:	cKeyboardType = TouchScreenKeyboardType.NumbersAndPunctuation;		break;
					case KEYBOARD_TYPE.URL:						cKeyboardType = TouchScreenKeyboardType.URL;						break;
					case KEYBOARD_TYPE.NUMBER_PAD:				cKeyboardType = TouchScreenKeyboardType.NumberPad;					break;
					case KEYBOARD_TYPE.PHONE_PAD:				cKeyboardType = TouchScreenKeyboardType.PhonePad;					break;
					case KEYBOARD_TYPE.NAME_PHONE_PAD:			cKeyboardType = TouchScreenKeyboardType.NamePhonePad;				break;
					case KEYBOARD_TYPE.EMAIL_ADDRESS:			cKeyboardType = TouchScreenKeyboardType.EmailAddress;				break;
					}
					bool autocorrection = true;
					bool alert = false;

					// A secure keyboard has autocorrection off and is single-line, but IME_AREA
					// keeps the multiline value the caller passed.
					if (secure) {
						autocorrection = false;
						multiline = false;
						alert = false;
					}

					// ......................................
					// IME:ネイティヴ処理開始
					ime_keyboard = TouchScreenKeyboard.Open(ime_text, cKeyboardType, autocorrection, multiline, secure, alert, placeHolderText.ToString());
				}
			}
		}

		//------------------------------------------------
		// IME表示処理
		public void		imeDraw ()
		{
			// 制御用
			bool bIMEConfirm = false;

			// Nothing happens unless a session is in input state.
			if (ime_status == IME_TYPE_INPUT) {

				// ===========================================
				// ネイティヴSP用テキスト入力
				if (util.Util.isNativeSmartPhonePlayer() && !_bIME) {
					// The keyboard counts as shown if it is visible or its area is non-zero. Until
					// that happens, frame time builds up; after 3 seconds, about 180 frames at 60
					// fps, the session is canceled.
					if (TouchScreenKeyboard.visible || (!Equals(TouchScreenKeyboard.area, new Rect(0, 0, 0, 0)))) {
						_bIME = true;
						_fIMETimer = 0;
					} else {
						_fIMETimer += Time.deltaTime;
						if (_fIMETimer >= IME_CANCEL_TIME) {
							ime_keyboard = null;
							ime_status = IME_TYPE_CANCELED;
							_bIME = false;
							_fIMETimer = 0;
						}
					}
				}

				// ===========================================
				// ネイティヴSP用ＩＭＥ表示
				if (util.Util.isNativeSmartPhonePlayer()) {
					// When the keyboard reports done, its text is copied and the confirm step
					// below decides the final status.
					if (ime_keyboard != null && ime_keyboard.done) {
						ime_text = ime_keyboard.text;
						ime_keyboard = null;

						bIMEConfirm = true;
						_bIME = false;
						_fIMETimer = 0;
					} else if (ime_keyboard != null && _bIME) {
						// Once the keyboard has been seen, a cancel by the user or a hidden
						// keyboard with a zero area ends the session as canceled.
						if (ime_keyboard.wasCanceled ||
							(!TouchScreenKeyboard.visible && Equals(TouchScreenKeyboard.area, new Rect(0, 0, 0, 0)))) {
							ime_keyboard = null;
							ime_status = IME_TYPE_CANCELED;
							_bIME = false;
							_fIMETimer = 0;
						}
					}
				} else {

					// ===========================================
					// ネイティヴ以外ＩＭＥ表示
					try {
						// IME:位置計算
						IME_POSX = ((Screen.width / 2) - (IME_POSW / 2));
						IME_POSY = ((Screen.height / 2) - (IME_POSH / 2));

						if (IME_AREA) {
							ime_text = GUI.TextArea(
								new Rect(IME_POSX, IME_POSY, IME_POSW, IME_POSH),
								ime_text);

						} else {
							// TextField limits input to IME_INPUTSIZE characters, which is 256;
							// TextArea has no limit.
							ime_text = GUI.TextField(
								new Rect(IME_POSX, IME_POSY, IME_POSW, IME_POSH),
								ime_text, IME_INPUTSIZE);

							// ネイティヴ以外の時に描画される画面
						}

						// The OK button sits right-aligned just below the box; with the example
						// above it is at (1010, 640).
						if (GUI.Button(
							new Rect(IME_POSX + IME_POSW - IME_BUTTON_W, IME_POSY + IME_POSH, IME_BUTTON_W, IME_BUTTON_H),
							"OK")) {
							bIMEConfirm = true;

						}
					} catch (Exception) {
					}
				}

				// ===========================================
				// IME:制御
				if (bIMEConfirm) {
					// Empty or null text counts as a cancel, so a committed status always comes
					// with non-empty text.
					if (ime_text == null || ime_text.Length == 0) {
						// キャンセル
						ime_status = IME_TYPE_CANCELED;
					} else {
						// 決定
						ime_status = IME_TYPE_COMMITTED;
					}
				}
			}
		}

		//------------------------------------------------
		// IMEクエリ
		public int		imeGetInfo()
		{
			return ime_status;
		}

		//------------------------------------------------
		// IME結果返却
		public String	imeGetText()
		{
			if (ime_text == null) return new String();

			return new String(ime_text);
		}

		//------------------------------------------------
		// IME 入力テキスト返却
		public String	imeGetInputText()
		{
			// While the native keyboard is open, this returns its live text; otherwise it returns
			// the last stored text.
			if (util.Util.isNativeSmartPhonePlayer() && ime_keyboard != null && ime_keyboard.text != null) {
				return new String(ime_keyboard.text);

			} else {
				if (ime_text == null) return new String();

				return new String(ime_text);
			}
		}

		//------------------------------------------------
		// IME キーボードエリア返却
		public Rect	imeGetKeyboardArea()
		{
			if (util.Util.isNativeSmartPhonePlayer()) {
				// The native keyboard area can be a zero rectangle while it is hidden. The
				// fallback rectangle covers the text box only, not the OK button.
				return TouchScreenKeyboard.area;

			} else {
				int IME_POSX = ((Screen.width / 2) - (IME_POSW / 2));
				int IME_POSY = ((Screen.height / 2) - (IME_POSH / 2));
				return new Rect(IME_POSX, IME_POSY, IME_POSW, IME_POSH);
			}
		}

	} // CLASS:imeSystem<BR>
	//=============================================================
} // package:wrap<BR>
