/*
 * Shares fixed-size marshaled structs between processes through memory-mapped files, guarding each
 * file with a named mutex. The base class copies the mutex, path, file and map names, and converts
 * structs to and from bytes. LogSharedMemory keeps one file per position number, each with room
 * for eight LogMappedPacket slots, one per station. InfoLogSharedMemory keeps a single file
 * holding one InfoLogMappedPacket, whose bLogDataReady flags are read and written as a 1024-entry
 * array. Every access opens or creates the named mutex, waits for it, maps the file, reads or
 * writes, and releases the mutex in a finally block; failures are written to the console and
 * swallowed. A Get relies on nSize from an earlier Set on the same instance unless the caller
 * passes nSetSize.
 */
using ObroLor.Net.Platform.Common.Util.LogMessage;

using System;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.IO.Pipes;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Security.Principal;
using System.Threading;

namespace ObroLor.Net.Platform.ObroLor.Common
{
    /// <summary>
    /// Base for both mappers: it holds the copied names from which every mutex, file and map name
    /// is built, plus the struct-to-byte helpers, and its nSize links a Set to later reads on the
    /// same instance.
    /// </summary>
    public class SharedMemory
    {
        /// <summary>
        /// 트레이 총 개수
        /// </summary>
        public const int nMaxStationSize = 8;

        /// <summary>
        /// 트레이의 로그 정보가 최대 몇 개 들어갈 수 있는지..
        /// </summary>
        public const int nMaxInfoFullAccessSize = 1024; // 공유 버퍼 용도..

        /// <summary>
        /// 구조체를 바이트로 변환한 배열..
        /// </summary>
        protected byte[] ucCurrentArr;

        /// <summary>
        /// 사이즈값.. 사실.. 구조체가 갖는 사이즈
        /// </summary>
        protected int nSize;

        /// <summary>
        /// 삭제되었는지..
        /// </summary>
        private bool bDisposed;

        /// <summary>
        /// Filled at construction by copying the five name fields from the caller's parameter
        /// object.
        /// </summary>
        protected CMapParameter ParameterMap;

        public SharedMemory(CMapParameter SetParameter)
        {
            bDisposed = false;

            ParameterMap = new CMapParameter();

            ParameterMap.strSetEnterMutexName = SetParameter.strSetEnterMutexName;
            ParameterMap.strSetAccessMutexName = SetParameter.strSetAccessMutexName;

            ParameterMap.strSetPath = SetParameter.strSetPath;
            ParameterMap.strSetFileName = SetParameter.strSetFileName;
            ParameterMap.strSetMapName = SetParameter.strSetMapName;
        }

        /// <summary>
        /// Marshals through a temporary unmanaged buffer of Marshal.SizeOf bytes, so the result
        /// length is the struct's marshaled size, not its managed size; that length becomes nSize
        /// in every Set.
        /// </summary>
        protected byte[] StructToByte(object obj)
        {
            int size = Marshal.SizeOf(obj);
            byte[] arr = new byte[size];
            IntPtr ptr = Marshal.AllocHGlobal(size);
            Marshal.StructureToPtr(obj, ptr, true);
            Marshal.Copy(ptr, arr, 0, size);
            Marshal.FreeHGlobal(ptr);
            return arr;
        }

        /// <summary>
        /// Reads only the first Marshal.SizeOf(T) bytes and ignores any extra; a shorter buffer
        /// throws, and every caller catches that exception.
        /// </summary>
        protected T ByteToStruct<T>(byte[] buffer) where T : struct
        {
            int size = Marshal.SizeOf(typeof(T));
            if (size > buffer.Length)
                throw new Exception();

            IntPtr ptr = Marshal.AllocHGlobal(size);
            Marshal.Copy(buffer, 0, ptr, size);
            T obj = (T)Marshal.PtrToStructure(ptr, typeof(T));
            Marshal.FreeHGlobal(ptr);
            return obj;
        }
    }

    /// <summary>
    /// 로그 처리를 하는 클래스..
    /// </summary>
    public class LogSharedMemory : SharedMemory, IDisposable
    {
        /// <summary>
        /// One slot per thread, so threads working at once each release the mutex they took;
        /// Dispose clears the calling thread's handle.
        /// </summary>
        [ThreadStatic]
        private static Mutex _mutexSub;
        /// <summary>
        /// Per-instance guard so the body of Dispose runs once; the base class keeps its own
        /// separate flag.
        /// </summary>
        private bool bDisposed;

