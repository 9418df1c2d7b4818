/*
 * Builds and draws an item detail panel. The panel shows a name plate coloured by whether the
 * stored level, sex and class meet the item's limits, a body-part icon and durability gauges for
 * equipment, optional price and stock lines, and formatted status, effect, potential and flavour
 * texts. setup caches the item and prebuilds the four FormatText blocks, and draw lays them out
 * each frame from an origin. keyEventProceed passes input to an embedded UI_Character3D only on
 * the frame after a draw. initialize must run before setup, because the cleanup it calls fetches
 * the GameDataSet that the potential text and durability gauge read, and setPriceInfo,
 * setItemNumInfo and setEquipAddParam must follow setup, which resets all three.
 */
using System; // for ref(C#)
using wl3d;
using miveVan;

namespace drawLib
{
	/// <summary>
	/// The panel owns its UI_Character3D: initialize creates it right after cleanup has closed and
	/// dropped any earlier one.
	/// </summary>
	public class UI_ItemInfoPanel
    {
		private const int INVALID_ITEM_ID = -1;

        //--------------------------------------------------------------
        //    [ member variables ] 
        //--------------------------------------------------------------

        // business layer's data
        private misaRex.GameDataSet m_iGDS;

        // internal variables 
        private bool m_setuped;                    // setup済み?true:false

        // setup 情報
        private int m_level;                       // 表示時のレベル (必要レベル満たした or 満たさないか色分けして表示)
        private int m_classBit;                    // 表示時のClassBit (必要クラス満たした or 満たさないか色分けして表示)
        private int m_sexBit;                      // 表示時のSexBit (必要性別満たした or 満たさないか色分けして表示)
        private bool m_isThumbnail;                // true:サムネイル表示
        private bool m_showPrice;                  // true:値段を表示する
        private bool m_showItemNum;                // true:所持数を表示する
        private bool m_showUniqueStatus;           // true:限定ステータスを表示する
        private bool m_showCharacter3D;            // true:キャラ３D表示のための枠領域を確保する
        private bool m_showEquipAddParam;          // true:比較用の加算値を表示する
        private bool m_isAddSetCount;              // true:名前に「{n}個」を付与する。
        private int m_commentFlags;                // フレーバーテキストの解釈時に使用する情報
        /// <summary>
        /// Held by reference, not copied; checkUpdate compares the caller's item against this
        /// reference before looking at any fields.
        /// </summary>
        private misaRex.ItemDataSet m_itemData;   // setup時のアイテム情報
        private int m_price;                       // 値段
        private int m_priceUnitColor;              // 値段の単位色
        private int m_itemNum;                     // 所持数
        private int m_maxStackCnt;                 // 最大スタック数
        private int m_equipAddAtk;                 // 追加装備パラメータ (攻撃力)
        private int m_equipAddDef;                 // 追加装備パラメータ (防御力)
        private int m_equipAddSpd;                 // 追加装備パラメータ (素早さ)
        private UI_Character3D m_uiCharacter3D;    // ３Ｄ人物着せ替え描画用
        private bool m_charaZoomSideLeft;          // true:戦闘中画面でキャラの3Dの表示を左側へ表示する場合
        /// <summary>
        /// -1 is the value after cleanup. setup copies the caller's limits, and draw uses m_limitW
        /// as the panel width for centring and m_limitH as the height passed to text blocks and the
        /// zoomed 3D frame.
        /// </summary>
        private int m_limitW = -1;                         // x方向のサイズ制限
        private int m_limitH = -1;                         // y方向のサイズ制限

        // 表示用文字列
        private wrap.String m_priceUnitStr = new wrap.String(string.Empty);  // 通貨単位文字列
        /// <summary>
        /// All four are built in setup and are null after cleanup. draw uses them without null
        /// checks whenever m_setuped is true, and setEquipAddParam rebuilds only the status block.
        /// </summary>
        private FormatText m_fmtStatus;            // ステータス
		private FormatText m_fmtEffect;            // エフェクト
		private FormatText m_fmtComment;           // コメント
		private FormatText m_fmtPotential;         // ポテンシャル

        // 配置情報
        private bool m_prevDraw;                   // true:前回ドロー済み = 有効

        /// <summary>
        /// Cleared at the start of every keyEventProceed and then set only from the 3D view's own
        /// state, so it reflects at most the latest input call.
        /// </summary>
        private bool m_isPushing;                  // true:あたり判定プッシュ中 = 3Dコンテンツを操作中


        //--------------------------------------------------------------
        //    [ constants ] 
        //--------------------------------------------------------------

        // 所持品表画像
        public static GuiImageIndex.IMAGE_NO[] imgNoBodyList = new GuiImageIndex.IMAGE_NO[]
        {
		    GuiImageIndex.IMAGE_NO.BODY_ICON_START,
		    GuiImageIndex.IMAGE_NO.BODY_ICON_LEFT_ARM,
		    GuiImageIndex.IMAGE_NO.BODY_ICON_HEAD,
		    GuiImageIndex.IMAGE_NO.BODY_ICON_WAIST,
		    GuiImageIndex.IMAGE_NO.BODY_ICON_LEG,
		    GuiImageIndex.IMAGE_NO.BODY_ICON_BACK,
		    GuiImageIndex.IMAGE_NO.BODY_ICON_SHOULDER,
		    GuiImageIndex.IMAGE_NO.BODY_ICON_RING,
		};

        // ハイライト表示時の名称の色
        private static string m_labelColor = "@cE5BE71";

        // 区切り線・ラベル表示時の色
        private static int m_lineColor = Graphics.getColorOfRGB(229, 190, 113);


        //--------------------------------------------------------------
        //    [ public method ] 
        //--------------------------------------------------------------

        //--------------------------------------------------------------
        // 概要   : クリア
        // 処理     : 
        // 引数     : 
        // 戻り値 :  void : 
        //--------------------------------------------------------------
		public void cleanup()
		{
			// business layer's data
            misaRex.InstanceManager im = misaRex.InstanceManager.getInstance();
			// cleanup is also where the shared GameDataSet is fetched, so m_iGDS stays null until
			// cleanup or initialize has run once; makeItemPotentialText and drawDurabilityBar both
			// dereference it.
			m_iGDS = (misaRex.GameDataSet)im.getInstance(misaRex.INSTANCEID.GAMEDATASET);

            // The existing 3D view is closed and released here; initialize creates a fresh one
            // right after calling cleanup.
            if (m_uiCharacter3D != null)
            {
                m_uiCharacter3D.close();
                m_uiCharacter3D = null;
            }

			// Limits return to -1 and every display flag, cached value and text block is cleared.
			// With m_setuped false, draw and keyEventProceed do nothing until setup runs again.
			// The add-parameter values are not touched here; setup zeroes them.
			m_limitW = -1;
			m_limitH = -1;

			m_level = 0;
			m_classBit = 0;
			m_sexBit = 0;
			m_isThumbnail = false;
			m_showPrice = false;
			m_showItemNum = false;
			m_showUniqueStatus = false;
            m_showCharacter3D = false;
            m_showEquipAddParam = false;
            m_charaZoomSideLeft = false;
			m_isAddSetCount = false;
            m_commentFlags = 0;
            m_itemData = null;
            m_setuped = false;
			m_price = 0;
			m_priceUnitStr = new wrap.String(string.Empty);
			m_priceUnitColor = 0;
			m_itemNum = 0;
			m_maxStackCnt = 0;
			m_fmtStatus = null;
			m_fmtEffect = null;
			m_fmtComment = null;
			m_fmtPotential = null;
			m_prevDraw = false;
        }

        //--------------------------------------------------------------
        // 概要   : 初期化
        // 処理     : 
        // 引数     : 
        // 戻り値 :  bool : 
        //--------------------------------------------------------------
        public bool initialize(bool isMyStatus)
        {
			// cleanup runs first so that m_iGDS is loaded before the StatusShow lines below use
			// it, and so that any earlier 3D view is closed.
			cleanup();

            m_uiCharacter3D = new UI_Character3D();
            // For the player's own character, the shared StatusShow record is cleared and refilled
            // with the player's status and character id. When isMyStatus is false, it is left as
            // the caller set it.
            if (isMyStatus)
            {
                // 自分のキャラの場合
                m_iGDS.m_StatusShow.Clear();
                m_iGDS.m_StatusShow.SetStatus(m_iGDS.m_myStatus);
                m_iGDS.m_StatusShow.SetCharacterID(m_iGDS.m_myCharacterId);
            }
            // The view starts at 0,0 with size -1,-1; draw3DCharaFrame repositions and resizes it
            // on every frame.
            m_uiCharacter3D.initialize(0, 0, -1, -1, false);

			return true;
        }

