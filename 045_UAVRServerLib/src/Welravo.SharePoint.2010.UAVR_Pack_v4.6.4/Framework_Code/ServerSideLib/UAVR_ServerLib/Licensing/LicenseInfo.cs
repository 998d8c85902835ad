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
    }
}
