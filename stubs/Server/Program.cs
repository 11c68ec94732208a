// Stand-in for the game's web server and its crash-report server (neither is here; a game's server is not
// rebuilt). It keeps what is posted to /api/user_game_data/<game>/<file> and gives it back on GET ("{}"
// when nothing was posted there), and answers a crash report (/report_bug, /report_bug_staging) with a new
// id. It keeps what it is given in memory and nothing more, and prints each request with its body.
// It listens on loopback only, on the port given on its command line. The player reaches it as its proxy
// (http_proxy=http://127.0.0.1:PORT), so the addresses in the game's code stay as written.
//   dotnet run --project stubs/Server -- PORT
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

public static class Program
{
	static readonly ConcurrentDictionary<string, string> s_Files = new ConcurrentDictionary<string, string>();

	public static int Main(string[] _Args)
	{
		int port;
		if (_Args.Length != 1 || !int.TryParse(_Args[0], out port))
		{
			Console.Error.WriteLine("usage: Server PORT");
			return 2;
		}
		WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
		builder.Logging.ClearProviders();
		builder.WebHost.ConfigureKestrel(delegate(Microsoft.AspNetCore.Server.Kestrel.Core.KestrelServerOptions _Options)
		{
			_Options.Listen(IPAddress.Loopback, port);
		});
		WebApplication app = builder.Build();

		app.MapGet("/api/user_game_data/{game}/{file}", delegate(string game, string file)
		{
			string data;
			if (!s_Files.TryGetValue(game + "/" + file, out data))
			{
				data = "{}";
			}
			Console.WriteLine("GET " + game + "/" + file + ": " + data);
			return Results.Text(data);
		});
		app.MapPost("/api/user_game_data/{game}/{file}", async delegate(HttpRequest request, string game, string file)
		{
			string data = await ReadBody(request);
			s_Files[game + "/" + file] = data;
			Console.WriteLine("POST " + game + "/" + file + ": " + data);
			return Results.Ok();
		});
		app.MapPost("/report_bug", Report);
		app.MapPost("/report_bug_staging", Report);

		app.Start();
		Console.WriteLine("listening on http://127.0.0.1:" + port);
		app.WaitForShutdown();
		return 0;
	}

	// A crash report: kept in the console, answered with a new id.
	static async Task<IResult> Report(HttpRequest _Request)
	{
		string data = await ReadBody(_Request);
		string id = Guid.NewGuid().ToString();
		Console.WriteLine("REPORT " + id + ": " + data);
		return Results.Text(id);
	}

	static async Task<string> ReadBody(HttpRequest _Request)
	{
		using (StreamReader reader = new StreamReader(_Request.Body))
		{
			return await reader.ReadToEndAsync();
		}
	}
}
