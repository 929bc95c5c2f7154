using UnityEngine;

namespace Zero.TelnoLio.Game
{
    /// <summary>
    /// 相机跟随点: 一个空物体, 在 DelayTime 秒内按 v^Pow 追上目标的位置和朝向
    /// </summary>
    public class CameraTarget
    {
        public GameObject gameObject;
        public float DelayTime = 0;
        public float Pow = 1;

        private Transform _target;
        public Transform target
        {
            get { return _target; }
        }

        // 当前这段追赶: 从哪里, 何时开始, 追向哪里
        private Vector3 fromPos;
        private Quaternion fromRot;
        private Vector3 toPos;
        private Quaternion toRot;
        private float startTime;

        public CameraTarget(string name, Transform parent)
        {
            gameObject = new GameObject(name);
            gameObject.transform.SetParent(parent, false);
        }

        public void SetTarget(Transform target, bool imm = false)
        {
            _target = target;
            if (_target == null)
                return;
            BeginChase();
            if (imm)
                Snap();
        }

        public void Update()
        {
            if (_target == null)
                return;
            // 目标动了就从当前位置重新开始一段追赶
            if (_target.position != toPos || _target.rotation != toRot)
                BeginChase();
            if (DelayTime <= 0)
            {
                Snap();
                return;
            }
            float v = Mathf.Clamp01((Time.unscaledTime - startTime) / DelayTime);
            v = Mathf.Pow(v, Pow);
            Transform t = gameObject.transform;
            t.position = fromPos + (toPos - fromPos) * v;
            t.rotation = Quaternion.Slerp(fromRot, toRot, v);
        }

        private void BeginChase()
        {
            fromPos = gameObject.transform.position;
            fromRot = gameObject.transform.rotation;
            toPos = _target.position;
            toRot = _target.rotation;
            startTime = Time.unscaledTime;
        }

        private void Snap()
        {
            fromPos = toPos;
            fromRot = toRot;
            gameObject.transform.position = toPos;
            gameObject.transform.rotation = toRot;
        }
    }
}
