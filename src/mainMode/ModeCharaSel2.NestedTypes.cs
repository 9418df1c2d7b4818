/*
 * Part of the character-selection mode: helper types for that screen, plus the logic that picks
 * and remembers a game server. DrawButton paints a flat button straight onto a drawLib.Graphics
 * each call. SubWindow builds a scrolling list window out of retained GUI objects, with one row
 * per server. The server logic runs in a chain: newbeServerSelect maps the saved select type to a
 * chat selection, mostPlayerSelectServerId picks a server id, loadServerInfo must accept it, and
 * saveServerSelect writes it back. getOptimusServer looks for a less crowded server, and
 * updateSelectServer pushes it into m_iGDS, the static GameDataSet fields and the saved options in
 * m_gods.
 */
using System;
using protocol.protocolchara;
using protocol.characterdata;
using wrap;
using drawLib;
using util;

namespace mainMode
{
	public partial class ModeCharaSel2 : IMainMode, observer.IInputTextObserver, util.IResourceManagerObserver
	{
		/// <summary>
		/// Holds no GUI objects, so nothing persists between frames and _DrawButton must be called
		/// on every frame that should show the button.
		/// </summary>
		private class DrawButton
		{
			private int m_nPosX;				// 描画座標X
			private int m_nPosY;				// 描画座標Y
			/// <summary>
			/// The defaults of 80 by 64 stay in effect until setSize is given a width and a height
			/// that are both above 6.
			/// </summary>
			private int m_nWidth  = 80;				// 描画幅
			private int m_nHeight = 64;				// 描画高さ
			private int m_nBaseColor;			// ボタンベース色
			private int m_nShadowColor;			// ボタン影色
			private wrap.String m_stMessage = new wrap.String(string.Empty);	// 表示文字列
			private int m_nFontColor;
			
			/// <summary>
			/// When true, the label is centred horizontally in the full width; when false it starts
			/// 3 pixels in from the left edge.
			/// </summary>
			public bool m_Centering = true;
			
			/// <summary>
			/// Starts with the light base colour and darker shadow colour and black text, so a
			/// button needs only a position and a string before drawing.
			/// </summary>
			public DrawButton()
			{
				setColor(drawLib.Graphics.getColorOfRGB(237, 242, 182), drawLib.Graphics.getColorOfRGB(155, 141, 98));
				m_nFontColor = drawLib.Graphics.getColorOfRGB(0x00,0x00,0x00);
			}
			
			public void setPos( int nX, int nY ) { m_nPosX = nX; m_nPosY = nY; }
			/// <summary>
			/// Any width or height of 6 or less discards the whole call, keeping the previous size
			/// for both dimensions.
			/// </summary>
			public void setSize( int w, int h )
			{
				if (w <= 6 || h <= 6){
					return;
				}
				m_nWidth = w;
				m_nHeight = h;
			}
			public void setColor( int nBaseColor, int nShadowColor ) { m_nBaseColor = nBaseColor; m_nShadowColor = nShadowColor; }
			public void setFontColor( int nColor ) { m_nFontColor = nColor; }
			/// <summary>
			/// Stores the reference passed in, so later changes to that string object show up in
			/// the next draw; null suppresses the label.
			/// </summary>
			public void setString( wrap.String st ) { m_stMessage = st; }
			
			public int getPosX() { return m_nPosX ; }
			public int getPosY() { return m_nPosY ; }
			public int getWidth() { return m_nWidth ; }
			public int getHeight() { return m_nHeight ; }
			
			/// <summary>
			/// With the default 80x64 size at (10,20), this fills a 79x63 rectangle from (10,20),
			/// then draws shadow lines along the bottom (11,83)-(88,83) and the right edge
			/// (89,21)-(89,83).
			/// </summary>
			public void _DrawButton( drawLib.Graphics g)
			{
				int x = m_nPosX;
				int y = m_nPosY;
				int borderWidth = 1;
				int w = m_nWidth - borderWidth;
				int h = m_nHeight - borderWidth;
				
				// The null check comes after the locals are computed, but nothing is drawn before
				// it, so a null context draws nothing.
				if (g == null){
					return;
				}
				
				// ボタンの描画
				g.setColor(m_nBaseColor);
				g.fillRect(x, y, w, h);
				
				g.setColor( m_nShadowColor );
				x += borderWidth;
				y += h;
				g.drawLine( x, y, m_nPosX + w - borderWidth, m_nPosY + h );
				g.drawLine( m_nPosX + w, m_nPosY + borderWidth, m_nPosX + w, m_nPosY + h );
				
				// The button body is already drawn at this point, so a null or empty message still
				// yields a blank button.
				if (m_stMessage == null){
					return;
				}
				
				if (m_stMessage.Length() > 0){
					drawLib.Font fnt = wl3d.Utilwl3d.FONT_TINY;
					// The text is drawn at top plus the font ascent, so the string's top sits on
					// the button's top edge.
					int fntOffsetY = wl3d.Utilwl3d.FONT_TINY_ASCENT;
					
					g.setColor(m_nFontColor);
					
					// 表示座標算出
					if ( m_Centering )
					{
						int nStringWidth = fnt.getBBoxWidth( m_stMessage );
						// Each half is truncated separately: for width 80 and a string 31 wide, x
						// = posX + (40 - 15) = posX + 25.
						x = m_nPosX + ( m_nWidth / 2 - nStringWidth / 2 );
					}else
					{
						x = m_nPosX + 3;	// ３pix左寄せ
					}
					
					// 文字列描画
					g.drawString(m_stMessage, x, m_nPosY + fntOffsetY);
				}
			}
		}
		
