/*
 * Drives one overhead nameplate on a UI canvas, built from a prefab that Gen loads asynchronously.
 * Until OK receives the loaded GameObject, every setter only caches its value; PadDone then wires
 * nine child slots of the prefab and applies the cached values. After that, setters write to the
 * UI directly and call RePos, which stacks the slots that are both shown and ready from the bottom
 * up. Each frame Update places the root at the screen position of the bound SCV's head object and
 * advances the blood and cloud timers. Del hands the pad back to NickMgr, SetInfo readies it for
 * reuse, and Destroy releases it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Zero.TelnoLio.Game;
using Zero.TelnoLio.UI;
using Zero.TelnoLio.Utils;

namespace MMO.NickUI
{
    public class NickPad1: BaseNickPad, ILen, ILoad
    {
        /// <summary>
        /// Number of slots, one per prefab child 0 to 8: 0 blood bar, 1 text with realm icon, 2 to
        /// 4 text, 5 icon, 6 effect, 7 second icon, 8 cloud.
        /// </summary>
        private const int _num = 9;
        int _type = 0;
        private GameObject _root;

        private MMO.SC.SCV _scv;
        DuckResult _dr;
        /// <summary>
        /// Set only in OK when the load gives a GameObject; each setter checks it to choose between
        /// writing to the UI and caching in the fields below.
        /// </summary>
        bool _done;
        bool _visible = true;
        GameObject _pad;

        Slider _bloodSlider;
        /// <summary>
        /// _rate is the value shown on the slider; while _bloodTimer is above zero, BloodUpdate
        /// moves it toward _targetRate.
        /// </summary>
        float _rate = 1.0f;
        float _bloodTimer;
        float _targetRate;
        string _txt = "";
        TMPro.TextMeshProUGUI _text;
        RectTransform _textRect;
        string _txt2 = "";
        TMPro.TextMeshProUGUI _text2;
        RectTransform _textRect2;
        string _txt3 = "";
        TMPro.TextMeshProUGUI _text3;
        RectTransform _textRect3;
        string _txt4 = "";
        TMPro.TextMeshProUGUI _text4;
        RectTransform _textRect4;

        /// <summary>
        /// Cached before the load finishes and applied by PadDone; a zero blood index, realm icon,
        /// atlas index or effect index means nothing is requested.
        /// </summary>
        int _bloodIndex;
        int _atlasIndex;
        int _iconIndex;
        int _atlasIndex1;
        int _iconIndex1;
        int _realmAtlas;
        int _realmIcon;
        float _realmScale;
        int _effectIndex;

        float _scale;
        float _scale1;

        string _cloudTxt = "";
        float _cloudTime;
        bool _cloudShow;

        Image _realm;
        RectTransform _realmRect;
        Image _image;
        RectTransform _imageRect;
        Image _image1;
        RectTransform _imageRect1;

        LoadGoItem _effectItem;
        GameObject _effect;



        TMPro.TextMeshProUGUI _cloudText;
        RectTransform _cloudRect;
        GameObject _cloudBg;

        /// <summary>
        /// Per-slot arrays indexed 0 to _num - 1: height in canvas units, the caller's show flag,
        /// the loaded flag, and the active state last applied to the child.
        /// </summary>
        float[] _height;
        bool[] _show;
        bool[] _ready;
        GameObject[] _goList;
        bool[] _activeList;

        NickPad1() { }

        public static BaseNickPad Gen(int type)
        {
            NickPad1 p = new NickPad1();
            p._root = NickMgr.Instance.GetRect();
            p._done = false;
            p._type = type;
            // The pad is passed as both arguments; the prefab path is picked by type, and the same
            // type is given back to NickMgr in Del.
            p._dr = DuckLoadMgr.Instance.GenDuckResult(p, p, 2);
            p._dr.ReadyToWork(NickDefine.resPath[type]);
            return p;
        }


        /// <summary>
        /// Prepares a new or pooled pad for a new owner transform and returns it so calls can be
        /// chained.
        /// </summary>
        public BaseNickPad SetInfo(Transform tr)
        {
            _root.transform.SetParent(tr);
            // Parked far off at -10000 on every axis until the next pos assignment in Update
            // places it.
            _root.transform.localPosition = Vector3.one * (-10000);
            _root.transform.localScale = Vector3.one;
            _root.transform.localRotation = Quaternion.identity;

            // New arrays start all false, so every slot stays hidden until the caller passes show
            // flags through SetShow.
            _show = new bool[_num];
            _ready = new bool[_num];
            _bloodTimer = 0;
            _cloudShow = false;

            if (_done)
            {
                // Slots 0, 1, 2, 3, 4, 7 and 8 stay ready on reuse. The icon and effect become ready
                // only when they are loaded again.
                _ready[0] = true; _ready[1] = true; _ready[2] = true; _ready[7] = true;
                _ready[3] = _ready[4] = _ready[8] = true;
                _text.text = ""; _textRect.sizeDelta = Vector2.zero;
                _text2.text = ""; _textRect2.sizeDelta = Vector2.zero;
                _text3.text = ""; _textRect3.sizeDelta = Vector2.zero;
                _text4.text = ""; _textRect4.sizeDelta = Vector2.zero;
                _realm.gameObject.SetActive(false); _realmRect.sizeDelta = Vector2.zero;
                _image.gameObject.SetActive(false); _imageRect.sizeDelta = Vector2.zero;
                _image1.gameObject.SetActive(false); _imageRect1.sizeDelta = Vector2.zero;
                _cloudText.text = ""; _cloudRect.sizeDelta = Vector2.zero;
                _cloudBg.SetActive(false);
                // Every slot but the fixed blood bar takes no height until its content is set again.
                Array.Clear(_height, 1, _num - 1);

                // Forced so every slot is repositioned with the cleared heights.
                RePos(true);
            }
            else
            {
                // No prefab yet: reset the cached values that PadDone will apply when the load
                // finishes.
                _txt = ""; _txt2 = ""; _txt3 = ""; _txt4 = "";
                _realmAtlas = 0; _realmIcon = 0; _realmScale = 0;
                _iconIndex = 0; _atlasIndex = 0; _iconIndex1 = 0; _atlasIndex1 = 0;
                _cloudTxt = "";
                _effectIndex = 0; _bloodIndex = 0; _rate = 1.0f;
            }

            return this;
        }


        
        public float scale
        {
            set
            {
                // Scales the root uniformly; slot positions are local to it, so they scale along.
                _root.transform.localScale = Vector3.one * value;
            }
        }

        public Vector3 pos
        {
            set
            {
                _root.transform.position = value;
                // Removes the local z offset left by the world-space assignment, so the root sits
                // at local z 0 under its parent.
                _root.transform.localPosition -= _root.transform.localPosition.z * Vector3.forward;
            }
        }

        public bool visible
        {
            set
            {
                _visible = value;
                _root.SetActive(_visible);
            }
            get
            {
                return _visible;
            }
        }

        public float GetLen(Transform tr)
        {
            // Returns half of DuckDefine.loadDis whatever transform is passed.
            return DuckDefine.loadDis / 2;
        }

        public void OK()
        {
            // If the combined result is not a GameObject, the loader is disposed through Crash and
            // _done stays false, so setters keep caching.
            _dr.Combine();
            if (_dr.ob is GameObject)
            {
                _done = true;
                _pad = _dr.ob as GameObject;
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

        public void Crash(string log = "")
        {
            _dr.Dispose();
        }

        public void Del()
        {
            //数据重置
            if (_scv != null)
            {
                _scv.myPad = null;
                _scv = null;
            }
            // A pad hidden through visible is made active again before it goes back to the pool.
            if (!visible) visible = true;
            if (_effect != null)
            {
                GameObject.DestroyImmediate(_effect);
                _effect = null;
            }
            if (_effectItem != null) { _effectItem.Dispose(); _effectItem = null; }
            // The loaded prefab and _done are kept, so a reused pad takes the _done branch of
            // SetInfo.
            NickMgr.Instance.RecycleNickPad(this, _root, _type);
        }

        public void Destroy()
        {
            // UI references are cleared and any effect destroyed before the root goes back to
            // NickMgr and the loader is deleted; _root is null afterwards.
            PadDel();
            NickMgr.Instance.RecycleRect(_root);
            _root = null;
            _pad = null;
            _dr.Del();
            _dr = null;
        }

        public void BindSCV(MMO.SC.SCV scv)
        {
            _scv = scv;
            // Links both ways: Update reads _scv.headGo, so a pad must be bound before its first
            // Update, and Del clears both links.
            scv.myPad = this;
        }


        /// <summary>
        /// Runs from OK once the prefab is loaded: allocates the per-slot arrays, binds each prefab
        /// child to its fields and applies what the setters cached.
        /// </summary>
        void PadDone()
        {
            _height = new float[_num];
            _goList = new GameObject[_num];
            _activeList = new bool[_num];

            _goList[0] = _pad.transform.GetChild(0).gameObject;
            _activeList[0] = true;
            // Slot 0 has child 0 as the background image and child 1 as the Slider holding the bar
            // image.
            _bloodSlider = _goList[0].transform.GetChild(1).GetComponent<Slider>();
                //血条
                USpriteMgr.Instance.SetImageSprite(NickDefine.bgAtlas, NickDefine.bgName,
                    _goList[0].transform.GetChild(0).GetComponent<Image>(),
                    NickDefine.prepareAtlas,NickDefine.prepareName);
                // Without a cached blood index the bar keeps the sprite already in the prefab.
                if (_bloodIndex != 0)
                USpriteMgr.Instance.SetImageSprite(NickDefine.bloodAtlas, _bloodIndex.GetStr(),
                    _goList[0].transform.GetChild(1).GetChild(0).GetChild(0).
                    GetComponent<Image>(),NickDefine.prepareAtlas, NickDefine.prepareName);
                _bloodSlider.value = _rate;
                // The blood bar slot has a fixed height of 15.
                _height[0] = 15;
            _ready[0] = true;

            // Slot 1 pairs the text with the realm icon; its height comes from ReRealm rather than
            // being set here.
            _goList[1] = _pad.transform.GetChild(1).gameObject;
            _realm = _goList[1].transform.GetChild(1).GetComponent<Image>();
            _realmRect = _goList[1].transform.GetChild(1).GetComponent<RectTransform>();
            _realm.gameObject.SetActive(false);
            _activeList[1] = true;
            _text = _goList[1].transform.GetChild(0).GetComponent<TMPro.TextMeshProUGUI>();
            _textRect = _goList[1].transform.GetChild(0).GetComponent<RectTransform>();
            _text.text = _txt;
            _textRect.sizeDelta = new Vector2(_text.preferredWidth, _text.preferredHeight);
            //势力徽标
            if (_realmIcon != 0)
                USpriteMgr.Instance.SetImageSprite(_realmAtlas.GetStr(), _realmIcon.GetStr(), _realm,
                    NickDefine.prepareAtlas, NickDefine.prepareName, () =>
                    {
                        _realm.gameObject.SetActive(true);
                        // The realm icon takes its sprite's preferred size times the cached
                        // _realmScale, and the layout is redone once the sprite arrives.
                        _realmRect.sizeDelta = new Vector2(_realm.preferredWidth * _realmScale,
                            _realm.preferredHeight * _realmScale);
                        ReRealm();
                        RePos(true);
                    });
            else
            {
                _realmRect.sizeDelta = Vector2.zero;
            }
            // Runs at once so _height[1] is valid before the first RePos, even if the sprite
            // callback comes later.
            ReRealm();
            _ready[1] = true;

            _goList[2] = _pad.transform.GetChild(2).gameObject;
            _activeList[2] = true;
            _text2 = _goList[2].transform.GetChild(0).GetComponent<TMPro.TextMeshProUGUI>();
            _textRect2 = _goList[2].transform.GetChild(0).GetComponent<RectTransform>();
            _text2.text = _txt2;
            _textRect2.sizeDelta = new Vector2(_text2.preferredWidth, _text2.preferredHeight);
            // Slots 2 to 4 take their text's preferred height.
            _height[2] = _text2.preferredHeight;
            _ready[2] = true;

            _goList[3] = _pad.transform.GetChild(3).gameObject;
            _activeList[3] = true;
            _text3 = _goList[3].transform.GetChild(0).GetComponent<TMPro.TextMeshProUGUI>();
            _textRect3 = _goList[3].transform.GetChild(0).GetComponent<RectTransform>();
            _text3.text = _txt3;
            _textRect3.sizeDelta = new Vector2(_text3.preferredWidth, _text3.preferredHeight);
            _height[3] = _text3.preferredHeight;
            _ready[3] = true;

            _goList[4] = _pad.transform.GetChild(4).gameObject;
            _activeList[4] = true;
            _text4 = _goList[4].transform.GetChild(0).GetComponent<TMPro.TextMeshProUGUI>();
            _textRect4 = _goList[4].transform.GetChild(0).GetComponent<RectTransform>();
            _text4.text = _txt4;
            _textRect4.sizeDelta = new Vector2(_text4.preferredWidth, _text4.preferredHeight);
            _height[4] = _text4.preferredHeight;
            _ready[4] = true;

            _goList[5] = _pad.transform.GetChild(5).gameObject;
            _activeList[5] = true;
            _image = _goList[5].transform.GetChild(0).gameObject.GetComponent<Image>();
            _imageRect = _goList[5].transform.GetChild(0).gameObject.GetComponent<RectTransform>();
            // The icon slot is ready only after its sprite callback, so RePos keeps it hidden
            // until then, and for good when no atlas index is cached.
            _ready[5] = false;
            _image.gameObject.SetActive(false);
            if (_atlasIndex != 0)
                USpriteMgr.Instance.SetImageSprite(_atlasIndex.GetStr(), _iconIndex.GetStr(),
                    _image,
                    NickDefine.prepareAtlas, NickDefine.prepareName, () =>
                    {
                        _image.gameObject.SetActive(true);
                        // Height and size use the sprite's preferred size times the cached _scale.
                        _height[5] = _image.preferredHeight* _scale;
                        _imageRect.sizeDelta = new Vector2(_image.preferredWidth* _scale, _image.preferredHeight* _scale);
                        _ready[5] = true;
                        // Not forced: if slot 5 is shown, its flip to active makes RePos rewrite
                        // positions from slot 5 upward.
                        RePos();
                    });
            else
            {
                _height[5] = 0;
            }

            _goList[6] = _pad.transform.GetChild(6).gameObject;
            _activeList[6] = true;
            // Slot 6 becomes ready in EffectOK; _height[6] is never set, so the effect adds no
            // height to the stack.
            _ready[6] = false;
            if (_effectIndex != 0)
            {
                // Any earlier loader is disposed before a new one starts.
                if (_effectItem != null) _effectItem.Dispose();
                _effectItem = new LoadGoItem(_effectIndex.GetStr(),EffectOK);
                _effectItem.StartLoad();
            }

            _goList[7] = _pad.transform.GetChild(7).gameObject;
            _activeList[7] = true;
            _image1 = _goList[7].transform.GetChild(0).gameObject.GetComponent<Image>();
            _imageRect1 = _goList[7].transform.GetChild(0).gameObject.GetComponent<RectTransform>();
            // Same rule as slot 5: ready only once the sprite callback has sized it with _scale1.
            _ready[7] = false;
            _image1.gameObject.SetActive(false);
            if (_atlasIndex1 != 0)
                USpriteMgr.Instance.SetImageSprite(_atlasIndex1.GetStr(), _iconIndex1.GetStr(),
                    _image1,
                    NickDefine.prepareAtlas, NickDefine.prepareName, () =>
                    {
                        _image1.gameObject.SetActive(true);
                        _height[7] = _image1.preferredHeight * _scale1;
                        _imageRect1.sizeDelta = new Vector2(_image1.preferredWidth * _scale1, _image1.preferredHeight * _scale1);
                        _ready[7] = true;
                        RePos();
                    });

            _goList[8] = _pad.transform.GetChild(8).gameObject;
            // Slot 8 is ready from the start; whether the cloud shows is decided by _cloudShow on
            // its background child.
            _ready[8] = true;
            _cloudBg = _goList[8].transform.GetChild(0).gameObject;
            _cloudText = _goList[8].transform.GetChild(0).GetChild(0).gameObject.GetComponent<TMPro.TextMeshProUGUI>();
            _cloudRect = _goList[8].transform.GetChild(0).gameObject.GetComponent<RectTransform>();
            _cloudBg.SetActive(_cloudShow);
            _cloudText.text = _cloudTxt;
            // The cloud box is 55 taller than its text and at least 115 wide: text 20 high and 60
            // wide gives 75 by 115, while text 100 wide gives a width of 130.
            _height[8] = _cloudText.preferredHeight + 55;
            _cloudRect.sizeDelta = new Vector2(Mathf.Max(115, _cloudText.preferredWidth + 30), _height[8]);

            // Forced so every active slot gets a position on the first layout.
            RePos(true);
        }

        void PadDel()
        {
            _bloodSlider = null;
            _text = null;

            if (_effect != null)
            {
                GameObject.DestroyImmediate(_effect);
                _effect = null;
            }
            if (_effectItem != null) { _effectItem.Dispose(); _effectItem = null; }

            _goList = null;
            _activeList = null;
        }

        //设置显示信息
        public void SetShow(bool[] show)
        {
            // Keeps the caller's array itself, not a copy, so SetShow(int, bool) writes into it;
            // RePos reads _num entries, so it needs at least nine.
            _show = show;
            if (_done)
                RePos();
        }
        public void SetShow(int index, bool show)
        {
            // Layout is redone only when the flag changes, and only once the prefab is loaded.
            if (_show[index] != show)
            {
                _show[index] = show;
                if(_done)
                RePos();
            }
        }

        /// <summary>
        /// Once loaded, the sprite is applied at once and not cached; before that, the index waits
        /// for PadDone.
        /// </summary>
        public void BloodIndex(int index)
        {
            //血条样式
            if (_done)
                USpriteMgr.Instance.SetImageSprite(NickDefine.bloodAtlas, index.GetStr(),
                    _goList[0].transform.GetChild(1).GetChild(0).GetChild(0).GetComponent<Image>(), NickDefine.prepareAtlas, NickDefine.prepareName);
            else
                _bloodIndex = index;
        }
        public void SetBlood( float rate,float time)
        {
            //血条
            if (_done)
            {
                // A time of zero or less snaps the bar; a positive time hands the change to
                // BloodUpdate to spread over that many seconds.
                if (time <= 0)
                {
                    _rate = rate;
                    _bloodTimer = 0;
                    _bloodSlider.value = _rate;
                }
                else
                {
                    _targetRate = rate;
                    _bloodTimer = time;
                }
            }
            else
            {
                // Before the load, time is ignored and PadDone shows the final rate directly.
                _rate = rate;
                _bloodTimer = 0;
            }
        }
        public void SetText(string text)
        {
            //名字（红名橙名）宣言
            if (_done)
            {
                // This text's width sets the realm icon's offset, so ReRealm runs before the
                // forced layout.
                _text.text = text;
                _textRect.sizeDelta = new Vector2(_text.preferredWidth, _text.preferredHeight);
                ReRealm();
                RePos(true);
            }
            else
                _txt = text;
        }
        public void SetText2(string text)
        {
            //头衔
            if (_done)
            {
                _text2.text = text;
                _textRect2.sizeDelta = new Vector2(_text2.preferredWidth, _text2.preferredHeight);
                _height[2] = _text2.preferredHeight;
                // A height change can move every slot above this one, hence the forced RePos.
                RePos(true);
            }
            else
                _txt2 = text;
        }
        public void SetText3(string text)
        {
            //行会、摆摊
            if (_done)
            {
                _text3.text = text;
                _textRect3.sizeDelta = new Vector2(_text3.preferredWidth, _text3.preferredHeight);
                _height[3] = _text3.preferredHeight;
                RePos(true);
            }
            else
                _txt3 = text;
        }
        public void SetText4(string text)
        {
            //情侣、夫妻
            if (_done)
            {
                _text4.text = text;
                _textRect4.sizeDelta = new Vector2(_text4.preferredWidth, _text4.preferredHeight);
                _height[4] = _text4.preferredHeight;
                RePos(true);
            }
            else
                _txt4 = text;
        }
        public void SetRealm(int realmAtlas,int realmIcon,float scale)
        {
            if (_done)
            {
                // The old icon stays hidden until the new sprite arrives; with realmIcon 0 the
                // icon gets zero size and the text is centred alone.
                _realm.gameObject.SetActive(false);
                //势力徽标
                if (realmIcon != 0)
                    USpriteMgr.Instance.SetImageSprite(realmAtlas.GetStr(), realmIcon.GetStr(), _realm,
                        NickDefine.prepareAtlas, NickDefine.prepareName, () =>
                        {
                            _realm.gameObject.SetActive(true);
                            _realmRect.sizeDelta = new Vector2(_realm.preferredWidth * scale, _realm.preferredHeight * scale);
                            ReRealm();
                            RePos(true);
                        });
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
        public void SetIcon(int atlasIndex, int iconIndex, float scale)
        {
            //头像
            if (_done)
            {
                // With atlasIndex 0 no sprite is requested, so the slot stays not ready and the
                // next RePos hides it.
                _ready[5] = false;
                _image.gameObject.SetActive(false);
                if (atlasIndex != 0)
                    USpriteMgr.Instance.SetImageSprite(atlasIndex.GetStr(), iconIndex.GetStr(), _image,
                        NickDefine.prepareAtlas, NickDefine.prepareName, () =>
                        {
                            _image.gameObject.SetActive(true);
                            _height[5] = _image.preferredHeight * scale;
                            _imageRect.sizeDelta = new Vector2(_image.preferredWidth * scale, _image.preferredHeight * scale);
                            _ready[5] = true;
                            RePos(true);
                        });
            }
            else
            {
                _atlasIndex = atlasIndex;
                _iconIndex = iconIndex;
                _scale = scale;
            }
        }
        public void SetIcon1(int atlasIndex, int iconIndex, float scale)
        {
            //徽标
            if (_done)
            {
                // The slot is not ready until the new sprite's callback sizes it with the given
                // scale.
                _ready[7] = false;
                USpriteMgr.Instance.SetImageSprite(atlasIndex.GetStr(), iconIndex.GetStr(), _image1,
                    NickDefine.prepareAtlas, NickDefine.prepareName, () =>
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
        public void SetEffect(int effectIndex)
        {
            if (_done)
            {
                // The effect slot becomes ready again in EffectOK.
                _ready[6] = false;
                // The current effect and its loader are released before a new load starts.
                if (_effect != null) GameObject.DestroyImmediate(_effect);
                if (_effectItem != null) _effectItem.Dispose();
                _effectItem = new LoadGoItem(effectIndex.GetStr(), EffectOK);
                _effectItem.StartLoad();
            }
            else
                _effectIndex = effectIndex;
        }

        /// <summary>
        /// The loaded effect is parented under child 6, the effect slot, and takes the pad's layer so
        /// the UI camera renders it.
        /// </summary>
        void EffectOK(UnityEngine.Object go)
        {
            // If the result is not a GameObject, slot 6 stays not ready and hidden.
            _effect = go as GameObject;
            if (_effect != null)
            {
                _ready[6] = true;
                _effect.transform.SetParent(_pad.transform.GetChild(6));
                _effect.transform.localScale = Vector3.one;
                _effect.transform.localPosition = Vector3.zero;
                DuckUtils.ApplyLayer(_effect.transform, _pad.layer);
                // Not forced: the slot adds no height, and its flip to active already rewrites
                // positions from slot 6 up.
                RePos();
            }
        }

        public void SetCloud(string txt,float time)
        {
            // _cloudShow and _cloudTime are set even before the load, so PadDone shows the cached
            // text and Update counts it down once loaded.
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
            {
                _cloudTxt = txt;
            }
        }

        public void Update(float deltaTime,Camera main, Camera ui)
        {
            // The head's world position goes to screen space through the main camera and then to
            // canvas space through the UI camera; this runs even before the prefab is loaded.
            pos = NickDefine.ScreenToCanvas(NickDefine.WorldToScreen(_scv.headGo.transform.position, main), ui);
            if (_done)
            {
                BloodUpdate(deltaTime);
                CloudUpdate(deltaTime);
            }
        }

        void BloodUpdate(float deltaTime)
        {
            if (_bloodTimer > 0)
            {
                if(_bloodTimer > deltaTime)
                {
                    // Each step closes deltaTime / _bloodTimer of the remaining gap, which is
                    // linear over the whole time: from 1 toward 0.5 over 1 s in steps of 0.25 s
                    // gives 0.875, then 0.75, and the last step snaps to the target.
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

        void CloudUpdate(float deltaTime)
        {
            if (_cloudShow)
            {
                _cloudTime -= deltaTime;
                // Only the background is hidden; the slot keeps its place and height in the stack.
                if (_cloudTime < 0)
                {
                    _cloudShow = false;
                    _cloudBg.SetActive(false);
                }
            }
        }

        void ReRealm()
        {
            // Shifts the text right by half the icon width and the icon left by half the text
            // width, centring the pair: icon 40 and text 100 wide put the text at 20, spanning -30
            // to 70, and the icon at -50, spanning -70 to -30.
            _textRect.anchoredPosition3D = new Vector3(_realmRect.sizeDelta.x / 2, 0, 0);
            _realmRect.anchoredPosition3D = new Vector3(-_text.preferredWidth / 2, 0, 0);
            // The slot is as tall as the taller of the text and the icon.
            _height[1] = Mathf.Max(_text.preferredHeight, _realmRect.sizeDelta.y);
        }

        void RePos(bool force = false)
        {
            float height = 0;
            // With force every active slot is placed; otherwise placement starts at the first slot
            // whose active state flips, so callers that change the height of an already visible
            // slot pass true.
            bool start = force;
            for (int i = 0; i < _num; i++)
            {
                var go = _goList[i];
                // A slot shows only when the caller wants it and its content is loaded.
                var active = _show[i] && _ready[i];

                if (active != _activeList[i])
                {
                    go.SetActive(active);
                    _activeList[i] = active;
                    start = true;
                }

                // Slots stack from 0 at the bottom, each centred in its band: heights 15, 30,
                // hidden, 20 put slots 0, 1 and 3 at y 7.5, 30 and 55.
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
