/*
 * Implements an image-search plugin as a Windows Forms control: the user enters an id, password
 * and result count in its controls, and Search runs the whole query on a background task. That
 * task calls Login when no token and session id are cached, then requests a tag search with them.
 * It parses the JSON reply into PixivJsonData and downloads each listed large image in parallel.
 * Every image is appended under a lock to the shared images list and announced through
 * ImageLoaded, and SearchError or SearchFinished closes the run. The token and session id stay in
 * fields between searches and are cleared after a failed search request, so the next call logs in
 * again.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ImageSearchAPILib;

namespace PixivImageSearchAPI
{
	///<summary>画像検索APIのためのプラグインです</summary>
	public partial class PixivImageSearchAPI : UserControl, IImageSearchAPI
	{
		///<summary>プログラムのバージョンを数値で返します。プラグイン開発者は基本的に上記の既定値から編集しないでください。</summary>
		public Version Version { get { return new Version(2, 0); } }

		public PixivImageSearchAPI()
		{
			InitializeComponent();
			// Params is assigned after InitializeComponent because its setter writes into the
			// designer-created controls.
			Params = DefaultParams;
		}

		///<summary>APIの名称を返します</summary>
		public string APIName { get { return "Pixiv"; } }


		#region ユーザー操作可能パラメータ

		///<summary>検索に使用している各パラメータを取得したり、検索前にセットしておいたりできます。
		///<para>取得時の数値の型は通常のtypeof(valueの型)と一致します。
		///それ以外は各プラグイン開発者に問い合わせてください。
		///</para></summary>
		public object[] Params
		{
			get
			{
				// Returns a new array on each call in the order id, password, count; the count is
				// the control's decimal, so the array round-trips through the setter's decimal
				// cast.
				return new object[] { textBox_id.Text, textBox_pass.Text, numericUpDown_count.Value };
			}
			set
			{
				// The setter needs at least three elements in this order, typed exactly string,
				// string and decimal; an int or double in the third slot fails the unboxing cast,
				// and NumericUpDown rejects a count outside its range.
				textBox_id.Text = (string)value[0];
				textBox_pass.Text = (string)value[1];
				numericUpDown_count.Value = (decimal)value[2];
			}
		}

		///<summary>検索設定の規定値</summary>
		public object[] DefaultParams
		{
			get
			{
				// The 100m literal is a decimal so that the setter's (decimal) unboxing succeeds.
				return new object[] {
					"" ,
					"" ,
					100m
				};
			}
		}

		#endregion

		///<summary>検索した結果</summary>
		public ImageData[] ImageDatas { get { lock (images) return images.ToArray(); } }

		///<summary>クエリを指定して画像検索を開始します</summary>
		public void Search(string query)
		{
			// The list is cleared before the task starts, so ImageDatas is empty as soon as Search
			// returns and holds only this run's results.
			lock (images) images.Clear();
			// The controls are read here on the UI thread, not on the task. The decimal is truncated
			// to int; with the designer range this gives a per_page value from 20 to 200.
			string id = textBox_id.Text, pass = textBox_pass.Text;
			int count = (int)numericUpDown_count.Value;
			// Search returns at once, and every event below is raised from thread-pool threads, so
			// UI handlers have to marshal back to the UI thread themselves.
			System.Threading.Tasks.Task.Factory.StartNew(() =>
			{
				string Query = System.Web.HttpUtility.UrlEncode(query);
				// Login runs only when either cached value is missing; this includes the first
				// search, since both fields start as null.
				if (!(token != null && sessid != null))
					Login(id, pass, out token, out sessid);
				// A failed login, or a reply whose body or Set-Cookie header has no match, leaves
				// a null and ends the run with SearchError.
				if (!(token != null && sessid != null))
				{
					SearchError(this, EventArgs.Empty);
					return;
				}
				System.Text.StringBuilder URL = new System.Text.StringBuilder();
				// The base address can be overridden by the PIXIV_API_URL environment variable;
				// for example, query "cat" with count 100 gives
				// .../v1/search/works.json?mode=tag&image_sizes=large&q=cat&per_page=100.
				URL.Append((Environment.GetEnvironmentVariable("PIXIV_API_URL") ?? "https://public-api.secure.pixiv.net") + "/v1/search/works.json?mode=tag&image_sizes=large&q=");
				URL.Append(Query);
				URL.Append("&per_page=");
				URL.Append(count);
				string Result = null;
				using (System.Net.WebClient client = new System.Net.WebClient() { Encoding = System.Text.Encoding.UTF8 })
				{
					client.Headers[System.Net.HttpRequestHeader.Authorization] = "Bearer " + token;
					client.Headers[System.Net.HttpRequestHeader.Cookie] = "PHPSESSID=" + sessid;
					try
					{
						Result = client.DownloadString(URL.ToString());
					}
					catch
					{
						SearchError(this, EventArgs.Empty);
						// Clearing the cached credentials after a failed request makes the next
						// Search log in again.
						token = null;
						sessid = null;
						return;
					}
				}
				PixivJsonData data = null;
				try
				{
					var s = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(PixivJsonData));
					// The reply text is turned into UTF-16 bytes because the serializer reads from
					// a stream rather than a string.
					byte[] b = System.Text.Encoding.Unicode.GetBytes(Result);
					System.IO.MemoryStream stream = new System.IO.MemoryStream(b);
					data = (PixivJsonData)s.ReadObject(stream);
				}
				catch
				{
					// Unparseable JSON ends the run with SearchError but keeps the cached
					// credentials.
					SearchError(this, EventArgs.Empty);
					return;
				}
				// Indices 0 to count-1 of response are processed in parallel; a missing entry, a
				// failed download or an undecodable image throws inside the try, and only that
				// image is skipped.
				System.Threading.Tasks.Parallel.For(0, data.count, i =>
				{
					try
					{
						var res = data.response[i];
						string url = res.image_urls.large;
						System.Drawing.Bitmap img = null;
						using (System.Net.WebClient client = new System.Net.WebClient() { Encoding = System.Text.Encoding.UTF8 })
						{
							client.Headers[System.Net.HttpRequestHeader.Referer] = "http://spapi.pixiv.net/";
							client.Headers[System.Net.HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
							client.Headers[System.Net.HttpRequestHeader.Authorization] = "Bearer " + token;
							client.Headers[System.Net.HttpRequestHeader.Cookie] = "PHPSESSID=" + sessid;
							// The bitmap keeps reading its stream, so it gets a copy that stays open.
							using (var stream = client.OpenRead(url))
							{
								var copy = new System.IO.MemoryStream();
								stream.CopyTo(copy);
								img = new System.Drawing.Bitmap(copy);
							}
						}
						string format = GetFileFormat(img);
						// The file name joins the title with the extension from GetFileFormat;
						// when that extension is empty, the name ends in a bare dot.
						ImageData imageData = new ImageData()
						{
							Bitmap = img,
							FileName = res.title + "." + format,
							SourceURL = "http://www.pixiv.net/member_illust.php?mode=medium&illust_id=" + res.id
						};
						// Adding the item and raising ImageLoaded inside one lock keeps Index
						// equal to the item's position in the list; items appear in completion
						// order rather than response order, and a slow handler holds up the other
						// workers.
						lock (images)
						{
							images.Add(imageData);
							ImageLoaded(this, new ImageLoadedEventArgs() { Index = images.Count - 1, ImageData = imageData });
						}
					}
					catch
					{
						return;
					}
				});
				// Parallel.For blocks until every index is done, so SearchFinished comes after all
				// ImageLoaded events of the run.
				SearchFinished(this, EventArgs.Empty);
			});
		}

		/// <summary>
		/// Posts the credentials as a form body, then pulls the access token from the reply text
		/// and the session id from the Set-Cookie header with regular expressions. It returns true
		/// with the captured values, which stay null when a pattern finds nothing; any exception,
		/// including a WebException for an HTTP error status, yields false and two nulls.
		/// </summary>
		private static bool Login(string username, string pass, out string token, out string sessid)
		{
			try
			{
				System.Net.HttpWebRequest req = (System.Net.HttpWebRequest)System.Net.WebRequest.Create((Environment.GetEnvironmentVariable("PIXIV_OAUTH_URL") ?? "https://oauth.secure.pixiv.net") + "/auth/token");
				req.Method = "POST";
				req.ContentType = "application/x-www-form-urlencoded";

				using (var writer = req.GetRequestStream())
				{
					string body = "username=" + System.Web.HttpUtility.UrlEncode(username) + "&password=" + System.Web.HttpUtility.UrlEncode(pass) + "&grant_type=password&client_id=YOUR_CLIENT_ID&client_secret=YOUR_CLIENT_SECRET";
					var bytes = System.Text.Encoding.ASCII.GetBytes(body);
					writer.Write(bytes, 0, bytes.Length);
				}

				System.Net.WebResponse res = req.GetResponse();
				System.IO.StreamReader reader = new System.IO.StreamReader(res.GetResponseStream(), System.Text.Encoding.ASCII);
				string result = reader.ReadToEnd();
				string headers = res.Headers["Set-Cookie"];
				reader.Close();

				string tk = null;
				string id = null;

				System.Text.RegularExpressions.Regex reg;
				System.Text.RegularExpressions.MatchCollection matches;

				// The lazy group stops at the first quote followed by a comma; if there are
				// several matches, the loop keeps the last one.
				reg = new System.Text.RegularExpressions.Regex("access_token\":\"(.*?)\",",
				System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline);
				matches = reg.Matches(result);
				foreach (System.Text.RegularExpressions.Match match in matches)
					tk = match.Groups[1].Value;

				reg = new System.Text.RegularExpressions.Regex("PHPSESSID=(.*?);",
				System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline);
				// A response with no Set-Cookie header gives null here, so Matches throws and the
				// catch returns false.
				matches = reg.Matches(headers);
				foreach (System.Text.RegularExpressions.Match match in matches)
					id = match.Groups[1].Value;

				token = tk;
				sessid = id;
				return true;
			}
			catch
			{
				token = null;
				sessid = null;
				return false;
			}
		}

		/// <summary>
		/// Finds the installed decoder whose FormatID equals the image's RawFormat GUID and maps
		/// its description to an extension; other descriptions are returned unchanged, and no match
		/// or an exception gives an empty string.
		/// </summary>
		private static string GetFileFormat(System.Drawing.Image img)
		{
			try
			{
				foreach (var info in System.Drawing.Imaging.ImageCodecInfo.GetImageDecoders())
					if (info.FormatID == img.RawFormat.Guid)
						if (info.FormatDescription == "BMP")
							return "bmp";
						else if (info.FormatDescription == "JPEG")
							return "jpg";
						else if (info.FormatDescription == "GIF")
							return "gif";
						else if (info.FormatDescription == "TIFF")
							return "tif";
						else if (info.FormatDescription == "PNG")
							return "png";
						else
							return info.FormatDescription;
				return string.Empty;
			}
			catch
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Shared by the parallel download workers and ImageDatas; every access locks on the list
		/// itself.
		/// </summary>
		private List<ImageData> images = new List<ImageData>();

		#region イベント

		///<summary>検索に失敗した時に発生します</summary>
		public event EventHandler SearchError = (sender, e) => { };
		///<summary>検索が終了した時に発生します</summary>
		public event EventHandler SearchFinished = (sender, e) => { };
		///<summary>画像を取得した時に発生します</summary>
		public event ImageLoadedEventHandler ImageLoaded = (sender, e) => { };

		#endregion

		/// <summary>
		/// Cached between searches; Login sets them, and a failed search request clears them.
		/// </summary>
		private string token;
		private string sessid;
	}
}
