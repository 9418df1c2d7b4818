/*
 * Maps a named drawing category (player character, NPC, monster state, balloon group name) to a
 * pair of colour values kept in one static table. Each pair holds a main colour at an even slot
 * and its shadow colour at the next odd slot. Callers pass one of the INDEX_COLOR_ constants to
 * getColor for the main colour and to getShadowColor for the matching shadow. Indices outside the
 * table fall back to the first pair rather than throwing.
 */
using drawLib;

namespace drawLib
{
    /// <summary>
    /// Holds no instance state; every member is static or const.
    /// </summary>
    public class DrawNameColorUtility
    {
        /// <summary>
        /// Each constant is a pair number, not an array slot: the table stores two entries per
        /// constant, so constant n reads slots 2n and 2n+1. The values run from 0 to 23 without
        /// gaps, and their order must match the row order of the table.
        /// </summary>
        public const int INDEX_COLOR_PC_NORMAL                  = 0;
        public const int INDEX_COLOR_PC_PARTY                   = 1;
        public const int INDEX_COLOR_PC_PARTY_OTHER             = 2;
        public const int INDEX_COLOR_PC_TARGET_NORMAL           = 3;
        public const int INDEX_COLOR_PC_TARGET_PARTY            = 4;
        public const int INDEX_COLOR_PC_TARGET_PARTY_OTHER      = 5;
        public const int INDEX_COLOR_NPC_NORMAL                 = 6;
        public const int INDEX_COLOR_NPC_TARGET                 = 7;
        public const int INDEX_COLOR_NPC_FAR                    = 8;
        public const int INDEX_COLOR_MONSTER_NORMAL             = 9;
        public const int INDEX_COLOR_MONSTER_TARGET             = 10;
        public const int INDEX_COLOR_MONSTER_FAR                = 11;
        public const int INDEX_COLOR_MONSTER_OTHER_LOCKED       = 12;
        public const int INDEX_COLOR_MONSTER_OPENED             = 13;
        public const int INDEX_COLOR_MONSTER_OPENED_TARGET      = 14;
        public const int INDEX_COLOR_MONSTER_OPENED_FAR         = 15;
        public const int INDEX_COLOR_MONSTER_OPENED_HATE        = 16;
        public const int INDEX_COLOR_MONSTER_FULL_OPENED        = 17;
        public const int INDEX_COLOR_MONSTER_FULL_OPENED_TARGET = 18;
        public const int INDEX_COLOR_MONSTER_FULL_OPENED_FAR    = 19;
        public const int INDEX_COLOR_MONSTER_FULL_OPENED_HATE   = 20;
        public const int INDEX_COLOR_MONSTER_HATE               = 21;
        public const int INDEX_COLOR_MONSTER_HATE_OTHER         = 22;
        /// <summary>
        /// As the highest index, 23 requires the table to hold 48 entries; it selects the final
        /// pair, placed after the blank line. Adding a constant means appending a pair to the
        /// table, or the new index silently falls back to the first pair.
        /// </summary>
        public const int INDEX_COLOR_BALLOON_GROUP_NAME         = 23;

