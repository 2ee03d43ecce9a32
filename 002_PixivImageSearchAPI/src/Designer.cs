using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PixivImageSearchAPI
{
	public partial class PixivImageSearchAPI
	{
		/// <summary>
		/// DataContractJsonSerializer maps these public properties by name to the JSON keys of the
		/// search reply, so the names must stay exactly as the keys are spelled.
		/// </summary>
		public class PixivJsonData
		{
			public class Pagination
			{
				public int current
				{
					get;set;
				}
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
				/// they still match the JSON keys.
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
				/// Members typed as object accept whatever JSON value arrives, because their shape
				/// is never read.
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
			/// Used as the loop bound for downloads. It must not exceed response.Count, or the
			/// extra iterations throw and are skipped.
			/// </summary>
			public int count
			{
				get;set;
			}
			public PixivJsonData.Pagination pagination
			{
				get;set;
			}
			public System.Collections.Generic.List<Response> response
			{
				get;set;
			}
			public string status
			{
				get;set;
			}
		}

		private IContainer components = null;

		private Label label4;
		private NumericUpDown numericUpDown_count;
		private TextBox textBox_pass;
		private TextBox textBox_id;
		private Label label3;
		private Label label2;
		private Label label1;
	}
}

namespace PixivImageSearchAPI
{
	partial class PixivImageSearchAPI
	{
		/// <summary> 
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		/// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
		protected override void Dispose(bool disposing)
		{
			// components is only created when the designer adds non-visual components. Otherwise
			// it stays null.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region コンポーネント デザイナーで生成されたコード

		/// <summary> 
		/// デザイナー サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディターで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PixivImageSearchAPI));
			this.label4 = new System.Windows.Forms.Label();
			this.numericUpDown_count = new System.Windows.Forms.NumericUpDown();
			this.textBox_pass = new System.Windows.Forms.TextBox();
			this.textBox_id = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown_count)).BeginInit();
			this.SuspendLayout();
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// numericUpDown_count
			// 
			this.numericUpDown_count.Increment = new decimal(new int[] { 50, 0, 0, 0});
			resources.ApplyResources(this.numericUpDown_count, "numericUpDown_count");
			this.numericUpDown_count.Maximum = new decimal(new int[] { 200, 0, 0, 0});
			this.numericUpDown_count.Minimum = new decimal(new int[] { 20, 0, 0, 0});
			this.numericUpDown_count.Name = "numericUpDown_count";
			this.numericUpDown_count.Value = new decimal(new int[] { 100, 0, 0, 0});
			// 
			// textBox_pass
			// 
			resources.ApplyResources(this.textBox_pass, "textBox_pass");
			this.textBox_pass.Name = "textBox_pass";
			this.textBox_pass.UseSystemPasswordChar = true;
			// 
			// textBox_id
			// 
			resources.ApplyResources(this.textBox_id, "textBox_id");
			this.textBox_id.Name = "textBox_id";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.ForeColor = System.Drawing.Color.Red;
			this.label1.Name = "label1";
			// 
			// PixivImageSearchAPI
			// 
			this.Controls.Add(this.textBox_pass);
			this.Controls.Add(this.textBox_id);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.numericUpDown_count);
			this.Controls.Add(this.label4);
			resources.ApplyResources(this, "$this");
			this.Name = "PixivImageSearchAPI";
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown_count)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
