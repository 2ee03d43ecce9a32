/*
 * Stand-in for the host program's plug-in library ImageSearchAPILib, which is not in this repo.
 * It holds only the members that the two plug-ins and the example use: the plug-in interface,
 * the picture record and the ImageLoaded event's arguments and delegate.
 */
using System;
using System.Drawing;

namespace ImageSearchAPILib
{
    public interface IImageSearchAPI
    {
        Version Version { get; }
        string APIName { get; }
        object[] Params { get; set; }
        object[] DefaultParams { get; }
        ImageData[] ImageDatas { get; }
        void Search(string query);
        event EventHandler SearchError;
        event EventHandler SearchFinished;
        event ImageLoadedEventHandler ImageLoaded;
    }

    public class ImageData
    {
        public Bitmap Bitmap { get; set; }
        public string FileName { get; set; }
        public string SourceURL { get; set; }
    }

    public class ImageLoadedEventArgs : EventArgs
    {
        public ImageData ImageData { get; set; }
        public int Index { get; set; }
    }

    public delegate void ImageLoadedEventHandler(object sender, ImageLoadedEventArgs e);
}
