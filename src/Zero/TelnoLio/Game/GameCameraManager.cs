/*
 * Drives the main camera each time GCMUpdate is called. It refreshes three CameraTarget helpers
 * (target, caster, orbit centre), then advances a phased GameCameraAction and a timed CameraAction
 * tween. It then places and turns the transform according to the CameraState, adds a decaying
 * shake offset, and fades renderers that block the line from camera to caster. The tweens and the
 * placement share the fields OffsetDir, Distance, Ver, Hor, Rot and Fov: tweens write them, and
 * the placement reads them. AwakeProc must run before anything else, since it sets Instance,
 * builds the helpers and finds both cameras. The component can also briefly render the main camera
 * into a RenderTexture and copy one frame from it.
 */
using UnityEngine;
using System.Collections;
using Zero.Plugins.Utils;
using Zero.TelnoLio.UI;
using Zero.TelnoLio.Base;
using System;
using System.Collections.Generic;

namespace Zero.TelnoLio.Game
{
	/// <summary>
	/// Placement modes, as GCMUpdate applies them: 默认 only sets rotation from Ver/Hor/Rot and
	/// leaves position alone; 锁定 looks at the target; 上帝 follows the caster with a world-space
	/// offset; 肩扛 rotates the offset by the caster's rotation; 聚焦 rotates it toward the target and
	/// looks at the target.
	/// </summary>
	public enum CameraState
	{
		默认 = 0,
		锁定模式,			// 不会因为角色自己变化而变化
		上帝模式,			// 跟随target角色，但指向和朝向固定
		肩扛模式,			// 根据target角色的朝向方向来决定自身朝向和位置
		聚焦模式			// 巫师3的镜头模式，总是看向目标
	}

	public class GameCameraManager : MonoBehaviour
	{
		/// <summary>
		/// Per-layer cull distances copied into mainCamera.layerCullDistances by
		/// UpdateCullDistances. SetupCameraLayerCullDistances resets them to 40…90, which replaces
		/// inspector values once AwakeProc has run.
		/// </summary>
		public float CullDist1 = 40;
		public float CullDist2 = 50;
		public float CullDist3 = 60;
		public float CullDist4 = 70;
		public float CullDist5 = 80;
		public float CullDist6 = 90;

		/// <summary>
		/// Defaults restored by ResetDefault and used as the goal of ReSetToGameCamera; only
		/// SetDefault changes them.
		/// </summary>
		private Vector3 default_OffsetDir = new Vector3(0, 1, -1);
		private float default_Distance = 0;
		private float default_Ver = 0;
		private float default_Hor = 0;
		private float default_Rot = 0;
		private float default_Fov = 35;
		
		/// <summary>
		/// Objects faded on the previous GCMUpdate and on the current one; those in the first list
		/// but not the second get their colour restored.
		/// </summary>
		List<GameObject> lastColliderObject = new List<GameObject>();
		List<GameObject> colliderObject = new List<GameObject>();
		
		/// <summary>
		/// Live placement parameters: Ver/Hor/Rot are Euler degrees, the camera sits Distance along
		/// normalized OffsetDir from the caster, and Fov is written to the Camera every GCMUpdate.
		/// </summary>
		[SerializeField] private Vector3 OffsetDir = new Vector3(0, 1, -1);
		[SerializeField] private float Distance = 0;
		[SerializeField] private float Ver = 0;
		[SerializeField] private float Hor = 0;
		[SerializeField] private float Rot = 0;
		[SerializeField] private float Fov = 0;

		/// <summary>
		/// Valid only after AwakeProc has created the caster helper.
		/// </summary>
		public GameObject cameraCasterGo {
			get { return cameraCasterT.gameObject; }
		}
		public Vector3 offsetDir {
			get { return OffsetDir; }
		}
		public float distance {
			get { return Distance; }
		}
		public float ver {
			get { return Ver; }
		}
		public float hor {
			get { return Hor; }
		}
		public float rot {
			get { return Rot; }
		}
		public float fov {
			get { return Fov; }
		}

		/// <summary>
		/// Null until AwakeProc assigns it.
		/// </summary>
		public static GameCameraManager Instance {
			get { return _instance; }
		}
		
		/// <summary>
		/// Offset added to the position at the end of GCMUpdate and subtracted at the start of the
		/// next one.
		/// </summary>
		private Vector3 shakeVec = Vector3.zero;
		
		/// <summary>
		/// The three helpers are created by AwakeProc under one shared parent object.
		/// </summary>
		private CameraTarget cameraTarget;
		private Transform cameraTargetT;

		public CameraTarget cameraCaster;
		private Transform cameraCasterT;
		
		private CameraTarget cameraGlobalCenter;
		private Transform cameraGlobalCenterT;
		
		private Camera uiCamera;
		private Camera mainCamera;
		
		/// <summary>
		/// Seconds before GCMUpdate clears the main camera's targetTexture. SetMainRenderToTexture
		/// restarts it, and GCMUpdate counts it down.
		/// </summary>
		private const float MAX_RENDER_TEXTURE_TIME = 6;
		private float cur_render_texture_time = MAX_RENDER_TEXTURE_TIME;
		/// <summary>
		/// 设置 MainCamera 渲染到 RenderTexture 上，暂定6秒后渲染回来
		/// </summary>
		private RenderTexture m_mainCameraRenderTexture;
		/// <summary>
		/// Releases the previous texture, then creates a screen-sized one with a 16-bit depth
		/// buffer and points the main camera at it. It hides the loading tip text and restarts the
		/// countdown, so the camera goes back to the screen after about six seconds unless
		/// RetsetMainCameraRenderTexture runs first.
		/// </summary>
		public void SetMainRenderToTexture ()
		{
			if (m_mainCameraRenderTexture != null) {
				m_mainCameraRenderTexture.Release ();
				m_mainCameraRenderTexture = null;
			}

			if (m_mainCameraRenderTexture == null) {
				m_mainCameraRenderTexture = new RenderTexture (ScreenResizeHelper.width, ScreenResizeHelper.height, 16);
			}

			GetMainCamera ().targetTexture = m_mainCameraRenderTexture;

			GameLoadingView.Instance.ShowTipText (false);
			cur_render_texture_time = MAX_RENDER_TEXTURE_TIME;
		}
		/// <summary>
		/// Reading this when no texture exists also redirects the main camera into a new texture,
		/// as a side effect.
		/// </summary>
		public RenderTexture MainCameraRenderTexture {
			get {
				if (m_mainCameraRenderTexture == null) {
					SetMainRenderToTexture ();
				}

				return m_mainCameraRenderTexture;
			}
		}
		/// <summary>
		/// Sends the camera back to the screen; the texture object is kept and stays readable
		/// through MainCameraRenderTexture.
		/// </summary>
		public void RetsetMainCameraRenderTexture ()
		{
			GetMainCamera ().targetTexture = null;
		}

