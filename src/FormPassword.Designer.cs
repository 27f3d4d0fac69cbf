namespace WindowsForms
{
    partial class FormPassword
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormPassword));
            this.btnPassWordCancel = new System.Windows.Forms.Button();
            this.btnPassWordOK = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.tbPassWord = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // btnPassWordCancel
            // 
            resources.ApplyResources(this.btnPassWordCancel, "btnPassWordCancel");
            this.btnPassWordCancel.Name = "btnPassWordCancel";
            this.btnPassWordCancel.UseVisualStyleBackColor = true;
            this.btnPassWordCancel.Click += new System.EventHandler(this.btnPassWordCancel_Click);
            // 
            // btnPassWordOK
            // 
            resources.ApplyResources(this.btnPassWordOK, "btnPassWordOK");
            this.btnPassWordOK.Name = "btnPassWordOK";
            this.btnPassWordOK.UseVisualStyleBackColor = true;
            this.btnPassWordOK.Click += new System.EventHandler(this.btnPassWordOK_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // tbPassWord
            // 
            this.tbPassWord.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.tbPassWord, "tbPassWord");
            this.tbPassWord.Name = "tbPassWord";
            this.tbPassWord.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tbPassWord_KeyDown);
            this.tbPassWord.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tbPassWord_KeyPress);
            // 
            // FormPassword
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnPassWordCancel);
            this.Controls.Add(this.btnPassWordOK);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.tbPassWord);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormPassword";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();

        }


        #endregion

        private System.Windows.Forms.Button btnPassWordCancel;
        private System.Windows.Forms.Button btnPassWordOK;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox tbPassWord;
    }
}
