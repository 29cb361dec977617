/*
 * Builds, encodes, sends, receives and parses binary messages over the Client's stream. Each
 * message has a 7-byte header followed by the payload from offset 7. The header holds the payload
 * length in bytes 0-1, the protocol ID in bytes 2-3 and a checksum in bytes 4-5, all
 * little-endian. Writers append fields through Write, which keeps the header length current. Send
 * computes the checksum over the plain payload and XORs the payload with the checksum's low byte
 * before transmitting. On receipt, IsValidCRC undoes that XOR in place and compares checksums; the
 * Read methods then walk the payload with the same cursor the writers use.
 */
using UnityEngine;
using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Security.Cryptography;

using System.Text;
using System.Timers;

namespace CalnoLia
{
    public class Packet
    {
        /// <summary>
        /// Header plus payload; the default constructors allocate 4096 bytes, which also caps how
        /// much Recv will read.
        /// </summary>
        private byte[]	m_packetBuffer;
        /// <summary>
        /// Count of payload bytes appended by Write; it drives the header length, GetWriteSize, and
        /// the span that MakeCRC checksums and XORs.
        /// </summary>
        private ushort	m_iTotalWriteLength;
        /// <summary>
        /// Shared read/write cursor into the buffer; Clear puts it at 7, the first payload byte,
        /// and every Write or Read advances it.
        /// </summary>
        private ushort 	m_iIOPos;
        /// <summary>
        /// End bound for reads: 7 plus the header's data length after CopyBuffer, or the byte count
        /// actually received in Recv. Readers that check it return a sentinel at or past it instead
        /// of data.
        /// </summary>
        private ushort	m_iTotalRecvLength;

        /// <summary>
        /// Allocates the default 4096-byte buffer; no protocol ID is set, so bytes 2-3 start as
        /// zero from array initialisation.
        /// </summary>
        public Packet()
        {
            m_packetBuffer = new byte[4096];
            Clear();
        }
        /// <summary>
        /// SetID runs before Clear here, which works because Clear without zeroing only resets the
        /// counters and leaves bytes 2-3 intact.
        /// </summary>
        public Packet(Protocol eProtocolID)
        {
            m_packetBuffer = new byte[4096];
            SetID((ushort)eProtocolID);
            Clear();
        }
        public Packet(ushort protocolID)
        {
            m_packetBuffer = new byte[4096];
            Clear();
            SetID(protocolID);
        }

        /// <summary>
        /// Uses a caller-sized buffer. SetID needs ByteSize of at least 4, and Clear(true) copies a
        /// fixed 4096 bytes, so zeroing needs a buffer at least that large.
        /// </summary>
        public Packet(Protocol eProtocolID, int ByteSize)
        {
            m_packetBuffer = new byte[ByteSize];
            SetID((ushort)eProtocolID);
            Clear();
        }

        /// <summary>
        /// Refills the shared zero source used by Clear(true) with zeros; a new array is already
        /// zeroed, so this only matters if its contents were changed.
        /// </summary>
        public static void Init()
        {
            if (ms_clearPacketBuffer != null)
            {
                for (int i = 0; i < ms_clearPacketBuffer.Length; ++i)
                {
                    ms_clearPacketBuffer[i] = 0;
                }
            }
        }

        /// <summary>
        /// Static zero-filled source copied over the buffer by Clear(true); every Packet shares it.
        /// </summary>
        public static byte[] ms_clearPacketBuffer = new byte[4096];

        /// <summary>
        /// Resets to an empty payload: nothing written, cursor at offset 7 and read end also at 7,
        /// so the checked readers return their sentinel until data arrives. With bZeroMemory the
        /// first 4096 bytes, header included, are overwritten from the shared zero buffer.
        /// </summary>
        public void Clear(bool bZeroMemory = false)
        {
            m_iTotalWriteLength = 0;
            m_iIOPos = 7;
            m_iTotalRecvLength = m_iIOPos;

            if (bZeroMemory == true)
            {
                Buffer.BlockCopy(ms_clearPacketBuffer, 0, m_packetBuffer, 0, 4096);
            }
        }

        public void SetDataLength(ushort dataLength)
        {
            // Low byte first: a length of 300 (0x012C) is stored as 0x2C then 0x01.
            m_packetBuffer[0] = (byte)(dataLength & 0xff);
            m_packetBuffer[1] = (byte)((dataLength >> 8) & 0xff);
        }
        public ushort GetDataLength()
        {
            ushort iLength = (ushort)(m_packetBuffer[0]
                                   | m_packetBuffer[1] << 8);

            return iLength;
        }
        /// <summary>
        /// Whole message size as the header declares it, e.g. 20 payload bytes gives 27.
        /// </summary>
        public int GetPacketLength()
        {
            int size = GetDataLength();
            size += 7;
            return size;
        }