        //--------------------------------------------------------------
        // 概要   : キャラ３D表示用部品の取得
        // 処理     : 
        // 引数     : 
        // 戻り値 :  UI_Character3D : キャラ３D表示用部品
        //--------------------------------------------------------------
        public UI_Character3D getUICharacter3D()
        {
            // Returns the live instance, which is null after cleanup; the caller and this panel
            // then work on the same object.
            return m_uiCharacter3D;
        }

        //--------------------------------------------------------------
        // 概要   : setup
        // 処理     : 
        // 引数     : 
        // 戻り値 :  void : 
        //--------------------------------------------------------------
        public void setup(
            misaRex.ItemDataSet itemData,  // [I] アイテム情報
            bool showCharacter3D,           // [I] true:キャラ３D表示のための枠領域を確保する
            bool showUniqueStatus,          // [I] true:限定ステータスを表示する
            bool isAddSetCount,             // [I] true:名前に「{n}個」を付与する。
            int commentFlags,               // [I] フレーバーテキストの解釈時に使用する情報
            bool isThumbnail,               // [I] true:サムネイル表示
            int level,                      // [I] 表示時のレベル
            int classBit,                   // [I] 表示時のClassBit
            int sexBit,                     // [I] 表示時のSexBit
            int limitW,                     // [I] x方向制限サイズ
            int limitH                      // [I] y方向制限サイズ 
            )
        {
            // m_setuped is dropped first and raised only at the end, after every text block has
            // been rebuilt.
            m_setuped = false;

            //--------------------------------
            // 外部情報の取得
            //--------------------------------
            m_itemData = itemData;
            m_level = level;
            m_classBit = classBit;
            m_sexBit = sexBit;
			// Price and stock display are switched off here, so callers must call setPriceInfo and
			// setItemNumInfo after setup, not before, for them to appear.
			setPriceInfo(false, 0, null, 0);
			setItemNumInfo(false, 0, 0);
            m_showUniqueStatus = showUniqueStatus;
            m_showCharacter3D = showCharacter3D;
            // Add-parameter display is reset too; a later setEquipAddParam rebuilds the status
            // text with its values.
            m_showEquipAddParam = false;
            m_equipAddAtk = 0;
            m_equipAddDef = 0;
            m_equipAddSpd = 0;
			m_isAddSetCount = isAddSetCount;
            m_commentFlags = commentFlags;
            m_isThumbnail = isThumbnail;
			m_limitW = limitW;
			m_limitH = limitH;

			//------------------------------
			// フォーマット情報作成
			//------------------------------
			m_fmtStatus = new FormatText();
			// The status text reads the level, class, sex and add-parameter fields, so it is built
			// only after all of them are assigned above. Each block is built once here and only
			// redrawn per frame, so changing the item needs a new setup.
			m_fmtStatus.setText( makeItemStatusText( m_itemData, m_showUniqueStatus ) );

			m_fmtEffect = new FormatText();
			m_fmtEffect.setText( makeItemEffectText( m_itemData ) );

			m_fmtComment = new FormatText();
			m_fmtComment.setText( makeItemCommentText( m_itemData, m_commentFlags ) );

			m_fmtPotential = new FormatText();
			m_fmtPotential.setText( makeItemPotentialText( m_itemData ) );

            // m_prevDraw is cleared so that keyEventProceed ignores input until the new content
            // has been drawn once.
            m_setuped = true;
            m_prevDraw = false;
        }

        //--------------------------------------------------------------
        // 概要   : 値段情報の設定
        // 処理     : 
        // 引数     : 
        // 戻り値 :  void : 
        //--------------------------------------------------------------
        public void setPriceInfo(
			bool showPrice,              // [I] true:値段を表示する
            int price,                   // [I] 値段
			wrap.String priceUnitStr,      // [I] 通貨単位文字列
			int priceUnitColor           // [I] 通貨単位色
		)
        {
			m_showPrice = showPrice;
			// When hidden, the values are zeroed and the unit string is replaced by an empty one,
			// so a later setPriceInfo(true, ...) must supply all three again.
			if (m_showPrice)
			{
				m_price = price;
				m_priceUnitStr = priceUnitStr;
				m_priceUnitColor = priceUnitColor;
			}
			else
			{
				m_price = 0;
				m_priceUnitStr = new wrap.String();
				m_priceUnitColor = 0;
			}
        }

        //--------------------------------------------------------------
        // 概要   : 所持数情報の設定
        // 処理     : 
        // 引数     : 
        // 戻り値 :  void : 
        //--------------------------------------------------------------
        public void setItemNumInfo(
			bool showItemNum,           // [I] true:所持数を表示する
            int itemNum,                // [I] 所持数
			int maxStackCnt             // [I] 最大スタック数
		)
        {
			m_showItemNum = showItemNum;

			// Values are kept only while display is on. drawPlayerItemNum shows "n / max" only
			// when max exceeds 1, so passing 0 or 1 shows the count alone.
			if (m_showItemNum)
			{
				m_itemNum = itemNum;
				m_maxStackCnt = maxStackCnt;
			}
			else
			{
				m_itemNum = 0;
				m_maxStackCnt = 0;
			}
        }

		//--------------------------------------------------------------
		// 概要   : 追加装備パラメータ
		// 処理     : 
		// 引数     : 
		// 戻り値 :  void : 
		//--------------------------------------------------------------
		public void setEquipAddParam(
			bool showEquipAddPram,  // [I] 装備アイテムをみるときのみ true
			int addAtk,             // [I] 追加装備パラメータ (攻撃力)
			int addDef,             // [I] 追加装備パラメータ (防御力)
			int addSpd              // [I] 追加装備パラメータ (素早さ)
		)
		{
			m_showEquipAddParam = showEquipAddPram;

			// Values are stored only when shown. With showEquipAddPram false all three become 0,
			// and makeItemStatusText skips the comparison suffix.
			if (m_showEquipAddParam)
			{
				m_equipAddAtk = addAtk;
				m_equipAddDef = addDef;
				m_equipAddSpd = addSpd;
			}
			else
			{
				m_equipAddAtk = 0;
				m_equipAddDef = 0;
				m_equipAddSpd = 0;
			}

			// setup中にステータス文字列を用意しているが、加算値がセットされた後に
			// ステータス文字列の再作成を行わせるためのもの

			// コメントにアイテム装備パラメータ文字を差し込む。(念のためチェックしている)
			if( m_fmtStatus != null && m_itemData != null )
			{
				// 装備アイテムステータスを再設定
				m_fmtStatus.setText(makeItemStatusText(m_itemData, m_showUniqueStatus));
			}
		}

		//--------------------------------------------------------------
		// 概要   : キャラの3D表示を左側へ表示する場合
		// 処理     : 
		// 引数     : 
		// 戻り値 :  void : 
		//--------------------------------------------------------------
		public void setCharaZoomSideLeft(bool left)
		{
			// Read only in draw3DCharaFrame's side-zoom branch, where it changes the side offset
			// handed to the 3D view.
			m_charaZoomSideLeft = left;
		}

        //--------------------------------------------------------------
        // 概要   : リセット
        // 処理     : 
        // 引数     : 
        // 戻り値 :  void : 
        //--------------------------------------------------------------
        public void reset()
        {
            // Unlike cleanup, this keeps the item and the built texts but hides the panel: draw
            // returns at once, keyEventProceed returns false and checkUpdate reports that an
            // update is needed.
            m_setuped = false;
            m_prevDraw = false;
        }

        //--------------------------------------------------------------
        // 概要   : アイテム更新判定
        // 処理     : 
        // 引数     : 
        // 戻り値 : bool
        //--------------------------------------------------------------
        public bool checkUpdate(
            misaRex.ItemDataSet itemData  // [I] アイテム情報
            )
        {
            // The setup check comes first, so a panel that was reset or never set up is always
            // refreshed, even for the same item.
            if (!m_setuped)
            {
                // 内容が無い場合は更新が必要
                return true;
            }
            // References are compared here, not contents; a different ItemDataSet object always
            // needs an update, even if it describes the same item.
            if (m_itemData != itemData)
            {
                // アイテムが違ったら更新必要
                return true;
            }
            // Past the previous test both references are equal, so this catches a panel set up
            // without an item being asked about no item.
            if ((m_itemData == null) && (itemData == null))
            {
                return false;
            }
            // Reached only when both references point to the same object; item id, stack count and
            // item number are then compared field by field.
            if (m_itemData.getItemId() != itemData.getItemId() 
                || m_itemData.getStackCnt() != itemData.getStackCnt()
                || m_itemData.getItemNum() != itemData.getItemNum()) 
            {
                return true;
            }
            return false;
        }


