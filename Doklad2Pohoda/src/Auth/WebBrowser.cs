/*
 * Watches each completed navigation for the OAuth callback address. When it arrives, the code from
 * the query string is stored in the thread's data slots, the page is blanked, the authentication
 * cache is cleared and Authorized is raised.
 */
using System;
using System.Threading;
using System.Web;
using System.Windows.Forms;

namespace Doklad2Pohoda.Auth
{
    internal class WebBrowser : System.Windows.Forms.WebBrowser
    {
        public event EventHandler Authorized;

        /// <summary>
        /// Navigations to any URL that does not contain the callback address get normal handling
        /// and raise no event.
        /// </summary>
        protected override void OnNavigated(WebBrowserNavigatedEventArgs e)
        {
            if (e.Url.AbsoluteUri.IndexOf(@"https://app.invoice-sync.example/oauth2/callback") == -1)
            {
                base.OnNavigated(e);
                return;
            }

            // For example, a query of "?code=abc" gives code "abc" and success true.
            var query = HttpUtility.ParseQueryString(e.Url.Query);
            var code = query.Get("code");
            // Code is null when the callback has no code parameter, as when access is denied;
            // login then counts as failed.
            Thread.SetData(Thread.GetNamedDataSlot("Code"), code);
            Thread.SetData(Thread.GetNamedDataSlot("IsLoginSuccessfull"), code != null);
            Url = new Uri("about:blank");
            ((dynamic)this.Document)?.ExecCommand("ClearAuthenticationCache", false, null);
            Authorized?.Invoke(this, new EventArgs());
        }
    }
}
