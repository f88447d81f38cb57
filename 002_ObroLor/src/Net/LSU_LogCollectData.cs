using System;
using System.Data.SqlClient;
using System.Reactive.Subjects;

namespace ObroLor.Net
{
    /// <summary>
    /// 로그 데이터의 포맷 타입을 관리하는 Enum 클래스입니다
    /// </summary>
    public enum eLogDataType
    {
        /// <summary>
        /// Selects how a log's text is split into fields.
        /// </summary>
        None = -1, // 사용되지 않음 수집 & 분석에서도 로그 데이터를 사용하지 않음
        Normal = 0, // 일반데이터
        CSV_Type0 = 1, // CSV 파일 ',' 단위 분석
        CSV_Type1 = 2, // CSV 파일 ';' 단위 분석
        CSV_Type2 = 3, // CSV 파일 '-' 단위 분석
    };

    /// <summary>
    /// 로그 데이터의 수집 & 분석 방식 관리하는 Enum 클래스입니다
    /// </summary>
    public enum eLogAccessType
    {
        None = -1,
        /// <summary>
        /// Selects where the original log is stored: as a file, or as bytes in a varbinary(MAX)
        /// cell.
        /// </summary>
        FileData = 0, // 로그 데이터 원본 파일을 LogData Table에 저장
        VarBinaryData = 1, // 로그 데이터 원본을 byte[] 화 하여 varbinary(MAX) 형식촤의 데이터 셀에 저장
    }
}