        //--------------------------------------------------------------
        // 概要   : ドロー
        // 処理     : イベント処理が終了した後なので、座標を指定し描画する
        // 引数     : 
        // 戻り値 : なし
        //--------------------------------------------------------------
        public void draw(
            Graphics g,    // [I/ ] Graphicsクラスのインスタンス
            int ox,        // [I] x座標(原点)
            int oy,        // [I] y座標(原点)
            int pri        // [I] プライオリティ
            )
        {
            // Nothing is drawn before setup. Layout runs top to bottom, with posy as the running
            // offset below oy.
            if (!m_setuped)
            {
                return;
            }

            // 内部情報の取得
            FontObject fontObj = GuiManager.defaultFont;
            int fontHeight = fontObj.getHeight();

            // All text blocks draw at 85% of the default font, and lineHeight is that scaled
            // height, used to reserve fixed rows. For example, a font height of 20 gives a
            // lineHeight of 17.
            float tmpScale = 0.85f;
            int lineHeight = (int)((float)fontHeight * tmpScale);
            int white = Graphics.getColorOfRGB(255, 255, 255);
            int posy = 0;

            //--------------------------------
            // アイテム名の表示
            //--------------------------------
            drawNamePlate( m_itemData, ox, oy, m_limitW, pri );
            // The name plate always takes a fixed 35 pixels, whatever the name's height and
            // whether or not an item is present.
            posy += 35;

            // 装備品の特定場合にステータスの表示を行わないスペースを確保。
            bool viewStatus = true;

            //--------------------------------
            // ３Ｄ人物着せ替え描画(装備アイテムの場合)
            //--------------------------------
            if( m_showCharacter3D && m_itemData != null && m_itemData.isCategoryEquip() )
            {
                // キャラ３D表示する場合
                draw3DCharaFrame( g, ox + m_limitW - 10 - 123, oy + 65, pri + 5 );

                // ズーム表示中はステータスを表示しない
                if( m_uiCharacter3D != null && m_uiCharacter3D.isZoomMode() && 
                   (UI_Character3D.ZOOM_TYPE)m_uiCharacter3D.getZoomType() == UI_Character3D.ZOOM_TYPE.ZOOM )
                {
                    // In full zoom the 3D frame covers the panel (draw3DCharaFrame sizes it to
                    // m_limitW - 30 wide), so every status, price, stock and text block below is
                    // skipped. The side zoom types still draw them.
                    viewStatus = false;
                }
            }

            //--------------------------------
            // 基本ステータスの表示
            //--------------------------------
            if( viewStatus )
            {
                // 装備情報
                drawEquipItemStatus(m_itemData, ox + 10, oy + posy, m_limitW - 20, m_showUniqueStatus, pri);

                // 数量、金額情報
                int addPriceUnitY = 0;
                // Price position depends on the 3D option. With it, the price sits at the top of
                // the status area and stock 24 pixels lower; without it, the price is 50 down and
                // stock 74 down. Without a price, stock starts at the top of the area.
                if (m_showPrice)
                {
                    if (m_showCharacter3D)
                    {
                        drawPrice(ox, oy + posy, m_price, m_priceUnitStr, m_priceUnitColor, pri);
                        addPriceUnitY += 24;
                    }
                    else
                    {
                        drawPrice(ox, oy + posy + 50, m_price, m_priceUnitStr, m_priceUnitColor, pri);
                        addPriceUnitY += 74;
                    }
                }
                if (m_showItemNum)
                {
                    if (m_showCharacter3D)
                    {
                        int itemnumOffsetX = 0;
                        // In the 3D layout, stock text for equipment is shifted 20 pixels left of
                        // centre; other categories stay centred on m_limitW.
                        if (m_itemData != null && m_itemData.isCategoryEquip())
                        {
                            itemnumOffsetX = -20;
                        }
                        drawPlayerItemNum(ox + itemnumOffsetX, oy + posy + addPriceUnitY, m_itemNum, m_maxStackCnt, pri);
                    }
                    else
                    {
                        drawPlayerItemNum(ox, oy + posy + addPriceUnitY, m_itemNum, m_maxStackCnt, pri);
                    }
                }

                // ステータス文の描画
                posy += 80;

                // Status text starts 80 below the plate (posy 115) and is limited to m_limitW -
                // 150 wide. This keeps the right-hand column clear for the 3D frame placed at
                // m_limitW - 133.
                m_fmtStatus.draw(fontObj, white, ox + 10, oy + (int)((float)posy), m_limitW - 10 - 140, m_limitH, 1, 0, tmpScale, 0, 0, -1, false, false, false, false, pri);

                // Nine scaled rows are reserved whatever the status text's real length, so the
                // effect block always starts at the same height. With lineHeight 17 that is 162
                // pixels, putting it at posy 277.
                posy += (lineHeight + 1) * 9;

                // エフェクト文の描画
                m_fmtEffect.draw(fontObj, white, ox + 10, oy + (int)((float)posy), m_limitW - 20, m_limitH, 1, 0, tmpScale, 0, 0, -1, false, false, false, false, pri);

                // Two rows (36 pixels at lineHeight 17) are reserved for the effect line, even
                // though that line is empty for non-equipment.
                posy += (lineHeight + 1) * 2;

                // ポテンシャル文描画
				if (m_fmtPotential != null && !m_fmtPotential.empty())
				{
					// Potential text replaces both the divider and the flavour text. It is
					// non-empty only for equipment with potential info while the reinforce window
					// exists.
					posy += 11;
					m_fmtPotential.draw(fontObj, white, ox + 10, oy + (int)((float)posy), m_limitW - 20, m_limitH, 1, 0, tmpScale, 0, 0, -1, false, false, false, false, pri);
				}
				else
				{
					// Otherwise a 2-pixel divider in the label colour, inset 40 pixels on each
					// side, is drawn 6 pixels down, and the flavour text follows 11 pixels below
					// the reserved rows.
					GuiManager.setColor(m_lineColor);
					GuiManager.fillRect(ox + 40, oy + posy + 6, m_limitW - 40 * 2, 2, pri);
					posy += 11;

					// フレーバーテキスト描画
					m_fmtComment.draw(fontObj, white, ox + 10, oy + (int)((float)posy), m_limitW - 20, m_limitH, 1, 0, tmpScale, 0, 0, -1, false, false, false, false, pri);
				}
            }

            // Marks this frame as drawn; keyEventProceed consumes the flag, so input is handled at
            // most once per draw.
            m_prevDraw = true;
        }


		//--------------------------------------------------------------
		// 概要   : キーイベント処理
		// 処理     : 
		// 引数     : 
		// 戻り値 : bool
		//--------------------------------------------------------------
		public bool keyEventProceed(
			util.MultiKeyInput mkeyInput  // [I] キー入力
		)
		{
			// m_isPushing is cleared before the early returns, so a push state from an earlier
			// call never survives a call that does not reach the 3D view.
			m_isPushing = false;
			if (!m_setuped)
			{
				return false;
			}
			if (!m_prevDraw)
			{
				return false;
			}
			// The flag is consumed here, so a second call before the next draw returns false.
			m_prevDraw = false;
			bool isNextLoop = false;		// ループ継続状態

			// ３Ｄ人物着せ替え描画(装備アイテムの場合)
			if (m_uiCharacter3D != null && m_showCharacter3D && m_itemData != null && m_itemData.isCategoryEquip())
			{
				// The 3D view's result becomes this method's return value, and its push state is
				// copied afterwards whether that result was true or false.
				if (m_uiCharacter3D.keyEventProceed(mkeyInput))
				{
                    isNextLoop = true;
				}
				m_isPushing = m_uiCharacter3D.isPushing();
			}

			// Always false when the item is not equipment or 3D display is off, since input only
			// ever reaches the 3D view.
			return isNextLoop;
		}



        //--------------------------------------------------------------
        // 概要   : あたり判定プッシュ中か
        // 処理     : 
        // 引数     : 
        // 戻り値 :  bool : true: プッシュ中 = 3Dコンテンツを操作中
        //--------------------------------------------------------------
        public bool isPushing()
        {
            // Reflects only the most recent keyEventProceed call.
            return m_isPushing;
        }


