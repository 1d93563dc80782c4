// TODO placeholder
namespace aa { public class AppActions { public static void dos() { throw new System.NotImplementedException(); } public static void dou() { throw new System.NotImplementedException(); } public static void dov(object v) { throw new System.NotImplementedException(); } } }
