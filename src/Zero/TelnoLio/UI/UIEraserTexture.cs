/*
 * Keeps a small point-filtered texture whose red channel acts as an erase mask and binds it to the
 * Image material's "_RendTex" property. Reset and SetTexturePixels first let LoadTextureByMapSize
 * choose a 64 or 128 pixel square from the map's dimensions, then fill the CPU-side _colorList and
 * upload it. Erase turns a normalized centre into texel coordinates and builds a box clipped to
 * the texture. It zeroes red for the texels inside that box that are not cut off by the four
 * sloped corner lines tested in IsPointInAerea, and re-uploads only when a texel changed. Awake
 * must run before any other call, because it creates the texture and the array the other methods
 * share.
 */
using UnityEngine;
using UnityEngine.UI;

using Zero.TelnoLio.Base;

namespace Zero.TelnoLio.UI
{
	/// <summary>
	/// UI擦除组件
	/// </summary>
	public class UIEraserTexture:MonoBehaviour
	{
		/// <summary>
		/// 小地图的Size(根据配置记录的最大长宽,比较得出的结果)
		/// </summary>
		public bool UseSmallSize { get { return _useSmallSize; } }
		/// <summary>
		/// Slope of the corner-cutting lines. On the box's top edge a texel must be at least tan /
		/// Rate texels in from a side to be erased, e.g. 2 / 0.7, about 2.9, texels.
		/// </summary>
		public float Rate = 0.7f;
		/// <summary>
		/// If the map's row or column count is above this value the 128-pixel texture is used,
		/// otherwise the 64-pixel one. For example, 60 by 30 with a threshold of 50 gives 128.
		/// </summary>
		public int MapSizeThreashold = 50;
		/// <summary>
		/// 小地图
		/// </summary>
		const int _minSize = 64;
		/// <summary>
		/// 大地图
		/// </summary>
		const int _maxSize = 128;

		private const float _roudOffset = 0.33f;


		Image _image;
		Texture2D _texRender;
		Color[] _colorList;
		/// <summary>
		/// Anchors of the four cut lines. Erase rewrites them on each call and IsPointInAerea reads
		/// them, so they only mean something during an Erase call.
		/// </summary>
		Vector2 _pointOne;
		Vector2 _pointTwo;
		Vector2 _pointThird;
		Vector2 _pointForth;

		/// <summary>
		/// 是否使用小尺寸地图
		/// </summary>
		private bool _useSmallSize = true;

		void Awake()
		{
			_image = GetComponent<Image>();
			_useSmallSize = true;
			// The texture starts small, matching _useSmallSize, so LoadTextureByMapSize only
			// resizes when a map needs the large size.
			_texRender = new Texture2D(_minSize, _minSize,GetLessRenderTextureFormat(),false );
			_texRender.filterMode = FilterMode.Point;
			// _colorList is the CPU copy of the mask. Edits go into it first and then reach the
			// texture through SetPixels or SetPixel.
			_colorList = _texRender.GetPixels();
		}

		/// <summary>
		/// Sets the mask channel of every texel to alpha. The default of 1 means untouched, and
		/// Erase writes 0. The other channels keep whatever the array already held.
		/// </summary>
		public void Reset(int mapRaws, int mapCols,int alpha = 1)
		{
			LoadTextureByMapSize(mapRaws, mapCols);
			for (int i = 0; i < _colorList.Length; i++)
			{
				_colorList[i].r = alpha;
			}
			_texRender.SetPixels(_colorList);
			_texRender.Apply();
			_image.material.SetTexture("_RendTex", _texRender);
		}

		public void Erase(float xRate,float yRate,float rectWidth,float rectHeight, int width, int height)
		{
			int centerPointX = Mathf.FloorToInt(_texRender.width * xRate);
			int centerPointY = Mathf.FloorToInt(_texRender.height * yRate);

			int xOffset;
			int yOffset;
			if(rectHeight > rectWidth)
			{
				// When the rect is taller than it is wide, the horizontal half-size is stretched
				// by the aspect ratio. For example, width 10 with a 100 by 200 rect gives xOffset
				// floor(5 * 2) = 10 and yOffset 5. Note that width / 2 is integer division.
				xOffset = Mathf.FloorToInt(width / 2 * (rectHeight / rectWidth));
				yOffset = Mathf.FloorToInt((float)(height / 2));
			}
			else
			{
				xOffset = Mathf.FloorToInt((float)(width / 2));
				yOffset = Mathf.FloorToInt(height / 2 * (rectWidth / rectHeight));

			}

			

			int minX = centerPointX - xOffset;
			if (minX < 0)
				minX = 0;

			int maxX = centerPointX + xOffset;
			if (maxX > _texRender.width)
				maxX = _texRender.width;

			int minY = centerPointY - yOffset;
			if (minY < 0)
				minY = 0;

			int maxY = centerPointY + yOffset;
			if (maxY > _texRender.height)
				maxY = _texRender.height;

			// The integer division happens before the ceiling, so a span of 10 texels gives 10 / 4
			// = 2, and tan is 2.
			int tan = Mathf.CeilToInt((float)((Mathf.Abs(maxY - minY)) / 4));

			_pointOne = new Vector2(minX, maxY- tan);
			_pointTwo = new Vector2(maxX, maxY - tan);
			_pointThird = new Vector2(minX, minY + tan);
			_pointForth = new Vector2(maxX, minY + tan);

			bool isChanged = false;

			for (int i = minX; i < maxX; i++)
			{
				for (int j = minY; j < maxY; j++)
				{
					bool isInArea = IsPointInAerea(new Vector2(i, j));
					// Texels that are already erased are skipped. This keeps isChanged false when
					// nothing new was cleared, so no upload happens.
					if (_colorList[i + j * _texRender.height].r == 0 || !isInArea)
						continue;
					isChanged = true;
					_colorList[i + j * _texRender.height].r = 0f;
					_texRender.SetPixel(i, j, _colorList[i + j * _texRender.height]);
				}
			}
			if (isChanged)
			{
				_texRender.Apply();
				_image.material.SetTexture("_RendTex", _texRender);
			}
		}

