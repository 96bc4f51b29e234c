/*
 * Links a source warehouse ID to a destination warehouse ID, under its own ID and name.
 */
using System;

namespace BoomReaderWPF
{
    class Action
    {
        public int ID { get; set; }
        public String Name { get; set; }

        public int Source_ID { get; set; }
        public int Destination_ID { get; set; }
    }
}
