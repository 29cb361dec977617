using System.Collections.Generic;
using System.IO;
using System.Threading;
using SevenZip.Compression.RangeCoder;

namespace SevenZip.Compression.LZMA
{
	/// <summary>
	/// LZMA decoder. SetDecoderProperties takes the 5 property bytes (lc/lp/pb packed in the first,
	/// the dictionary size in the next four, little endian) and Code decodes one stream.
	/// Objects registered as decoder awaiters (a fading intro, an open patch error box) hold every
	/// running Code call until they are removed or cleared, so decoding on a worker thread gives
	/// way to them.
	/// </summary>
	public class Decoder
	{
		const int kNumStates = 12;
		const int kNumPosBitsMax = 4;
		const int kNumLenToPosStates = 4;
		const int kNumPosSlotBits = 6;
		const int kStartPosModelIndex = 4;
		const int kEndPosModelIndex = 14;
		const int kNumFullDistances = 1 << (kEndPosModelIndex >> 1);
		const int kNumAlignBits = 4;
		const uint kMatchMinLen = 2;
		const uint kMinDictionarySize = 1 << 12;
		const long kAwaiterCheckInterval = 1 << 16;

		static readonly HashSet<object> g_Awaiters = new HashSet<object>();

		/// <summary>
		/// Match and rep lengths: 2-9 from a low tree per position state, 10-17 from a mid tree,
		/// 18-273 from one shared 8-bit tree.
		/// </summary>
		class LenDecoder
		{
			BitDecoder m_Choice;
			BitDecoder m_Choice2;
			BitTreeDecoder[] m_LowCoder = new BitTreeDecoder[1 << kNumPosBitsMax];
			BitTreeDecoder[] m_MidCoder = new BitTreeDecoder[1 << kNumPosBitsMax];
			BitTreeDecoder m_HighCoder = new BitTreeDecoder(8);

			public LenDecoder()
			{
				for (int i = 0; i < m_LowCoder.Length; i++)
				{
					m_LowCoder[i] = new BitTreeDecoder(3);
					m_MidCoder[i] = new BitTreeDecoder(3);
				}
			}

			public void Init()
			{
				m_Choice.Init();
				m_Choice2.Init();
				for (int i = 0; i < m_LowCoder.Length; i++)
				{
					m_LowCoder[i].Init();
					m_MidCoder[i].Init();
				}
				m_HighCoder.Init();
			}

			public uint Decode(RangeCoder.Decoder rangeDecoder, uint posState)
			{
				if (m_Choice.Decode(rangeDecoder) == 0)
					return kMatchMinLen + m_LowCoder[posState].Decode(rangeDecoder);
				if (m_Choice2.Decode(rangeDecoder) == 0)
					return kMatchMinLen + 8 + m_MidCoder[posState].Decode(rangeDecoder);
				return kMatchMinLen + 16 + m_HighCoder.Decode(rangeDecoder);
			}
		}

		RangeCoder.Decoder m_RangeDecoder = new RangeCoder.Decoder();
		LZ.OutWindow m_OutWindow = new LZ.OutWindow();

		BitDecoder[] m_IsMatchDecoders = new BitDecoder[kNumStates << kNumPosBitsMax];
		BitDecoder[] m_IsRepDecoders = new BitDecoder[kNumStates];
		BitDecoder[] m_IsRepG0Decoders = new BitDecoder[kNumStates];
		BitDecoder[] m_IsRepG1Decoders = new BitDecoder[kNumStates];
		BitDecoder[] m_IsRepG2Decoders = new BitDecoder[kNumStates];
		BitDecoder[] m_IsRep0LongDecoders = new BitDecoder[kNumStates << kNumPosBitsMax];
		BitTreeDecoder[] m_PosSlotDecoder = new BitTreeDecoder[kNumLenToPosStates];
		BitDecoder[] m_PosDecoders = new BitDecoder[kNumFullDistances - kEndPosModelIndex];
		BitTreeDecoder m_PosAlignDecoder = new BitTreeDecoder(kNumAlignBits);
		LenDecoder m_LenDecoder = new LenDecoder();
		LenDecoder m_RepLenDecoder = new LenDecoder();
		BitDecoder[] m_LiteralDecoders;

		int m_LiteralContextBits;
		int m_LiteralPosBits;
		uint m_PosStateMask;
		uint m_DictionarySize;

		public Decoder()
		{
			for (int i = 0; i < kNumLenToPosStates; i++)
				m_PosSlotDecoder[i] = new BitTreeDecoder(kNumPosSlotBits);
		}

