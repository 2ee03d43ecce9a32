/*
 * Does the host program's part for trying a plug-in by hand: creates it as IImageSearchAPI, sets
 * its Params, shows its panel in a form and, once the form is shown, searches and prints what the
 * plug-in's events bring. Usage: SearchExample.exe <Imgur|Pixiv> <query> [id password count]
 */
using System;
using System.Windows.Forms;
using ImageSearchAPILib;

static class SearchExample
{
    [STAThread]
    static int Main(string[] args)
    {
        if (args.Length < 2 || (args[0] != "Imgur" && args[0] != "Pixiv"))
        {
            Console.WriteLine("Usage: SearchExample.exe <Imgur|Pixiv> <query> [id password count]");
            return 2;
        }
        IImageSearchAPI api = args[0] == "Imgur"
            ? (IImageSearchAPI)new ImgurImageSearchAPI.ImgurImageSearchAPI()
            : new PixivImageSearchAPI.PixivImageSearchAPI();
        if (args.Length >= 5)
            api.Params = new object[] { args[2], args[3], decimal.Parse(args[4]) };
        Console.WriteLine("{0} {1} Params: {2}", api.APIName, api.Version, api.Params == null ? "(none)" : string.Join(", ", api.Params));

        var form = new Form { Text = api.APIName + " - " + args[1], AutoSize = true };
        form.Controls.Add((Control)api);
        int exitCode = 1;
        api.ImageLoaded += (sender, e) => Console.WriteLine("{0}: {1} {2} {3}x{4}", e.Index, e.ImageData.FileName,
            e.ImageData.SourceURL, e.ImageData.Bitmap.Width, e.ImageData.Bitmap.Height);
        api.SearchFinished += (sender, e) =>
        {
            Console.WriteLine("Search finished: {0} images", api.ImageDatas.Length);
            exitCode = 0;
            form.BeginInvoke((Action)form.Close);
        };
        api.SearchError += (sender, e) =>
        {
            Console.WriteLine("Search failed");
            form.BeginInvoke((Action)form.Close);
        };
        form.Shown += (sender, e) => api.Search(args[1]);
        Application.Run(form);
        return exitCode;
    }
}
