/*
 * Writes texture info into a material's shader channels (main, red, green, blue, black, mask)
 * through ShaderUtility. Tiling is _TILING_FACTOR divided by the texture's size, traded between x
 * and y by _ExchangeTiling as the combined rotation nears 90 degrees; a nonzero Scale on the
 * TextureInfo replaces it. For green, blue, black and mask, _DataExchange swaps tiling and, except
 * for the mask, adds 90 degrees when their orientation differs from the main texture's. QD sets
 * the main channel and a mask built from the main size, and ChangedSingleTexutre sets only the
 * main channel.
 */
using System.Globalization;
using UnityEngine;

namespace com.quavalia.fenmero
{
    public static class PavingFactory
    {
        //当无高度信息图片时因为unity和max的uv坐标不同，
        //所以需要设置unity材质在max中的tiling factor。也就是 800。
        private const float _TILING_FACTOR = 800f;


        /// <summary>
        /// 地漏设置
        /// </summary>
        /// <param name="mat"></param>
        /// <param name="mainTexInfo"></param>
        public static void QD(Material mat, TextureInfo mainTexInfo)
        {
            if (mainTexInfo != null)
            {
                _SetMainInfo(mat, mainTexInfo);
                // The mask info is made from the main texture's size alone.
                _SetMaskInfo(mat, mainTexInfo, new TextureInfo(mainTexInfo.Size));
            }
        }

        /// <summary>
        /// 设置门槛贴图参数，待用
        /// </summary>
        public static void Door(Material mat, TextureInfo maskTexInfo, TextureInfo gapTexInfo, TextureInfo mainTexInfo, TextureInfo redTexInfo, TextureInfo greenTexInfo, TextureInfo blueTexInfo)
        {
            mat.mainTexture = mainTexInfo.Texture;
        }

        /// <summary>
        /// 单张贴图设置. Only the main channel is set: the texture when there is one, the tiling
        /// from the size (or Scale), the offset and the colour (black keeps the colour there is).
        /// </summary>
        public static void ChangedSingleTexutre(Material mat, TextureInfo mainTexInfo)
        {
            _SetMainInfo(mat, mainTexInfo);
        }

        /// <summary>
        /// 设置Main贴图参数
        /// </summary>
        /// <param name="mat"></param>
        /// <param name="texInfo"></param>
        private static void _SetMainInfo(Material mat, TextureInfo texInfo)
        {
            if (texInfo == null)
            {
                return;
            }
            // A size of 400 gives tiling 800 / 400 = 2; a zero size falls back to 1 instead of
            // dividing by zero.
            float xTiling = texInfo.Size.x == 0 ? 1 : _TILING_FACTOR / texInfo.Size.x;
            float yTiling = texInfo.Size.y == 0 ? 1 : _TILING_FACTOR / texInfo.Size.y;
            Vector2 tiling = _ExchangeTiling(mat, xTiling, yTiling, texInfo.Rotation);

            if (texInfo.Texture != null)
            {
                ShaderUtility.SetMainTexture(mat, texInfo.Texture);
            }
            // default(Vector2) is (0, 0), so a Scale left at zero means the computed tiling is
            // used.
            ShaderUtility.SetMainScale(mat, texInfo.Scale == default(Vector2) ? tiling : texInfo.Scale);
            ShaderUtility.SetMainOffset(mat, texInfo.Offset);
            if (texInfo.Color != Color.black)
            {
                ShaderUtility.SetMainColor(mat, texInfo.Color);
            }
        }

        /// <summary>
        /// 设置红色贴图参数
        /// </summary>
        /// <param name="mat"></param>
        /// <param name="texInfo"></param>
        private static void _SetRedInfo(Material mat, TextureInfo texInfo)
        {
            if (texInfo == null)
            {
                return;
            }
            float xTiling = texInfo.Size.x == 0 ? 1 : _TILING_FACTOR / texInfo.Size.x;
            float yTiling = texInfo.Size.y == 0 ? 1 : _TILING_FACTOR / texInfo.Size.y;
            Vector2 tiling = _ExchangeTiling(mat, xTiling, yTiling, texInfo.Rotation);
            // Red uses its own size directly, with no orientation swap against the main texture,
            // and gets its rotation unchanged.
            ShaderUtility.SetRedTexture(mat, texInfo.Texture);
            ShaderUtility.SetRedScale(mat, texInfo.Scale == default(Vector2) ? tiling : texInfo.Scale);
            ShaderUtility.SetRedOffset(mat, texInfo.Offset);
            ShaderUtility.SetRedRotation(mat, texInfo.Rotation);
        }
        /// <summary>
        /// 设置左边色割块贴图参数
        /// </summary>
        /// <param name="mat"></param>
        /// <param name="texInfo"></param>
        private static void _SetGreenInfo(Material mat, TextureInfo mainTexInfo, TextureInfo texInfo)
        {
            if (texInfo == null)
            {
                return;
            }
            // The 90 degrees from _DataExchange goes into the channel rotation, while
            // _ExchangeTiling sees only the channel's own Rotation.
            ExchangeInfo info = _DataExchange(mainTexInfo, texInfo);
            Vector2 tiling = _ExchangeTiling(mat, info.Tiling.x, info.Tiling.y, texInfo.Rotation);
            ShaderUtility.SetGreenTexture(mat, texInfo.Texture);
            ShaderUtility.SetGreenScale(mat, texInfo.Scale == default(Vector2) ? tiling : texInfo.Scale);
            ShaderUtility.SetGreenOffset(mat, texInfo.Offset);
            ShaderUtility.SetGreenRotation(mat, texInfo.Rotation + info.DeltaRotation);
        }