		private Texture2D m_mainCameraTexture ;
		/// <summary>
		/// MainCamera 截一帧的当前渲染到  One Frame上
		/// </summary>
		public void ShootMainCamera ()
		{ 
			// The coroutine runs on CoroutineHelper.Instance rather than on this component.
			CoroutineHelper.Instance.StartCoroutine (_ShootMainCamera ());
		}
		IEnumerator _ShootMainCamera ()
		{
			// 先渲染到RenderTexture上
			SetMainRenderToTexture ();
			yield return new WaitForEndOfFrame ();

			// 把RenderTexture上的内容一份赋到Tex2D上
			RenderTexture renderTexture = MainCameraRenderTexture;

			// ReadPixels copies from RenderTexture.active. The wait until the end of the frame
			// lets the camera render into the texture first. The texture of an earlier shot goes.
			if (m_mainCameraTexture != null)
				Destroy (m_mainCameraTexture);
			// Same size as the render texture, so the full-area ReadPixels below fits exactly.
			m_mainCameraTexture = new Texture2D (renderTexture.width, renderTexture.height);
			RenderTexture.active = renderTexture;
			m_mainCameraTexture.ReadPixels (new Rect (0, 0, renderTexture.width, renderTexture.height), 0, 0);
			// Apply uploads the copied pixels so the texture can be drawn.
			m_mainCameraTexture.Apply ();

			// 然后摄像机渲染回来
			RetsetMainCameraRenderTexture ();
		}
		/// <summary>
		/// When no shot exists yet this starts one and returns the field at once, which stays null
		/// until the coroutine passes the end of the frame.
		/// </summary>
		public Texture2D MainCameraOneFrameTex {
			get {
				if (m_mainCameraTexture == null) {
					ShootMainCamera ();
				}

				return m_mainCameraTexture;
			}
		}

		/// <summary>
		/// state is the mode actually in effect; State is the requested one. GCMUpdate applies
		/// State at its start and writes state back into it after the tween.
		/// </summary>
		private CameraState state = CameraState.默认;
		[SerializeField]
		public CameraState State = CameraState.默认;
		private Vector3 pos {
			get {
				return transform.position;
			}
			set {
				transform.position = value;
			}
		}

		/// <summary>
		/// Setting the rotation also resyncs Ver/Hor/Rot, so a later 默认 or 上帝 placement rebuilds
		/// the same rotation. Unity reports these angles in 0–360.
		/// </summary>
		public Quaternion dir {
			get {
				return transform.rotation;
			}
			set {
				transform.rotation = value;
				Ver = transform.eulerAngles.x;
				Hor = transform.eulerAngles.y;
				Rot = transform.eulerAngles.z;
			}
		}
		/// <summary>
		/// Same resync as dir, for a forward vector.
		/// </summary>
		public Vector3 forward {
			get {
				return gameObject.transform.forward;
			}
			set {
				gameObject.transform.forward = value;
				Ver = transform.eulerAngles.x;
				Hor = transform.eulerAngles.y;
				Rot = transform.eulerAngles.z;
			}
		}
		/// <summary>
		/// Preset amounts for StartShake: 0.1 units along world y or x before yaw rotation.
		/// </summary>
		public static Vector3 VShake = new Vector3(0, 0.1f, 0);
		public static Vector3 HShake = new Vector3(0.1f, 0, 0);
		
		/// <summary>
		/// The single running tween; each scheduling method replaces it outright.
		/// </summary>
		CameraAction cat = null;
		/// <summary>
		/// A shake waiting for its delay; delayShake turns it into the _shake* fields and drops it.
		/// </summary>
		public class ShakeAction
		{
			public Vector3 amount; //震动波幅，设置此向量（x,y,z）使相机沿相应轴震动.
			public float angle; // 随机震动方向，角度为（0，360），-1为不随机，且直接使用amount方向
			public float time; // 震动维持总时间
			public float frequency; // 频率
			public float delay; // 延迟执行
		}
		private ShakeAction sa = null;
		
		/// <summary>
		/// _shakeTime is the full duration, and _shakeTimer the time left; the _phase values shift
		/// each axis's triangle wave.
		/// </summary>
		private float _shakeTime = 0;
		private float _shakeTimer = 0;
		private float _shakeFrequency = 0;
		Vector3 _shakeAmount;
		private float _phaseX;
		private float _phaseY;
		private float _phaseZ;
		/// <summary>
		/// Only in the editor, so inspector edits to CullDist* are pushed when the component is
		/// re-enabled.
		/// </summary>
		void OnEnable()
		{
			if (Application.isEditor) UpdateCullDistances();
		}