		//--------------------------------------------------------------
		// 概要   : ３Ｄ人物着せ替え描画の制御
		// 処理     : 
		// 引数     : 
		// 戻り値 : なし
		//--------------------------------------------------------------
		public void proceed(float oneFrameSpeed)
		{
			// Advances the 3D view by the frame time whenever one exists, even if the panel is not
			// set up or not showing it.
			if (m_uiCharacter3D != null)
			{
				m_uiCharacter3D.proceed(oneFrameSpeed);
			}
		}



        //--------------------------------------------------------------
        //    [ private method ] 
        //--------------------------------------------------------------

		//--------------------------------------------------------------
		// 概要   : アイテム名称の描画
		// 処理     : 
		// 引数     : 
		// 戻り値 :  void : 
		//--------------------------------------------------------------
		private void drawNamePlate(
            misaRex.ItemDataSet itemData,  // [I] アイテム情報
			int ox, int oy,                 // [I] 表示位置
			int limitW,                     // [I] 幅
			int pri                         // [I] プライオリティ
		)
        {
			// No plate is drawn for a null item, leaving the panel's top 35 pixels empty.
			if ( itemData == null )
			{
				return;
			}

			// 装備アイコン分の幅を計算
			int equipMarkImgW = GuiImage.getW( GuiImageIndex.IMAGE_NO.EQUIP_MARK_RIGHT );

			// This is the width reserved for the decorative marks on both ends: two mark images
			// plus 32 pixels of padding. For example, a 20-pixel mark gives 72.
			int equipMarkPartW = equipMarkImgW * 2 + 28 + 4;

			int equipIconW = 0;
			// The mini icon width plus a 1-pixel gap is counted for the own-equip marker or,
			// failing that, the other-class marker. The same order decides which icon is drawn
			// later.
			if( itemData.nEquipPoint != 0 )
			{
				equipIconW += GuiImage.getW( GuiImageIndex.IMAGE_NO.EQUIP_MINIICON ) + 1;
			}
			else if( itemData.isOtherClassEquiped() )
			{
				equipIconW += GuiImage.getW( GuiImageIndex.IMAGE_NO.EQUIP_OTHER_MINIICON ) + 1;
            }

			// アイテム名を作る
			wrap.String itemName = makeItemName(itemData, m_isAddSetCount);

			// アイテム名幅、高さの計算
			int nameSw = 0;
			int nameSh = 0;

			nameSw = Utilwl3d.FONT_TINY.getBBoxWidth( itemName );
			nameSh = Utilwl3d.FONT_TINY.getBBoxHeight( itemName );

			// アイテム名幅が大きい場合
			int itemNameAllowW = limitW - equipMarkPartW - 20;
			float tmpScale = 1.0f;
			// A name too wide for the space between the marks is shrunk, but never below 80%. For
			// example, limitW 400 with 72 reserved for marks leaves 308: a 350-pixel name with no
			// icon scales to 0.88, while a 500-pixel name gives 0.616, clamped to 0.8. nameSw is
			// then set to the allowed width, not the scaled width.
			if( nameSw + equipIconW > itemNameAllowW )
			{
				tmpScale = (float)(itemNameAllowW - equipIconW) / (float)nameSw;
				if( tmpScale < 0.8f )
				{
					tmpScale = 0.8f;
				}
				nameSw = itemNameAllowW - equipIconW;
			}

			// アイテム名座標計算(アイテム名の場合センター位置、それ以外の場合、１枚の板にアイテム名+アイコンなので少し左に寄せる
			int nameX = ox + ( m_limitW - nameSw ) / 2;
			// Only a shrunk name is moved right by half the icon width, making room for the icon
			// drawn immediately left of nameX.
			if( tmpScale != 1.0f )
			{
				nameX += equipIconW / 2;
			}

			// 描画文字スケールによる差異補正
			int equipMarkPlateX = GuiImage.getW( GuiImageIndex.IMAGE_NO.MARK_SUBWIN_FRAME );
			// The plate starts at the frame image's own width and widens to fit name, icon and
			// marks, capped at limitW - 20; it is then centred in limitW.
			if( nameSw + equipIconW + equipMarkPartW > equipMarkPlateX )
			{
				equipMarkPlateX = nameSw + equipIconW + equipMarkPartW;
				if( equipMarkPlateX > limitW - 20 )
				{
					equipMarkPlateX = limitW - 20;
				}
			}

			// 板の開始X位置
			int plateLeftX = ox + ( limitW - equipMarkPlateX ) / 2;

            // アイテム名のY位置
            int nameypos = oy + (nameSh - (int)(nameSh * tmpScale)) / 2;

            //-------------------
            // 文字色の決定
            //-------------------

            // 装備制限による
            int strColor = Graphics.getColorOfRGB(0, 255, 0);
            // The name is green by default and turns red only when the check for its own category
            // fails for the stored level, sex and class. Items that are neither equipment nor
            // usable stay green.
            if (itemData.isCategoryEquip())
            {
                // 装備アイテムの場合
                if (!itemData.checkEquipLimit(m_level, m_sexBit, m_classBit))
                {
                    // 条件を満たしていないので赤色で表示
                    strColor = Graphics.getColorOfRGB(255, 0, 0);
                }
            }
            else if (itemData.isCategoryUse())
            {
                // アイテム使用アイテムの場合
                if (!itemData.checkUseLimit(m_level, m_sexBit, m_classBit))
                {
                    // 条件を満たしていないので赤色で表示
                    strColor = Graphics.getColorOfRGB(255, 0, 0);
                }
            }

            //-------------------
            // 描画
            //-------------------

            // 個数によって、板の範囲が変わってしまう為、一度変数には入れずに、直接描画関数に入れている
            DrawUtility.drawLineHW( GuiImageIndex.IMAGE_NO.MARK_SUBWIN_FRAME, plateLeftX, nameypos - 13, equipMarkPlateX, GuiImage.getH( GuiImageIndex.IMAGE_NO.MARK_SUBWIN_FRAME ), pri );

			// Y positions are relative to nameypos, which is oy lowered by half the height lost to
			// scaling. For example, a 20-pixel name at 0.8 gives (20 - 16) / 2 = 2. The marks sit
			// at pri+1, the name at pri+2 and the icon at pri+3, above the plate.
			GuiManager.drawImage( GuiImageIndex.IMAGE_NO.EQUIP_MARK_LEFT, plateLeftX + 14, nameypos - 13 + 8, pri + 1 );
			GuiManager.drawImage( GuiImageIndex.IMAGE_NO.EQUIP_MARK_RIGHT, plateLeftX + equipMarkPlateX - 14 - equipMarkImgW - 2, nameypos - 13 + 8, pri + 1 );

			drawStringColor(itemName, nameX, nameypos, strColor, tmpScale, pri + 2);

			// ちょっと簡易だが表示制限は装備アイテムの場合
			if( itemData.nEquipPoint != 0 )
			{
				GuiManager.drawImage( GuiImageIndex.IMAGE_NO.EQUIP_MINIICON, nameX - equipIconW, nameypos - 3, pri + 3 );
            }
			else if ( itemData.isOtherClassEquiped() )
			{
				GuiManager.drawImage( GuiImageIndex.IMAGE_NO.EQUIP_OTHER_MINIICON, nameX - equipIconW, nameypos - 3, pri + 3 );
			}

			// Dress-up items get a second line below the plate: a marker image and the dress-up
			// name in yellow. This line is centred by FONT_SMALL width and uses priority 1
			// whatever pri is.
			if (itemData.isDressUpFlagTarget()) 
			{
				nameypos += GuiImage.getH( GuiImageIndex.IMAGE_NO.MARK_SUBWIN_FRAME ) - 15;

				nameSw = Utilwl3d.FONT_SMALL.getBBoxWidth( itemData.getDressUpItemName() );
				nameX = ox + ( limitW - nameSw ) / 2;
				GuiManager.drawImage( GuiImageIndex.IMAGE_NO.TRAINING_MARK_X, nameX, nameypos, 1 );

				GuiManager.setColor( Graphics.getColorOfRGB( 255, 255, 0 ) );
				GuiManager.drawString( itemData.getDressUpItemName() , nameX + 24, nameypos + 2, (float)0.85f, 1, GuiManager.ANC_LT ); 
			}
		}


