// Stand-in for the game's update server: serves a folder over HTTP on 127.0.0.1 and computes its version lists. Not the real server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Ionic.Zip;

namespace UpdateServer
{
    // Folder layout: plain files are served at their relative path and listed in GameVersion.txt;
    // a top-level folder "<name>.zip" is served as the package <name>.zip (its files plus <name>.txt
    // listing them); a top-level folder "dlc<N>" holds the files of GameVersion_dlc<N>.txt (type 2).
    // Lists and zips are made at start; files are read from disk on every request.
    public sealed class UpdateServer : IDisposable
    {
        readonly HttpListener _listener = new HttpListener();
        readonly Dictionary<string, string> _files = new Dictionary<string, string>();
        readonly Dictionary<string, byte[]> _made = new Dictionary<string, byte[]>();
        public readonly int port;
        public string url => "http://127.0.0.1:" + port;

        public UpdateServer(string root, int port = 0)
        {
            Scan(Path.GetFullPath(root));
            this.port = port > 0 ? port : FreePort();
            _listener.Prefixes.Add(url + "/");
            _listener.Start();
            Task.Run(Loop);
        }

        static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int p = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return p;
        }

        static string Md5(byte[] bytes) => Convert.ToHexStringLower(MD5.HashData(bytes));

        string Line(string rel, string file, int resType)
        {
            _files[rel] = file;
            var bytes = File.ReadAllBytes(file);
            return $"{rel},{Md5(bytes)},{bytes.Length},0" + (resType != 1 ? "," + resType : "");
        }

        static IEnumerable<(string rel, string file)> FilesOf(string dir) =>
            Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => (Path.GetRelativePath(dir, f).Replace('\\', '/'), f));

        void Scan(string root)
        {
            var list = new List<string>();
            int dlcCount = 0;
            foreach (var dir in Directory.GetDirectories(root).OrderBy(d => d, StringComparer.Ordinal))
            {
                string name = Path.GetFileName(dir);
                if (name.EndsWith(".zip"))
                {
                    var lines = FilesOf(dir).Select(f => Line(f.rel, f.file, 1)).ToList();
                    var ms = new MemoryStream();
                    using (var zip = new ZipFile())
                    {
                        foreach (var (rel, file) in FilesOf(dir)) zip.AddEntry(rel, File.ReadAllBytes(file));
                        zip.AddEntry(name.Replace(".zip", ".txt"), string.Join("\n", lines));
                        zip.Save(ms);
                    }
                    _made[name] = ms.ToArray();
                    list.Add($"#{name},{Md5(_made[name])},{_made[name].Length},0");
                    list.AddRange(lines);
                }
                else if (name.StartsWith("dlc") && int.TryParse(name.Substring(3), out int dlc))
                {
                    _made[$"GameVersion_dlc{dlc}.txt"] = Encoding.UTF8.GetBytes(string.Join("\n", FilesOf(dir).Select(f => Line(f.rel, f.file, 2))));
                    dlcCount = Math.Max(dlcCount, dlc);
                }
                else
                {
                    list.AddRange(FilesOf(dir).Select(f => Line(name + "/" + f.rel, f.file, 1)));
                }
            }
            foreach (var file in Directory.GetFiles(root).Where(f => !Path.GetFileName(f).StartsWith("GameVersion")).OrderBy(f => f, StringComparer.Ordinal))
                list.Add(Line(Path.GetFileName(file), file, 1));
            list.Insert(0, "#version,1,0,0");
            list.Insert(1, $"#gameVersionNum,{dlcCount + 1}");
            // the server's settings (checkASU, slience, ...): "#key,value" lines
            string config = Path.Combine(root, "GameVersion.config");
            if (File.Exists(config)) list.InsertRange(2, File.ReadAllLines(config));
            _made["GameVersion.txt"] = Encoding.UTF8.GetBytes(string.Join("\n", list));
        }

        async Task Loop()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await _listener.GetContextAsync(); }
                catch (Exception) { return; }
                string path = Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath).TrimStart('/');
                byte[] body = _made.TryGetValue(path, out var made) ? made
                    : _files.TryGetValue(path, out var file) && File.Exists(file) ? File.ReadAllBytes(file) : null;
                try
                {
                    ctx.Response.StatusCode = body != null ? 200 : 404;
                    if (body != null)
                    {
                        ctx.Response.ContentLength64 = body.Length;
                        await ctx.Response.OutputStream.WriteAsync(body);
                    }
                    ctx.Response.Close();
                }
                catch (Exception) { }
            }
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