		private static GameCameraManager _instance = null;
		/// <summary>
		/// Must run once before any other call. The helpers' parent object and this one both
		/// survive scene loads, and SetUICamera needs an object at "URoot/UICamera" that has a
		/// Camera. The caster starts with DelayTime 0.5 and Pow 1.
		/// </summary>
		public void AwakeProc()
		{
			_instance = this;
			GameObject.DontDestroyOnLoad(this.gameObject);
			
			GameObject go = new GameObject("_GameCameraTargets_");
			go.transform.position = Vector3.zero;
			DontDestroyOnLoad(go);

			cameraTarget = new CameraTarget("CameraTarget", go.transform);
			cameraTargetT = cameraTarget.gameObject.transform;

			cameraCaster = new CameraTarget("CameraCaster", go.transform);
			cameraCasterT = cameraCaster.gameObject.transform;
			
			cameraGlobalCenter = new CameraTarget("CameraGlobalCenter", go.transform);
			cameraGlobalCenterT = cameraGlobalCenter.gameObject.transform;
			
			SetUICamera();
			SetMainCamera();
			
			cat    = null;
			gca    = null;
			sa     = null;
			
			ResetDefault();
			cameraCaster.DelayTime = 0.5f;
			cameraCaster.Pow = 1;
		}
		
		/// <summary>
		/// Both forward imm unchanged to CameraTarget.SetTarget.
		/// </summary>
		public void SetTarget(Transform target, bool imm = false)
		{
			cameraTarget.SetTarget(target, imm);
		}
		public void SetCaster(Transform caster, bool imm = false)
		{
			cameraCaster.SetTarget(caster, imm);
		}
		public void SetDelayAndPow(float delayTime, float pow)
		{
			cameraCaster.DelayTime = delayTime;
			cameraCaster.Pow = pow;
		}
		/// <summary>
		/// Only stores values; the live camera changes once ResetDefault or ReSetToGameCamera runs.
		/// </summary>
		public void SetDefault(Vector3 offsetDir, float distance, float ver, float hor, float rot, float fov)
		{
			default_OffsetDir = offsetDir;
			default_Distance = distance;
			default_Ver = ver;
			default_Hor = hor;
			default_Rot= rot;
			default_Fov = fov;
		}

