/*
 * Hosts an empty form whose constructor runs only the designer layout.
 */
using System.Windows.Forms;

namespace ELLARIO.Fonty
{
    public partial class UpdateDownloader : Form
    {
        public UpdateDownloader()
        {
            InitializeComponent();
        }
    }
}
