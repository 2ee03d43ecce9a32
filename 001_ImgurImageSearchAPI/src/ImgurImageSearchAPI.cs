/*
 * Runs a tag search against the gallery API on a background task and parses the JSON reply into
 * the nested data-contract classes. It then downloads every listed item in parallel into bitmaps
 * and gives each a file name whose extension comes from its decoded format. Each finished picture
 * goes into the shared images list under a lock and is reported through ImageLoaded. Search
 * returns at once, and the host learns results only through the three events.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Web;
using System.Net;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading.Tasks;
using ImageSearchAPILib;

namespace ImgurImageSearchAPI
{
    public class ImgurImageSearchAPI : UserControl, IImageSearchAPI
    {
        /// <summary>
        /// Only the members marked DataMember are read from the reply; the nesting follows the JSON
        /// path data.items[].
        /// </summary>
        [DataContract]
        public class ImgurJsonData
        {
            [DataMember]
            public ImgurData data { get; set; }
        }

        [DataContract]
        public class ImgurData
        {
            [DataMember]
            public ImgurItem[] items { get; set; }
        }

        [DataContract]
        public class ImgurItem
        {
            [DataMember]
            public string id { get; set; }

            [DataMember]
            public string link { get; set; }
        }

        public System.Version Version { get { return new System.Version(1, 0); } }

        public ImgurImageSearchAPI()
        {
            InitializeComponent();
            // DefaultParams is null, so a fresh control starts with Params null.
            this.Params = DefaultParams;
        }

        public string APIName { get { return "Imgur"; } }

        public object[] Params { get; set; }

        public object[] DefaultParams { get { return null; } }

        List<ImageData> images = new List<ImageData>();
        /// <summary>
        /// ToArray hands out a separate array under the lock the download threads add with, so
        /// callers never hold the list that they add to.
        /// </summary>
        public ImageData[] ImageDatas { get { lock (images) return images.ToArray(); } }

        /// <summary>
        /// Starting each event with an empty lambda lets the code invoke it directly, with or
        /// without subscribers; add and remove combine handlers onto that lambda.
        /// </summary>
        EventHandler OnSearchError = (sender, e) => { return; };
        public event EventHandler SearchError
        {
            add { OnSearchError += value; }
            remove { OnSearchError -= value; }
        }

        
        EventHandler OnSearchFinished = (sender, e) => { return; };
        public event EventHandler SearchFinished
        {
            add { OnSearchFinished += value; }
            remove { OnSearchFinished -= value; }
        }

        
        ImageLoadedEventHandler OnImageLoaded = (sender, e) => { return; };
        public event ImageLoadedEventHandler ImageLoaded
        {
            add { OnImageLoaded += value; }
            remove { OnImageLoaded -= value; }
        }

        public void Search(string query)
        {
            // Clearing happens on the calling thread before the task starts, so ImageDatas is
            // empty right after Search returns.
            lock (images) images.Clear();
            
            Task.Factory.StartNew(() =>
            {
                // A null query is searched as an empty tag, and escaping turns, for example, "red
                // car" into "red%20car" before it is appended to the path.
                string q = Uri.EscapeDataString(query ?? string.Empty);

                StringBuilder sb = new StringBuilder();
                sb.Append((Environment.GetEnvironmentVariable("IMGUR_API_URL") ?? "https://api.imgur.com") + "/3/gallery/t/" + q);

                ImgurJsonData data = null;
                try
                {
                    string jsonString = null;
                    using (WebClient wc = new WebClient() { Encoding = Encoding.UTF8 })
                    {
                        wc.Headers[HttpRequestHeader.Authorization] = "Client-ID YOUR_CLIENT_ID";
                        jsonString = wc.DownloadString(sb.ToString());
                    }

                    // An empty reply raises SearchError and ends the task, so SearchFinished is
                    // not raised for this search.
                    if (string.IsNullOrEmpty(jsonString)) { OnSearchError(this, EventArgs.Empty); return; }

                    var serializer = new DataContractJsonSerializer(typeof(ImgurJsonData));

                    // The string is turned back into UTF-16 bytes, an encoding the JSON reader
                    // recognises from the bytes themselves.
                    byte[] buffer = Encoding.Unicode.GetBytes(jsonString);
                    System.IO.MemoryStream stream = new MemoryStream(buffer);

                    data = serializer.ReadObject(stream) as ImgurJsonData;
                }
                catch { OnSearchError(this, EventArgs.Empty); return; }

                // A reply that parses without data or items, such as an error reply, fails the
                // search like an empty one.
                if (data == null || data.data == null || data.data.items == null) { OnSearchError(this, EventArgs.Empty); return; }
                int count = data.data.items.Length;
                Parallel.For(0, count, (i) =>
                {
                    try
                    {
                        ImgurItem item = data.data.items[i];
                        
                        string link = item.link;
                        // The loop body runs on pool threads, so ImageLoaded handlers may run off
                        // the UI thread.
                        // The bitmap keeps reading its stream, so it gets a copy that stays open.
                        Bitmap img;
                        using (WebClient wc = new WebClient())
                        using (Stream s = wc.OpenRead(link))
                        {
                            MemoryStream copy = new MemoryStream();
                            s.CopyTo(copy);
                            img = new System.Drawing.Bitmap(copy);
                        }
                        
                        string fmt = GetFileFormat(img);
                        // For a JPEG item, GetFileFormat gives "jpg", so the file name becomes the
                        // item id plus ".jpg".
                        ImageData imgData = new ImageData()
                        {
                            Bitmap = img,
                            FileName = item.id + "." + fmt,
                            SourceURL = "http://imgur.com/gallery/" + item.id
                        };

                        // Adding and computing Index under one lock keeps Index equal to the
                        // item's position in the list, though the order follows download
                        // completion rather than the reply's order.
                        lock (images)
                        {
                            images.Add(imgData);
                            OnImageLoaded(this, new ImageLoadedEventArgs() { ImageData = imgData, Index = images.Count-1 });
                        }
                    }
                    catch { }
                });

                // Parallel.For returns only after every item has been tried, so this fires after
                // all ImageLoaded calls.
                OnSearchFinished(this, EventArgs.Empty);
            });
        }

        /// <summary>
        /// The decoder whose FormatID matches the image's RawFormat gives the extension; five known
        /// descriptions map to short extensions, any other description is returned unchanged, and
        /// no match or an exception gives an empty string.
        /// </summary>
        private static string GetFileFormat(System.Drawing.Image img)
        {
            try
            {
                ImageCodecInfo[] decoders = ImageCodecInfo.GetImageDecoders();
                foreach (ImageCodecInfo decoder in decoders)
                {
                    if (decoder.FormatID == img.RawFormat.Guid)
                    {
                        if (decoder.FormatDescription == "BMP") return "bmp";
                        if (decoder.FormatDescription == "JPEG") return "jpg";
                        if (decoder.FormatDescription == "GIF") return "gif";
                        if (decoder.FormatDescription == "TIFF") return "tif";
                        if (decoder.FormatDescription == "PNG") return "png";
                        return decoder.FormatDescription;
                    }
                }

                return string.Empty;
            }
            catch { return string.Empty; }

        }




        #region Windows Form Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // PicasaImageSearchAPI
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Font = new System.Drawing.Font("Meiryo UI", 9F);
            this.Name = "PicasaImageSearchAPI";
            this.Size = new System.Drawing.Size(385, 291);
            this.ResumeLayout(false);
        }
        private System.ComponentModel.IContainer components;

        #endregion
    }
}
