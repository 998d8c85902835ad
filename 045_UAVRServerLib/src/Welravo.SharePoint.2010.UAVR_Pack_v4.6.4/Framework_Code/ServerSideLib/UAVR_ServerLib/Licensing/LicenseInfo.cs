namespace UAVR.Licensing
{
    /// <summary>
    /// The product's licence state: the full edition needs a valid licence, the free edition runs without one.
    /// </summary>
    public class LicenseInfo
    {
        private readonly bool _isFull;

        public LicenseInfo(bool isFull)
        {
            _isFull = isFull;
        }

        public bool IsFull
        {
            get { return _isFull; }
        }

        /// <summary>No licence key is here: only the free edition is valid.</summary>
        public bool IsValid
        {
            get { return !_isFull; }
        }

        /// <summary>The edition's name, as reports show it.</summary>
        public string Type
        {
            get { return _isFull ? "Full" : "Free"; }
        }

        /// <summary>No licence key is here, so no licensed period is left.</summary>
        public int LicenseDaysLeft
        {
            get { return 0; }
        }

        /// <summary>More computers monitored than licensed: no licence counts computers here.</summary>
        public bool IsOutOfCompliance
        {
            get { return false; }
        }
    }
}
