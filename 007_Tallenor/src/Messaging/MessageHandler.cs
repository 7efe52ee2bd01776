/*
 * Decodes incoming chat message packets into a message object and encodes outgoing text parts into
 * binary chunks of about 699 bytes. Parse reads a fixed header (sender, receiver, opcode), then
 * picks a body layout by command code, message type and opcode, filling time, piece count and
 * index, font style and text. ParseContent walks the tagged blocks of the richer layouts and can
 * raise a payment event through the client's SDK. BuildMessageData cuts an array of parts into
 * chunks and may send uploads, audio or separate messages through the client as side effects.
 * Merge joins the text of received pieces into one message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Tallenor.Framework;
using Tallenor.Framework.Entities;
using Tallenor.Framework.SDK;
using Tallenor.Framework.Utils;
using Tallenor.Framework.Encodings;
using Ionic.Zlib;
using ProtoBuf;
using Buffers;
using OpCodes;
using Avatars;
using CommandId;
using Transfers;
using StringResources;

namespace Messaging
{
    /// <summary>
    /// Holds one message's decoded fields; Parse fills them in place, so each instance serves a
    /// single packet.
    /// </summary>
    class MessageHandler
    {
        #region protobuf
        /// <summary>
        /// Protobuf contracts nested as PayloadEnvelope, EnvelopeData, EnvelopeDetail and
        /// PaymentInfo. Being private nested types, they are only used here, by the tag-25 branch
        /// of ParseContent.
        /// </summary>
        [ProtoContract]
        class PayloadEnvelope
        {
            [ProtoMember(24)]
            public EnvelopeData Data { get; set; }
        }
        [ProtoContract]
        class EnvelopeData
        {
            [ProtoMember(1)]
            public EnvelopeDetail Detail { get; set; }
        }
        [ProtoContract]
        class EnvelopeDetail
        {
            [ProtoMember(1)]
            public uint QQ { get; set; }
            [ProtoMember(2)]
            public PaymentInfo Payment { get; set; }
        }
        [ProtoContract]
        class PaymentInfo
        {
            /// <summary>
            /// Kept as a string because ParseContent strips a string-table substring from it before
            /// decimal.Parse.
            /// </summary>
            [ProtoMember(3)]
            public string Fee { get; set; }
            [ProtoMember(4)]
            public string Currency { get; set; }
            [ProtoMember(5)]
            public string Intro { get; set; }
            /// <summary>
            /// ParseContent takes the text after the last '=' as the payment id; a link without '='
            /// yields the whole link.
            /// </summary>
            [ProtoMember(6)]
            public string Link { get; set; }
        }
        #endregion

        /// <summary>
        /// Needed by ParseContent to raise OnQQPay; the private constructor used by Merge leaves it
        /// null.
        /// </summary>
        QQClient client;
        public QQClient GetClient()
        {
            return client;
        }
        public void SetClient(QQClient value)
        {
            client = value;
        }

        /// <summary>
        /// Shared by every instance. NextSequence keeps it in 1..0x7FFF: at 0x7FFF the increment
        /// gives 0x8000, the mask turns that into 0, and 0 is bumped to 1.
        /// </summary>
        static ushort sequence = 0;
        private static ushort NextSequence()
        {
            sequence++;
            sequence &= 0x7FFF;
            if (sequence == 0)
            {
                sequence++;
            }
            return sequence;
        }

        /// <summary>
        /// Set from the packet header in Parse; Merge copies it from the first piece.
        /// </summary>
        uint fromUin;
        public uint GetFromUin()
        {
            return fromUin;
        }
        public void SetFromUin(uint value)
        {
            fromUin = value;
        }

        uint toUin;
        public uint GetToUin()
        {
            return toUin;
        }
        public void SetToUin(uint value)
        {
            toUin = value;
        }

        uint extraId;
        internal uint GetExtraId()
        {
            return extraId;
        }
        internal void SetExtraId(uint value)
        {
            extraId = value;
        }

        /// <summary>
        /// Parse sets this true only when the flag byte after the piece fields equals 2; other
        /// layouts force false or leave it unset.
        /// </summary>
        bool fragmented;
        public bool IsFragmented()
        {
            return fragmented;
        }
        public void SetFragmented(bool value)
        {
            fragmented = value;
        }

        /// <summary>
        /// Cast straight from a UInt16 on the wire; Parse branches on the values 1, 73, 11 and 175.
        /// </summary>
        OpCode opCode;
        internal OpCode GetOpCode()
        {
            return opCode;
        }
        internal void SetOpCode(OpCode value)
        {
            opCode = value;
        }

        /// <summary>
        /// True only when exactly four bytes remain after an opcode-175 header.
        /// </summary>
        bool statusNotice;
        public bool IsStatusNotice()
        {
            return statusNotice;
        }
        public void SetStatusNotice(bool value)
        {
            statusNotice = value;
        }

        /// <summary>
        /// Piece count and index start at 1 and 0 only through the private constructor; with the
        /// public one they stay 0 unless Parse reads them.
        /// </summary>
        byte pieceCount;
        internal byte GetPieceCount()
        {
            return pieceCount;
        }
        internal void SetPieceCount(byte value)
        {
            pieceCount = value;
        }
        byte pieceIndex;
        internal byte GetPieceIndex()
        {
            return pieceIndex;
        }
        internal void SetPieceIndex(byte value)
        {
            pieceIndex = value;
        }
        /// <summary>
        /// Set only by the opcode-11 layouts and the status-notice 3095 layout.
        /// </summary>
        uint messageId;
        internal uint GetMessageId()
        {
            return messageId;
        }
        internal void SetMessageId(uint value)
        {
            messageId = value;
        }

        /// <summary>
        /// Parse may read several timestamps into this in one call; the last one read wins.
        /// </summary>
        DateTime time;
        public DateTime GetTime()
        {
            return time;
        }
        public void SetTime(DateTime value)
        {
            time = value;
        }

        /// <summary>
        /// Decoded text, written by Parse or by Merge as the concatenation of the pieces.
        /// </summary>
        string message;
        public string Message
        {
            get
            {
                return message;
            }
            set
            {
                message = value;
            }
        }
        FontStyle fontStyle;
        public FontStyle GetFontStyle()
        {
            return fontStyle;
        }
        public void SetFontStyle(FontStyle value)
        {
            fontStyle = value;
        }

        /// <summary>
        /// Set only by the cluster 3095 layout; it holds body bytes collected before face markers
        /// are expanded.
        /// </summary>
        byte[] rawData;
        internal byte[] GetRawData()
        {
            return rawData;
        }
        internal void SetRawData(byte[] value)
        {
            rawData = value;
        }

        internal Dictionary<string, string> Attributes = new Dictionary<string, string>();

        /// <summary>
        /// Used by Merge; sets the single-piece defaults that the public constructor does not.
        /// </summary>
        private MessageHandler()
        {
            SetPieceCount(1);
            SetPieceIndex(0);
        }

        public MessageHandler(QQClient client)
        {
            SetClient(client);
        }

        /// <summary>
        /// Concatenates the Message of each piece in list order, so the caller must pass pieces
        /// already ordered. An empty list returns null; any exception, including a null list, is
        /// logged and null is returned.
        /// </summary>
        internal static MessageHandler Merge(List<MessageHandler> messages)
        {
            MessageHandler merged = null;
            try
            {
                if (messages.Count() == 0)
                {
                    return null;
                }
                var builder = new StringBuilder();
                messages.ForEach(m =>
                {
                    builder.Append(m.Message);
                });
                var result = new MessageHandler();
                // Only the fragmented flag, sender and time come from the first piece; receiver,
                // opcode, piece fields and font style stay at their defaults.
                result.SetFragmented(messages[0].IsFragmented());
                result.SetFromUin(messages[0].GetFromUin());
                result.SetTime(messages[0].GetTime());
                result.Message = builder.ToString();
                merged = result;
            }
            catch (Exception ex)
            {
                QQLog.Error(StringTable.GetString(560542), ex);
            }
            return merged;
        }

        /// <summary>
        /// Each part is matched against several patterns in order: face, emoji, mention, upload,
        /// audio, with plain text last. The first one that produces output ends that part's
        /// handling. Output is packed into chunks of about 699 bytes. The caller's parts array can
        /// be changed, because failed uploads or audio replace parts[i] with fallback text. On an
        /// exception the chunks finished so far are returned and the chunk in progress is dropped.
        /// </summary>
        internal static List<byte[]> BuildMessageData(QQClient client, string[] parts, uint target)
        {
            List<byte[]> result = new List<byte[]>();
            try
            {
                var packet = new PacketBuffer();
                for (int i = 0; i < parts.Length; i++) {
                    Match match = Regex.Match(parts[i], StringTable.GetString(289712), RegexOptions.IgnoreCase);
                    if (match.Success) {
                        // The face record is 12 bytes, so the chunk is flushed first when it would
                        // pass 699: at position 690, 690 + 12 = 702 forces a new chunk.
                        if ((packet.Position() + 12) > 699) {
                            result.Add(packet.ToArray());
                            packet = new PacketBuffer();
                        }
                        // Layout: tag 2, two-byte length 9, then nine bytes ending in marker 20
                        // and 65 + index. For index 5 the last byte is 70. byte.Parse throws above
                        // 255, and that aborts the whole build through the outer catch.
                        packet.WriteBytes(new byte[] {2, 0, 9, 1, 0, 1, byte.Parse(match.Groups[1].Value), 255, 0, 2, 20, (byte)(65 + byte.Parse(match.Groups[1].Value))});
                        continue;
                    }
                    match = Regex.Match(parts[i], StringTable.GetString(289754), RegexOptions.IgnoreCase);
                    // A matched code is used only if its uppercase form is in
                    // Utf8EmojiDecoder.emojiCodes; otherwise the part falls through to the later
                    // patterns and may end up as text.
                    if (match.Success && Utf8EmojiDecoder.emojiCodes.Contains(match.Groups[1].Value.ToUpper())) {
                        var emojiBytes = Util.ToBytes(match.Groups[1].Value);
                        // Tag 1, a zero byte, then a one-byte length that counts the block plus
                        // three, then 1. The length is cast to byte.
                        packet.WriteBytes(new byte[] {1, 0, (byte)(emojiBytes.Length + 3), 1});
                        packet.WriteBlock(emojiBytes);
                        continue;
                    }
                    match = Regex.Match(parts[i], StringTable.GetString(289802), RegexOptions.IgnoreCase);
                    if (match.Success) {
                        var mention = match.Groups[1].Value;
                        // The captured text goes out at once as its own message through
                        // client.SendMessage. Nothing is written to the chunk, and a blank capture
                        // drops the part.
                        if (string.IsNullOrWhiteSpace(mention) == false) {
                            client.SendMessage(target, mention, null, false);
                        }
                        continue;
                    }
                    match = Regex.Match(parts[i], StringTable.GetString(560566), RegexOptions.IgnoreCase);
                    if (match.Success) {
                        // The request gets upload type 1, the target passed through SetFileSize,
                        // and the captured source. Only a loaded source is sent, with a wait of up
                        // to 60000 ms for the reply.
                        var request = new AvatarUploadRequest(client);
                        request.SetUploadType(1);
                        request.SetFileSize(target);
                        request.SetSource(match.Groups[1].Value);
                        byte[] buffer = null;
                        if (request.TryLoadSource()) {
                            var response = client.SendAndWait(request, 60000) as FileTransferPacket;
                            // The as cast yields null for any other reply type, so this check also
                            // covers a missing response.
                            if (response is FileTransferPacket && response.GetPayload() != null)
                            {
                                buffer = response.GetPayload();
                            }
                        }
                        if (buffer != null)
                        {
                            // The returned payload is inserted whole, flushing the current chunk
                            // first when it would push past 699.
                            if ((packet.Position() + buffer.Length) > 699)
                            {
                                result.Add(packet.ToArray());
                                packet = new PacketBuffer();
                            }
                            packet.WriteBytes(buffer);
                            continue;
                        }
                        // A failed upload replaces the part with fallback text, which then still
                        // goes through the audio check and text encoding.
                        parts[i] = StringTable.GetString(289894);
                    }
                    match = Regex.Match(parts[i], StringTable.GetString(560602), RegexOptions.IgnoreCase);
                    if (match.Success)
                    {
                        // A successful SendAudio writes nothing; on failure the part becomes
                        // fallback text and is encoded as text.
                        if (client.SendAudio(target, match.Groups[1].Value)) continue;
                        parts[i] = StringTable.GetString(560638);
                    }
                    {
                        // remaining counts only text bytes left before 699 in the current chunk;
                        // it is reset after each flush.
                        var remaining = (uint)(699 - packet.Position());
                        var text = new PacketBuffer();
                        var part = parts[i];
                        for (int j = 0; j < part.Length; j++)
                        {
                            // A high surrogate followed by another char is taken as a two-char
                            // string, and j++ skips its partner, so a character's UTF-8 bytes
                            // never straddle two chunks. A trailing lone surrogate is encoded
                            // alone.
                            var character = char.IsHighSurrogate(part[j]) && j + 1 < part.Length ? part.Substring(j++, 2) : part[j].ToString();
                            var characterBytes = Encoding.UTF8.GetBytes(character);
                            if ((text.Position() + characterBytes.Length) > remaining)
                            {
                                // Text record: byte 1, UInt16 length of text plus three, byte 1,
                                // UInt16 text length, then the bytes. ParseContent reads tag 1
                                // records in this shape.
                                packet.WriteByte(1);
                                packet.WriteUInt16((ushort)(text.Position() + 3));
                                packet.WriteByte(1);
                                packet.WriteUInt16((ushort)text.Position());
                                packet.WriteBytes(text.ToArray());
                                result.Add(packet.ToArray());
                                packet = new PacketBuffer();
                                text = new PacketBuffer();
                                remaining = (uint)(699 - packet.Position());
                            }
                            text.WriteBytes(characterBytes);
                        }
                        // Empty parts write no record.
                        if (text.Position() > 0) {
                            packet.WriteByte(1);
                            packet.WriteUInt16((ushort)(text.Position() + 3));
                            packet.WriteByte(1);
                            packet.WriteUInt16((ushort)text.Position());
                            packet.WriteBytes(text.ToArray());
                        }
                    }
                }
                // The last partial chunk is kept; an empty parts array yields an empty list.
                if (packet.Position() > 0)
                {
                    result.Add(packet.ToArray());
                }
            }
            catch (Exception ex)
            {
                QQLog.Error(StringTable.GetString(560654), ex);
            }
            return result;
        }

        /// <summary>
        /// Reads must follow the wire order exactly, since every read advances the buffer. The
        /// header is read first: header length and skipped header, message type, sender, receiver,
        /// 16 skipped bytes, opcode. Opcode 1 uses a fixed layout with UTF-8 text and returns.
        /// Opcode 73 returns with only the header fields set. Otherwise the command and message
        /// type choose the layout.
        /// </summary>
        internal void Parse(QQClient client, PacketBuffer buffer, CommandCode command)
        {
            ushort headerLength = buffer.ReadUInt16();
            buffer.ReadBytes(headerLength);
            ushort messageType = buffer.ReadUInt16();
            SetFromUin(buffer.ReadUInt32());
            SetToUin(buffer.ReadUInt32());
            buffer.ReadBytes(16);
            SetOpCode((OpCode)buffer.ReadUInt16());
            if (GetOpCode() == (OpCode)1)
            {
                buffer.ReadUInt16();
                SetTime(buffer.ReadTime());
                buffer.ReadBytes(23);
                Message = Encoding.UTF8.GetString(buffer.ReadBlock());
                return;
            }
            else if (GetOpCode() == (OpCode)73)
            {
                return;
            }
            if (command == CommandCode.ClusterMessage)
            {
                switch (messageType)
                {
                    case 3095:
                    {
                        buffer.ReadUInt16();
                        SetTime(buffer.ReadTime());
                        // With a 10-byte header the 11-byte prefix is skipped as-is; any other
                        // header length carries an extra time field and is forced to one
                        // unfragmented piece.
                        if (headerLength == 10)
                        {
                            buffer.ReadBytes(11);
                        }
                        else
                        {
                            buffer.ReadUInt16();
                            buffer.ReadTime();
                            buffer.ReadBytes(5);
                            SetPieceCount(1);
                            SetPieceIndex(0);
                            SetFragmented(false);
                        }
                        // The packet's last byte gives the trailer length. The body runs until
                        // Length minus that value, and the trailer is left for
                        // FontStyle.ReadCompact. For Length 120 with last byte 9, the body ends at
                        // position 111.
                        var trailerLength = buffer[(int)(buffer.Length - 1)];
                        PacketBuffer text = new PacketBuffer();
                        PacketBuffer raw = new PacketBuffer();
                        while (buffer.Position() < buffer.Length - trailerLength)
                        {
                            var value = buffer.ReadByte();
                            raw.WriteByte(value);
                            // Marker 20 is followed by 65 + face index, the same pair
                            // BuildMessageData writes; a following byte of 70 formats index 5
                            // through string-table pattern 6130.
                            if (value == 20)
                            {
                                text.WriteBytes(Encoding.Default.GetBytes(string.Format(StringTable.GetString(6130), buffer.ReadByte() - 65)));
                            }
                            else
                            {
                                text.WriteByte(value);
                            }
                        }
                        SetRawData(raw.ToArray());
                        // The bytes are decoded with the encoding named by a string-table entry.
                        Message = Encoding.GetEncoding(StringTable.GetString(289562)).GetString(text.ToArray());
                        SetFontStyle(new FontStyle().ReadCompact(buffer));
                        break;
                    }
                    // This type carries piece count and index explicitly but is always marked
                    // unfragmented.
                    case 3593:
                    {
                        buffer.ReadUInt16();
                        SetTime(buffer.ReadTime());
                        buffer.ReadUInt16();
                        buffer.ReadUInt32();
                        var count = buffer.ReadByte();
                        var index = buffer.ReadByte();
                        SetPieceCount(count);
                        SetPieceIndex(index);
                        buffer.ReadBytes(3);
                        SetFragmented(false);
                        var trailerLength = buffer[(int)(buffer.Length - 1)];
                        PacketBuffer text = new PacketBuffer();
                        while (buffer.Position() < buffer.Length - trailerLength)
                        {
                            var value = buffer.ReadByte();
                            if (value == 20)
                            {
                                text.WriteBytes(Encoding.Default.GetBytes(string.Format(StringTable.GetString(6130), buffer.ReadByte() - 65)));
                            }
                            else
                            {
                                text.WriteByte(value);
                            }
                        }
                        Message = Encoding.GetEncoding(StringTable.GetString(289562)).GetString(text.ToArray());
                        SetFontStyle(new FontStyle().ReadCompact(buffer));
                        break;
                    }
                    default:
                    {
                        buffer.ReadUInt16();
                        SetTime(buffer.ReadTime());
                        buffer.ReadUInt16();
                        // Only opcodes 11 and 175 read further; any other opcode leaves just the
                        // header and time set.
                        switch (GetOpCode())
                        {
                            case (OpCode)11:
                            {
                                buffer.ReadBytes(3);
                                buffer.ReadByte();
                                var count = buffer.ReadByte();
                                var index = buffer.ReadByte();
                                SetPieceCount(count);
                                SetPieceIndex(index);
                                buffer.ReadUInt16();
                                // The byte after the two-byte skip marks a fragment when it equals
                                // 2; the time read after eight more bytes replaces the earlier
                                // one.
                                SetFragmented(buffer.ReadByte() == 2);
                                buffer.ReadBytes(8);
                                SetTime(buffer.ReadTime());
                                SetMessageId(buffer.ReadUInt32());
                                SetFontStyle(new FontStyle().Read(buffer));
                                Message = ParseContent(GetFromUin(), buffer);
                                break;
                            }
                            case (OpCode)175:
                            {
                                // The notice flag depends only on how many bytes are left: exactly
                                // four.
                                SetStatusNotice(buffer.Remaining() == 4);
                                break;
                            }
                        }
                        break;
                    }
                }
            }
            else if (command == CommandCode.StatusNotice)
            {
                if (messageType == 3095)
                {
                    buffer.ReadUInt16();
                    SetTime(buffer.ReadTime());
                    buffer.ReadUInt16();
                    // Three timestamps are read in turn and only the last is kept. The body then
                    // follows the same tagged format that ParseContent handles.
                    SetTime(buffer.ReadTime());
                    buffer.ReadBytes(5);
                    buffer.ReadBytes(8);
                    SetTime(buffer.ReadTime());
                    SetMessageId(buffer.ReadUInt32());
                    SetFontStyle(new FontStyle().Read(buffer));
                    // new char[1] holds a single '\0', so only trailing NUL characters are
                    // trimmed.
                    Message = ParseContent(GetFromUin(), buffer).TrimEnd(new char[1]);
                }
                else
                {
                    buffer.ReadUInt16();
                    SetTime(buffer.ReadTime());
                    buffer.ReadUInt16();
                    switch (GetOpCode())
                    {
                        case (OpCode)11:
                        {
                            // One UInt32 read skips the same four bytes that the cluster opcode-11
                            // case skips as three plus one.
                            buffer.ReadUInt32();
                            var count = buffer.ReadByte();
                            var index = buffer.ReadByte();
                            SetPieceCount(count);
                            SetPieceIndex(index);
                            buffer.ReadUInt16();
                            SetFragmented(buffer.ReadByte() == 2);
                            buffer.ReadBytes(8);
                            SetTime(buffer.ReadTime());
                            SetMessageId(buffer.ReadUInt32());
                            SetFontStyle(new FontStyle().Read(buffer));
                            Message = ParseContent(GetFromUin(), buffer);
                            break;
                        }
                        case (OpCode)175:
                        {
                            SetStatusNotice(buffer.Remaining() == 4);
                            break;
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Reads a tag byte and a block until the buffer is exhausted and appends the text of known
        /// tags. Unknown tags are skipped because their block has already been consumed. A
        /// successfully handled payment block ends the call with an empty string and discards the
        /// text gathered so far.
        /// </summary>
        internal string ParseContent(uint uin, PacketBuffer buffer)
        {
            var builder = new StringBuilder();
            while (buffer.HasRemaining())
            {
                byte tag = buffer.ReadByte();
                byte[] data = buffer.ReadBlock();
                switch (tag)
                {
                    case 1:
                        {
                            // Matching the text record above, the block starts with byte 1
                            // followed by a nested block of emoji-aware UTF-8.
                            var textBuffer = new PacketBuffer(data);
                            textBuffer.ReadByte();
                            var text = Utf8EmojiDecoder.Decode(textBuffer.ReadBlock());
                            builder.Append(text);
                            break;
                        }
                    case 2:
                        {
                            // For a face record from BuildMessageData, the block is 1, 0, 1,
                            // index, 255, 0, 2, 20, 65 + index. Skipping three bytes lands on
                            // index, and the final five bytes are skipped, so all nine are
                            // consumed.
                            var faceBuffer = new PacketBuffer(data);
                            faceBuffer.ReadBytes(3);
                            builder.AppendFormat(StringTable.GetString(6130), faceBuffer.ReadByte());
                            faceBuffer.ReadBytes(5);
                            break;
                        }
                    case 6:
                        {
                            var pluginBuffer = new PacketBuffer(data);
                            string pluginName = null, pluginContent = null;
                            // Sub-tag 2 gives the name and sub-tag 4 the content.
                            while (pluginBuffer.HasRemaining())
                            {
                                switch (pluginBuffer.ReadByte())
                                {
                                    case 2:
                                        {
                                            pluginName = Encoding.UTF8.GetString(pluginBuffer.ReadBlock());
                                            break;
                                        }
                                    case 4:
                                        {
                                            pluginContent = Encoding.UTF8.GetString(pluginBuffer.ReadBlock());
                                            break;
                                        }
                                }
                            }
                            if (string.IsNullOrWhiteSpace(pluginName) == false && string.IsNullOrWhiteSpace(pluginContent) == false)
                            {
                                // Path.GetFileName keeps only the final name component, so the
                                // file always lands directly in the temp directory, replacing any
                                // file of the same name.
                                File.WriteAllText(Path.Combine(Path.GetTempPath(), Path.GetFileName(pluginName)), pluginContent);
                                builder.AppendFormat(StringTable.GetString(7634), pluginName);
                            }
                            else
                            {
                                // If either value is missing or blank, the block is logged as hex
                                // and adds no text.
                                QQLog.Write(StringTable.GetString(560678), Util.ToHex(data, "", StringTable.GetString(2826)));
                            }
                            break;
                        }
                    case 20:
                        {
                            var richBuffer = new PacketBuffer(data);
                            while (richBuffer.HasRemaining())
                            {
                                byte innerTag = richBuffer.ReadByte();
                                byte[] innerData = richBuffer.ReadBlock();
                                if (innerTag == 1)
                                {
                                    var contentBuffer = new PacketBuffer(innerData);
                                    // A boolean flag tells whether the block is zlib data, which
                                    // Ionic's ZlibStream.UncompressString turns into text;
                                    // otherwise it is read as UTF-8. Inner tags other than 1 are
                                    // ignored.
                                    var compressed = contentBuffer.ReadBoolean();
                                    var content = contentBuffer.ReadBlock();
                                    if (compressed)
                                    {
                                        builder.Append(ZlibStream.UncompressString(content));
                                    }
                                    else
                                    {
                                        builder.Append(Encoding.UTF8.GetString(content));
                                    }
                                }
                            }
                            break;
                        }
                    case 25:
                        {
                            var paymentBuffer = new PacketBuffer(data);
                            while (paymentBuffer.HasRemaining())
                            {
                                byte innerTag = paymentBuffer.ReadByte();
                                byte[] innerData = paymentBuffer.ReadBlock();
                                if (innerTag == 1)
                                {
                                    try
                                    {
                                        // Any failure, such as a missing nested field or a fee
                                        // decimal.Parse rejects under the current culture, is
                                        // logged with the block's hex, and parsing moves on to the
                                        // next inner block.
                                        var envelope = Serializer.Deserialize<PayloadEnvelope>(new MemoryStream(innerData));
                                        var payment = envelope.Data.Detail.Payment;
                                        var linkParts = payment.Link.Split('=');
                                        var id = linkParts[linkParts.Length - 1];
                                        var args = new QQPayEventArgs()
                                        {
                                            Fee = decimal.Parse(payment.Fee.Replace(StringTable.GetString(560702), "")),
                                            Id = id,
                                            Intro = payment.Intro,
                                            QQ = envelope.Data.Detail.QQ
                                        };
                                        // The event receives the fee, the id, the intro text and
                                        // the payer number from EnvelopeDetail.
                                        GetClient().SDK.OnQQPay(GetClient(), args);
                                        return string.Empty;
                                    }
                                    catch (Exception ex)
                                    {
                                        QQLog.Error(ex, StringTable.GetString(560708), Util.ToHex(data, "", StringTable.GetString(2826)));
                                    }
                                }
                            }
                            break;
                        }
                }
            }
            return builder.ToString();
        }
    }
}
