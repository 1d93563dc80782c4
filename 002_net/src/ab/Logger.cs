// TODO placeholder
namespace ab { public class Logger { public static void dqi(object v) { throw new System.NotImplementedException(); } } }
