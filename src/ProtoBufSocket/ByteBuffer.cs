using System;

namespace ProtoBufSocket
{
    /// <summary>
    /// 字节缓冲
    /// Builds a socket packet: ints are written big-endian (network order), as the receiving side
    /// reads them with IPAddress.NetworkToHostOrder.
    /// </summary>
    public class ByteBuffer
    {
        private byte[] m_Buffer;
        private int m_Position;

        private ByteBuffer(int capacity)
        {
            m_Buffer = new byte[capacity];
        }

        public static ByteBuffer Allocate(int capacity)
        {
            return new ByteBuffer(capacity);
        }

        public void WriteInt(int value)
        {
            WriteBytes(new byte[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value });
        }

        public void WriteBytes(byte[] bytes)
        {
            Array.Copy(bytes, 0, m_Buffer, m_Position, bytes.Length);
            m_Position += bytes.Length;
        }

        /// <summary>
        /// The bytes written so far.
        /// </summary>
        public byte[] GetBytes()
        {
            byte[] bytes = new byte[m_Position];
            Array.Copy(m_Buffer, bytes, m_Position);
            return bytes;
        }
    }
}
