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
}
