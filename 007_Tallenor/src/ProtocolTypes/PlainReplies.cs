/*
 * Replies that PacketFactory maps a command to and that the first commit does not hold. Their bodies
 * are not known, so each one is a plain reply: it matches its request and carries its payload, and
 * nothing is read from it.
 */
using Packets;
using Protocol;
using Tallenor.Framework;

namespace Command1Packets
{
	internal class Command1Packet : Packet
	{
		public Command1Packet(QQClient client, PendingRequest request, byte[] data) : base(client, request, data)
		{
		}
	}
}

namespace Command4Packets
{
	internal class Command4Packet : Packet
	{
		public Command4Packet(QQClient client, PendingRequest request, byte[] data) : base(client, request, data)
		{
		}
	}
}

namespace Command10Packets
{
	internal class Command10Packet : Packet
	{
		public Command10Packet(QQClient client, PendingRequest request, byte[] data) : base(client, request, data)
		{
		}
	}
}

namespace Command13Packets
{
	internal class Command13Packet : Packet
	{
		public Command13Packet(QQClient client, PendingRequest request, byte[] data) : base(client, request, data)
		{
		}
	}
}

namespace Command39Packets
{
	internal class Command39Packet : Packet
	{
		public Command39Packet(QQClient client, PendingRequest request, byte[] data) : base(client, request, data)
		{
		}
	}
}

namespace Command60Packets
{
	internal class Command60Packet : Packet
	{
		public Command60Packet(QQClient client, PendingRequest request, byte[] data) : base(client, request, data)
		{
		}
	}
}

namespace Command62Packets
{
	internal class Command62Packet : Packet
	{
		public Command62Packet(QQClient client, PendingRequest request, byte[] data) : base(client, request, data)
		{
		}
	}
}

namespace Command88Packets
{
	internal class Command88Packet : Packet
	{
		public Command88Packet(QQClient client, PendingRequest request, byte[] data) : base(client, request, data)
		{
		}
	}
}

namespace Command92Packets
{
	internal class Command92Packet : Packet
	{
		public Command92Packet(QQClient client, PendingRequest request, byte[] data) : base(client, request, data)
		{
		}
	}
}

namespace Command97Packets
{
	internal class Command97Packet : Packet
	{
		public Command97Packet(QQClient client, PendingRequest request, byte[] data) : base(client, request, data)
		{
		}
	}
}

namespace Command103Packets
{
	internal class Command103Packet : Packet
	{
		public Command103Packet(QQClient client, PendingRequest request, byte[] data) : base(client, request, data)
		{
		}
	}
}

namespace Command224Packets
{
	internal class Command224Packet : Packet
	{
		public Command224Packet(QQClient client, PendingRequest request, byte[] data) : base(client, request, data)
		{
		}
	}
}

namespace Command226Packets
{
	internal class Command226Packet : Packet
	{
		public Command226Packet(QQClient client, PendingRequest request, byte[] data) : base(client, request, data)
		{
		}
	}
}

namespace Command236Packets
{
	internal class Command236Packet : Packet
	{
		public Command236Packet(QQClient client, PendingRequest request, byte[] data) : base(client, request, data)
		{
		}
	}
}

namespace Command260Packets
{
	internal class Command260Packet : Packet
	{
		public Command260Packet(QQClient client, PendingRequest request, byte[] data) : base(client, request, data)
		{
		}
	}
}

namespace Command277Packets
{
	internal class Command277Packet : Packet
	{
		public Command277Packet(QQClient client, PendingRequest request, byte[] data) : base(client, request, data)
		{
		}
	}
}

namespace Command293Packets
{
	internal class Command293Packet : Packet
	{
		public Command293Packet(QQClient client, PendingRequest request, byte[] data) : base(client, request, data)
		{
		}
	}
}

namespace Command443Packets
{
	internal class Command443Packet : Packet
	{
		public Command443Packet(QQClient client, PendingRequest request, byte[] data) : base(client, request, data)
		{
		}
	}
}

namespace Command476Packets
{
	internal class Command476Packet : Packet
	{
		public Command476Packet(QQClient client, PendingRequest request, byte[] data) : base(client, request, data)
		{
		}
	}
}

namespace ControlPackets
{
	internal class ControlPacket : Packet
	{
		public ControlPacket(QQClient client, PendingRequest request, byte[] data) : base(client, request, data)
		{
		}
	}
}

namespace MessageResponses
{
	internal class MessageResponse : Packet
	{
		public MessageResponse(QQClient client, PendingRequest request, byte[] data) : base(client, request, data)
		{
		}
	}
}

namespace ServerListPackets
{
	internal class ServerListPacket : Packet
	{
		public ServerListPacket(QQClient client, PendingRequest request, byte[] data) : base(client, request, data)
		{
		}
	}
}

namespace StatusMessages
{
	internal class StatusPacket : Packet
	{
		public StatusPacket(QQClient client, PendingRequest request, byte[] data) : base(client, request, data)
		{
		}
	}
}

namespace App.Protocol.Endpoint
{
	internal class AddressPacket : Packet
	{
		public AddressPacket(QQClient client, PendingRequest request, byte[] data) : base(client, request, data)
		{
		}
	}
}

namespace App.Protocol.Subscription
{
	internal class ListUpdateHandler : Packet
	{
		public ListUpdateHandler(QQClient client, PendingRequest request, byte[] data) : base(client, request, data)
		{
		}
	}
}

namespace Protocol.Commands
{
	internal class CommandPacket : Packet
	{
		public CommandPacket(QQClient client, PendingRequest request, byte[] data) : base(client, request, data)
		{
		}
	}
}

namespace Noops
{
	internal class NoopPacket : Packet
	{
		public NoopPacket(QQClient client, PendingRequest request, byte[] data) : base(client, request, data)
		{
		}
	}
}
