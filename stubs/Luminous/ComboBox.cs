// Stand-in for Luminous.Windows.Forms (not served): its ComboBox, used as a plain WinForms one.
namespace Luminous.Windows.Forms
{
	public class ComboBox : System.Windows.Forms.ComboBox
	{
	}
}
