/*
 * A plain empty window that the attack-task window's OpenMainWindow shows as a dialog.
 */
namespace App.Data { public class MainWindowDialog : System.Windows.Forms.Form { } }
