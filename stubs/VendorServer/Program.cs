// Stand-in for the vendor's server on this machine, at the addresses of src/App.config:
// a POST to /apps/request/{licenseId} records the application request and answers 200;
// a POST to /register is a licence server stand-in that always refuses with 401.
using System;
using System.IO;
using System.Net;

const string prefix = "http://127.0.0.1:5080/";
const string requestPath = "/apps/request/";
const string requestsFile = "requests.log";

var listener = new HttpListener();
listener.Prefixes.Add(prefix);
listener.Start();
Console.WriteLine($"Vendor server stand-in listening on {prefix}; requests are appended to {Path.GetFullPath(requestsFile)}. Ctrl+C stops it.");

while (true)
{
    var context = listener.GetContext();
    var request = context.Request;
    var path = request.Url.AbsolutePath;
    string body;
    using (var reader = new StreamReader(request.InputStream, request.ContentEncoding))
    {
        body = reader.ReadToEnd();
    }

    if (request.HttpMethod == "POST" && path.StartsWith(requestPath))
    {
        var record = $"{DateTime.Now:s} license={Uri.UnescapeDataString(path.Substring(requestPath.Length))} body={body}";
        File.AppendAllText(requestsFile, record + Environment.NewLine);
        Console.WriteLine($"App request: {record}");
        context.Response.StatusCode = 200;
    }
    else if (request.HttpMethod == "POST" && path == "/register")
    {
        Console.WriteLine($"Registration refused: {body}");
        context.Response.StatusCode = 401;
    }
    else
    {
        context.Response.StatusCode = 404;
    }
    context.Response.Close();
}
