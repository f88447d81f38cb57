/*
 * Wraps an ActUtlType object that talks to a PLC by logical station number, turning its integer
 * return codes into booleans where 0 means success. Initialize must run before Open, and Open
 * before any read or write. The read and write methods catch exceptions, show them in a modal
 * message box and return false.
 */
using System;
using System.Net.Sockets;
using System.Windows.Forms;
using ObroLor.Net.Platform.Common.Util;
using ObroLor.Net.Platform.Common.Util.LogMessage;

namespace ObroLor.PLC.Interface.MxComponent
{
    /// <summary>
    /// Mitsibishi PLC와 통신하기 위한 Class, .Net 제공 클래스의 함수를 Wrapping 하고 있다.
    /// </summary>
    class PLCMxComponent
    {
        /// <summary>
        /// Null if Initialize failed or was never called; Open then catches the resulting exception
        /// and returns false.
        /// </summary>
        private ActUtlTypeLib.ActUtlType _ActUtlType;
        /// <summary>
        /// Set only by Open and Close, and Close calls the library's Close only while it is true.
        /// </summary>
        public bool m_IsPlcConnected;
        private bool m_bLockFin = false;
        private int m_nReadTimeOut = 500;
        private int m_nWriteTimeOut = 500;

        public PLCMxComponent()
        {
            
        }

        /// <summary>
        /// The write timeout comes first, then the read timeout.
        /// </summary>
        public void SetTimeOut(int nWriteTimeOut, int nReadTimeOut)
        {
            m_nReadTimeOut = nReadTimeOut;
            m_nWriteTimeOut = nWriteTimeOut;
        }

        public void Initialize()
        {
            try
            {
                _ActUtlType = new ActUtlTypeLib.ActUtlType();
            }
            catch(Exception e)
            {
                // The exception is only printed, so the caller learns of the failure only when
                // Open returns false.
                Console.WriteLine("Error in Initialization for plc: " + e.Message);
            }
        }

        public bool Open(string logicalStationNum)
        {
            try
            {
                // Convert.ToInt32 throws FormatException on non-numeric text, and the catch below
                // turns that into false without changing m_IsPlcConnected.
                _ActUtlType.ActLogicalStationNumber = Convert.ToInt32(logicalStationNum);

                int nRet = _ActUtlType.Open();

                if (nRet == 0)
                {
                    m_IsPlcConnected = true;
                    return true;
                }

                MessageOutput.ConsoleWrite("Error Open PLC Connection.", ConsoleColor.Red, LogMessageLevel.Fatal);
                m_IsPlcConnected = false;
                return false;
            }
            catch(Exception e)
            {
                MessageOutput.ConsoleWrite("Error during logical station opening: " + e.Message, ConsoleColor.Red, LogMessageLevel.Fatal);
                return false;
            }
        }

        public bool Close()
        {
            try
            {
                if (m_IsPlcConnected)
                {
                    _ActUtlType.Close();
                }

                // The flag is cleared even when the library's Close reports an error, since its
                // return code is not read.
                m_IsPlcConnected = false;

                return true;
            }
            catch (Exception e)
            {
                MessageOutput.ConsoleWrite("Error during plc close: " + e.Message, ConsoleColor.Red, LogMessageLevel.Fatal);
                return false;
            }
        }

        public bool ReadData(string deviceName, int size, ref Int16[] data)
        {
            bool bRet = false;
            int nRet = 0;
            try
            {
                // The library fills data from its first element onward, so data must hold at least
                // size elements; an empty array throws IndexOutOfRangeException, which the catch
                // turns into false.
                nRet = _ActUtlType.ReadDeviceRandom2(deviceName, size, out data[0]);

                if (nRet == 0)
                    bRet = true;
                else
                    bRet = false;
            }
            catch (Exception e)
            {
                // MessageBox.Show is modal and holds the calling thread, such as the monitor loop,
                // until the box is dismissed.
                MessageBox.Show(e.ToString());
                bRet = false;
            }

            return bRet;
        }

        public bool BlockReadData(string deviceName, int size, ref Int16[] data)
        {
            bool bRet = false;
            int nRet = 0;
            try
            {
                // A block read returns size consecutive words starting at deviceName.
                nRet = _ActUtlType.ReadDeviceBlock2(deviceName, size, out data[0]);

                if (nRet == 0)
                    bRet = true;
                else
                    bRet = false;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString());
                bRet = false;
            }

            return bRet;
        }

        public bool WriteData(string deviceName, int size, Int16[] data)
        {
            bool bRet = false;
            int nRet = 0;
            try
            {
                // The random write takes deviceName as its device list and size as the number of
                // points.
                nRet = _ActUtlType.WriteDeviceRandom2(deviceName, size, ref data[0]);

                if (nRet == 0)
                    bRet = true;
                else
                    bRet = false;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString());
                bRet = false;
            }

            return bRet;
        }

        public bool BlockWriteData(string deviceName, int size, Int16[] data)
        {
            bool bRet = false;
            int nRet = 0;
            try
            {
                // Copying into an array of length size zero-fills any words that data lacks. For
                // example, size 4 with 2 values writes those 2 values and then two zeros. When
                // data is longer than size, Array.Copy throws, and the method returns false.
                Int16[] paddedData = new Int16[size];
                Array.Copy(data, paddedData, data.Length);

                nRet = _ActUtlType.WriteDeviceBlock2(deviceName, size, ref paddedData[0]);

                if (nRet == 0)
                    bRet = true;
                else
                    bRet = false;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString());
                bRet = false;
            }

            return bRet;
        }

        public void ReleaseLock()
        {
            m_bLockFin = false;
        }

        public bool GetLockState()
        {
            return m_bLockFin;
        }
    }
}