		/// <summary>
		/// One menu entry: the label to show plus the two integers handed back when it is chosen.
		/// </summary>
		private class MenuData
		{
			public wrap.String m_name;
			public int m_execId;
			public int m_param;
			
			/// <summary>
			/// The string overload wraps the text in a new wrap.String and delegates to the other
			/// constructor.
			/// </summary>
			public MenuData( string name, int execId, int param )
				: this( new wrap.String( name ), execId, param )
			{}
			
			public MenuData( wrap.String name, int execId, int param )
			{
				m_name = name; m_execId = execId; m_param = param;
			}
		}
		
		/// <summary>
		/// Four integers recording a menu's id, its position, and the item and parameter selected
		/// in it.
		/// </summary>
		private class MenuPushData
		{
			public int	m_menuId;
			public int	m_menuPos;
			public int	m_selItem;
			public int	m_selParam;
			public MenuPushData( int menuId, int menuPos, int selItem, int selParam )
			{
				m_menuId = menuId; m_menuPos = menuPos; m_selItem = selItem;m_selParam = selParam;
			}
		}
		
		private class ResultData
		{
			/// <summary>
			/// The result code and character id start at -1 rather than 0.
			/// </summary>
			public int				m_resultCode	= -1;
			public wrap.String		m_message		= new wrap.String(string.Empty);
			public int				m_characterId	= -1;
		}
		
		public class CharaCreateData
		{
			public int				m_resultCode	= -1;
			public wrap.String		m_message;
			public int				m_createdCharacterId	= -1;
			
			/// <summary>
			/// Compared against the plain int m_resultCode, so only codes listed here have a name.
			/// </summary>
			public enum RESULT_CODE
			{
				ERROR_NOSLOT	= -4,
			}
		}
		
		public class CharaDeleteData
		{
			public int				m_deleteCharacterId		= -1;
			public wrap.String		m_message;
			public int				m_resultCode	= -1;
			public int				m_deletedCharacterId	= -1;
		}
		
		/// <summary>
		/// The fields that have initializers start at -1, while the zone image id and warp id start
		/// at 0.
		/// </summary>
		public class CharaSelectData
		{
			public int			m_selectCharacterId		= -1;
			public wrap.String	m_message;
			public int			m_areaWarpId;			// 転送先エリアWARP
			public wrap.String	m_zoneName;				// ゾーン名
			public bool			m_isChallengeMap;		// チャレンジマップかどうか
			public int			m_resultCode	= -1;		// 結果コード
			public int			m_selectedCharacterId	= -1;		// 選択CharacterID
			public int			m_zoneImageId;			// ゾーン画像ＩＤ
			public int			m_gsId					= -1;		// GSID
			public int			m_zoneId				= -1;		// ZONE ID
			public wrap.String m_hash;					// アドレスハッシュ値
			
			/// <summary>
			/// These negative codes are matched against m_resultCode after a selection reply.
			/// </summary>
			public enum RESULT_CODE
			{
				NEED_NAME_CHANGE	= -3,
				NOT_FOUND_CHARACTER	= -4,
				NOT_FOUND_ACCOUNT	= -5, // 存在しないアカウント
				NEED_NAME_CHANGE2	= -6,
			}
		}

		/// <summary>
		/// Names the four account operations: selection, creation, deletion and name change.
		/// </summary>
		private enum ADJUST_GSID_TYPE{
			SELECT,
			CREATE,
			DELETE,
			NAME_CHANGE,
		}

		/// <summary>
		/// Holds a pair of labels, m_mname and m_fname, that share one integer value.
		/// </summary>
		private class CreateMenuData
		{
			public wrap.String m_mname;
			public wrap.String m_fname;
			public int m_value;
			
			public CreateMenuData(wrap.String mname,wrap.String fname,int value)
			{
				m_mname = mname;
				m_fname = fname;
				m_value = value;
			}
			
			public CreateMenuData(string mname, string fname, int value)
			{
				m_mname = new wrap.String(mname);
				m_fname = new wrap.String(fname);
				m_value = value;
			}
		}

		/// <summary>
		/// リストメニュー用のパラメータ
		/// </summary>
		private class ListMenuParam
		{
			/// <summary>
			/// The shown name, an integer passed back on selection, and an extra info string for
			/// one list row.
			/// </summary>
			public wrap.String m_name;
			public int m_param;
			public wrap.String m_info;
			
			public ListMenuParam(wrap.String name, int param, wrap.String info )
			{
				m_name = name;
				m_param = param;
				m_info = info;
			}
		}
		
