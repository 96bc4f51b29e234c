/*
 * Drives shipment import. An XML file, dropped or chosen, is parsed by XmlReader into item trees,
 * which are wrapped as ExplosiveTree nodes for display while the sender text is shown. Picking a
 * source warehouse limits the destinations to those linked to it by actions. Saving flattens every
 * tree, stamps each item with the destination, inserts the items, and inserts one move per item
 * under the action that links source and destination.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Controls;
using BoomReaderWPF.Handlers;
using BoomReaderWPF.Handlers.Dao;
using BoomReaderWPF.Model;

namespace BoomReaderWPF
{
    class XmlLoaderModelView : INotifyPropertyChanged
    {
        /// <summary>
        /// True while the file-pick area is shown. Loading a file sets it to false, and a save sets
        /// it back to true.
        /// </summary>
        private bool _upperVisible;
        private ActionDao _actionDao = new ActionDao();
        private WarehousDao _warehouseDao = new WarehousDao();
        private ItemDao _itemDao = new ItemDao();
        private string _filePath;
        private XmlReader _xml;
        private int _SourceSelectedID; 
        private int _DestinationSelectedID;
        private string _SenderInfo;
        private string _ReceaverInfo;
        private string _ExplosiveInfo;
        private ObservableCollection<Warehouse> _SourceItems;
        private ObservableCollection<Warehouse> _DestinationItems;
        private ObservableCollection<ExplosiveTree> _Items;
        public ObservableCollection<Warehouse> SourceItems
        {
            get
            {
                return _SourceItems;
            }
            private set
            {
                _SourceItems = value;
                NotifyPropertyChanged();
            }
        }
        public ObservableCollection<Warehouse> DestinationItems
        {
            get
            {
                return _DestinationItems;
            }
            private set
            {
                _DestinationItems = value;
                NotifyPropertyChanged();
            }
        }

        public ObservableCollection<ExplosiveTree> Items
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

        /// <summary>
        /// Destinations are rebuilt before the change is announced, so listeners see the new source
        /// with its destination list already filled.
        /// </summary>
        public int SourceSelectedId
        {
            get
            {
                return _SourceSelectedID;
            }
            set
            {
                _SourceSelectedID = value;
                UpdateDestination(value);
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Must be set before any save, because every move records this user's Id. The main window
        /// sets it right after building its controls.
        /// </summary>
        public User Logged_User
        {
            get;
            set;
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

        public ICommand FileChoserCommand
        {
            get; set;
        }

        public ICommand DeleteButtonCommand
        {
            get; set;
        }

        public ICommand SaveDataCommand
        {
            get; set;
        }

        public ICommand CancelCommand
        {
            get; set;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ExplosiveInfo
        {
            get
            {
                return _ExplosiveInfo;
            }
            set
            {
                _ExplosiveInfo = value;
                NotifyPropertyChanged();
            }
        }

        public string SenderInfo
        {
            get
            {
                return _SenderInfo;
            }
            set
            {
                _SenderInfo = value;
                NotifyPropertyChanged();
            }
        }

        public string ReceaverInfo
        {
            get
            {
                return _ReceaverInfo;
            }
            private set
            {
                _ReceaverInfo = value;
                NotifyPropertyChanged();
            }
        }

        public bool UpperVisible
        {
            get { return _upperVisible; }
            set
            {
                _upperVisible = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// The destination list starts empty until a source is picked.
        /// </summary>
        public XmlLoaderModelView()
        {
            
            UpperVisible = true;
            FileChoserCommand = new RelayCommand(HandleFileChoser);
            DeleteButtonCommand = new RelayCommand(DeleteItem_Click);
            SaveDataCommand = new RelayCommand(SaveData);


            _SenderInfo = "";


            Items = new ObservableCollection<ExplosiveTree>();
            
            _SourceItems = new ObservableCollection<Warehouse>(_warehouseDao.getAllWarehouses());
            _DestinationItems = new ObservableCollection<Warehouse>();

        }

        /// <summary>
        /// Loads a path given directly, as from a drop, using the same steps as the dialog. The
        /// dialog's .xml filter does not apply here.
        /// </summary>
        public void HandleDrop(string file)
        {
             
            UpperVisible = false;
     
            _filePath = file;
            StartXMLParser();
        }

        public void HandleFileChoser(object obj)
        {

            OpenFileDialog open_Dialog = new Microsoft.Win32.OpenFileDialog();
            open_Dialog.DefaultExt = ".xml";
            open_Dialog.Filter = "XML Soubory |*.xml";
            bool? result = open_Dialog.ShowDialog();
            
            if (result == true)
            {

                
                _filePath = open_Dialog.FileName;
                UpperVisible = false;
                StartXMLParser();
            }
        }

        /// <summary>
        /// Fills the destinations with the warehouse at the far end of each action whose source is
        /// this ID, one warehouse per action. An ID with no actions leaves the list empty. The list
        /// is cleared and refilled in place, so the bound collection stays the same instance.
        /// </summary>
        private void UpdateDestination(int id)
        {
            DestinationItems.Clear();
            List<Action> actions = _actionDao.getActionsBySource(id);
            foreach (Action a in actions)
            {
                DestinationItems.Add(_warehouseDao.getByID(a.Destination_ID));

            }
        }

        /// <summary>
        /// Items are inserted first, and then one move per item refers to its code. The action is
        /// looked up from the current source and destination, and its ID ties together every move
        /// from this save. Afterwards the tree is cleared and the file-pick area is shown again.
        /// </summary>
        private void SaveData(object obj)
        {
            List<Item> items = CreateListItems();
            _itemDao.InsertBatch(items);

            Action action =
                _actionDao.getActionsBySourceAndDestinatio(SourceSelectedId, DestinationSelectedId);

            MoveDao moveDao = new MoveDao();
            moveDao.insertBatch(PrepareListMove(items, action.ID));
            Items.Clear();
            UpperVisible = true;

        }

        /// <summary>
        /// Builds one move per item. Each move has the same action ID and the logged-in user's Id,
        /// and reads the current time separately.
        /// </summary>
        private List<Move> PrepareListMove(List<Item> items, int action)
        {
            List<Move> list = new List<Move>();
            foreach (Item item in items)
            {
                Move move = new Move
                {
                    Action_ID = action,
                    ItemCode = item.Code,
                    User_ID = Logged_User.Id,
                    Date = DateTime.Now,
                   

                };
                list.Add(move);
            }
            return list;
        }

        /// <summary>
        /// Flattens each top-level tree so that descendants come before their parent, then sets
        /// every item's warehouse to the chosen destination. For a top item T with children A
        /// (holding a1 and a2) and B, the list is a1, a2, A, B, T.
        /// </summary>
        private List<Item> CreateListItems()
        {
            List<Item> list = new List<Item>();

            foreach (ExplosiveTree item in _Items)
            {
                Item it = item.Data as Item;
                list.AddRange(getChildren(it.Items));
                list.Add(it);
            }

            foreach (Item it in list)
            {
                it.Warehouse_ID = DestinationSelectedId;
            }

            return list;
        }

        /// <summary>
        /// Returns the given items together with all their descendants, deepest levels first. Each
        /// item's subtree is gathered before the items themselves are appended, and an empty list
        /// gives an empty result.
        /// </summary>
        private List<Item> getChildren(List<Item> items)
        {
            List<Item> list = new List<Item>();
            foreach (Item it in items)
            {
                if (it.Items.Count > 0)
                {
                    list.AddRange(getChildren(it.Items));
                }
            }

            list.AddRange(items);

            return list;
        }

        /// <summary>
        /// The command parameter is cast to the clicked row's StackPanel. The text of each
        /// TextBlock in it is taken as an item code, and every node with that code is removed.
        /// </summary>
        private void DeleteItem_Click(object sender)
        {

            StackPanel parent = (StackPanel)sender;
            foreach (var item in parent.Children)
            {
                if(item is TextBlock)
                {
                    
                    
                    ExplosiveTree explosive = findItem((item as TextBlock).Text);
                    Items.Remove(explosive);
                }
            }
        }

        /// <summary>
        /// Walks the top-level nodes and all their descendants and removes each node whose name
        /// equals the code. It returns null in every case, so all removal happens during the walk
        /// itself.
        /// </summary>
        private ExplosiveTree findItem(String Code)
        {
            for (int i = 0;i < _Items.Count; i++)
            {
                ExplosiveTree expl = _Items[i];
                if (expl.Name.Equals(Code)) { 
                    // Removing during the index loop shifts later nodes down, so the index steps
                    // back to check the node after a match.
                    _Items.Remove(expl);
                    i--;
                }
                // Children are searched even under a node that was just removed, so matches there
                // also leave their parent's item list.
                findIteminChild(expl.Children, Code);
            }
            return null;
        }

        private ExplosiveTree findIteminChild(ICollection<ExplosiveTree> children, String Code)
        {
            
            for (int i = 0; i < children.Count; i++)
            {
                ExplosiveTree item = children.ElementAt(i);
                if (item.Name.Equals(Code)) {
                    // The item leaves its parent's Items too, since the saved list is built from
                    // them.
                    children.Remove(item);
                    (item.Data as Item).Parent.Items.Remove(item.Data as Item);
                    i--;
                }
                findIteminChild(item.Children, Code);
            }
            return null;
        }

        private void StartXMLParser()
        {
            // The file is loaded in the reader's constructor and then parsed, so a missing or
            // malformed file throws from here.
            _xml = new XmlReader(_filePath);
            _xml.parseDocument();

            // New trees are appended to Items without clearing it, so nodes from an earlier
            // unsaved load stay in the list.
            CreateListExplosive(_xml.TopItems);
            SenderInfo = _xml.Sender;

        }

        private void CreateListExplosive(List<Item> topItems)
        {
           foreach(Item topItem in topItems)
            {
                Items.Add(CreateChildExplosiveTree(topItem));
            }
        }

        /// <summary>
        /// Mirrors the item tree with one node per item. Each node is named by its item's code and
        /// keeps the item in Data; Manufacture is left unset.
        /// </summary>
        private ExplosiveTree CreateChildExplosiveTree(Item item)
        {
            ExplosiveTree explosive = new ExplosiveTree
            {
                Data = item,
                Name = item.Code
        };

            foreach (Item it in item.Items)
            {
                explosive.Children.Add(CreateChildExplosiveTree(it));
            }

            return explosive;
        }

 
        private void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] String propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
