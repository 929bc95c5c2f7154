/*
 * Moves an empty GameObject after a target Transform with a lag. Update, called once per frame,
 * records each change of the target's pose as a step stamped with unscaled time, eases every open
 * step by its elapsed fraction raised to Pow, and folds finished steps into the base pose. With
 * DelayTime zero or less it copies the target each frame.
 */
using System.Collections.Generic;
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

        // 目标的每一步各是一段追赶: 各自从开始起 DelayTime 秒内按 v^Pow 补上,
        // 所以一直在动的目标也落后约 DelayTime 地被跟着, 停下后 DelayTime 秒内追上
        private struct Step
        {
            public Vector3 move;
            public Quaternion turn;
            public float start;
        }
        private readonly List<Step> steps = new List<Step>();
        // 已追上的位置和朝向; 目标最后的位置和朝向
        private Vector3 basePos;
        private Quaternion baseRot;
        private Vector3 toPos;
        private Quaternion toRot;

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
            if (_target.position != toPos || _target.rotation != toRot)
            {
                // A step is the change since the last recorded pose, its turn taken in the
                // target's old local frame, so multiplying baseRot by it yields the new rotation.
                steps.Add(new Step { move = _target.position - toPos, turn = Quaternion.Inverse(toRot) * _target.rotation, start = Time.unscaledTime });
                toPos = _target.position;
                toRot = _target.rotation;
            }
            if (DelayTime <= 0)
            {
                Snap();
                return;
            }
            // 追完的段并入已追上的部分
            while (steps.Count > 0 && Time.unscaledTime - steps[0].start >= DelayTime)
            {
                basePos += steps[0].move;
                baseRot = baseRot * steps[0].turn;
                steps.RemoveAt(0);
            }
            if (steps.Count == 0)
            {
                Snap();
                return;
            }
            Vector3 pos = basePos;
            Quaternion rot = baseRot;
            foreach (Step step in steps)
            {
                // Example: DelayTime 2, Pow 2, a step started 1 s ago: v = (1/2)^2 = 0.25, so a
                // quarter of its move and turn is applied.
                float v = Mathf.Clamp01((Time.unscaledTime - step.start) / DelayTime);
                v = Mathf.Pow(v, Pow);
                pos += step.move * v;
                rot = rot * Quaternion.Slerp(Quaternion.identity, step.turn, v);
            }
            Transform t = gameObject.transform;
            t.position = pos;
            t.rotation = rot;
        }

        // 从跟随点当前的位置追向 (新) 目标
        private void BeginChase()
        {
            steps.Clear();
            // Starting from the follower's own pose means the first Update records the whole gap
            // to the new target as one step, so switching targets is eased too.
            basePos = toPos = gameObject.transform.position;
            baseRot = toRot = gameObject.transform.rotation;
        }

        private void Snap()
        {
            steps.Clear();
            basePos = toPos = _target.position;
            baseRot = toRot = _target.rotation;
            gameObject.transform.position = toPos;
            gameObject.transform.rotation = toRot;
        }
    }
}
