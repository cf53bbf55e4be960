using System.Windows.Forms;

namespace PACManager
{
	internal class PACManagerDialog : Form
	{
	}
}
