/*
 * Stand-in route for 017_TallenorFaq: the word dictionary download of its FormDownload
 * (GET www.plugins.example/Plugins/Faq/Dict/latest.zip). The form unpacks the zip beside Tallenor.exe and Start
 * only checks that the Dict folder is there (the PanGu stand-in in stubs/Lucene reads no dictionary file),
 * so the zip holds the one folder entry "Dict/".
 */
namespace Tallenor.WebStub
{
    public static partial class Routes
    {
        public static void Faq()
        {
            Files["www.plugins.example/Plugins/Faq/Dict/latest.zip"] = r => Zip("Dict/", "");
        }
    }
}