		/// <summary>
		/// 指定チャットモードで満員でないサーバーのIDを返す
		/// 満員でないサーバーが無ければ同じチャットモードのサーバーのIDを返す
		/// </summary>
		/// <param name="selChatMode"></param>
		/// <returns></returns>
		wrap.String mostPlayerSelectServerId(int selChatMode)
		{
			// A selection of 3 returns null at once, without any conversion or server lookup.
			if(selChatMode == 3)
			{
				return null;
			}
			
			int chatMode;
			// Any exception from the m_convertToChatMode lookup is logged at level 4 and reported
			// as null, so callers see an unknown selection as "no server".
			try {
				chatMode = m_convertToChatMode[ selChatMode ];
			} catch( Exception e ) {
				wl3d.Utilwl3d.log( 4, "mostPlayerSelectServerId: unknonw selChatMode=" + selChatMode + " e=" + e.ToString() );
				return null;
			}
			
			misaRex.ServerStateGetter ssg = m_iGDS.getServerStateGetter();
			// If the server state getter is null, there is no list to search and the method falls
			// through to null.
			if(ssg != null) {
				// 満員でないサーバーを探す
				{
					// The first pass returns the first server in list order that has the wanted
					// chat mode and is not flagged m_overChannelPnum. It does not compare player
					// counts.
					for(int i = 0; i < ssg.getServerTotal(); ++i)
					{
						misaRex.ServerStateGetter.ServerInfo info = ssg.getServerInfo( i );
						if(info != null
						&& info.m_chatMode == chatMode
						&& !info.m_overChannelPnum)
						{
							return info.m_serverId;
						}
					}
				}
				
				// 満員でも同じチャットモードのサーバー
				{
					// The second pass runs only when every matching server is flagged full, and
					// returns the first match in list order regardless of load.
					for(int i = 0; i < ssg.getServerTotal(); ++i) {
						misaRex.ServerStateGetter.ServerInfo info = ssg.getServerInfo( i );
						if(info != null
						&& info.m_chatMode == chatMode) {
							return info.m_serverId;
						}
					}
				}
			}
			
			return null;
		}
		
		/// <summary>
		/// Always records svId as the last selection in memory, but calls m_gods.save() only when
		/// the select type or the saved server id actually changed.
		/// </summary>
		private void saveServerSelect( wrap.String svId, int selChatMode )
		{
			// 最後に選択したサーバーを保存
			m_lastSelServerID = svId;
			
			// The chat selection index is converted to the stored select-type value before being
			// compared with the saved one.
			int select = convertToServerType( selChatMode );
			
			bool wasChange = false;
			if( m_gods.getGameServerSelectType() != select )
			{
				m_gods.setGameServerSelectType( (byte)select );
				wasChange = true;
			}
			
			// A null svId skips the server-id update, though a changed select type is still saved.
			if( m_lastSelServerID != null && !m_lastSelServerID.equals( m_gods.getLastServerSeleted() ) )
			{
				m_gods.setLastServerSelected( m_lastSelServerID );
				wasChange = true;
			}
			
			if( wasChange ) {
				m_gods.save();
			}
		}
		
		/// <summary>
		/// g_gameOptionData.m_gameServerSelectTypeが選択すべきサーバーを示している
		/// </summary>
		/// <returns></returns>
		private bool newbeServerSelect()
		{
			// Reads the select type persisted by saveServerSelect or updateSelectServer.
			int serverType = m_gods.getGameServerSelectType();
			
			int selType = -1;
			// Type 1 maps to chat selection 0, type 2 to 1 and type 3 to 2; any other stored type
			// skips straight to the fallback loop.
			if( serverType == misaRex.GameDataSet.SERVER_SELECT_TYPE_FREE_CHAT )
			{
				selType = 1;
			}
			else if( serverType == misaRex.GameDataSet.SERVER_SELECT_TYPE_FIXED_CHAT )
			{
				selType = 0;
			}
			else if( serverType == misaRex.GameDataSet.SERVER_SELECT_TYPE_NO_CHAT )
			{
				selType = 2;
			}
			
			if( selType != -1 )
			{
				wrap.String svId = mostPlayerSelectServerId( selType );
				
				// A server counts as chosen only if a server id was found and loadServerInfo
				// accepts it; otherwise the fallback loop below runs.
				if( svId != null && loadServerInfo( svId ) ) {
					saveServerSelect( svId, selType );
					return true;
				}
			}
			
			// 選択出来なかった場合
			for(int i = 0; i < m_chatType.Length; ++i)
			{
				int   chatType = m_chatType[i];
				wrap.String svId = mostPlayerSelectServerId( chatType );
				
				if( svId != null && loadServerInfo( svId ) ) {
					saveServerSelect( svId, chatType );
					return true;
				}
			}
			
			return false;
		}
		
