namespace RevitToDWG
{
    partial class ConfigExpImp
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigExpImp));
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.listBox2 = new System.Windows.Forms.ListBox();
            this.richTextBox1 = new System.Windows.Forms.RichTextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.butSelDir = new System.Windows.Forms.Button();
            this.butExp = new System.Windows.Forms.Button();
            this.butImp = new System.Windows.Forms.Button();
            this.butEnd = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.butDelCfg = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.textNewConfName = new System.Windows.Forms.TextBox();
            this.butRename = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label5 = new System.Windows.Forms.Label();
            this.textCurConfig = new System.Windows.Forms.TextBox();
            this.butConfDirNew = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // listBox1
            // 
            this.listBox1.FormattingEnabled = true;
            resources.ApplyResources(this.listBox1, "listBox1");
            this.listBox1.Name = "listBox1";
            this.listBox1.Sorted = true;
            this.listBox1.SelectedIndexChanged += new System.EventHandler(this.listBox1_SelectedIndexChanged);
            // 
            // listBox2
            // 
            this.listBox2.FormattingEnabled = true;
            resources.ApplyResources(this.listBox2, "listBox2");
            this.listBox2.Name = "listBox2";
            this.listBox2.Sorted = true;
            this.listBox2.SelectedIndexChanged += new System.EventHandler(this.listBox2_SelectedIndexChanged);
            // 
            // richTextBox1
            // 
            resources.ApplyResources(this.richTextBox1, "richTextBox1");
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.ReadOnly = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // butSelDir
            // 
            resources.ApplyResources(this.butSelDir, "butSelDir");
            this.butSelDir.Name = "butSelDir";
            this.butSelDir.UseVisualStyleBackColor = true;
            this.butSelDir.Click += new System.EventHandler(this.butSelDir_Click);
            // 
            // butExp
            // 
            resources.ApplyResources(this.butExp, "butExp");
            this.butExp.Name = "butExp";
            this.butExp.UseVisualStyleBackColor = true;
            this.butExp.Click += new System.EventHandler(this.butExp_Click);
            // 
            // butImp
            // 
            resources.ApplyResources(this.butImp, "butImp");
            this.butImp.Name = "butImp";
            this.butImp.UseVisualStyleBackColor = true;
            this.butImp.Click += new System.EventHandler(this.butImp_Click);
            // 
            // butEnd
            // 
            resources.ApplyResources(this.butEnd, "butEnd");
            this.butEnd.Name = "butEnd";
            this.butEnd.UseVisualStyleBackColor = true;
            this.butEnd.Click += new System.EventHandler(this.butEnd_Click);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // butDelCfg
            // 
            resources.ApplyResources(this.butDelCfg, "butDelCfg");
            this.butDelCfg.Name = "butDelCfg";
            this.butDelCfg.UseVisualStyleBackColor = true;
            this.butDelCfg.Click += new System.EventHandler(this.butDelConfig_Click);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // textNewConfName
            // 
            resources.ApplyResources(this.textNewConfName, "textNewConfName");
            this.textNewConfName.Name = "textNewConfName";
            this.textNewConfName.TextChanged += new System.EventHandler(this.textNewConfName_TextChanged);
            // 
            // butRename
            // 
            resources.ApplyResources(this.butRename, "butRename");
            this.butRename.Name = "butRename";
            this.butRename.UseVisualStyleBackColor = true;
            this.butRename.Click += new System.EventHandler(this.butRename_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.butDelCfg);
            this.groupBox1.Controls.Add(this.butRename);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.textNewConfName);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // textCurConfig
            // 
            resources.ApplyResources(this.textCurConfig, "textCurConfig");
            this.textCurConfig.Name = "textCurConfig";
            // 
            // butConfDirNew
            // 
            resources.ApplyResources(this.butConfDirNew, "butConfDirNew");
            this.butConfDirNew.Name = "butConfDirNew";
            this.butConfDirNew.UseVisualStyleBackColor = true;
            this.butConfDirNew.Click += new System.EventHandler(this.butConfDirNew_Click);
            // 
            // ConfigExpImp
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.butConfDirNew);
            this.Controls.Add(this.textCurConfig);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.butEnd);
            this.Controls.Add(this.butImp);
            this.Controls.Add(this.butExp);
            this.Controls.Add(this.butSelDir);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.richTextBox1);
            this.Controls.Add(this.listBox2);
            this.Controls.Add(this.listBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "ConfigExpImp";
            this.Load += new System.EventHandler(this.ConfigExpImp_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ListBox listBox1;
        private System.Windows.Forms.ListBox listBox2;
        private System.Windows.Forms.RichTextBox richTextBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button butSelDir;
        private System.Windows.Forms.Button butExp;
        private System.Windows.Forms.Button butImp;
        private System.Windows.Forms.Button butEnd;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button butDelCfg;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox textNewConfName;
        private System.Windows.Forms.Button butRename;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox textCurConfig;
        private System.Windows.Forms.Button butConfDirNew;
    }
}
