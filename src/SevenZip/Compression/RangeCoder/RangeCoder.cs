namespace SevenZip.Compression.RangeCoder
{
	/// <summary>
	/// Binary range decoder: Code is the read position inside the current interval [0, Range),
	/// and a byte of input is shifted in whenever Range drops below 2^24.
	/// </summary>
	class Decoder
	{
		public const uint kTopValue = (1 << 24);

		public uint Range;
		public uint Code;
		public long Processed;
		System.IO.Stream Stream;

		public void Init(System.IO.Stream stream)
		{
			Stream = stream;
			Processed = 0;
			Range = 0xFFFFFFFF;
			Code = 0;
			// The encoder's first output byte is always 0; four more fill Code.
			if (ReadByte() != 0)
				throw new DataErrorException("bad range coder start");
			for (int i = 0; i < 4; i++)
				Code = (Code << 8) | ReadByte();
		}

		uint ReadByte()
		{
			int b = Stream.ReadByte();
			if (b < 0)
				throw new DataErrorException("unexpected end of input");
			Processed++;
			return (uint)b;
		}

		public void Normalize()
		{
			if (Range < kTopValue)
			{
				Range <<= 8;
				Code = (Code << 8) | ReadByte();
			}
		}

		/// <summary>
		/// Bits coded at a fixed probability of one half, most significant bit first.
		/// </summary>
		public uint DecodeDirectBits(int numTotalBits)
		{
			uint result = 0;
			for (int i = numTotalBits; i > 0; i--)
			{
				Range >>= 1;
				uint bit = 0;
				if (Code >= Range)
				{
					Code -= Range;
					bit = 1;
				}
				result = (result << 1) | bit;
				Normalize();
			}
			return result;
		}
	}
}
