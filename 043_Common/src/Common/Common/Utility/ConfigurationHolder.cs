/*
 * Holds one configuration object and raises Changed only when a newly set value's hash differs
 * from the stored hash. A null value counts as an empty hash, so setting null on a fresh holder
 * does nothing. One lock guards the hash and the value together, and the event is raised outside
 * that lock with the value that was stored.
 */
namespace UAVR.Common
{
    public class ConfigurationHolder<T> where T : IHashProvider
    {
        readonly object _syncRoot = new object();

        public delegate void ConfigurationChangedHandler(T cfg);

        public event ConfigurationChangedHandler Changed;

        private T _configuration;
        private byte[] _hash = new byte[0];

        public T Configuration
        {
            get {return _configuration;}
            set
            {
                T temp;
                ConfigurationChangedHandler copy;
                
                lock(_syncRoot)
                {
                    // The Hash getter takes the same lock again; Monitor locks are re-entrant, so
                    // the getter does not block here.
                    byte[] newHash = value != null? value.Hash : new byte[0];
                    

                    if ( Hash != null && DataUtils.ByteArrayEqual(newHash, Hash))
                        return;

                    
                    _hash  = newHash;
                    _configuration = value;
                    temp = value;
                }
                // The handler list is copied to a local so that a handler removed on another
                // thread between the check and the call cannot cause a call on null.
                copy = Changed;
                if (copy != null)
                    copy(temp);
            }
        }


        public byte[] Hash
        {
            get
            {
                byte[] result;
                lock(_syncRoot)
                {
                    result = _hash;
                }
                return result;
            }
        }


        public bool HasConfiguration
        {
            get
            {
                return _configuration  != null;
            }
        }

    }
}
