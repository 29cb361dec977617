namespace SevenZip.Compression.LZ
{
	/// <summary>
	/// Circular buffer of the most recent output; matches copy from it and it is written to the
	/// stream each time it wraps and at the end.
	/// </summary>
	class OutWindow
	{
		byte[] m_Buffer;
		uint m_Pos;
		uint m_StreamPos;
		System.IO.Stream m_Stream;

		public void Create(uint windowSize)
		{
			if (m_Buffer == null || m_Buffer.Length != windowSize)
				m_Buffer = new byte[windowSize];
		}

		public void Init(System.IO.Stream stream)
		{
			m_Stream = stream;
			m_Pos = 0;
			m_StreamPos = 0;
		}

		public void Flush()
		{
			if (m_Pos > m_StreamPos)
				m_Stream.Write(m_Buffer, (int)m_StreamPos, (int)(m_Pos - m_StreamPos));
			if (m_Pos == m_Buffer.Length)
				m_Pos = 0;
			m_StreamPos = m_Pos;
		}

		public void PutByte(byte b)
		{
			m_Buffer[m_Pos++] = b;
			if (m_Pos == m_Buffer.Length)
				Flush();
		}

		/// <summary>
		/// The byte distance + 1 places back; distance 0 is the last byte written.
		/// </summary>
		public byte GetByte(uint distance)
		{
			long pos = (long)m_Pos - distance - 1;
			if (pos < 0)
				pos += m_Buffer.Length;
			return m_Buffer[pos];
		}

		/// <summary>
		/// Repeats len bytes starting distance + 1 back; the source may overlap what is being
		/// written, so a distance of 0 repeats one byte len times.
		/// </summary>
		public void CopyBlock(uint distance, uint len)
		{
			for (; len > 0; len--)
				PutByte(GetByte(distance));
		}
	}
}
