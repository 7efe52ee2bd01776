/*
 * Reads the server's reply to an image upload, sends the image bytes over HTTP to the first listed
 * address that takes them, and stores a tagged confirmation record as response data. OnSend reads
 * a fixed header from the payload, decodes a protobuf ReportRequest from the body, then branches
 * on the mode byte. Mode 1 uses PrimaryHost with a blocking upload, mode 3 uses SecondaryHost with
 * a blocking one as well, and any other mode leaves the response data unset. The nested contract
 * classes map message fields by protobuf tag number. The original request packet supplies the
 * image bytes, size, dimensions and content key.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using Tallenor.Framework;
using Tallenor.Framework.Utils;
using ProtoBuf;
using Packets;
using Protocol;
using Buffers;
using StringResources;

namespace NetworkReport
{
	internal class ReportHandler : Packet
	{
		/// <summary>
		/// Top-level message decoded from the reply body; no property carries tag 4, so
		/// protobuf-net skips any such field when reading.
		/// </summary>
		[ProtoContract]
		internal class ReportRequest
		{
			private uint requestId;

			private uint sequence;

			private PrimaryHostInfo primaryHost;

			private SecondaryHostInfo secondaryHost;

			[ProtoMember(1)]
			public uint RequestId
			{
				get
				{
					return this.requestId;
				}
				set
				{
					this.requestId = value;
				}
			}

			[ProtoMember(2)]
			public uint Sequence
			{
				get
				{
					return this.sequence;
				}
				set
				{
					this.sequence = value;
				}
			}

			[ProtoMember(3)]
			public PrimaryHostInfo PrimaryHost
			{
				get
				{
					return this.primaryHost;
				}
				set
				{
					this.primaryHost = value;
				}
			}

			[ProtoMember(5)]
			public SecondaryHostInfo SecondaryHost
			{
				get
				{
					return this.secondaryHost;
				}
				set
				{
					this.secondaryHost = value;
				}
			}
		}

		/// <summary>
		/// Host details for mode 1; OnSend loops over Addresses for the upload and puts Ticks,
		/// Addresses[0] and Ports[0] into the confirmation.
		/// </summary>
		[ProtoContract]
		internal class PrimaryHostInfo
		{
			private int probeCount;

			private int attempts;

			private bool isDisabled;

			private ChecksumInfo checksum;

			/// <summary>
			/// Each entry goes to the IPAddress(long) constructor for the URL, and its low 32 bits
			/// are written into the confirmation.
			/// </summary>
			private long[] addresses;

			private int[] ports;

			private byte[] hash;

			private uint ticks;

			private uint weight;

			private uint expiry;

			private uint extra;

			[ProtoMember(1)]
			public int ProbeCount
			{
				get
				{
					return this.probeCount;
				}
				set
				{
					this.probeCount = value;
				}
			}

			[ProtoMember(2)]
			public int Attempts
			{
				get
				{
					return this.attempts;
				}
				set
				{
					this.attempts = value;
				}
			}

			[ProtoMember(4)]
			public bool IsDisabled
			{
				get
				{
					return this.isDisabled;
				}
				set
				{
					this.isDisabled = value;
				}
			}

			[ProtoMember(5)]
			public ChecksumInfo Checksum
			{
				get
				{
					return this.checksum;
				}
				set
				{
					this.checksum = value;
				}
			}

			[ProtoMember(6)]
			public long[] Addresses
			{
				get
				{
					return this.addresses;
				}
				set
				{
					this.addresses = value;
				}
			}

			[ProtoMember(7)]
			public int[] Ports
			{
				get
				{
					return this.ports;
				}
				set
				{
					this.ports = value;
				}
			}

			[ProtoMember(8)]
			public byte[] Hash
			{
				get
				{
					return this.hash;
				}
				set
				{
					this.hash = value;
				}
			}

			[ProtoMember(9)]
			public uint Ticks
			{
				get
				{
					return this.ticks;
				}
				set
				{
					this.ticks = value;
				}
			}

			[ProtoMember(10)]
			public uint Weight
			{
				get
				{
					return this.weight;
				}
				set
				{
					this.weight = value;
				}
			}

			[ProtoMember(11)]
			public uint Expiry
			{
				get
				{
					return this.expiry;
				}
				set
				{
					this.expiry = value;
				}
			}

			[ProtoMember(12)]
			public uint Extra
			{
				get
				{
					return this.extra;
				}
				set
				{
					this.extra = value;
				}
			}
		}

		/// <summary>
		/// Host details for mode 3; OnSend reads only Hash and Addresses, and none of its values
		/// reach the confirmation.
		/// </summary>
		[ProtoContract]
		internal class SecondaryHostInfo
		{
			private bool flagged;

			private long[] addresses;

			private int[] ports;

			private byte[] hash;

			private int level;

			private string note;

			[ProtoMember(4)]
			public bool Flagged
			{
				get
				{
					return this.flagged;
				}
				set
				{
					this.flagged = value;
				}
			}

			[ProtoMember(5)]
			public long[] Addresses
			{
				get
				{
					return this.addresses;
				}
				set
				{
					this.addresses = value;
				}
			}

			[ProtoMember(6)]
			public int[] Ports
			{
				get
				{
					return this.ports;
				}
				set
				{
					this.ports = value;
				}
			}

			[ProtoMember(7)]
			public byte[] Hash
			{
				get
				{
					return this.hash;
				}
				set
				{
					this.hash = value;
				}
			}

			[ProtoMember(8)]
			public int Level
			{
				get
				{
					return this.level;
				}
				set
				{
					this.level = value;
				}
			}

			[ProtoMember(11)]
			public string Note
			{
				get
				{
					return this.note;
				}
				set
				{
					this.note = value;
				}
			}
		}

		/// <summary>
		/// Reached through PrimaryHostInfo.Checksum; OnSend never reads it.
		/// </summary>
		[ProtoContract]
		internal class ChecksumInfo
		{
			private byte[] md5;

			private uint size;

			private uint crc;

			private int version;

			private int flags;

			[ProtoMember(1)]
			public byte[] Md5
			{
				get
				{
					return this.md5;
				}
				set
				{
					this.md5 = value;
				}
			}

			[ProtoMember(2)]
			public uint Size
			{
				get
				{
					return this.size;
				}
				set
				{
					this.size = value;
				}
			}

			[ProtoMember(3)]
			public uint Crc
			{
				get
				{
					return this.crc;
				}
				set
				{
					this.crc = value;
				}
			}

			[ProtoMember(4)]
			public int Version
			{
				get
				{
					return this.version;
				}
				set
				{
					this.version = value;
				}
			}

			[ProtoMember(5)]
			public int Flags
			{
				get
				{
					return this.flags;
				}
				set
				{
					this.flags = value;
				}
			}
		}

		/// <summary>
		/// Mode byte taken from the reply header; OnSend acts only on 1 and 3.
		/// </summary>
		private byte mode;

		/// <summary>
		/// Confirmation bytes; OnSend sets this only on the mode 1 and mode 3 paths that run to the
		/// end.
		/// </summary>
		private byte[] responseData;

		public byte GetMode()
		{
			return this.mode;
		}

		public void SetMode(byte value)
		{
			this.mode = value;
		}

		public byte[] GetResponseData()
		{
			return this.responseData;
		}

		public void SetResponseData(byte[] value)
		{
			this.responseData = value;
		}

		/// <summary>
		/// Hands client, pending request and payload to Packet; all parsing and building happens in
		/// OnSend.
		/// </summary>
		public ReportHandler(QQClient client, PendingRequest b, byte[] c) : base(client, b, c)
		{
		}

		public override void OnSend()
		{
			object obj = this.RequestPacket();
			// The rest of the method reads image data, size, dimensions and content key from this
			// packet.
			Avatars.AvatarUploadRequest avatarPacket = obj as Avatars.AvatarUploadRequest;
			PacketBuffer response = new PacketBuffer();
			PacketBuffer reader = new PacketBuffer(this.Payload());
			// The header is a skipped 4-byte field, the 4-byte body length, 4 more skipped bytes,
			// then the mode byte: 13 bytes in all.
			reader.ReadUInt32();
			uint data_len = reader.ReadUInt32();
			reader.ReadBytes(4u);
			this.SetMode(reader.ReadByte());
			// Rejects a body length larger than what follows the 13 header bytes; a 100-byte
			// payload allows data_len up to 87.
			if (data_len > reader.Length - 13u)
			{
				return;
			}
			// Only the next data_len bytes are decoded, so any trailing payload bytes are ignored.
			ReportRequest reportRequest = Serializer.Deserialize<ReportRequest>(new MemoryStream(reader.ReadBytes(data_len)));
			if (reportRequest == null)
			{
				return;
			}
			byte b = this.GetMode();
			if (b == 1)
			{
				PrimaryHostInfo primaryHost = reportRequest.PrimaryHost;
				// Both arrays must be non-empty because the confirmation below always writes
				// Addresses[0] and Ports[0].
				if (primaryHost == null || primaryHost.Addresses == null || primaryHost.Addresses.Length == 0 || primaryHost.Ports == null || primaryHost.Ports.Length == 0)
				{
					return;
				}
				// A disabled host or a null hash skips the upload, but the confirmation is still
				// built.
				if (!reportRequest.PrimaryHost.IsDisabled && reportRequest.PrimaryHost.Hash != null)
				{
					string hostHash = Util.ToHex(reportRequest.PrimaryHost.Hash, "", StringTable.GetString(1618));
					// Tries addresses in order and stops at the first upload that raises no
					// exception; failures are only printed, so the confirmation is built even when
					// every address fails.
					for (int i = 0; i < reportRequest.PrimaryHost.Addresses.Length; i++)
					{
						try
						{
							// The URL comes from a string-table format filled with the address,
							// the upper-cased hash, the data length, the client user's id and the
							// packet's ExternalId.
							string url = string.Format(StringTable.GetString(288842), new object[]
							{
								new IPAddress(reportRequest.PrimaryHost.Addresses[i]),
								hostHash.ToUpper(),
								avatarPacket.GetDataLength(),
								this.Client().User.QQ,
								avatarPacket.GetTargetId()
							});
							using (WebClient webClient = new HttpWebClient
							{
								Timeout = 60000
							})
							{
								webClient.Headers.Add(StringTable.GetString(4922), StringTable.GetString(15666));
								// UploadData blocks until the server answers, so reaching break
								// means this address accepted the image.
								webClient.UploadData(new Uri(url), StringTable.GetString(3670), avatarPacket.GetImageData());
							}
							break;
						}
						catch (Exception ex)
						{
							Console.WriteLine(ex.Message);
						}
					}
				}
				// The leading byte and a zero 16-bit field form a header; the zero is overwritten
				// with the body length once all records are written.
				response.WriteByte(3);
				response.WriteInt16(0);
				response.WriteByte(2);
				// Record tag 2 holds the content key as UTF-8, preceded by its length.
				response.WriteBytesWithLength(Encoding.UTF8.GetBytes(avatarPacket.GetFileKey()));
				response.WriteByte(4);
				response.WriteUInt16(4);
				// Tags 4, 5 and 6 each have a 2-byte length of 4 and a 32-bit value: ticks, first
				// address and first port.
				response.WriteUInt32(reportRequest.PrimaryHost.Ticks);
				response.WriteByte(5);
				response.WriteUInt16(4);
				// The first address and port are reported even if the upload loop succeeded on a
				// later address.
				response.WriteUInt32((uint)reportRequest.PrimaryHost.Addresses[0]);
				response.WriteByte(6);
				response.WriteUInt16(4);
				response.WriteUInt32((uint)reportRequest.PrimaryHost.Ports[0]);
				response.WriteBytes(new byte[]
				{
					7,
					0,
					1,
					0,
					8,
					0,
					0,
					9,
					0,
					1,
					1,
					11,
					0,
					0,
					20,
					0,
					4,
					0,
					0,
					0,
					0
				});
				response.WriteByte(21);
				response.WriteUInt16(4);
				// Tags 21, 22 and 24 carry width, height and data length as 32-bit values in the
				// same tag, length, value form.
				response.WriteUInt32((uint)avatarPacket.GetImageWidth());
				response.WriteByte(22);
				response.WriteUInt16(4);
				response.WriteUInt32((uint)avatarPacket.GetImageHeight());
				response.WriteByte(24);
				response.WriteUInt16(4);
				response.WriteUInt32(avatarPacket.GetDataLength());
				// Nested buffer that record 255 carries: fixed bytes, then ticks and first address
				// as strings, more fixed bytes, the content key and a closing 65.
				PacketBuffer extra = new PacketBuffer();
				extra.WriteBytes(new byte[]
				{
					21,
					54,
					32,
					57,
					50,
					107,
					65,
					49,
					0
				});
				// Both numbers are formatted with a format string taken from the string table.
				extra.WriteString(reportRequest.PrimaryHost.Ticks.ToString(StringTable.GetString(1628)));
				extra.WriteString(((uint)reportRequest.PrimaryHost.Addresses[0]).ToString(StringTable.GetString(1628)));
				extra.WriteBytes(new byte[]
				{
					32,
					32,
					32,
					32,
					32,
					32,
					53,
					48,
					32,
					32,
					32,
					32,
					32,
					32,
					32,
					32,
					32,
					32,
					32,
					32,
					32,
					32,
					32,
					32
				});
				extra.WriteBytes(Encoding.UTF8.GetBytes(avatarPacket.GetFileKey()));
				extra.WriteByte(65);
				// Tag 255 wraps the nested buffer, written with its own length prefix.
				response.WriteByte(255);
				response.WriteBytesWithLength(extra.ToArray());
				// Seeks back past the leading byte and writes the total length minus the 3 header
				// bytes; a 120-byte buffer gets 117.
				response.SetPosition(1u);
				response.WriteUInt16((ushort)(response.Length - 3u));
				this.SetResponseData(response.ToArray());
				return;
			}
			else
			{
				// Any mode other than 1 or 3 returns with the response data unset.
				if (b != 3)
				{
					return;
				}
				// With SecondaryHost present but Hash or Addresses null, the upload is skipped and
				// the confirmation is still built.
				if (reportRequest.SecondaryHost == null)
				{
					return;
				}
				if (reportRequest.SecondaryHost.Hash != null && reportRequest.SecondaryHost.Addresses != null)
				{
					string hostHash = Util.ToHex(reportRequest.SecondaryHost.Hash, "", StringTable.GetString(1618));
					for (int j = 0; j < reportRequest.SecondaryHost.Addresses.Length; j++)
					{
						try
						{
							// This URL carries the address, the upper-cased host hash, the data
							// length and the hex of the packet's md5 field.
							string url = string.Format(StringTable.GetString(289070), new object[]
							{
								new IPAddress(reportRequest.SecondaryHost.Addresses[j]),
								hostHash.ToUpper(),
								avatarPacket.GetDataLength(),
								Util.ToHex(avatarPacket.Md5Hash, "", StringTable.GetString(1618))
							});
							using (WebClient webClient = new HttpWebClient
							{
								Timeout = 30000
							})
							{
								webClient.Headers.Add(StringTable.GetString(4922), StringTable.GetString(15666));
								// UploadData blocks until the server answers, so reaching break
								// means this address accepted the image.
								webClient.UploadData(new Uri(url), StringTable.GetString(3670), avatarPacket.GetImageData());
							}
							break;
						}
						catch (Exception ex)
						{
							Console.WriteLine(ex.Message);
						}
					}
				}
				// The mode 3 confirmation uses leading byte 10 and carries no host values; after
				// the key, a fixed block is written as-is.
				response.WriteByte(10);
				response.WriteInt16(0);
				response.WriteByte(2);
				response.WriteBytesWithLength(Encoding.UTF8.GetBytes(avatarPacket.GetFileKey()));
				response.WriteBytes(new byte[]
				{
					4,
					0,
					4,
					0,
					0,
					0,
					0,
					5,
					0,
					4,
					0,
					0,
					0,
					0,
					6,
					0,
					4,
					0,
					0,
					0,
					0,
					7,
					0,
					1,
					0,
					8,
					0,
					0,
					9,
					0,
					1,
					1,
					13,
					0,
					8,
					0,
					0,
					0,
					11,
					0,
					0,
					0,
					1
				});
				// Nested buffer of fixed bytes, then the content key and a closing 65, wrapped by
				// tag 255 as in mode 1.
				PacketBuffer extra = new PacketBuffer();
				extra.WriteBytes(new byte[]
				{
					22,
					54,
					32,
					57,
					50,
					107,
					65,
					49,
					0,
					32,
					32,
					32,
					32,
					32,
					32,
					32,
					48,
					32,
					32,
					32,
					32,
					32,
					32,
					32,
					48,
					32,
					32,
					32,
					32,
					32,
					32,
					32,
					48,
					32,
					32,
					32,
					32,
					32,
					32,
					32,
					32,
					32,
					32,
					32,
					32,
					32,
					32,
					32,
					32
				});
				extra.WriteBytes(Encoding.UTF8.GetBytes(avatarPacket.GetFileKey()));
				extra.WriteByte(65);
				response.WriteByte(255);
				response.WriteBytesWithLength(extra.ToArray());
				// Same length patch as in mode 1: total length minus the 3 header bytes goes into
				// the 16-bit field after the leading byte.
				response.SetPosition(1u);
				response.WriteUInt16((ushort)(response.Length - 3u));
				this.SetResponseData(response.ToArray());
				return;
			}
		}
	}
}