		private void SetUICamera()
		{
			GameObject uiCameraGo = GameObject.Find("URoot/UICamera");
			uiCamera = uiCameraGo.GetComponent<Camera>();
		}
		public Camera GetUICamera()
		{
			return uiCamera;
		}
		private void SetMainCamera()
		{
			mainCamera = gameObject.GetComponent<Camera>();
			SetupCameraLayerCullDistances();
		}
		public Camera GetMainCamera()
		{
			return mainCamera;
		}
		public void SetMainCameraState(bool state)
		{
			if (mainCamera != null) mainCamera.enabled = state;
		}
		/// <summary>
		/// Copies the defaults straight into the live fields, without any tween.
		/// </summary>
		public void ResetDefault()
		{
			OffsetDir = default_OffsetDir;
			Distance = default_Distance;
			Ver = default_Ver;
			Hor = default_Hor;
			Rot = default_Rot;
			Fov = default_Fov;
		}
		/// <summary>
		/// Switches to 上帝 first, so RotateSelf picks 上帝 as its tween state and eases the live
		/// fields back to the defaults. With time 0 this finishes inside the call.
		/// </summary>
		public void ReSetToGameCamera(float time = 0f, float pow = 1f, Action callback = null)
		{
			SetCameraState(CameraState.上帝模式);
			RotateSelf(default_OffsetDir, default_Ver, default_Hor, default_Rot, default_Fov, default_Distance, time, pow, callback);
		}
		/// <summary>
		/// Cancels the tween and any scripted action so neither overwrites these values on the next
		/// GCMUpdate.
		/// </summary>
		public void SetParam(Vector3 offsetDir, float distance, float ver, float hor, float rot, float fov)
		{
			StopCat();
			gca = null;
			OffsetDir= offsetDir;
			Distance = distance;
			Ver = ver;
			Hor = hor;
			Rot = rot;
			Fov = fov;
		}
		/// <summary>
		/// Only y changes, and placement normalizes OffsetDir, so this tilts the offset rather than
		/// raising the camera by upOffset. For example, (0,1,-1) plus 1 gives (0,2,-1), so the
		/// camera rises and moves closer horizontally at the same Distance.
		/// </summary>
		public void SetOffsetDirUp(float upOffset)
		{
			Vector3 newOffset = new Vector3(OffsetDir.x, OffsetDir.y + upOffset, OffsetDir.z);
			SetParam(newOffset, Distance, Ver, Hor, Rot, Fov);
		}
		public void SetCameraState(CameraState cs, bool keep = false)
		{
			_SetCameraState(cs, keep);
		}
		/// <summary>
		/// Returns early when the mode is unchanged. With keep, OffsetDir goes from the old mode's
		/// frame into world space, then into the new mode's frame; 肩扛 stores it relative to the
		/// caster's rotation and 聚焦 relative to the caster-to-target direction. reset runs
		/// GCMUpdate at once; GCMUpdate itself passes false to avoid re-entry.
		/// </summary>
		private void _SetCameraState(CameraState cs, bool keep = false, bool reset = true)
		{
			if (state == cs) 
				return;
			
			State = cs;
			if (keep)
			{
				if (state == CameraState.肩扛模式) OffsetDir = cameraCasterT.rotation * OffsetDir;
				if (state == CameraState.聚焦模式) OffsetDir = Quaternion.LookRotation(cameraTargetT.position - cameraCasterT.position, Vector3.up) * OffsetDir;

				if (cs == CameraState.肩扛模式) OffsetDir = Quaternion.Inverse(cameraCasterT.rotation) * OffsetDir;
				if (cs == CameraState.聚焦模式)
				{
					OffsetDir = Quaternion.Inverse(Quaternion.LookRotation(cameraTargetT.position - cameraCasterT.position, Vector3.up)) * OffsetDir;
				}
			}
			state = cs;

			if (reset)
				GCMUpdate();
		}
		/// <summary>
		/// SetCameraState runs GCMUpdate first (if the mode changes), then transform.LookAt turns
		/// the camera.
		/// </summary>
		public void LookAt(Vector3 pos)
		{
			StopCat();
			gca = null;
			
			SetCameraState(CameraState.默认);
			transform.LookAt(pos);
		}
		/// <summary>
		/// Tween of position only. From 默认/上帝/肩扛 it runs in 默认, where the position is not
		/// recomputed; from 锁定/聚焦 it runs in 锁定, so the camera keeps facing the target while it
		/// moves. A time of 0 or less applies it at once through GCMUpdate; otherwise it advances
		/// on each GCMUpdate by unscaled time.
		/// </summary>
		public void Translate(Vector3 to, float time, float pow = 1f, Action callback = null)
		{
			cat = new CameraAction();
			switch (state)
			{
				case CameraState.默认:
				case CameraState.上帝模式:
				case CameraState.肩扛模式:
					cat.toCs = CameraState.默认;
					break;
				case CameraState.锁定模式:
				case CameraState.聚焦模式:
					cat.toCs = CameraState.锁定模式;
					break;
			}
			cat.cat = CameraAction.CameraActionType.移动;
			cat.startTime = Time.unscaledTime;
			cat.endTime = cat.startTime + time;
			cat.time = time;
			cat.to = to;
			cat.pow = pow;
			cat.callBack = callback;
			if (time <= 0) GCMUpdate();
		}
		/// <summary>
		/// 中心巡游
		/// </summary>
		/// <param name="x_angle">镜头转动的垂直方向角度</param>
		/// <param name="y_angle">镜头转动的水平方向角度</param>
		/// <param name="z_angle">镜头转动的深度方向角度</param>
		/// <param name="fov">Field of View 镜头视角大小</param> 
		/// <param name="len">镜头距离目标点的距离</param>
		public void RotateSelf(Vector3 offset, float x_angle, float y_angle, float z_angle, float fov, float len, float time = 0f, float pow = 1f, Action callback = null)
		{
			cat = new CameraAction();
			switch (state)
			{
				case CameraState.默认:
				case CameraState.锁定模式:
					cat.toCs = CameraState.锁定模式;
					break;
				case CameraState.上帝模式:
				case CameraState.肩扛模式:
				case CameraState.聚焦模式:
					cat.toCs = CameraState.上帝模式;
					break;
			}
			cat.cat = CameraAction.CameraActionType.自旋;
			
			cat.startTime = Time.unscaledTime;
			cat.endTime = cat.startTime + time;
			cat.time = time;
			cat.toOffset = offset;
			cat.toVer = x_angle;
			cat.toHor = y_angle;
			cat.toRot = z_angle;
			cat.toFov = fov;
			cat.toLen = len;
			cat.pow = pow;
			cat.callBack = callback;
			if (time <= 0) GCMUpdate();
		}
		/// <summary>
		/// Orbit tween toward the point to. The centre is centerT if given; otherwise centerV when
		/// otherCenter is set (Vector3.zero through the defaults); otherwise the camera target. The
		/// state mapping matches Translate.
		/// </summary>
		private void _GlobalRotate(Vector3 to, float time = 0f, float pow = 1f, bool otherCenter = false, Transform centerT = null, Vector3 centerV = new Vector3(), Action callback = null)
		{
			cat = new CameraAction();
			switch (state)
			{
				case CameraState.默认:
				case CameraState.上帝模式:
				case CameraState.肩扛模式:
					cat.toCs = CameraState.默认;
					break;
				case CameraState.锁定模式:
				case CameraState.聚焦模式:
					cat.toCs = CameraState.锁定模式;
					break;
			}
			cat.cat = CameraAction.CameraActionType.公旋;
			
			cat.startTime = Time.unscaledTime;
			cat.endTime = cat.startTime + time;
			cat.time = time;
			if (otherCenter)
			{
				if (centerT != null)
					cat.centerT = centerT;
				else
				{
					cat.centerV = centerV;
					cat.centerT = null;
				}
			}
			else
				cat.centerT = cameraTargetT;
			cat.to = to;
			cat.pow = pow;
			cat.callBack = callback;
			if (time <= 0) GCMUpdate();
		}
		public void GlobalRotate(Vector3 to, float time = 0f, float pow = 1f, Action callback = null)
		{
			_GlobalRotate(to, time, pow, false, null, Vector3.zero, callback);
		}
		public void GlobalRotateByTransform(Vector3 to, Transform center, float time = 0f, float pow = 1f, Action callback = null)
		{
			_GlobalRotate(to, time, pow, true, center, Vector3.zero, callback);
		}
		public void GlobalRotateByVector3(Vector3 to, Vector3 center, float time = 0f, float pow = 1f, Action callback = null)
		{
			_GlobalRotate(to, time, pow, true, null, center, callback);
		}
		#region 结合运动
		/// <summary>
		/// Always runs in 默认, so the position comes only from the tween, and it drops any scripted
		/// action.
		/// </summary>
		public void Translate_RotateSelf(Vector3 offset, Vector3 to, float x_angle, float y_angle, float z_angle, float fov, float len, float time = 0f, float pow = 1f, Action callback = null)
		{
			gca = null;
			cat = new CameraAction();
			cat.toCs = CameraState.默认;
			cat.cat = CameraAction.CameraActionType.移动_自旋;
			
			cat.startTime = Time.unscaledTime;
			cat.endTime = cat.startTime + time;
			cat.time = time;
			cat.to = to;
			cat.toOffset = offset;
			cat.toVer = x_angle;
			cat.toHor = y_angle;
			cat.toRot = z_angle;
			cat.toFov = fov;
			cat.toLen = len;
			cat.pow = pow;
			cat.callBack = callback;
			if (time <= 0) GCMUpdate();
		}
		/// <summary>
		/// The orbit and the parameter tween run together in 默认; the centre is chosen as in
		/// _GlobalRotate.
		/// </summary>
		private void _GlobalRotate_RotateSelf(Vector3 to, Vector3 offset, float x_angle, float y_angle, float z_angle, float fov, float len, float time = 0f, float pow = 1f, bool otherCenter = false, Transform centerT = null, Vector3 centerV = new Vector3(), Action callback = null)
		{
			gca = null;
			cat = new CameraAction();
			cat.toCs = CameraState.默认;
			cat.cat = CameraAction.CameraActionType.公旋_自旋;
			
			cat.startTime = Time.unscaledTime;
			cat.endTime = cat.startTime + time;
			cat.time = time;
			if (otherCenter)
			{
				if (centerT != null)
					cat.centerT = centerT;
				else
				{
					cat.centerV = centerV;
					cat.centerT = null;
				}
			}
			else
				cat.centerT = cameraTargetT;
			cat.to = to;
			cat.toOffset = offset;
			cat.toVer = x_angle;
			cat.toHor = y_angle;
			cat.toRot = z_angle;
			cat.toFov = fov;
			cat.toLen = len;
			cat.pow = pow;
			cat.callBack = callback;
			if (time <= 0) GCMUpdate();
		}
		public void GlobalRotate_RotateSelf(Vector3 to, Vector3 offset, float x_angle, float y_angle, float z_angle, float fov, float len, float time = 0f, float pow = 1f, Action callback = null)
		{
			_GlobalRotate_RotateSelf(to, offset, x_angle, y_angle, z_angle, fov, len, time, pow, false, null, Vector3.zero, callback);
		}
		public void GlobalRotate_RotateSelfByTransform(Vector3 to, Vector3 offset, Transform center, float x_angle, float y_angle, float z_angle, float fov, float len, float time = 0f, float pow = 1f, Action callback = null)
		{
			_GlobalRotate_RotateSelf(to, offset, x_angle, y_angle, z_angle, fov, len, time, pow, true, center, Vector3.zero, callback);
		}
		public void GlobalRotate_RotateSelfByVector3(Vector3 to, Vector3 offset, Vector3 center, float x_angle, float y_angle, float z_angle, float fov, float len, float time = 0f, float pow = 1f, Action callback = null)
		{
			_GlobalRotate_RotateSelf(to, offset, x_angle, y_angle, z_angle, fov, len, time, pow, true, null, center, callback);
		}
		#endregion 结合运动
		/// <summary>
		/// 停止移动
		/// </summary>
		public void StopCat()
		{
			cat = null;
		}
		/// <summary>
		/// Advances the current tween by one step; GCMUpdate calls it after the shake offset has
		/// been removed.
		/// </summary>
		private void Cat()
		{
			if (cat == null) return;
			
			// The state changes with keep true and no refresh. OffsetDir is converted so the
			// camera keeps its place, and GCMUpdate is not re-entered from inside itself. It comes
			// before the start values are taken, so fromOffset is already in the new frame.
			if (state != cat.toCs)
			{
				_SetCameraState(cat.toCs, true, false);
			}
			
			// Start values are taken on the first step, not when the tween is scheduled, so they
			// describe the camera when it actually starts moving.
			if (!cat.init)
			{
				cat.init = true;
				switch (cat.cat)
				{
					case CameraAction.CameraActionType.移动:
					case CameraAction.CameraActionType.移动_自旋:
						// Unity's Vector3 == is an approximate comparison, so a position already
						// at the goal drops the tween without a callback.
						if (cat.to == pos)
						{
							cat = null;
							return;
						}
						cat.from = pos;
						cat.dir = (cat.to - pos).normalized;
						cat.dis = Vector3.Distance(cat.to, pos);
						break;
					case CameraAction.CameraActionType.公旋:
					case CameraAction.CameraActionType.公旋_自旋:
						// A moving centre is tracked through the helper; a fixed point is placed
						// directly.
						if (cat.centerT)
						{
							cameraGlobalCenter.SetTarget(cat.centerT);
							cameraGlobalCenterT.position = cat.centerT.position;
						}
						else
						{
							cameraGlobalCenter.SetTarget(null);
							cameraGlobalCenterT.position = cat.centerV;
						}
						// A zero radius or a zero angle gives no defined orbit, so the tween is
						// dropped without its callback.
						if (cameraGlobalCenterT.position == pos ||
							cat.to == pos ||
							cameraGlobalCenterT.position == cat.to)
						{
							cat = null;
							return;
						}
						// from is the current offset from the centre and length its radius; dis is
						// the goal radius. axis is perpendicular to both offsets, with world up
						// used when they are parallel.
						cat.from = pos - cameraGlobalCenterT.position;
						cat.length = cat.from.magnitude;
						cat.dir = (cat.to - cameraGlobalCenterT.position).normalized;
						cat.dis = Vector3.Distance(cat.to, cameraGlobalCenterT.position);
						cat.axis = Vector3.Cross(cat.from, cat.dir);
						if (cat.axis == Vector3.zero) cat.axis = Vector3.up;
						// Acos of the dot of two unit vectors gives the radians between them,
						// converted here to degrees, from 0 to 180. The swing therefore always
						// takes the shorter way round. Rounding can push the dot just past ±1, so it is
						// clamped.
						cat.angle = Mathf.Acos(Mathf.Clamp(Vector3.Dot(cat.from.normalized, cat.dir), -1f, 1f)) / Mathf.PI * 180;
						break;
				}
				switch (cat.cat)
				{
					case CameraAction.CameraActionType.自旋:
					case CameraAction.CameraActionType.移动_自旋:
					case CameraAction.CameraActionType.公旋_自旋:
						// The field of view is read from the Camera itself rather than from Fov.
						cat.fromOffset = OffsetDir;
						cat.fromVer = dir.eulerAngles.x;
						cat.fromHor = dir.eulerAngles.y;
						cat.fromRot = dir.eulerAngles.z;
						cat.fromFov = GetComponent<Camera>().fieldOfView;
						cat.fromLen = Distance;
						break;
				}
			}
			
			// Progress is elapsed/time clamped to 1, then raised to pow. With time 2, after 1
			// second and pow 2, v = 0.5² = 0.25, which gives a slow start; a pow below 1 gives a
			// fast start. A time of 0 finishes on the first step.
			float v = 1f;
			bool finish = false;
			
			float curTime = Time.unscaledTime;
			if (cat.time == 0) { v = 1; finish = true; }
			else
			{
				v = (curTime - cat.startTime) / cat.time;
				if (v >= 1) { v = 1; finish = true; }
			}
			v = Mathf.Pow(v, cat.pow);
			switch (cat.cat)
			{
				case CameraAction.CameraActionType.移动:
				case CameraAction.CameraActionType.移动_自旋:
					// Straight line: from the start point along dir for dis·v. Halfway through a
					// 10-unit move, with pow 1, the camera is 5 units along.
					pos = cat.from + cat.dis * v * cat.dir;
					break;
				case CameraAction.CameraActionType.公旋:
				case CameraAction.CameraActionType.公旋_自旋:
					// Rotates the start offset by angle·v about axis, then scales it to a radius
					// interpolated from length to dis and adds the current centre. For example,
					// going from radius 10 to 6 at v = 0.5 gives radius 8 and half the angle.
					pos = (Quaternion.AngleAxis(cat.angle * v, cat.axis) * cat.from).normalized * (((cat.dis - cat.length) * v) + cat.length) + cameraGlobalCenterT.position;
					break;
			}
			switch (cat.cat)
			{
				case CameraAction.CameraActionType.自旋:
				case CameraAction.CameraActionType.移动_自旋:
				case CameraAction.CameraActionType.公旋_自旋:
					// Each angle is interpolated on its own, without wrapping: fromHor 350 to
					// toHor 10 at v = 0.5 gives 180, sweeping the long way.
					dir = Quaternion.Euler((cat.toVer - cat.fromVer) * v + cat.fromVer,
					                       (cat.toHor - cat.fromHor) * v + cat.fromHor,
					                       (cat.toRot - cat.fromRot) * v + cat.fromRot);
					Vector3 euler = dir.eulerAngles;
					
					OffsetDir = cat.fromOffset + (cat.toOffset - cat.fromOffset) * v;
					Ver = euler.x;
					Hor = euler.y;
					Rot = euler.z;
					Fov = cat.fromFov + (cat.toFov - cat.fromFov) * v;
					Distance = cat.fromLen + (cat.toLen - cat.fromLen) * v;
					break;
			}
			// The tween is cleared before the callback runs, so the callback can schedule a new
			// tween without it being erased here.
			if (finish)
			{
				Action callback = cat.callBack;
				cat = null;
				if (callback != null) callback();
			}
		}
		/// <summary>
		/// Replaces any running shake at once. A negative angle asks delayShake for a random
		/// direction; frequency is in oscillations per second.
		/// </summary>
		public void StartShake(Vector3 amount, float angle, float time, float frequency = 15, float delay = 0)
		{
			EndShake();
			sa = new ShakeAction();
			sa.amount = amount;
			sa.angle = angle;
			sa.time = time;
			sa.frequency = frequency;
			sa.delay = delay;
		}
		public void EndShake()
		{
			sa = null;
			_shakeTime = _shakeTimer = 0;
		}
		/// <summary>
		/// The amount is yawed about world up by angle, so only its x and z parts mix. A random
		/// angle (an integer 0–359) also gives each axis a random phase within one period, so the
		/// axes move out of step. A fixed angle gives every axis a full-period phase, so they move
		/// in step.
		/// </summary>
		private void delayShake()
		{
			float unitTime = 1f/sa.frequency;
			Vector3 vA = Vector3.zero;
			if (sa.angle < 0)
			{
				sa.angle = UnityEngine.Random.Range(0, 360);
				vA = Quaternion.AngleAxis(sa.angle, Vector3.up) * sa.amount;
				_shakeAmount = vA;
				_phaseX = UnityEngine.Random.Range(0f, unitTime);
				_phaseY = UnityEngine.Random.Range(0f, unitTime);
				_phaseZ = UnityEngine.Random.Range(0f, unitTime);
			}
			else
			{
				vA = Quaternion.AngleAxis(sa.angle, Vector3.up) * sa.amount;
				_shakeAmount = vA;

				_phaseX = unitTime;
				_phaseY = unitTime;
				_phaseZ = unitTime;
			}
			_shakeTime = _shakeTimer = sa.time;
			_shakeFrequency = sa.frequency;
			sa = null;
		}
		/// <summary>
		/// Triangle wave with period T: it is a at the start of each period, −a at T/2 and a again
		/// at T. With T = 0.1, a = 1 and t = 0.025, x = 0.025 and the result is 2·|1 − 0.5| − 1 =
		/// 0.
		/// </summary>
		private float TriF(float t, float a, float T)
		{
			// T 为周期
			float x = t - (int)(t/T)*T;
			return (2*a)* Mathf.Abs(1 - 2/T*x)-a;
		}
		/// <summary>
		/// The delay and the duration both use unscaled time, so shakes run even while the game is
		/// paused.
		/// </summary>
		private void ShakeActionUpdate()
		{
			if (sa != null)
			{
				sa.delay -= Time.unscaledDeltaTime;
				if (sa.delay <= 0f)
				{
					delayShake();
				}
			}

			if (_shakeTimer > 0)
			{
				// The fraction left is taken before the decrement and scales the amplitude
				// linearly to zero. With amount (0,0.1,0) halfway through, the y swing is ±0.05
				// and the depth swing along the camera's forward is ±0.025.
				float v = _shakeTimer / _shakeTime;
				_shakeTimer -= Time.unscaledDeltaTime;
				float vX = _shakeAmount.x * v;
				float vY = _shakeAmount.y * v;
				float vZ = _shakeAmount.z * v;
				
				float curSw = _shakeTimer;
				float curSwX = curSw + _phaseX;
				float curSwY = curSw + _phaseY;
				float curSwZ = curSw + _phaseZ;
				
				float unitTime = 1f / _shakeFrequency;
				
				// 震动加深度
				float depth = _shakeAmount.magnitude * v * 0.5f;
				Vector3 forward = transform.forward * TriF(curSw, depth, unitTime);

				shakeVec = new Vector3(
					TriF(curSwX, vX, unitTime),
					TriF(curSwY, vY, unitTime),
					TriF(curSwZ, vZ, unitTime)) + forward;

				if (_shakeTimer <= 0)
					EndShake();
			}
		}

