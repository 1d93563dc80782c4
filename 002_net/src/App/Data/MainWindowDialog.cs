/*
 * A window that the attack-task window's OpenMainWindow shows as a dialog, constructed without
 * arguments. Nothing in the tree shows its contents, so it is a plain empty window.
 */
namespace App.Data { public class MainWindowDialog : System.Windows.Forms.Form { } }