		/// <summary>
		/// Returns the live array, not a copy, so changes the caller makes show up in the next
		/// upload.
		/// </summary>
		public Color[] GetTexturePixels()
		{
			return _colorList;
		}

		/// <summary>
		/// colorList should hold as many entries as the texture chosen for these dimensions has
		/// pixels (64×64 or 128×128), because SetPixels uploads it whole. The entries are copied,
		/// so the caller's array is not aliased.
		/// </summary>
		public void SetTexturePixels(Color[] colorList, int mapWidth, int mapHeight)
		{
			LoadTextureByMapSize(mapWidth, mapHeight);
			_colorList = new Color[colorList.Length];
			for (int i = 0; i < colorList.Length; i++)
			{
				_colorList[i]= colorList[i];
			}
			_texRender.SetPixels(_colorList);
			_texRender.Apply();
			_image.material.SetTexture("_RendTex", _texRender);
		}

		/// <summary>
		/// After this call _texRender is null, so Reset, Erase and SetTexturePixels can no longer
		/// be used.
		/// </summary>
		public void DestroyTexture()
		{
			Destroy(_texRender);
			_texRender = null;
		}



		/// <summary>
		/// Returns the first supported format in the order RGB565, RGBA4444, RGB24, ARGB32. If none
		/// of them is reported as supported, it logs a warning and still returns ARGB32.
		/// </summary>
		private TextureFormat GetLessRenderTextureFormat()
		{
			if (SystemInfo.SupportsTextureFormat(TextureFormat.RGB565))
			{
				return TextureFormat.RGB565;
			}
			else if (SystemInfo.SupportsTextureFormat(TextureFormat.RGBA4444))
			{
				return TextureFormat.RGBA4444;
			}
			else if (SystemInfo.SupportsTextureFormat(TextureFormat.RGB24))
			{
				return TextureFormat.RGB24;
			}
			else if (SystemInfo.SupportsTextureFormat(TextureFormat.ARGB32))
			{
				return TextureFormat.ARGB32;
			}
			else
			{
				ZLogger.Warning("不支持RGB565,RGBA4444,RGB24,ARGB32!");
				return TextureFormat.ARGB32;
			}
		}

		private void LoadTextureByMapSize(int mapRaws, int mapCols)
		{
			bool contraryUseSmallSize = true;
			if (mapRaws > MapSizeThreashold || mapCols > MapSizeThreashold)
			{
				contraryUseSmallSize = false;
			}

			// The texture is resized only when the size class changes. The array is then re-read
			// so its length matches the new pixel count, and the callers overwrite the mask right
			// afterward.
			if (_useSmallSize != contraryUseSmallSize)
			{
				if (contraryUseSmallSize == false)
				{
					_texRender.Resize(_maxSize, _maxSize, GetLessRenderTextureFormat(), false);
				}
				else
				{
					_texRender.Resize(_minSize, _minSize, GetLessRenderTextureFormat(), false);
				}
				_colorList = _texRender.GetPixels();
				_useSmallSize = contraryUseSmallSize;
			}
		}

		/// <summary>
		/// Returns true when the point is below both top lines and above both bottom lines, each
		/// line having slope ±Rate through its corner anchor. Together with the box this cuts the
		/// box's four corners off.
		/// </summary>
		private bool IsPointInAerea(Vector2 curPoint)
		{
			bool result = false;
			bool OPside = false;
			bool TPSide = false;
			bool TTSide = false;
			bool TFSide = false;

			Vector2 pOne = curPoint - _pointOne;
			Vector2 pTwo = curPoint - _pointTwo;
			Vector2 pThird = curPoint - _pointThird;
			Vector2 pForth = curPoint - _pointForth;

			OPside = (Rate * pOne.x >= pOne.y);
			TPSide = (-Rate * pTwo.x >= pTwo.y);
			TTSide = (-Rate * pThird.x <= pThird.y);
			TFSide = (Rate * pForth.x <= pForth.y);			

			result = OPside && TPSide && TTSide && TFSide;
			return result;

		}

	}

}
