// TEMPORARY (removed before the report): local DecodeString until 007 has it.
namespace StringResources { static class StringTable { public static string DecodeString(int i) => "#" + i + "_{0}"; } }
