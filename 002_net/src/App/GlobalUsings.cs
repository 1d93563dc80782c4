// The forms and the remoting client call MainForm's static wrappers unqualified.
global using static App.MainForm;
global using net.zaltaro.common;
