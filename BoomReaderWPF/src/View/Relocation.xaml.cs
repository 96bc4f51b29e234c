using System.Windows.Controls;

namespace BoomReaderWPF.View
{
    /// <summary>
    /// Interaction logic for Relocation.xaml: the relocation tab, backed by a RelocationMovelView.
    /// </summary>
    public partial class Relocation : UserControl
    {
        public Relocation()
        {
            InitializeComponent();
            DataContext = new RelocationMovelView();
        }
    }
}
