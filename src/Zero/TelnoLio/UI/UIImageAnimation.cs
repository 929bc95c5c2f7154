/*
 * Cycles an Image through sprite names from one atlas, moving to the next name whenever more than
 * the interval has passed in real time (TimeHelper.curRealtime). SetSpritesInfo configures
 * playback and starts it; Play and Pause only switch the flag that Update checks.
 */
using UnityEngine;
using UnityEngine.UI;
using Zero.TelnoLio.Anim;
using Zero.TelnoLio.Base;

namespace Zero.TelnoLio.UI
{
public class UIImageAnimation : MonoBehaviour
{
	public bool loop = true;
    private int curIndex = 0;
    private float lastTime = 0;

	private bool bPlay = false;
	private string _atlasName = "Global_Common";
	private string[] _nameArr = null;
    private float _intervalTime = 0.25f;

    private Image curImg;

    void Awake()
    {
        curImg = gameObject.GetComponent<Image>();
        if(null == curImg)
            curImg = gameObject.AddComponent<Image>();
        // The image stays hidden until Update has assigned a sprite.
        curImg.enabled = false;
    }
    public void SetSpritesInfo(string atlasName, string[] nameList, float intervalTime,bool isLoop)
    {
        _atlasName = atlasName;
        _nameArr = nameList;
        _intervalTime = intervalTime;
        loop = isLoop;
        curIndex = -1; // Update advances before showing, so the first frame shown is 0.
		Play();
    }

    public void Play()
    {
        // _nameArr must already be set by SetSpritesInfo. An empty list never starts playback.
        if (_nameArr.Length > 0)
            bPlay = true;
    }

    public void Pause()
    {
        bPlay = false;
    }

    void Update()
    {
        if (bPlay)
        {
			float curTimeSec = TimeHelper.curRealtime;
            if (curTimeSec > lastTime + _intervalTime)
            {
                lastTime = curTimeSec;
                if ((++curIndex) >= _nameArr.Length)
                {
                    // At the end of the list a looping animation wraps back to frame 0. Otherwise
                    // playback stops and the last frame stays on screen.
                    bPlay = loop;
                    if (bPlay)
                        curIndex = 0;
                    else
                        curIndex = _nameArr.Length - 1;
                }
				USpriteMgr.Instance.SetImageSprite(_atlasName, _nameArr[curIndex], curImg, "Icon_PreSprite");
                // The image is shown only when a sprite was actually assigned.
                curImg.enabled = null != curImg.sprite;
            }
        }
    }
}
}
