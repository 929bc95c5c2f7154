/*
 * Animates a warning marker that grows over a given time. CircleWarning scales a nested child
 * uniformly from 0 to 1; RectWarning stretches it along its forward axis from a fixed near end.
 * Both size the outer child to the requested area and pick the per-frame function, which Update
 * runs until the time is reached. Disabling the object stops the animation.
 */
using System;

using UnityEngine;

namespace MMO.SC.Flag
{
    public class WarningPro : MonoBehaviour
    {
        private Action<float> func;

        bool active = false;
        float time = 0f;
        float timer = 0f;
        float baseLen;

        Transform tr;
        Vector3 baseVec;

        private void CircleFunc(float deltaTime)
        {
            timer += deltaTime;
            if (timer < time)
            {
                tr.localScale = timer / time * Vector3.one;
            }
            else
            {
                tr.localScale = Vector3.one;
                active = false;
            }
        }

        private void RectFunc(float deltaTime)
        {
            timer += deltaTime;
            if (timer < time)
            {
                tr.localScale = Vector3.forward * (timer / time) + baseVec;
                // Moving back by half the length as the scale grows keeps the point at -length/2
                // fixed for a centered piece of that length: at half time the scale is 0.5 and the
                // offset is -length/4.
                tr.localPosition = Vector3.forward * baseLen * ((timer / time) - 1);
            }
            else
            {
                tr.localScale = Vector3.one;
                tr.localPosition = Vector3.zero;
                active = false;
            }
        }

        public void CircleWarning(float time, float range, float radius)
        {
            active = true;
            func = CircleFunc;

            // Expects child 0 of this object to have its own child 1: the outer child carries the
            // area scale, the inner one the animated scale.
            tr = gameObject.transform.GetChild(0).GetChild(1);
            // The outer scale is range divided by radius, e.g. range 6 with radius 2 gives 3.
            gameObject.transform.GetChild(0).localScale = range * (1f / radius) * Vector3.one;
            gameObject.transform.GetChild(0).localPosition = Vector3.zero;
            this.time = time;
            timer = 0f;
        }

        public void RectWarning(float time, float range1, float range2, float length)
        {
            active = true;
            func = RectFunc;

            baseLen = length / 2;
            // Keeps x and y at full scale while only z grows from 0.
            baseVec = Vector3.up + Vector3.right;

            tr = gameObject.transform.GetChild(0).GetChild(1);
            // The outer child is shifted forward by half of range1 so the rectangle starts at the
            // object and extends forward.
            gameObject.transform.GetChild(0).localScale = new Vector3(range2 * (1f / length), 0f, range1 * (1f / length));
            gameObject.transform.GetChild(0).localPosition = new Vector3(0f, 0f, range1 / 2f);
            this.time = time;
            timer = 0f;
        }

        private void Update()
        {
            if (active) func(Time.deltaTime);
        }

        private void OnDisable()
        {
            active = false;
        }
    }
}
