/*
 * Stand-in route for 026_Tallenor (Yule): the data download of FormDownload
 * (GET www.plugins.example/Plugins/Yule/Yule/latest.zip, unzipped beside Tallenor.exe, names read in Encoding.Default).
 * Start asks only for 酷狗热歌榜.txt; each folder of keygifs/ is a random-file reply (its name answers with one of
 * its .txt/.image/.audio files, FileIndex). The games' store Data/yule.db (quiz questions and fortune sticks as
 * game_config rows, the idiom table) is the project's data file 026_Tallenor/Data/yule.db, read at each request
 * from the folder two levels above this exe (bin/WebStub/). The zip holds those three: the plainest form that works.
 */
using System;
using System.IO;

namespace Tallenor.WebStub
{
    public static partial class Routes
    {
        public static void Yule()
        {
            Files["www.plugins.example/Plugins/Yule/Yule/latest.zip"] = r => Zip("酷狗热歌榜.txt", "1. 歌\n", "keygifs/早安/1.txt", "早上好",
                "Data/yule.db", File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "026_Tallenor", "Data", "yule.db")));
        }
    }
}
