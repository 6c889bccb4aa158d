// Stands in for the web services the motion database and target spectrum clients call (CESMD records
// query, ESM flatfile/event data/signed message/REXEL, GMDB, NSHMP dynamic hazard): one HTTP server on
// 127.0.0.1 at a free port. Each path root goes to the replacement of one service, which answers from
// the small data set in DataSet.cs:
//   {Url}cesmd/wserv/records/query   CESMD     {Url}esm/esmws/...   ESM and REXEL
//   {Url}gmdb/...                    GMDB      {Url}nshmp/...       NSHMP
using System.Collections.Specialized;
using System.Globalization;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace GroundMotionServices;

public sealed class GroundMotionServer : IDisposable
{
    private readonly HttpListener listener = new();

    /// <summary>
    /// Root address of the server, ending in '/'.
    /// </summary>
    public string Url { get; }

    public string CesmdUrl => Url + "cesmd/wserv/records/query";
    public string EsmUrl => Url + "esm/esmws";
    public string GmdbUrl => Url + "gmdb";
    public string NshmpUrl => Url + "nshmp";

    public GroundMotionServer()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Url = $"http://127.0.0.1:{port}/";
        listener.Prefixes.Add(Url);
        listener.Start();
        _ = Task.Run(Serve);
    }

    private async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = await listener.GetContextAsync(); }
            catch (Exception) { return; }
            _ = Task.Run(() => Answer(context));
        }
    }

    private static void Answer(HttpListenerContext context)
    {
        var request = context.Request;
        string path = request.Url!.AbsolutePath;
        Reply reply;
        try
        {
            reply = path.StartsWith("/cesmd/") ? Cesmd.Answer(request.QueryString)
                : path.StartsWith("/esm/") ? Esm.Answer(path["/esm/esmws".Length..], request.QueryString)
                : path.StartsWith("/gmdb/") ? Gmdb.Answer()
                : path.StartsWith("/nshmp/") ? Nshmp.Answer(path["/nshmp/".Length..], request.QueryString)
                : Reply.Text(404, "No such service");
        }
        catch (Exception ex)
        {
            reply = Reply.Text(400, ex.Message);
        }
        context.Response.StatusCode = reply.Status;
        context.Response.ContentType = reply.ContentType;
        context.Response.ContentLength64 = reply.Body.Length;
        context.Response.OutputStream.Write(reply.Body);
        context.Response.Close();
    }

    public void Dispose() => listener.Close();
}

internal record Reply(int Status, string ContentType, byte[] Body)
{
    public static Reply Text(int status, string text, string contentType = "text/plain") => new(status, contentType, Encoding.UTF8.GetBytes(text));
    public static Reply Zip(params (string path, string text)[] entries)
    {
        using var stream = new MemoryStream();
        using (var zip = new ZipArchive(stream, ZipArchiveMode.Create))
            foreach (var (entryPath, text) in entries)
                using (var writer = new StreamWriter(zip.CreateEntry(entryPath).Open()))
                    writer.Write(text);
        return new(200, "application/zip", stream.ToArray());
    }
    public static Reply Zip(string path, byte[] data)
    {
        using var stream = new MemoryStream();
        using (var zip = new ZipArchive(stream, ZipArchiveMode.Create))
            using (var entry = zip.CreateEntry(path).Open())
                entry.Write(data);
        return new(200, "application/zip", stream.ToArray());
    }
}

internal static class Query
{
    public static double Number(string text) => double.Parse(text, CultureInfo.InvariantCulture);

    /// <summary>
    /// True when the record's fields meet every filter in the query. A key naming a field must equal
    /// one of its comma-separated values (fields whose key holds "name" match by part); a lower- or
    /// upper-bound prefix followed by a field name bounds that number. Other keys (ordering, output
    /// format) do not filter.
    /// </summary>
    public static bool Matches(NameValueCollection query, IDictionary<string, object> fields, string[] minPrefixes, string[] maxPrefixes)
    {
        foreach (string? key in query.AllKeys)
        {
            if (key == null || string.IsNullOrEmpty(query[key]))
                continue;
            string value = query[key]!;
            if (fields.TryGetValue(key, out var field))
            {
                string text = Convert.ToString(field, CultureInfo.InvariantCulture)!;
                if (!value.Split(',').Any(v => key.Contains("name") ? text.Contains(v.Trim(), StringComparison.OrdinalIgnoreCase) : text.Equals(v.Trim(), StringComparison.OrdinalIgnoreCase)))
                    return false;
                continue;
            }
            foreach (string prefix in minPrefixes)
                if (key.StartsWith(prefix) && fields.TryGetValue(key[prefix.Length..], out var low) && low is double x && x < Number(value))
                    return false;
            foreach (string prefix in maxPrefixes)
                if (key.StartsWith(prefix) && fields.TryGetValue(key[prefix.Length..], out var high) && high is double x && x > Number(value))
                    return false;
        }
        return true;
    }
}
