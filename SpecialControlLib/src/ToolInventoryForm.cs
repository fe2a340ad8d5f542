/*
 * Form whose constructor builds a layout holding one docked ToolInventory.
 */
using System.Windows.Forms;
namespace PRIRALIA.SpecialControlLib
{
    public partial class ToolInventoryForm : Form
    {
        public ToolInventoryForm()
        {
            InitializeComponent();
        }
    }
}
