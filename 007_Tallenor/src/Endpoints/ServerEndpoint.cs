/*
 * Holds connection details for one server: a user id, an IP address and a host name kept
 * independently, a checksum string, and key and IV byte arrays.
 */
using System.Net;
namespace Endpoints
{
	internal class ServerEndpoint
	{
		private uint userId;
		private IPAddress address;
		private string hostName;
		private string md5Checksum;
		private byte[] key;
		private byte[] iv;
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
		public IPAddress GetAddress()
		{
			return this.address;
		}
		public void SetAddress(IPAddress value)
		{
			this.address = value;
		}
		public string GetHostName()
		{
			return this.hostName;
		}
		public void SetHostName(string value)
		{
			this.hostName = value;
		}
		public string Md5Checksum
		{
			get
			{
				return this.md5Checksum;
			}
			set
			{
				this.md5Checksum = value;
			}
		}
		/// <summary>
		/// The key and IV arrays are stored and returned by reference, so changing a returned array
		/// also changes this object's data.
		/// </summary>
		public byte[] GetKey()
		{
			return this.key;
		}
		public void SetKey(byte[] value)
		{
			this.key = value;
		}
		public byte[] GetIv()
		{
			return this.iv;
		}
		public void SetIv(byte[] value)
		{
			this.iv = value;
		}
	}
}
