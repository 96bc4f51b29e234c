/*
 * Carries one entry of a shipment's summary list: the explosive it maps to, its PSN and SID, the
 * producer code and name, the production date kept as raw text, and a unit of measure. The
 * shipment reader keys these entries by SID and copies ExplosiveID onto each item that names that
 * SID.
 */
using System;

namespace BoomReaderWPF
{
    class SummaryItem
    {
        private int _explosiveID;

        public int ExplosiveID
        {
            get
            {
                return _explosiveID;
            }
            set
            {
                _explosiveID = value;
            }
        }

        private String _psn;

        public String PSN
        {
            get
            {
                return _psn;
            }
            set
            {
                _psn = value;
            }
        }
        private String _sid;

        public String SID
        {
            get
            {
                return _sid;
            }
            set
            {
                _sid = value;
            }
        }
        private String _producerCode;

        public String ProducerCode
        {
            get
            {
                return _producerCode;
            }
            set
            {
                _producerCode = value;
            }
        }
        private String _producerName;

        public String ProducerName
        {
            get
            {
                return _producerName;
            }
            set
            {
                _producerName = value;
            }
        }
        private String _productionDate;

        public String ProductionDate
        {
            get
            {
                return _productionDate;
            }
            set
            {
                _productionDate = value;
            }
        }

        public enum UnitOfMeasureEnum {KGM, PCE, RO, MTR }

        /// <summary>
        /// While unset, the unit holds the enum's zero value, which is KGM because it is the first
        /// member.
        /// </summary>
        private UnitOfMeasureEnum _unit;

        public UnitOfMeasureEnum UnitOfMeasure
        {
            get
            {
                return _unit;
            }
            set
            {
                _unit = value;
            }
        }

        /// <summary>
        /// Joins the text fields with single spaces, and null fields appear as empty text.
        /// ExplosiveID and the unit are left out.
        /// </summary>
        public override string ToString()
        {
            return _psn + " " + _sid + " " + _producerCode + " " + _producerName + " " + _productionDate;
        }
    }
}