        /// <summary>
        /// Returns the internal array itself, so changes made through it affect the packet;
        /// GetBuffer returns the same array.
        /// </summary>
        public byte[] GetPacketBuffer()
        {
            return m_packetBuffer;
        }

        public void SetID(ushort protocolID)
        {
            m_packetBuffer[2] = (byte)(protocolID & 0xff);
            m_packetBuffer[3] = (byte)((protocolID >> 8) & 0xff);
        }
        public ushort GetID()
        {
            ushort iID = (ushort)(m_packetBuffer[2]
                                |m_packetBuffer[3] << 8);
            return iID;
        }

        public byte[] GetBuffer()
        {
            return m_packetBuffer;
        }

        /// <summary>
        /// Bytes to transmit: the header plus what Write has appended so far.
        /// </summary>
        public int GetWriteSize()
        {
            return (7 + m_iTotalWriteLength);
        }

        /// <summary>
        /// Loads a raw message at offset 0 and sets the read end to 7 plus the header's data
        /// length, leaving the cursor at the first payload byte. The source must fit the buffer or
        /// BlockCopy throws. The payload stays XORed until IsValidCRC runs.
        /// </summary>
        public void CopyBuffer(System.Array src)
        {
            Clear();
            Buffer.BlockCopy(src, 0, m_packetBuffer, 0, src.Length);

            m_iTotalRecvLength += GetDataLength();
        }

        /// <summary>
        /// Appends size bytes at the cursor and rewrites the header length, so the header always
        /// matches the payload written so far. Remaining capacity is not checked here; BlockCopy
        /// throws if the bytes would run past the buffer.
        /// </summary>
        public void Write(System.Array src, Int32 size)
        {
            Buffer.BlockCopy(src, 0, m_packetBuffer, m_iIOPos, size);

            m_iTotalWriteLength += (ushort)size;
            m_iIOPos += (ushort)size;
            SetDataLength(m_iTotalWriteLength);
        }

        /// <summary>
        /// Null and empty both become a zero-length string, written as a single 0 prefix byte. The
        /// prefix keeps only the low 8 bits of the byte count, e.g. 300 bytes gives a prefix of 44
        /// while all 300 bytes are still written.
        /// </summary>
        public void WriteString(string SetData)
        {
            var SendString = string.Empty;
            if (!string.IsNullOrEmpty(SetData))
            {
                SendString = SetData;
            }

            byte[] strByte = System.Text.Encoding.ASCII.GetBytes(SendString);
            Byte bLength = (Byte)strByte.Length;
            WriteByte(bLength);
            Write(strByte, strByte.Length);
        }
        /// <summary>
        /// Same layout as WriteString but UTF-8 encoded and with no null substitution, so null
        /// makes Encoding.UTF8.GetBytes throw ArgumentNullException.
        /// </summary>
        public void WriteStringUTF(string SetData)
        {
            byte[] strByte = System.Text.Encoding.UTF8.GetBytes(SetData);
            Byte bLength = (Byte)strByte.Length;
            WriteByte(bLength);
            Write(strByte, strByte.Length);
        }

        public string ReadString()
        {
            // A cursor at or past the read end means no more fields, so an empty string is
            // returned without consuming anything.
            if (m_iIOPos >= m_iTotalRecvLength)
            {
                return string.Empty;
            }

            byte bLength = ReadByte();
            string ret = System.Text.Encoding.ASCII.GetString(m_packetBuffer, (int)m_iIOPos, (int)bLength);
            // ASCII decoding yields one character per byte, so the string length equals the prefix
            // byte count.
            m_iIOPos += (ushort)ret.Length;
            return ret;
        }

        public string ReadStringUTF()
        {
            if (m_iIOPos >= m_iTotalRecvLength)
            {
                return string.Empty;
            }

            byte bLength = ReadByte();
            string ret = System.Text.Encoding.UTF8.GetString(m_packetBuffer, (int)m_iIOPos, (int)bLength);
            // Advances by the byte count, not the string length, because a UTF-8 character can
            // take several bytes; one three-byte character would otherwise leave the cursor two
            // bytes short.
            m_iIOPos += bLength;
            return ret;
        }

