/*
 * Plain holder for one session's data: a command code, user, cluster and external ids, a raw
 * payload array and a time, with no validation of any value.
 */
using System;
namespace Sessions
{
	internal class SessionInfo
	{
		private ushort command;
		private uint userId;
		private uint clusterId;
		private uint externalId;
		private byte[] payload;
		private DateTime time;
		public ushort GetCommand()
		{
			return this.command;
		}
		public void SetCommand(ushort value)
		{
			this.command = value;
		}
		public uint UserId
		{
			get
			{
				return this.userId;
			}
			set
			{
				this.userId = value;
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
		/// <summary>
		/// Time starts at the local clock reading taken at construction rather than
		/// DateTime.MinValue, so a new instance already carries a time.
		/// </summary>
		public SessionInfo()
		{
			this.Time = DateTime.Now;
		}
	}
}