		//--------------------------------------------------------------
		// 概要   : 文字列表示
		// 処理     : 
		// 引数     : 
		// 戻り値 :  void : 
		//--------------------------------------------------------------
		public void drawStringColor(
			wrap.String str, int posx, int posy,
			int color,
			float scale,
			int priority
		    )
		{
			// The colour is set globally before drawing, and the scale is applied to the returned
			// Text on both axes after it is created.
			GuiManager.setColor(color);
			miveVan.Text txt = GuiManager.drawString(str, posx, posy, priority);
            txt.setScale(scale, scale);
		}


		//--------------------------------------------------------------
		// 概要   : アイテムステータスの描画
		// 処理     : 
		// 引数     : 
		// 戻り値   :  void : 
		//--------------------------------------------------------------
		private void drawEquipItemStatus( 
			misaRex.ItemDataSet itemData, 
			int ox, int oy,
			int limitW,
			bool showUniqueStatus,
			int pri 
			)
        {
			// Null and non-equipment items get no icon or gauges, which leaves that part of the
			// status area empty.
			if ( itemData == null )
			{
				return;
			}
			// 装備アイテムのみに対応
			if ( itemData.getCategory() != (int)misaRex.ITEM_CATEGORY.EQUIP )
			{
				return;
			}
			//---------------
			// 部位アイコン描画
			//---------------
			int partIconIndex = itemData.convEquipPoint( itemData.getSrcEquipPointBit() ) - 1;
			// The convEquipPoint result minus one indexes imgNoBodyList, and results of 0 or less
			// draw no icon. For example, a result of 3 selects BODY_ICON_HEAD.
			if( partIconIndex >= 0 )
            {
                GuiManager.drawImage(imgNoBodyList[partIconIndex], ox, oy, pri);
			}

			//---------------
			// 耐久力バー描画
			//---------------
			if ( !showUniqueStatus )
			{
				// Gauges appear only when unique status is shown. They are placed 80 right of and
				// 18 below the icon, and the second gauge goes below the first when the 3D frame
				// is shown.
				return;
			}
			drawDurabilityBar( itemData, ox + 80, oy + 18, m_showCharacter3D, pri );
        }


        //--------------------------------------------------------------
        // 概要   : 耐久力バー描画 装備用
        // 処理     : 
        // 引数     : 
        // 戻り値   : なし
        //--------------------------------------------------------------
        private void drawDurabilityBar(
            misaRex.ItemDataSet data,
            int posx, int posy,
            bool bDispVert,         // 縦表示
            int pri
        )
        {
            // 装備中のアイテム情報なのでとりえず
            if (data.lItemId == -1 || data.getDurability() < -2
                || data.getDurabilityMax() == 0)
            {
                // Items with id -1, durability below -2 or a maximum of zero get no gauges. The
                // zero check also keeps the divisions below from dividing by zero.
                return;
            }


            // ★★★ 強化経験値バーは、修復経験値バーの裏側に描かれるので注意 //
            int nRepCur = 100;     // デフォ
            // nRepCur 100 means a full gauge and 90 is the gauge's full pixel width. Each gauge is
            // drawn as a frame image plus a black bar covering the unfilled part, from offset 9 +
            // nRepWidth with width 90 - nRepWidth.
            int nRepWidth = 90; // デフォルトがx:114,y:19ででるように
            GuiManager.setColor(Graphics.getColorOfRGB(0, 0, 0));

            // 長期ユーザー(着せ替え中では無い)の場合は修復経験値 //
            // ★★★ 順番に注意
            if (!data.isDressUpFlagComp())
            {
                // When isPayMember is true, the first gauge shows forge progress, so 50 percent
                // fills 45 pixels. Otherwise a durability of 0 or more is shown against the
                // maximum: 30 of 120 gives nRepCur 25 and width 22, leaving a 68-pixel black bar.
                // Durability -1 or -2 leaves the gauge full.
                if (m_iGDS.isPayMember())
                {
                    // 成長許可が下りている会員である場合
                    nRepWidth = 90 * data.getForgeExpProgress() / 100;
                }
                else if (data.getDurability() >= 0)
                {
                    // それ以外の場合には耐久度が素の状態でのバー表示をおこなう
                    nRepCur = data.getDurability() * 100 / data.getDurabilityMax();
                    nRepWidth = 90 * nRepCur / 100;
                }

                int posxRepGage = posx;
                int posyRepGage = posy;

                // 枠
                GuiManager.drawImage(GuiImageIndex.IMAGE_NO.ITEM_EXP_BAR, posxRepGage, posyRepGage, pri);

                // ゲージの背景部分
                GuiManager.fillRect(posxRepGage + 9 + nRepWidth, posyRepGage + 15, 90 - nRepWidth, 6, pri + 1);
            }

            // 着せ替え中(武器/防具は、表側に着せ替え耐久度)
            if (data.isDressUpFlag())
            {
                // 着せ替え用耐久度を使いたいので耐久度は１００にしておき、ゲージ表示の際に専用項目を見る
                nRepCur = 100;
                // Dress-up items get a second gauge, which prefers the separate durability pair. A
                // maximum of 0 or less falls back to the main pair, whose maximum the guard above
                // already proved non-zero. A negative durability leaves the gauge full.
                int nDurability = data.getDurability2();
                int nDurabilityMax = data.getDurabilityMax2();
                if ( nDurabilityMax <= 0 )
			    {
                    nDurability = data.getDurability();
                    nDurabilityMax = data.getDurabilityMax();
			    }
                if ( nDurability >= 0 )
                {
                    nRepCur = nDurability * 100 / nDurabilityMax;
                }

                // By default the second gauge sits 114 pixels to the right of the first.
                int posxDrGage = posx + 114;
                int posyDrGage = posy;

                // 修復経験値バーが縦表示モードの場合には強化バーを横に表示する
                if (bDispVert)
                {
                    posxDrGage = posx;
                    posyDrGage = posy + 30;
                }

                // 枠
                GuiManager.drawImage(GuiImageIndex.IMAGE_NO.ITEM_EP_BAR, posxDrGage, posyDrGage, pri);

                // ゲージ
                nRepWidth = 90 * nRepCur / 100;
                GuiManager.fillRect(posxDrGage + 9 + nRepWidth, posyDrGage + 15, 90 - nRepWidth, 6, pri + 1);
            }
        }


		//--------------------------------------------------------------
		// 概要   : 値段表示
		// 処理     : 
		// 引数     : 
		// 戻り値 :  void : 
		//--------------------------------------------------------------
		private void drawPrice( int ox, int oy, int money, wrap.String priceUnitStr, int priceUnitColor, int pri )
        {
			// The price text is message 500, a space and the amount. A non-empty unit string is
			// drawn 10 pixels after it in its own colour.
			wrap.String moneyStr = util.Util.getGameMessage( /* message.SYS_PRICE*/500) + " " + money;

			// 描画サイズ計算
			int unitW = 0;
			if( priceUnitStr.Length() > 0 )
			{
				unitW = Utilwl3d.FONT_TINY.getBBoxWidth( priceUnitStr ) + 10;
		    }

			int valueW = Utilwl3d.FONT_TINY.getBBoxWidth( moneyStr );

			// Value and unit are centred together in m_limitW. For example, width 400, value 100
			// and unit 40 plus its 10-pixel gap give drawPosX = ox + 125.
			int drawPosX = ox + ( m_limitW - valueW - unitW ) / 2;

		    // 描画値描画
			drawStringColor( moneyStr, drawPosX, oy, Graphics.getColorOfRGB(255, 255, 255), 1.0f, pri );

			// 描画単位描画
			if( priceUnitStr.Length() > 0 )
			{
				drawStringColor( priceUnitStr, drawPosX + valueW + 10, oy, priceUnitColor, 1.0f, pri );
            }

			// The marks bracket the text 4 pixels outside each side and are drawn at priority 0,
			// not pri.
			GuiManager.drawImage( GuiImageIndex.IMAGE_NO.EQUIP_MARK_LEFT, drawPosX - 4 - GuiImage.getW( GuiImageIndex.IMAGE_NO.EQUIP_MARK_RIGHT ), oy - 4, 0 );
			GuiManager.drawImage( GuiImageIndex.IMAGE_NO.EQUIP_MARK_RIGHT, drawPosX + 4 + valueW + unitW, oy - 4, 0 );
        }