        public string ReadStringBase64()
        {
            if (m_iIOPos >= m_iTotalRecvLength)
            {
                return string.Empty;
            }

            byte bLength = ReadByte();
            string ret = System.Text.Encoding.UTF8.GetString(m_packetBuffer, (int)m_iIOPos, (int)bLength);

            // The field holds Base64 text. If it decodes, the decoded bytes are read as UTF-8;
            // otherwise the error is logged and the raw text is returned. Either way the cursor
            // then moves past the whole field.
            try
            {
                var textAsBytes = System.Convert.FromBase64String(ret);
                ret = System.Text.Encoding.UTF8.GetString(textAsBytes);
            }
            catch(Exception e)
            {
                Debug.LogError("ReadStringBase64  : " +  e.ToString());
            }
            m_iIOPos += bLength;
            return ret;
        }

        public void WriteInt(int SetData)
        {
            // BitConverter emits host byte order while ReadInt assembles little-endian; the two
            // agree on little-endian hosts.
            byte[] s_iData = BitConverter.GetBytes(SetData);
            Write(s_iData, 4);
        }
        public int ReadInt()
        {
            // Returns -1, consuming nothing, once the cursor has reached the read end.
            if (m_iIOPos >= m_iTotalRecvLength)
            {
                return -1;
            }
            // Little-endian assembly: bytes 0x01 0x02 0x00 0x00 give 0x0201 = 513.
            int SetData =    m_packetBuffer[m_iIOPos++]
                        |   (m_packetBuffer[m_iIOPos++] << (1 * 8))
                        |   (m_packetBuffer[m_iIOPos++] << (2 * 8))
                        |   (m_packetBuffer[m_iIOPos++] << (3 * 8));
            return SetData;
        }

        public void WriteLong(long SetData)
        {
            byte[] s_iData = BitConverter.GetBytes(SetData);

            Write(s_iData, 8);
        }
        public long ReadLong()
        {
            if (m_iIOPos >= m_iTotalRecvLength)
            {
                return -1;
            }
            // Each byte is widened to long before shifting, so shifts of 32 and above keep their
            // bits instead of wrapping as an int shift would.
            long SetData = (long)m_packetBuffer[m_iIOPos++]
                            | ((long)m_packetBuffer[m_iIOPos++] << (1 * 8))
                            | ((long)m_packetBuffer[m_iIOPos++] << (2 * 8))
                            | ((long)m_packetBuffer[m_iIOPos++] << (3 * 8))
                            | ((long)m_packetBuffer[m_iIOPos++] << (4 * 8))
                            | ((long)m_packetBuffer[m_iIOPos++] << (5 * 8))
                            | ((long)m_packetBuffer[m_iIOPos++] << (6 * 8))
                            | ((long)m_packetBuffer[m_iIOPos++] << (7 * 8));
            return SetData;
        }

        public void WriteBool(bool SetData)
        {
            // BitConverter returns one byte for a bool: 1 for true, 0 for false.
            byte[] s_iData = BitConverter.GetBytes(SetData);

            Write(s_iData, 1);
        }
        public bool ReadBool()
        {
            // No end check here; only a byte equal to 0x01 reads as true, so 0x02 reads as false.
            bool SetData = (bool)(m_packetBuffer[m_iIOPos] == 0x01);
            m_iIOPos += 1;
            return SetData;
        }

        public void WriteByte(byte SetData)
        {
            // The byte is widened to a two-byte short and only the first element is written, which
            // holds the value on little-endian hosts.
            byte[] s_iData = BitConverter.GetBytes((short)SetData);

            Write(s_iData, 1);
        }
        public byte ReadByte()
        {
            // Returns 0, consuming nothing, at the read end.
            if (m_iIOPos >= m_iTotalRecvLength)
            {
                return 0;
            }

            byte data = (byte)(m_packetBuffer[m_iIOPos++]);
            return data;
        }

        public void WriteInt16(Int16 SetData)
        {
            byte[] s_iData = BitConverter.GetBytes(SetData);
            Write(s_iData, 2);
        }
        public Int16 ReadInt16()
        {
            // Returns -1 at the read end, while ReadUInt16 uses 0 since it has no negative values.
            if (m_iIOPos >= m_iTotalRecvLength)
            {
                return -1;
            }

            // The OR is computed as int and the cast keeps the low 16 bits, so bytes 0xFF 0xFF
            // read as -1.
            Int16 SetData = (Int16)((m_packetBuffer[m_iIOPos++])
                            | (m_packetBuffer[m_iIOPos++] << (1 * 8)));
            return SetData;
        }

