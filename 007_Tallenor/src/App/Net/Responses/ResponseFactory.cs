/*
 * Turns packets the server sends on its own into typed objects derived from the packet base, built
 * without a pending request. Each of these objects is decrypted and parsed inside its constructor.
 * Only six command codes produce an object. Command38 and unknown codes yield null; unknown codes
 * also log their raw bytes in hex first.
 */
using System;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using Tallenor.Framework.Utils;
using Tallenor.Framework;
using Packets;
using Messages.Status;
using App.Net.Peers;
using Messages.ServerList;
using Status;
using Messages.Ping;
using Heartbeats;
using CommandCode = CommandId.CommandCode;
using App.Net.Packets;

#pragma warning disable 1591

namespace App.Net.Responses
{
	internal class ResponseFactory
	{
		private QQClient client;
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ResponseFactory(QQClient client)
		{
			this.client = client;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Packet CreateResponse(CommandCode command, byte[] data)
		{
			PacketBase response = null;
			try
			{
				switch (command)
				{
					case CommandCode.ServerListNotice:
						response = new ServerListMessage(client, data);
						break;
					case CommandCode.Ping:
						response = new PingMessage(client, data);
						break;
					case CommandCode.StatusNotice:
						response = new StatusPacket(client, data);
						break;
					case CommandCode.Heartbeat:
						response = new HeartbeatPacket(client, data);
						break;
					case CommandCode.PeerList:
						response = new PeerListResponse(client, data);
						break;
					case CommandCode.StatusMessage:
						response = new StatusMessage(client, data);
						break;
					case CommandCode.Command38:
						break;
                    default:
                        QQLog.Write("收到未实现的响应：" + Util.ToHex(data, "", " "));
                        break;
				}
			}
			catch (Exception e)
			{
				// A throwing constructor leaves response null, so the caller sees the same null as
				// for an unhandled code.
				QQLog.Error("error", e);
			}
			return response;
		}
	}
}