		//--------------------------------------------------------------
		// 概要   : 所持数表示
		// 処理     : 
		// 引数     : 
		// 戻り値 :  void : 
		//--------------------------------------------------------------
		private void drawPlayerItemNum(
			int ox, int oy,
			int itemNum,
			int maxStackCnt,
			int pri
		    )
        {
			// 文字列作成
			wrap.String stockStr1 = util.Util.getGameMessage( /*message.ST_STOCK1*/506 );
			wrap.String stockStr2 = util.Util.getGameMessage( /*message.ST_STOCK2*/507 );

			wrap.String stock;
			// With a stack limit above 1 the count reads like "5 / 99"; otherwise it is just "5".
			if( maxStackCnt > 1 )
			{
				stock= new wrap.String( "" + itemNum + " / " + maxStackCnt );
		    }
			else
			{
				stock = new wrap.String( "" + itemNum );
            }

			// 描画サイズ計算
			int stockStrSw = Utilwl3d.FONT_TINY.getBBoxWidth( stockStr1 );
			int stockStr2Sw = Utilwl3d.FONT_TINY.getBBoxWidth( stockStr2 );
			int stockSw = Utilwl3d.FONT_TINY.getBBoxWidth( stock );

			// Widths and the two 10-pixel gaps are measured unscaled, and the strings are then
			// drawn at 0.9 scale at those unscaled offsets.
			int strW = stockStrSw + 10 + stockSw + 10 + stockStr2Sw;

			float tmpScale = 0.9f;

			int drawPosX = ox + ( m_limitW - strW * 1 ) / 2;

		    // 描画値描画
			drawStringColor( stockStr1, drawPosX, oy, m_lineColor, tmpScale, pri );
			drawStringColor( stock, drawPosX + stockStrSw + 10, oy, Graphics.getColorOfRGB(255, 255, 255), tmpScale, pri );
			drawStringColor( stockStr2, drawPosX + stockStrSw + 10 + stockSw + 10, oy, m_lineColor, tmpScale, pri );
        }


		//--------------------------------------------------------------
		// 概要   : ３Ｄキャラ表示
		// 処理     : 
		// 引数     : 
		// 戻り値 :  void : 
		//--------------------------------------------------------------
		public void draw3DCharaFrame(
			Graphics g,   // [I/ ] Graphicsクラスのインスタンス
			int posx, int posy,
		    int pri
		    )
        {
            // Does nothing once the view is gone. The mode bits are set on every call, so a change
            // in screen rotation applies on the next frame.
            if (m_uiCharacter3D == null)
            {
                return;
            }
            // The mask is 5 (bits 0 and 2) in this orientation and 7 (bits 0 to 2) otherwise.
            if ( miveVan.ResolutionSetting.RotateScreenNormal() )
            {
                // サイド表示ではモード増やさないので専用の定数指定
                m_uiCharacter3D.setZoomModeBits( ( 1 << 0 ) | ( 1 << 2 ) );    // モード : 基本ステータス, 詳細ステータス
            }
            else
            {
                m_uiCharacter3D.setZoomModeBits( ( 1 << 0 ) | ( 1 << 1 ) | ( 1 << 2 ) );    // モード : 基本ステータス, 詳細ステータス, ズーム
            }

			if( m_uiCharacter3D.isZoomMode() )
			{
				// In ZOOM mode the given posx is ignored: the view is placed 15 pixels from the
				// panel's left, with width m_limitW - 30 and height m_limitH - 205.
				if( m_uiCharacter3D.getZoomMode() == UI_Character3D.ZOOM_MODE.ZOOM )
				{
					// 現在、基本ステータス -> 詳細ステータス モードで、詳細ステータスの時は
					// 枠も最大サイズにする。
					m_uiCharacter3D.setPos( 15, posy );
					m_uiCharacter3D.setSize( m_limitW - 30, m_limitH - 205 );
					m_uiCharacter3D.setZoomType( UI_Character3D.ZOOM_TYPE.ZOOM, 0 );
				}
				else
				{
					// 本来の表示で両サイドスペースを除いた幅の真ん中にキャラのinfoを表示している場合
					int spaceW = (int)((miveVan.LayoutObject.VirtualScrWidth / miveVan.LayoutObject.ScreenScaleY - 20.0f ) / 0.85f - (float)m_limitW) / 2 - 30;
					// spaceW is half the screen width left beside the panel, less 30. For example,
					// with VirtualScrWidth / ScreenScaleY of 1280 and a 400-wide panel, (1260 /
					// 0.85 - 400) truncates to 1082, halves to 541 and ends at 511. The view's x
					// is then 400 - 511 - 15 = -126.
					m_uiCharacter3D.setPos( m_limitW - spaceW - 15, posy );
					m_uiCharacter3D.setSize( spaceW, m_limitH - 205 );

	                int existMode_offet = 20;
					// 戦闘画面の場合、個神ごと左側スペースを使い、右側はステータスで使っている為にモードは、戦闘画面と合わせて左側から表示する場合があるが、
	                // ６vsやアリーナ画面主体の物はサイドモード表示を左側固定にしてある。
	                if (m_charaZoomSideLeft)
	                {
	                    // The side offset is 20 by default; with m_charaZoomSideLeft set it
	                    // becomes -m_limitW - spaceW - 15, which is -926 in the example above.
	                    existMode_offet = -m_limitW - spaceW - 15;
	                }
					m_uiCharacter3D.setZoomType( UI_Character3D.ZOOM_TYPE.SIDE_R, existMode_offet );
				}
			}
			else
			{
				// 本来の表示です
				m_uiCharacter3D.setPos( posx, posy );
				// Outside zoom the view goes to the caller's posx and posy with size -1,-1, the
				// same size initialize gave it.
				m_uiCharacter3D.setSize( -1, -1 );
			}

			// ３D人物着せ替え表示
			m_uiCharacter3D.draw( g, pri );
		}


		//--------------------------------------------------------------
		// 概要   : 「アイテム名＋(数値個)」作成する。
		// 処理     : 
		// 引数     : 
		// 戻り値 :  wrap.String : 「アイテム名＋(数値個)」
		//--------------------------------------------------------------
		private wrap.String makeItemName(
			misaRex.ItemDataSet itemData,  // [I] アイテム情報
			bool isAddSetCount              // [I] true:名前に「{n}個」を付与する。
			)
        {
			// A null item gives an empty name.
			wrap.String nameStr = new wrap.String(string.Empty);

			if ( itemData == null )
			{
				return nameStr;
			}

			wrap.String strBuff = itemData.getName();
			if (isAddSetCount)
			{
				// With isAddSetCount and a stack above 1, the name becomes name + count + message
				// 677; for example, a stack of 3 appends "3" and that message. Stacks of 0 or 1
				// show the bare name.
				if (itemData.getStackCnt() > 1)
				{
				    nameStr = strBuff + itemData.getStackCnt() + util.Util.getGameMessage(/*message.SYS_ITEM_PACK*/677);
				}
				else
				{
					nameStr = strBuff;
				}
				return nameStr;
			}

			// Without the count option, the name is appended to an empty string.
			nameStr += strBuff;

            return nameStr;
        }


		//--------------------------------------------------------------
		// 概要   : アイテムの交換、売買状態メッセージを生成する
		// 処理   : 
		// 引数     : 
		// 戻り値 :  wrap.String : 
		//--------------------------------------------------------------
		public static wrap.String getTradeStateString(
			misaRex.ItemDataSet itemData  // [I] アイテム情報
			)
        {
			// A null item yields an empty string; otherwise the result is message 889 or 890,
			// chosen by isPresentable. The method is static and reads no panel state.
			if ( itemData == null )
			{
				return new wrap.String();
			}

			if (itemData.isPresentable())
			{
				// 交換可
				return util.Util.getGameMessage( /*SYS_PRESENTABLE*/889);
			}

			// 交換不可
			return util.Util.getGameMessage( /*SYS_NOT_PRESENTABLE*/890 );
        }


		//--------------------------------------------------------------
		// 概要   : 装備パラメータ用文字列
		// 処理     : 
		// 引数     : 
		// 戻り値 :  wrap.String : 
		//--------------------------------------------------------------
		private wrap.String makeEquipAddParamString(
			int value  // [I] 加算値
			)
        {
			// The template yields "(@c<colour><value>@cdefault)". For example, 3 gives
			// "(@c00FF00↑3@cdefault)", -2 gives "(@cFF0000↓2@cdefault)" with the minus sign
			// replaced by the arrow, and 0 gives "(@cdefault 0@cdefault)".
			wrap.String fmtStr = new wrap.String("(@c<COLOR><VALUE>@cdefault)");

			wrap.String colorUp = new wrap.String("00FF00");
			wrap.String colorDown = new wrap.String("FF0000");
			wrap.String colorNone = new wrap.String("default");

			wrap.String outStr;
			if( value > 0 )
			{
				outStr = Utilwl3d.replaceString( fmtStr, "<COLOR>", colorUp );
				outStr = Utilwl3d.replaceString( outStr, "<VALUE>", "↑" + value );
			}
			else if( value < 0 )
			{
				outStr = Utilwl3d.replaceString( fmtStr, "<COLOR>", colorDown );
				outStr = Utilwl3d.replaceString( outStr, "<VALUE>", "↓" + -value );
			}
			else
			{
				outStr = Utilwl3d.replaceString( fmtStr, "<COLOR>", colorNone );
				outStr = Utilwl3d.replaceString( outStr, "<VALUE>", " " + value );
			}

			return outStr;
        }


