/*
 * Declares the classes that DataContractJsonSerializer fills from the search reply in Search. They
 * carry no attributes, so each public property binds to the JSON key with exactly its name, which
 * is why the lower-case, underscored names are kept. Only count and response, and within each
 * entry id, title and image_urls.large, are read by the search code.
 */
namespace PixivImageSearchAPI
{
	public partial class PixivImageSearchAPI
	{
		/// <summary>
		/// Root of the reply: count bounds the download loop and response holds the listed works.
		/// </summary>
		public class PixivJsonData
		{
			public class Pagination
			{
				public int current
				{
					get;set;
				}
				/// <summary>
				/// Typed object, so no fixed shape is declared for this key; the search code never
				/// reads it.
				/// </summary>
				public object next
				{
					get;set;
				}
				public int pages
				{
					get;set;
				}
				public int per_page
				{
					get;set;
				}
				public object previous
				{
					get;set;
				}
				public int total
				{
					get;set;
				}
			}

			public class ImageUrls
			{
				/// <summary>
				/// This is the only size Search downloads; the request asks for it with
				/// image_sizes=large.
				/// </summary>
				public string large
				{
					get;set;
				}
				public string px_128x128
				{
					get;set;
				}
				public string px_480mw
				{
					get;set;
				}
				public string medium
				{
					get;set;
				}
				public string small
				{
					get;set;
				}
			}

			public class FavoritedCount
			{
				/// <summary>
				/// The @ prefix lets the C# keywords private and public serve as property names, so
				/// they bind to the JSON keys of the same names.
				/// </summary>
				public int @private
				{
					get;set;
				}
				public int @public
				{
					get;set;
				}
			}

			public class Stats
			{
				public int commented_count
				{
					get;set;
				}
				public FavoritedCount favorited_count
				{
					get;set;
				}
				public int score
				{
					get;set;
				}
				public int scored_count
				{
					get;set;
				}
				public int views_count
				{
					get;set;
				}
			}

			public class ProfileImageUrls
			{
				public string px_50x50
				{
					get;set;
				}
			}

			public class User
			{
				public string account
				{
					get;set;
				}
				public int id
				{
					get;set;
				}
				public bool is_follower
				{
					get;set;
				}
				public bool is_following
				{
					get;set;
				}
				public bool is_friend
				{
					get;set;
				}
				/// <summary>
				/// Left as object like the other untyped members; the search code does not read it.
				/// </summary>
				public object is_premium
				{
					get;set;
				}
				public string name
				{
					get;set;
				}
				public object profile
				{
					get;set;
				}
				public ProfileImageUrls profile_image_urls
				{
					get;set;
				}
				public object stats
				{
					get;set;
				}
			}

			public class Response
			{
				public string age_limit
				{
					get;set;
				}
				public string book_style
				{
					get;set;
				}
				public string caption
				{
					get;set;
				}
				public object content_type
				{
					get;set;
				}
				public string created_time
				{
					get;set;
				}
				public int favorite_id
				{
					get;set;
				}
				public int height
				{
					get;set;
				}
				/// <summary>
				/// Appended to the member_illust URL to build each image's SourceURL.
				/// </summary>
				public int id
				{
					get;set;
				}
				public ImageUrls image_urls
				{
					get;set;
				}
				public bool is_liked
				{
					get;set;
				}
				public bool is_manga
				{
					get;set;
				}
				public object metadata
				{
					get;set;
				}
				public int page_count
				{
					get;set;
				}
				public int publicity
				{
					get;set;
				}
				public string reuploaded_time
				{
					get;set;
				}
				public Stats stats
				{
					get;set;
				}
				public System.Collections.Generic.List<string> tags
				{
					get;set;
				}
				/// <summary>
				/// Used unchanged as the file name before the extension.
				/// </summary>
				public string title
				{
					get;set;
				}
				public System.Collections.Generic.List<string> tools
				{
					get;set;
				}
				public string type
				{
					get;set;
				}
				public User user
				{
					get;set;
				}
				public int width
				{
					get;set;
				}
			}

			/// <summary>
			/// Search uses this value, not the length of response, as the upper bound of its
			/// parallel loop.
			/// </summary>
			public int count
			{
				get;set;
			}
			public PixivJsonData.Pagination pagination
			{
				get;set;
			}
			/// <summary>
			/// Search indexes this list by position; an index below count with no entry throws
			/// inside that iteration, and only that image is skipped.
			/// </summary>
			public System.Collections.Generic.List<Response> response
			{
				get;set;
			}
			public string status
			{
				get;set;
			}
		}
	}
}
