/*
 * Holds a group's one-byte id and its name. Both reading methods decode the same packet layout
 * into the current instance and return that instance.
 */
namespace Tallenor.Framework.Entities
{
    public class Group
    {
        private byte groupId;

        private string name;

        public byte GroupId
        {
            get { return groupId; }
            set { groupId = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        internal Group Deserialize(byte[] data)
        {
            var reader = new Buffers.PacketBuffer(data);
            // Two bytes come before the string, so both reads are needed to reach the name;
            // GroupId keeps only the second byte.
            GroupId = reader.ReadByte();
            GroupId = reader.ReadByte();
            Name = System.Text.Encoding.UTF8.GetString(reader.ReadBlock());
            return this;
        }
        internal Group Parse(byte[] data)
        {
            var reader = new Buffers.PacketBuffer(data);
            GroupId = reader.ReadByte();
            GroupId = reader.ReadByte();
            Name = System.Text.Encoding.UTF8.GetString(reader.ReadBlock());
            return this;
        }
    }
}
