/*
 * Stand-in for the two web services that the plug-ins call: Imgur's gallery tag search and
 * Pixiv's sign-in and tag search. It is not either service: one HttpListener on 127.0.0.1
 * answers the same paths for the works listed in catalogue.txt beside it, keeps the sign-ins it
 * has issued in memory only, and draws each work's picture at its size in its own format.
 * Start it with: mono ServiceStandIn.exe <port>
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Script.Serialization;

namespace ServiceStandIn
{
    /// <summary>
    /// Reads catalogue.txt into Work records, one tab-separated line each: id, title,
    /// comma-separated tags, format, width and height. Find matches one tag, ignoring case, for
    /// both search paths. A works.json search is answered only when the bearer token from
    /// /auth/token comes back together with the PHPSESSID cookie issued beside it. Picture paths
    /// look a work up by the number in the file name and draw it on each request.
    /// </summary>
    public class Work
    {
        public int Id;
        public string Title;
        public string[] Tags;
        public string Format;
        public int Width;
        public int Height;
    }

    public class StandInServer
    {
        readonly HttpListener listener = new HttpListener();
        readonly List<Work> works = new List<Work>();
        // Issued access token -> the session id handed out with it.
        readonly Dictionary<string, string> sessions = new Dictionary<string, string>();

        public StandInServer(int port)
        {
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            string dir = Path.GetDirectoryName(typeof(StandInServer).Assembly.Location);
            foreach (string line in File.ReadAllLines(Path.Combine(dir, "catalogue.txt")))
            {
                if (line.StartsWith("#") || line.Trim().Length == 0) continue;
                string[] f = line.Split('\t');
                works.Add(new Work { Id = int.Parse(f[0]), Title = f[1], Tags = f[2].Split(','), Format = f[3], Width = int.Parse(f[4]), Height = int.Parse(f[5]) });
            }
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    HttpListenerContext ctx;
                    try { ctx = listener.GetContext(); }
                    catch { return; }
                    ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        void Handle(HttpListenerContext ctx)
        {
            HttpListenerRequest req = ctx.Request;
            HttpListenerResponse res = ctx.Response;
            string path = req.Url.AbsolutePath;
            string site = req.Url.GetLeftPart(UriPartial.Authority);
            try
            {
                if (path.StartsWith("/3/gallery/t/"))
                {
                    string tag = Uri.UnescapeDataString(path.Substring("/3/gallery/t/".Length));
                    // Only the "Client-ID " prefix is checked, so any client id passes, unlike
                    // Imgur, which refuses ids it has not registered.
                    if (!(req.Headers["Authorization"] ?? "").StartsWith("Client-ID ")) { res.StatusCode = 403; return; }
                    if (tag.Length == 0) { res.StatusCode = 404; return; }
                    var items = Find(tag).Select(w => new { id = w.Id.ToString(), link = site + "/i/" + w.Id + "." + w.Format });
                    Json(res, new { data = new { items = items.ToArray() } });
                }
                else if (path == "/auth/token" && req.HttpMethod == "POST")
                {
                    var form = HttpUtility.ParseQueryString(new StreamReader(req.InputStream).ReadToEnd());
                    // Any non-empty username and password get a token here, unlike Pixiv, which
                    // checks the account before signing in.
                    if (form["grant_type"] != "password" || string.IsNullOrEmpty(form["username"]) || string.IsNullOrEmpty(form["password"])) { res.StatusCode = 400; return; }
                    string token = Guid.NewGuid().ToString("N"), sessid = Guid.NewGuid().ToString("N");
                    lock (sessions) sessions[token] = sessid;
                    res.AppendHeader("Set-Cookie", "PHPSESSID=" + sessid + "; path=/");
                    Json(res, new { response = new { access_token = token, token_type = "bearer", expires_in = 3600 } });
                }
                else if (path == "/v1/search/works.json")
                {
                    if (!SignedIn(req)) { res.StatusCode = 401; return; }
                    int perPage = int.Parse(req.QueryString["per_page"]);
                    var found = Find(req.QueryString["q"] ?? "").Take(perPage).Select(w => new
                    {
                        id = w.Id,
                        title = w.Title,
                        tags = w.Tags,
                        width = w.Width,
                        height = w.Height,
                        image_urls = new { large = site + "/p/" + w.Id + "." + w.Format }
                    }).ToArray();
                    Json(res, new
                    {
                        status = "success",
                        response = found,
                        count = found.Length,
                        pagination = new { previous = (object)null, next = (object)null, current = 1, per_page = perPage, total = found.Length, pages = 1 }
                    });
                }
                else if (path.StartsWith("/i/") || path.StartsWith("/p/"))
                {
                    if (path.StartsWith("/p/") && string.IsNullOrEmpty(req.Headers["Referer"])) { res.StatusCode = 403; return; }
                    int id = int.Parse(Path.GetFileNameWithoutExtension(path));
                    Work work = works.FirstOrDefault(w => w.Id == id);
                    if (work == null) { res.StatusCode = 404; return; }
                    byte[] picture = Draw(work);
                    res.ContentType = "image/" + work.Format;
                    res.OutputStream.Write(picture, 0, picture.Length);
                }
                else res.StatusCode = 404;
            }
            catch { res.StatusCode = 400; }
            finally { res.Close(); }
        }

        IEnumerable<Work> Find(string tag)
        {
            return works.Where(w => w.Tags.Any(t => string.Equals(t, tag, StringComparison.OrdinalIgnoreCase)));
        }

        bool SignedIn(HttpListenerRequest req)
        {
            string auth = req.Headers["Authorization"] ?? "", cookie = req.Headers["Cookie"] ?? "", sessid;
            if (!auth.StartsWith("Bearer ")) return false;
            lock (sessions)
                return sessions.TryGetValue(auth.Substring("Bearer ".Length), out sessid) && cookie.Contains("PHPSESSID=" + sessid);
        }

        static void Json(HttpListenerResponse res, object reply)
        {
            byte[] body = Encoding.UTF8.GetBytes(new JavaScriptSerializer().Serialize(reply));
            res.ContentType = "application/json; charset=utf-8";
            res.OutputStream.Write(body, 0, body.Length);
        }

        static readonly object drawLock = new object();

        // Requests run on pool threads, and libgdiplus text drawing is not thread-safe, so
        // pictures are drawn one at a time.
        static byte[] Draw(Work work)
        {
            ImageFormat format = work.Format == "png" ? ImageFormat.Png : work.Format == "gif" ? ImageFormat.Gif : ImageFormat.Jpeg;
            lock (drawLock)
            using (var bitmap = new Bitmap(work.Width, work.Height))
            using (var g = Graphics.FromImage(bitmap))
            using (var font = new Font(FontFamily.GenericSansSerif, 12))
            using (var stream = new MemoryStream())
            {
                g.Clear(Color.FromArgb(work.Id * 40 % 256, work.Id * 90 % 256, work.Id * 150 % 256));
                g.DrawString(work.Title, font, Brushes.White, 4, 4);
                bitmap.Save(stream, format);
                return stream.ToArray();
            }
        }

        static void Main(string[] args)
        {
            new StandInServer(int.Parse(args[0])).Start();
            Console.WriteLine("Service stand-in listening on http://127.0.0.1:" + args[0] + "/ (Ctrl+C stops it)");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
