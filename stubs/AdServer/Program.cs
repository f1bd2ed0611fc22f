// Stand-in for the ads service ("other games" page) and the game's online page, which cannot be
// had here: a local web server that answers every address with a blank page. It listens on the
// address given as its argument, else SOLITAIRE_AD_SERVER, else http://127.0.0.1:2992/ (the
// game reads the same setting). Run: dotnet run --project stubs/AdServer [address]
using System;
using System.Net;
using System.Text;

namespace AdServer {
	public static class Program {
		public static void Main(string[] args) {
			string address = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("SOLITAIRE_AD_SERVER");
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add(string.IsNullOrEmpty(address) ? "http://127.0.0.1:2992/" : address);
			listener.Start();
			Console.WriteLine("Ad server stand-in on " + string.Join(" ", listener.Prefixes));
			byte[] page = Encoding.UTF8.GetBytes("<html><body></body></html>");
			while (true) {
				HttpListenerContext context = listener.GetContext();
				Console.WriteLine(context.Request.HttpMethod + " " + context.Request.Url);
				context.Response.ContentType = "text/html";
				context.Response.OutputStream.Write(page, 0, page.Length);
				context.Response.Close();
			}
		}
	}
}
