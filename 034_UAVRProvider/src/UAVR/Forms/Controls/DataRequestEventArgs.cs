/*
 * Event data holding a string sequence; once Data is assigned, a null value is stored as an empty
 * array.
 */
using System;
using System.Collections.Generic;

namespace EllaVan.UAVRProvider.Forms.Controls
{
    public class DataRequestEventArgs : EventArgs
    {
        public DataRequestEventArgs()
        {
        }
        private IEnumerable<string> words;
        public IEnumerable<string> Data
        {
            get { return words; }
            set { words = value ?? new string[0]; }
        }
    }
}