		/// <summary>
		/// Condition 0 gets the light icon, 1 and 2 get the heavy icon, and anything else returns
		/// NOSUBSTANCE_START, which SubWindow.Add treats as "draw no icon".
		/// </summary>
		private static GuiImageIndex.IMAGE_NO getServerConditionImageNo( int condition, int type )
		{
			GuiImageIndex.IMAGE_NO imageNo = GuiImageIndex.IMAGE_NO.NOSUBSTANCE_START;
			
			// state == 0:正常 1:制限(軽) 2:制限(多)
			switch( condition )
			{
			case 0:
				imageNo = GuiImageIndex.IMAGE_NO.SERVER_ACCESS_ICON_LIGHT;
				break;
				
			case 1:
			case 2:
				imageNo = GuiImageIndex.IMAGE_NO.SERVER_ACCESS_ICON_HEAVY;
				break;
				
			default:
				imageNo = GuiImageIndex.IMAGE_NO.NOSUBSTANCE_START;
				break;
			}
			
			return imageNo;
		}
		
		/// <summary>
		/// 現在のサーバーが混雑している場合、より空いているサーバーを探す
		/// </summary>
		/// <returns></returns>
		private misaRex.ServerStateGetter.ServerInfo getOptimusServer()
		{
			// Returns null whenever m_serverListOpenCount is non-zero, so no alternative server is
			// proposed in that case.
			if( m_serverListOpenCount != 0 ) {
				return null;
			}
			
			misaRex.ServerStateGetter.ServerInfo optimus = null;
			misaRex.ServerStateGetter ssg = m_iGDS.getServerStateGetter();
			if( ssg == null ) {
				return null;
			}
			
			// 現在のサーバー
			misaRex.ServerStateGetter.ServerInfo current = null;
			for(int i = 0; i < ssg.getServerTotal(); ++i)
			{
				misaRex.ServerStateGetter.ServerInfo info = ssg.getServerInfo( i );
				if( info == null ) {
					continue;
				}
				// The current server is matched by reference identity of the name object.
				// updateSelectServer stores info.m_serverName itself into m_GameServerName, so a
				// server chosen through it is found again while the same ServerInfo objects are in
				// use.
				if( object.ReferenceEquals( info.m_serverName, misaRex.GameDataSet.m_GameServerName ) ) {
					current = info;
					break;
				}
			}
			
			if( current == null ) {
				return null;
			}
			
			// 正常なら変更しない
			if( current.m_state == 0 ) {
				return null;
			}
			
			// Only servers with a strictly lower m_ppct than the current one are candidates. The
			// first candidate is kept, and a same-chat-mode candidate beats any other-mode one.
			// Same-mode candidates compete on lower m_ppct, and an other-mode one replaces an
			// other-mode pick only if its m_ppct is lower and its state is 0.
			for(int i = 0; i < ssg.getServerTotal(); ++i)
			{
				misaRex.ServerStateGetter.ServerInfo info = ssg.getServerInfo( i );
				if( info == null || object.ReferenceEquals( info.m_serverId, current.m_serverId ) ) {
					continue;
				}
				if( info.m_ppct >= current.m_ppct ) {
					continue;
				}
				
				// Example: the current server is mode A at 80. Candidate X (mode B, 30) is taken
				// first, then Y (mode A, 50) replaces X because it shares the current mode, so Y
				// is returned despite its higher load.
				if( optimus == null ) {
					optimus = info;
				}
				else if( current.m_chatMode == info.m_chatMode ) {
					// 同じチャットモードを優先
					if( optimus.m_chatMode != current.m_chatMode ) {
						optimus = info;
					}
					else if( info.m_ppct < optimus.m_ppct ) {
						optimus = info;
					}
				}
				else if( optimus.m_chatMode != current.m_chatMode && info.m_ppct < optimus.m_ppct && info.m_state == 0 ) {
					optimus = info;
				}
			}
			
			return optimus;
		}
		
		/// <summary>
		/// 選択サーバーの情報を反映して保存
		/// </summary>
		/// <param name="info"></param>
		/// <returns></returns>
		private bool updateSelectServer( misaRex.ServerStateGetter.ServerInfo info )
		{
			// Returns false without touching any state when there is no server info or no game
			// data set.
			if( info == null || m_iGDS == null ) {
				return false;
			}
			
			m_iGDS.setChatMode( info.m_chatMode );
			misaRex.GameDataSet.m_GameServerURI	= info.m_base_uri;
			misaRex.GameDataSet.m_GameServerName	= info.m_serverName;
			m_selectedServerPnumPct		= info.m_ppct;
			m_selectedServerCondition	= info.m_state;
			m_iGDS.m_worldId	= info.m_worldId;
			m_iGDS.m_channelId	= info.m_channelId;
			m_iGDS.m_gsId		= info.m_connectGsId;
			// A non-null GameDataSet.m_ServerGsId replaces the server's connect gsId after
			// logging, and it is parsed as an integer.
			if( misaRex.GameDataSet.m_ServerGsId != null ) {
				wl3d.Utilwl3d.log( 2, "gsId override: " + m_iGDS.m_gsId + " -> " + misaRex.GameDataSet.m_ServerGsId );
				m_iGDS.m_gsId = wrap.Integer.parseInt( misaRex.GameDataSet.m_ServerGsId );
			}
			m_iGDS.m_tokken = info.m_tokken;
			// Copies the id into a new wrap.String instead of keeping the ServerInfo's own object.
			m_lastSelServerID = new wrap.String( info.m_serverId );
			
			// The chat mode is used as an index into m_chatType only when it is in range;
			// otherwise the plain SERVER_SELECT_TYPE_SERVER type is saved. Unlike
			// saveServerSelect, options are saved unconditionally.
			if( info.m_chatMode >= 0 && info.m_chatMode < m_chatType.Length ) {
				int chatType = m_chatType[ info.m_chatMode ];
				int select = convertToServerType( chatType );
				m_gods.setGameServerSelectType( (byte)select );
			} else {
				m_gods.setGameServerSelectType( misaRex.GameDataSet.SERVER_SELECT_TYPE_SERVER );
			}
			m_gods.setLastServerSelected( info.m_serverId );
			m_gods.save();
			return true;
		}
		
