namespace UAVR.Licensing
{
    /// <summary>
    /// The product's licence state. No licence key or validator is part of this build, so no licence is valid here.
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

        /// <summary>No licence key is here: the product is unlicensed.</summary>
        public bool IsValid
        {
            get { return false; }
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
