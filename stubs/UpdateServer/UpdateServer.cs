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
    // A folder "X.assetbundle" is one file: the bundle, its files zipped as the engine's AssetBundle reads it.
    // Lists and packages are made at start; files and bundles are read from disk on every request.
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

        // zip bytes that depend on the files only: fixed entry times, entries in the given order
        static byte[] Zip(IEnumerable<(string rel, byte[] bytes)> entries)
        {
            var ms = new MemoryStream();
            using (var zip = new ZipFile { EmitTimesInWindowsFormatWhenSaving = false })
            {
                foreach (var (rel, bytes) in entries) zip.AddEntry(rel, bytes).LastModified = new DateTime(2000, 1, 1);
                zip.Save(ms);
            }
            return ms.ToArray();
        }

        static byte[] Read(string file) =>
            Directory.Exists(file) ? Zip(FilesOf(file).Select(f => (f.rel, File.ReadAllBytes(f.file)))) : File.ReadAllBytes(file);

        string Line(string rel, string file, int resType)
        {
            _files[rel] = file;
            var bytes = Read(file);
            return $"{rel},{Md5(bytes)},{bytes.Length},0" + (resType != 1 ? "," + resType : "");
        }

        // the files under dir, each X.assetbundle folder below it as one
        static IEnumerable<(string rel, string file)> FilesOf(string dir) =>
            Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Select(f => BundleOf(dir, f)).Distinct().OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => (Path.GetRelativePath(dir, f).Replace('\\', '/'), f));

        static string BundleOf(string dir, string file)
        {
            string bundle = file;
            for (string d = Path.GetDirectoryName(file); d.Length > dir.Length; d = Path.GetDirectoryName(d))
                if (d.EndsWith(".assetbundle")) bundle = d;
            return bundle;
        }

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
                    _made[name] = Zip(FilesOf(dir).Select(f => (f.rel, Read(f.file)))
                        .Append((name.Replace(".zip", ".txt"), Encoding.UTF8.GetBytes(string.Join("\n", lines)))));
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
                    : _files.TryGetValue(path, out var file) && (File.Exists(file) || Directory.Exists(file)) ? Read(file) : null;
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