		/// <summary>
		/// The first two overloads send a character id of -1, and this one also sends an empty
		/// name, before forwarding to m_sendMessage with the rest unchanged.
		/// </summary>
		private void clientAccountActionNotify( int type, int param2, int param3, int param4, wrap.String paramS1, wrap.String memo )
		{
			int characterId = -1;
			wrap.String name = new wrap.String(string.Empty);
			m_sendMessage.clientAccountActionNotify( type, characterId, name, param2, param3, param4, paramS1, memo );
		}
		
		private void clientAccountActionNotify( int type, wrap.String name, int param2, int param3, int param4, wrap.String paramS1, wrap.String memo )
		{
			int characterId = -1;
			m_sendMessage.clientAccountActionNotify( type, characterId, name, param2, param3, param4, paramS1, memo );
		}
		
		private void clientAccountActionNotify( int type, int characterId, wrap.String name, int param2, int param3, int param4, wrap.String paramS1, wrap.String memo )
		{
			m_sendMessage.clientAccountActionNotify( type, characterId, name, param2, param3, param4, paramS1, memo );
		}
		
		/// <summary>
		/// A list window for server rows, built under m_ParentObj with a title, a back button, and
		/// up and down scroll arrows on top of the MenuListBase slider.
		/// </summary>
		private class SubWindow : miveVan.MenuListBase
		{
			/// <summary>
			/// The GUI objects of one row, all reparented to the row rectangle that AddItem
			/// returns.
			/// </summary>
			private class ListItem
			{
				public miveVan.SpriteObject		m_BaseLine;
				public miveVan.Text				m_TextObj;
				public miveVan.SpriteObject		m_PnumBar;
				public miveVan.SpriteObject		m_PnumIcon;
			}
			
			private const int cnWinWidth = 346;
			
			protected miveVan.LayoutObject		m_ParentObj;
			protected GuiButton					m_BackBtn;
			protected miveVan.Text				m_TextObj;
			
			private int							m_DispListNum = 0;
			
			public GuiButton					m_ArrowUp;
			public GuiButton					m_ArrowDown;
			
			
			/// <summary>
			/// コンストラクタ
			/// </summary>
			/// <param name="parent">親オブジェクト</param>
			/// <param name="nNum">リスト行数</param>
			/// <param name="rScaleX">Xスケール</param>
			/// <param name="rScaleY">Yスケール</param>
			public SubWindow(miveVan.LayoutObject parent, int nNum, float rScaleX, float rScaleY)
			{
				m_ParentObj = parent;
				Setup(nNum, rScaleX, rScaleY);
				m_DispListNum = nNum;
			}
			
			/// <summary>
			/// 準備をしアニメーション
			/// </summary>
			/// <param name="nNum">リスト行数</param>
			public void Setup(int nNum){Setup(nNum, 1.0f, 1.0f);}
			
