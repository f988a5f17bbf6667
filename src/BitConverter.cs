/*
 * Reads and writes signed integers at a position in a byte array in a chosen byte order. Fixed
 * sizes are 2, 4 and 8 bytes, and the int overloads with a length accept 1 to 4 bytes. Each public
 * method checks the array, length and index first, then dispatches on ByteOrder to private helpers
 * that build or split the value with shifts, so results never depend on the machine's own order.
 * An order other than the two named values makes reads return 0 and writes leave the buffer
 * untouched. The GetBytes methods allocate an array of exactly the needed size and write the value
 * at position 0.
 */
using System;

namespace PeltaRia
{
	/// <summary>
	/// This class shares its name with System.BitConverter, so code inside this namespace must
	/// write System.BitConverter to reach the framework class, as NativeByteOrder does.
	/// </summary>
	public static class BitConverter
	{
		/// <summary>
		/// 実行中のプラットフォームが実装している、現在のバイト順序が取得されます。
		/// </summary>
		public static ByteOrder NativeByteOrder
		{
			get
			{
				// Only reports the machine's order; none of the read or write methods here consult
				// it.
				if (System.BitConverter.IsLittleEndian)
				{
					return ByteOrder.LittleEndian;
				}
				else
				{
					return ByteOrder.BigEndian;
				}
			}
		}

		/// <summary>
		/// 配列内の指定された位置から始まる指定したバイト数をバイト順序に基づいて読み込み、int に変換します。
		/// </summary>
		/// <param name="buffer">バイト配列。</param>
		/// <param name="index">バッファの開始位置。</param>
		/// <param name="dataLength">バッファの長さ。</param>
		/// <param name="order">バイト順序。</param>
		/// <returns></returns>
		public static int Read(byte[] buffer, int index, int dataLength, ByteOrder order)
		{
			if (buffer == null)
				throw new ArgumentNullException("buffer");

			// dataLength must lie between 1 and 4, and the bytes from index to index + dataLength
			// - 1 must all lie inside the buffer.
			AssertDataLengthIsInRange(dataLength, sizeof(Int32));
			AssertIndexIsInRange(index, dataLength, buffer.Length);

			switch (order)
			{
				case ByteOrder.BigEndian:
					switch (dataLength)
					{
						// Lengths 2 and 4 go to the fixed helpers. Length 2 passes through short,
						// so it is sign-extended: big-endian bytes FF FE give -2.
						case 2: return ReadInt16BE(buffer, index);
						case 4: return ReadInt32BE(buffer, index);
						// Lengths 1 and 3 use the loop and are not sign-extended: bytes FF FF FE
						// give 16777214, not -2, and a single FF gives 255.
						default:
							int valueBE = 0;
							for (int i = 0; i < dataLength; i++)
							{
								// Byte i is shifted by (dataLength - 1 - i) * 8, so with length 3
								// the bytes land at shifts 16, 8 and 0, first byte highest.
								valueBE |= buffer[index + i] << (((dataLength - (i + 1))) * 8);
							}
							return valueBE;
					}

				case ByteOrder.LittleEndian:
					switch (dataLength)
					{
						case 2: return ReadInt16LE(buffer, index);
						case 4: return ReadInt32LE(buffer, index);
						default:
							int valueLE = 0;
							for (int i = 0; i < dataLength; i++)
							{
								// In little-endian order byte i is shifted by i * 8, so the first
								// byte is the lowest.
								valueLE |= buffer[index + i] << (i * 8);
							}
							return valueLE;
					}

				default: return 0;
			}
		}

		/// <summary>
		/// 配列内の指定された位置から始まる 2 バイト数をバイト順序に基づいて読み込み、short に変換します。
		/// </summary>
		/// <param name="buffer">バイト配列。</param>
		/// <param name="index">抽出するバイトの開始位置。</param>
		/// <param name="order">バイト順序。</param>
		/// <returns></returns>
		public static short ReadInt16(byte[] buffer, int index, ByteOrder order)
		{
			if (buffer == null)
				throw new ArgumentNullException("buffer");

			AssertIndexIsInRange(index, sizeof(Int16), buffer.Length);

			switch (order)
			{
				case ByteOrder.BigEndian:
					return ReadInt16BE(buffer, index);

				case ByteOrder.LittleEndian:
					return ReadInt16LE(buffer, index);

				default: return 0;
			}
		}

		/// <summary>
		/// 配列内の指定された位置から始まる 4 バイト数をバイト順序に基づいて読み込み、int に変換します。
		/// </summary>
		/// <param name="buffer">バイト配列。</param>
		/// <param name="index">抽出するバイトの開始位置。</param>
		/// <param name="order">バイト順序。</param>
		/// <returns></returns>
		public static int ReadInt32(byte[] buffer, int index, ByteOrder order)
		{
			if (buffer == null)
				throw new ArgumentNullException("buffer");

			AssertIndexIsInRange(index, sizeof(Int32), buffer.Length);

			switch (order)
			{
				case ByteOrder.BigEndian:
					return ReadInt32BE(buffer, index);

				case ByteOrder.LittleEndian:
					return ReadInt32LE(buffer, index);

				default: return 0;
			}
		}