		//--------------------------------------------------------------
		// 概要   : アイテムステータスの文字列を作る
		// 処理     : 
		// 引数     : 
		// 戻り値 :  wrap.String : ステータス文字列
		//--------------------------------------------------------------
		private wrap.String makeItemStatusText(
			misaRex.ItemDataSet itemData,  // [I] アイテム情報
            bool showUniqueStatus           // [I] true:限定ステータスを表示する
			)
        {
			// Each category writes a template of label:value lines, with each label prefixed by
			// m_labelColor and the colour reset before the value. Every <LB_...> placeholder is
			// then replaced with a game message and every <VL_...> placeholder with item data. The
			// equipment case runs all its label replacements, including ones for lines the
			// template may not contain.
			wrap.String outStr = new wrap.String();

			if( itemData == null )
			{
				return outStr;
			}

			switch( itemData.getCategory() )
			{
	            // アクセサリー/武器/防具用
				case (int)misaRex.ITEM_CATEGORY.EQUIP:
					wrap.String equipAtk = new wrap.String( "" + itemData.nEquipWeaponDmg );
					wrap.String equipDef = new wrap.String( "" + itemData.nEquipArmorDef );
					wrap.String equipSpeed = new wrap.String( "" + itemData.nEquipWeaponDelay );
					wrap.String eqLimitLevel = new wrap.String( "" + itemData.nEquipLimitLevel );
					wrap.String eqLimitSex = new wrap.String( "" + itemData.getLimitSexStr( itemData.nEquipLimitSexBit ) );
					wrap.String eqLimitClass = itemData.getItemClassString( itemData.nEquipLimitClassBit );

					wrap.String baseText = new wrap.String();
					// With unique status on, rings get a break-rate line and equipment that is not
					// dress-up complete gets a repair-bonus line. Either one comes first, before
					// attack.
					if( showUniqueStatus )
					{
						if( itemData.isRing() )
						{
                            baseText += m_labelColor + "<LB_BRK>:@cdefault<VL_BRK>@n";
                        }
						else if ( !itemData.isDressUpFlagComp() )
						{
							baseText += m_labelColor + "<LB_RBONUS>:@cdefault<VL_RBONUS>@n";
						}
					}
					baseText += m_labelColor + "<LB_ATK>:@cdefault<VL_ATK>@n";
					baseText += m_labelColor + "<LB_DEF>:@cdefault<VL_DEF>@n";
					baseText += m_labelColor + "<LB_SPD>:@cdefault<VL_SPD>@n";
					baseText += m_labelColor + "<LB_LEVEL>:@cdefault<VL_LEVEL>@n";
					baseText += m_labelColor + "<LB_SEX>:@cdefault<VL_SEX>@n";
					baseText += m_labelColor + "<LB_CLASS>:@cdefault<VL_CLASS>@n";
                    if (itemData.isDispElementalPower())
                    {
                        baseText += m_labelColor + "<LB_ELP>:@cdefault<VL_ELP>@n";
                    }
                    baseText += m_labelColor + "<LB_TRADE>:@cdefault<VL_TRADE>@n";

					outStr = baseText;

					outStr = Utilwl3d.replaceString( outStr, "<LB_RBONUS>", util.Util.getGameMessage(856) );    // 基本ステータスラベル(修復加算%)
					outStr = Utilwl3d.replaceString( outStr, "<LB_SEX>", util.Util.getGameMessage(861) );       // 基本ステータスラベル(性別)
					outStr = Utilwl3d.replaceString( outStr, "<LB_CLASS>", util.Util.getGameMessage(862) );     // 基本ステータスラベル(職業)
					outStr = Utilwl3d.replaceString( outStr, "<LB_LEVEL>", util.Util.getGameMessage(860) );     // 基本ステータスラベル(レベル)
					outStr = Utilwl3d.replaceString( outStr, "<LB_ATK>", util.Util.getGameMessage(857) );       // 基本ステータスラベル(攻撃力)
					outStr = Utilwl3d.replaceString( outStr, "<LB_DEF>", util.Util.getGameMessage(858) );       // 基本ステータスラベル(防御力)
					outStr = Utilwl3d.replaceString( outStr, "<LB_SPD>", util.Util.getGameMessage(859) );       // 基本ステータスラベル(素早さ)
                    outStr = wl3d.Utilwl3d.replaceString(outStr, "<LB_BRK>", util.Util.getGameMessage(886));      // 基本ステータスラベル(破損確率)
					outStr = Utilwl3d.replaceString( outStr, "<LB_ELP>", util.Util.getGameMessage(863) );        // 基本ステータスラベル(属性ポイント)
					outStr = Utilwl3d.replaceString( outStr, "<LB_TRADE>", util.Util.getGameMessage(888) );      // 基本ステータスラベル(交換、売買)


					// The values for that first line follow the same ring and dress-up test as the
					// template, so the placeholder written is also the one filled. Repair bonus
					// falls back to "--" when the item returns an empty string.
					if( showUniqueStatus )
					{
						if( itemData.isRing() )
						{
                            outStr = Utilwl3d.replaceString( outStr, "<VL_BRK>", "" + itemData.nBrokenRate + "%" );    // 破損確率
                        }
						else if ( !itemData.isDressUpFlagComp() ) 
						{
							// 修復ボーナスが数値で返る形になってしまっていたので個別の関数で数値を返す形にしました。
							wrap.String nBonus = 0 < itemData.getRepairBonus().Length() ? itemData.getRepairBonus() : new wrap.String( "--" );
							outStr = Utilwl3d.replaceString( outStr, "<VL_RBONUS>", nBonus );
						}
					}
					bool errSex = false;
					bool errClass = false;
					bool errLevel = false;
					// Only the first unmet limit is marked, checked in the order sex, class,
					// level, and a bit or level of 0 skips its check. For example, a wrong sex and
					// a too-low level turn only the sex value red.
					if( m_sexBit > 0 && !itemData.checkEquipLimitSex( m_sexBit ) )
					{
						errSex = true;
					}
					else if( m_classBit > 0 && !itemData.checkEquipLimitClass( m_classBit ) )
					{
						errClass = true;
					}
					else if( m_level > 0 && !itemData.checkEquipLimitLevel( m_level ) )
					{
						errLevel = true;
					}
					if( errSex )
					{
						// Red is applied by wrapping the value in @cff0000 and @cdefault before
						// substitution.
						eqLimitSex = new wrap.String( "@cff0000" ) + eqLimitSex + "@cdefault";
					}
					outStr = Utilwl3d.replaceString( outStr, "<VL_SEX>", eqLimitSex );
					if( errClass )
					{
						eqLimitClass = new wrap.String( "@cff0000" ) + eqLimitClass + "@cdefault";
					}
					outStr = Utilwl3d.replaceString( outStr, "<VL_CLASS>", eqLimitClass );
					if( errLevel )
					{
						eqLimitLevel = new wrap.String( "@cff0000" ) + eqLimitLevel + "@cdefault";
					}
					outStr = Utilwl3d.replaceString( outStr, "<VL_LEVEL>", eqLimitLevel );

					// m_showEquipAddParam is read when the text is built, which is why
					// setEquipAddParam rebuilds it. The suffix follows the base value after a
					// space, as in "35 (@c00FF00↑3@cdefault)".
					if( m_showEquipAddParam )
					{
						equipAtk += " " + makeEquipAddParamString( m_equipAddAtk );
						equipDef += " " + makeEquipAddParamString( m_equipAddDef );
						equipSpeed += " " + makeEquipAddParamString( m_equipAddSpd );
					}

					outStr = Utilwl3d.replaceString( outStr, "<VL_ATK>", equipAtk );
					outStr = Utilwl3d.replaceString( outStr, "<VL_DEF>", equipDef );
					outStr = Utilwl3d.replaceString( outStr, "<VL_SPD>", equipSpeed );
					outStr = Utilwl3d.replaceString( outStr, "<VL_TRADE>", getTradeStateString(itemData) );
                    // The elemental line is added and filled only while isDispElementalPower is
                    // true.
                    if (itemData.isDispElementalPower())
                    {
                        outStr = Utilwl3d.replaceString(outStr, "<VL_ELP>", string.Empty + itemData.getDispElementalPower());
                    }
					break;

				// 消費アイテム用
				case (int)misaRex.ITEM_CATEGORY.USE:
					// Usable items show level, sex, class and trade lines, with the same
					// first-failure red marking applied to the use limits.
					wrap.String useLimitLevel = new wrap.String( "" + itemData.nUseLimitLevel );
					wrap.String useLimitSex = new wrap.String( "" + itemData.getLimitSexStr( itemData.nUseLimitSexBit ) );
					wrap.String useLimitClass = itemData.getItemClassString( itemData.nUseLimitClassBit );

					wrap.String useText = new wrap.String();
					useText += m_labelColor + "<LB_LEVEL>:@cdefault<VL_LEVEL>@n";
					useText += m_labelColor + "<LB_SEX>:@cdefault<VL_SEX>@n";
					useText += m_labelColor + "<LB_CLASS>:@cdefault<VL_CLASS>@n";
					useText += m_labelColor + "<LB_TRADE>:@cdefault<VL_TRADE>@n";

					outStr = useText;

					outStr = Utilwl3d.replaceString( outStr, "<LB_SEX>", util.Util.getGameMessage(861) );     // 基本ステータスラベル(性別)
					outStr = Utilwl3d.replaceString( outStr, "<LB_CLASS>",util.Util.getGameMessage(862) ); // 基本ステータスラベル(職業)
					outStr = Utilwl3d.replaceString( outStr, "<LB_LEVEL>",util.Util.getGameMessage(860) );   // 基本ステータスラベル(レベル)
					outStr = Utilwl3d.replaceString( outStr, "<LB_TRADE>", util.Util.getGameMessage(888) );    // 基本ステータスラベル(交換、売買)

					bool useErrSex = false;
					bool useErrClass = false;
					bool useErrLevel = false;
					if( m_sexBit > 0 && !itemData.checkUseLimitSex( m_sexBit ) )
					{
						useErrSex = true;
					}
					else if( m_classBit > 0 && !itemData.checkUseLimitClass( m_classBit ) )
					{
						useErrClass = true;
					}
					else if( m_level > 0 && !itemData.checkUseLimitLevel( m_level ) )
					{
						useErrLevel = true;
					}

					if( useErrSex )
					{
						useLimitSex = new wrap.String( "@cff0000" ) + useLimitSex + "@cdefault";
					}
					outStr = Utilwl3d.replaceString( outStr, "<VL_SEX>", useLimitSex );
					if( useErrClass )
					{
						useLimitClass = new wrap.String( "@cff0000" ) + useLimitClass + "@cdefault";
					}
					outStr = Utilwl3d.replaceString( outStr, "<VL_CLASS>", useLimitClass );
					if( useErrLevel )
					{
						useLimitLevel = new wrap.String( "@cff0000" ) + useLimitLevel + "@cdefault";
					}
					outStr = Utilwl3d.replaceString( outStr, "<VL_LEVEL>", useLimitLevel );
					outStr = Utilwl3d.replaceString( outStr, "<VL_TRADE>", getTradeStateString(itemData) );
					break;

				default:
					// Any other category shows only the trade line.
					wrap.String defaultText = new wrap.String();

					defaultText += m_labelColor + "<LB_TRADE>:@cdefault<VL_TRADE>@n";

					outStr = defaultText;

					outStr = Utilwl3d.replaceString( outStr, "<LB_TRADE>", util.Util.getGameMessage(888) ); // 基本ステータスラベル(交換、売買)

					outStr = Utilwl3d.replaceString( outStr, "<VL_TRADE>", getTradeStateString(itemData) );
				break;
			}

            return outStr;
        }