			/// <summary>
			/// 準備をしアニメーション
			/// </summary>
			/// <param name="nNum">リスト行数</param>
			/// <param name="rScaleX">Xスケール</param>
			/// <param name="rScaleY">Yスケール</param>
			public void Setup(int nNum, float rScaleX, float rScaleY)
			{
				// Releases the parent's existing children first, so Setup can be called again to
				// rebuild the window with a different row count.
				m_ParentObj.releaseOnlyChild();
				
				m_DispListNum = nNum;
				
				// 準備アニメーション
				m_ParentObj.setScale(1,1);
				// The scale-in animation grows the parent from zero height to full size over 0.25
				// seconds. When the rotation check is on, the given X and Y scales are passed
				// through as well.
				if (!miveVan.ResolutionSetting.RotateONOFFCheck())
				{
					m_ParentObj.AddAnimation( new miveVan.LayoutAnimation_Scale(0.25f, new UnityEngine.Vector2(1,0), new UnityEngine.Vector2(1,1) ));
				}
				else
				{
					m_ParentObj.AddAnimation( new miveVan.LayoutAnimation_Scale(0.25f,
						new UnityEngine.Vector2(1,0), new UnityEngine.Vector2(1,1), rScaleX, rScaleY));
				}
				
				// 基本設定
				GuiManPushData pushInfo = GuiManager.pushSetting( string.Empty, 3800, m_ParentObj);
				int x = 0;
				int y = 0;
				int w = cnWinWidth;
				// Layout for 3 rows: h = 408, x1 = -173, y1 = -204. The back button sits at y1 + h
				// - 60 = 144 and the title at y1 + h - 160 = 44.
				int h = 240+ (56* nNum);
				int x1 = x - w/2;
				int y1 = y - h/2;
				int yTitle = h-120;
				int yList = yTitle-40;
				int yBtn = yTitle+60;
				{
					drawLib.DrawFrame.drawFrameIndex9( x1,y1,w,h,0,
						GuiImageIndex.IMAGE_NO.CHARASEL_SERVER_NAME_FRAME_TL,
						GuiImageIndex.IMAGE_NO.CHARASEL_SERVER_NAME_FRAME_TC,
						GuiImageIndex.IMAGE_NO.CHARASEL_SERVER_NAME_FRAME_TR,
						GuiImageIndex.IMAGE_NO.CHARASEL_SERVER_NAME_FRAME_CL,
						GuiImageIndex.IMAGE_NO.CHARASEL_SERVER_NAME_FRAME_CC,
						GuiImageIndex.IMAGE_NO.CHARASEL_SERVER_NAME_FRAME_CR,
						GuiImageIndex.IMAGE_NO.CHARASEL_SERVER_NAME_FRAME_BL,
						GuiImageIndex.IMAGE_NO.CHARASEL_SERVER_NAME_FRAME_BC,
						GuiImageIndex.IMAGE_NO.CHARASEL_SERVER_NAME_FRAME_BR );
					
					// 戻るボタン
					GuiImageIndex.IMAGE_NO nImageNo = GuiImageIndex.IMAGE_NO.CHRMAKE_BACK;
					m_BackBtn	= new GuiButton( nImageNo, nImageNo, 0, y1+yBtn, "BackBtn", 3, true);
					
					// タイトル
					m_TextObj = new miveVan.Text();
					m_TextObj.parent		= m_ParentObj;
					m_TextObj.priority		= 20;
					m_TextObj.setPosition( -168 + 0, y1+yList );
					m_TextObj.font			= GuiManager.defaultFont;
					m_TextObj.setScale(0.8f, 0.8f);
					GuiManager.instance().addObj(m_TextObj);
				}
				
				// Reset is called before m_Base is reparented, and the list layout calls follow
				// it.
				Reset();
				m_Base.parent = m_ParentObj;
				
				int dy = 30;
				SetLayout( GuiManager.instance() );
				// The list top is y1 + 30 per row + 30, which is -84 for 3 rows.
				SetPosition(0,y1+nNum*30+dy);
				SetPriority( GuiManager.getBasePriority() );
				SetWidth( GuiImage.getW(GuiImageIndex.IMAGE_NO.CHRMAKE_INDEX_BASE) );
				SetDispCount( nNum );
				SetLineHeight(60,45,0);
				
				// 上下スクロール系
				{
					GuiImageIndex.IMAGE_NO nImageNo;
					miveVan.LayoutAnimation_Position posAnim;
					nImageNo = GuiImageIndex.IMAGE_NO.MAIN_ARROW_UP;
					m_ArrowUp = new GuiButton( nImageNo,nImageNo, 0, y1, string.Empty, 20, true);
					posAnim = new miveVan.LayoutAnimation_Position( 0.4f,
						new UnityEngine.Vector2(0,y1+25), new UnityEngine.Vector2(0,y1+25-5));
					posAnim.setLoop(-1);
					m_ArrowUp.AddAnimation( posAnim );

					// Down arrow: with 3 rows win_h = 225, so it sits at y1 + 215 and bobs 5
					// pixels downward, mirroring the up arrow's 5-pixel upward bob. Both
					// animations loop with -1.
					int win_h = 60*nNum+45;// 選択肢の高さ
					
					nImageNo = GuiImageIndex.IMAGE_NO.MAIN_ARROW_DOWN;
					m_ArrowDown = new GuiButton( nImageNo,nImageNo, 0, y1+win_h-10, string.Empty, 20, true);
					posAnim = new miveVan.LayoutAnimation_Position( 0.4f,
						new UnityEngine.Vector2(0,y1+win_h-10), new UnityEngine.Vector2(0,y1+win_h-10+5));
					posAnim.setLoop(-1);
					m_ArrowDown.AddAnimation( posAnim );
				}
				
				GuiManager.popSetting( pushInfo );
				
				// 選択項目処理処理
				SetDisp();
			}
			
			public void SetText(string text)
			{
				// The two-character sequence "@n" becomes a newline, and the text is then wrapped
				// at 395 pixels with the tiny font's metrics.
				string textWithBreaks = text.Replace("@n","\n");
				m_TextObj.text = wl3d.Utilwl3d.FONT_TINY.insertCR(textWithBreaks, 395);
				// Negation binds before the shift, so a width of 101 gives x = -101 >> 1 = -51,
				// centring the title on x = 0.
				m_TextObj.x = -m_TextObj.stringWidth() >> 1;
			}
			
			public bool IsPushedBackButton()
			{
				return m_BackBtn.isSelected();
			}
			
