using UnityEngine;

namespace MMO
{
    public class UMainData
    {
        static GameObject _keepme = null;
        static Transform _keepme_tr = null;

        public static GameObject keepme
        {
            get { return _keepme; }
            set
            {
                // The transform is cached with the object; assigning null clears both, so
                // keepme_tr is never left stale.
                _keepme = value;
                _keepme_tr = _keepme != null ? _keepme.transform : null;
            }
        }

        public static Transform keepme_tr
        {
            get { return _keepme_tr; }
        }
    }
}
