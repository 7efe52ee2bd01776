/*
 * Decodes one received message record header from a packet buffer. ReadFrom first takes a raw
 * payload string, then a second string holding the header body, from which it reads the command,
 * time, flags, sequence number and Receive. The fields after that depend on the command: 512 adds
 * ClusterId and ExternalId, 457 skips two more values and zeroes both ids, and any other command
 * leaves the ids as they were.
 */
using System;
using Buffers;
namespace Messages
{
	internal class MessageHeader
	{
		private uint sequenceNumber;
		private uint receive;
		private uint externalId;
		private uint clusterId;
		private ushort command;
		private byte[] payload;
		private DateTime time;
		private uint flags;
		public uint GetSequenceNumber()
		{
			return this.sequenceNumber;
		}
		public void SetSequenceNumber(uint value)
		{
			this.sequenceNumber = value;
		}
		public uint Receive
		{
			get
			{
				return this.receive;
			}
			set
			{
				this.receive = value;
			}
		}
		public uint ExternalId
		{
			get
			{
				return this.externalId;
			}
			set
			{
				this.externalId = value;
			}
		}
		public uint ClusterId
		{
			get
			{
				return this.clusterId;
			}
			set
			{
				this.clusterId = value;
			}
		}
		public ushort GetCommand()
		{
			return this.command;
		}
		public void SetCommand(ushort value)
		{
			this.command = value;
		}
		public byte[] GetPayload()
		{
			return this.payload;
		}
		public void SetPayload(byte[] value)
		{
			this.payload = value;
		}
		public DateTime Time
		{
			get
			{
				return this.time;
			}
			set
			{
				this.time = value;
			}
		}
		public uint GetFlags()
		{
			return this.flags;
		}
		public void SetFlags(uint value)
		{
			this.flags = value;
		}
		public void ReadFrom(PacketBuffer buffer)
		{
			this.SetPayload(buffer.ReadBlock());
			PacketBuffer body = new PacketBuffer(buffer.ReadBlock());
			// The discarded reads here and below keep each later field at its offset, so the order
			// of reads must match the packet layout exactly.
			body.ReadUInt16();
			this.SetCommand(body.ReadUInt16());
			body.ReadUInt16();
			this.Time = body.ReadTime();
			this.SetFlags(body.ReadUInt32());
			this.SetSequenceNumber(body.ReadUInt32());
			this.Receive = body.ReadUInt32();
			body.ReadUInt32();
			body.ReadTime();
			if (this.GetCommand() == 512)
			{
				this.ClusterId = body.ReadUInt32();
				this.ExternalId = body.ReadUInt32();
				return;
			}
			if (this.GetCommand() == 457)
			{
				body.ReadUInt32();
				body.ReadTime();
				this.ClusterId = 0u;
				this.ExternalId = 0u;
			}
		}
	}
}
