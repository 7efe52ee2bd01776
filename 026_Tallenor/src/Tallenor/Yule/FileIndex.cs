/*
 * Maps the name of each direct subfolder of a root folder to the files directly inside it, then
 * answers a key by picking one of those files at random and turning it into a reply. Images and
 * audio become "#[img=path]#" or "#[audio=path]#" markers, text files return their contents, and
 * other types give null. The map is built once in the constructor, so files added to disk later
 * are not seen.
 */
using Tallenor.Framework.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Tallenor.Yule
{
    /// <summary>
    /// 文件索引
    /// </summary>
    public class FileIndex
    {
        public Dictionary<string, List<string>> Index { get; set; }

        public FileIndex(string path)
        {
            this.Index = new Dictionary<string, List<string>>();
            // Only one level is read: files directly in the root and files in deeper subfolders
            // are not indexed.
            Directory.GetDirectories(path).ToList().ForEach(
                (a) =>
                {
                    string name = Path.GetFileName(a);
                    string[] files = Directory.GetFiles(a);
                    this.Index.Add(name, files.ToList());
                });
        }

        public string Get(string input)
        {
            // The lookup matches the folder name exactly and is case-sensitive.
            if (this.Index.ContainsKey(input))
            {
                var list = this.Index[input];
                // An empty folder has nothing to pick, so it returns null like an unknown key.
                if (list.Count == 0)
                    return null;
                // The random index is bounded by Count, so with 3 files it is 0, 1 or 2.
                string path = list[Util.Random.Next(list.Count)];
                // The extension is lowercased, so ".PNG" and ".png" both match.
                switch (Path.GetExtension(path).ToLower())
                {
                    case ".image":
                    case ".jpg":
                    case ".jpeg":
                    case ".png":
                    case ".gif":
                    case ".bmp":
                        return string.Format("#[img={0}]#", path);
                    case ".txt":
                        // The whole file is read each call and decoded with Encoding.Default, not
                        // a fixed encoding.
                        return File.ReadAllText(path, System.Text.Encoding.Default);
                    case ".audio":
                    case ".mp3":
                    case ".wav":
                        return string.Format("#[audio={0}]#", path);
                    default:
                        return null;
                }
            }
            return null;
        }
    }
}
