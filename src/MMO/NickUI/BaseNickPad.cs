using UnityEngine;

using MMO.SC;

namespace MMO.NickUI
{
    /// <summary>
    /// A head pad as NickMgr and SCV see it; NickPad and NickPad1 are the two kinds.
    /// </summary>
    public interface BaseNickPad
    {
        BaseNickPad SetInfo(Transform tr);
        void BindSCV(SCV scv);
        void Del();
        void Destroy();
        bool visible { get; set; }
        void Update(float deltaTime, Camera main, Camera ui);
    }
}
