// Runs the game server stand-in (stubs/GameServer) on a free port while a test needs it; GAME_SERVER_URL points
// the host's SaveManager prefab at it, so set it up before the scene loads.
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;

namespace Game.Tests
{
	public sealed class GameServerProcess : IDisposable
	{
		readonly Process process;
		readonly string url;
		readonly string dataFile = Path.Combine(Path.GetTempPath(), "game-server-" + Guid.NewGuid().ToString("N") + ".json");

		public GameServerProcess()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			// Built beside the tests: tests/Game.Tests/bin/<configuration>/net10.0 -> stubs/GameServer/bin/<configuration>/net10.0
			string bin = Path.TrimEndingDirectorySeparator(AppContext.BaseDirectory);
			string configuration = Path.GetFileName(Path.GetDirectoryName(bin));
			string dll = Path.GetFullPath(Path.Combine(bin, "../../../../../stubs/GameServer/bin", configuration, "net10.0/GameServer.dll"));
			ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + dll + "\"") { RedirectStandardOutput = true };
			info.Environment["GAME_SERVER_PORT"] = port.ToString();
			info.Environment["GAME_SERVER_DATA"] = dataFile;
			process = Process.Start(info);
			string line;
			while ((line = process.StandardOutput.ReadLine()) != null && !line.StartsWith("listening on")) { }
			url = "http://127.0.0.1:" + port;
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", url);
		}

		// Another player's best score, sent signed as the game signs its requests (README.md).
		public void AddScore(string name, int score, string date)
		{
			string secret = Environment.GetEnvironmentVariable("GAME_SECRET_KEY") ?? "local-secret";
			using (HttpClient http = new HttpClient())
			{
				string id = http.GetStringAsync(url + "/create_user?user_name=" + name + "&hash=" + Md5(name + secret + name)).Result;
				http.GetStringAsync(url + "/add_score?user_id=" + id + "&score=" + score + "&date=" + date + "&hash=" + Md5(id + score + date + secret + id)).Wait();
			}
		}

		static string Md5(string text)
		{
			return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
		}

		public void Dispose()
		{
			if (!process.HasExited)
			{
				process.Kill();
				process.WaitForExit();
			}
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
			File.Delete(dataFile);
		}
	}
}