		/// <summary>
		/// Snaps to the defaults first, then queues a phased action: controlType 0 treats the
		/// change values as deltas in 上帝, and any other value treats them as absolute targets in
		/// 肩扛. The from values are recorded after the snap, so the out phase returns to the
		/// defaults. Nothing moves until the next GCMUpdate runs GameCameraActionUpdate.
		/// </summary>
		public void MoveCamera(int controlType, Vector3 change_offset, float change_ver, float change_hor, float change_rot, float change_fov, float change_len, float in_time, float hold_time, float out_time)
		{
			ReSetToGameCamera(0, 1f, null);
			gca = null;
			if (controlType == 0) SetCameraState(CameraState.上帝模式);
			else SetCameraState(CameraState.肩扛模式);

			gca = new GameCameraAction();
			gca.controlType   = controlType;
			gca.change_offset = change_offset;
			gca.change_ver    = change_ver;
			gca.change_hor    = change_hor;
			gca.change_rot    = change_rot;
			gca.change_fov    = change_fov;
			gca.in_time       = in_time;
			gca.hold_time     = hold_time;
			gca.out_time      = out_time;
			gca.state         = 0;
			
			gca.fromOffset = OffsetDir;
			gca.fromVer = Ver;
			gca.fromHor = Hor;
			gca.fromRot = Rot;
			gca.fromFov = Fov;
			gca.fromLen = Distance;
			if (controlType == 0)
			{
				gca.toOffset  = OffsetDir + change_offset;
				gca.toVer     = Ver + change_ver;
				gca.toHor     = Hor + change_hor;
				gca.toRot     = Rot + change_rot;
				gca.toFov     = Fov + change_fov;
				gca.toLen     = Distance + change_len;
			}
			else
			{
				gca.toOffset  = change_offset;
				gca.toVer     = change_ver;
				gca.toHor     = change_hor;
				gca.toRot     = change_rot;
				gca.toFov     = change_fov;
				gca.toLen     = change_len;
			}
			// Clears any remaining tween so only the queued action drives the camera.
			StopCat();
		}
		/// <summary>
		/// Drops any scripted action, then tweens in 上帝.
		/// </summary>
		public void MoveSlow(Vector3 offset, float x_angle, float y_angle, float z_angle, float fov, float len, float time = 0f, float pow = 1f, Action callback = null)
		{
			gca = null;
			SetCameraState(CameraState.上帝模式);
			RotateSelf(offset, x_angle, y_angle, z_angle, fov, len, time, pow, callback);
		}
		/// <summary>
		/// Ends the in or hold phase so the next update starts the return tween; an action already
		/// returning is left alone.
		/// </summary>
		public void StopGameCameraAction()
		{
			if (gca == null) return;
			if (gca.state < 3)
			{
				gca.state = 2;
				gca.hold_time = 0;
			}
		}
		/// <summary>
		/// Phased move: state 0 is not started, 1 is easing in, 2 is holding, and 3 is easing back;
		/// the times count down in place.
		/// </summary>
		public class GameCameraAction
		{
			public int   controlType = 0;
			public Vector3   change_offset;
			public float change_ver = 0;
			public float change_hor = 0;
			public float change_rot = 0;
			public float change_fov = 0;
			public float in_time    = 0;
			public float hold_time  = 0;
			public float out_time   = 0;
			
