/*
 * Hands out one-byte labels so that a request can be matched with its reply. GetLabel marks a
 * label in use, SetLabel stores reply data and marks it complete, and CheckLabel returns that data
 * once and frees the label. SetManageLabel must run before the label methods, and running it again
 * resets every label.
 */
namespace ObroLor.Net.Schedule
{
    // Request Event 를 사용할 수 있도록 Label 정보를 관리하는 클래스
    public class ScheduleLabelManage
    {
        /// <summary>
        /// Array length. Label 0 means no label, and the search in GetLabel hands out only 1 to
        /// 126.
        /// </summary>
        private byte ucLabelSize = 128;

        private bool[] bLabelUse;
        private bool[] bLabelComplete;
        private XData[] XLabelData;

        public byte GetLabelSize()
        {
            return ucLabelSize;
        }

        // 사용하는 Label 영역의 갯수만큼 지정해줌. 현재 128개
        public void SetManageLabel()
        {
            bLabelUse = new bool[ucLabelSize];
            bLabelComplete = new bool[ucLabelSize];
            XLabelData = new XData[ucLabelSize];

            bLabelUse.Initialize();
            bLabelComplete.Initialize();
        }

        /// <summary>
        /// Get Label
        /// </summary>
        /// <param name="nLabelPos"></param>
        // Get Label depend on Label-size (byte, max 255)
        public byte GetLabel(int nLabelPos = -1)
        {
            byte ucLabel = 0;

            // ucLabel = 0 은 Labeling 미사용

            if (nLabelPos == -1)
            {
                // When 1 to 126 are all in use, the result stays 0 and no flags change.
                for (int i = 1; i < ucLabelSize - 1; i++)
                {
                    if (bLabelUse[i] == false)
                    {
                        ucLabel = (byte)i;
                        break;
                    }
                }
            }
            else
            {
                // An explicit position is claimed even if it is already in use, and its complete
                // flag is reset below.
                ucLabel = (byte)nLabelPos;
            }

            if (ucLabel != 0)
            {
                bLabelComplete[ucLabel] = false;
                bLabelUse[ucLabel] = true;
            }

            return ucLabel;
        }

        // 특정 Label에 회신 데이터를 넣어줌
        public bool SetLabel(byte ucCheckLabelPos, XData setXLabelData)
        {
            // ucLabel = 0 은 Labeling 미사용

            if (ucCheckLabelPos < 0 || ucCheckLabelPos >= ucLabelSize)
            {
                return false;
            }

            // An unused label stores nothing and keeps its complete flag false, so the call
            // returns false.
            if (bLabelUse[ucCheckLabelPos] == true)
            {
                XLabelData[ucCheckLabelPos] = setXLabelData;

                bLabelComplete[ucCheckLabelPos] = true;
            }

            return bLabelComplete[ucCheckLabelPos];
        }

        public bool ClearLabel(byte ucCheckLabelPos)
        {
            // ucLabel = 0 은 Labeling 미사용

            if (ucCheckLabelPos < 0 || ucCheckLabelPos >= ucLabelSize)
            {
                return false;
            }

            if (bLabelUse[ucCheckLabelPos] == true)
            {
                bLabelUse[ucCheckLabelPos] = false;
                bLabelComplete[ucCheckLabelPos] = false;
            }

            return bLabelUse[ucCheckLabelPos];
        }

        // 특정 label의 Packet정보 반환
        public XData CheckLabel(byte ucCheckLabelPos, ref bool bLabelProcessResult)
        {
            // ucLabel = 0 은 Labeling 미사용

            if (ucCheckLabelPos < 0 || ucCheckLabelPos >= ucLabelSize)
            {
                return null;
            }

            // One-shot read: success frees the label, so a repeat call returns null until GetLabel
            // and SetLabel run again.
            if (bLabelComplete[ucCheckLabelPos] == true)
            {
                bLabelComplete[ucCheckLabelPos] = false;
                bLabelUse[ucCheckLabelPos] = false;

                bLabelProcessResult = true;
                return XLabelData[ucCheckLabelPos];
            }
            else
            {
                bLabelProcessResult = false;
                return null;
            }
        }
    }
}
