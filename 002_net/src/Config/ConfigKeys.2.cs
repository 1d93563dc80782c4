// TODO placeholder
namespace Config { public partial class ConfigKeys { public static void duh() { throw new System.NotImplementedException(); } } }
