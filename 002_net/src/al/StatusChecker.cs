// TODO placeholder
namespace al { public class StatusChecker { public static bool elc() { throw new System.NotImplementedException(); } } }