			public byte state       = 0;

			public Vector3   fromOffset;
			public float fromVer;
			public float fromHor;
			public float fromRot;
			public float fromFov;
			public float fromLen;
			
			public Vector3   toOffset;
			public float toVer;
			public float toHor;
			public float toRot;
			public float toFov;
			public float toLen;
		}
		GameCameraAction gca = null;
		/// <summary>
		/// Each phase counts down unscaled time and falls through to the next within the same call
		/// once its time runs out. RotateSelf with a zero time calls GCMUpdate, which re-enters
		/// this method and may finish and clear gca, hence the null checks.
		/// </summary>
		private void GameCameraActionUpdate()
		{
			if (gca != null)
			{
				if (gca.state == 0)
				{
					gca.state = 1;
					RotateSelf(gca.toOffset, gca.toVer, gca.toHor, gca.toRot, gca.toFov, gca.toLen, gca.in_time, 1f, null);
					if (gca == null) return;
				}
				if (gca.state == 1)
				{
					gca.in_time -= Time.unscaledDeltaTime;
					if (gca.in_time <= 0)
					{
						gca.state = 2;
					}
				}
				if (gca.state == 2)
				{
					gca.hold_time -= Time.unscaledDeltaTime;
					if (gca.hold_time <= 0)
					{
						gca.state = 3;
						RotateSelf(gca.fromOffset, gca.fromVer, gca.fromHor, gca.fromRot, gca.fromFov, gca.fromLen, gca.out_time, 1f, null);
						if (gca == null) return;
					}
				}
				if (gca.state == 3)
				{
					gca.out_time -= Time.unscaledDeltaTime;
					if (gca.out_time <= 0)
					{
						gca = null;
						ReSetToGameCamera(0, 1f, null);
					}
				}
			}
		}
		
