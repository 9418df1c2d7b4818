// The wire codes the stand-in reads and answers (the same numbers as the client's misaRex.PROTOCOL_ID).
namespace GameServer
{
	public static class Protocol
	{
		public const int CL_LOGIN_REQUEST = 0x00010003;
		public const int SV_LOGIN_REQUEST_RESULT_OK = 0x00010010;
		public const int CL_LOGOUTREQUEST_NOTIFY = 0x00010005;
		public const int CL_CHARACTER_LIST_REQUEST = 0x00010030;
		public const int SV_CHARACTER_LIST_NOTIFY = 0x00010031;
		public const int CL_CHARACTER_CREATE_REQUEST = 0x00010032;
		public const int SV_CHARACTER_CREATE_RESULT = 0x00010033;
		public const int CL_CHARACTER_DELETE_REQUEST = 0x00010034;
		public const int SV_CHARACTER_DELETE_RESULT = 0x00010035;
		public const int CL_CHARACTER_SELECT_REQUEST = 0x00010036;
		public const int SV_CHARACTER_SELECT_RESULT = 0x00010037;
		public const int CL_CHARACTER_CHANGE_NAME_REQUEST = 0x00010038;
		public const int SV_CHARACTER_CHANGE_NAME_RESULT = 0x00010039;
		public const int CL_CHARACTER_LIST_REQUEST2 = 0x0001003A;
		public const int SV_CHARACTER_LIST_NOTIFY2 = 0x0001003B;
		public const int CL_ACCOUNT_ACTION_NOTIFY = 0x0001003C;
	}
}
