using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PixivImageSearchAPI
{
	public partial class PixivImageSearchAPI
	{
		private IContainer components = null;

		private Label label4;
		private NumericUpDown numericUpDown_count;
		private TextBox textBox_pass;
		private TextBox textBox_id;
		private Label label3;
		private Label label2;
		private Label label1;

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
