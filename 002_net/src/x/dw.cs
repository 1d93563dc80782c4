namespace x { public class dw : System.Windows.Forms.Form { } }
