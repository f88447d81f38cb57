namespace ObroLor.Net.BaseProtocol
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Holds a protocol header made of a command number, a sub-command number and a set of option
    /// bits. A PROTOCOL_CODE is never stored: the PROTOCOL_CODE constructor turns it into the two
    /// numbers, and ProtocolDecoder recovers it from them, so those two tables must be kept in
    /// step.
    /// </summary>
    public class BASE_PROTOCOL
    {
        //프로토콜 헤더 정보
        private ushort usCommand = 0;
        /// <summary>
        /// Together with usCommand this identifies the message; both start at 0, and the pair 0/0
        /// decodes to NONE.
        /// </summary>
        private ushort usSubCommand = 0;
        /// <summary>
        /// Raw option bits; any uint is kept as given, including bits that no OPTION_CODE member
        /// names.
        /// </summary>
        private UInt32 uiOptionCommand = 0;


        /// <summary>
        /// The member values are local labels, not wire values: CONNECT_STATE = 1024 is sent as
        /// command 999, sub-command 1, not as 1024.
        /// </summary>
        public enum PROTOCOL_CODE
        {
            NONE = -1,
            FILE_TRANSFER = 0,
            DATASET_TRANSEFER,
            SIMPLE_RESPONSE,
            ETC,
            RAW_SIZE,
            RAW_END,
            SYSTEM_QUERY,
            INITILALIZE_INFO,
            PROCESS_QUERY,
            USER_QUERY,
            TRANSFER_RESULT,
            SYNC_TIME_SERVER = 128,
            HOST_INFO_CHECK = 256,
            MIDDLEWARE_MESSAGE = 512,
            CONNECT_STATE = 1024
        };
        /// <summary>
        /// Each member is a single bit so members can be combined with |, e.g. QUERY_TESTLIST |
        /// CHECK_VAILD_TESTLIST gives 5.
        /// </summary>
        [Flags]
        public enum OPTION_CODE
        {
            NONE = 0,
            QUERY_TESTLIST = (1 << 0),
            
            GET_ISSUANCE_MACADDRESS = (1 << 1),
            CHECK_VAILD_TESTLIST = (1 << 2)
                        

        }

        //protocol 핵심 읽기
        
        public OPTION_CODE GetOptionCode ()
        {
            // A plain cast with no check, so undefined bits pass through unchanged.
            return (OPTION_CODE)uiOptionCommand;
        }
        public void SetOptionCode(OPTION_CODE SET_OPTION)
        {
            // Replaces all option bits at once; to add a flag, combine it with GetOptionCode()
            // before calling this.
            uiOptionCommand = (uint)SET_OPTION;
        }
        public PROTOCOL_CODE GET_CURRENT_PROTOCOL
        {
            // Decoded afresh on every read, so it follows whatever the command fields hold at that
            // moment.
            get { return ProtocolDecoder(); }
        }
        //PROTOCOL 메시지 획득
        public ushort COMMAND
        {
            get { return usCommand; }
        }
        public ushort SUB_COMMAND
        {
            get { return usSubCommand; }
        }
        public UInt32 OPTION_COMMAND
        {
            get { return uiOptionCommand; }
        }
        //수신한 패킷에 대해 재디코딩 하여 PROTOCOL CODE에 반환한다.
        public PROTOCOL_CODE ProtocolDecoder()
        {
            PROTOCOL_CODE eRetValue = PROTOCOL_CODE.FILE_TRANSFER;

            eRetValue = PROTOCOL_CODE.NONE;
            // D3 pads each number to three digits, e.g. command 2 and sub-command 1 give
            // "002_001", which maps to PROCESS_QUERY; a number of 1000 or more gives four or more
            // digits and so matches no case below.
            string strCommand = usCommand.ToString("D3") + "_" + usSubCommand.ToString("D3");
            if (strCommand.CompareTo("000_001") == 0)
            {
                eRetValue = PROTOCOL_CODE.FILE_TRANSFER;
            }
            else if (strCommand.CompareTo("000_002") == 0)
            {
                eRetValue = PROTOCOL_CODE.DATASET_TRANSEFER;
            }
            else if (strCommand.CompareTo("000_003") == 0)
            {
                eRetValue = PROTOCOL_CODE.SIMPLE_RESPONSE;
            }
            else if (strCommand.CompareTo("000_004") == 0)
            {
                eRetValue = PROTOCOL_CODE.RAW_SIZE;
            }
            else if (strCommand.CompareTo("000_005") == 0)
            {
                eRetValue = PROTOCOL_CODE.RAW_END;
            }
            else if (strCommand.CompareTo("000_006") == 0)
            {
                eRetValue = PROTOCOL_CODE.SYSTEM_QUERY;
            }
            else if (strCommand.CompareTo("000_007") == 0)
            {
                eRetValue = PROTOCOL_CODE.INITILALIZE_INFO;
            }
            else if(strCommand.CompareTo("000_009") == 0)
            {
                eRetValue = PROTOCOL_CODE.USER_QUERY;
            }

            else if (strCommand.CompareTo("000_010") == 0)
            {
                eRetValue = PROTOCOL_CODE.TRANSFER_RESULT;
            }

            else if (strCommand.CompareTo("001_000") == 0)
            {
                eRetValue = PROTOCOL_CODE.ETC;
            }
            else if (strCommand.CompareTo("002_001") == 0)
            {
                eRetValue = PROTOCOL_CODE.PROCESS_QUERY;
            }
            else if(strCommand.CompareTo("999_004") == 0)
            {
                eRetValue = PROTOCOL_CODE.SYNC_TIME_SERVER;
            }
            else if (strCommand.CompareTo("999_003") == 0)
            {
                eRetValue = PROTOCOL_CODE.HOST_INFO_CHECK;
            }
            else if (strCommand.CompareTo("999_002") == 0)
            {
                eRetValue = PROTOCOL_CODE.MIDDLEWARE_MESSAGE;
            }  
            else if (strCommand.CompareTo("999_001") == 0)
            {
                eRetValue = PROTOCOL_CODE.CONNECT_STATE;
            }
            
            else
            {
                // Any pair not listed, such as 0/8 or the 0/0 of a header built with the
                // parameterless constructor, ends here.
                eRetValue = PROTOCOL_CODE.NONE;
            }
            return eRetValue;
        }

        //BASE 수신
        public BASE_PROTOCOL()
        {
        }
        //완전수동 생성
        public BASE_PROTOCOL(ushort usGetCommand, ushort usGetSubCommand, UInt32 uiGetOptionCommand = 0)
        {
            // Values are copied without checking them against the decoder table, so a pair it does
            // not list decodes as NONE.
            usCommand = usGetCommand;
            usSubCommand = usGetSubCommand;
            uiOptionCommand = uiGetOptionCommand;
        }
        //PROTOCOL CODE 송신 UInt32
        public BASE_PROTOCOL(PROTOCOL_CODE SET_CODE, OPTION_CODE SET_OPTION = OPTION_CODE.NONE)
        {
            // The option bits are set independently of the code, so any option can travel with any
            // protocol.
            uiOptionCommand = (uint)SET_OPTION;
            // Each branch writes the exact pair that ProtocolDecoder tests for, so decoding a
            // header built here returns the same code for every named member except NONE; for
            // example SYNC_TIME_SERVER becomes 999/4, formatted as "999_004".
            if (SET_CODE == PROTOCOL_CODE.NONE)
            {
                usCommand = 0;
                usSubCommand = 0;
            }
            else if (SET_CODE == PROTOCOL_CODE.FILE_TRANSFER)
            {
                usCommand = 0;
                usSubCommand = 1;
            }
            else if (SET_CODE == PROTOCOL_CODE.DATASET_TRANSEFER)
            {
                usCommand = 0;
                usSubCommand = 2;
            }
            else if (SET_CODE == PROTOCOL_CODE.SIMPLE_RESPONSE)
            {
                usCommand = 0;
                usSubCommand = 3;
            }
            else if (SET_CODE == PROTOCOL_CODE.RAW_SIZE)
            {
                usCommand = 0;
                usSubCommand = 4;
            }
            else if (SET_CODE == PROTOCOL_CODE.RAW_END)
            {
                usCommand = 0;
                usSubCommand = 5;
            }
            else if (SET_CODE == PROTOCOL_CODE.SYSTEM_QUERY)
            {
                usCommand = 0;
                usSubCommand = 6;
            }
            else if (SET_CODE == PROTOCOL_CODE.INITILALIZE_INFO)
            {
                usCommand = 0;
                usSubCommand = 7;
            }
            else if (SET_CODE == PROTOCOL_CODE.USER_QUERY)
            {
                usCommand = 0;
                usSubCommand = 9;
            }
            else if (SET_CODE == PROTOCOL_CODE.TRANSFER_RESULT)
            {
                usCommand = 0;
                usSubCommand = 10;
            }
            else if (SET_CODE == PROTOCOL_CODE.ETC)
            {
                usCommand = 1;
                usSubCommand = 0;
            }
            else if (SET_CODE == PROTOCOL_CODE.PROCESS_QUERY)
            {
                usCommand = 2;
                usSubCommand = 1;
            }
            else if(SET_CODE == PROTOCOL_CODE.SYNC_TIME_SERVER)
            {
                usCommand = 999;
                usSubCommand = 4;
            }
            else if(SET_CODE == PROTOCOL_CODE.HOST_INFO_CHECK)
            {
                usCommand = 999;
                usSubCommand = 3;
            }
            else if(SET_CODE == PROTOCOL_CODE.MIDDLEWARE_MESSAGE)
            {
                usCommand = 999;
                usSubCommand = 2;
            }
            else if (SET_CODE == PROTOCOL_CODE.CONNECT_STATE)
            {
                usCommand = 999;
                usSubCommand = 1;
            }
            
            else
            {
                // Values outside the enum get 0/0, the same as NONE, and therefore decode back to
                // NONE.
                usCommand = 0;
                usSubCommand = 0;
            }
        }
    }
}
