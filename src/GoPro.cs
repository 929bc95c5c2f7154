/*
 * Reports when a GameObject is destroyed. After Active(true), OnDestroy logs an error with the
 * object's full hierarchy path and every note Desc appended, one per line.
 */
using Zero.TelnoLio.Base;

using UnityEngine;

public class GoPro : MonoBehaviour
{
    private bool _active = false;
    private string _desc = "";

    public void Active(bool active)
    {
        _active = active;
    }

    public void Desc(string desc)
    {
        // Notes build up over the object's lifetime and are only written out if it is destroyed
        // while active.
        _desc += desc + "\n";
    }

    private void OnDestroy()
    {
        if (_active)
        {
            Transform tr = gameObject.transform;
            string str = tr.name;
            tr = tr.parent;
            // Walks up to the root, adding each parent's name in front, so a child "B" under "A"
            // gives "A/B".
            while(tr != null)
            {
                str = tr.name + "/" + str;
                tr = tr.parent;
            }

            ZLogger.Error("是谁杀了我 " + str + "\n 记住我的遗言: " + _desc);
        }
    }
}
