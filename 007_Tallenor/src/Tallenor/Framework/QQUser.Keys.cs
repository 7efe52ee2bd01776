/*
 * The two key views of QQUser that the file channel (0x05) names: its session key, which is the
 * session token the server gave at sign-in, and the account as bytes.
 */
using System.Text;

namespace Tallenor.Framework
{
public partial class QQUser
{
	internal byte[] SessionKey() => GetSessionToken();

	internal byte[] ToBytes() => Encoding.UTF8.GetBytes(QQ.ToString());
}
}