		/// <summary>
		/// 配列内の指定された位置から始まる 8 バイト数をバイト順序に基づいて読み込み、long に変換します。
		/// </summary>
		/// <param name="buffer">バイト配列。</param>
		/// <param name="index">抽出するバイトの開始位置。</param>
		/// <param name="order">バイト順序。</param>
		/// <returns></returns>
		public static long ReadInt64(byte[] buffer, int index, ByteOrder order)
		{
			if (buffer == null)
				throw new ArgumentNullException("buffer");

			AssertIndexIsInRange(index, sizeof(Int64), buffer.Length);

			switch (order)
			{
				case ByteOrder.BigEndian:
					return ReadInt64BE(buffer, index);

				case ByteOrder.LittleEndian:
					return ReadInt64LE(buffer, index);

				default: return 0;
			}
		}

		public static void Write(byte[] buffer, int index, int value, int dataLength, ByteOrder order)
		{
			if (buffer == null)
				throw new ArgumentNullException("buffer");

			// Only the low dataLength bytes of value are written, and the higher bytes are dropped
			// without error: 0x12345678 with length 2 in big-endian order writes 56 78.
			AssertDataLengthIsInRange(dataLength, sizeof(Int32));
			AssertIndexIsInRange(index, dataLength, buffer.Length);

			switch (order)
			{
				case ByteOrder.BigEndian:
					switch (dataLength)
					{
						// The unchecked cast keeps the low 16 bits of value, the same bytes the
						// loop would produce.
						case 2: WriteInt16BE(buffer, index, unchecked((short)value)); break;
						case 4: WriteInt32BE(buffer, index, value); break;
						default:
							for (int i = 0; i < dataLength; i++)
							{
								// Mirrors the read loop: each byte is the value shifted so that
								// its wanted 8 bits are lowest, then truncated to a byte.
								buffer[index + i] = (byte)(value >> ((dataLength - (i + 1)) * 8));
							}
							break;
					}
					break;

				case ByteOrder.LittleEndian:
					switch (dataLength)
					{
						case 2: WriteInt16LE(buffer, index, unchecked((short)value)); break;
						case 4: WriteInt32LE(buffer, index, value); break;
						default:
							for (int i = 0; i < dataLength; i++)
							{
								buffer[index + i] = (byte)(value >> (i * 8));
							}
							break;
					}
					break;
			}
		}

		public static void Write(byte[] buffer, int index, short value, ByteOrder order)
		{
			if (buffer == null)
				throw new ArgumentNullException("buffer");

			AssertIndexIsInRange(index, sizeof(Int16), buffer.Length);

			switch (order)
			{
				case ByteOrder.BigEndian:
					WriteInt16BE(buffer, index, value);
					break;

				case ByteOrder.LittleEndian:
					WriteInt16LE(buffer, index, value);
					break;
			}
		}

		public static void Write(byte[] buffer, int index, int value, ByteOrder order)
		{
			if (buffer == null)
				throw new ArgumentNullException("buffer");

			AssertIndexIsInRange(index, sizeof(Int32), buffer.Length);

			switch (order)
			{
				case ByteOrder.BigEndian:
					WriteInt32BE(buffer, index, value);
					break;

				case ByteOrder.LittleEndian:
					WriteInt32LE(buffer, index, value);
					break;
			}
		}

		public static void Write(byte[] buffer, int index, long value, ByteOrder order)
		{
			if (buffer == null)
				throw new ArgumentNullException("buffer");

			AssertIndexIsInRange(index, sizeof(Int64), buffer.Length);

			switch (order)
			{
				case ByteOrder.BigEndian:
					WriteInt64BE(buffer, index, value);
					break;

				case ByteOrder.LittleEndian:
					WriteInt64LE(buffer, index, value);
					break;
			}
		}

		#region GetBytes Methods

		public static byte[] GetBytes(int value, int dataLength, ByteOrder order)
		{
			// The length is checked before the array is allocated, so a bad length raises
			// ArgumentOutOfRangeException instead of an array-size error.
			AssertDataLengthIsInRange(dataLength, sizeof(Int32));

			byte[] buffer = new byte[dataLength];
			BitConverter.Write(buffer, 0, value, dataLength, order);

			return buffer;
		}

		public static byte[] GetBytes(short value, ByteOrder order)
		{
			byte[] buffer = new byte[sizeof(Int16)];
			BitConverter.Write(buffer, 0, value, order);

			return buffer;
		}

		public static byte[] GetBytes(int value, ByteOrder order)
		{
			byte[] buffer = new byte[sizeof(Int32)];
			BitConverter.Write(buffer, 0, value, order);

			return buffer;
		}

		public static byte[] GetBytes(long value, ByteOrder order)
		{
			byte[] buffer = new byte[sizeof(Int64)];
			BitConverter.Write(buffer, 0, value, order);

			return buffer;
		}

		#endregion

