// Stand-in for Windows Explorer, which Fonty starts to show a font file in its folder. There is
// no Explorer here: it shows what it was asked to open, and adds it to explorer.log beside itself.
using System;
using System.Windows.Forms;

static class Program
{
	[STAThread]
	static void Main(string[] args)
	{
		string request = "explorer " + string.Join(" ", args);
		System.IO.File.AppendAllText(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "explorer.log"), request + Environment.NewLine);
		MessageBox.Show(request, "Explorer");
	}
}
