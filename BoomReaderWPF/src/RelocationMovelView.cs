/*
 * Backs the relocation screen's bindings. Choosing a source refills the destinations from the
 * actions that leave it, and each scanned code is decoded and its stored item appended to Items.
 * Relocating rewrites the items' warehouse and parent, then records one move per item under the
 * action that joins source and destination. Info carries the reason a scan was rejected, and
 * PropertyChanged tells the bindings about each change to the selections, the code and the
 * message.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using BoomReaderWPF.Handlers;
using BoomReaderWPF.Handlers.Dao;
using BoomReaderWPF.Model;

namespace BoomReaderWPF
{
    /// <summary>
    /// Backs the relocation tab: scanned codes add their stored items to a list, which is moved
    /// from the source to the destination with one move each.
    /// </summary>
    class RelocationMovelView : INotifyPropertyChanged
    {
        private ActionDao _actionDao = new ActionDao();
        private WarehousDao _warehouseDao = new WarehousDao();
        private ItemDao _itemDao = new ItemDao();
        private MoveDao _moveDao = new MoveDao();
        private int _SourceSelectedID;
        private int _DestinationSelectedID;
        private string _Code;
        private string _Info;

        public ObservableCollection<Warehouse> SourceItems { get; private set; }
        public ObservableCollection<Warehouse> DestinationItems { get; private set; }
        public ObservableCollection<Item> Items { get; private set; }

        public int SourceSelectedId
        {
            get
            {
                return _SourceSelectedID;
            }
            set
            {
                // DestinationSelectedId is not reset here, so it keeps its earlier value until the
                // view sets a new one.
                _SourceSelectedID = value;
                // As on the import tab, the destinations are the stores that have an action from
                // this source.
                DestinationItems.Clear();
                foreach (Action a in _actionDao.getActionsBySource(value))
                {
                    DestinationItems.Add(_warehouseDao.getByID(a.Destination_ID));
                }
                NotifyPropertyChanged();
            }
        }

        public int DestinationSelectedId
        {
            get
            {
                return _DestinationSelectedID;
            }
            set
            {
                _DestinationSelectedID = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// The scanned code, as the reader types it into the code box.
        /// </summary>
        public string Code
        {
            get
            {
                return _Code;
            }
            set
            {
                _Code = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Says why the last code added nothing.
        /// </summary>
        public string Info
        {
            get
            {
                return _Info;
            }
            private set
            {
                _Info = value;
                NotifyPropertyChanged();
            }
        }

        public User Logged_User
        {
            get;
            set;
        }

        public ICommand AddCodeCommand
        {
            get; set;
        }

        public ICommand RelocateCommand
        {
            get; set;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public RelocationMovelView()
        {
            AddCodeCommand = new RelayCommand(AddCode);
            RelocateCommand = new RelayCommand(Relocate);
            Items = new ObservableCollection<Item>();
            // The sources are read once, when the view model is built, so constructing it already
            // needs the database.
            SourceItems = new ObservableCollection<Warehouse>(_warehouseDao.getAllWarehouses());
            DestinationItems = new ObservableCollection<Warehouse>();
        }

        private void AddCode(object obj)
        {
            if (string.IsNullOrEmpty(Code))
            {
                Info = "Zadejte kód.";
                return;
            }
            // A null result means the text could not be parsed into fields.
            QrCode qrCode = QrCodeDecoder.decodeQr(Code);
            if (qrCode == null)
            {
                Info = "Kód " + Code + " nelze přečíst.";
                return;
            }
            // Only the decoded Uid is looked up; in the relocation test, the code ]d225XP1@ leads
            // to item P1.
            Item item = _itemDao.GetItemByCode(qrCode.Uid);
            if (item == null)
            {
                Info = "Položka " + qrCode.Uid + " není uložena.";
                return;
            }
            Items.Add(item);
            // Info and Code are cleared only on success, so a rejected code stays in the box
            // beside its message.
            Info = "";
            Code = "";
        }

        /// <summary>
        /// An item whose parent is not listed too is taken out of that parent, which
        /// ItemDao.UpdatePosition then detaches.
        /// </summary>
        private void Relocate(object obj)
        {
            // The loop works on a copy of the list, but clearing ParentCode changes the shared
            // Item objects, which Items still holds.
            List<Item> items = Items.ToList();
            foreach (Item item in items)
            {
                // Example: with P1 and P2a listed, P2a's parent P2 is not, so P2a loses its
                // parent, while P1 has none to lose. P1's child P1a is not listed and is left in
                // place.
                if (!items.Any(i => i.Code.Equals(item.ParentCode)))
                {
                    item.ParentCode = null;
                }
            }
            // Positions are written before the moves, using the cleared parents and
            // DestinationSelectedId.
            _itemDao.UpdatePosition(items, DestinationSelectedId);

            // The action is found from the two selected ids, and Logged_User must be set as well,
            // because every move carries its Id.
            Action action = _actionDao.getActionsBySourceAndDestinatio(SourceSelectedId, DestinationSelectedId);
            // DateTime.Now is read once per move, so the moves of one relocation may differ by a
            // fraction of a second.
            _moveDao.insertBatch(items.Select(i => new Move
            {
                Action_ID = action.ID,
                ItemCode = i.Code,
                User_ID = Logged_User.Id,
                Date = DateTime.Now
            }).ToList());
            // The list empties only after both writes, so an exception from either leaves it in
            // place for another try.
            Items.Clear();
        }

        /// <summary>
        /// CallerMemberName fills propertyName with the calling setter's property, such as Code.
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
