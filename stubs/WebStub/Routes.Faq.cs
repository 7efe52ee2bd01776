/*
 * Stand-in route for 017_TallenorFaq: the word dictionary download of its FormDownload
 * (GET www.plugins.example/Plugins/Faq/Dict/latest.zip). The form unpacks the zip beside Tallenor.exe and Start
 * only checks that the Dict folder is there (the PanGu stand-in in stubs/Lucene reads no dictionary file),
 * so the zip holds the one folder entry "Dict/".
 */
using System.IO;
using System.Text;

namespace Tallenor.WebStub
{
    public static partial class Routes
    {
        public static void Faq()
        {
            Files["www.plugins.example/Plugins/Faq/Dict/latest.zip"] = r => ZipOfFolder("Dict/");
        }

        /// <summary>A zip with one empty folder entry: local header, central directory entry, end record.</summary>
        static byte[] ZipOfFolder(string name)
        {
            var n = Encoding.ASCII.GetBytes(name);
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            // local header: version 2.0, no flags, stored, time 0, date 1980-01-01, crc and sizes 0, name, no extra
            w.Write(0x04034b50); w.Write((short)20); w.Write((short)0); w.Write((short)0); w.Write((short)0); w.Write((short)0x21);
            w.Write(0); w.Write(0); w.Write(0); w.Write((short)n.Length); w.Write((short)0); w.Write(n);
            var central = (int)ms.Length;
            // central directory entry: made by and needs 2.0, the same fields, no comment, disk 0, folder attribute, local header at 0
            w.Write(0x02014b50); w.Write((short)20); w.Write((short)20); w.Write((short)0); w.Write((short)0); w.Write((short)0); w.Write((short)0x21);
            w.Write(0); w.Write(0); w.Write(0); w.Write((short)n.Length); w.Write((short)0); w.Write((short)0); w.Write((short)0); w.Write((short)0);
            w.Write(0x10); w.Write(0); w.Write(n);
            var size = (int)ms.Length - central;
            // end record: one entry, the central directory's size and offset, no comment
            w.Write(0x06054b50); w.Write((short)0); w.Write((short)0); w.Write((short)1); w.Write((short)1); w.Write(size); w.Write(central); w.Write((short)0);
            return ms.ToArray();
        }
    }
}
