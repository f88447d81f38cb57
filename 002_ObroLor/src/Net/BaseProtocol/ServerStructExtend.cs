using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

namespace ObroLor.Net.BaseProtocol
{
    /// <summary>
    /// Pack = 1 with Sequential layout puts the fields back to back with no padding. Stations
    /// exchange this byte layout, so field order, types and sizes must match on both ends.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public struct COMM_INFO_PACKET
    {
        /// <summary>
        /// NetInfo.xml에 정의되어 있는 특정 포트 번호
        /// </summary>
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 usNum;
        /// <summary>
        /// UIM이 Server일 때 Station이 붙은 상태
        /// </summary>
        [MarshalAs(UnmanagedType.Bool)]
        public bool bUIMServerConnect;
        /// <summary>
        /// PCPD가 Server일 때 Station이 붙은 상태
        /// </summary>
        [MarshalAs(UnmanagedType.Bool)]
        public bool bPCPDServerConnect;
        /// <summary>
        /// UIM이 CLient일 때 UIM이 붙은 상태
        /// </summary>
        [MarshalAs(UnmanagedType.Bool)]
        public bool bUIMClientConnect;
        /// <summary>
        /// 사용하고 있는 Command Port 번호
        /// </summary>
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 usPortCommandNumber;
        /// <summary>
        /// 사용하고 있는 Stream Port 번호
        /// </summary>
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 usPortStreamNumber;

        /// <summary>
        /// 사용되지 않음
        /// </summary>
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 usUnused;

        /// <summary>
        /// 생성 된 STRUCT 사용여부
        /// </summary>
        [MarshalAs(UnmanagedType.Bool)]
        public bool bUseState;
        /// <summary>
        /// 프로세스 코드 번호
        /// </summary>
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 usProcessCode;
        /// <summary>
        /// Test ID
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public STRING_32[] objTestID;
        /// <summary>
        /// 프로세서 타입 - 검사공정인지 운반장치인지 구분
        /// </summary>
        [MarshalAs(UnmanagedType.I4)]
        public PROCESS_TYPE ProcessType; // int
        /// <summary>
        /// 프로세스 이름
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public STRING_128[] objProcessName;
        /// <summary>
        /// UIM으로부터 받은 메시지 사용여부
        /// </summary>
        [MarshalAs(UnmanagedType.Bool)]
        public bool bUserQuery;
        /// <summary>
        /// 동작 파라이터 데이터 커멘드 사용유무
        /// </summary>
        [MarshalAs(UnmanagedType.Bool)]
        public bool bFileTransferUse;
        /// <summary>
        /// 파라미터 사양 정보 사용 여부, FALSE 시 모델 코드 기준 모델 정보 조회(모델정보 조회 LIST는 공통)
        /// </summary>
        [MarshalAs(UnmanagedType.Bool)]
        public bool bUseParameterInfo;
        /// <summary>
        /// 모델 사양 정보 사용 여부, FALSE 시 업무중단 처리
        /// </summary>
        [MarshalAs(UnmanagedType.Bool)]
        public bool bUseModelInfo;
        /// <summary>
        /// 공정 진행 정보 조회 사용 여부
        /// </summary>
        [MarshalAs(UnmanagedType.Bool)]
        public bool bUsePPI;
        /// <summary>
        /// 로그 데이터 저장 사용유무
        /// </summary>
        [MarshalAs(UnmanagedType.Bool)]
        public bool bUseDataSave;
        /// <summary>
        /// REF LOCATION DATA의 SENSOR체크 사용유무 
        /// </summary>
        [MarshalAs(UnmanagedType.Bool)]
        public bool bUseREF;
        /// <summary>
        /// 타입 코드의 디바이스 사용 유무
        /// </summary>
        [MarshalAs(UnmanagedType.Bool)]
        public bool bWithDevice;

        /// <summary>
        /// 조회하고자 하는 파라미터 사양 테이블 목록
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public STRING_64[] objParameterTable;        
        /// <summary>
        /// 조회하고자 하는 모델 사양 테이블 목록
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public STRING_64[] objModelInfoTable;
        /// <summary>
        /// 조회하고자 하는 공정 진행 테이블 목록
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public STRING_256[] objPPITable;
        /// <summary>
        /// 로그 데이터 저장 테이블 목록
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public STRING_64[] objDataSaveTables;       
        /// <summary>
        /// 로그 데이터 자손 테이블 데이터 
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public STRING_64[] objDataSaveInTable;
        /// <summary>
        /// 장치 타입
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public STRING_32[] objDeviceType;
    };

