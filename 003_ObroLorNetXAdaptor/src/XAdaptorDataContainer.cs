using System.Data;
namespace ObroLor.Net.XAdaptor
{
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
        /// (with bDuplicateFileDelete false it is kept, and a message is returned)
        /// </summary>
        /// <param name="strMakePath">파일이 생성될 폴더명</param>
        /// <param name="bCreateDirectory">존재하는 폴더가 아닌 경우 부가적인 폴더를 생성할 지의 여부, 기본값 가능</param>
        /// <param name="bDuplicateFileDelete">중첩된 파일명이 있는 경우 원본삭제 여부</param>
        string MakeTestListFile(string strMakePath, bool bCreateDirectory = true, bool bDuplicateFileDelete = true);
    }
}
