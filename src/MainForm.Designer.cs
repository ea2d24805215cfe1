namespace Facebook_Data_Viewer
{
    partial class MainForm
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
            this.openButton = new System.Windows.Forms.Button();
            this.chatList = new System.Windows.Forms.ListBox();
            this.messagesBox = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // openButton
            // 
            this.openButton.Location = new System.Drawing.Point(12, 12);
            this.openButton.Name = "openButton";
            this.openButton.Size = new System.Drawing.Size(200, 25);
            this.openButton.TabIndex = 0;
            this.openButton.Text = "Open data folder...";
            this.openButton.Click += new System.EventHandler(this.openButton_Click);
            // 
            // chatList
            // 
            this.chatList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.chatList.DisplayMember = "Title";
            this.chatList.Location = new System.Drawing.Point(12, 43);
            this.chatList.Name = "chatList";
            this.chatList.Size = new System.Drawing.Size(200, 407);
            this.chatList.TabIndex = 1;
            this.chatList.SelectedIndexChanged += new System.EventHandler(this.chatList_SelectedIndexChanged);
            // 
            // messagesBox
            // 
            this.messagesBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.messagesBox.Location = new System.Drawing.Point(218, 43);
            this.messagesBox.Multiline = true;
            this.messagesBox.Name = "messagesBox";
            this.messagesBox.ReadOnly = true;
            this.messagesBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.messagesBox.Size = new System.Drawing.Size(554, 407);
            this.messagesBox.TabIndex = 2;
            this.messagesBox.WordWrap = false;
            // 
            // MainForm
            // 
            this.ClientSize = new System.Drawing.Size(784, 462);
            this.Controls.Add(this.messagesBox);
            this.Controls.Add(this.chatList);
            this.Controls.Add(this.openButton);
            this.Name = "MainForm";
            this.Text = "Data Viewer";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button openButton;
        private System.Windows.Forms.ListBox chatList;
        private System.Windows.Forms.TextBox messagesBox;
    }
}
