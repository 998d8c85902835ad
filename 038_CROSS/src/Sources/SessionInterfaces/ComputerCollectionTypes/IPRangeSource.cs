using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

namespace sessioninterfaces.ComputerCollectionTypes
{
    /// <summary>
    /// An IPv4 address.
    /// </summary>
    [Serializable]
    public class IP
    {
        private uint address;

        public IP()
        {
        }

        public IP(uint address)
        {
            this.address = address;
        }

        public uint Address
        {
            get { return address; }
            set { address = value; }
        }

        public static bool TryParse(string text, out IP ip)
        {
            ip = null;
            IPAddress parsed;
            if (text == null || !IPAddress.TryParse(text.Trim(), out parsed) || parsed.AddressFamily != AddressFamily.InterNetwork)
                return false;
            byte[] bytes = parsed.GetAddressBytes();
            ip = new IP(((uint)bytes[0] << 24) | ((uint)bytes[1] << 16) | ((uint)bytes[2] << 8) | bytes[3]);
            return true;
        }

        public override bool Equals(object obj)
        {
            IP other = obj as IP;
            return other != null && other.address == address;
        }

        public override int GetHashCode()
        {
            return address.GetHashCode();
        }

        public override string ToString()
        {
            return String.Format("{0}.{1}.{2}.{3}", address >> 24, (address >> 16) & 0xFF, (address >> 8) & 0xFF, address & 0xFF);
        }
    }

    /// <summary>
    /// The computers of an IPv4 address range, "first-last".
    /// </summary>
    [Serializable]
    public class IPRangeSource : SharedObjectSource
    {
        private string includeRange = String.Empty;

        public IPRangeSource()
        {
        }

        public IPRangeSource(string includeRange)
        {
            this.includeRange = includeRange;
        }

        /// <summary>The range, "first-last" (or one address).</summary>
        public string IncludeRange
        {
            get { return includeRange; }
            set { includeRange = value; }
        }

        public static IEnumerable<IP> GetAllAddresses(IPRangeSource source)
        {
            IP first, last;
            if (!source.TryGetBounds(out first, out last))
                yield break;
            for (ulong address = first.Address; address <= last.Address; address++)
                yield return new IP((uint)address);
        }

        public override bool Validate(out string str)
        {
            IP first, last;
            bool valid = TryGetBounds(out first, out last);
            str = valid ? String.Empty : String.Format("'{0}' is not a valid IP address range", includeRange);
            return valid;
        }

        public override object Clone()
        {
            return new IPRangeSource(includeRange);
        }

        public override string SourceTypeName
        {
            get { return String.Empty; }
        }

        public override bool Equals(object other)
        {
            if (other != null && other.GetType() == this.GetType())
                return String.Equals(includeRange, ((IPRangeSource)other).IncludeRange);
            return false;
        }

        public override int GetHashCode()
        {
            return includeRange == null ? 0 : includeRange.GetHashCode();
        }

        public override string ToString()
        {
            return includeRange;
        }

        private bool TryGetBounds(out IP first, out IP last)
        {
            last = null;
            string[] bounds = (includeRange ?? String.Empty).Split('-');
            if (bounds.Length > 2 || !IP.TryParse(bounds[0], out first))
            {
                first = null;
                return false;
            }
            if (bounds.Length == 1)
            {
                last = first;
                return true;
            }
            return IP.TryParse(bounds[1], out last) && first.Address <= last.Address;
        }
    }
}
