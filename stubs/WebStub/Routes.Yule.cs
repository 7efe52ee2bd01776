/*
 * Stand-in route for 026_Tallenor (Yule): the data download of FormDownload
 * (GET www.plugins.example/Plugins/Yule/Yule/latest.zip, unzipped beside Tallenor.exe, names read in Encoding.Default).
 * Start asks only for 酷狗热歌榜.txt; each folder of keygifs/ is a random-file reply (its name answers with one of
 * its .txt/.image/.audio files, FileIndex). The zip holds those two, one line each: the plainest form that works.
 */
using System.IO;
using System.IO.Compression;

namespace Tallenor.WebStub
{
    public static partial class Routes
    {
        public static void Yule()
        {
            Files["www.plugins.example/Plugins/Yule/Yule/latest.zip"] = r =>
            {
                var dir = Path.Combine(Path.GetTempPath(), "yule-" + Path.GetRandomFileName());
                Directory.CreateDirectory(Path.Combine(dir, "keygifs", "早安"));
                File.WriteAllText(Path.Combine(dir, "酷狗热歌榜.txt"), "1. 歌\n");
                File.WriteAllText(Path.Combine(dir, "keygifs", "早安", "1.txt"), "早上好");
                ZipFile.CreateFromDirectory(dir, dir + ".zip");
                var bytes = File.ReadAllBytes(dir + ".zip");
                Directory.Delete(dir, true);
                File.Delete(dir + ".zip");
                return bytes;
            };
        }
    }
}
