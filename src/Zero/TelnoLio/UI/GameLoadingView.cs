/*
 * Drives a single shared loading screen: it keeps the progress value, progress label, notice and
 * version text in fields, so values set before a view exists are pushed to the UI when SetViewGO
 * binds the view's child widgets. Total progress is a weighted sum of per-task progress.
 * SetTaskProgresses registers weights, and task updates arrive from the TaskProgUpdated event,
 * SetTaskProg or the _SmoothLoad coroutine; UpdateTotalProgress folds them into SetProgress. Three
 * coroutines on CoroutineHelper handle smooth loading, rotating notices and delayed hiding, and
 * each starter stops its previous run first. With isAutoShowHide on, the float SetProgress
 * overloads hide the view once progress reaches 1 and fire a one-shot callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Collections;

using Zero.Plugins.UI;
using Zero.Plugins.Base;
using Zero.TelnoLio.Base;
using Zero.TelnoLio.Utils;
using Zero.TelnoLio.Game;

namespace Zero.TelnoLio.UI
{
    public class GameLoadingView
    {
        private double ____showSortIndex = 0;

        /// <summary>
        /// Created eagerly; the private constructor leaves this as the only instance.
        /// </summary>
        private static readonly GameLoadingView _instance = new GameLoadingView();
        
        public static GameLoadingView Instance
		{
		    get { return _instance; }
		}

        /// <summary>
        /// Invoked at most once, by _CheckAuto when progress reaches 1 in auto mode; StopAll and
        /// any SetActive that changes the view's visibility discard it.
        /// </summary>
        private System.Action _autoHideCallback = null;

        /// <summary>
        /// Cached display values; UpdateViewGO reapplies them whenever a new view is attached.
        /// </summary>
        private float _progress = 0.0f;
        private string _progressContent = "";
        private string _noticeContent = "";
        private string _versionContent = "";

        /// <summary>
        /// Desired visibility, recorded even when no view is attached; UpdateViewGO applies it
        /// later, and the rotating-notice loop stops once it is false.
        /// </summary>
        private bool _isActive = true;
        private bool _isAutoShowHide = false;

        /// <summary>
        /// Weight of each registered task; the key set always matches _curSubProgDict because
        /// SetTaskProgresses fills both together.
        /// </summary>
        private Dictionary<GameLoadingTaskType, float> _subProgDict =
            new Dictionary<GameLoadingTaskType, float>(keyComparer);
        /// <summary>
        /// Current progress of each registered task; total = sum of weight times progress, e.g.
        /// weights 0.3 and 0.7 at progress 1 and 0.5 give 0.3 + 0.35 = 0.65.
        /// </summary>
        private Dictionary<GameLoadingTaskType, float> _curSubProgDict =
            new Dictionary<GameLoadingTaskType, float>(keyComparer);

        /// <summary>
        /// Compares task types by enum equality and hashes them by their integer value.
        /// </summary>
        class GLTTEqualityComparer : IEqualityComparer<GameLoadingTaskType>
        {
            public bool Equals(GameLoadingTaskType x, GameLoadingTaskType y)
            {
                return x == y;
            }

            public int GetHashCode(GameLoadingTaskType obj)
            {
                return (int)obj;
            }
        }

        static GLTTEqualityComparer keyComparer = new GLTTEqualityComparer();

        private GameLoadingView() { }

        public float progress { get { return _progress; } }
        /// <summary>
        /// Null until SetViewGO has attached a view.
        /// </summary>
        public UnityEngine.GameObject gameObject { get { if (null != _viewGO) return _viewGO; return null; } }

        public double __showSortIndex
        {
            get
            {
                return ____showSortIndex;
            }
            set
            {
                ____showSortIndex = value;
            }
        }

        //是否自己主动关闭自己
        public bool isAutoShowHide
        {
            get
            {
                return _isAutoShowHide;
            }
            set
            {
                // Returns early when the value is unchanged, so _CheckAuto runs only on a real
                // toggle; switching on while progress is already 1 hides the view and fires the
                // callback immediately.
                if (_isAutoShowHide == value) return;

                _isAutoShowHide = value;
                _CheckAuto();
            }
        }

        public Transform viewTransform
        {
            get
            {
                if (null != _viewGO) return _viewGO.transform;
                return null;
            }
        }
        /// <summary>
        /// Subscribes OnTaskProgUpdated to the task-progress event; without this call only
        /// SetTaskProg and SmoothLoading move task progress.
        /// </summary>
        public void Init()
        {
            EventDispatcher.AddEventListener<GameLoadingTaskType, float>(GameLoadingEvent.TaskProgUpdated,
               OnTaskProgUpdated);
        }

        /// <summary>
        /// /是否显示滚动条
        /// </summary>
        public void ShowSlider(bool show)
        {
            // Unity's boolean test on an object is false both when the reference is null and when
            // the object is destroyed.
            if (_progSlider)
            {
                _progSlider.gameObject.SetActive(show);
            }
        }
        /// <summary>
        /// 是否显示提示文本
        /// </summary>
        public void ShowTipText(bool show)
        {
            if (_tipText)
            {
                _tipText.gameObject.SetActive(show);
            }
        }

        /// <summary>
        /// loading界面初始化，各子任务进度可以始终是0。
        /// </summary>
        public void SetViewGO(GameObject viewGO)
        {
            // The slider and handle are used below without null checks, so viewGO must contain
            // "SldLoading" and the handle image at its path.
            if (null != viewGO)
            {
                _viewGO = viewGO;

                _progSlider = UGUITools.GetChildComponent<Slider>(viewGO, "SldLoading");

                _progInfoText = UGUITools.GetChildComponent<Text>(viewGO, "SldLoading/Text");

                _noticeText = UGUITools.GetChildComponent<Text>(viewGO, "NoticePanel/Text");

                _versionText = UGUITools.GetChildComponent<Text>(viewGO, "TextVersion");

                _imgBg = UGUITools.GetChildComponent<RawImage>(viewGO, "Bg");
                _tipText = UGUITools.GetChildComponent<Text>(viewGO, "TextTips");
                _sliderHandle = UGUITools.FindChild(viewGO, "SldLoading/HandleSlideArea/Handle/Image2");

                // Adds the rotation tween to the handle image only if it does not already have
                // one, so re-binding the same view adds no duplicates.
                if (_sliderHandle.GetComponent<RotationTween>() == null)
                {
                    _sliderHandle.AddComponent<RotationTween>();
                }

                // Pushes the cached progress and texts into the new widgets, then applies the
                // recorded visibility.
                UpdateViewGO();

                // Both go on TopLayer; order 101 draws the slider above the rest of the view at
                // 100.
                AddCanvas(_viewGO, 100);
                AddCanvas(_progSlider.gameObject, 101);
            }
            else
            {
                // Only the references are dropped; cached texts and progress stay in fields so a
                // later SetViewGO restores them.
                _viewGO = null;
                _progSlider = null;
                _progInfoText = null;
                _noticeText = null;
                _versionText = null;
                _imgBg = null;
                _sliderHandle = null;
            }
        }
        private void AddCanvas(GameObject go, int order)
        {
            var cd = go.GetComponent<CanvasDepth>();
            if (cd == null) cd = go.AddComponent<CanvasDepth>();
            cd.SetLayerAndOrder("TopLayer", order, true);
        }

        public void SetTaskProgresses(GameLoadingTaskType[] subTaskTypeList, float[] subProgList)
        {
            // Null, empty or mismatched arrays are ignored and the previously registered weights
            // stay in effect.
            if (null == subTaskTypeList || null == subProgList ||
                subTaskTypeList.Length != subProgList.Length || subTaskTypeList.Length <= 0)
            {
                return;
            }

            // Each call replaces all tasks and restarts every listed task at 0; a task type listed
            // twice keeps its last weight.
            _subProgDict.Clear();
            _curSubProgDict.Clear();
            for (int i = 0; i < subTaskTypeList.Length; ++i)
            {
                _subProgDict[subTaskTypeList[i]] = subProgList[i];
                _curSubProgDict[subTaskTypeList[i]] = 0f;
            }
        }

        public void SetTaskProgresses(object[] l)
        {
            // Expects a flat array with task types in the first half and weights in the second,
            // e.g. [A, B, 0.4, 0.6] gives len 2; with an odd length the last element is ignored.
            int len = l.Length / 2;
            GameLoadingTaskType[] subTaskTypeList = new GameLoadingTaskType[len];
            float[] subProgList = new float[len];

            for (var i = 0; i < len; ++i) subTaskTypeList[i] = (GameLoadingTaskType)l[i];
            for (var i = 0; i < len; ++i) subProgList[i] = System.Convert.ToSingle(l[i + len]);

            SetTaskProgresses(subTaskTypeList, subProgList);
        }

        /// <summary>
        /// With no view attached only _isActive is recorded, apart from the background clear below.
        /// </summary>
        public void SetActive(bool isActive,bool at_once = false)
        {
            _isActive = isActive;
            if (null != _viewGO)
            {
                if (isActive != _viewGO.activeSelf)
                {
                    // Any real visibility change discards a pending auto-hide callback.
                    _autoHideCallback = null;
                    if (null != _viewGO)
                    {
                        if(isActive == true)
                        {
                            EndDisappear();
                            _viewGO.SetActive(isActive);
                        }
                        else
                        {
                            // A positive delay without at_once keeps the view visible and starts
                            // one delayed hide; further hide requests while it is pending do not
                            // restart the timer, because activeSelf is still true.
                            if (_delayDisapperTime > 0 && at_once == false)
                            {
                                if (_delayDisapper == null)
                                    DelayDisappear(_delayDisapperTime);
                            }
                            else
                            {
                                EndDisappear();
                                _viewGO.SetActive(isActive);
                            }
                        }
                    }
                }
                else if (isActive)
                {
                    // A show while a delayed hide is pending cancels the hide.
                    EndDisappear();
                }
            }

            // Every hide request, delayed or not and even with no view, clears the frozen camera
            // background right away.
            if (isActive == false)
            {
                ClearMainCameraLastFrameTex();
            }
        }

        /// <summary>
        /// Shows the main camera's render texture as an opaque background and makes the common
        /// background transparent; with no render texture it falls back to clearing.
        /// </summary>
        public void ShowMainCameraLastFrameTex()
        {
            BaseLogger.Assert(_imgBg != null, "GameLoadingView _imgBg is null");

            if (GameCameraManager.Instance.MainCameraRenderTexture != null)
            {
                _imgBg.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                _imgBg.texture = GameCameraManager.Instance.MainCameraRenderTexture;
                CommonBG.Instance.SetBGColor(new Color(0.0f, 0.0f, 0.0f, 0.0f));
            }
            else
            {
                ClearMainCameraLastFrameTex();
            }
        }

        public void ClearMainCameraLastFrameTex()
        {
            BaseLogger.Assert(_imgBg != null, "GameLoadingView _imgBg is null");
            // Zero alpha hides the raw image before the camera's render texture is reset.
            if (null != _imgBg) _imgBg.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
            GameCameraManager.Instance.RetsetMainCameraRenderTexture();
        }

        //通知是否显示
        public bool IsShowNotice()
        {
            // The notice counts as shown only when the text exists and is enabled; the
            // rotating-notice loop depends on this.
            return null != _noticeText && _noticeText.enabled;
        }

        /// <summary>
        /// Notice and version text are always toggled together.
        /// </summary>
        public void SetShowNoticeState(bool isShow)
        {
            if (null != _noticeText)
            {
                _noticeText.enabled = isShow;
            }

            if (null != _versionText)
            {
                _versionText.enabled = isShow;
            }
        }

        void SetSliderValue(float value)
        {
            if (null != _progSlider) _progSlider.value = value;
        }

        /// <summary>
        /// 读取进度描述方式
        /// </summary>
        public void SetProgress(float p, GameLoadingTaskType t = GameLoadingTaskType.None)
        {
            // Label example: task GameScene with p = 0.456 rounds 45.6 to 46, giving "进入场景 46%";
            // with the default None the description is empty, so the label starts with a space.
            _progress = p;
            SetSliderValue(_progress);
            _progressContent = string.Format("{0} {1:F0}%", ToTaskProgDesc(t), Mathf.RoundToInt(_progress * 100));
            if (null != _progInfoText) _progInfoText.text = _progressContent;

            _CheckAuto();
        }
        /// <summary>
        /// Label-only overload: leaves progress, the slider and auto-hide untouched.
        /// </summary>
        public void SetProgress(string value)
        {
            _progressContent = value;
            if (null != _progInfoText) _progInfoText.text = _progressContent;
        }

        /// <summary>
        /// Like the overload above, but the caller supplies the whole label text.
        /// </summary>
        public void SetProgress(float p, string value)
        {
            _progress = p;
            SetSliderValue(_progress);
            _progressContent = value;
            if (null != _progInfoText) _progInfoText.text = _progressContent;

            _CheckAuto();
        }

        public void SetNotice(string content)
        {
            // A notice set by hand cancels the rotating notices.
            EndDelayTimeChange();

            _noticeContent = content;
            if (null != _noticeText) _noticeText.text = _noticeContent;
        }

        public void SetVersion(string content)
        {
            _versionContent = content;
            if (null != _versionText) _versionText.text = _versionContent;
        }

        /// <summary>
        /// Tasks not registered by SetTaskProgresses are ignored; progress replaces the stored
        /// value instead of adding to it.
        /// </summary>
        public void SetTaskProg(GameLoadingTaskType taskType, float progress)
        {
            if (_curSubProgDict.ContainsKey(taskType))
            {
                _curSubProgDict[taskType] = progress;
                UpdateTotalProgress(taskType, progress);
            }
        }

        /// <summary>
        /// Only one smooth load runs at a time; starting a new one stops the previous one.
        /// </summary>
        public void SmoothLoading(GameLoadingTaskType taskType, float time, float speed, float waitTime)
        {
            EndSmoothLoading();
            _loadingCor = CoroutineHelper.Instance.StartCoroutine(_SmoothLoad(taskType, time, speed, waitTime));
        }

        public void EndSmoothLoading()
        {
            if (_loadingCor != null)
            {
                CoroutineHelper.Instance.StopCoroutine(_loadingCor);
                _loadingCor = null;
            }
        }

        /// <summary>
        /// Restarts the rotating notice, replacing any rotation already running.
        /// </summary>
        public void DelayTimeChangeNotice(string[] noticeList, float delayTime)
        {
            EndDelayTimeChange();
            _changeNotice = CoroutineHelper.Instance.StartCoroutine(_DelayTimeChange(noticeList, delayTime));
        }

        public void EndDelayTimeChange()
        {
            if (_changeNotice != null)
            {
                CoroutineHelper.Instance.StopCoroutine(_changeNotice);
                _changeNotice = null;
            }
        }

        /// <summary>
        /// Cancels any pending delayed hide before scheduling a new one.
        /// </summary>
        private void DelayDisappear(float time)
        {
            EndDisappear();
            _delayDisapper = CoroutineHelper.Instance.StartCoroutine(_DelayDisappear(time));
        }

        private void EndDisappear()
        {
            if (_delayDisapper != null)
            {
                CoroutineHelper.Instance.StopCoroutine(_delayDisapper);
                _delayDisapper = null;
            }
        }

        public void SetAutoHideCallback(System.Action autoHideCallback)
        {
            _autoHideCallback = autoHideCallback;
        }

        /// <summary>
        /// A pending delayed hide is completed at once instead of being dropped, so the view does
        /// not stay visible; then every coroutine is stopped and the callback cleared.
        /// </summary>
        public void StopAll()
        {
            EndDelayTimeChange();
            if (_delayDisapper != null)
            {
                SetActive(false, true);
            }
            EndDisappear();
            EndSmoothLoading();
            _autoHideCallback = null;
        }

        void _CheckAuto()
        {
            if (_isAutoShowHide)
            {
                // Progress within 0.001 of 1 counts as finished, e.g. 0.9995.
                bool unfinished = Mathf.Abs(1.0f - progress) >= 0.001f;
                if (!unfinished)
                {
                    // The callback is copied first because StopAll clears the field.
                    var cb = _autoHideCallback;

                    StopAll();
                    if (null != cb)
                    {
                        cb();
                    }
                }

                // While unfinished, every progress update also re-shows the view; when finished
                // this requests a hide.
                SetActive(unfinished);
            }
        }


        //延时消失的协程
        private System.Collections.IEnumerator _DelayDisappear(float time)
        {
            // WaitForSeconds uses scaled game time; at_once then hides immediately instead of
            // starting another delay.
            yield return new UnityEngine.WaitForSeconds(time);
            SetActive(false, true);
            yield break;
        }

        //改变的通知的协程
        private System.Collections.IEnumerator _DelayTimeChange(string[] noticeList, float delayTime)
        {
            // The loop stops when the notice text is disabled or the view is marked inactive.
            // The text is set directly: SetNotice would stop this coroutine. noticeList must be
            // non-empty.
            while (IsShowNotice() && _isActive)
            {
                // The integer Random.Range excludes its upper bound, so the index is always within
                // the list.
                _noticeContent = noticeList[UnityEngine.Random.Range(0, noticeList.Length)];
                if (null != _noticeText) _noticeText.text = _noticeContent;
                yield return new UnityEngine.WaitForSeconds(delayTime);
            }
            yield return true;
            yield break;
        }

        /// <summary>
        /// Simulates progress for one registered task: every waitTime seconds it adds speed, and
        /// frames late by several steps catch up in one addition; waitTime must be positive because
        /// elapsed time is divided by it.
        /// </summary>
        private System.Collections.IEnumerator _SmoothLoad(GameLoadingTaskType taskType, float time, float speed, float waitTime)
        {
            float startTime = Time.unscaledTime, curTime = startTime;

            int adtCount = 0;
            // An unregistered task ends the coroutine without touching any progress.
            if (!_curSubProgDict.ContainsKey(taskType))
            {
                yield return false;
                yield break;
            }

            int nowStep = 0;
            while (true)
            {
                curTime = Time.unscaledTime;
                // Once the time budget has elapsed, the task is marked complete and the total shown.
                if (curTime - startTime >= time)
                {
                    // When the time budget runs out, the task jumps to 1 whatever speed has
                    // reached.
                    _curSubProgDict[taskType] = 1;
                    UpdateTotalProgress(taskType, 1.0f);
                    break;
                }

                // Example: waitTime 0.5, speed 0.1 and 1.2 s elapsed give adtCount 2; from nowStep
                // 0 that adds 0.2.
                adtCount = Mathf.FloorToInt((curTime - startTime) / waitTime);
                if (nowStep < adtCount)
                {
                    _curSubProgDict[taskType] = _curSubProgDict[taskType] + speed * (adtCount - nowStep);
                    nowStep = adtCount;
                    // Going past 1 is capped and ends the loop early.
                    if (_curSubProgDict[taskType] > 1.0f)
                    {
                        _curSubProgDict[taskType] = 1.0f;
                        UpdateTotalProgress(taskType, 1.0f);
                        break;
                    }
                    else UpdateTotalProgress(taskType, _curSubProgDict[taskType]);
                }

                yield return new UnityEngine.WaitForSeconds(waitTime);
            }

            // Both exits leave the task at 1, so with a non-negative speed this step only keeps it
            // at 1 and recomputes the total once more.
            adtCount = Mathf.FloorToInt(time / waitTime);
            if (nowStep < adtCount)
            {
                _curSubProgDict[taskType] = _curSubProgDict[taskType] + speed * (adtCount - nowStep);
                nowStep = adtCount;
                if (_curSubProgDict[taskType] > 1.0f)
                {
                    _curSubProgDict[taskType] = 1.0f;
                    UpdateTotalProgress(taskType, 1.0f);
                }
                else UpdateTotalProgress(taskType, _curSubProgDict[taskType]);
            }

            yield return true;
            yield break;
        }

        /// <summary>
        /// Zero or less makes every hide immediate.
        /// </summary>
        public float delayDisapperTime
        { 
            get { return _delayDisapperTime; }
            set { _delayDisapperTime = value; }
        }


        private void UpdateViewGO()
        {
            SetSliderValue(_progress);
            if (null != _progInfoText) _progInfoText.text = _progressContent;
            if (null != _noticeText) _noticeText.text = _noticeContent;
            if (null != _versionText) _versionText.text = _versionContent;

            // Also re-evaluates visibility against the newly bound view.
            SetActive(_isActive);
        }

        /// <summary>
        /// Event handler with the same rule as SetTaskProg: unregistered tasks are ignored.
        /// </summary>
        private void OnTaskProgUpdated(GameLoadingTaskType taskType, float progress)
        {
            if (_curSubProgDict.ContainsKey(taskType))
            {
                _curSubProgDict[taskType] = progress;
                UpdateTotalProgress(taskType, progress);
            }
        }

        /// <summary>
        /// Recomputes the total from every registered task, not just the one that changed; the
        /// label names the changed task. Auto-hide needs the total to reach 1, so the weights must
        /// add up to 1 for that to happen.
        /// </summary>
        private void UpdateTotalProgress(GameLoadingTaskType curTaskType, float curTaskProg)
        {
            float totalProg = 0.0f;
            foreach (KeyValuePair<GameLoadingTaskType, float> kv in _curSubProgDict)
            {
                float s = _subProgDict[kv.Key];
                totalProg += (s * kv.Value);
            }

            SetProgress(totalProg, curTaskType);
        }

        /// <summary>
        /// Several loading stages share one label; None and any unlisted type give an empty string.
        /// </summary>
        private static string ToTaskProgDesc(GameLoadingTaskType taskType)
        {
            switch (taskType)
            {
                case GameLoadingTaskType.GameUpdate:
                    return "更新游戏";

                case GameLoadingTaskType.ResDepFile:
                case GameLoadingTaskType.ShaderList:
                case GameLoadingTaskType.GameCritRes:
                case GameLoadingTaskType.GameInit:
                    return "初始化游戏";

                case GameLoadingTaskType.Login:
                    return "登录账号";

                case GameLoadingTaskType.ConnectToServer:
                    return "连接服务器";

                case GameLoadingTaskType.ResPreloadForCreateRole:
                case GameLoadingTaskType.GameScenePreload:
                    return "正在准备资源";

                case GameLoadingTaskType.GameScene:
                    return "进入场景";

                case GameLoadingTaskType.ChangeRoles:
                    return "切换角色";

                case GameLoadingTaskType.DLCUpdate:
                    return "额外资源更新";

                default:
                    return "";
            }
        }


        /// <summary>
        /// Widgets bound by SetViewGO; all are null until a view is attached.
        /// </summary>
        private GameObject   _viewGO = null;
        private Slider      _progSlider = null;
        private Text        _progInfoText = null;   ///< 进度的文字描述
        private Text        _noticeText = null;     ///< 通知文字
        private Text        _versionText = null;     ///版本号
        private Text        _tipText = null;
        private RawImage    _imgBg = null;
        private GameObject  _sliderHandle=null;

        /// <summary>
        /// A non-null handle means that coroutine was started and not yet stopped through its End
        /// method; the stop methods check these handles.
        /// </summary>
        private Coroutine _loadingCor = null;
        private Coroutine _changeNotice = null;
        private Coroutine _delayDisapper = null;
        private float _delayDisapperTime = 0.0f;
    }
}
