/*
 * Downloads over HTTP from a chosen byte offset: every request this client builds gets the Range
 * offset, a fixed user agent and a timeout.
 */
using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using System.Xml.Serialization;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using Ionic.Zip;
using StringResources;
namespace Tallenor.Framework.Utils
{
	public class QQClientWebClient : WebClient
	{
		private int range;

		public int Range
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.range;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.range = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public QQClientWebClient()
		{
			// Raises the process-wide per-host connection limit, which affects every service point
			// created afterwards.
			ServicePointManager.DefaultConnectionLimit = 255;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override WebRequest GetWebRequest(Uri address)
		{
			WebRequest webRequest = base.GetWebRequest(address);
			if (webRequest is HttpWebRequest)
			{
				HttpWebRequest httpWebRequest = webRequest as HttpWebRequest;
				httpWebRequest.ServicePoint.Expect100Continue = false;
				httpWebRequest.UserAgent = StringTable.GetString(15666);
				// Range 0 asks for the whole body from byte 0, while a negative value asks for the
				// last that many bytes.
				httpWebRequest.AddRange(this.Range);
				httpWebRequest.Timeout = 10000;
			}
			return webRequest;
		}
	}
}