		/// <summary>
		/// 核心，生成相机的朝向和位置
		/// </summary>
		public void GCMUpdate()
		{
			cameraCaster.Update();
			cameraTarget.Update();
			cameraGlobalCenter.Update();
			
			// Applies a mode set directly through State without converting OffsetDir; passing
			// reset false avoids recursion.
			_SetCameraState(State, reset: false);
			
			GameCameraActionUpdate();
			pos -= shakeVec;
			shakeVec = Vector3.zero;
			Cat();
			
			// Publishes any mode change made by the tween.
			State = state;
			GetComponent<Camera>().fieldOfView = Fov;
			switch (state)
			{
				case CameraState.默认:
					dir = Quaternion.Euler(Ver, Hor, Rot);
					break;
				case CameraState.锁定模式:
					// Rotation comes from LookAt, and Ver/Hor/Rot are synced so they match it.
					transform.LookAt(cameraTargetT);
					
					Vector3 euL = dir.eulerAngles;
					Ver = euL.x;
					Hor = euL.y;
					Rot = euL.z;
					break;
				case CameraState.上帝模式:
					// World-space offset: with OffsetDir (0,1,-1) and Distance 10, the camera sits
					// about 7.07 above and 7.07 behind the caster on world z. With the default
					// Distance of 0 it sits on the caster.
					pos = cameraCasterT.position + OffsetDir.normalized * Distance;
					dir = Quaternion.Euler(Ver, Hor, Rot);
					break;
				case CameraState.肩扛模式:
					dir = cameraCasterT.rotation;
					
					// OffsetDir is in the caster's local frame, so the camera swings with the
					// caster's turns.
					Vector3 oP = dir * OffsetDir;
					pos = cameraCasterT.position + oP.normalized * Distance;
					
					Vector3 euN = dir.eulerAngles;
					Ver = euN.x;
					Hor = euN.y;
					Rot = euN.z;
					break;
				case CameraState.聚焦模式:
					// When target and caster coincide there is no facing direction, so the last
					// pose is kept.
					if (cameraTargetT.position == cameraCasterT.position)
						break;
					
					Vector3 ooP = Quaternion.LookRotation(cameraTargetT.position - cameraCasterT.position, Vector3.up) * OffsetDir;
					pos = cameraCasterT.position + ooP.normalized * Distance;
					transform.LookAt(cameraTargetT);
					
					Vector3 eul = dir.eulerAngles;
					Ver = eul.x;
					Hor = eul.y;
					Rot = eul.z;
					break;
			}
			ShakeActionUpdate();

			// The shake is added after the placement and taken off again before the next one, so
			// it never builds up, not even in 默认/锁定 where pos is not recomputed.
			pos += shakeVec;
			// The ray starts 5 units behind the camera on the camera-to-caster line and ends at
			// the caster, so objects just behind the camera are caught as well.
			Vector3 tempPos = pos;
			Vector3 tempPosRole = cameraCaster.gameObject.transform.position;
			Vector3 dir1 = (tempPosRole - pos).normalized;
			tempPos -= dir1 * 5;
			
			float length = Vector3.Distance(tempPosRole, tempPos);
			
			RaycastHit[] allHits;
			allHits = Physics.RaycastAll(tempPos, dir1, length);

			// Last frame's faded objects move into lastColliderObject before this frame's hits are
			// collected.
			lastColliderObject.AddRange(colliderObject);
			colliderObject.Clear();
			
			for (int i = 0; i < allHits.Length; ++i)
			{
				// Walkable and role layers are never faded, nor are objects without a Renderer.
				if (allHits[i].collider.gameObject.layer == LayerType.Layer_Walkable_L || allHits[i].collider.gameObject.layer == LayerType.Layer_Role_L)
					continue;
				
				Renderer tempRender = allHits[i].collider.gameObject.GetComponent<Renderer>();
				if (tempRender == null)
					continue;
				
				colliderObject.Add(allHits[i].collider.gameObject);
				if (tempRender.material.HasProperty("_Color") )
				{
					Color newAlpha = tempRender.material.GetColor("_Color");
					// Alpha drops by 0.08 on every call while the object stays hit, down to 0.1:
					// from 1 it reaches 0.12 after 11 calls and 0.1 after the next one.
					newAlpha.a -= 0.08f;
					if (newAlpha.a < 0.1f)
					{
						newAlpha.a = 0.1f;
					}
					tempRender.material.SetColor("_Color", newAlpha);
				}
			}
			
			// Objects no longer hit get _Color set to opaque white; every entry is then removed,
			// so the list is empty again after each call.
			for (int i = lastColliderObject.Count-1; i >= 0; --i)
			{
				if (lastColliderObject[i] != null && !colliderObject.Contains(lastColliderObject[i]))
				{
					Renderer tempRender = lastColliderObject[i].GetComponent<Renderer>();
					tempRender.material.SetColor("_Color", new Vector4(1,1, 1, 1));
				}
				
				lastColliderObject.RemoveAt(i);
			}

			// Unlike the tween and shake timers, this countdown uses scaled Time.deltaTime.
			if (cur_render_texture_time > 0) {
				cur_render_texture_time -= Time.deltaTime;
				if (cur_render_texture_time < 0 && GetMainCamera ().targetTexture != null) {
					GetMainCamera ().targetTexture = null;
				}
			}
		}
		