        public UInt16 ReadUInt16()
        {
            if (m_iIOPos >= m_iTotalRecvLength)
            {
                return 0;
            }

            UInt16 SetData = 
                (UInt16)((m_packetBuffer[m_iIOPos++])|(m_packetBuffer[m_iIOPos++] << (1 * 8)));
            return SetData;
        }

        private static bool bDumpMode = false;//DEBUG때에만 true로 .
        private static string dumpFileName = "/PacketDump.txt";
        /// <summary>
        /// Appends one line, protocol name then '=' then a byte dump, to PacketDump.txt under the
        /// app save path, but only while bDumpMode is true. It dumps whatever the buffer holds at
        /// call time, so Send logs the payload before it is XORed.
        /// </summary>
        public static void DumpPacket(Packet kPacket)
        {

            if (bDumpMode == false)
            {
                return;
            }

            // Create a file to write to.
            StreamWriter sw;
            String strPath = ServiceManager.g_strAppSavePath + dumpFileName;
            FileStream fs = (FileStream)File.Open(strPath, FileMode.Append, FileAccess.Write);
            sw = new StreamWriter(fs, Encoding.ASCII);

            Protocol eProtocol = (Protocol)kPacket.GetID();
            byte[] buffer = Client.TrimByte(kPacket.GetBuffer()); ;
            string strLog = eProtocol.ToString() + "=" + Client.ByteDump(buffer);

            sw.WriteLine(strLog);
            sw.Close();
        }

        /// <summary>
        /// Both modes compute the checksum and XOR the payload in place before sending, so the
        /// buffer is left encoded after Send returns. In async mode the bytes are handed to
        /// Client.SendAsync instead of being written here.
        /// </summary>
        public void Send()
        {
            if (Client.m_bAsync == false)
            {
                MakeCRC();
                if (Client.m_stream != null)
                {
                    try
                    {
                        Client.m_stream.Write(GetBuffer(), 0, GetWriteSize());
                    }
                    catch (SocketException ex)
                    {
                        // Error code 10035 is swallowed and the packet is not retried; any other
                        // socket error closes the client and rethrows.
                        if (ex.ErrorCode != 10035)
                        {
                            Client.Close();
                            throw ex;
                        }
                    }
                }
            }
            else
            {
                DumpPacket(this);

                MakeCRC();
                Client.SendAsync(this.GetBuffer(), this.GetWriteSize());
            }
        }

        /// <summary>
        /// Only the synchronous path reads; in async mode the packet is just cleared. It reads the
        /// 7-byte header first, then raises the target to the declared length capped at the buffer
        /// size, e.g. a header length of 20 makes the target 27. A read of zero or less stops
        /// early, and the read end records only what arrived.
        /// </summary>
        public void Recv()
        {
            Clear();
            if (Client.m_bAsync == false)
            {
                if (Client.m_stream != null)
                {
                    try
                    {
                        int iRecv = 0;
                        int iWant = 7;
                        while (iRecv < iWant)
                        {
                            int iRead = Client.m_stream.Read(m_packetBuffer, iRecv, iWant - iRecv);
                            if (iRead <= 0)
                                break;
                            iRecv += iRead;
                            if (iRecv == 7)
                                iWant = Math.Min(GetPacketLength(), m_packetBuffer.Length);
                        }
                        m_iTotalRecvLength = (ushort)iRecv;
                        // Validates and, as a side effect, XOR-decodes the payload in place; the
                        // boolean result is not used here.
                        IsValidCRC();
                    }
                    catch (SocketException ex)
                    {
                        if (ex.ErrorCode != 10035)
                        {
                            Client.Close();
                            throw ex;
                        }
                    }
                }
            }
        }

        //사이즈를 알고 있는 패킷.
        private short GetPacketCRC()
        {
            byte data;
            // Checksum over the written payload is the sum of set bits of every byte, e.g. bytes
            // 0x03 and 0xFF give 2 + 8 = 10, truncated to 16 bits.
            Int32 crc = 0;
            Int32 offset = 7;
            for (Int32 i = 0; i < m_iTotalWriteLength; i++)
            {
                data = m_packetBuffer[offset + i];
                crc += GetByteCRC(data);
            }
            return (short)crc;
        }

