/*
 * Drives the stock viewer tab. The control sets a fresh view model as its DataContext, and the
 * view model loads every warehouse when it is created. Choosing a warehouse ID reloads the item
 * grid from the item DAO, choosing a grid row reloads that row's moves by item code, and the print
 * command sends the grid's codes and explosive names to the printer. Each list is replaced by a
 * new collection and then announced through PropertyChanged, so bindings pick up the new instance.
 */
using BoomReaderWPF.Handlers;
using BoomReaderWPF.Handlers.Dao;
using BoomReaderWPF.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BoomReaderWPF
{
    /// <summary>
    /// Interaction logic for WarehouseViewer.xaml: the stock viewer tab.
    /// </summary>
    public partial class WarehouseViewer : UserControl
    {
        public WarehouseViewer()
        {
            InitializeComponent();
            // Each control gets its own view model, so two viewer tabs keep separate selections.
            DataContext = new WarehouseViewerVievModel();
        }
    }

    class WarehouseViewerVievModel : INotifyPropertyChanged
    {
        private WarehousDao _warehouseDao = new WarehousDao();
        private ItemDao _itemDao = new ItemDao();
        private MoveDao _moveDao = new MoveDao();

        public ICommand PrintComand { get; set; }


        public event PropertyChangedEventHandler PropertyChanged;

        private int _StoragesSelectedId;
        /// <summary>
        /// The grid is reloaded before the change is announced, so TableItems already holds that
        /// warehouse's rows when this notice fires. There is no equality check, so setting the same
        /// ID reloads the grid again.
        /// </summary>
        public int StoragesSelectedId
        {
            get
            {
                return _StoragesSelectedId;
            }
            set
            {
                _StoragesSelectedId = value;
                populateItemDataGrid();
                NotifyPropertyChanged();
            }
        }

        private TableItem _SelectedTableItem;
        public TableItem SelectedTableItem
        {
            get
            {
                return _SelectedTableItem;
            }
            set
            {
                _SelectedTableItem = value;
                // A selection change that clears the grid can set this to null, and
                // populateMovesTable then empties the moves.
                populateMovesTable();
                NotifyPropertyChanged();
            }
        }

        private void populateMovesTable()
        {
            // A null selection gives an empty collection instead of a DAO call with no code.
            Moves = _SelectedTableItem == null ? new ObservableCollection<MoveTable>() : new ObservableCollection<MoveTable>(_moveDao.GetTableMovesByCode(_SelectedTableItem.Code));
        }

        private void populateItemDataGrid()
        {
            // Each call builds a new collection, so the old rows are dropped rather than merged.
            TableItems = new ObservableCollection<TableItem>(_itemDao.GetTableItemsByWarehouse(_StoragesSelectedId));
        }

        private ObservableCollection<Warehouse> _Storages;
        public ObservableCollection<Warehouse> Storages
        {
            get
            {
                return _Storages;
            }
            private set
            {
                _Storages = value;
                NotifyPropertyChanged();
            }
        }

        private ObservableCollection<MoveTable> _Moves;
        public ObservableCollection<MoveTable> Moves
        {
            get
            {
                return _Moves;
            }
            private set
            {
                _Moves = value;
                NotifyPropertyChanged();
            }
        }

        private ObservableCollection<Item> _Items;
        public ObservableCollection<Item> Items
        {
            get
            {
                return _Items;
            }
            private set
            {
                _Items = value;
                NotifyPropertyChanged();
            }
        }

        private ObservableCollection<TableItem> _TableItems;
        public ObservableCollection<TableItem> TableItems
        {
            get
            {
                return _TableItems;
            }
            set
            {
                _TableItems = value;
                NotifyPropertyChanged();
            }
        }


        /// <summary>
        /// The backing fields are set directly, so no change events fire while the view model is
        /// being built. Bindings read these values once the DataContext is attached.
        /// </summary>
        public WarehouseViewerVievModel()
        {
            _Items = new ObservableCollection<Item>();
            _Moves = new ObservableCollection<MoveTable>();
            _TableItems = new ObservableCollection<TableItem>();
            _Storages = new ObservableCollection<Warehouse>(
                _warehouseDao.getAllWarehouses());
            PrintComand = new RelayCommand(printer_Click);
        }

        private void printer_Click(object sender)
        {
            List<Tuple<string, string, string>> list = new List<Tuple<string, string, string>>();
           
            // TableItems stays empty until a store is selected.
            foreach (TableItem item in TableItems)
            {
                // Each row holds the item's code, the explosive name and today's date, written as
                // a two-digit day, a month with no leading zero and a four-digit year.
                list.Add(new Tuple<string, string, string>(item.Code, item.ExplosiveName, DateTime.Now.ToString("dd.M.yyyy")));
            }
            PrintDialog printDialog = new PrintDialog();
            // ShowDialog returns a nullable bool, and printing happens only when it is true.
            if (printDialog.ShowDialog() == true)
            {
                // The Printer receives the row count, the dialog's printable width and height, and
                // the rows, and is then passed to PrintDocument under a fixed job title.
                Printer printer = new Printer(list.Count,new Size(printDialog.PrintableAreaWidth,printDialog.PrintableAreaHeight),list);
                printDialog.PrintDocument(printer, "Skladový výstup");

            }
        }

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so each setter raises the event
        /// for itself.
        /// </summary>
        private void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] String propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
