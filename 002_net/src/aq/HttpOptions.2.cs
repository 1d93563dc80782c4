// TODO placeholder
namespace aq { public partial class HttpOptions { public static object ero() { throw new System.NotImplementedException(); } public static object erp() { throw new System.NotImplementedException(); } } }
