// The test project and the QQ stand-in server (stubs/QQServer) use the protocol's own internal types: the TEA cipher, requests and replies.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tallenor.Tests")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("QQServer")]
