/*
 * The protocol's big-endian byte buffer: one class that the files name PacketBuffer, Buffers.PacketBuffer
 * and PacketReader. One position serves reads and writes: a write overwrites the bytes at the position and
 * appends past the end, so a length can be patched in after a Seek.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Buffers
{
	public class PacketBuffer
	{
		private readonly List<byte> data;
		private int position;

		public PacketBuffer()
		{
			data = new List<byte>();
		}

		public PacketBuffer(byte[] bytes)
		{
			data = new List<byte>(bytes ?? new byte[0]);
		}

		// reads
		public byte ReadByte() => data[position++];
		public ushort ReadUInt16() => (ushort)((ReadByte() << 8) | ReadByte());
		public uint ReadUInt32() => ((uint)ReadUInt16() << 16) | ReadUInt16();
		public byte[] ReadBytes(long count)
		{
			int n = (int)Math.Max(0, Math.Min(count, Remaining()));
			byte[] result = data.GetRange(position, n).ToArray();
			position += n;
			return result;
		}
		public byte[] ReadBytes() => ReadBytes(Remaining());
		/// <summary>u16 length, then that many bytes</summary>
		public byte[] ReadBlock() => ReadBytes(ReadUInt16());
		public string ReadString(long count) => Encoding.UTF8.GetString(ReadBytes(count));
		/// <summary>u16 length, then the address text</summary>
		public string ReadAddress() => Encoding.UTF8.GetString(ReadBlock());
		public DateTime ReadTime() => Tallenor.Framework.Utils.Util.GetDateTime((int)ReadUInt32());
		public bool ReadBoolean() => ReadByte() != 0;

		// position
		public uint Remaining() => (uint)(data.Count - position);
		public uint ReadableBytes => Remaining();
		public bool HasRemaining() => Remaining() > 0;
		public uint Length => (uint)data.Count;
		public uint Position() => (uint)position;
		public void Seek(long offset) => position = (int)offset;
		public void SetPosition(long offset) => position = (int)offset;
		public void Skip(long count) => position += (int)count;
		public void SkipBlock() => Skip(ReadUInt16());
		public byte this[int index] => data[index];

		// writes
		public PacketBuffer WriteByte(byte value)
		{
			if (position < data.Count)
			{
				data[position] = value;
			}
			else
			{
				data.Add(value);
			}
			position++;
			return this;
		}
		public PacketBuffer WriteUInt8(byte value) => WriteByte(value);
		public PacketBuffer WriteInt16(short value) { WriteUInt16((ushort)value); return this; }
		public PacketBuffer WriteUInt16(ushort value)
		{
			WriteByte((byte)(value >> 8));
			return WriteByte((byte)value);
		}
		public PacketBuffer WriteUInt32(uint value)
		{
			WriteUInt16((ushort)(value >> 16));
			return WriteUInt16((ushort)value);
		}
		public PacketBuffer WriteUInt(uint value) { WriteUInt32(value); return this; }
		public PacketBuffer WriteBytes(byte[] value)
		{
			foreach (byte b in value ?? new byte[0])
			{
				WriteByte(b);
			}
			return this;
		}
		/// <summary>u16 length, then the bytes</summary>
		public PacketBuffer WriteBlock(byte[] value)
		{
			WriteUInt16((ushort)(value?.Length ?? 0));
			return WriteBytes(value);
		}
		public PacketBuffer WriteBytesWithLength(byte[] value) { WriteBlock(value); return this; }
		public PacketBuffer WritePrefixedBytes(byte[] value) { WriteBlock(value); return this; }
		public PacketBuffer WriteString(string value) { WriteBytes(Encoding.UTF8.GetBytes(value ?? "")); return this; }
		/// <summary>one marker byte</summary>
		public PacketBuffer WriteMarker(byte value) { WriteByte(value); return this; }
		public PacketBuffer WriteBoolean(bool value) { WriteByte((byte)(value ? 1 : 0)); return this; }
		public PacketBuffer WriteTime(DateTime value) { WriteUInt32(Tallenor.Framework.Utils.Util.GetTimeSpan(value)); return this; }
		public PacketBuffer Write(byte[] value) { WriteBytes(value); return this; }
		public PacketBuffer AppendByte(byte value) { WriteByte(value); return this; }
		public PacketBuffer AppendBytes(byte[] value) { WriteBytes(value); return this; }
		public PacketBuffer AppendUInt32(uint value) { WriteUInt32(value); return this; }

		// output
		public byte[] ToArray() => data.ToArray();
		public byte[] ToBytes() => ToArray();
		public byte[] ToByteArray() => ToArray();
		public byte[] ToPacket() => ToArray();
	}
}