		/// <summary>
		/// 不同层LOD层
		/// </summary>
		public void SetupCameraLayerCullDistances()
		{
			if(mainCamera == null)return;
			// cull distances
			CullDist1 = 40;
			CullDist2 = 50;
			CullDist3 = 60;
			CullDist4 = 70;
			CullDist5 = 80;
			CullDist6 = 90;
			
			// Create the list of layers to add that are not LOD
			mainCamera.cullingMask |= LayerType.GetMask(
				LayerType.Layer_CullLv1,
				LayerType.Layer_CullLv2,
				LayerType.Layer_CullLv3,
				LayerType.Layer_CullLv4,
				LayerType.Layer_CullLv5,
				LayerType.Layer_CullLv6
			);
			
			// Update cull distances
			UpdateCullDistances();
		}
		private void UpdateCullDistances()
		{
			if(mainCamera == null)return;
			// layerCullDistances is read as a copy, so changes take effect only when the array is
			// assigned back.
			float[] tempCullDistances = mainCamera.layerCullDistances;
			tempCullDistances[LayerType.Layer_CullLv1_L] = CullDist1;
			tempCullDistances[LayerType.Layer_CullLv2_L] = CullDist2;
			tempCullDistances[LayerType.Layer_CullLv3_L] = CullDist3;
			tempCullDistances[LayerType.Layer_CullLv4_L] = CullDist4;
			tempCullDistances[LayerType.Layer_CullLv5_L] = CullDist5;
			tempCullDistances[LayerType.Layer_CullLv6_L] = CullDist6;
			
			mainCamera.layerCullDistances = tempCullDistances;
		}
	}
}
