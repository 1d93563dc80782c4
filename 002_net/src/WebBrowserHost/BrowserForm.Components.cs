/*
 * BrowserForm's component container: InitializeForm, which the constructor calls between
 * Bootstrapper.EnsureStarted() and InitializeComponent.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace WebBrowserHost
{
    public partial class BrowserForm
    {
        /// <summary>
        /// Gives the new form its component container before InitializeComponent fills the form;
        /// Dispose disposes it with the form.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InitializeForm(BrowserForm form)
        {
            form.components = new Container();
        }
    }
}
