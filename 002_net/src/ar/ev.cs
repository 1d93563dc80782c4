namespace ar { public class ev : System.Windows.Forms.Form { } }
