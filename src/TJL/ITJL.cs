/*
 * Declares the contract of a network client with a lifecycle of initialize with buffer sizes,
 * proceed and cleanup. It has HTTP and TCP connect requests that carry session, account, platform,
 * device, world, channel and gsId values, with follow-up connects that take only a next gsId. Data
 * is read and written as integers, bytes and strings between begin and end calls. It also exposes
 * status queries (state, error reason, error count, net type), suspend and resume hooks, observers
 * for error states, heartbeat and resource-download flags, and progress timing.
 */
using observer;
using wl3d;
using miveVan;
using drawLib;
using wrap;
namespace TJL
{
	public interface ITJL
	{
		class STATE : ITJLState { }

		//process
		void run();

		bool initialize(int recvBuff, int sendBuff, int tmpResponseSize);
		bool cleanup();

		void proceed();

		void connectReqHttp(String url,
				String nullgwdocmo, String rpgkAuthSid, 
				String gameUid, String siteUid, String baseUid,
				int platformType, String platformString, String platformUid,
				String userAgent, String tty, String locale,
				String appId, String appVer, String osVer, String uuid,
				int worldId, int channelId, int gsId);
		bool secondConnectReqHttp(int nextGSID);
		void connectReqTcp(String hostname, String url,
				String nullgwdocmo, int port, String rpgkAuthSid, 
				String gameUid, String siteUid, String baseUid,
				int platformType, String platformString, String platformUid,
				String userAgent, String tty, String locale,
				String appId, String appVer, String osVer, String uuid,
				int worldId, int channelId, int gsId);
		bool secondConnectReqTcp(int nextGSID);
		bool resumeReqTcp();

		int sendRecvCount();

		bool close();

		bool sendWaitTest();

		void sendWaitClear();

		bool isWriteOk();
		void setWriteOkMode(bool writeOk);

		bool isErrorResumeMode();
		void setErrorResumeMode(bool resume);

		int getErrCount();

		int getStackSize();

		int getTmpResponseSize();

		bool suspendNetwork();
		bool resumeNetwork();

		void onApplicationPause(bool pause);

		/// <summary>
		/// The net type and error reason are types nested in ITJLState, while getState returns a
		/// plain int.
		/// </summary>
		ITJLState.NET_TYPE getNetType();

		int getState();

		ITJLState.ERROR_REASON getErrorReason();

		String getLastSendRecvTime();

		bool isInterruptedIO();

		String getConnectUrl();

		//***** read start *****///
		int readData(byte[] data, int size);

		int readInt32();

		bool readBegin();

		bool readEnd();

		DownloadResourceInfo ReadWWW();
		//***** read ended *****///


		//***** write start *****//
		bool writeInt32(int writeData);
		
		bool writeInt16(int writeData);
		
		bool writeInt8(int writeData);

		bool writeByte(byte writeData);

		bool writeData(byte[] data, int size);

		bool writeString32(String writeString);

		bool writeBegin();

		bool writeEnd();

		bool writeResEnd();
		//***** write end *****//

		bool isNeedGC();
		void clearNeedGC();

		int[] getInfo();

		int getType();

		//observer
		void addObserver(ITJLObserver obs);

		void removeObserver(ITJLObserver obs);
		void removeAllObservers();

		/// <summary>
		/// Its int state parameter matches the one that ITJLObserver.TJLStateError receives.
		/// </summary>
		bool execErrorObserver(int state);


		//unityLoadFlag
		void UnityLoadFlag(bool flag);

		void updateRecvHeartBeatResponseTime();

		String getErrMsg();

		//forceHeartBeat
		bool isForceHeartBeat();
		void setForceHeartBeat(bool force);

		//nowDownloading
		bool isNowResourceDownloading();
		void setNowResourceDownloading(bool downloading);

		//resourceLastRecvTime
		void updateResourceRecvTime();

		int getStopResourceDownloadTime();

		float getProgress();
		int getStopProgressTime();
	}
}
