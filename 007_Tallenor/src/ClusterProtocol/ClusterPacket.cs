/*
 * Turns one received notification packet into typed fields that the rest of the code reads back
 * through getters and properties. OnSend does all the work. It reads a common header from
 * Payload(): three uints, a block from ReadBytes(4u) and two ushorts. It then switches on the
 * second ushort as a CommandId and reads that command's own layout from the same PacketBuffer.
 * Many branches also change state owned by User(): they look clusters up in User().Clusters, may
 * add or remove clusters and members, and append SessionInfo records to User().Sessions. Each
 * branch fills only its own fields, so readers must check GetOpcode before trusting a getter.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Tallenor.Framework;
using Tallenor.Framework.Entities;
using Tallenor.Framework.SDK;
using Tallenor.Framework.Utils;
using Messaging;
using Packets;
using Protocol;
using ProtoBuf;
using Sessions;
using PacketBuffer = Buffers.PacketBuffer;
using StringTable = StringResources.StringTable;

namespace ClusterProtocol
{
	using CommandId = Commands.CommandId;

	/// <summary>
	/// Only the base constructor runs on creation. Every field below stays at its default until
	/// OnSend is called, and fields that belong to other commands are left null or zero.
	/// </summary>
	internal class ClusterPacket : Packet
	{
		/// <summary>
		/// protobuf-net message decoded from the type-17 ClusterActivity body. Only field numbers 4
		/// and 11 are mapped, so protobuf-net skips any other fields in the message on deserialize.
		/// </summary>
		[ProtoContract]
		internal class ClusterSyncData
		{
			/// <summary>
			/// Embedded message carried in field 11. Field 1 holds a QQ number and field 3 an
			/// embedded time message; field 2 has no member here and is skipped.
			/// </summary>
			[ProtoContract]
			internal class ClusterMemberData
			{
				/// <summary>
				/// Embedded message carried in field 3 of the member data. Its numbering starts at
				/// 2, so a field 1 on the wire is not kept.
				/// </summary>
				[ProtoContract]
				internal class ClusterTimeInfo
				{
					private uint time;

					private uint sequence;

					[ProtoMember(2)]
					public uint Time
					{
						[MethodImpl(MethodImplOptions.NoInlining)]
						get
						{
							return this.time;
						}
						[MethodImpl(MethodImplOptions.NoInlining)]
						set
						{
							this.time = value;
						}
					}

					[ProtoMember(3)]
					public uint Sequence
					{
						[MethodImpl(MethodImplOptions.NoInlining)]
						get
						{
							return this.sequence;
						}
						[MethodImpl(MethodImplOptions.NoInlining)]
						set
						{
							this.sequence = value;
						}
					}
				}

				private uint qq;

				private ClusterPacket.ClusterSyncData.ClusterMemberData.ClusterTimeInfo timeInfo;

				[ProtoMember(1)]
				public uint QQ
				{
					[MethodImpl(MethodImplOptions.NoInlining)]
					get
					{
						return this.qq;
					}
					[MethodImpl(MethodImplOptions.NoInlining)]
					set
					{
						this.qq = value;
					}
				}

				[ProtoMember(3)]
				public ClusterPacket.ClusterSyncData.ClusterMemberData.ClusterTimeInfo TimeInfo
				{
					[MethodImpl(MethodImplOptions.NoInlining)]
					get
					{
						return this.timeInfo;
					}
					[MethodImpl(MethodImplOptions.NoInlining)]
					set
					{
						this.timeInfo = value;
					}
				}
			}

			private uint externalId;

			private ClusterPacket.ClusterSyncData.ClusterMemberData memberInfo;

			[ProtoMember(4)]
			public uint ExternalId
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return this.externalId;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					this.externalId = value;
				}
			}

			[ProtoMember(11)]
			public ClusterPacket.ClusterSyncData.ClusterMemberData MemberInfo
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return this.memberInfo;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					this.memberInfo = value;
				}
			}
		}

		private byte subCommand;

		private uint ownClusterId;

		private uint sourceQQ;

		private uint targetQQ;

		private byte[] payload;

		/// <summary>
		/// Read by its own ReadUInt16 call just before the call that gives opcode, so the two hold
		/// different header fields, not one value stored in two types.
		/// </summary>
		private ushort rawOpcode;

		private CommandId opcode;

		private MessageHandler message;

		private ClusterIM imCluster;

		private Friend friend;

		private AddMeFriendNeedAuthQQEventArgs addMeFriendNeedAuth;

		/// <summary>
		/// Shared slot reused by several commands. SignatureChanged and ProfileChanged store the
		/// friend's QQ here, and MemberListNotice stores the first QQ of its list. ClusterActivity
		/// type 12 writes it twice, ending with the sender's QQ.
		/// </summary>
		private uint qq;

		private string clusterTitle;

		private ClusterMember senderMember;

		private Cluster currentCluster;

		private ClusterMember targetMember;

		/// <summary>
		/// Set only for ClusterActivity packets whose type byte is 17, and null for every other
		/// packet.
		/// </summary>
		private ClusterPacket.ClusterSyncData syncData;

		private uint time;

		private uint operatorQQ;

		private string clusterDescription;

		private string clusterNotes;

		private byte[] signatureBytes;

		private string memberNote;

		private byte[] memberData;

		private byte memberRole;

		private string nickName;

		private System.Net.IPAddress clientAddress;

		private System.Net.IPAddress serverAddress;

		/// <summary>
		/// Filled by JoinRequest and JoinRequestEx and used as the payload of the SessionInfo those
		/// branches add.
		/// </summary>
		private byte[] sessionKey;

		private byte[] authToken;

		private ClusterEventArgs clusterEvent;

		/// <summary>
		/// Sub-type byte read by MemberListNotice (only 3 carries a list) and by ClusterActivity
		/// (12, 16 and 17 carry different bodies). Other values leave those branches with little
		/// more than the type set.
		/// </summary>
		private byte packetType;

		private DateTime eventTime;

		/// <summary>
		/// Built only for MemberListNotice type 3 and null otherwise, so callers must check for
		/// null.
		/// </summary>
		private List<uint> pendingQQs;

		private byte[] profileBytes;

		private string signature;

		private string reason;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte GetSubCommand()
		{
			return this.subCommand;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetSubCommand(byte value)
		{
			this.subCommand = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public uint GetOwnClusterId()
		{
			return this.ownClusterId;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetOwnClusterId(uint value)
		{
			this.ownClusterId = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public uint GetSourceQQ()
		{
			return this.sourceQQ;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetSourceQQ(uint value)
		{
			this.sourceQQ = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public uint GetTargetQQ()
		{
			return this.targetQQ;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetTargetQQ(uint value)
		{
			this.targetQQ = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] GetPayload()
		{
			return this.payload;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetPayload(byte[] value)
		{
			this.payload = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ushort GetRawOpcode()
		{
			return this.rawOpcode;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetRawOpcode(ushort value)
		{
			this.rawOpcode = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public CommandId GetOpcode()
		{
			return this.opcode;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetOpcode(CommandId value)
		{
			this.opcode = value;
		}

		public MessageHandler Message
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.message;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.message = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ClusterIM GetImCluster()
		{
			return this.imCluster;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetImCluster(ClusterIM value)
		{
			this.imCluster = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Friend GetFriend()
		{
			return this.friend;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetFriend(Friend value)
		{
			this.friend = value;
		}

		public AddMeFriendNeedAuthQQEventArgs AddMeFriendNeedAuth
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.addMeFriendNeedAuth;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.addMeFriendNeedAuth = value;
			}
		}

		public uint QQ
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.qq;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.qq = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string GetClusterTitle()
		{
			return this.clusterTitle;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetClusterTitle(string value)
		{
			this.clusterTitle = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ClusterMember GetSenderMember()
		{
			return this.senderMember;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetSenderMember(ClusterMember value)
		{
			this.senderMember = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Cluster GetCurrentCluster()
		{
			return this.currentCluster;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetCurrentCluster(Cluster value)
		{
			this.currentCluster = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ClusterMember GetTargetMember()
		{
			return this.targetMember;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetTargetMember(ClusterMember value)
		{
			this.targetMember = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal ClusterPacket.ClusterSyncData GetSyncData()
		{
			return this.syncData;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void SetSyncData(ClusterPacket.ClusterSyncData value)
		{
			this.syncData = value;
		}

		/// <summary>
		/// Hands the client, the request and the raw bytes to the base Packet. Nothing is parsed
		/// here, so every getter returns its default until OnSend runs.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ClusterPacket(QQClient client, PendingRequest request, byte[] data) : base(client, request, data)
		{
		}

		/// <summary>
		/// Parses the payload in one pass, and the order of buffer calls is the wire layout:
		/// adding, dropping or reordering a call shifts every field after it. When most branches
		/// find no matching cluster or member, they create a new one that holds only the id, so
		/// getters stay non-null for unknown ids. Only some branches add those new objects to
		/// User().
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnSend()
		{
			// The header is shared by every command: own cluster id, source QQ, target QQ, a
			// block, then two ushorts.
			PacketBuffer buffer = new PacketBuffer(this.Payload());
			this.SetOwnClusterId(buffer.ReadUInt32());
			this.SetSourceQQ(buffer.ReadUInt32());
			this.SetTargetQQ(buffer.ReadUInt32());
			this.SetPayload(buffer.ReadBytes(4u));
			this.SetRawOpcode(buffer.ReadUInt16());
			// The second ushort picks the branch below. A value with no case falls to the default
			// branch and is logged in hex.
			this.SetOpcode((CommandId)buffer.ReadUInt16());
			CommandId command = this.GetOpcode();
			switch (command)
			{
			// Friend and stranger messages share one layout. After ReadBytes(2u), the same buffer
			// goes to MessageHandler.Parse, which continues from the current position.
			case CommandId.FriendMessage:
			case CommandId.StrangerMessage:
			{
				buffer.ReadBytes(2u);
				this.Message = new MessageHandler(this.Client());
				this.Message.Parse(this.Client(), buffer, this.Command());
				return;
			}
			case CommandId.MemberJoined:
			{
				// The results of these leading calls are not kept. The calls stay so that the
				// externalId call below reads its own field. Most group branches open with the
				// same prefix.
				buffer.ReadUInt16();
				buffer.ReadBlock();
				uint externalId = buffer.ReadUInt32();
				// The cluster is found by the header's own cluster id. A missing cluster is
				// created with that id and the external id but, unlike in ClusterMessage and
				// ClusterCreated, it is not added to User().Clusters.
				this.SetCurrentCluster(System.Linq.Enumerable.FirstOrDefault<Cluster>(this.User().Clusters, (Cluster c) => c.ClusterId == this.GetOwnClusterId()));
				if (this.GetCurrentCluster() == null)
				{
					this.SetCurrentCluster(new Cluster
					{
						ClusterId = this.GetOwnClusterId(),
						ExternalId = externalId
					});
				}
				buffer.ReadByte();
				uint qq = buffer.ReadUInt32();
				// The first QQ after the cluster id is the sender. An unknown sender is added to
				// the cluster's members, so later packets can find it.
				this.SetSenderMember(System.Linq.Enumerable.FirstOrDefault<ClusterMember>(this.GetCurrentCluster().members, (ClusterMember m) => m.QQ == qq));
				if (this.GetSenderMember() == null)
				{
					this.SetSenderMember(new ClusterMember
					{
						QQ = qq
					});
					this.GetCurrentCluster().members.Add(this.GetSenderMember());
				}
				buffer.ReadByte();
				uint target = buffer.ReadUInt32();
				// The second QQ becomes the target. Unlike the sender, a newly created target is
				// not added to members.
				this.SetTargetMember(System.Linq.Enumerable.FirstOrDefault<ClusterMember>(this.GetCurrentCluster().members, (ClusterMember cm) => cm.QQ == target));
				if (this.GetTargetMember() == null)
				{
					this.SetTargetMember(new ClusterMember
					{
						QQ = target
					});
				}
				return;
			}
			// Unlike MemberJoined, a byte call comes before the cluster lookup here. The byte that
			// follows the QQ is kept as memberRole.
			case CommandId.MemberLeft:
			{
				buffer.ReadUInt16();
				buffer.ReadBlock();
				uint externalId = buffer.ReadUInt32();
				buffer.ReadByte();
				this.SetCurrentCluster(System.Linq.Enumerable.FirstOrDefault<Cluster>(this.User().Clusters, (Cluster c) => c.ClusterId == this.GetOwnClusterId()));
				if (this.GetCurrentCluster() == null)
				{
					this.SetCurrentCluster(new Cluster
					{
						ClusterId = this.GetOwnClusterId(),
						ExternalId = externalId
					});
				}
				uint qq = buffer.ReadUInt32();
				this.SetMemberRole(buffer.ReadByte());
				this.SetSenderMember(System.Linq.Enumerable.FirstOrDefault<ClusterMember>(this.GetCurrentCluster().members, (ClusterMember cm) => cm.QQ == qq));
				// When the leaving QQ is the logged-in user, the whole cluster is dropped from
				// User().Clusters and its member list is left as it is. Otherwise a known member
				// is removed from the cluster, and an unknown QQ only gets a new ClusterMember for
				// the getters.
				if (qq == this.User().QQ)
				{
					this.User().Clusters.Remove(this.GetCurrentCluster());
				}
				else if (this.GetSenderMember() != null)
				{
					this.GetCurrentCluster().members.Remove(this.GetSenderMember());
				}
				else
				{
					this.SetSenderMember(new ClusterMember
					{
						QQ = qq
					});
				}
				// The packet carries one more QQ, read as the target, only when memberRole is 3.
				// For any other value the target stays null.
				if (this.GetMemberRole() == 3)
				{
					uint target = buffer.ReadUInt32();
					this.SetTargetMember(System.Linq.Enumerable.FirstOrDefault<ClusterMember>(this.GetCurrentCluster().members, (ClusterMember cm) => cm.QQ == target));
					if (this.GetTargetMember() == null)
					{
						this.SetTargetMember(new ClusterMember
						{
							QQ = target
						});
					}
				}
				return;
			}
			// Temporary group text. ParseTextMessage reads the body, and the cluster is then
			// matched by the ClusterId on the parsed ClusterIM, which was set from the header id
			// just before. A new cluster is not added to User().Clusters, and a new sender is not
			// added to members.
			case CommandId.TempClusterMessage:
			{
				buffer.ReadUInt16();
				buffer.ReadBlock();
				this.SetImCluster(new ClusterIM(this.Client())
				{
					ClusterId = this.GetOwnClusterId()
				});
				this.GetImCluster().ParseTextMessage(buffer);
				this.SetCurrentCluster(System.Linq.Enumerable.FirstOrDefault<Cluster>(this.User().Clusters, (Cluster a) => a.ClusterId == this.GetImCluster().ClusterId));
				if (this.GetCurrentCluster() == null)
				{
					this.SetCurrentCluster(new Cluster
					{
						ClusterId = this.GetOwnClusterId()
					});
				}
				this.SetSenderMember(System.Linq.Enumerable.FirstOrDefault<ClusterMember>(this.GetCurrentCluster().members, (ClusterMember a) => a.QQ == this.GetImCluster().Sender));
				if (this.GetSenderMember() == null)
				{
					this.SetSenderMember(new ClusterMember
					{
						QQ = this.GetImCluster().Sender
					});
				}
				return;
			}
			// The cluster and the member are looked up here without creating new ones. A miss
			// writes a log line with the command and the payload in hex and ends the parse.
			case CommandId.AdminChanged:
			{
				buffer.ReadUInt16();
				buffer.ReadBlock();
				buffer.ReadUInt32();
				this.SetCurrentCluster(System.Linq.Enumerable.FirstOrDefault<Cluster>(this.User().Clusters, (Cluster a) => a.ClusterId == this.GetOwnClusterId()));
				if (this.GetCurrentCluster() == null)
				{
					QQLog.Write(StringTable.GetString(5938), new object[]
					{
						this.Command(),
						Util.ToHex(this.Payload(), "", StringTable.GetString(2826))
					});
					return;
				}
				buffer.ReadByte();
				// The second byte is the role flag, and the QQ after it names the member whose
				// role changes.
				byte role = buffer.ReadByte();
				uint qq = buffer.ReadUInt32();
				this.SetSenderMember(System.Linq.Enumerable.FirstOrDefault<ClusterMember>(this.GetCurrentCluster().members, (ClusterMember a) => a.QQ == qq));
				if (this.GetSenderMember() == null)
				{
					QQLog.Write(StringTable.GetString(5938), new object[]
					{
						this.Command(),
						Util.ToHex(this.Payload(), "", StringTable.GetString(2826))
					});
					return;
				}
				// A flag of 1 is ORed into the member's current role, and any other flag is ANDed
				// with it. Current 2 with flag 1 gives 3, current 3 with flag 0 gives 0, and
				// current 3 with flag 2 gives 2.
				if (role == 1)
				{
					this.GetSenderMember().SetRole((byte)(this.GetSenderMember().GetRole() | role));
				}
				else
				{
					this.GetSenderMember().SetRole((byte)(this.GetSenderMember().GetRole() & role));
				}
				buffer.ReadByte();
				return;
			}
			// Builds a ClusterEventArgs for the cluster found or created from the header id. A
			// newly created cluster is not added to User().Clusters.
			case CommandId.ClusterEvent:
			{
				buffer.ReadUInt16();
				buffer.ReadBlock();
				uint externalId = buffer.ReadUInt32();
				this.Event = new ClusterEventArgs();
				this.SetCurrentCluster(System.Linq.Enumerable.FirstOrDefault<Cluster>(this.User().Clusters, (Cluster a) => a.ClusterId == this.GetOwnClusterId()));
				if (this.GetCurrentCluster() == null)
				{
					this.SetCurrentCluster(new Cluster
					{
						ClusterId = this.GetOwnClusterId(),
						ExternalId = externalId
					});
				}
				this.Event.Cluster = this.GetCurrentCluster();
				// The time and the QQ each follow a call with argument 5 whose result is not kept.
				// ReadTime gives the DateTime stored on the event.
				buffer.ReadBytes(5u);
				this.Event.DateTime = buffer.ReadTime();
				buffer.ReadBytes(5u);
				this.Event.QQ = buffer.ReadUInt32();
				// The first ushort is kept as num and sizes the XML text as num - 2 bytes, read
				// after the second ushort. For example, num = 50 gives 48 bytes of UTF-8.
				ushort num = buffer.ReadUInt16();
				buffer.ReadUInt16();
				this.Event.XML = System.Text.Encoding.UTF8.GetString(buffer.ReadBytes((uint)(num - 2)));
				return;
			}
			// Both join-request commands share this layout. The byte senderKind decides who the sender is
			// and which QQ the SessionInfo added at the end is keyed by.
			case CommandId.JoinRequest:
			case CommandId.JoinRequestEx:
			{
				buffer.ReadBytes(2u);
				buffer.ReadBlock();
				uint externalId = buffer.ReadUInt32();
				this.SetCurrentCluster(System.Linq.Enumerable.FirstOrDefault<Cluster>(this.User().Clusters, (Cluster a) => a.ClusterId == this.GetOwnClusterId()));
				if (this.GetCurrentCluster() == null)
				{
					this.SetCurrentCluster(new Cluster
					{
						ClusterId = this.GetOwnClusterId(),
						ExternalId = externalId
					});
				}
				buffer.ReadByte();
				byte senderKind = buffer.ReadByte();
				buffer.ReadBytes(4u);
				// With senderKind == 4 the logged-in user is the sender and no QQ is read here. With senderKind ==
				// 5 the sender's QQ is read from the buffer, so the body holds one more uint. Any
				// other senderKind leaves the sender unset.
				if (senderKind == 4)
				{
					this.SetSenderMember(new ClusterMember
					{
						QQ = this.User().QQ,
						Nick = this.User().NickName
					});
				}
				else if (senderKind == 5)
				{
					this.SetSenderMember(new ClusterMember
					{
						QQ = buffer.ReadUInt32()
					});
				}
				// The next QQ is the target. A newly created target is not added to the cluster's
				// members.
				uint target = buffer.ReadUInt32();
				this.SetTargetMember(System.Linq.Enumerable.FirstOrDefault<ClusterMember>(this.GetCurrentCluster().members, (ClusterMember cm) => cm.QQ == target));
				if (this.GetTargetMember() == null)
				{
					this.SetTargetMember(new ClusterMember
					{
						QQ = target
					});
				}
				// The result of the byte call is dropped. The two ReadBlock results that follow
				// become the session key and the auth token, in that order.
				buffer.ReadByte();
				this.SetSessionKey(buffer.ReadBlock());
				this.SetAuthToken(buffer.ReadBlock());
				// With senderKind == 4 the session is keyed by the target's QQ, and with 5 by the
				// sender's. Both use command 2, the cluster's id, this packet's external id and
				// the session key as payload. Other senderKind values add no session.
				if (senderKind == 4)
				{
					SessionInfo session = new SessionInfo();
					session.SetCommand(2);
					session.ClusterId = this.GetCurrentCluster().ClusterId;
					session.ExternalId = externalId;
					session.UserId = this.GetTargetMember().QQ;
					session.SetPayload(this.GetSessionKey());
					this.User().Sessions.Add(session);
					return;
				}
				if (senderKind == 5)
				{
					SessionInfo session = new SessionInfo();
					session.SetCommand(2);
					session.ClusterId = this.GetCurrentCluster().ClusterId;
					session.ExternalId = externalId;
					session.UserId = this.GetSenderMember().QQ;
					session.SetPayload(this.GetSessionKey());
					this.User().Sessions.Add(session);
					return;
				}
				return;
			}
			// Only resolves the cluster from the header id, creating it without adding it to
			// User().Clusters when it is missing. The rest of the body is not read.
			case CommandId.ClusterNotice:
			{
				buffer.ReadUInt16();
				buffer.ReadBlock();
				uint externalId = buffer.ReadUInt32();
				this.SetCurrentCluster(System.Linq.Enumerable.FirstOrDefault<Cluster>(this.User().Clusters, (Cluster a) => a.ClusterId == this.GetOwnClusterId()));
				if (this.GetCurrentCluster() == null)
				{
					this.SetCurrentCluster(new Cluster
					{
						ClusterId = this.GetOwnClusterId(),
						ExternalId = externalId
					});
				}
				return;
			}
			// The second byte is the length passed to ReadString for the nick name, and the two
			// uints that follow become the client and server addresses.
			case CommandId.LoginNotice:
			{
				buffer.ReadUInt16();
				buffer.ReadBlock();
				buffer.ReadByte();
				byte nickLength = buffer.ReadByte();
				this.SetNickName(buffer.ReadString(nickLength));
				// Each uint stays in 0..0xFFFFFFFF, the range IPAddress(long) accepts.
				this.SetClientAddress(new System.Net.IPAddress(buffer.ReadUInt32()));
				this.SetServerAddress(new System.Net.IPAddress(buffer.ReadUInt32()));
				return;
			}
			// The friend is matched in User().Friends by the QQ read here. An unknown QQ gets a
			// new Friend that is not added to the list. In both cases Signature.ReadFullSignature reads
			// the rest of the buffer into that friend's Signature.
			case CommandId.SignatureChanged:
			{
				buffer.ReadUInt16();
				buffer.ReadBlock();
				this.QQ = buffer.ReadUInt32();
				this.SetFriend(System.Linq.Enumerable.FirstOrDefault<Friend>(this.User().Friends, (Friend f) => f.QQ == this.QQ));
				if (this.GetFriend() == null)
				{
					this.SetFriend(new Friend
					{
						QQ = this.QQ
					});
				}
				this.GetFriend().Signature.ReadFullSignature(buffer);
				return;
			}
			// Rich group message. ParseRichMessage reads the body, and the cluster is then found
			// by the id on the parsed ClusterIM.
			case CommandId.ClusterMessage:
			{
				buffer.ReadUInt16();
				buffer.ReadBlock();
				this.SetImCluster(new ClusterIM(this.Client())
				{
					ClusterId = this.GetOwnClusterId()
				});
				this.GetImCluster().ParseRichMessage(buffer);
				// The lookup and the add share a lock on User().Clusters. Code that locks the same
				// list therefore sees either no cluster or the added one, and two packets for one
				// new id passing here cannot both add it.
				lock (this.User().Clusters)
				{
					this.SetCurrentCluster(System.Linq.Enumerable.FirstOrDefault<Cluster>(this.User().Clusters, (Cluster a) => a.ClusterId == this.GetImCluster().ClusterId));
					if (this.GetCurrentCluster() == null)
					{
						this.SetCurrentCluster(new Cluster
						{
							ClusterId = this.GetOwnClusterId()
						});
						this.User().Clusters.Add(this.GetCurrentCluster());
					}
				}
				// The sender is matched outside the lock. An unknown sender gets a new
				// ClusterMember that is not added to members.
				this.SetSenderMember(System.Linq.Enumerable.FirstOrDefault<ClusterMember>(this.GetCurrentCluster().members, (ClusterMember a) => a.QQ == this.GetImCluster().Sender));
				if (this.GetSenderMember() == null)
				{
					this.SetSenderMember(new ClusterMember
					{
						QQ = this.GetImCluster().Sender
					});
				}
				return;
			}
			// System messages only fill a ClusterIM through ParseClusterMessage. ClusterId is not
			// set from the header here, and no cluster or member is looked up.
			case CommandId.ClusterSystemMessage:
			{
				buffer.ReadUInt16();
				buffer.ReadBlock();
				this.SetImCluster(new ClusterIM(this.Client()));
				this.GetImCluster().ParseClusterMessage(buffer);
				return;
			}
			// Unlike the other branches, the cluster is resolved before the external id is read,
			// so a newly created cluster has no ExternalId. The external id goes only into the
			// SessionInfo.
			case CommandId.JoinApproved:
			{
				buffer.ReadUInt16();
				buffer.ReadBlock();
				this.SetCurrentCluster(System.Linq.Enumerable.FirstOrDefault<Cluster>(this.User().Clusters, (Cluster a) => a.ClusterId == this.GetOwnClusterId()));
				if (this.GetCurrentCluster() == null)
				{
					this.SetCurrentCluster(new Cluster
					{
						ClusterId = this.GetOwnClusterId()
					});
				}
				uint externalId = buffer.ReadUInt32();
				buffer.ReadByte();
				this.SetOperatorQQ(buffer.ReadUInt32());
				byte descriptionLength = buffer.ReadByte();
				// descriptionLength is the description's byte length, and 0 gives an empty string without reading
				// anything. For example, descriptionLength = 12 reads 12 bytes of UTF-8.
				if (descriptionLength > 0)
				{
					this.SetClusterDescription(System.Text.Encoding.UTF8.GetString(buffer.ReadBytes(descriptionLength)));
				}
				else
				{
					this.SetClusterDescription(string.Empty);
				}
				this.SetClusterNotes(System.Text.Encoding.UTF8.GetString(buffer.ReadBlock()));
				this.SetSignatureBytes(buffer.ReadBlock());
				// The session added here is keyed by the operator's QQ and takes the signature
				// bytes as payload, with command 2 as in the join-request branches.
				SessionInfo session = new SessionInfo();
				session.SetCommand(2);
				session.ClusterId = this.GetCurrentCluster().ClusterId;
				session.ExternalId = externalId;
				session.UserId = this.GetOperatorQQ();
				session.SetPayload(this.GetSignatureBytes());
				this.User().Sessions.Add(session);
				return;
			}
			// The cluster is found or created and then added under the same lock as in
			// ClusterMessage. The logged-in user is the sender, and the QQ read after the lock is
			// the target.
			case CommandId.ClusterCreated:
			{
				buffer.ReadUInt16();
				buffer.ReadBlock();
				uint externalId = buffer.ReadUInt32();
				buffer.ReadByte();
				lock (this.User().Clusters)
				{
					this.SetCurrentCluster(System.Linq.Enumerable.FirstOrDefault<Cluster>(this.User().Clusters, (Cluster a) => a.ClusterId == this.GetOwnClusterId()));
					if (this.GetCurrentCluster() == null)
					{
						this.SetCurrentCluster(new Cluster
						{
							ClusterId = this.GetOwnClusterId(),
							ExternalId = externalId
						});
						this.User().Clusters.Add(this.GetCurrentCluster());
					}
				}
				this.SetSenderMember(new ClusterMember
				{
					QQ = this.User().QQ,
					Nick = this.User().NickName
				});
				this.SetTargetMember(new ClusterMember
				{
					QQ = buffer.ReadUInt32()
				});
				buffer.ReadByte();
				this.SetClusterTitle(System.Text.Encoding.UTF8.GetString(buffer.ReadBlock()));
				return;
			}
			// The cluster is always new and never matched against User().Clusters, so its members
			// list is not the stored one. The sender is the logged-in user and the next QQ is the
			// target, followed by a note whose size comes from the byte noteLength, then a data block.
			case CommandId.JoinApplication:
			{
				buffer.ReadBytes(2u);
				buffer.ReadBlock();
				uint externalId = buffer.ReadUInt32();
				this.SetCurrentCluster(new Cluster
				{
					ClusterId = this.GetOwnClusterId(),
					ExternalId = externalId
				});
				this.SetSenderMember(new ClusterMember
				{
					QQ = this.User().QQ,
					Nick = this.User().NickName
				});
				buffer.ReadByte();
				this.SetTargetMember(new ClusterMember
				{
					QQ = buffer.ReadUInt32()
				});
				byte noteLength = buffer.ReadByte();
				this.SetMemberNote(buffer.ReadString(noteLength));
				this.SetMemberData(buffer.ReadBlock());
				return;
			}
			// The header's first uint, stored as OwnClusterId, is used as the requesting QQ. The
			// message and the nick are each read with ReadString using the byte read just before
			// it, and a call with argument 30 separates the two.
			case CommandId.AddFriendNeedAuth:
			{
				buffer.ReadBytes(2u);
				buffer.ReadBlock();
				buffer.ReadByte();
				byte length = buffer.ReadByte();
				this.AddMeFriendNeedAuth = new AddMeFriendNeedAuthQQEventArgs
				{
					QQ = this.GetOwnClusterId(),
					Message = buffer.ReadString(length)
				};
				buffer.ReadBytes(30u);
				length = buffer.ReadByte();
				this.AddMeFriendNeedAuth.Nick = buffer.ReadString(length);
				return;
			}
			// Stores the QQ, the signature as UTF-8 text and a raw profile block on this packet
			// only. Unlike SignatureChanged, it does not touch User().Friends.
			case CommandId.ProfileChanged:
			{
				buffer.ReadBytes(2u);
				buffer.ReadBlock();
				buffer.ReadByte();
				this.QQ = buffer.ReadUInt32();
				this.SetSignature(System.Text.Encoding.UTF8.GetString(buffer.ReadBlock()));
				this.SetProfileBytes(buffer.ReadBlock());
				return;
			}
			// Nothing from an acknowledgement is kept. The two calls only run over the body.
			case CommandId.Acknowledge:
			{
				buffer.ReadBytes(7u);
				buffer.ReadBytes(16u);
				return;
			}
			// Here the cluster is matched by ExternalId, not by the header's id. Nothing is
			// created when no cluster matches, so GetCurrentCluster may return null.
			case CommandId.ClusterLookup:
			{
				buffer.ReadBytes(2u);
				buffer.ReadBlock();
				buffer.ReadBytes(3u);
				uint externalId = buffer.ReadUInt32();
				this.SetCurrentCluster(System.Linq.Enumerable.FirstOrDefault<Cluster>(this.User().Clusters, (Cluster c) => c.ExternalId == externalId));
				return;
			}
			// A uint is read and dropped, then the type byte and the first QQ are kept. Only type
			// 3 carries a time and a list.
			case CommandId.MemberListNotice:
			{
				buffer.ReadBytes(2u);
				buffer.ReadBlock();
				buffer.ReadUInt32();
				this.SetPacketType(buffer.ReadByte());
				this.QQ = buffer.ReadUInt32();
				if (this.GetPacketType() == 3)
				{
					this.SetEventTime(buffer.ReadTime());
					ushort count = buffer.ReadUInt16();
					this.SetPendingQQs(new List<uint>());
					// The QQ already read goes first, so the list holds up to count + 1 entries:
					// count 3 gives at most 4 QQs.
					this.GetPendingQQs().Add(this.QQ);
					int index = 0;
					// The loop also stops as soon as Remaining returns less than 4, so the list
					// can end before count entries have been added.
					while (buffer.Remaining() >= 4u && index < count)
					{
						this.GetPendingQQs().Add(buffer.ReadUInt32());
						index++;
					}
				}
				return;
			}
			// The cluster is matched by ExternalId and is not created when missing. The type byte
			// then selects one of three bodies, and any other type keeps only the cluster and the
			// type.
			case CommandId.ClusterActivity:
			{
				buffer.ReadBytes(2u);
				buffer.ReadBlock();
				uint externalKey = buffer.ReadUInt32();
				this.SetCurrentCluster(System.Linq.Enumerable.FirstOrDefault<Cluster>(this.User().Clusters, (Cluster c) => c.ExternalId == externalKey));
				this.SetPacketType(buffer.ReadByte());
				// Type 12 reads two QQs. The first names the target member, and the ReadTime
				// time after it goes to Timestamp. The second replaces QQ with the sender's
				// number, and the trailing uint goes to Time.
				if (this.GetPacketType() == 12)
				{
					buffer.ReadByte();
					this.QQ = buffer.ReadUInt32();
					this.SetTargetMember(this.GetCurrentCluster() == null ? null : System.Linq.Enumerable.FirstOrDefault<ClusterMember>(this.GetCurrentCluster().members, (ClusterMember m) => m.QQ == this.QQ));
					this.Timestamp(buffer.ReadTime());
					buffer.ReadBytes(2u);
					this.QQ = buffer.ReadUInt32();
					this.SetSenderMember(this.GetCurrentCluster() == null ? null : System.Linq.Enumerable.FirstOrDefault<ClusterMember>(this.GetCurrentCluster().members, (ClusterMember m) => m.QQ == this.QQ));
					this.Time = buffer.ReadUInt32();
					return;
				}
				// Type 16 nests its body. The ReadBlock result is wrapped in a second
				// PacketBuffer, and the reason is read from that buffer, not from the outer one.
				if (this.GetPacketType() == 16)
				{
					PacketBuffer inner = new PacketBuffer(buffer.ReadBlock());
					inner.ReadBytes(19u);
					// When this byte is not 42, one more byte is read before the length fields, so
					// both layouts line up from that point on.
					if (inner.ReadByte() != 42)
					{
						inner.ReadByte();
					}
					byte length = inner.ReadByte();
					inner.ReadUInt16();
					// The first length byte is overwritten without being used, and only this
					// second one sizes the reason. For example, 20 reads 20 bytes of UTF-8.
					length = inner.ReadByte();
					inner.ReadByte();
					this.SetReason(System.Text.Encoding.UTF8.GetString(inner.ReadBytes(length)));
					return;
				}
				if (this.GetPacketType() == 17)
				{
					// Type 17 carries a protobuf message that Util.ProtoDeserialize decodes into
					// ClusterSyncData. Its ExternalId and MemberInfo are kept on this packet only
					// and are not copied into any cluster or member list.
					this.SetSyncData(Util.ProtoDeserialize<ClusterPacket.ClusterSyncData>(buffer.ReadBlock()));
				}
				return;
			}
			// These commands return without reading the body and, unlike the default case, write
			// no log line.
			case CommandId.IgnoredNotice:
			case CommandId.IgnoredClusterNotice:
			case CommandId.IgnoredClusterEvent:
				return;
			// Any other opcode logs the command, the opcode and the payload in hex, and every
			// field except the header ones keeps its default.
			default:
			{
				QQLog.Write(StringTable.GetString(288460), new object[]
				{
					this.Command(),
					this.GetOpcode(),
					Util.ToHex(this.Payload(), "", StringTable.GetString(2826))
				});
				return;
			}
			}
		}

		/// <summary>
		/// Set only by ClusterActivity type 12, from the last uint of that body.
		/// </summary>
		public uint Time
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.time;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.time = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public uint GetOperatorQQ()
		{
			return this.operatorQQ;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetOperatorQQ(uint value)
		{
			this.operatorQQ = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string GetClusterDescription()
		{
			return this.clusterDescription;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetClusterDescription(string value)
		{
			this.clusterDescription = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string GetClusterNotes()
		{
			return this.clusterNotes;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetClusterNotes(string value)
		{
			this.clusterNotes = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] GetSignatureBytes()
		{
			return this.signatureBytes;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetSignatureBytes(byte[] value)
		{
			this.signatureBytes = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string GetMemberNote()
		{
			return this.memberNote;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetMemberNote(string value)
		{
			this.memberNote = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] GetMemberData()
		{
			return this.memberData;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetMemberData(byte[] value)
		{
			this.memberData = value;
		}

		/// <summary>
		/// Set only by MemberLeft, where the value also decides whether a target QQ follows in the
		/// body.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte GetMemberRole()
		{
			return this.memberRole;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetMemberRole(byte value)
		{
			this.memberRole = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string GetNickName()
		{
			return this.nickName;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetNickName(string value)
		{
			this.nickName = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public System.Net.IPAddress GetClientAddress()
		{
			return this.clientAddress;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetClientAddress(System.Net.IPAddress value)
		{
			this.clientAddress = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public System.Net.IPAddress GetServerAddress()
		{
			return this.serverAddress;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetServerAddress(System.Net.IPAddress value)
		{
			this.serverAddress = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] GetSessionKey()
		{
			return this.sessionKey;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetSessionKey(byte[] value)
		{
			this.sessionKey = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] GetAuthToken()
		{
			return this.authToken;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetAuthToken(byte[] value)
		{
			this.authToken = value;
		}

		/// <summary>
		/// Created only by the ClusterEvent branch and null for every other command.
		/// </summary>
		public ClusterEventArgs Event
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.clusterEvent;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.clusterEvent = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte GetPacketType()
		{
			return this.packetType;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetPacketType(byte value)
		{
			this.packetType = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DateTime GetEventTime()
		{
			return this.eventTime;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetEventTime(DateTime value)
		{
			this.eventTime = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public List<uint> GetPendingQQs()
		{
			return this.pendingQQs;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetPendingQQs(List<uint> value)
		{
			this.pendingQQs = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] GetProfileBytes()
		{
			return this.profileBytes;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetProfileBytes(byte[] value)
		{
			this.profileBytes = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string GetSignature()
		{
			return this.signature;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetSignature(string value)
		{
			this.signature = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string GetReason()
		{
			return this.reason;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetReason(string value)
		{
			this.reason = value;
		}
	}
}
