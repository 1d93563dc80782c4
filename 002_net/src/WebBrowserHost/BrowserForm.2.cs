/*
 * The part of BrowserForm missing from the first commit: InitializeForm, which the constructor
 * calls between Bootstrapper.gpg() and InitializeComponent, as the other constructors of the
 * "gpg, then X(this)" family do (InitializeOutput, Initialize, dgr...).
 */
using System.Runtime.CompilerServices;

namespace WebBrowserHost
{
    public partial class BrowserForm
    {
        /// <summary>
        /// Gives the new form the start value of its fields before InitializeComponent fills them:
        /// no component container, as the declaration of components says.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InitializeForm(BrowserForm form)
        {
            form.components = null;
        }
    }
}