        /// <summary>
        ///   设置右边色割块贴图参数
        /// </summary>
        private static void _SetBlueInfo(Material mat, TextureInfo mainTexInfo, TextureInfo texInfo)
        {
            if (texInfo == null)
            {
                return;
            }
            ExchangeInfo info = _DataExchange(mainTexInfo, texInfo);
            Vector2 tiling = _ExchangeTiling(mat, info.Tiling.x, info.Tiling.y, texInfo.Rotation);
            ShaderUtility.SetBlueTexture(mat, texInfo.Texture);
            ShaderUtility.SetBlueScale(mat, texInfo.Scale == default(Vector2) ? tiling : texInfo.Scale);
            ShaderUtility.SetBlueOffset(mat, texInfo.Offset);
            ShaderUtility.SetBlueRotation(mat, texInfo.Rotation + info.DeltaRotation);
        }

        /// <summary>
        ///  设置黑色割块贴图参数
        /// </summary>
        /// <param name="mat"></param>
        /// <param name="texInfo"></param>
        private static void _SetBlackInfo(Material mat, TextureInfo mainTexInfo, TextureInfo texInfo)
        {
            if (texInfo == null)
            {
                return;
            }
            ExchangeInfo info = _DataExchange(mainTexInfo, texInfo);
            Vector2 tiling = _ExchangeTiling(mat, info.Tiling.x, info.Tiling.y, texInfo.Rotation);
            ShaderUtility.SetBlackTexture(mat, texInfo.Texture);
            ShaderUtility.SetBlackScale(mat, texInfo.Scale == default(Vector2) ? tiling : texInfo.Scale);
            ShaderUtility.SetBlackOffset(mat, texInfo.Offset);
            ShaderUtility.SetBlackRotation(mat, texInfo.Rotation + info.DeltaRotation);
        }

        /// <summary>
        /// 设置遮罩贴图参数
        /// </summary>
        /// <param name="mat"></param>
        /// <param name="texInfo"></param>
        private static void _SetMaskInfo(Material mat, TextureInfo mainTexInfo, TextureInfo texInfo)
        {
            if (texInfo == null)
            {
                return;
            }
            ExchangeInfo info = _DataExchange(mainTexInfo, texInfo);
            Vector2 tiling = _ExchangeTiling(mat, info.Tiling.x, info.Tiling.y, texInfo.Rotation);
            ShaderUtility.SetMaskScale(mat, texInfo.Scale == default(Vector2) ? tiling : texInfo.Scale);
            ShaderUtility.SetMaskOffset(mat, texInfo.Offset);
            // Unlike green, blue and black, the mask ignores DeltaRotation and turns 90 degrees
            // only when the main texture is taller than wide.
            ShaderUtility.SetMaskRotation(mat, mainTexInfo.Size.x < mainTexInfo.Size.y ? texInfo.Rotation + 90 : texInfo.Rotation);
        }

        /// <summary>
        /// 根据模型本身旋转角度变化tiling
        /// </summary>
        private static Vector2 _ExchangeTiling(Material mat, float xTiling, float yTiling, float channelRotation)
        {
            float globalRotation = ShaderUtility.GetGlobalRotation(mat);
            float rotation = globalRotation + channelRotation;
            // Global 90 plus channel 0 gives factor 1, a whole number, so t = 1 % 2 = 1 and x and
            // y trade places; 180 gives t = 0, no change; 45 gives 0.5 and both become their
            // average. For fractions only the part after the point is used, so 135 also gives 0.5.
            float factor = Mathf.Abs(rotation / 90);
            string[] ss = factor.ToString(CultureInfo.InvariantCulture).Split(new char[] { '.' });
            float resultInterpolationFactor = ss.Length <= 1 ? factor % 2 : float.Parse("0." + ss[1], CultureInfo.InvariantCulture);
            float x = Mathf.Lerp(xTiling, yTiling, resultInterpolationFactor);
            float y = Mathf.Lerp(yTiling, xTiling, resultInterpolationFactor);
            return new Vector2(x, y);
        }  

        /// <summary>
        ///  判定主贴图与子贴图长宽大小情况并进行数据交换返回结果
        /// </summary>
        private static ExchangeInfo _DataExchange(TextureInfo mainTexInfo, TextureInfo texInfo)
        {
            // Tiling comes from the sub-texture's size; with a null texInfo both stay 1.
            float xTiling = texInfo == null || texInfo.Size.x == 0 ? 1 : _TILING_FACTOR / texInfo.Size.x;
            float yTiling = texInfo == null || texInfo.Size.y == 0 ? 1 : _TILING_FACTOR / texInfo.Size.y;
            float rotation = 0;
            if (mainTexInfo != null && texInfo != null)
            {
                // A square main counts as landscape and a square sub never swaps. Main 800x400
                // with sub 300x600 swaps: tiling 2.67, 1.33 becomes 1.33, 2.67, with 90 degrees
                // added.
                if ((mainTexInfo.Size.x >= mainTexInfo.Size.y && texInfo.Size.x < texInfo.Size.y) || (mainTexInfo.Size.x < mainTexInfo.Size.y && texInfo.Size.x > texInfo.Size.y))
                {
                    float temp = xTiling;
                    xTiling = yTiling;
                    yTiling = temp;
                    rotation = 90;
                }
            }
            return new ExchangeInfo(xTiling, yTiling, rotation);
        }
    }
}