		public static void AddDecoderAwaiter(object awaiter)
		{
			lock (g_Awaiters)
				g_Awaiters.Add(awaiter);
		}

		public static void RemoveDecoderAwaiter(object awaiter)
		{
			lock (g_Awaiters)
			{
				g_Awaiters.Remove(awaiter);
				Monitor.PulseAll(g_Awaiters);
			}
		}

		public static void ClearDecoderAwaiter()
		{
			lock (g_Awaiters)
			{
				g_Awaiters.Clear();
				Monitor.PulseAll(g_Awaiters);
			}
		}

		static void WaitForAwaiters()
		{
			lock (g_Awaiters)
			{
				while (g_Awaiters.Count > 0)
					Monitor.Wait(g_Awaiters);
			}
		}

		public void SetDecoderProperties(byte[] properties)
		{
			if (properties.Length < 5)
				throw new DataErrorException("short LZMA properties");
			int d = properties[0];
			if (d >= 9 * 5 * 5)
				throw new DataErrorException("bad LZMA properties");
			m_LiteralContextBits = d % 9;
			d /= 9;
			m_LiteralPosBits = d % 5;
			int posBits = d / 5;
			if (posBits > kNumPosBitsMax)
				throw new DataErrorException("bad LZMA properties");
			m_PosStateMask = (1u << posBits) - 1;
			m_DictionarySize = (uint)(properties[1] | (properties[2] << 8) | (properties[3] << 16) | (properties[4] << 24));
			if (m_DictionarySize < kMinDictionarySize)
				m_DictionarySize = kMinDictionarySize;
			m_LiteralDecoders = new BitDecoder[0x300 << (m_LiteralContextBits + m_LiteralPosBits)];
		}

		void Init()
		{
			for (int i = 0; i < m_IsMatchDecoders.Length; i++)
			{
				m_IsMatchDecoders[i].Init();
				m_IsRep0LongDecoders[i].Init();
			}
			for (int i = 0; i < kNumStates; i++)
			{
				m_IsRepDecoders[i].Init();
				m_IsRepG0Decoders[i].Init();
				m_IsRepG1Decoders[i].Init();
				m_IsRepG2Decoders[i].Init();
			}
			for (int i = 0; i < kNumLenToPosStates; i++)
				m_PosSlotDecoder[i].Init();
			for (int i = 0; i < m_PosDecoders.Length; i++)
				m_PosDecoders[i].Init();
			for (int i = 0; i < m_LiteralDecoders.Length; i++)
				m_LiteralDecoders[i].Init();
			m_PosAlignDecoder.Init();
			m_LenDecoder.Init();
			m_RepLenDecoder.Init();
		}

		/// <summary>
		/// A literal is 8 bits through a tree chosen by position and the previous byte's top lc
		/// bits. Right after a match it is coded against the byte at rep0 until the first bit
		/// that differs.
		/// </summary>
		byte DecodeLiteral(long pos, byte prevByte, bool matched, byte matchByte)
		{
			int baseIndex = 0x300 * (int)((((uint)pos & ((1u << m_LiteralPosBits) - 1)) << m_LiteralContextBits) + ((uint)prevByte >> (8 - m_LiteralContextBits)));
			uint symbol = 1;
			while (matched && symbol < 0x100)
			{
				uint matchBit = (uint)(matchByte >> 7) & 1;
				matchByte <<= 1;
				uint bit = m_LiteralDecoders[baseIndex + ((1 + matchBit) << 8) + symbol].Decode(m_RangeDecoder);
				symbol = (symbol << 1) | bit;
				matched = (bit == matchBit);
			}
			while (symbol < 0x100)
				symbol = (symbol << 1) | m_LiteralDecoders[baseIndex + symbol].Decode(m_RangeDecoder);
			return (byte)symbol;
		}

		/// <summary>
		/// Distance - 1 of a new match: a 6-bit slot gives the top two bits and the bit count;
		/// low slots add reverse-coded model bits, high slots direct bits and 4 align bits.
		/// </summary>
		uint DecodeDistance(uint len)
		{
			uint lenToPosState = len - kMatchMinLen;
			if (lenToPosState >= kNumLenToPosStates)
				lenToPosState = kNumLenToPosStates - 1;
			uint posSlot = m_PosSlotDecoder[lenToPosState].Decode(m_RangeDecoder);
			if (posSlot < kStartPosModelIndex)
				return posSlot;
			int numDirectBits = (int)(posSlot >> 1) - 1;
			uint distance = (2 | (posSlot & 1)) << numDirectBits;
			if (posSlot < kEndPosModelIndex)
				return distance + BitTreeDecoder.ReverseDecode(m_PosDecoders, distance - posSlot - 1, m_RangeDecoder, numDirectBits);
			distance += m_RangeDecoder.DecodeDirectBits(numDirectBits - kNumAlignBits) << kNumAlignBits;
			return distance + m_PosAlignDecoder.ReverseDecode(m_RangeDecoder);
		}

