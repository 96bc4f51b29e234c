/*
 * Hosts the shipment import view and passes files dropped on it to its XmlLoaderModelView.
 */
using System.Windows;
using System.Windows.Controls;

namespace BoomReaderWPF.View
{
    /// <summary>
    /// Interaction logic for XMLLoader.xaml: the import tab, backed by an XmlLoaderModelView.
    /// </summary>
    public partial class XMLLoader : UserControl
    {
        public XMLLoader()
        {
            InitializeComponent();
            DataContext = new XmlLoaderModelView();
        }

        private void Drop_Handler(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                // Only the first dropped file is passed on, and a drop that holds no files is
                // ignored.
                string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
                ((XmlLoaderModelView)DataContext).HandleDrop(files[0]);
            }
        }
    }
}
