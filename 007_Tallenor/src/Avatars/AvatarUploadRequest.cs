/*
 * Loads an avatar image from a source string, then serialises one of two protobuf bodies, image
 * details or a picture address, behind a fixed binary header. TryLoadSource fills the image bytes
 * and must succeed before ReceiveData runs with upload type 1, because that path reads those bytes
 * to hash, measure and decode them. Upload type 2 needs no image data and sends the target id and
 * address instead. The nested contract classes only carry values, and their member numbers, not
 * their names, decide the wire layout. BuildPrefix supplies a separate fixed prefix that uses no
 * request state.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Drawing;

namespace Avatars
{
    /// <summary>
    /// Holds the upload settings set through the accessor pairs below; ReceiveData reads them and
    /// also writes back the length, hash, file key and dimensions it derives.
    /// </summary>
    class AvatarUploadRequest : Protocol.PendingRequest
    {

        /// <summary>
        /// Chooses the body in ReceiveData: 1 sends image details, 2 sends the address, and any
        /// other value puts only this byte in the body and the header.
        /// </summary>
        byte uploadType;
        uint fileSize;
        /// <summary>
        /// Stays null until TryLoadSource or SetImageData fills it, and ReceiveData with type 1
        /// dereferences it.
        /// </summary>
        byte[] imageData;
        string source;
        byte[] md5Hash;
        uint dataLength;
        /// <summary>
        /// Derived in ReceiveData from the hash and the extension, and readable afterwards through
        /// GetFileKey.
        /// </summary>
        string fileKey;
        int imageWidth;
        int imageHeight;
        uint targetId;
        string url;
        public byte GetUploadType()
        {
            return uploadType;
        }
        public void SetUploadType(byte value)
        {
            uploadType = value;
        }
        public uint GetFileSize()
        {
            return fileSize;
        }
        public void SetFileSize(uint value)
        {
            fileSize = value;
        }
        public byte[] GetImageData()
        {
            return imageData;
        }
        public void SetImageData(byte[] value)
        {
            imageData = value;
        }
        public string GetSource()
        {
            return source;
        }
        public void SetSource(string value)
        {
            source = value;
        }
        /// <summary>
        /// ReceiveData writes this for type 1, so a value set beforehand is overwritten.
        /// </summary>
        public byte[] Md5Hash
        {
            get { return md5Hash; }
            set { md5Hash = value; }
        }
        public uint GetDataLength()
        {
            return dataLength;
        }
        public void SetDataLength(uint value)
        {
            dataLength = value;
        }
        public string GetFileKey()
        {
            return fileKey;
        }
        public void SetFileKey(string value)
        {
            fileKey = value;
        }
        public int GetImageWidth()
        {
            return imageWidth;
        }
        public void SetImageWidth(int value)
        {
            imageWidth = value;
        }
        public int GetImageHeight()
        {
            return imageHeight;
        }
        public void SetImageHeight(int value)
        {
            imageHeight = value;
        }
        public uint GetTargetId()
        {
            return targetId;
        }
        public void SetTargetId(uint value)
        {
            targetId = value;
        }
        public string GetUrl()
        {
            return url;
        }
        public void SetUrl(string value)
        {
            url = value;
        }
        /// <summary>
        /// Passes a fixed command code to the base request; every field starts at its default, so
        /// callers set the upload type and the source or address before building.
        /// </summary>
        public AvatarUploadRequest(Tallenor.Framework.QQClient client) : base(client, (CommandId.CommandCode)850)
        {

        }
        /// <summary>
        /// Returns true only when the source is non-blank and its bytes were read; any exception
        /// from the download or file read is caught and yields false, leaving the earlier image
        /// data untouched.
        /// </summary>
        public bool TryLoadSource()
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(GetSource()))
                {
                    // Checked first, so a source starting with either table prefix is always
                    // downloaded even if it would also pass as a path; case is ignored.
                    if (GetSource().StartsWith(StringResources.StringTable.GetString(17118), StringComparison.InvariantCultureIgnoreCase) || GetSource().StartsWith(StringResources.StringTable.GetString(288588), StringComparison.InvariantCultureIgnoreCase))
                    {
                        SetImageData(new Tallenor.Framework.Utils.HttpWebClient().DownloadData(GetSource()));
                    }
                    else if (System.IO.Path.IsPathRooted(GetSource()))
                    {
                        // Rooted paths, such as one with a drive or a leading separator, are read
                        // exactly as given.
                        SetImageData(System.IO.File.ReadAllBytes(GetSource()));
                    }
                    else
                    {
                        // Relative sources are joined to the folder that MapPath returns for the
                        // table entry, so "a.png" is read from inside that folder.
                        SetImageData(System.IO.File.ReadAllBytes(System.IO.Path.Combine(Tallenor.Framework.Utils.Util.MapPath(StringResources.StringTable.GetString(1648), true), GetSource())));
                    }
                    return true;
                }
            }
            catch
            { }
            return false;
        }
        /// <summary>
        /// ReceiveData sets at most one of ImageInfo and UrlInfo, and protobuf-net skips a null
        /// member, so which info member appears on the wire shows the chosen path.
        /// </summary>
        [ProtoBuf.ProtoContract]
        internal class AvatarUploadBody
        {
            byte uploadType;
            AvatarUploadRequest.AvatarImageInfo imageInfo;
            AvatarUploadRequest.AvatarUrlInfo urlInfo;
            [ProtoBuf.ProtoMember(1)]
            public byte UploadType
            {
                get { return uploadType; }
                set { uploadType = value; }
            }
            [ProtoBuf.ProtoMember(2)]
            public AvatarUploadRequest.AvatarImageInfo ImageInfo
            {
                get { return imageInfo; }
                set { imageInfo = value; }
            }
            [ProtoBuf.ProtoMember(3)]
            public AvatarUploadRequest.AvatarUrlInfo UrlInfo
            {
                get { return urlInfo; }
                set { urlInfo = value; }
            }
        }
        /// <summary>
        /// The member numbers are the wire contract; changing one changes what the receiver reads.
        /// </summary>
        [ProtoBuf.ProtoContract]
        internal class AvatarImageInfo
        {
            uint qq;
            uint fileSize;
            byte status;
            byte[] md5;
            uint dataLength;
            byte[] checksum;
            byte contentType;
            byte flag;
            int imageWidth;
            int imageHeight;
            [ProtoBuf.ProtoMember(1)]
            public uint QQ
            {
                get { return qq; }
                set { qq = value; }
            }
            [ProtoBuf.ProtoMember(2)]
            public uint FileSize
            {
                get { return fileSize; }
                set { fileSize = value; }
            }
            /// <summary>
            /// IsRequired makes protobuf-net write Status even when it is zero, which a plain
            /// member holding its default value would omit.
            /// </summary>
            [ProtoBuf.ProtoMember(3, IsRequired = true)]
            public byte Status
            {
                get { return status; }
                set { status = value; }
            }
            [ProtoBuf.ProtoMember(4)]
            public byte[] Md5
            {
                get { return md5; }
                set { md5 = value; }
            }
            [ProtoBuf.ProtoMember(5)]
            public uint DataLength
            {
                get { return dataLength; }
                set { dataLength = value; }
            }
            [ProtoBuf.ProtoMember(6)]
            public byte[] Checksum
            {
                get { return checksum; }
                set { checksum = value; }
            }
            [ProtoBuf.ProtoMember(7)]
            public byte ContentType
            {
                get { return contentType; }
                set { contentType = value; }
            }
            /// <summary>
            /// Also forced onto the wire when zero, and ReceiveData always sends 0 here.
            /// </summary>
            [ProtoBuf.ProtoMember(9, IsRequired = true)]
            public byte Flag
            {
                get { return flag; }
                set { flag = value; }
            }
            [ProtoBuf.ProtoMember(14)]
            public int ImageWidth
            {
                get { return imageWidth; }
                set { imageWidth = value; }
            }
            [ProtoBuf.ProtoMember(15)]
            public int ImageHeight
            {
                get { return imageHeight; }
                set { imageHeight = value; }
            }
        }
        /// <summary>
        /// Carries the address path; ReceiveData fills every member except TargetId, QQ and Url
        /// with fixed numbers or a table string.
        /// </summary>
        [ProtoBuf.ProtoContract]
        internal class AvatarUrlInfo
        {
            uint targetId;
            uint qq;
            string url;
            int kind;
            int channel;
            int scale;
            int priority;
            int offset;
            string extraText;
            [ProtoBuf.ProtoMember(1)]
            public uint TargetId
            {
                get { return targetId; }
                set { targetId = value; }
            }
            [ProtoBuf.ProtoMember(2)]
            public uint QQ
            {
                get { return qq; }
                set { qq = value; }
            }
            [ProtoBuf.ProtoMember(3)]
            public string Url
            {
                get { return url; }
                set { url = value; }
            }
            [ProtoBuf.ProtoMember(4)]
            public int Kind
            {
                get { return kind; }
                set { kind = value; }
            }
            [ProtoBuf.ProtoMember(6)]
            public int Channel
            {
                get { return channel; }
                set { channel = value; }
            }
            [ProtoBuf.ProtoMember(7)]
            public int Scale
            {
                get { return scale; }
                set { scale = value; }
            }
            [ProtoBuf.ProtoMember(8)]
            public int Priority
            {
                get { return priority; }
                set { priority = value; }
            }
            /// <summary>
            /// Required so that the zero ReceiveData sets is still serialised.
            /// </summary>
            [ProtoBuf.ProtoMember(10, IsRequired = true)]
            public int Offset
            {
                get { return offset; }
                set { offset = value; }
            }
            [ProtoBuf.ProtoMember(13)]
            public string ExtraText
            {
                get { return extraText; }
                set { extraText = value; }
            }
        }
        /// <summary>
        /// Builds the outgoing bytes; for type 1 it also updates DataLength, Md5Hash, FileKey and
        /// the image dimensions on this request as side effects.
        /// </summary>
        public override byte[] ReceiveData()
        {
            System.Drawing.Image image;
            AvatarUploadRequest.AvatarUploadBody body = new AvatarUploadBody() { UploadType = GetUploadType() };
            byte[] data;
            Buffers.PacketBuffer buffer;
            byte type = GetUploadType();
            switch (type)
            {
                case 1:
                    // Taken from the source text, not the image bytes; a blank result falls back
                    // to a table entry, and an extension carrying a query string, such as
                    // ".jpg?v=2", is cut to ".jpg".
                    string extension = System.IO.Path.GetExtension(GetSource());
                    if (string.IsNullOrWhiteSpace(extension))
                    {
                        extension = StringResources.StringTable.GetString(4352);
                    }
                    else if (extension.Contains('?'))
                    {
                        extension = extension.Substring(0, extension.IndexOf('?'));
                    }
                    // Requires loaded image data; with none, reading Length throws before anything
                    // is serialised.
                    SetDataLength(Convert.ToUInt32(GetImageData().Length));
                    // The 16-byte hash is sent twice below, once as Md5 and once as Checksum.
                    Md5Hash = System.Security.Cryptography.MD5.Create().ComputeHash(GetImageData());

                    // The hash's hex text is parsed as a Guid and upper-cased, so that text must
                    // be a form Guid.Parse accepts or a FormatException escapes; the table's
                    // format string then combines it with the extension.
                    SetFileKey(string.Format(StringResources.StringTable.GetString(288804), Guid.Parse(Tallenor.Framework.Utils.Util.ToHex(Md5Hash, "", StringResources.StringTable.GetString(1618))).ToString().ToUpper(), extension));
                    // Decodes the bytes only to measure them, so data that is not an image makes
                    // FromStream throw.
                    MemoryStream imageStream = new MemoryStream(GetImageData());
                    image = System.Drawing.Image.FromStream(imageStream);
                    SetImageWidth(image.Width);
                    SetImageHeight(image.Height);
                    // FileSize comes from SetFileSize, unlike DataLength, which is the byte count
                    // just measured.
                    body.ImageInfo = new AvatarImageInfo()
                    {
                        FileSize = GetFileSize(),
                        QQ = Client().User.QQ,
                        Md5 = Md5Hash,
                        DataLength = GetDataLength(),
                        Checksum = Md5Hash,
                        ImageWidth = image.Width,
                        ImageHeight = image.Height,
                        Status = Convert.ToByte(0),
                        ContentType = Convert.ToByte(1),
                        Flag = Convert.ToByte(0),
                    };
                    image.Dispose();
                    imageStream.Dispose();
                    break;
                case 2:
                    body.UrlInfo = new AvatarUrlInfo()
                    {
                        TargetId = GetTargetId(),
                        QQ = User().QQ,
                        Url = GetUrl(),
                        Kind = 2,
                        Channel = 4,
                        Scale = 1,
                        Priority = 3,
                        Offset = 0,
                        ExtraText = StringResources.StringTable.GetString(288828),
                    };
                    break;
            }
            // A body with neither info object still serialises, carrying only UploadType.
            data = Tallenor.Framework.Utils.Util.ProtoSerialize(body);
            buffer = new Buffers.PacketBuffer();
            // The frame is four fixed bytes, the body length as a 32-bit value, six fixed bytes
            // and the upload type, then the body; the length counts only the body, so a 120-byte
            // body gives 4 + 4 + 6 + 1 + 120 = 135 bytes.
            buffer.AppendBytes(new byte[] { 0, 0, 0, 7 });
            buffer.AppendUInt32(Convert.ToUInt32(data.Length));
            buffer.AppendBytes(new byte[] { 8, 1, 18, 3, 152, 1 });
            buffer.AppendByte(GetUploadType());
            buffer.AppendBytes(data);
            return buffer.ToArray();
        }
        /// <summary>
        /// Returns three fixed bytes followed by four 32-bit values: the client revision, the
        /// header seed and two zeros. It reads none of this request's fields.
        /// </summary>
        public override byte[] BuildPrefix()
        {
            return new Buffers.PacketBuffer().AppendBytes(new byte[] { 4, 0, 0 }).AppendUInt32(Defaults.ProtocolConstants.ClientRevision).AppendUInt32(Defaults.ProtocolConstants.HeaderSeed).AppendUInt32(0).AppendUInt32(0).ToArray();
        }
    }
}
