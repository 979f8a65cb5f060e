namespace InternetBankLauncher
{
    partial class MainForm
    {
        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.browsersPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.SuspendLayout();
            // 
            // browsersPanel
            // 
            this.browsersPanel.AutoSize = true;
            this.browsersPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.browsersPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.browsersPanel.Name = "browsersPanel";
            this.browsersPanel.Padding = new System.Windows.Forms.Padding(12);
            // 
            // MainForm
            // 
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.browsersPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "LORLETIA Internet Bank";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.FlowLayoutPanel browsersPanel;
    }
}