		private static void AssertDataLengthIsInRange(int dataLength, int maxDataLength)
		{
			// Valid lengths run from 1 to maxDataLength inclusive; zero and negative lengths are
			// rejected.
			if (dataLength <= 0 || dataLength > maxDataLength)
				throw new ArgumentOutOfRangeException("dataLength");
		}

		private static void AssertIndexIsInRange(int index, int dataLength, int bufferLength)
		{
			// Rejects a negative index and any range that runs past the end: index 6 with length 4
			// in an 8-byte buffer fails because 6 + 4 = 10 > 8.
			if (index < 0 || (index + dataLength) > bufferLength)
				throw new ArgumentOutOfRangeException("index");
		}

		#region ReadXX Methods

		private static short ReadInt16BE(byte[] buffer, int index)
		{
			// The combined bits are cast to short, so the high bit of the first byte becomes the
			// sign: 80 00 gives -32768.
			return (short)((buffer[index] << 8) |
						   (buffer[index + 1]));
		}

		private static short ReadInt16LE(byte[] buffer, int index)
		{
			return (short)((buffer[index + 1] << 8) |
						   (buffer[index]));
		}

		private static int ReadInt32BE(byte[] buffer, int index)
		{
			// Shifting the first byte by 24 puts its top bit into the sign bit of the int, so
			// negative values come out without any cast.
			return ((buffer[index] << 24) |
					(buffer[index + 1] << 16) |
					(buffer[index + 2] << 8) |
					(buffer[index + 3]));
		}

		private static int ReadInt32LE(byte[] buffer, int index)
		{
			return ((buffer[index + 3] << 24) |
					(buffer[index + 2] << 16) |
					(buffer[index + 1] << 8) |
					(buffer[index]));
		}

		private static long ReadInt64BE(byte[] buffer, int index)
		{
			// The two 4-byte halves are cast to uint before they are widened. Without that, a
			// negative lower half would sign-extend and set every bit of the upper 32.
			uint left = unchecked((uint)BitConverter.ReadInt32BE(buffer, index));
			uint right = unchecked((uint)BitConverter.ReadInt32BE(buffer, index + 4));

			return unchecked((long)((ulong)left << 32 | right));
		}

		private static long ReadInt64LE(byte[] buffer, int index)
		{
			// In little-endian order the second group of four bytes holds the upper half of the
			// value.
			uint left = unchecked((uint)BitConverter.ReadInt32LE(buffer, index + 4));
			uint right = unchecked((uint)BitConverter.ReadInt32LE(buffer, index));

			return unchecked((long)((ulong)left << 32 | right));
		}

		#endregion

		#region WriteXX Methods

		private static void WriteInt16BE(byte[] buffer, int index, short value)
		{
			buffer[index] = (byte)(value >> 8);
			buffer[index + 1] = (byte)value;
		}

		private static void WriteInt16LE(byte[] buffer, int index, short value)
		{
			buffer[index] = (byte)value;
			buffer[index + 1] = (byte)(value >> 8);
		}

		private static void WriteInt32BE(byte[] buffer, int index, int value)
		{
			// Each byte takes the value shifted so that the wanted 8 bits are lowest; the
			// unchecked cast discards everything above them.
			buffer[index] = unchecked((byte)(value >> 24));
			buffer[index + 1] = unchecked((byte)(value >> 16));
			buffer[index + 2] = unchecked((byte)(value >> 8));
			buffer[index + 3] = unchecked((byte)value);
		}

		private static void WriteInt32LE(byte[] buffer, int index, int value)
		{
			buffer[index] = unchecked((byte)value);
			buffer[index + 1] = unchecked((byte)(value >> 8));
			buffer[index + 2] = unchecked((byte)(value >> 16));
			buffer[index + 3] = unchecked((byte)(value >> 24));
		}

		private static void WriteInt64BE(byte[] buffer, int index, long value)
		{
			// The same pattern over eight bytes, most significant first; WriteInt64LE below stores
			// the bytes in the reverse order.
			buffer[index] = unchecked((byte)(value >> 56));
			buffer[index + 1] = unchecked((byte)(value >> 48));
			buffer[index + 2] = unchecked((byte)(value >> 40));
			buffer[index + 3] = unchecked((byte)(value >> 32));
			buffer[index + 4] = unchecked((byte)(value >> 24));
			buffer[index + 5] = unchecked((byte)(value >> 16));
			buffer[index + 6] = unchecked((byte)(value >> 8));
			buffer[index + 7] = unchecked((byte)value);
		}

		private static void WriteInt64LE(byte[] buffer, int index, long value)
		{
			buffer[index] = unchecked((byte)value);
			buffer[index + 1] = unchecked((byte)(value >> 8));
			buffer[index + 2] = unchecked((byte)(value >> 16));
			buffer[index + 3] = unchecked((byte)(value >> 24));
			buffer[index + 4] = unchecked((byte)(value >> 32));
			buffer[index + 5] = unchecked((byte)(value >> 40));
			buffer[index + 6] = unchecked((byte)(value >> 48));
			buffer[index + 7] = unchecked((byte)(value >> 56));
		}

		#endregion
	}
}
