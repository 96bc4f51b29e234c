/*
 * Parses one shipment XML file into three things: the sender's text, a lookup of summary entries
 * by SID whose explosive IDs are found by producer name, and the nested units with their items as
 * trees. A unit with items takes its explosive ID from its first item and passes that ID up
 * through every ancestor.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Controls;
using BoomReaderWPF.Model;
using BoomReaderWPF.Handlers.Dao;
using BoomReaderWPF.Handlers;

namespace BoomReaderWPF
{
    class XmlReader
    {
        private XmlDocument _doc;
        private Dictionary<String, SummaryItem> _summaryItems;
        private ExplosiveDao _explDao;
        private List<Item> _topItems;


        public String Sender { get; private set; }
        public String Receaver { get; private set; }


        public List<Item> TopItems { get {

                return _topItems; 
            }
            private set
            {
            _topItems = value;
            
            }
        }
        public XmlReader(String path)
        {
            _doc = new XmlDocument();
            // With no resolver, external resources that the file references, such as DTDs, are not
            // fetched during loading.
            _doc.XmlResolver = null;
            _doc.Load(path);
            _summaryItems = new Dictionary<string, SummaryItem>();
            _explDao = new ExplosiveDao();
            _topItems = new List<Item>();
            

        }

        /// <summary>
        /// The summary must be parsed before the units, because each item looks up its SID in the
        /// summary dictionary.
        /// </summary>
        public void parseDocument()
        {
            parseSender();
            parseSummary();
            parseUnits();
        }

        private void parseSender()
        {
            XmlNode sender = _doc.DocumentElement.SelectSingleNode("/Shipment/Sender");
            String info = "";
            foreach (XmlNode node in sender.ChildNodes)
            {
                // Each child's text is followed by one space, so children "X" and "Y" give "X Y "
                // with a trailing space.
                info = info + node.InnerText + " ";
            }
            Sender = info;
        }

        private void parseUnits()
        {
            XmlNode units = _doc.DocumentElement.SelectSingleNode("/Shipment/Units");
            foreach(XmlNode unitNode in units.ChildNodes)
            {
                parseUnit(unitNode,null);
            }

        }

        private void parseUnit(XmlNode unit, Item parent)
        {
            Item it = new Item();
            it.Code = unit.Attributes.GetNamedItem("UID").InnerText;
            // int.Parse throws FormatException for text that is not a whole number, such as "2.5".
            // The parsed value is then widened to decimal.
            it.Quantity = int.Parse(unit.SelectSingleNode("ItemQuantity").InnerText);

            if(parent == null)
            {
                _topItems.Add(it);
            }
            else
            {
                it.ParentCode = parent.Code;
                it.Parent = parent;
                parent.Items.Add(it);
            }
            XmlNode items = unit.SelectSingleNode("Items");
            // A unit holds either items or nested units. Without an Items element it needs a Units
            // element, whose children are parsed with this unit as their parent.
            if(items == null)
            {
                XmlNode units = unit.SelectSingleNode("Units");
                foreach(XmlNode childUnit in units.ChildNodes)
                {
                    parseUnit(childUnit, it);
                }
            }
            else
            {
                foreach (XmlNode itm in items.ChildNodes)
                {
                    Item newItem = new Item();
                    newItem.ParentCode = it.Code;
                    newItem.Parent = it;
                    newItem.Code = itm.Attributes.GetNamedItem("UID").InnerText;

                    // An SID that is missing from the summary makes the dictionary throw
                    // KeyNotFoundException.
                    SummaryItem si = _summaryItems[itm.Attributes.GetNamedItem("SID").InnerText];
                    newItem.ExplosiveID = si.ExplosiveID;
                    
                    it.Items.Add(newItem);
                }

                // Ancestors end up with the ID from whichever unit was parsed last. For example, a
                // pallet with box B1 of explosive 5 followed by box B2 of explosive 7 ends with 7.
                if (it.Items.Count > 0)
                    setExploseveIDtoItem(it.Items[0]);
            }


        }

        /// <summary>
        /// Copies the child's explosive ID to its parent and recurses upward until it reaches an
        /// item with no parent.
        /// </summary>
        private void setExploseveIDtoItem(Item child)
        {
            if(child.Parent != null)
            {
                child.Parent.ExplosiveID = child.ExplosiveID;
                
                setExploseveIDtoItem(child.Parent);
            }
        }

        private void parseSummary()
        {
            XmlNode summaryItems = _doc.DocumentElement.SelectSingleNode("/Shipment/SummaryItems");
            foreach (XmlNode summaryItem in summaryItems.ChildNodes)
            {
                SummaryItem si = new SummaryItem();
                XmlNode code = summaryItem.SelectSingleNode("ProducerProductCode");
                if (code != null)
                    si.ProducerCode = code.InnerText;
                XmlNode pName = summaryItem.SelectSingleNode("ProducerProductName");
                if (pName != null)
                    si.ProducerName = pName.InnerText;

                si.PSN = summaryItem.Attributes.GetNamedItem("PSN").InnerText;

                si.SID = summaryItem.Attributes.GetNamedItem("SID").InnerText;


                si.ExplosiveID = _explDao.getByName(si.ProducerName).ID;
                // Dictionary.Add throws ArgumentException when two summary entries share an SID.
                _summaryItems.Add(
                    si.SID, si
                    );

            }
        }
    }
}