        public LogSharedMemory(CMapParameter SetParameter) : base(SetParameter)
        {
            bDisposed = false;
        }

        /// <summary>
        /// value --> SetLogSequence 클래스..
        /// </summary>
        public void Set(int nPos, LogMappedPacket value)
        {
            // Stays true when this process has just created the mutex, and so owns it, or after a
            // successful wait; the finally block releases the mutex only in those cases.
            bool bMutex = true;

            try
            {
                // Each position has its own mutex, file and map, named with nPos as three digits;
                // for example, nPos 7 appends 007 and nPos 12 appends 012.
                if (!Mutex.TryOpenExisting((ParameterMap.strSetAccessMutexName + nPos.ToString("D3")), out _mutexSub))
                {
                    // A process that creates the mutex owns it at once, so it skips WaitOne and
                    // still releases it in the finally block; one that finds it made meanwhile waits.
                    _mutexSub = new Mutex(true, (ParameterMap.strSetAccessMutexName + nPos.ToString("D3")), out bool bCreatedNew);
                    if (!bCreatedNew) bMutex = _mutexSub.WaitOne();
                }
                else
                {
                    bMutex = _mutexSub.WaitOne();
                    if (!bMutex) throw new Exception("LogSharedMemory.Set failed Mutex WaitOne().");
                }

                try
                {
                    // nSize is taken from this packet, so a later Get on the same instance reads
                    // slots of the same size without passing nSetSize.
                    ucCurrentArr = StructToByte(value);
                    nSize = ucCurrentArr.Count();

                    // The map capacity is nMaxStationSize (eight) packets, and the slot is
                    // chosen by nStationID, so the id must be 0 to 7; for example, id 3 writes at
                    // byte 3 * nSize.
                    using (MemoryMappedFile memoryFile = MemoryMappedFile.CreateFromFile((ParameterMap.strSetPath + ParameterMap.strSetFileName + nPos.ToString("D3")), FileMode.OpenOrCreate, (ParameterMap.strSetMapName + nPos.ToString("D3")), (nSize * nMaxStationSize)))
                    {

                        using (MemoryMappedViewStream stream = memoryFile.CreateViewStream())
                        {

                            using (BinaryWriter writer = new BinaryWriter(stream))
                            {

                                writer.Seek(value.nStationID * nSize, SeekOrigin.Begin);

                                // Only this station's slot is overwritten and the other slots keep
                                // their bytes; FileMode.OpenOrCreate creates the file on the first
                                // write for a position.
                                writer.Write(ucCurrentArr);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Mapping and write errors are only logged; the finally block below still
                    // releases the mutex.
                    MessageOutput.ConsoleWrite(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ">> [ObroLor.Net.Platform.ObroLor.Common : LogSharedMemory.Set[1]] " + ex.Message, ConsoleColor.Yellow, LogMessageLevel.DEBUG);
                }
                finally
                {
                    if (bMutex) _mutexSub?.ReleaseMutex();
                }
            }
            catch (Exception ex)
            {
                // Catches failures while opening or waiting on the mutex; Set returns nothing to
                // its caller, so success and failure look the same from outside.
                MessageOutput.ConsoleWrite(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ">> [ObroLor.Net.Platform.ObroLor.Common : LogSharedMemory.Set[2]] " + ex.Message, ConsoleColor.Yellow, LogMessageLevel.DEBUG);
            }
        }

        /// <summary>
        /// 파일을 읽을 수 있는지 확인한다..
        /// </summary>
        /// <param name="nPos"></param>
        public bool CheckFile(int nPos)
        {
            // Returns false both when the file is absent and when the mutex cannot be had within
            // 100 ms.
            bool bFind = false;

            bool bMutex = true;

            try
            {
                if (!Mutex.TryOpenExisting((ParameterMap.strSetAccessMutexName + nPos.ToString("D3")), out _mutexSub))
                {
                    _mutexSub = new Mutex(true, (ParameterMap.strSetAccessMutexName + nPos.ToString("D3")), out bool bCreatedNew);
                    // On a 100 ms timeout bMutex becomes false, the throw is caught below, and the
                    // finally block skips the release.
                    if (!bCreatedNew) bMutex = _mutexSub.WaitOne(100);
                    if (!bMutex) throw new Exception("LogSharedMemory.CheckFile failed Mutex WaitOne().");
                }
                else
                {
                    bMutex = _mutexSub.WaitOne(100);
                    if (!bMutex) throw new Exception("LogSharedMemory.CheckFile failed Mutex WaitOne().");
                }

                // Only existence is checked; the file's contents are not read.
                if (File.Exists(ParameterMap.strSetPath + ParameterMap.strSetFileName + nPos.ToString("D3")))
                    bFind = true;
                else
                    bFind = false;
            }
            catch (Exception ex)
            {
                MessageOutput.ConsoleWrite(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ">> [ObroLor.Net.Platform.ObroLor.Common : LogSharedMemory.CheckFile] " + ex.Message, ConsoleColor.Yellow, LogMessageLevel.DEBUG);
                bFind = false;
            }
            finally
            {
                if (bMutex) _mutexSub?.ReleaseMutex();
            }

            return bFind;
        }

        /// <summary>
        /// Reads the packet in slot nStPos of position nPos's file; for example, with nSize 200 and
        /// nStPos 2 it reads bytes 400 to 599. Returns null when the file is missing, because
        /// FileMode.Open throws, or when the read fails.
        /// </summary>
        public LogMappedPacket? Get(int nPos, int nStPos, out bool bFindProcessNeedLogResult, int nSetSize = int.MinValue)
        {
            LogMappedPacket? LogMapPacket = null;
            bFindProcessNeedLogResult = false;

            byte[] ucArr = null;

            bool bMutex = true;

            try
            {
                if (!Mutex.TryOpenExisting((ParameterMap.strSetAccessMutexName + nPos.ToString("D3")), out _mutexSub))
                {
                    _mutexSub = new Mutex(true, (ParameterMap.strSetAccessMutexName + nPos.ToString("D3")), out bool bCreatedNew);
                    if (!bCreatedNew) bMutex = _mutexSub.WaitOne();
                }
                else
                {
                    bMutex = _mutexSub.WaitOne();
                    if (!bMutex) throw new Exception("LogSharedMemory.Get failed Mutex WaitOne().");
                }

                try
                {
                    // A passed nSetSize overwrites nSize for this call and for every later call on
                    // the instance.
                    if (nSetSize != int.MinValue) nSize = nSetSize;

                    using (MemoryMappedFile memoryFile = MemoryMappedFile.CreateFromFile((ParameterMap.strSetPath + ParameterMap.strSetFileName + nPos.ToString("D3")), FileMode.Open, (ParameterMap.strSetMapName + nPos.ToString("D3")), (nSize * nMaxStationSize)))
                    {

                        using (MemoryMappedViewStream stream = memoryFile.CreateViewStream())
                        {

                            using (BinaryReader reader = new BinaryReader(stream))
                            {
                                stream.Seek((nStPos * nSize), SeekOrigin.Begin);

                                ucArr = reader.ReadBytes(nSize);

                                LogMapPacket = ByteToStruct<LogMappedPacket>(ucArr); // ucArr 에서 구조체값을 얻어낸다..
                                // bFindProcessNeedLogResult becomes true only when bSectionUse is
                                // set and bLogFileReadComplete is not; every other case leaves it
                                // false.
                                if (LogMapPacket.Value.bSectionUse)
                                {
                                    if (!LogMapPacket.Value.bLogFileReadComplete)
                                        bFindProcessNeedLogResult = true;
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // On failure the result is null, so callers must check HasValue before reading
                    // Value.
                    LogMapPacket = null;

                    MessageOutput.ConsoleWrite(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ">> [ObroLor.Net.Platform.ObroLor.Common : LogSharedMemory.Get[1]] " + ex.Message, ConsoleColor.Yellow, LogMessageLevel.DEBUG);
                }
                finally
                {
                    if (bMutex) _mutexSub?.ReleaseMutex();
                }
            }
            catch (Exception ex)
            {
                LogMapPacket = null;
                MessageOutput.ConsoleWrite(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ">> [ObroLor.Net.Platform.ObroLor.Common : LogSharedMemory.Get[2]] " + ex.Message, ConsoleColor.Yellow, LogMessageLevel.DEBUG);
            }

            return LogMapPacket;
        }

        #region Dispose

        /// <summary>
        /// Only the calling thread's handle is disposed; the named mutex itself lives on while other
        /// processes hold it.
        /// </summary>
        public void Dispose()
        {
            // Because _mutexSub is thread-static, this disposes the handle the calling thread last
            // opened, which every instance of this class on that thread shares; bDisposed stops a
            // second call on this instance.
            if (bDisposed == false)
            {
                if (_mutexSub != null)
                {
                    _mutexSub.Dispose();
                    _mutexSub = null;
                }

                bDisposed = true;
            }
        }
        #endregion
    }

    /// <summary>
    /// 선별업무..
    /// </summary>
    public class InfoLogSharedMemory : SharedMemory, IDisposable
    {
        private static Mutex _mutex;
        /// <summary>
        /// One handle per thread, shared by every InfoLogSharedMemory instance on that thread and
        /// separate from LogSharedMemory's handle; each method replaces it with the handle it
        /// opens.
        /// </summary>
        [ThreadStatic]
        private static Mutex _mutexSub;

        private bool bDisposed;

        public InfoLogSharedMemory(CMapParameter SetParameter) : base(SetParameter)
        {
            bDisposed = false;
        }

        /// <summary>
        /// value -- > SetInfoLoginProcessing 클래스..
        /// </summary>
        public void Set(InfoLogMappedPacket value)
        {
            // Uses one mutex, file and map for the whole instance, with no position suffix, and
            // writes the packet at offset 0.
            bool bMutex = true;
            try
            {
                if (!Mutex.TryOpenExisting(ParameterMap.strSetAccessMutexName, out _mutexSub))
                {
                    _mutexSub = new Mutex(true, ParameterMap.strSetAccessMutexName, out bool bCreatedNew);
                    if (!bCreatedNew) bMutex = _mutexSub.WaitOne();
                }
                else
                {
                    bMutex = _mutexSub.WaitOne();
                    if (!bMutex) throw new Exception("InfoLogSharedMemory.Set failed Mutex WaitOne().");
                }

                try
                {
                    ucCurrentArr = StructToByte(value);
                    nSize = ucCurrentArr.Count();

                    // The capacity is exactly one marshaled packet, and the file is created on the
                    // first write if it is absent.
                    using (MemoryMappedFile memoryFile = MemoryMappedFile.CreateFromFile((ParameterMap.strSetPath + ParameterMap.strSetFileName), FileMode.OpenOrCreate, ParameterMap.strSetMapName, nSize))
                    {

                        using (MemoryMappedViewStream stream = memoryFile.CreateViewStream())
                        {

                            using (BinaryWriter writer = new BinaryWriter(stream))
                            {

                                writer.Seek(0, SeekOrigin.Begin);

                                writer.Write(ucCurrentArr);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageOutput.ConsoleWrite(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ">> [ObroLor.Net.Platform.ObroLor.Common : InfoLogSharedMemory.Set InfoLogMappedPacket[1]] " + ex.Message, ConsoleColor.Yellow, LogMessageLevel.DEBUG);
                }
                finally
                {
                    if (bMutex) _mutexSub?.ReleaseMutex();
                }
            }
            catch (Exception ex)
            {
                MessageOutput.ConsoleWrite(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ">> [ObroLor.Net.Platform.ObroLor.Common : InfoLogSharedMemory.Set InfoLogMappedPacket[2]] " + ex.Message, ConsoleColor.Yellow, LogMessageLevel.DEBUG);
            }
        }

        /// <param name="value">bLogDataReady 에 복사할 값..</param>
        public void Set(bool[] value)
        {
            // Replaces the whole mapped packet: its fields come from deserializing a zero-filled
            // buffer of the packet's marshaled size, not from the map's current contents, and only
            // bLogDataReady is then filled from value.
            bool bMutex = true;

            try
            {
                if (!Mutex.TryOpenExisting(ParameterMap.strSetAccessMutexName, out _mutexSub))
                {
                    _mutexSub = new Mutex(true, ParameterMap.strSetAccessMutexName, out bool bCreatedNew);
                    if (!bCreatedNew) bMutex = _mutexSub.WaitOne();
                }
                else
                {
                    bMutex = _mutexSub.WaitOne();
                    if (!bMutex) throw new Exception("InfoLogSharedMemory.Set failed Mutex WaitOne().");
                }

                try
                {
                    InfoLogMappedPacket infoLogResultMapPacket = new InfoLogMappedPacket();

                    int size = Marshal.SizeOf(infoLogResultMapPacket);

                    byte[] bytearray = new byte[size];
                    infoLogResultMapPacket = (InfoLogMappedPacket)global::ObroLor.Common.Serialization.ObroLorNetSerialization.RawDeSerialize(bytearray, (infoLogResultMapPacket).GetType(), 0);

                    // Copies exactly 1024 flags; if value is shorter, this throws, the error is
                    // logged, and nothing is written to the map.
                    Array.Copy(value, 0, infoLogResultMapPacket.bLogDataReady, 0, nMaxInfoFullAccessSize);

                    ucCurrentArr = StructToByte(infoLogResultMapPacket);
                    nSize = ucCurrentArr.Count();

                    using (MemoryMappedFile memoryFile = MemoryMappedFile.CreateFromFile((ParameterMap.strSetPath + ParameterMap.strSetFileName), FileMode.OpenOrCreate, ParameterMap.strSetMapName, nSize))
                    {
                        using (MemoryMappedViewStream stream = memoryFile.CreateViewStream())
                        {
                            using (BinaryWriter writer = new BinaryWriter(stream))
                            {
                                writer.Seek(0, SeekOrigin.Begin);

                                writer.Write(ucCurrentArr);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageOutput.ConsoleWrite(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ">> [ObroLor.Net.Platform.ObroLor.Common : InfoLogSharedMemory.Set bool[][1]] " + ex.Message, ConsoleColor.Yellow, LogMessageLevel.DEBUG);
                }
                finally
                {
                    if (bMutex) _mutexSub?.ReleaseMutex();
                }
            }
            catch (Exception ex)
            {
                MessageOutput.ConsoleWrite(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ">> [ObroLor.Net.Platform.ObroLor.Common : InfoLogSharedMemory.Set bool[][2]] " + ex.Message, ConsoleColor.Yellow, LogMessageLevel.DEBUG);
            }
        }

        /// <summary>
        /// 파일을 읽을 수 있는지 확인한다..
        /// </summary>
        public bool ForceCheckFile()
        {
            // Same check as CheckFile, but it waits on the mutex with no timeout, so it blocks
            // until the lock is free instead of giving up after 100 ms.
            bool bFind = false;

            bool bMutex = true;

            try
            {
                if (!Mutex.TryOpenExisting(ParameterMap.strSetAccessMutexName, out _mutexSub))
                {
                    _mutexSub = new Mutex(true, ParameterMap.strSetAccessMutexName, out bool bCreatedNew);
                    if (!bCreatedNew) bMutex = _mutexSub.WaitOne();
                }
                else
                {
                    bMutex = _mutexSub.WaitOne();
                    if (!bMutex) throw new Exception("InfoLogSharedMemory.CheckFile failed Mutex WaitOne().");
                }

                if (File.Exists(ParameterMap.strSetPath + ParameterMap.strSetFileName))
                    bFind = true;
                else
                    bFind = false;
            }
            catch (Exception ex)
            {
                MessageOutput.ConsoleWrite(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ">> [ObroLor.Net.Platform.ObroLor.Common : InfoLogSharedMemory.CheckFile] " + ex.Message, ConsoleColor.Yellow, LogMessageLevel.DEBUG);
                bFind = false;
            }
            finally
            {
                if (bMutex) _mutexSub?.ReleaseMutex();
            }

            return bFind;
        }

        /// <summary>
        /// Mutex 를 걸지 않고..파일을 찾아본다..
        /// </summary>
        public bool CheckExistsInfoFile()
        {
            // No mutex is taken, so the answer can change as soon as another process creates or
            // removes the file.
            if (File.Exists(ParameterMap.strSetPath + ParameterMap.strSetFileName))
                return true;
            else
                return false;
        }

        /// <summary>
        /// 파일을 읽을 수 있는지 확인한다..
        /// </summary>
        public bool CheckFile()
        {
            // False means either that the file is absent or that the mutex stayed busy past 100
            // ms; the timeout throw is caught and the release is skipped.
            bool bFind = false;

            bool bMutex = true;

            try
            {
                if (!Mutex.TryOpenExisting(ParameterMap.strSetAccessMutexName, out _mutexSub))
                {
                    _mutexSub = new Mutex(true, ParameterMap.strSetAccessMutexName, out bool bCreatedNew);
                    if (!bCreatedNew) bMutex = _mutexSub.WaitOne(100);
                    if (!bMutex) throw new Exception("InfoLogSharedMemory.CheckFile failed Mutex WaitOne().");
                }
                else
                {
                    bMutex = _mutexSub.WaitOne(100); // 0.1 초 정도 대기...
                    if (!bMutex) throw new Exception("InfoLogSharedMemory.CheckFile failed Mutex WaitOne().");
                }

                if (File.Exists(ParameterMap.strSetPath + ParameterMap.strSetFileName))
                    bFind = true;
                else
                    bFind = false;
            }
            catch (Exception ex)
            {
                MessageOutput.ConsoleWrite(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ">> [ObroLor.Net.Platform.ObroLor.Common : InfoLogSharedMemory.CheckFile] " + ex.Message, ConsoleColor.Yellow, LogMessageLevel.DEBUG);
                bFind = false;
            }
            finally
            {
                if (bMutex) _mutexSub?.ReleaseMutex();
            }

            return bFind;
        }

        /// <summary>
        /// Always returns a 1024-entry array, all false on failure; bFindInfoLogResult is the only
        /// way to tell a successful read of all-false flags from a failed read.
        /// </summary>
        public bool[] Get(out bool bFindInfoLogResult, int nSetSize = int.MinValue)
        {
            bFindInfoLogResult = false;
            bool[] bData = new bool[nMaxInfoFullAccessSize];
            byte[] ucArr = null;

            bool bMutex = true;

            try
            {
                if (!Mutex.TryOpenExisting(ParameterMap.strSetAccessMutexName, out _mutexSub))
                {
                    _mutexSub = new Mutex(true, ParameterMap.strSetAccessMutexName, out bool bCreatedNew);
                    if (!bCreatedNew) bMutex = _mutexSub.WaitOne();
                }
                else
                {
                    bMutex = _mutexSub.WaitOne();
                    if (!bMutex) throw new Exception("InfoLogSharedMemory.Get failed Mutex WaitOne().");
                }

                try
                {
                    // nSize, from an earlier Set or from this override, is both the map capacity
                    // and the number of bytes read from offset 0.
                    if (nSetSize != int.MinValue) nSize = nSetSize;

                    using (MemoryMappedFile memoryFile = MemoryMappedFile.CreateFromFile((ParameterMap.strSetPath + ParameterMap.strSetFileName), FileMode.Open, ParameterMap.strSetMapName, nSize))
                    {

                        using (MemoryMappedViewStream stream = memoryFile.CreateViewStream())
                        {
                            using (BinaryReader reader = new BinaryReader(stream))
                            {
                                stream.Seek(0, SeekOrigin.Begin);
                                ucArr = reader.ReadBytes(nSize);

                                // Only bLogDataReady is taken from the packet; its other fields
                                // are discarded.
                                Array.Copy(ByteToStruct<InfoLogMappedPacket>(ucArr).bLogDataReady, 0, bData, 0, nMaxInfoFullAccessSize);

                                // Set only after the flags are copied, so any exception above
                                // leaves it false.
                                bFindInfoLogResult = true;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageOutput.ConsoleWrite(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ">> [ObroLor.Net.Platform.ObroLor.Common : InfoLogSharedMemory.Get[1]] " + ex.Message, ConsoleColor.Yellow, LogMessageLevel.DEBUG);
                }
                finally
                {
                    if (bMutex) _mutexSub?.ReleaseMutex();
                }
            }
            catch (Exception ex)
            {
                MessageOutput.ConsoleWrite(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + ">> [ObroLor.Net.Platform.ObroLor.Common : InfoLogSharedMemory.Get[2]] " + ex.Message, ConsoleColor.Yellow, LogMessageLevel.DEBUG);
            }

            return bData;
        }

        #region Dispose

        /// <summary>
        /// Disposes the calling thread's shared handle, not one owned by this instance; later calls
        /// on that thread still work, because each method assigns _mutexSub again.
        /// </summary>
        public void Dispose()
        {
            if (bDisposed == false)
            {
                if (_mutexSub != null)
                {
                    _mutexSub.Dispose();
                    _mutexSub = null;
                }

                bDisposed = true;
            }
        }
        #endregion
    }
}
