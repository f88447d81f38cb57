namespace ObroLor.Net.XAdaptor
{
    /// <summary>
    /// MES 접속의 상태 정보를 제공하는 API 관리를 위한 클래스임
    /// <para>파일에서 읽어와 설정된 정보를 API 를 통해서 제공함</para>
    /// </summary>
    public static class ClientConnInfo
    {
        #region Variables
        internal static string ConnectIP;
        internal static string Section;
        internal static string HostID;
        internal static string TestCode;
        internal static int CommandPort;
        internal static int StreamPort;
        internal static bool LoginResult;
        internal static string LoginMessage;
        #endregion
        #region API
        /// <summary>
        /// 호스트에 연결하기 위한 XAdaptor 실행 환경 IP 정보
        /// </summary>
        public static string CONNECT_IP { get { return ConnectIP; } }
        /// <summary>
        /// 클라이언트 실행 환경에 배치된 설정 정보 파일의 XAdaptor 섹션 명칭
        /// </summary>
        public static string SECTION { get { return Section; } }
        /// <summary>
        /// 호스트에 로그인할 아이디
        /// </summary>
        public static string HOST_ID { get { return HostID; } }
        /// <summary>
        /// 현재 검사 서비스의 검사 코드 [ "" ] 공백인 경우 적용할 테스트 리스트에서 테스트 코드 참조
        /// </summary>
        public static string TEST_CODE { get { return TestCode; } }
        /// <summary>
        /// 호스트에 명령 전용 연결에 사용할 포트
        /// </summary>
        public static int COMMAND_PORT { get { return CommandPort; } }
        /// <summary>
        /// 호스트에 스트림 전용 연결에 사용할 포트
        /// </summary>
        public static int STREAM_PORT { get { return StreamPort; } }
        /// <summary>
        /// 서비스 로그인 결과
        /// </summary>
        public static bool LOGIN_RESULT { get { return LoginResult; } }
        /// <summary>
        /// 서비스 로그인 결과 메시지
        /// </summary>
        public static string LOGIN_MESSAGE { get { return LoginMessage; } }

        #endregion

        /// <summary>
        /// Both ports start at int.MaxValue, which is not a usable port and so marks a value that
        /// has not been loaded yet.
        /// </summary>
        static ClientConnInfo()
        {   // 초기값 설정
            ConnectIP = string.Empty;
            Section = string.Empty;
            HostID = string.Empty;
            TestCode = string.Empty;
            // Any later check for a loaded port has to compare against int.MaxValue rather than
            // zero.
            CommandPort = int.MaxValue;
            StreamPort = int.MaxValue;
            LoginResult = false;
            LoginMessage = string.Empty;
        }
    }
}
