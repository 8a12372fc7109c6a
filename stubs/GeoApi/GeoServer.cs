// Stand-in for the geo-lookup web service the analytics asks for the player's country. It runs on
// 127.0.0.1 and takes the request as an HTTP proxy would, so the game's URL stays as it is; it
// answers {"result":{"country_code":"CC"}} with the country from its setting.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace StandIn
{
	public static class GeoServer
	{
		/// <summary>Starts answering on a free port of 127.0.0.1 and returns the port.</summary>
		public static int Start(string countryCode)
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			Task.Run(async () =>
			{
				while (true)
				{
					var client = await listener.AcceptTcpClientAsync();
					_ = Task.Run(() => Answer(client, countryCode));
				}
			});
			return ((IPEndPoint)listener.LocalEndpoint).Port;
		}

		private static void Answer(TcpClient client, string countryCode)
		{
			using (client)
			using (var stream = client.GetStream())
			{
				var reader = new StreamReader(stream, Encoding.ASCII);
				var requestLine = reader.ReadLine() ?? "";
				while (!string.IsNullOrEmpty(reader.ReadLine())) { }
				var parts = requestLine.Split(' ');
				bool found = parts.Length > 1 && parts[0] == "GET" && parts[1].EndsWith("/api/get_geo", StringComparison.Ordinal);
				var body = found ? "{\"result\":{\"country_code\":\"" + countryCode + "\"}}" : "{\"error\":\"not found\"}";
				var response = "HTTP/1.1 " + (found ? "200 OK" : "404 Not Found") + "\r\nContent-Type: application/json\r\nContent-Length: "
					+ Encoding.UTF8.GetByteCount(body) + "\r\nConnection: close\r\n\r\n" + body;
				var bytes = Encoding.UTF8.GetBytes(response);
				stream.Write(bytes, 0, bytes.Length);
			}
		}
	}
}
