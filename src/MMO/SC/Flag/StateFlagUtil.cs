/*
 * Builds two-way lookups between numeric state ids and Animator state hashes from a Lua table that
 * maps state names to ids. Init must run before Hash2ID or ID2Hash. It also rewrites the Lua table
 * so that each name and each id map to the hash, and returns that table.
 */
using System.Collections.Generic;

using UnityEngine;

using XLua;

using Zero.TelnoLio.Utils;
using Logger = Zero.TelnoLio.Base.ZLogger;

namespace MMO.SC.Flag
{
    /// <summary>
    /// 用于标示角色目前的动作类型 支持更新和更新
    /// </summary>
    public static class StateFlagUtil
    {
        public static int StandID = 0;
        public static int CityStandID = 0;
        public static int RideID = 0;

        static private Dictionary<int, int> _hash2id; // 状态到代码
        static private Dictionary<int, int> _id2hash; // 代码到状态

        /// <summary>
        /// 初始化对象
        /// </summary>
        static public LuaTable Init(LuaTable table)
        {
            // Names are collected before the loop, so the table writes inside it do not affect the
            // key enumeration.
            List<string> list = new List<string>();
            IEnumerator<string> strs = table.GetKeys<string>().GetEnumerator();
            while (strs.MoveNext()) list.Add(strs.Current);
            string[] names = list.ToArray();
            int count = names.Length;

            _hash2id = new Dictionary<int, int>();
            _id2hash = new Dictionary<int, int>();
            for(int i = 0; i < count; ++i)
            {
                int id = table.Get<int>(names[i]);

                // Hashes the state's full path on the base layer, e.g. "Base Layer.Idle" for a key
                // named Idle.
                int hash = Animator.StringToHash("Base Layer." + names[i]);
                // Dictionary.Add throws on a duplicate key, so two names with the same id, or two
                // hashes that collide, stop Init.
                _hash2id.Add(hash, id);
                _id2hash.Add(id, hash);

                // Each name's value changes from its id to its hash, and the id itself becomes a
                // key for the same hash.
                table.Set(names[i], hash);
                table.Set(id, hash);

                Logger.Info("{0} : {1} => {2}", names[i], id, hash);
            }

            return table;
        }

        /// <summary>
        /// 编码转状态
        /// </summary>
        static public int Hash2ID(int hash)
        {
            int id = -1;
            // TryGetValue sets the value to 0 on a miss, so an unknown hash is set back to -1.
            if (!_hash2id.TryGetValue(hash, out id)) id = -1;
            return id;
        }

        /// <summary>
        /// 状态转编码
        /// </summary>
        static public int ID2Hash(int id)
        {
            int hash = -1;
            // As above, an unknown id returns -1.
            if (!_id2hash.TryGetValue(id, out hash)) hash = -1;
            return hash;
        }
    }
}