			/// <summary>
			/// Must be called after Setup, since it uses m_Base, m_Slider and m_RectHeight from the
			/// base list.
			/// </summary>
			public void Add(string text, int pct, int condition)
			{
				ListItem li = new ListItem();
				
				//リストの背景
				li.m_BaseLine = GuiManager.drawImageCenter(GuiImageIndex.IMAGE_NO.CHARASEL_SERVER_NAME_BASE,0,0,5);
				li.m_BaseLine.name = string.Empty;
				
				// 人数バー
				if ( pct > 0 )
				{
					GuiImageIndex.IMAGE_NO baseImageNoPnumBar= GuiImageIndex.IMAGE_NO.ACCESS_PCT_BAR;
					// The bar is drawn only for a positive pct, clamped to 100, and its width is 2
					// pixels per percent. For example, 37 gives 74 and 150 gives 200.
					if(pct > 100) pct = 100;
					int h = 200*pct/100;
					if ( h > 0 ) {
						li.m_PnumBar = GuiManager.drawScaledImage( baseImageNoPnumBar, -200/2, 10, h, 2, 6);
						li.m_PnumBar.name = string.Empty;
					}
				}
				
				// 軽 重  アイコン
				{
					GuiImageIndex.IMAGE_NO imageNo =
						ModeCharaSel2.getServerConditionImageNo( condition, 0 );
					if ( imageNo != GuiImageIndex.IMAGE_NO.NOSUBSTANCE_START )
					{
						li.m_PnumIcon = GuiManager.drawImageCenter(
							imageNo,
							110 - GuiImage.getW(imageNo)/2 + 2,
							0,
							6);
						li.m_PnumIcon.name = string.Empty;
					}
				}
				
				li.m_TextObj			= new miveVan.Text();
				li.m_TextObj.font		= GuiManager.defaultFont;
				li.m_TextObj.priority	= 7;
				li.m_TextObj.text		= text;
				
				li.m_TextObj.setColor(1.0f, 1.0f, 1.0f);
				GuiManager.instance().addObj(li.m_TextObj);
				
				miveVan.RectObject rectObj = AddItem(li);
				li.m_BaseLine.parent = rectObj;
				// Each row object copies m_Base.hidden so a row added while the window is hidden
				// does not appear on its own.
				li.m_BaseLine.hidden = m_Base.hidden;
				
				if( li.m_PnumBar != null ) {
					li.m_PnumBar.parent	= rectObj;
					li.m_PnumBar.hidden	= m_Base.hidden;
				}
				if( li.m_PnumIcon != null ) {
					li.m_PnumIcon.parent = rectObj;
					li.m_PnumIcon.hidden = m_Base.hidden;
				}
				li.m_TextObj.parent = rectObj;
				li.m_TextObj.hidden = m_Base.hidden;
				
				{
					// The text is centred together with the icon width, which is the light icon's
					// width when an icon exists and 45 otherwise, so the label shifts left to make
					// room.
					int w_pnum = li.m_PnumIcon != null ?
						GuiImage.getW(GuiImageIndex.IMAGE_NO.SERVER_ACCESS_ICON_LIGHT) : 45;
					float tx = -(li.m_TextObj.stringWidth()+w_pnum)*0.5f;
					li.m_TextObj.setPosition(tx, (m_RectHeight - li.m_TextObj.stringHeight() - rectObj.h)*0.5f);
				}
				
				// Scrolling is re-enabled on every add once there are more rows than display
				// slots.
				m_Slider.canSlide = m_Slider.count > m_Slider.disp_count;
			}
			
			/// <summary>
			/// 表示処理
			/// </summary>
			public override void SetDisp()
			{
				// 矢印
				m_BackBtn.enable = m_EnableCheck;
				{
					bool flickerOn = true;
					bool flickerForce = true;
					
					//戻るボタン制御用
					//点滅
					long sysTime = wrap.JavaSystem.currentTimeMillisStatic();
					if( (sysTime % 1000)  <= 700 ){
						flickerOn = true;
					}else{
						flickerOn = false;
					}
					
					if( (sysTime % (1000*2))  <= 1700 ){
						flickerForce = true;
					}else{
						flickerForce = false;
					}
				}
				
				//表示
				{
					// The decided item and the hovered item share the same yellow; every other row
					// is reset to white on each call.
					int flmenu = m_MeuItem.Count;
					for(int lmu=0;lmu<flmenu;lmu++)
					{
						//文字描画
						
						ListItem li = (ListItem)m_MeuItem[lmu];
						
						if( m_DecideItem == lmu ){
							li.m_TextObj.setColor(1.0f, 0.8f, 0.0f);
						}else if( m_SelectItem == lmu){
							li.m_TextObj.setColor(1.0f, 0.8f, 0.0f);
						}else{
							li.m_TextObj.setColor(1.0f, 1.0f, 1.0f);
						}
					}
				}
				
				// 前へ上矢印
				m_ArrowUp.setDispFlag( 0, m_Slider.canSlide && m_Slider.counter != 0, false );
				// 前へ上矢印のアニメーション
				m_ArrowUp.GetAnimation( typeof(miveVan.LayoutAnimation_Position) ).enable = m_EnableCheck;
				
				// 次へ下矢印
				m_ArrowDown.setDispFlag( 0, m_Slider.canSlide && !(m_Slider.counter == m_Slider.count - m_Slider.disp_count), false );
				// 次へ下矢印のアニメーション
				m_ArrowDown.GetAnimation( typeof(miveVan.LayoutAnimation_Position) ).enable = m_EnableCheck;
			}
		}
		
