// TODO placeholder
namespace Progress { public partial class ConnectionInfo { public void frf() { throw new System.NotImplementedException(); } } }
