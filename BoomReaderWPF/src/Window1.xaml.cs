/*
 * Opens the main window for a logged-in user, passes that user to two child view models, and
 * defines the tree node that shows a parsed shipment.
 */
using BoomReaderWPF.Handlers;
using BoomReaderWPF.Handlers.Dao;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using BoomReaderWPF.View;

using Microsoft.Win32;
namespace BoomReaderWPF
{
    /// <summary>
    /// Interaction logic for Window1.xaml
    /// </summary>
    public partial class Window1 : Window
    {
        public Window1(User user)
        {
            // This must run before the user is passed on, because it creates the reloc and xmlL
            // controls whose DataContexts are then cast.
            this.InitializeComponent();
            ((RelocationMovelView)reloc.DataContext).Logged_User = user;
            ((XmlLoaderModelView)xmlL.DataContext).Logged_User = user;
        }

    }

    internal class ExplosiveTree 
    {
        public string Name { get; set; }
        public string Manufacture { get; set; }
        public object Data { get; set; }
        public ObservableCollection<ExplosiveTree> Children { get { return _children; } }

        /// <summary>
        /// Created once per node, so a binding keeps watching the same collection as children are
        /// added.
        /// </summary>
        private ObservableCollection<ExplosiveTree> _children = new ObservableCollection<ExplosiveTree>();
    }
}
