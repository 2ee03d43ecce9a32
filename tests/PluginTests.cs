using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using ImageSearchAPILib;
using NUnit.Framework;
using ServiceStandIn;

[TestFixture]
public class PluginTests
{
    int port;
    StandInServer server;

    [TestFixtureSetUp]
    public void StartStandIn()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        foreach (string name in new[] { "IMGUR_API_URL", "PIXIV_OAUTH_URL", "PIXIV_API_URL" })
            Environment.SetEnvironmentVariable(name, "http://127.0.0.1:" + port);
        server = new StandInServer(port);
        server.Start();
    }

    [TestFixtureTearDown]
    public void StopStandIn()
    {
        server.Stop();
    }

    class Outcome
    {
        public List<ImageLoadedEventArgs> Loaded = new List<ImageLoadedEventArgs>();
        public bool Finished, Failed;
    }

    /// <summary>
    /// The handlers are removed after each search so that one plug-in can be run several times, as
    /// FailedSearchesRaiseSearchError does, without an earlier subscription recording the later
    /// events.
    /// </summary>
    static Outcome Run(IImageSearchAPI api, string query)
    {
        var outcome = new Outcome();
        var done = new ManualResetEvent(false);
        ImageLoadedEventHandler loaded = (s, e) => { lock (outcome) outcome.Loaded.Add(e); };
        EventHandler finished = (s, e) => { outcome.Finished = true; done.Set(); };
        EventHandler failed = (s, e) => { outcome.Failed = true; done.Set(); };
        api.ImageLoaded += loaded;
        api.SearchFinished += finished;
        api.SearchError += failed;
        api.Search(query);
        // If neither event arrives within 30000 ms, the assertion throws before the handlers are
        // detached.
        Assert.IsTrue(done.WaitOne(30000), "no SearchFinished or SearchError");
        api.ImageLoaded -= loaded;
        api.SearchFinished -= finished;
        api.SearchError -= failed;
        return outcome;
    }

    [Test]
    public void PluginsOpenWithTheirStartParams()
    {
        IImageSearchAPI imgur = new ImgurImageSearchAPI.ImgurImageSearchAPI();
        Assert.AreEqual("Imgur", imgur.APIName);
        Assert.AreEqual(new Version(1, 0), imgur.Version);
        Assert.IsNull(imgur.Params);

        var pixiv = new PixivImageSearchAPI.PixivImageSearchAPI();
        // These are the three labels, two text boxes, the counter and label4 that
        // InitializeComponent adds.
        Assert.AreEqual(7, pixiv.Controls.Count);
        // The order is id, password, count, and the defaults are empty text plus the counter's
        // initial value of 100.
        Assert.AreEqual(new object[] { "", "", 100m }, pixiv.Params);
        Assert.AreEqual(pixiv.DefaultParams, pixiv.Params);

        // The values are checked by reading back the controls by name, so setting Params must fill
        // textBox_id, textBox_pass and numericUpDown_count; 150 lies within the counter's range of
        // 20 to 200.
        pixiv.Params = new object[] { "user", "secret", 150m };
        Assert.AreEqual("user", pixiv.Controls["textBox_id"].Text);
        Assert.AreEqual("secret", pixiv.Controls["textBox_pass"].Text);
        Assert.AreEqual(150m, ((NumericUpDown)pixiv.Controls["numericUpDown_count"]).Value);
        Assert.AreEqual(new object[] { "user", "secret", 150m }, pixiv.Params);
    }

    [Test]
    public void ImgurTagSearchLoadsEveryTaggedWork()
    {
        IImageSearchAPI api = new ImgurImageSearchAPI.ImgurImageSearchAPI();
        Outcome outcome = Run(api, "SKY");
        Assert.IsTrue(outcome.Finished);
        // AreEquivalent is used because the order in which ImageLoaded is raised is not fixed,
        // although the indexes must run from 0 to 2.
        CollectionAssert.AreEquivalent(new[] { 0, 1, 2 }, outcome.Loaded.Select(e => e.Index));
        CollectionAssert.AreEquivalent(new[] { "1001.png", "1003.jpg", "1006.gif" }, outcome.Loaded.Select(e => e.ImageData.FileName));
        CollectionAssert.AreEquivalent(new[] { "1001", "1003", "1006" }.Select(id => "http://imgur.com/gallery/" + id),
            outcome.Loaded.Select(e => e.ImageData.SourceURL));
        // Sorted by Index, the loaded ImageData objects must be the same entries, in the same
        // order, as ImageDatas.
        CollectionAssert.AreEqual(outcome.Loaded.OrderBy(e => e.Index).Select(e => e.ImageData), api.ImageDatas);
    }

    [Test]
    public void PixivTagSearchSignsInAndLoadsTheWorks()
    {
        IImageSearchAPI api = new PixivImageSearchAPI.PixivImageSearchAPI();
        // A count of 20 becomes per_page, which is more than the three works tagged animal, so all
        // of them come back.
        api.Params = new object[] { "user", "secret", 20m };
        Outcome outcome = Run(api, "animal");
        Assert.IsTrue(outcome.Finished);
        CollectionAssert.AreEquivalent(new[] { "tabby.jpg", "kitten.gif", "dog_run.png" }, outcome.Loaded.Select(e => e.ImageData.FileName));
        // Only the part of SourceURL from "illust_id=" onward is compared.
        CollectionAssert.AreEquivalent(new[] { "1002", "1004", "1007" }.Select(id => "illust_id=" + id),
            outcome.Loaded.Select(e => e.ImageData.SourceURL.Substring(e.ImageData.SourceURL.IndexOf("illust_id="))));
        Assert.AreEqual(3, api.ImageDatas.Length);
    }

    [Test]
    public void FailedSearchesRaiseSearchError()
    {
        Outcome imgur = Run(new ImgurImageSearchAPI.ImgurImageSearchAPI(), "");
        Assert.IsTrue(imgur.Failed);
        Assert.IsFalse(imgur.Finished);

        // An error reply that parses but holds no items fails the search too.
        string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "imgur-error-reply");
        System.IO.Directory.CreateDirectory(System.IO.Path.Combine(dir, "3/gallery/t"));
        System.IO.File.WriteAllText(System.IO.Path.Combine(dir, "3/gallery/t/sky"), "{\"data\":{\"error\":\"Not found\"},\"success\":false,\"status\":404}");
        Environment.SetEnvironmentVariable("IMGUR_API_URL", new Uri(dir).AbsoluteUri);
        try { Assert.IsTrue(Run(new ImgurImageSearchAPI.ImgurImageSearchAPI(), "sky").Failed, "error reply"); }
        finally { Environment.SetEnvironmentVariable("IMGUR_API_URL", "http://127.0.0.1:" + port); }

        Assert.IsTrue(Run(new PixivImageSearchAPI.PixivImageSearchAPI(), "sky").Failed, "empty ID");

        // A restarted stand-in has forgotten the session: that search fails, the next signs in again.
        IImageSearchAPI api = new PixivImageSearchAPI.PixivImageSearchAPI();
        api.Params = new object[] { "user", "secret", 20m };
        Assert.IsTrue(Run(api, "sea").Finished);
        server.Stop();
        // The new server has an empty sessions table, so the token held by the plug-in gets 401 on
        // the next search.
        server = new StandInServer(port);
        server.Start();
        Assert.IsTrue(Run(api, "sea").Failed);
        Outcome again = Run(api, "sea");
        Assert.IsTrue(again.Finished);
        Assert.AreEqual(2, again.Loaded.Count);
    }
}
