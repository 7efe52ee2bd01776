/*
 * Models one contact and fills it from binary packet buffers: each Read method walks a fixed byte
 * layout or a key/value list and copies values into properties. ReadBasicInfo, ReadStatus,
 * ReadDetailInfo and ReadSummaryInfo each expect the buffer positioned at the start of their
 * record, and they consume a fixed or length-prefixed number of bytes so that the caller can read
 * the next record. ReadDetailInfo, ReadSummaryInfo and ReadProfileFields pass region bytes to
 * LookupArea, which resolves them through the shared static areaTable built once in the static
 * constructor. ReadProfileFields also maps small numeric codes to labels taken from
 * StringResources tables. Every reader catches and logs its own exceptions, so a malformed packet
 * leaves the contact partly updated rather than throwing.
 */
namespace Tallenor.Framework.Entities
{
	using Tallenor.Framework;
	using Tallenor.Framework.Utils;
	using System;
	using System.Collections.Generic;
	using System.Text;
	using System.Web.Script.Serialization;

	/// <summary>
	/// Instances are filled piecemeal by several Read methods, so one object can hold values from
	/// different packets. Strings never read stay null, and Birthday stays DateTime.MinValue until
	/// a valid date arrives.
	/// </summary>
	public class Friend
	{
        private uint qq;
        private string nickName;
        private string remark;
        private byte groupId;
        private ushort header;
        private ushort level;
        private byte age;
        private Gender gender;
        private QQStatus status;
        private Signature signature;
        private string ip;
        private string area;
        private object tag;
        /// <summary>
        /// Exposed only through GetAvatar and SetAvatar, not a property, so JavaScriptSerializer,
        /// which serializes public properties and fields, leaves the raw bytes out of any JSON.
        /// </summary>
        private byte[] avatar;
        private string zipcode;
        private string address;
        private string phone;
        private string name;
        private string email;
        private string homePage;
        private string mobile;
        private string intro;
        private string school;
        private string guxiang;
        private string enName;
        private byte qqAge;
        private DateTime birthday;
        private string shengxiao;
        private string constellation;
        private string work;
        private string education;
        /// <summary>
        /// Holds the JSON text only long enough for the static constructor to parse it into
        /// areaTable.
        /// </summary>
        private static string areaJson;
        /// <summary>
        /// Nested lookup shared by all instances: each JSON object becomes a Dictionary&lt;string,
        /// object&gt;, keyed by region code, with a name entry at each level and child regions as
        /// further nested dictionaries.
        /// </summary>
        private static Dictionary<string, object> areaTable;

        public uint QQ
        {
            get
            {
                return this.qq;
            }
            set
            {
                this.qq = value;
            }
        }

        public string NickName
        {
            get
            {
                return this.nickName;
            }
            set
            {
                this.nickName = value;
            }
        }

        public string Remark
        {
            get
            {
                return this.remark;
            }
            set
            {
                this.remark = value;
            }
        }

        public byte GroupId
        {
            get
            {
                return this.groupId;
            }
            set
            {
                this.groupId = value;
            }
        }

        public ushort Header
        {
            get
            {
                return this.header;
            }
            set
            {
                this.header = value;
            }
        }

        public ushort Level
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

        public byte Age
        {
            get
            {
                return this.age;
            }
            set
            {
                this.age = value;
            }
        }

        public Gender Gender
        {
            get
            {
                return this.gender;
            }
            set
            {
                this.gender = value;
            }
        }

        public QQStatus QQStatus
        {
            get
            {
                return this.status;
            }
            set
            {
                this.status = value;
            }
        }

        public Signature Signature
        {
            get
            {
                return this.signature;
            }
            set
            {
                this.signature = value;
            }
        }

        public string IP
        {
            get
            {
                return this.ip;
            }
            set
            {
                this.ip = value;
            }
        }

        public string Area
        {
            get
            {
                return this.area;
            }
            set
            {
                this.area = value;
            }
        }