		/// <summary>
		/// キャラクタ選択モード
		/// </summary>
		public enum CHRSEL_MODE {
			/// <summary>
			/// The explicit values leave gaps: 8, 12 and 18 are unused, and later members continue
			/// counting from the previous explicit value.
			/// </summary>
			NONE,
			RECONNECT_WAIT,				// 再接続待ち
			CONNECT_LOGIN,				// URLログイン開始
			LOCAL_LOAD,					// ローカルからのロード開始
			LOAD_CONNECT_WAIT,			// ロードのための接続待ち
			LOAD,						// キャラクタ情報ロード
			DLINFO_WAIT,				// データ確認WAIT
			DLRES_WAIT,					// リソースダウンロード中
			DLINFO_WAIT2	= 9,		// データ有無通知WAIT
			SELECT,						// キャラクタ選択
			SELECT_CONNECT,				// キャラクタ接続開始
			SELECT_CONNECT_WAIT	= 13,	// キャラクタ接続WAIT
			SELECT_WAIT,				// キャラクタ選択結果WAIT
			SELECT_RESULT,				// キャラクタ選択結果処理
			WARN_CHALLENGEMAP,			// チャレンジマップ選択警告
			SELECT_NEWGAME,				// キャラクタ選択ニューゲームダイアログ
			/// <summary>
			/// The create block covers 19 through 24. CREATE_BLK_END has the same value as
			/// CREATE_RESULT, so a state added inside the block needs the end marker moved.
			/// </summary>
			CREATE_BLK_BEGIN		= 0x0013,
			CREATE_OR_PRESET		= CREATE_BLK_BEGIN,				// キャラクタ新規作成かプリセット選択
			CREATE,						// キャラクタ新規作成開始
			CREATE_CONNECT,				// キャラクタ新規作成接続開始
			CREATE_CONNECT_WAIT,		// キャラクタ新規作成接続待ち
			CREATE_WAIT,				// キャラクタ新規作成結果WAIT
			CREATE_RESULT,				// キャラクタ新規作成結果処理
			CREATE_BLK_END		= 0x0018,
			
			/// <summary>
			/// Starts the delete states at 30, and the numbering runs on through CHANGE_NAME_RESULT
			/// at 48.
			/// </summary>
			DELETE_CONFIRM1	= 0x001e,		// 削除確認
			DELETE_CONFIRM2,			
			DELETE_CONFIRM3,			
			DELETE_CONFIRM4,			
			DELETE_CONNECT,				// キャラクタ削除開始
			DELETE_CONNECT_WAIT,		// キャラクタ削除WAIT
			DELETE_WAIT,				// キャラクタ削除結果WAIT
			DELETE_RESULT,				// キャラクタ削除結果処理
			
			OPENINGRESGET_CONNECT,		// 初期リソース取得のための接続開始
			OPENINGRESGET_CONNECT_WAIT,
			OPENINGRESGET_WAIT,
			
			END_TRIAL,					// 体験版終了画面
			
			CHANGE_NAME_WARN,			// 名前　変更警告
			CHANGE_NAME_INPUT,			// 名前　変更選択
			CHANGE_NAME_CONFIRM,		// 確認ダイアログ
			CHANGE_NAME_CONNECT,		// 名前変更のための接続開始
			CHANGE_NAME_CONNECT_WAIT,	// その接続待ち
			CHANGE_NAME_WAIT,			// 名前変更結果WAIT
			CHANGE_NAME_RESULT,			// 名前変更結果処理
			
			NOMEMBER_INDUCEMENT	= 60,	// 会員登録誘導案内
			
			OPTION = 70,				//オプション表示		
			APP_EXIT_CONFIRM = 80,		//アプリ終了確認
			
			/// <summary>
			/// SERVER_LIST_SELECT through CONNECT_RELOGIN continue from 90 up to 94, so at most
			/// four more members fit before ERROR at 99.
			/// </summary>
			CHAT_TYPE_SELECT = 90,		// チャットタイプ選択
			SERVER_LIST_SELECT,			// サーバーリスト選択
			
			GOTO_NEWS,					// お知らせリンク遷移
			ACCOUNT_DATA_TRANSFER,		// アカウントデータ引継ぎ
			CONNECT_RELOGIN,			// 再接続中（位置引継ぎなどで必要になってくる情報での接続を作り直す）
			
			ERROR			= 99,
			/// <summary>
			/// These two continue after ERROR as 100 and 101.
			/// </summary>
			OPTIMUS_ASK_RESULT, OPTIMUS_RESULT,
		}
	}
}
