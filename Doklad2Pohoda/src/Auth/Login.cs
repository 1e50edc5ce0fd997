/*
 * Shows a modal dialog that hosts the project's own browser control and opens the authorization
 * page. Before navigating, it resets two named data slots on the calling thread to "failed" and an
 * empty code. The browser fills these slots when it reaches the callback and then raises
 * Authorized, which closes the dialog. Callers should read the slots on the same thread after
 * Authenticate returns.
 */
namespace Doklad2Pohoda.Auth
{
    using IdokladSdk.Clients.Auth;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Threading;
    using System.Windows.Forms;

    public class Login : Form
    {
        private IContainer components;

        private WebBrowser WebBrowser { get; }

        /// <summary>
        ///     Initializes a new instance of the <see cref="Login"/> class.
        /// </summary>
        public Login()
        {
            // This resolves to Doklad2Pohoda.Auth.WebBrowser, which takes precedence over the
            // System.Windows.Forms type, so the Authorized event is available.
            WebBrowser = new WebBrowser { Dock = DockStyle.Fill };
            Controls.Add(WebBrowser);
            WebBrowser.Authorized += Authorized;
            WebBrowser.DocumentCompleted += WebBrowser_DocumentCompleted;
            InitializeComponent();
        }

        public void Authenticate()
        {
            // The reset makes a dialog closed by the user, without reaching the callback, read as
            // failed with an empty code.
            Thread.SetData(Thread.GetNamedDataSlot("IsLoginSuccessfull"), false);
            Thread.SetData(Thread.GetNamedDataSlot("Code"), "");

            var authUrl = AuthorizationCodeAuth.GetClientAuthenticationUrl("YOUR_CLIENT_ID", "https://app.invoice-sync.example/oauth2/callback", null);

            WebBrowser.Navigate(authUrl);
            // ShowDialog blocks until Close is called from Authorized or the user closes the
            // window.
            ShowDialog();
        }

        private void Authorized(object sender, EventArgs e)
        {
            Close();
        }

        private void WebBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            WebBrowser.Size = new Size(600, 600);

            // This form, not ActiveForm, which is null while another application has focus.
            Size = new Size(600, 600);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                // InitializeComponent always sets components, so this cleanup runs on every
                // disposing call.
                this.WebBrowser.Url = new Uri("about:blank");
                this.WebBrowser.Authorized -= Authorized;
                this.WebBrowser.DocumentCompleted -= WebBrowser_DocumentCompleted;
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Text = "Přihlášení do iDokladu";
        }
    }
}