		/// <summary>
		/// Decodes inStream into outStream. With outSize >= 0 decoding stops after outSize bytes;
		/// with outSize -1 the stream must end with an end marker. inSize is not needed to find
		/// the end. Throws DataErrorException on a cut-off or corrupt stream.
		/// </summary>
		public void Code(Stream inStream, Stream outStream, long inSize, long outSize, ICodeProgress progress)
		{
			if (m_LiteralDecoders == null)
				throw new DataErrorException("LZMA properties not set");

			long windowSize = m_DictionarySize;
			if (outSize >= 0 && outSize < windowSize)
				windowSize = outSize > 0 ? outSize : 1;
			m_OutWindow.Create((uint)windowSize);
			m_OutWindow.Init(outStream);
			m_RangeDecoder.Init(inStream);
			Init();

			uint state = 0;
			uint rep0 = 0, rep1 = 0, rep2 = 0, rep3 = 0;
			long nowPos = 0;
			long nextCheck = 0;
			bool endMarker = false;

			while (outSize < 0 || nowPos < outSize)
			{
				if (nowPos >= nextCheck)
				{
					WaitForAwaiters();
					if (progress != null)
						progress.SetProgress(m_RangeDecoder.Processed, nowPos);
					nextCheck = nowPos + kAwaiterCheckInterval;
				}

				uint posState = (uint)nowPos & m_PosStateMask;
				if (m_IsMatchDecoders[(state << kNumPosBitsMax) + posState].Decode(m_RangeDecoder) == 0)
				{
					byte prevByte = nowPos > 0 ? m_OutWindow.GetByte(0) : (byte)0;
					bool matched = state >= 7;
					m_OutWindow.PutByte(DecodeLiteral(nowPos, prevByte, matched, matched ? m_OutWindow.GetByte(rep0) : (byte)0));
					state = state < 4 ? 0 : (state < 10 ? state - 3 : state - 6);
					nowPos++;
					continue;
				}

				uint len;
				if (m_IsRepDecoders[state].Decode(m_RangeDecoder) == 1)
				{
					if (m_IsRepG0Decoders[state].Decode(m_RangeDecoder) == 0)
					{
						if (m_IsRep0LongDecoders[(state << kNumPosBitsMax) + posState].Decode(m_RangeDecoder) == 0)
						{
							// Short rep: one byte from rep0.
							if (rep0 >= nowPos)
								throw new DataErrorException("distance beyond output");
							m_OutWindow.PutByte(m_OutWindow.GetByte(rep0));
							state = state < 7 ? 9u : 11u;
							nowPos++;
							continue;
						}
					}
					else
					{
						uint distance;
						if (m_IsRepG1Decoders[state].Decode(m_RangeDecoder) == 0)
						{
							distance = rep1;
						}
						else
						{
							if (m_IsRepG2Decoders[state].Decode(m_RangeDecoder) == 0)
							{
								distance = rep2;
							}
							else
							{
								distance = rep3;
								rep3 = rep2;
							}
							rep2 = rep1;
						}
						rep1 = rep0;
						rep0 = distance;
					}
					len = m_RepLenDecoder.Decode(m_RangeDecoder, posState);
					state = state < 7 ? 8u : 11u;
				}
				else
				{
					rep3 = rep2;
					rep2 = rep1;
					rep1 = rep0;
					len = m_LenDecoder.Decode(m_RangeDecoder, posState);
					state = state < 7 ? 7u : 10u;
					rep0 = DecodeDistance(len);
					if (rep0 == 0xFFFFFFFF)
					{
						endMarker = true;
						break;
					}
				}

				if (rep0 >= nowPos || rep0 >= m_DictionarySize)
					throw new DataErrorException("distance beyond output");
				if (outSize >= 0 && len > outSize - nowPos)
					throw new DataErrorException("match past the end");
				m_OutWindow.CopyBlock(rep0, len);
				nowPos += len;
			}

			m_OutWindow.Flush();
			if (endMarker)
			{
				if (outSize >= 0)
					throw new DataErrorException("end marker before the end");
				// A whole stream leaves nothing over in the range decoder.
				if (m_RangeDecoder.Code != 0)
					throw new DataErrorException("bad stream end");
			}
			if (progress != null)
				progress.SetProgress(m_RangeDecoder.Processed, nowPos);
		}
	}
}
