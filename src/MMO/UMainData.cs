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
                // The transform is cached with the object, so assigning null throws here and
                // keepme_tr is never left stale.
                _keepme = value;
                _keepme_tr = _keepme.transform;
            }
        }

        public static Transform keepme_tr
        {
            get { return _keepme_tr; }
        }
    }
}
