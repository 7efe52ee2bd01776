/*
 * Parses a protobuf reply that follows a short binary header and acts on its kind. Kind 1 uploads
 * the request's image over HTTP to the offered servers, trying them in turn, then builds a tagged
 * binary body describing the image and stores it as the payload. Kind 2 copies the returned path
 * strings into the file-name list. Both results are kept on the instance for callers to read
 * through the getters.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.IO;
using ProtoBuf;
namespace Transfers
{
	using Protocol;
	using Tallenor.Framework;
	using Tallenor.Framework.Utils;
	using Packets;
	using Buffers;
	using Avatars;

	internal class FileTransferPacket : Packet
	{
		/// <summary>
		/// Holds the body built for kind 1; stays unchanged for other kinds or an undecodable
		/// reply.
		/// </summary>
		private byte[] payload;
		/// <summary>
		/// Filled only by kind 2 when the reply carries paths; otherwise it keeps its previous
		/// value, null if never set.
		/// </summary>
		private List<string> fileNames;

		[MethodImpl(MethodImplOptions.NoInlining)] public byte[] GetPayload() => this.payload;
		[MethodImpl(MethodImplOptions.NoInlining)] public void SetPayload(byte[] value) => this.payload = value;
		[MethodImpl(MethodImplOptions.NoInlining)] public List<string> GetFileNames() => this.fileNames;
		[MethodImpl(MethodImplOptions.NoInlining)] public void SetFileNames(List<string> value) => this.fileNames = value;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public FileTransferPacket(QQClient client, PendingRequest b, byte[] c) : base(client, b, c)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnSend()
		{
			// The cast yields null for any other request type, and kind 1 dereferences it, so only
			// kind 2 tolerates a different request.
			AvatarUploadRequest request = RequestPacket() as AvatarUploadRequest;
			PacketBuffer buffer = new PacketBuffer();
			PacketBuffer reader = new PacketBuffer(this.Payload());
			// The first header value is read and discarded; the second gives the byte count of the
			// protobuf body, and 8 more bytes are consumed before it.
			reader.ReadUInt32();
			uint length = reader.ReadUInt32();
			reader.ReadBytes(8u);
			FileTransferPacket.TransferMessage message = Serializer.Deserialize<FileTransferPacket.TransferMessage>(new MemoryStream(reader.ReadBytes(length)));
			// A null result or a kind other than 1 or 2 leaves both payload and file names
			// untouched.
			if (message != null)
			{
				byte kind = message.Kind;
				switch (kind)
				{
				case 1:
					// A compressed entry or a missing hash skips the upload, but the body below is
					// still built.
					if (!message.Details.IsCompressed && message.Details.Hash != null)
					{
						string fileName = Util.ToHex(message.Details.Hash, "", StringResources.StringTable.GetString(1618)).ToUpper();
						// Servers are tried in order: an exception is printed and the next address
						// is tried, while the first upload that returns breaks out. If every
						// server fails, the body is still built.
						for (int i = 0; i < message.Details.Addresses.Length; i++)
						{
							try
							{
								// The uppercase hex of the reply's hash names the file in the
								// address, together with the data length and the user's QQ value.
								string address = string.Format(StringResources.StringTable.GetString(288620), new IPAddress(message.Details.Addresses[i]), fileName, request.GetDataLength(), this.Client().User.QQ);
								HttpWebClient httpWebClient = new HttpWebClient();
								httpWebClient.Timeout = 60000;
								// Disposal runs after each attempt, including one that throws, so
								// no client outlives its server try.
								using (httpWebClient)
								{
									httpWebClient.UploadData(new Uri(address), StringResources.StringTable.GetString(3670), request.GetImageData());
								}
							}
							catch (Exception ex)
							{
								Console.WriteLine(ex.Message);
								continue;
							}
							break;
						}
					}
					// Each field is a one-byte number from WriteByte followed by its value.
					// Numeric fields first write 4 through WriteUInt16, then the uint, such as 3
					// for the data length and 25 and 26 for width and height.
					buffer.WriteByte(6);
					buffer.WriteUInt16(0);
					buffer.WriteByte(2);
					buffer.WriteBlock(Encoding.UTF8.GetBytes(request.GetFileKey()));
					buffer.WriteByte(3);
					buffer.WriteUInt16(4);
					buffer.WriteUInt32(request.GetDataLength());
					buffer.WriteByte(4);
					buffer.WriteBlock(Encoding.UTF8.GetBytes(message.Details.Label));
					buffer.WriteByte(20);
					buffer.WriteBlock(new byte[4]);
					buffer.WriteByte(11);
					buffer.WriteUInt16(0);
					buffer.WriteByte(24);
					buffer.WriteBlock(Encoding.UTF8.GetBytes(message.Details.FileName));
					buffer.WriteByte(25);
					buffer.WriteUInt16(4);
					buffer.WriteUInt32((uint)request.GetImageWidth());
					buffer.WriteByte(26);
					buffer.WriteUInt16(4);
					buffer.WriteUInt32((uint)request.GetImageHeight());
					// The extension block is assembled separately and later appended whole under
					// field 255.
					PacketBuffer extension = new PacketBuffer();
					extension.WriteBytes(new byte[]
					{
						22,
						32,
						32,
						57,
						57,
						49,
						48,
						32,
						56,
						56,
						49,
						67,
						66
					});
					// Strings here are mixed with single numeric markers 101, 102 and 65 between
					// them, in a fixed order that the reader of this body depends on.
					extension.WriteString(string.Format(StringResources.StringTable.GetString(14000), request.GetDataLength()));
					extension.WriteByte(101);
					extension.WriteString(Util.ToHex(request.Md5Hash, "", StringResources.StringTable.GetString(1618)).ToUpper());
					extension.WriteString(Path.GetExtension(request.GetFileKey()));
					extension.WriteByte(102);
					extension.WriteString(message.Details.FileName);
					extension.WriteByte(65);
					buffer.WriteByte(255);
					buffer.WriteBlock(extension.ToArray());
					buffer.Seek(1u);
					// The value is the buffer length at this point minus 3. A 50-byte buffer gives
					// 47, and a length above 65538 wraps when cast to ushort.
					buffer.WriteUInt16((ushort)((ulong)buffer.Length - 3uL));
					this.SetPayload(buffer.ToArray());
					break;
				case 2:
					if (message.Targets != null && message.Targets.Paths != null)
					{
						// Copying into a new list keeps later changes to the reply's array out of
						// the stored names.
						this.SetFileNames(new List<string>(message.Targets.Paths));
					}
					break;
				}
			}
		}

		/// <summary>
		/// Describes one uploaded file. The ProtoMember numbers are the wire tags, so they must not
		/// change.
		/// </summary>
		[ProtoContract]
		internal class FileInfo
		{
			private bool isCompressed;
			private long[] addresses;
			private int[] offsets;
			private byte[] hash;
			private string label;
			private string fileName;
			private uint length;
			private uint checksum;

			[ProtoMember(5)] public bool IsCompressed { [MethodImpl(MethodImplOptions.NoInlining)] get => this.isCompressed; [MethodImpl(MethodImplOptions.NoInlining)] set => this.isCompressed = value; }

			[ProtoMember(7)] public long[] Addresses { [MethodImpl(MethodImplOptions.NoInlining)] get => this.addresses; [MethodImpl(MethodImplOptions.NoInlining)] set => this.addresses = value; }

			[ProtoMember(8)] public int[] Offsets { [MethodImpl(MethodImplOptions.NoInlining)] get => this.offsets; [MethodImpl(MethodImplOptions.NoInlining)] set => this.offsets = value; }

			[ProtoMember(9)] public byte[] Hash { [MethodImpl(MethodImplOptions.NoInlining)] get => this.hash; [MethodImpl(MethodImplOptions.NoInlining)] set => this.hash = value; }

			[ProtoMember(10)] public string Label { [MethodImpl(MethodImplOptions.NoInlining)] get => this.label; [MethodImpl(MethodImplOptions.NoInlining)] set => this.label = value; }

			[ProtoMember(11)] public string FileName { [MethodImpl(MethodImplOptions.NoInlining)] get => this.fileName; [MethodImpl(MethodImplOptions.NoInlining)] set => this.fileName = value; }

			[ProtoMember(12)] public uint Length { [MethodImpl(MethodImplOptions.NoInlining)] get => this.length; [MethodImpl(MethodImplOptions.NoInlining)] set => this.length = value; }

			[ProtoMember(13)] public uint Checksum { [MethodImpl(MethodImplOptions.NoInlining)] get => this.checksum; [MethodImpl(MethodImplOptions.NoInlining)] set => this.checksum = value; }
		}

		[ProtoContract]
		internal class PathList
		{
			private string[] paths;

			[ProtoMember(6)] public string[] Paths { [MethodImpl(MethodImplOptions.NoInlining)] get => this.paths; [MethodImpl(MethodImplOptions.NoInlining)] set => this.paths = value; }
		}

		/// <summary>
		/// Kind picks which branch applies: 1 reads Details and 2 reads Targets. A missing
		/// submessage deserializes as null.
		/// </summary>
		[ProtoContract]
		internal class TransferMessage
		{
			private byte kind;
			private FileTransferPacket.FileInfo details;
			private FileTransferPacket.PathList targets;

			[ProtoMember(1)] public byte Kind { [MethodImpl(MethodImplOptions.NoInlining)] get => this.kind; [MethodImpl(MethodImplOptions.NoInlining)] set => this.kind = value; }

			[ProtoMember(2)] public FileTransferPacket.FileInfo Details { [MethodImpl(MethodImplOptions.NoInlining)] get => this.details; [MethodImpl(MethodImplOptions.NoInlining)] set => this.details = value; }

			[ProtoMember(3)] public FileTransferPacket.PathList Targets { [MethodImpl(MethodImplOptions.NoInlining)] get => this.targets; [MethodImpl(MethodImplOptions.NoInlining)] set => this.targets = value; }
		}
	}
}