        // â˜…ãƒ†ãƒ¼ãƒ–ãƒ«
        private static int[] m_colorTbl = {
	        Graphics.getColorOfRGB( 10, 180, 191),	Graphics.getColorOfRGB(  64,  64,  64),
	        Graphics.getColorOfRGB(170, 170, 170),	Graphics.getColorOfRGB(  64,  64,  64),
	        Graphics.getColorOfRGB(115, 233,  35),	Graphics.getColorOfRGB(  20,  31,  32),
	        Graphics.getColorOfRGB( 13, 255, 242),	Graphics.getColorOfRGB(   0,   0,   0),
	        Graphics.getColorOfRGB(218, 218, 218),	Graphics.getColorOfRGB(   0,   0,   0),
	        Graphics.getColorOfRGB(164, 255,  82),	Graphics.getColorOfRGB(  14,  20,  14),
	        Graphics.getColorOfRGB(160,  67, 142),	Graphics.getColorOfRGB(  96,  96,  96),
	        Graphics.getColorOfRGB(255,   0, 255),	Graphics.getColorOfRGB(   0,   0,   0),
	        Graphics.getColorOfRGB(215,  89, 189),	Graphics.getColorOfRGB(  64,  64,  64),
	        Graphics.getColorOfRGB(160, 160,   0),	Graphics.getColorOfRGB(  96,  96,  96),
	        Graphics.getColorOfRGB(255, 255,   0),	Graphics.getColorOfRGB(   0,   0,   0),
	        Graphics.getColorOfRGB(192, 192,   0),	Graphics.getColorOfRGB(  64,  64,  64),
	        Graphics.getColorOfRGB(128,   0,   0),	Graphics.getColorOfRGB(   0,   0,   0),
	        Graphics.getColorOfRGB(160,  45,   0),	Graphics.getColorOfRGB(  96,  96,  96),
	        Graphics.getColorOfRGB(255, 140,   0),	Graphics.getColorOfRGB(   0,   0,   0),
	        Graphics.getColorOfRGB(192,  77,   0),	Graphics.getColorOfRGB(  64,  64,  64),
	        Graphics.getColorOfRGB(255,   0,   0),	Graphics.getColorOfRGB(   0,   0,   0),
	        Graphics.getColorOfRGB(160,  45,   0),	Graphics.getColorOfRGB(  96,  96,  96),
	        Graphics.getColorOfRGB(255, 140,   0),	Graphics.getColorOfRGB(   0,   0,   0),
	        Graphics.getColorOfRGB(192,  77,   0),	Graphics.getColorOfRGB(  64,  64,  64),
	        Graphics.getColorOfRGB(255,   0,   0),	Graphics.getColorOfRGB(   0,   0,   0),
	        Graphics.getColorOfRGB(255,   0,   0),	Graphics.getColorOfRGB(128,   0,   0),
	        Graphics.getColorOfRGB(128,   0,   0),	Graphics.getColorOfRGB(128,   0,   0),

	        Graphics.getColorOfRGB(255,   0, 255),	Graphics.getColorOfRGB(  0,   0,   0),
        };

        /// <summary>
        /// æŒ‡å®šã•ã‚ŒãŸã‚¤ãƒ³ãƒ‡ãƒƒã‚¯ã‚¹ã‚«ãƒ©ãƒ¼åãã®è‰²IDã‚’å–å¾—ã™ã‚‹
        /// </summary>
        /// <param name="colorIdx"></param>
        /// <returns></returns>
        public static int getColor( int colorIdx )
        {
		    // Doubling picks the even, main-colour slot; for example INDEX_COLOR_MONSTER_NORMAL
		    // (9) reads slot 18, the (160, 160, 0) entry.
		    int idx = colorIdx * 2;									// ç•ªå·å¤‰æ›ã™ã‚‹
            // Negative indices and indices of 24 or more both land here, so no
            // IndexOutOfRangeException reaches the caller.
            if ( ( idx < 0 ) || ( idx >= m_colorTbl.Length ) ) {	// ãƒ†ãƒ¼ãƒ–ãƒ«å¢ƒç•Œå¤–ã ã£ãŸã‚‰
		        // The fallback is the INDEX_COLOR_PC_NORMAL main colour, so an unknown category is
		        // drawn like a normal player character.
		        return m_colorTbl[ 0 ];
	        }

	        return m_colorTbl[ idx ];
        }
        
        public static int getShadowColor( int colorIdx )
        {
            // The +1 selects the odd slot beside the main colour; INDEX_COLOR_BALLOON_GROUP_NAME
            // (23) reads slot 47, the last entry in the table.
            int idx = colorIdx * 2 + 1;								// ç•ªå·å¤‰æ›ã™ã‚‹
	        if ( ( idx < 0 ) || ( idx >= m_colorTbl.Length ) ) {	// ãƒ†ãƒ¼ãƒ–ãƒ«å¢ƒç•Œå¤–ã ã£ãŸã‚‰
		        // The fallback is slot 1, the INDEX_COLOR_PC_NORMAL shadow, which keeps it paired
		        // with getColor's fallback; for example index 24 gives slot 49, which is out of
		        // range and ends here.
		        return m_colorTbl[ 1 ];
	        }

            return m_colorTbl[ idx ];
        }
    }
}
