using ObroLor.Net.Platform.Common.CommonUtil.CommonExtend;
using System.Data;
namespace ObroLor.Net.XAdaptor
{
    /// <summary>
    /// PC_IComXPCAdaptor의 GetClientInformation 메서드를 사용해 작동하며 
    /// 쿼리한 결과를 리턴해주는 인터페이스 구현한 클래스
    /// </summary>
    sealed public class QueryGetInfo : ObroLor.Net.Platform.Common.Util.Communication.NetworkCommNode.IQueryGetInfo
    {
        private DataSet ds;

        public QueryGetInfo()
        {
            ds = new DataSet();
        }

        /// <summary>
        /// 특정 쿼리를 수행하고 해당 쿼리를 반환함
        /// 단, Station끼리의 경우 지금 쿼리를 사용하 수 없음!!!!
        /// 상대쪽 Query 구문 완료 까지 대기하므로 만약 후처리를 진행하는 
        /// DBWrite.DBRead.DBQuery인 경우 후처리 완료까지 대기하게 되기 때문이다
        /// </summary>
        /// <returns>Query 구문중에 SysAdaptor.Query(...) 메서드를 수행하고 그 결과값을 반환 받음</returns>
        public ObroLor.Net.Platform.Common.Util.Communication.NetworkResultData ReadInfo()
        {
            ObroLor.Net.Platform.Common.Util.Communication.NetworkResultData commResult = new ObroLor.Net.Platform.Common.Util.Communication.NetworkResultData();
            commResult.ds = ds;
            commResult.msgState = new ObroLor.Net.Platform.Global.TypeClass.EnumClass.CommonType.MessageState();
            // A set with no tables reports failure, even if an empty table would be valid data.
            commResult.msgState.useSuccess = ds.Tables.Count >= 1 ? true : false;

            return commResult;
        }

        /// <summary>
        /// 테스트 코드용 방식의 임시 데이터셋을 만들어둠
        /// </summary>
        /// <param name="dsMove">테스트코드의 DataSet이나 DataTable을 얕은 복사 객체</param>
        public void demoSetData(DataSet dsMove)
        {
            ds.Clear();
            ds = dsMove;
        }
    }

    /// <summary>
    /// XAdaptor의 인증되지 않은 테스트 리스트 파일을 인터페이스로 래핑해 놓은 객체
    /// </summary>
    public interface IControlTestListDataSet
    {
        /// <summary>
        /// 상대쪽이 XAdaptor Client속성인 경우 리턴할 쿼리결과(IQueryGetInfo 상속)
        /// </summary>
        QueryGetInfo ReadInfo();

        /// <summary>
        /// TestList의 DataSet를 받음
        /// </summary>
        DataSet getTestListDataSet();

        /// <summary>
        /// TestList Table의 카운트
        /// </summary>
        int getTestListCount();

        /// <summary>
        /// TestList 내부에서 인자에 해당하는 Test Step을 검색한다
        /// </summary>
        DataRow[] GetPRODTestList(string strProdP_No, string strProdC_No, string strTestType, string strTestCode, string strVersion, string strProdCode);

        /// <summary>
        /// Testlist 파일이 갖고 있는 바이트 코드 가져오기
        /// </summary>
        byte[] getTestListFileBytes();

        /// <summary>
        /// TestList 파일 전체 경로 이름
        /// </summary>
        string getTestListFileFullName();

        /// <summary>
        /// 확장자 명까지 포함된 이름
        /// </summary>
        string getTestListFileName();

        /// <summary>
        /// 파일의 확장자명
        /// </summary>
        string getTestListFileExtension();

        /// <summary>
        /// 외부로 TestList Excel파일을 생성 시키고 경로를 리턴한다
        /// 중복된 파일이 있는 경우 덮어 쓴다
        /// </summary>
        /// <param name="strMakePath">파일이 생성될 폴더명</param>
        /// <param name="bCreateDirectory">존재하는 폴더가 아닌 경우 부가적인 폴더를 생성할 지의 여부, 기본값 가능</param>
        /// <param name="bDuplicateFileDelete">중첩된 파일명이 있는 경우 원본삭제 여부</param>
        string MakeTestListFile(string strMakePath, bool bCreateDirectory = true, bool bDuplicateFileDelete = true);
    }
}