    /// <summary>
    /// Same packing rule. Each STRING_n field is a one-element array so it can be marshalled inline
    /// as ByValArray.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public struct CP_PACKET // UIM으로부터 Product 정보를 받음
    {
        /// <summary>
        /// 친구 공정 2 이름
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public STRING_64[] objStationName;
        /// <summary>
        /// 피팅품번
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public STRING_16[] objProdNo_P;
        /// <summary>
        /// 케이블품번
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public STRING_16[] objProdNo_C;
        /// <summary>
        /// Test Type
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public STRING_8[] objTestType;
        /// <summary>
        /// Test Code
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public STRING_16[] objTestCode;
        /// <summary>
        /// 모델 버전
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public STRING_4[] objVersion;
        /// <summary>
        /// 모델 코드
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public STRING_4[] objProdCode;
        /// <summary>
        /// PPR 정보 제어 번호
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 uiTestListNo; // Process List No..
    };

    /// <summary>
    /// With Pack = 1 the header is laid out field by field with no gaps; reordering or resizing any
    /// field changes every offset after it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public struct HEADER_PACKET
    {
        /// <summary>
        /// Start 및 Finish Signal 
        /// </summary>
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 usHeader;
        /// <summary>
        /// Command Status, FALSE : Request, TRUE : Response
        /// </summary>
        [MarshalAs(UnmanagedType.Bool)]
        public bool bResponsState;
        /// <summary>
        /// Network Number
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte ucNetworkNo;
        /// <summary>
        /// Data Base Access ID
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte ucDatabaseID;
        /// <summary>
        /// Data Base Table ID
        /// </summary>
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 usTableID; // current index
        /// <summary>
        /// 팔레트 번호 for PCPD
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte ucPalletNumber; // only PCPD -> next packet max count
        /// <summary>
        /// 팔레트 ID for "SUMMARYTABALE내 PALLET IN INFORMATION"
        /// </summary>
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 usPalletIndex; // only PCPD -> index
        /// <summary>
        /// Header 바이트 사이즈
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 uiHeaderLength;
        /// <summary>
        /// Body 바이트 사이즈
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 uiBodyLength;
        /// <summary>
        /// Packet 바이트 사이즈
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 uiPacketLength;
        /// <summary>
        /// Data 바이트 사이즈
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 uiDataLength;
        /// <summary>
        /// Logging 데이터 Option명
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public STRING_128[] objOptionName;
        /// <summary>
        /// Logging 데이터 확장자
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public STRING_8[] objOptionExtension;
        /// <summary>
        /// Source System Num
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 uiSourDataNum;
        /// <summary>
        /// Destination System Num
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 uiDestDataNum;
        /// <summary>
        /// Command
        /// </summary>
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 usCommand;
        /// <summary>
        /// Sub Command
        /// </summary>
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 usSubCommand;
        /// <summary>
        /// Option Command
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 uiOptionCommand;
        /// <summary>
        /// 팔레트 번호 STRING
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public STRING_64[] objVarParam1;
        /// <summary>
        /// 팔레트 ID STRING
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public STRING_128[] objVarParam2;         
        /// <summary>
        /// 생성 사유 STRING
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public STRING_256[] objVarParam3;
        /// <summary>
        /// Product 정보 STRING
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public CP_PACKET[] objCP_Packet;
    };

    /// <summary>
    /// A single fixed-size string block, marshalled inline.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public struct MESSAGE_PACKET
    {
        /// <summary>
        /// UIM에서 Message를 출력하는 경우 사용
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public STRING_512[] objMessage;
    };
}
