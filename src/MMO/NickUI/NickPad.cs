/*
 * Drives one overhead pad that follows a scene object's head, made of nine stacked slots: a blood
 * bar, four text rows with a realm badge beside the first, an icon, an effect, a decoration image
 * and a timed chat bubble. Gen starts loading the pad prefab under a root rect, and SetInfo must
 * run before that load completes, because it allocates the _show and _ready arrays that PadDone
 * writes. Until OK marks the pad done, each setter only caches its value and PadDone applies the
 * cache; after that, setters change the widgets directly and re-run RePos. BindSCV must come
 * before Update, which reads the bound object's head position every frame. Del hands the pad to
 * NickMgr.RecycleNickPad with its built widgets still in place, which is why SetInfo has a
 * separate branch that empties a built pad.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;
using Zero.TelnoLio.Game;
using Zero.TelnoLio.Utils;
using Zero.TelnoLio.UI;
using MMO.SC;
using Zero.TelnoLio;

namespace MMO.NickUI
{
    /// <summary>
    /// Slot i is child i of the loaded prefab, and it shows only when both _show[i] and _ready[i]
    /// are true.
    /// </summary>
    public class NickPad : BaseNickPad, ILen, ILoad
    {
        /// <summary>
        /// Number of layout slots; PadDone reads prefab children 0 through 8 by index, so the
        /// prefab needs at least this many.
        /// </summary>
        private const int _num = 9;

        /// <summary>
        /// Rect object taken from NickMgr; it parents the loaded pad and is what scale, pos and
        /// visible act on.
        /// </summary>
        private GameObject _root;

        private SCV _scv;

        /// <summary>
        /// Load handle for the pad prefab; OK reads its result, Crash disposes it and Destroy
        /// releases it.
        /// </summary>
        private DuckResult _dr;
        /// <summary>
        /// Set only by OK once the prefab arrives; every setter branches on it to either apply now
        /// or cache for PadDone.
        /// </summary>
        private bool _done = false;

        private GameObject _pad;

        private Slider _bloodSlider;//当ready的时候才会构建的
        /// <summary>
        /// Seconds left in the running blood bar animation; zero means no animation.
        /// </summary>
        private float _bloodTimer;
        /// <summary>
        /// Fill value the animation moves toward, while _rate holds the current one.
        /// </summary>
        private float _targetRate;

        private Text _text;//当ready的时候才会构建的
        private RectTransform _textRect;
        private Text _text2;//当ready的时候才会构建的
        private RectTransform _textRect2;
        private Text _text3;//当ready的时候才会构建的
        private RectTransform _textRect3;
        private Text _text4;//当ready的时候才会构建的
        private RectTransform _textRect4;

        /// <summary>
        /// This field and the atlas, icon, realm and effect fields below hold values given before
        /// the pad is built; PadDone applies them, and once the pad is built the setters no longer
        /// write them.
        /// </summary>
        private int _bloodIndex;
        private int _atlasIndex;
        private int _iconIndex;

        private int _atlasIndex1;
        private int _iconIndex1;

        private int _realmAtlas;
        private int _realmIcon;
        private float _realmScale;

        private int _effectIndex;
        /// <summary>
        /// Scale for the slot 5 icon; _scale1 plays the same part for the slot 7 decoration.
        /// </summary>
        private float _scale;
        private float _scale1;

        /// <summary>
        /// Seconds left for the chat bubble; it only counts down once the pad is built, since
        /// Update skips CloudUpdate before that.
        /// </summary>
        private float _cloudTime;
        private bool _cloudShow = false;

        private Image _realm;//当ready的时候才会构建的
        private RectTransform _realmRect;

        private Image _image;//当ready的时候才会构建的
        private RectTransform _imageRect;
        private Image _image1;//当ready的时候才会构建的
        private RectTransform _imageRect1;
        private LoadGoItem _effectItem;
        private GameObject _effect;

        private TextMeshProUGUI _cloudText;//当ready的时候才会构建的
        private RectTransform _cloudRect;
        private GameObject _cloudBg;

        /// <summary>
        /// Indexed by slot and summed by RePos, so slot 0 sits lowest and each later slot sits
        /// above the ones before it. Slot 6 is never given a height, so the effect takes no space.
        /// </summary>
        private float[] _height;//根据显示的对象从上往下堆高
        /// <summary>
        /// When set through SetShow(bool[]) this is the caller's own array, since only the
        /// reference is stored.
        /// </summary>
        private bool[] _show;
        private bool[] _ready;//数据和gameobj都准备好了
        private GameObject[] _goList;
        /// <summary>
        /// Last SetActive state each slot object received, so RePos calls SetActive only on a
        /// change; PadDone records slots 0 to 7 as active and leaves slot 8 recorded as inactive.
        /// </summary>
        private bool[] _activeList;

        private int _type = 0;
        /// <summary>
        /// Current blood fill; PadDone also puts this value on the slider when the pad is built.
        /// </summary>
        private float _rate = 1f;
        private string _txt = "";
        private string _txt2 = "";
        private string _txt3 = "";
        private string _txt4 = "";
        private string _cloudTxt = "";

        /// <summary>
        /// Private, so instances come only from Gen.
        /// </summary>
        private NickPad()
        {

        }

        /// <summary>
        /// Declared with new, so it hides the base Gen and runs only when called on NickPad itself;
        /// type picks the resource path from NickDefine.resPath and is handed back on recycle.
        /// </summary>
        public new static BaseNickPad Gen(int type)
        {
            NickPad hp = new NickPad();
            hp._root = NickMgr.Instance.GetRect();
            hp._done = false;
            hp._type = type;
            hp._dr = DuckLoadMgr.Instance.GenDuckResult(hp, hp, 2);
            hp._dr.ReadyToWork(NickDefine.resPath[type]);
            return hp;
        }
         

        /// <summary>
        /// Prepares the pad for a new owner: parents the root under tr, parks it far off-screen
        /// until the first Update sets pos, and resets the slot flags. Because both flag arrays are
        /// new, every slot stays hidden until SetShow is called. Being declared with new, it is not
        /// reached through a BaseNickPad-typed reference.
        /// </summary>
        public new BaseNickPad SetInfo(Transform tr)
        {
            _root.transform.SetParent(tr);
            _root.transform.localPosition = Vector3.one * -10000;
            _root.transform.localScale = Vector3.one;
            _root.transform.localRotation = Quaternion.identity;

            // Fresh arrays on each call, so an array passed earlier to SetShow(bool[]) is no
            // longer used.
            _show = new bool[_num];
            _ready = new bool[_num];
            _bloodTimer = 0;
            _cloudShow = false;

            // A built pad keeps its widgets, so they are emptied in place here instead of rebuilt.
            if (_done)
            {
                // Slots 5 and 6 stay unready because they wait on a new icon or effect load.
                _ready[0] = true;//默认显示血条
                _ready[1] = true;//默认显示Text
                _ready[2] = true;//默认显示Text2
                // Slot 7 counts as ready, but its image is hidden and its height cleared, so it
                // shows nothing until SetIcon1 loads a sprite.
                _ready[7] = true;//默认显示装饰
                _ready[3] = _ready[4] = _ready[8] = true;
                _text.text = "";
                _textRect.sizeDelta = Vector2.zero;
                _text2.text = "";
                _textRect2.sizeDelta = Vector2.zero;
                _text3.text = "";
                _textRect3.sizeDelta = Vector2.zero;
                _text4.text = "";
                _textRect4.sizeDelta = Vector2.zero;
                _realm.gameObject.SetActive(false);
                _realmRect.sizeDelta = Vector2.zero;
                _image.gameObject.SetActive(false);
                _imageRect.sizeDelta = Vector2.zero;
                _image1.gameObject.SetActive(false);
                _imageRect1.sizeDelta = Vector2.zero;
                _cloudText.text = "";
                _cloudRect.sizeDelta = Vector2.zero;
                _cloudBg.SetActive(false);
                // Every slot but the fixed blood bar takes no height until its content is set again.
                Array.Clear(_height, 1, _num - 1);
                // Forced so every slot is repositioned; with _show all false, this deactivates
                // each slot that _activeList still records as active.
                RePos(true);
            }
            else
            {
                // Not built yet, so only the cached values need clearing; PadDone builds the
                // widgets from them later.
                _txt= "";
                _txt2= "";
                _txt3= "";
                _txt4= "";
                _realmAtlas = 0;
                _realmIcon = 0;
                _realmScale = 0;
                _iconIndex = 0;
                _atlasIndex = 0;
                _iconIndex1 = 0;
                _atlasIndex1 = 0;
                _cloudTxt= "";
                _effectIndex = 0;
                _bloodIndex = 0;
                _rate = 1f;
            }
            return this;
        }

        public float scale
        {
            set
            {
                // Scales the whole pad uniformly; for example, 0.5 halves every slot.
                _root.transform.localScale = Vector3.one * value;
            }
        }

        public Vector3 pos
        {
            set
            {
                // Sets the world position, then removes the local z, so a local position of (3, 4,
                // 7) becomes (3, 4, 0) and the pad stays in the canvas plane.
                _root.transform.position = value;
                _root.transform.localPosition -= _root.transform.localPosition.z * Vector3.forward;
            }
        }

        private bool _visible = true;//显示或隐藏
        public bool visible
        {
            get { return _visible; }
            set
            {
                _visible = value;
                // Shows or hides every slot at once through the root, leaving the per-slot flags
                // as they are.
                _root.SetActive(_visible);
            }
        }


        #region reses
        /// <summary>
        /// Ignores tr and returns half of DuckDefine.loadDis.
        /// </summary>
        public float GetLen(Transform tr)
        {
            return DuckDefine.loadDis / 2;
        }

        /// <summary>
        /// After Combine, the result must be a GameObject. Otherwise Crash disposes the load, _done
        /// stays false, and the setters keep caching.
        /// </summary>
        public void OK()
        {
            _dr.Combine();
            if (_dr.ob is GameObject)
            {
                _done = true;
                _pad = _dr.ob as GameObject;
                // Resets the local transform so the pad sits at the root's origin with unit scale
                // and no rotation.
                _pad.transform.SetParent(_root.transform);
                _pad.transform.localPosition = Vector3.zero;
                _pad.transform.localScale = Vector3.one;
                _pad.transform.localRotation = Quaternion.identity;
                PadDone();
            }
            else
            {
                Crash();
            }
        }

        /// <summary>
        /// Disposes the load handle; the log text is not used.
        /// </summary>
        public void Crash(string log = "")
        {
            _dr.Dispose();
        }

        /// <summary>
        /// Unlinks the owner on both sides, releases the effect, and hands pad and root to
        /// NickMgr.RecycleNickPad. _pad, _done and the slot widgets are kept.
        /// </summary>
        public new void Del()
        {
            if (_scv != null)
            {
                _scv.myPad = null;
                _scv = null;
            }

           
            // Hands the root over in its active state, whatever the last owner set.
            if (!visible)
                visible = true;

            
            if (_effect != null)
            {
                GameObject.DestroyImmediate(_effect);
                _effect = null;
            }
            if (_effectItem != null)
            {
                _effectItem.Dispose();
                _effectItem = null;
            }
            NickMgr.Instance.RecycleNickPad(this, _root, _type);
        }

        /// <summary>
        /// Final teardown: PadDel drops widget references, the root goes back through
        /// NickMgr.RecycleRect, and the load handle is released. _root and _dr become null, so the
        /// pad cannot be used afterward.
        /// </summary>
        public void Destroy()
        {
            PadDel();
            NickMgr.Instance.RecycleRect(_root);
            _root = null;

            _pad = null;

            _dr.Del();
            _dr = null;
        }


        /// <summary>
        /// Two-way link, which Del clears on both sides; Update depends on it because it reads
        /// scv.headGo.
        /// </summary>
        public void BindSCV(SCV scv)
        {
            _scv = scv;
            scv.myPad = this;
        }
        #endregion

        #region 初始化
        //下面在初始化Pad的内部
        //pad的0号child为血条
        private void PadDone()
        {
            // Builds the nine slots from the prefab by child index and applies every cached value.
            // Slots whose content waits on a sprite or effect load stay unready until their
            // callback runs, and the final forced RePos lays out whatever is both ready and shown.
            _height = new float[_num];
            _goList = new GameObject[_num];
            _activeList = new bool[_num];

            _goList[0] = _pad.transform.GetChild(0).gameObject;
            _activeList[0] = true;
            _bloodSlider = _goList[0].transform.GetChild(1).GetComponent<Slider>();
            // In slot 0, child 0 is the bar background and child 1 the slider, whose fill image
            // sits two levels below it.
            USpriteMgr.Instance.SetImageSprite(NickDefine.bgAtlas, NickDefine.bgName, _goList[0].transform.GetChild(0).GetComponent<Image>(), NickDefine.prepareAtlas, NickDefine.prepareName);
            // An index of zero means no blood sprite was cached, so the prefab's own fill sprite
            // stays.
            if (_bloodIndex != 0)
                USpriteMgr.Instance.SetImageSprite(NickDefine.bloodAtlas, StrForCS.GetStr(_bloodIndex), _goList[0].transform.GetChild(1).GetChild(0).GetChild(0).GetComponent<Image>(), NickDefine.prepareAtlas, NickDefine.prepareName);
            _bloodSlider.value = _rate;
            // Fixed blood bar height; SetInfo's clearing skips this entry, so it survives reuse.
            _height[0] = 15;
            _ready[0] = true;

            _goList[1] = _pad.transform.GetChild(1).gameObject;
            _realm = _goList[1].transform.GetChild(1).GetComponent<Image>();
            _realmRect = _goList[1].transform.GetChild(1).GetComponent<RectTransform>();
            _realm.gameObject.SetActive(false);
            _activeList[1] = true;
            _text = _goList[1].transform.GetChild(0).GetComponent<Text>();
            _textRect = _goList[1].transform.GetChild(0).GetComponent<RectTransform>();
            _text.text = _txt;
            _textRect.sizeDelta = new Vector2(_text.preferredWidth, _text.preferredHeight);
            // The badge loads only for a nonzero icon. Its callback sizes it by the cached
            // _realmScale and lays out again, because the badge changes slot 1's horizontal split
            // and height.
            if (_realmIcon != 0)
            {
                USpriteMgr.Instance.SetImageSprite(StrForCS.GetStr(_realmAtlas), StrForCS.GetStr(_realmIcon), _realm, NickDefine.prepareAtlas, NickDefine.prepareName, () =>
                {
                    _realm.gameObject.SetActive(true);
                    _realmRect.sizeDelta = new Vector2(_realm.preferredWidth * _realmScale, _realm.preferredHeight * _realmScale);
                    ReRealm();
                    RePos(true);
                });
            }
            else
            {
                _realmRect.sizeDelta = Vector2.zero;
            }
            // Also runs now, so slot 1 has a height before the badge arrives or when there is
            // none.
            ReRealm();

            _ready[1] = true;

            _goList[2] = _pad.transform.GetChild(2).gameObject;
            _activeList[2] = true;
            _text2 = _goList[2].transform.GetChild(0).GetComponent<Text>();
            _textRect2 = _goList[2].transform.GetChild(0).GetComponent<RectTransform>();
            _text2.text = _txt2;
            _textRect2.sizeDelta = new Vector2(_text2.preferredWidth, _text2.preferredHeight);
            _height[2] = _text2.preferredHeight + 5;
            _ready[2] = true;

            _goList[3] = _pad.transform.GetChild(3).gameObject;
            _activeList[3] = true;
            _text3 = _goList[3].transform.GetChild(0).GetComponent<Text>();
            _textRect3 = _goList[3].transform.GetChild(0).GetComponent<RectTransform>();
            _text3.text = _txt3;
            _textRect3.sizeDelta = new Vector2(_text3.preferredWidth, _text3.preferredHeight);
            _height[3] = _text3.preferredHeight + 5;
            _ready[3] = true;

            _goList[4] = _pad.transform.GetChild(4).gameObject;
            _activeList[4] = true;
            _text4 = _goList[4].transform.GetChild(0).GetComponent<Text>();
            _textRect4 = _goList[4].transform.GetChild(0).GetComponent<RectTransform>();
            _text4.text = _txt4;
            _textRect4.sizeDelta = new Vector2(_text4.preferredWidth, _text4.preferredHeight);
            _height[4] = _text4.preferredHeight + 5;
            _ready[4] = true;

            //icon在5号居中
            _goList[5] = _pad.transform.GetChild(5).gameObject;
            _activeList[5] = true;
            _image = _goList[5].transform.GetChild(0).gameObject.GetComponent<Image>();
            _imageRect = _goList[5].transform.GetChild(0).gameObject.GetComponent<RectTransform>();
            // Stays hidden until the sprite callback gives the slot a height and marks it ready;
            // with no cached atlas, it stays unready.
            _ready[5] = false;
            _image.gameObject.SetActive(false);
            if (_atlasIndex != 0)
            {
                USpriteMgr.Instance.SetImageSprite(StrForCS.GetStr(_atlasIndex), StrForCS.GetStr(_iconIndex), _image, NickDefine.prepareAtlas, NickDefine.prepareName, () =>
                 {
                     _image.gameObject.SetActive(true);
                     _height[5] = _image.preferredHeight * _scale;
                     _imageRect.sizeDelta = new Vector2(_image.preferredWidth * _scale, _image.preferredHeight * _scale);
                     _ready[5] = true;
                     // Not forced: marking the slot ready flips its active state when it is shown,
                     // and that already repositions it and everything above it.
                     RePos();
                 });
            }
            else
            {
                _height[5] = 0;
            }

            //特效在6号
            _goList[6] = _pad.transform.GetChild(6).gameObject;
            _activeList[6] = true;

            // The effect slot becomes ready only when EffectOK receives a GameObject.
            _ready[6] = false;
            if (_effectIndex != 0)
            {
                // Disposes any earlier loader before replacing it.
                if (_effectItem != null)
                    _effectItem.Dispose();
                _effectItem = new LoadGoItem(StrForCS.GetStr(_effectIndex), EffectOK);
                _effectItem.StartLoad();
            }

            //装饰在7号
            _goList[7] = _pad.transform.GetChild(7).gameObject;
            _activeList[7] = true;
            _image1 = _goList[7].transform.GetChild(0).gameObject.GetComponent<Image>();
            _imageRect1 = _goList[7].transform.GetChild(0).gameObject.GetComponent<RectTransform>();
            // No else branch here: with no cached atlas, slot 7's height stays at zero from the
            // new array.
            _ready[7] = false;
            _image1.gameObject.SetActive(false);
            if (_atlasIndex1 != 0)
            {
                USpriteMgr.Instance.SetImageSprite(StrForCS.GetStr(_atlasIndex1), StrForCS.GetStr(_iconIndex1), _image1, NickDefine.prepareAtlas, NickDefine.prepareName, () =>
                {
                    _image1.gameObject.SetActive(true);
                    _height[7] = _image1.preferredHeight * _scale1;
                    _imageRect1.sizeDelta = new Vector2(_image1.preferredWidth * _scale1, _image1.preferredHeight * _scale1);
                    _ready[7] = true;
                    RePos();
                });
            }

            //8号聊天气泡
            _goList[8] = _pad.transform.GetChild(8).gameObject;
            // Always ready; whether the bubble shows depends on _cloudBg and its timer, not on the
            // slot flag.
            _ready[8] = true;
            _cloudBg = _goList[8].transform.GetChild(0).gameObject;
            _cloudText = _goList[8].transform.GetChild(0).GetChild(0).gameObject.GetComponent<TextMeshProUGUI>();
            _cloudRect = _goList[8].transform.GetChild(0).gameObject.GetComponent<RectTransform>();
            _cloudBg.SetActive(_cloudShow);
            _cloudText.text = _cloudTxt;
            // Height is the text height plus 55, and width is at least 115: text 60 wide gives
            // max(115, 90) = 115, and text 200 wide gives 230.
            _height[8] = _cloudText.preferredHeight + 55;
            _cloudRect.sizeDelta = new Vector2(Mathf.Max(115, _cloudText.preferredWidth + 30), _height[8]);
            // Forced so every slot gets an initial position, not only those whose active state
            // changed.
            RePos(true);
        }

        /// <summary>
        /// Releases the effect and its loader and drops the lists RePos uses, so the pad must not
        /// be laid out after this.
        /// </summary>
        private void PadDel()
        {
            _bloodSlider = null;
            _text = null;
            if (_effect != null)
            {
                GameObject.DestroyImmediate(_effect);
                _effect = null;
            }
            if (_effectItem != null)
            {
                _effectItem.Dispose();
                _effectItem = null;
            }

            _goList = null;
            _activeList = null;
        }
        #endregion


        /// <summary>
        /// Keeps the caller's array itself, so later writes by either side are shared. Layout
        /// refreshes only once the pad is built; before that, PadDone's forced RePos picks up the
        /// flags.
        /// </summary>
        public void SetShow(bool[] show)
        {
            _show = show;
            if (_done)
                RePos();
        }

        /// <summary>
        /// An unchanged flag returns early without relayout. SetInfo must have run first, since
        /// _show starts null.
        /// </summary>
        public void SetShow(int index, bool show)
        {
            if (_show[index] == show)
                return;
            _show[index] = show;
            if (_done)
                RePos();
        }

        /// <summary>
        /// Once the pad is built, the sprite is applied at once and not cached; before that, the
        /// index is kept for PadDone.
        /// </summary>
        public void BloodIndex(int index)
        {
            if (_done)
                USpriteMgr.Instance.SetImageSprite(NickDefine.bloodAtlas, StrForCS.GetStr(index), _goList[0].transform.GetChild(1).GetChild(0).GetChild(0).GetComponent<Image>(), NickDefine.prepareAtlas, NickDefine.prepareName);
            else
                _bloodIndex = index;
        }

        /// <summary>
        /// A time of zero or less snaps the bar; a positive time makes BloodUpdate animate from the
        /// current fill to rate over that many seconds. Before the pad is built, time is ignored
        /// and rate is stored directly.
        /// </summary>
        public void SetBlood(float rate, float time)
        {
            if (_done)
            {
                if (time <= 0)
                {
                    _rate = rate;
                    _bloodTimer = 0;
                    _bloodSlider.value = _rate;
                }
                else
                {
                    // A new target during an animation restarts the timer from the current fill,
                    // not from the old target.
                    _targetRate = rate;
                    _bloodTimer = time;
                }
            }
            else
            {
                _rate = rate;
                _bloodTimer = 0;
            }
        }

        /// <summary>
        /// Slot 1's height comes from ReRealm, so ReRealm runs after the text size changes and
        /// before RePos.
        /// </summary>
        public void SetText(string text)
        {
            if (_done)
            {
                _text.text = text;
                _textRect.sizeDelta = new Vector2(_text.preferredWidth, _text.preferredHeight);
                ReRealm();
                // Forced because a height change alone flips no active state, and an unforced
                // RePos would leave the slots above this one where they were.
                RePos(true);
            }
            else
                _txt = text;
        }

        public void SetText2(string text)
        {
            if (_done)
            {
                _text2.text = text;
                _textRect2.sizeDelta = new Vector2(_text2.preferredWidth, _text2.preferredHeight);
                _height[2] = _text2.preferredHeight + 5;
                RePos(true);
            }
            else
                _txt2 = text;
        }

        public void SetText3(string text)
        {
            if (_done)
            {
                _text3.text = text;
                _textRect3.sizeDelta = new Vector2(_text3.preferredWidth, _text3.preferredHeight);
                _height[3] = _text3.preferredHeight + 5;
                RePos(true);
            }
            else
                _txt3 = text;
        }

        public void SetText4(string text)
        {
            if (_done)
            {
                _text4.text = text;
                _textRect4.sizeDelta = new Vector2(_text4.preferredWidth, _text4.preferredHeight);
                _height[4] = _text4.preferredHeight + 5;
                RePos(true);
            }
            else
                _txt4 = text;
        }

        /// <summary>
        /// Before the pad is built, the values are cached for PadDone. Once built, the badge is
        /// hidden first and reappears only from the sprite callback, sized by scale. An icon of 0
        /// removes the badge and centers the text on its own.
        /// </summary>
        public void SetRealm(int realmAtlas, int realmIcon, float scale)
        {
            if (_done)
            {
                _realm.gameObject.SetActive(false);
                if (realmIcon != 0)
                {
                    USpriteMgr.Instance.SetImageSprite(StrForCS.GetStr(realmAtlas), StrForCS.GetStr(realmIcon), _realm, NickDefine.prepareAtlas, NickDefine.prepareName, () =>
                    {
                        _realm.gameObject.SetActive(true);
                        _realmRect.sizeDelta = new Vector2(_realm.preferredWidth * scale, _realm.preferredHeight * scale);
                        ReRealm();
                        RePos(true);
                    });
                }
                else
                {
                    _realmRect.sizeDelta = Vector2.zero;
                    ReRealm();
                    RePos(true);
                }
            }
            else
            {
                _realmAtlas = realmAtlas;
                _realmIcon = realmIcon;
                _realmScale = scale;
            }
        }

        /// <summary>
        /// Hides the icon and marks slot 5 unready until the new sprite's callback sizes it by
        /// scale. An atlasIndex of 0 starts no load and leaves the slot unready.
        /// </summary>
        public void SetIcon(int atlasIndex, int iconIndex, float scale)
        {
            if (_done)
            {
                _ready[5] = false;
                _image.gameObject.SetActive(false);
                if (atlasIndex != 0)
                {
                    USpriteMgr.Instance.SetImageSprite(StrForCS.GetStr(atlasIndex), StrForCS.GetStr(iconIndex), _image, NickDefine.prepareAtlas, NickDefine.prepareName, () =>
                    {
                        _image.gameObject.SetActive(true);
                        _height[5] = _image.preferredHeight * scale;
                        _imageRect.sizeDelta = new Vector2(_image.preferredWidth * scale, _image.preferredHeight * scale);
                        _ready[5] = true;
                        RePos(true);
                    });
                }
            }
            else
            {
                _atlasIndex = atlasIndex;
                _iconIndex = iconIndex;
                _scale = scale;
            }
        }

        /// <summary>
        /// Same flow as SetIcon, for the decoration in slot 7, sized by scale in the callback.
        /// </summary>
        public void SetIcon1(int atlasIndex, int iconIndex, float scale)
        {
            if (_done)
            {
                _ready[7] = false;
                USpriteMgr.Instance.SetImageSprite(StrForCS.GetStr(atlasIndex), StrForCS.GetStr(iconIndex), _image1, NickDefine.prepareAtlas, NickDefine.prepareName, () =>
                {
                    _image1.gameObject.SetActive(true);
                    _height[7] = _image1.preferredHeight * scale;
                    _imageRect1.sizeDelta = new Vector2(_image1.preferredWidth * scale, _image1.preferredHeight * scale);
                    _ready[7] = true;
                    RePos(true);
                });
            }
            else
            {
                _atlasIndex1 = atlasIndex;
                _iconIndex1 = iconIndex;
                _scale1 = scale;
            }
        }

        /// <summary>
        /// Destroys the current effect and disposes any pending loader before starting a new load,
        /// and slot 6 is unready until EffectOK. Before the pad is built, the index is cached, and
        /// PadDone loads it only if it is nonzero.
        /// </summary>
        public void SetEffect(int effectIndex)
        {
            if (_done)
            {
                _ready[6] = false;
                if (_effect != null)
                    GameObject.DestroyImmediate(_effect);
                if (_effectItem != null)
                    _effectItem.Dispose();
                _effectItem = new LoadGoItem(StrForCS.GetStr(effectIndex), EffectOK);
                _effectItem.StartLoad();
            }
            else
                _effectIndex = effectIndex;
        }

        /// <summary>
        /// The effect is parented under slot 6, the effect slot, and takes the pad layer so the UI
        /// camera renders it.
        /// </summary>
        private void EffectOK(UnityEngine.Object go)
        {
            // A result that is not a GameObject leaves slot 6 unready. Because slot 6's height is
            // always zero, the effect sits at the stacked height of the slots below it without
            // pushing later slots up.
            _effect = go as GameObject;
            if (_effect != null)
            {
                _ready[6] = true;
                _effect.transform.SetParent(_pad.transform.GetChild(6));
                _effect.transform.localScale = Vector3.one;
                _effect.transform.localPosition = Vector3.zero;
                DuckUtils.ApplyLayer(_effect.transform, _pad.layer);
                RePos();
            }
        }

        /// <summary>
        /// The flag and timer are set before the done check, so a bubble requested during loading
        /// appears when PadDone builds slot 8, with its full time still left.
        /// </summary>
        public void SetCloud(string txt, float time)
        {
            _cloudShow = true;
            _cloudTime = time;
            if (_done)
            {
                _cloudText.text = txt;
                _height[8] = _cloudText.preferredHeight + 55;
                _cloudRect.sizeDelta = new Vector2(Mathf.Max(115, _cloudText.preferredWidth + 30), _height[8]);
                _cloudBg.SetActive(_cloudShow);
                RePos(true);
            }
            else
                _cloudTxt = txt;
        }

        /// <summary>
        /// Runs every frame whether or not the pad is built, so the root follows the head while the
        /// prefab loads. The world position is projected to the screen with main, then into canvas
        /// space with ui.
        /// </summary>
        public void Update(float deltaTime, Camera main, Camera ui)
        {
            pos = NickDefine.ScreenToCanvas(NickDefine.WorldToScreen(_scv.headGo.transform.position, main), ui);

            if (_done)
            {
                BloodUpdate(deltaTime);
                CloudUpdate(deltaTime);
            }
        }

        /// <summary>
        /// Each frame closes deltaTime/_bloodTimer of the remaining gap, which moves the fill
        /// linearly over the requested time. From 1 toward 0.4 over 1 s with 0.25 s frames, the
        /// fill goes 0.85, 0.7, 0.55, and the last frame snaps it to 0.4.
        /// </summary>
        private void BloodUpdate(float deltaTime)
        {
            if (_bloodTimer > 0)
            {
                if (_bloodTimer > deltaTime)
                {
                    _rate = (_targetRate - _rate) * deltaTime / _bloodTimer + _rate;
                    _bloodTimer -= deltaTime;
                }
                else
                {
                    _rate = _targetRate;
                    _bloodTimer = 0;
                }

                _bloodSlider.value = _rate;
            }
        }

        /// <summary>
        /// Hiding the bubble triggers no relayout; slot 8 is the top slot, so the height it keeps
        /// moves nothing else.
        /// </summary>
        private void CloudUpdate(float deltaTime)
        {
            if (_cloudShow)
            {
                _cloudTime -= deltaTime;
                if (_cloudTime < 0)
                {
                    _cloudShow = false;
                    _cloudBg.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Centers text and badge as one row: the text shifts right by half the badge width, and
        /// the badge shifts left by half the text width. With a badge 20 wide and text 100 wide,
        /// the text center is at 10 and the badge center at -50; they meet at -40 and together span
        /// -60 to 60. The slot height is the taller of the two.
        /// </summary>
        private void ReRealm()
        {
            _textRect.anchoredPosition3D = new Vector3(_realmRect.sizeDelta.x / 2, 0, 0);
            _realmRect.anchoredPosition3D = new Vector3(-_text.preferredWidth / 2, 0, 0);
            _height[1] = Mathf.Max(_text.preferredHeight, _realmRect.sizeDelta.y);
        }

        /// <summary>
        /// Stacks the active slots upward, centering each at the running height plus half its own:
        /// heights of 15, 20 and 25 place the slots at 7.5, 25 and 47.5. Without force, positions
        /// are rewritten only from the first slot whose active state changes, and lower slots keep
        /// theirs. Inactive slots add no height.
        /// </summary>
        private void RePos(bool force = false)
        {
            float height = 0;
            bool start = force;
            for (int i = 0; i < _num; ++i)
            {
                GameObject go = _goList[i];
                bool active = _show[i] && _ready[i];
                if (active != _activeList[i])
                {
                    go.SetActive(active);
                    _activeList[i] = active;
                    start = true;
                }

                if (active)
                {
                    if (start)
                        go.transform.localPosition = new Vector3(0, height + _height[i] / 2, 0);
                    height += _height[i];
                }
            }
        }
    }
}