		//--------------------------------------------------------------
		// 概要   : アイテムエフェクトの文字列を作る
		// 処理     : 
		// 引数     : 
		// 戻り値 :  wrap.String : ステータス文字列
		//--------------------------------------------------------------
		private wrap.String makeItemEffectText(
			misaRex.ItemDataSet itemData  // [I] アイテム情報
			)
        {
			// Only equipment with an effect string gets text. Other categories return an empty
			// string, and draw still reserves two rows for it.
			wrap.String outStr = new wrap.String();

			if( itemData == null )
			{
				return outStr;
			}

			switch( itemData.getCategory() )
			{
				case (int)misaRex.ITEM_CATEGORY.EQUIP:
					// アクセサリー/武器/防具用
					wrap.String equipText = new wrap.String();
					if( itemData.isEquipEffectStr() )
					{
						equipText += m_labelColor + "<LB_EFF>:@cdefault<VL_EFF>@n";
					}

					outStr = equipText;

					outStr = Utilwl3d.replaceString( outStr, "<LB_EFF>", util.Util.getGameMessage(864) );     // 基本ステータスラベル(効果)

					if( itemData.isEquipEffectStr() )
					{
						outStr = Utilwl3d.replaceString( outStr, "<VL_EFF>", itemData.getEquipEffectStr() );
					}
					break;
		        // 消費アイテム用
				case (int)misaRex.ITEM_CATEGORY.USE:
					break;
				default:
					break;
			}

			return outStr;
        }

        //--------------------------------------------------------------
        // 概要   : 　フレーバーテキストの文字列を作る
        // 処理     : 
        // 引数     : 
        // 戻り値 :  wrap.String : ステータス文字列
        //--------------------------------------------------------------
        private wrap.String makeItemCommentText(
            misaRex.ItemDataSet itemData,
            int commentFlags
            )
        {

            wrap.String outStr = new wrap.String();

            if( itemData == null )
            {
                return outStr;
            }

            // 装備情報
            wrap.String toolText = new wrap.String();
            // The comment is substituted into a template holding a single placeholder, so the
            // result is exactly the item's comment for the given flags.
            toolText += "<VL_DESC>";

            outStr = Utilwl3d.replaceString( toolText, "<VL_DESC>", itemData.getComment( commentFlags ) );  //説明文

            return outStr;
        }

        //--------------------------------------------------------------
        // 概要   : ポテンシャル情報を持つ装備の場合のみポテンシャルを取得
        // 処理     : 
        // 引数     : 
        // 戻り値 :  wrap.String : 
        //--------------------------------------------------------------
        private wrap.String makeItemPotentialText(
            misaRex.ItemDataSet itemData
            )
        {
            // Reads m_iGDS, so cleanup or initialize must have run first. An empty result makes
            // draw show the divider and flavour text instead.
            wrap.String outStr = new wrap.String();

            if ( itemData == null )
            {
                return outStr;
            }

            // 装備種別 && 強化窓口のインスタンス生成されている場合
            if (itemData.getCategory() == (int)misaRex.ITEM_CATEGORY.EQUIP
                && m_iGDS.m_reinforceWindow != null
                && itemData.stPotentialInfo != null
                && itemData.stPotentialInfo.Length() != 0)
            {
                wrap.String strPotentialText         = itemData.stPotentialInfo;
                // Potential counts as fully released when the limit-break max level is not -1 and
                // the reinforce level has reached it. Unreleased text is prefixed with message 894
                // and drawn grey (808080), while released text is white. For example, with a max
                // of 5, level 5 is white and level 4 grey; a max of -1 is always grey.
                int       nPotentialLimitBreakMaxLv = m_iGDS.m_reinforceWindow.getLimitBreakSettingMaxLv(itemData);
                bool      bIsLimitBreakFullCending  = (nPotentialLimitBreakMaxLv != -1 && itemData.nReinforceLv >= nPotentialLimitBreakMaxLv);

                if (!bIsLimitBreakFullCending)
                {
                    // 未開放ポテンシャルの場合には、「(潜在力解放後)」と先頭に追加
                    strPotentialText = util.Util.getGameMessage(894) + strPotentialText;
                }

                // The heading uses the same E5BE71 colour as m_labelColor and m_lineColor (229,
                // 190, 113), followed by message 893 and a colon.
                outStr = new wrap.String("@cE5BE71" + util.Util.getGameMessage(893) + ":");

                outStr += (bIsLimitBreakFullCending ? new wrap.String("@cFFFFFF") : new wrap.String("@c808080"));
                outStr += (strPotentialText + "@cdefault");
            }

            return outStr;
        }
    }
}
