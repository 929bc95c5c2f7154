/*
 * Builds one floating number, a root rect holding an optional prefix image and one image per
 * digit, and moves and scales it through the phases of a NickStep. NickMgr calls SetInfo, GetNum,
 * Fly, then Update each frame until it returns true, then Del, which returns the images, the root
 * and the object itself to the pools. Position is recomputed each frame from the source world
 * point plus the summed drift.
 */
using UnityEngine;

using System.Collections.Generic;

namespace MMO.NickUI
{

    public class NickOne
    {
        #region fields
        private GameObject _super;
        private Queue<GameObject> _num;
        private GameObject _root;

        private int _preIndex;
        private int _superId;
        private List<int> _numList;

        private Vector3 _from;
        private Vector3 _to;
        private Vector3 _speed;
        private Vector3 _baseSpeed;
        private Vector3 _baseScale;

        private int _index;
        private NickStep _step;
        private float _time;
        private float[] _scale;
        #endregion

        public NickOne()
        {
            _num = new Queue<GameObject>();
        }

        public NickOne SetInfo(Transform tr)
        {
            _root = NickMgr.Instance.GetRect();
            _root.transform.SetParent(tr);
            _root.transform.localPosition = Vector3.zero;
            _root.transform.localScale = Vector3.one;
            _root.transform.localRotation = Quaternion.identity;

            _index = 0;

            return this;
        }

        public Vector3 pos
        {
            set
            {
                _root.transform.position = value;
                // Removes the local z so the root stays in its parent's plane.
                _root.transform.localPosition -= _root.transform.localPosition.z * Vector3.forward;
            }
        }

        public NickOne GetNum(int value, int preIndex,int super)
        {
            _superId = super;
            _preIndex = preIndex;
            _numList = new List<int>();
            // Digits come out least significant first, so 305 gives 5, 0, 3; a value of 0 or below
            // gives no digits.
            while (value > 0)
            {
                _numList.Add(value % 10);
                value /= 10;
            }

            // Images are laid edge to edge from x = 0, each centred at xSum + width/2, and then
            // all are shifted left by half the total. With a 40-wide prefix and three 20-wide
            // digits, the centres 20, 50, 70, 90 become -30, 0, 20, 40.
            float xSum = 0, ySum = 0;
            if (super != 0)
            {
                GameObject item = NickMgr.Instance.GetImage(super);
                _super = item;

                Vector2 size = item.GetComponent<RectTransform>().sizeDelta;
                item.transform.SetParent(_root.transform);
                item.transform.localPosition = new Vector3(size.x / 2 + xSum, 0, 0);
                item.transform.localScale = Vector3.one;
                item.transform.localRotation = Quaternion.identity;

                xSum += size.x;
                ySum = size.y > ySum ? size.y : ySum;
            }

            // Reads the digits back to front so they lay out left to right; each image id is
            // _preIndex plus the digit.
            for (int i = _numList.Count - 1; i >= 0; i--)
            {
                GameObject item = NickMgr.Instance.GetImage(_preIndex + _numList[i]);
                _num.Enqueue(item);

                Vector2 size = item.GetComponent<RectTransform>().sizeDelta;
                item.transform.SetParent(_root.transform);
                item.transform.localPosition = new Vector3(size.x / 2 + xSum, 0, 0);
                item.transform.localScale = Vector3.one;
                item.transform.localRotation = Quaternion.identity;

                xSum += size.x;
                ySum = size.y > ySum ? size.y : ySum;
            }

            _root.GetComponent<RectTransform>().sizeDelta = new Vector2(xSum, ySum);

            xSum /= 2;
            for (int i = _root.transform.childCount - 1; i >= 0; i--) _root.transform.GetChild(i).localPosition -= xSum * Vector3.right;

            return this;
        }

        public void Fly(Vector3 from, Vector3 speed,int level,float scale)
        {
            // Only the x direction survives, so (3, 5, 0) becomes (1.5, 0.6, 0) and a purely
            // vertical speed becomes (0, 0.6, 0).
            speed.y = 0;
            speed.Normalize();
            speed.y = 0.6f;
            speed.x *= 1.5f;

            _from = from;
            _to = Vector3.zero;
            // Parks the root off screen until the first Update places it.
            pos = Vector3.one * -1000;

            _baseSpeed = speed;

            _step = NickDefine.step[level];
            _index = 0;

            _baseScale = scale * Vector3.one;

            _time = _step.time[_index];
            _speed = _step.speed[_index];
            if (_speed == Vector3.one) _speed = _baseSpeed;
            _scale = new float[] { _step.scale[_index, 0], _step.scale[_index, 1], _step.scale[_index, 2] };
        }

        /// <summary>
        /// When the frame is shorter than the time left in the phase, the number moves and rescales
        /// inside it. Otherwise the phase finishes and the leftover time recurses into the next
        /// phase, until true is returned after the last one. For example, 0.05 left and a 0.2 frame
        /// pass 0.15 into the next phase.
        /// </summary>
        public bool Update(float deltaTime, Camera main, Camera ui)
        {
            if (deltaTime < _time)
            {
                _to += _speed * deltaTime;
                _time -= deltaTime;

                _root.transform.localScale = _baseScale * (_scale[0] * _time * _time + _scale[1] * _time + _scale[2]);

                pos = NickDefine.ScreenToCanvas(NickDefine.WorldToScreen(_from, main), ui) + _to;

                return false;
            }
            else
            {
                _to += _speed * _time;
                deltaTime -= _time;

                _index++;
                if (_index == _step.step)
                {
                    return true;
                }
                else
                {
                    _time = _step.time[_index];
                    _speed = _step.speed[_index];
                    if (_speed == Vector3.one)
                    {
                        _speed = _baseSpeed;
                    }
                    _scale = new float[] { _step.scale[_index, 0], _step.scale[_index, 1], _step.scale[_index, 2] };

                    return Update(deltaTime, main, ui);
                }
            }
        }

        public void Del()
        {
            // Images are recycled before the root, so the root goes back without children.
            // _numList and _num share the same back-to-front order, so each image returns under
            // its own id.
            if (_superId != 0) NickMgr.Instance.RecycleImage(_superId, _super);
            _super = null;
            for (int i = _numList.Count - 1; i >= 0; i--) NickMgr.Instance.RecycleImage(_numList[i] + _preIndex, _num.Dequeue());
            _num.Clear();

            NickMgr.Instance.RecycleRect(_root);
            _root = null;
            NickMgr.Instance.RecycleNickOne(this);
        }
    }
}