        //사이즈를 알고 있는 패킷.
        private short GetPacketCRC_Read()
        {
            byte data;
            Int32 crc = 0;
            Int32 offset = 7;
            // Receive-side variant: the span comes from the header length, capped so it never runs
            // past the buffer end.
            Int32 dataLength = Math.Min((Int32)GetDataLength(), m_packetBuffer.Length - offset);
            for (Int32 i = 0; i < dataLength; i++)
            {
                data = m_packetBuffer[offset + i];
                crc += GetByteCRC(data);
            }
            return (short)crc;
        }

        private short GetByteCRC(byte Data)
        {
            // Counts the set bits of one byte by isolating each bit into its own slot and summing,
            // e.g. 0xA5 (10100101) gives 4.
            byte[] TmpValue = new byte[8];
            Int32 iRetValue = 0;

            for (Int32 i = 0; i < 8; i++) 
            {
                TmpValue[i] = 0;
            }
            TmpValue[0] = (byte)(Data & 0x01);
            TmpValue[1] = (byte)((Data & 0x02) >> 1);
            TmpValue[2] = (byte)((Data & 0x04) >> 2);
            TmpValue[3] = (byte)((Data & 0x08) >> 3);
            TmpValue[4] = (byte)((Data & 0x10) >> 4);
            TmpValue[5] = (byte)((Data & 0x20) >> 5);
            TmpValue[6] = (byte)((Data & 0x40) >> 6);
            TmpValue[7] = (byte)((Data & 0x80) >> 7);

            iRetValue = TmpValue[0] + TmpValue[1] + TmpValue[2] + TmpValue[3] + TmpValue[4] + TmpValue[5] + TmpValue[6] + TmpValue[7];

            return (short)iRetValue;
        }

        private void SetCRC(short CRC)
        {
            // The low byte at offset 4 also serves as the XOR key in MakeXOR and MakeXOR_Read.
            m_packetBuffer[4] = (byte)(CRC & 0xff);
            m_packetBuffer[5] = (byte)((CRC >> 8) & 0xff);
        }
        public short GetCRC()
        {
            short iLength = (short)((byte)m_packetBuffer[4]
                                | (byte)m_packetBuffer[5] << 8);

            return iLength;
        }

        public void MakeCRC()
        {
            // Order matters: the checksum is taken over the plain payload and stored before the
            // payload is XORed with its low byte, so the receiver can read the key from the
            // unencoded header.
            short crc = GetPacketCRC();
            SetCRC(crc);
            MakeXOR();
        }

        //패킷 xor 생성.
        public void MakeXOR()
        {

            byte key, data;
            // The key is the checksum's low byte, e.g. a checksum of 0x0123 gives 0x23; the header
            // itself is never XORed.
            key = (byte)m_packetBuffer[4];

            Int32 offset = 7;
            for (Int32 i = 0; i < m_iTotalWriteLength; i++)
            {
                data = m_packetBuffer[offset + i];
                data = (byte)(data ^ key);
                m_packetBuffer[offset + i] = data;
            }
        }

        //패킷 xor 생성.
        public void MakeXOR_Read()
        {

            byte key, data;
            key = (byte)m_packetBuffer[4];

            Int32 offset = 7;
            // XOR is its own inverse, so applying the same key again restores the original bytes.
            Int32 dataLenth = Math.Min((Int32)GetDataLength(), m_packetBuffer.Length - offset);
            for (Int32 i = 0; i < dataLenth; i++)
            {
                data = m_packetBuffer[offset + i];
                data = (byte)(data ^ key);
                m_packetBuffer[offset + i] = data;
            }
        }

        //패킷이 유효한 지 CRC 값 계산을 통해 결과를 리턴한다.
        public bool IsValidCRC()
        {
            // A declared length beyond the buffer fails before anything is decoded.
            if (GetPacketLength() > m_packetBuffer.Length)
            {
                return false;
            }
            // Decodes in place before recomputing, so each call toggles the payload between
            // encoded and plain; a second call compares against the encoded bytes.
            MakeXOR_Read();
            short pre_crc = GetCRC();
            short cur_crc = GetPacketCRC_Read();

            if (pre_crc == cur_crc)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// True once a full header and the whole declared message have arrived, e.g. 10 bytes
        /// received against a header length of 20 (27 in total) returns false.
        /// </summary>
        public bool IsValidPacket(Int32 iRecvSize)
        {
            Int32 iHeaderSize = GetPacketLength();
            Int32 iPacketLength = (Int32)GetDataLength();
            if (iHeaderSize < 7 || iRecvSize < 7 || iRecvSize < iHeaderSize)
            {
                return false;
            }
            return true;
        }
    }
}