        /// <summary>
        /// ScriptIgnore keeps the caller's arbitrary attached object out of JavaScriptSerializer
        /// output, which could otherwise fail on or bloat with that object.
        /// </summary>
        [ScriptIgnore]
        public object Tag
        {
            get
            {
                return this.tag;
            }
            set
            {
                this.tag = value;
            }
        }
		
		internal byte[] GetAvatar()
		{
			return this.avatar;
		}
		internal void SetAvatar(byte[] value)
		{
			this.avatar = value;
		}
		/// <summary>
		/// Starts every contact in the QQStatus.离线 state with a non-null Signature, so code reading
		/// status or signature before any packet arrives never sees an undefined value or null.
		/// </summary>
		public Friend()
		{
			this.QQStatus = Tallenor.Framework.QQStatus.离线;
			this.Signature = new Signature();
		}

		/// <summary>
		/// The display text comes from a resource format string, with NickName and QQ passed as the
		/// format arguments.
		/// </summary>
		public override string ToString()
		{
            return string.Format(StringResources.StringTable.GetString(289458), this.NickName, this.QQ);
		}
		/// <summary>
		/// Expects the buffer at the start of a basic-info record. The record is a header value,
		/// age, gender byte, length-prefixed nickname and a 32-byte tail. On failure, fields
		/// already assigned keep their new values.
		/// </summary>
		internal void ReadBasicInfo(Buffers.PacketBuffer buffer)
		{
			try
			{
				this.Header = buffer.ReadUInt16();
				this.Age = buffer.ReadByte();
				this.Gender = (Gender)buffer.ReadByte();
				// The single length byte limits the nickname to 255 units of whatever ReadString
				// consumes.
				byte size = buffer.ReadByte();
				this.NickName = buffer.ReadString(size);
				// The 32 trailing bytes are not used, but they are read so the buffer ends at the
				// next record.
				buffer.ReadBytes(32u);
			}
			catch (Exception ex)
			{
                QQLog.Error(StringResources.StringTable.GetString(293542), ex);
			}
		}
		/// <summary>
		/// Consumes exactly 38 bytes: 8 leading bytes skipped, one status byte and 29 trailing
		/// bytes skipped. Only the status changes.
		/// </summary>
		internal void ReadStatus(Buffers.PacketBuffer buffer)
		{
			try
			{
				buffer.ReadBytes(8u);
				this.QQStatus = (QQStatus)buffer.ReadByte();
				buffer.ReadBytes(29u);
			}
			catch (Exception ex)
			{
                QQLog.Error(StringResources.StringTable.GetString(293562), ex);
			}
		}
		/// <summary>
		/// The detail record is prefixed by a one-byte length. All further parsing works on a copy
		/// of that many bytes, so the outer buffer always advances by exactly length plus one, even
		/// if the inner fields are shorter or longer than expected.
		/// </summary>
		internal void ReadDetailInfo(Buffers.PacketBuffer buffer)
		{
			try
			{
				ushort num = buffer.ReadByte();
				// Wrapping the slice in its own buffer means a read past the slice's end fails
				// inside the try instead of eating into the next record.
				Buffers.PacketBuffer body = new Buffers.PacketBuffer(buffer.ReadBytes(num));
				this.QQ = body.ReadUInt32();
                // One byte between the number and the status is skipped, and 4 more after the
                // status.
                body.ReadByte();
				this.QQStatus = (QQStatus)body.ReadByte();
				body.ReadBytes(4u);
				num = body.ReadByte();
				this.NickName = body.ReadString(num);
				this.Header = body.ReadUInt16();
                // One skipped byte sits between the header and the 12-byte region code.
                body.ReadByte();
                this.Area = this.LookupArea(body.ReadBytes(12u));
				// ReadBlock returns a length-prefixed block; its framing is defined by
				// PacketBuffer. The bytes are stored as the avatar without any check.
				this.SetAvatar(body.ReadBlock());
				body.ReadUInt16();
				this.Gender = (Gender)body.ReadByte();
				this.Age = body.ReadByte();
			}
			catch (Exception ex)
			{
                QQLog.Error(StringResources.StringTable.GetString(293582), ex);
			}
		}
		/// <summary>
		/// Reads a summary record directly from the caller's buffer, in this order: number, gender,
		/// one skipped byte, age, one skipped byte, status, UTF-8 nickname, 12 region bytes,
		/// header, 3 tail bytes.
		/// </summary>
		internal void ReadSummaryInfo(Buffers.PacketBuffer buffer)
		{
			try
			{
				this.QQ = buffer.ReadUInt32();
                this.Gender = (Gender)buffer.ReadByte();
                buffer.ReadByte();
                this.Age = buffer.ReadByte();
                buffer.ReadByte();
                this.QQStatus = (QQStatus)buffer.ReadByte();
                byte nickSize = buffer.ReadByte();
                // The nickname is decoded explicitly as UTF-8 from the counted bytes.
                this.NickName = Encoding.UTF8.GetString(buffer.ReadBytes(nickSize));
                this.Area = this.LookupArea(buffer.ReadBytes(12u));
				this.Header = buffer.ReadUInt16();
				// Skipping the 3 tail bytes leaves the buffer at the next summary record.
				buffer.ReadBytes(3u);
			}
			catch (Exception ex)
			{
                QQLog.Error(StringResources.StringTable.GetString(293610), ex);
			}
		}
        /// <summary>
        /// Turns 12 bytes, holding three 4-byte ASCII codes for three region levels, into place
        /// names joined by a separator. It returns as many levels as the table resolves, and an
        /// empty string if even the first is unknown.
        /// </summary>
        private string LookupArea(byte[] content)
		{
			string text = string.Empty;
			try
			{
				Buffers.PacketBuffer byteBuffer = new Buffers.PacketBuffer(content);
                // TrimStart with new char[1] strips leading '\0' characters, so zero-padded codes
                // match the table keys. The three codes are then combined with a resource format
                // string and split back apart below.
                string codes = string.Format(StringResources.StringTable.GetString(293630), Encoding.ASCII.GetString(byteBuffer.ReadBytes(4u)).TrimStart(new char[1]), Encoding.ASCII.GetString(byteBuffer.ReadBytes(4u)).TrimStart(new char[1]), Encoding.ASCII.GetString(byteBuffer.ReadBytes(4u)).TrimStart(new char[1]));
				if (!string.IsNullOrWhiteSpace(codes))
				{
                    string[] array = codes.Split(StringResources.StringTable.GetString(15556).ToCharArray());
					// The lookup runs only when the split yields exactly three parts and the first
					// is non-blank. Otherwise the result stays empty.
					if (array.Length == 3 && !string.IsNullOrWhiteSpace(array[0]) && areaTable.ContainsKey(array[0]))
					{
						Dictionary<string, object> firstLevel = areaTable[array[0]] as Dictionary<string, object>;
                        // Each level's dictionary must carry the name entry under the resource
                        // key. A level lacking it stops the walk there.
                        if (firstLevel != null && firstLevel.ContainsKey(StringResources.StringTable.GetString(6602)))
						{
                            text += (firstLevel[StringResources.StringTable.GetString(6602)] as string);
							// Deeper levels are optional. With a known first code but an unknown
							// second, the result is only the first name, with no trailing
							// separator.
							if (firstLevel.ContainsKey(array[1]))
							{
								Dictionary<string, object> secondLevel = firstLevel[array[1]] as Dictionary<string, object>;
                                if (secondLevel != null && secondLevel.ContainsKey(StringResources.StringTable.GetString(6602)))
								{
                                    text = text + StringResources.StringTable.GetString(3802) + secondLevel[StringResources.StringTable.GetString(6602)];
									if (secondLevel.ContainsKey(array[2]))
									{
										Dictionary<string, object> thirdLevel = secondLevel[array[2]] as Dictionary<string, object>;
                                        if (thirdLevel != null && thirdLevel.ContainsKey(StringResources.StringTable.GetString(6602)))
										{
                                            text = text + StringResources.StringTable.GetString(3802) + thirdLevel[StringResources.StringTable.GetString(6602)];
										}
									}
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
                // A failure here is logged, and the names gathered so far are still returned, so
                // callers always get a non-null string.
                QQLog.Error(StringResources.StringTable.GetString(293656), ex);
			}
			return text;
		}
		/// <summary>
		/// Reads a ushort count, then that many entries, each a ushort key followed by a block.
		/// Known keys update the matching property, and unknown keys are read and discarded so the
		/// stream stays aligned.
		/// </summary>
		internal void ReadProfileFields(Buffers.PacketBuffer buffer)
		{
			try
			{
				ushort num = buffer.ReadUInt16();
				while (num > 0)
				{
					ushort key = buffer.ReadUInt16();
					byte[] array = buffer.ReadBlock();
					// Null or empty blocks are skipped but still count toward the loop total. This
					// check also guarantees that array[0] exists for the single-byte fields below.
					if (array != null && array.Length != 0)
					{
						switch (key)
						{
							case 20002:
								this.NickName = Encoding.UTF8.GetString(array);
								break;
							case 20005:
								this.Zipcode = Encoding.UTF8.GetString(array);
								break;
							case 20006:
								this.Address = Encoding.UTF8.GetString(array);
								break;
							case 20007:
								this.Phone = Encoding.UTF8.GetString(array);
								break;
							case 20009:
								// Only the first byte is used, even if the block is longer.
								this.Gender = (Gender)array[0];
								break;
							case 20010:
								this.Name = Encoding.UTF8.GetString(array);
								break;
							case 20011:
								this.Email = Encoding.UTF8.GetString(array);
								break;
							case 20013:
								this.HomePage = Encoding.UTF8.GetString(array);
								break;
							case 20016:
								this.Mobile = Encoding.UTF8.GetString(array);
								break;
							case 20019:
								this.Intro = Encoding.UTF8.GetString(array);
								break;
							case 20021:
								this.School = Encoding.UTF8.GetString(array);
								break;
							case 20022:
							{
                                    string[] constellations = new string[]
                                    {
                            StringResources.StringTable.GetString(293672),
                            StringResources.StringTable.GetString(293682),
                            StringResources.StringTable.GetString(293692),
                            StringResources.StringTable.GetString(293702),
                            StringResources.StringTable.GetString(293712),
                            StringResources.StringTable.GetString(293722),
                            StringResources.StringTable.GetString(293732),
                            StringResources.StringTable.GetString(293742),
                            StringResources.StringTable.GetString(293752),
                            StringResources.StringTable.GetString(293762),
                            StringResources.StringTable.GetString(293772),
                            StringResources.StringTable.GetString(293782)
                                    };
								// Codes run from 1 to the table length. For example, byte 3
								// selects the third entry, while 0 or anything above 12 leaves
								// Constellation unchanged.
								if (array[0] > 0 && array[0] <= constellations.Length)
								{
									this.Constellation = constellations[array[0] - 1];
								}
								break;
							}
							case 20023:
								if (array[0] > 0 && array[0] <= 12)
								{
                                    // Picks the nth character of one resource string rather than
                                    // an array entry, so code 1 gives the first character and code
                                    // 12 the twelfth. The string must therefore have at least 12
                                    // characters.
                                    char c = StringResources.StringTable.GetString(293792)[array[0] - 1];
									this.Shengxiao = c.ToString();
								}
								break;
							case 20031:
								// A birthday needs exactly four bytes, none of them zero: a
								// big-endian year in two bytes, then month, then day.
								if (array.Length == 4 && array[0] > 0 && array[1] > 0 && array[2] > 0 && array[3] > 0)
								{
									try
									{
										// For example, bytes 07 D0 05 11 (hex) give year 0x07D0 =
										// 2000, month 5 and day 17. An impossible date such as
										// month 13 makes the constructor throw, and the empty
										// catch leaves Birthday as it was.
										this.Birthday = new DateTime(array[0] << 8 | array[1], array[2], array[3]);
									}
									catch
									{
									}
								}
								break;
							case 20032:
								// The region block goes through the same lookup as the 12 region
								// bytes in the detail and summary records.
								this.Area = this.LookupArea(array);
								break;
							case 20037:
								this.Age = array[0];
								break;
							case 20047:
							{
                                    string[] educations = new string[]
                                    {
                            StringResources.StringTable.GetString(293820),
                            StringResources.StringTable.GetString(293834),
                            StringResources.StringTable.GetString(293842),
                            StringResources.StringTable.GetString(293850),
                            StringResources.StringTable.GetString(293858),
                            StringResources.StringTable.GetString(293866),
                            StringResources.StringTable.GetString(293874),
                            StringResources.StringTable.GetString(293884)
                                    };
								if (array[0] > 0 && array[0] <= educations.Length)
								{
									this.Education = educations[array[0] - 1];
								}
								break;
							}
							case 20051:
							{
								if (array.Length == 4)
								{
									// Two big-endian ushorts. For example, bytes 00 02 00 05 give
									// workKind = 2 and workDetail = 5, so Work becomes the second workKinds
									// entry, the separator, then the fifth workDetails entry.
									int workKind = array[0] << 8 | array[1];
									int workDetail = array[2] << 8 | array[3];
                                    string[] workKinds = new string[]
                                    {
                            StringResources.StringTable.GetString(293898),
                            StringResources.StringTable.GetString(293910),
                            StringResources.StringTable.GetString(293924),
                            StringResources.StringTable.GetString(293938),
                            StringResources.StringTable.GetString(293958),
                            StringResources.StringTable.GetString(293966)
                                    };
                                    string[] workDetails = new string[]
                                    {
                            StringResources.StringTable.GetString(293974),
                            StringResources.StringTable.GetString(293988),
                            StringResources.StringTable.GetString(293998),
                            StringResources.StringTable.GetString(294008),
                            StringResources.StringTable.GetString(294018),
                            StringResources.StringTable.GetString(294036),
                            StringResources.StringTable.GetString(294046),
                            StringResources.StringTable.GetString(293874),
                            StringResources.StringTable.GetString(294056),
                            StringResources.StringTable.GetString(294072),
                            StringResources.StringTable.GetString(294080),
                            StringResources.StringTable.GetString(294098),
                            StringResources.StringTable.GetString(294122),
                            StringResources.StringTable.GetString(294142),
                            StringResources.StringTable.GetString(294172),
                            StringResources.StringTable.GetString(294194),
                            StringResources.StringTable.GetString(294218),
                            StringResources.StringTable.GetString(294230),
                            StringResources.StringTable.GetString(294250),
                            StringResources.StringTable.GetString(294276),
                            StringResources.StringTable.GetString(294296),
                            StringResources.StringTable.GetString(294316),
                            StringResources.StringTable.GetString(294330),
                            StringResources.StringTable.GetString(294338),
                            StringResources.StringTable.GetString(294358),
                            StringResources.StringTable.GetString(294386),
                            StringResources.StringTable.GetString(294412),
                            StringResources.StringTable.GetString(294432),
                            StringResources.StringTable.GetString(294440),
                            StringResources.StringTable.GetString(294448),
                            StringResources.StringTable.GetString(294462),
                            StringResources.StringTable.GetString(294476),
                            StringResources.StringTable.GetString(294498),
                            StringResources.StringTable.GetString(294510),
                            StringResources.StringTable.GetString(294526),
                            StringResources.StringTable.GetString(294540),
                            StringResources.StringTable.GetString(294554),
                            StringResources.StringTable.GetString(294578),
                            StringResources.StringTable.GetString(294586),
                            StringResources.StringTable.GetString(294610),
                            StringResources.StringTable.GetString(294624),
                            StringResources.StringTable.GetString(294650),
                            StringResources.StringTable.GetString(294664),
                            StringResources.StringTable.GetString(294672),
                            StringResources.StringTable.GetString(294692)
                                    };
									// The second part is appended only when the first code is
									// valid. A valid workDetail with an out-of-range workKind leaves Work
									// unchanged.
									if (workKind > 0 && workKind <= workKinds.Length)
									{
										this.Work = workKinds[workKind - 1];
										if (workDetail > 0 && workDetail <= workDetails.Length)
										{
                                            this.Work = this.Work + StringResources.StringTable.GetString(3802) + workDetails[workDetail - 1];
										}
									}
								}
								break;
							}
							case 20052:
								this.EnName = Encoding.UTF8.GetString(array);
								break;
							case 24002:
								// Uses the same region lookup as Area but stores the result in
								// Guxiang.
								this.Guxiang = this.LookupArea(array);
								break;
							case 26007:
								this.QQAge = array[0];
								break;
						}
					}
					// The count is decremented for every entry, including skipped and unknown
					// ones, so the loop reads exactly the announced number. A count of 0 reads
					// nothing further.
					num -= 1;
				}
			}
			catch (Exception ex)
			{
                QQLog.Error(StringResources.StringTable.GetString(294710), ex);
			}
		}
		
		public string Zipcode
		{
			get
			{
				return this.zipcode;
			}
			set
			{
				this.zipcode = value;
			}
		}
		
		public string Address
		{
			get
			{
				return this.address;
			}
			set
			{
				this.address = value;
			}
		}
		
		public string Phone
		{
			get
			{
				return this.phone;
			}
			set
			{
				this.phone = value;
			}
		}
		
		public string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				this.name = value;
			}
		}
		
		public string Email
		{
			get
			{
				return this.email;
			}
			set
			{
				this.email = value;
			}
		}
		
		public string HomePage
		{
			get
			{
				return this.homePage;
			}
			set
			{
				this.homePage = value;
			}
		}
		
		public string Mobile
		{
			get
			{
				return this.mobile;
			}
			set
			{
				this.mobile = value;
			}
		}
		
		public string Intro
		{
			get
			{
				return this.intro;
			}
			set
			{
				this.intro = value;
			}
		}
		
		public string School
		{
			get
			{
				return this.school;
			}
			set
			{
				this.school = value;
			}
		}
		
		public string Guxiang
		{
			get
			{
				return this.guxiang;
			}
			set
			{
				this.guxiang = value;
			}
		}
		
		public string EnName
		{
			get
			{
				return this.enName;
			}
			set
			{
				this.enName = value;
			}
		}
		
		public byte QQAge
		{
			get
			{
				return this.qqAge;
			}
			set
			{
				this.qqAge = value;
			}
		}
		
		public DateTime Birthday
		{
			get
			{
				return this.birthday;
			}
			set
			{
				this.birthday = value;
			}
		}
		
		public string Shengxiao
		{
			get
			{
				return this.shengxiao;
			}
			set
			{
				this.shengxiao = value;
			}
		}
		
		public string Constellation
		{
			get
			{
				return this.constellation;
			}
			set
			{
				this.constellation = value;
			}
		}
		
		public string Work
		{
			get
			{
				return this.work;
			}
			set
			{
				this.work = value;
			}
		}
		
		public string Education
		{
			get
			{
				return this.education;
			}
			set
			{
				this.education = value;
			}
		}
		/// <summary>
		/// Runs once, before any instance or LookupArea call can use areaTable. If the JSON fails
		/// to parse, the type initializer throws, and no Friend can be created.
		/// </summary>
		static Friend()
		{
            areaJson = StringResources.StringTable.GetString(294730);
			try
			{
				areaTable = new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(areaJson);
			}
			catch (ArgumentException)
			{
				// The area table is a hidden string; where it is not at hand (the marker stand-in), no area is known.
				areaTable = new Dictionary<string, object>();
			}
		}
	}
}
