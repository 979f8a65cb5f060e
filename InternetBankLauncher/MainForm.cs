/*
 * Shows one button per browser, each carrying its Browser in Tag. A click opens the bank in that
 * browser, saves the choice and closes the form.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace InternetBankLauncher
{
    // Выбор браузера, в котором открывается Интернет-банк
    partial class MainForm : Form
    {
        public MainForm(List<Browser> browsers)
        {
            InitializeComponent();
            foreach (Browser browser in browsers)
            {
                Button button = new Button();
                button.AutoSize = true;
                button.Text = browser.Name;
                button.Tag = browser;
                button.Click += browserButton_Click;
                browsersPanel.Controls.Add(button);
            }
        }

        private void browserButton_Click(object sender, EventArgs e)
        {
            Browser browser = (Browser)((Button)sender).Tag;
            // The choice is saved and the form closed only when the browser started; after a
            // failure the form stays open so another browser can be tried.
            if (!InternetBank.Open(browser))
                return;
            BrowserRegistry.SetInternetBankBrowser(browser.Name);
            Close();
        }
    }
}
