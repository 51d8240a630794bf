// Stand-in for the game maker's web server: version check, licence activation (always refused) and press-page check (always refused).
using System;
using System.Net;
using System.Text;

class Program
{
	static void Main(string[] args)
	{
		if (args.Length != 2)
		{
			Console.Error.WriteLine("usage: WebServer PORT NEWEST_VERSION");
			Environment.Exit(2);
		}
		string prefix = "http://127.0.0.1:" + args[0] + "/";
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add(prefix);
		listener.Start();
		Console.WriteLine("listening on " + prefix);
		while (true)
		{
			HttpListenerContext context = listener.GetContext();
			string path = context.Request.Url.AbsolutePath;
			string reply;
			if (path == "/version")
			{
				reply = args[1];
			}
			else if (path == "/activate")
			{
				reply = "INVALID";
			}
			else
			{
				reply = "NO";
			}
			byte[] bytes = Encoding.UTF8.GetBytes(reply);
			context.Response.ContentType = "text/plain; charset=utf-8";
			context.Response.ContentLength64 = bytes.Length;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}
	}
}
