/*
 * Resizes a Texture2D in place, using either nearest-pixel sampling (Point) or bilinear blending
 * (Bilinear). ThreadedScale fills the static fields with the source pixels, a new target buffer
 * and the scale ratios. It then splits the target rows into bands: extra threads take all but the
 * last band, and the calling thread fills the last one. Each band adds one to _FinishCount under
 * the mutex, and the caller polls until every band has reported before it writes the buffer back.
 * The working data lives in static fields, so one scale must finish before another starts.
 */
using UnityEngine;
using System.Linq;
using System.Threading;

public class TextureScale
{
		public class ThreadData
		{
				public int start;
				public int end;
				
				public ThreadData (int s, int e)
				{
						start = s;
						end = e;
				}
		}
	
		private static Color[] _TexColors;
		private static Color[] _NewColors;
		private static int _TexWidth;
		private static float _RatioX;
		private static float _RatioY;
		private static int _NewWidth;
		private static int _FinishCount;
		private static Mutex _Mutex;
	
		public static void Point (Texture2D tex, int newWidth, int newHeight)
		{
				ThreadedScale (tex, newWidth, newHeight, false);
		}
	
		public static void Bilinear (Texture2D tex, int newWidth, int newHeight)
		{
				ThreadedScale (tex, newWidth, newHeight, true);
		}
	
		private static void ThreadedScale (Texture2D tex, int newWidth, int newHeight, bool useBilinear)
		{
				_TexColors = tex.GetPixels ();
				_NewColors = new Color[newWidth * newHeight];
				if (useBilinear) {
						// The bilinear ratio is (width-1)/newWidth, so the right-hand neighbour
						// stays inside the row; for width 5 scaled to 8 the ratio is 0.5, and x=7
						// maps to 3.5 and reads columns 3 and 4.
						_RatioX = 1.0f / ((float)newWidth / (tex.width - 1));
						_RatioY = 1.0f / ((float)newHeight / (tex.height - 1));
				} else {
						// The point ratio is the plain size ratio; for width 4 scaled to 2 it is
						// 2, so target column 1 reads source column 2.
						_RatioX = ((float)tex.width) / newWidth;
						_RatioY = ((float)tex.height) / newHeight;
				}
				_TexWidth = tex.width;
				_NewWidth = newWidth;
				
				// The thread count is capped at newHeight so every band has at least one row. For
				// newHeight 10 and 4 cores, slice is 2: the threads take rows 0-2, 2-4 and 4-6,
				// and the caller takes 6-10.
				int cores = Mathf.Min (SystemInfo.processorCount, newHeight);
				int slice = newHeight / cores;
				
				_FinishCount = 0;
				if (_Mutex == null) {
						_Mutex = new Mutex (false);
				}
				if (cores > 1) {
						int i = 0;
						ThreadData threadData;
						for (i = 0; i < cores - 1; i++) {
								threadData = new ThreadData (slice * i, slice * (i + 1));//线程的构造函数
								ParameterizedThreadStart ts = useBilinear ? new ParameterizedThreadStart (BilinearScale) : new ParameterizedThreadStart (PointScale);
								Thread thread = new Thread (ts);
								thread.Start (threadData);
						}
						// The last band runs to newHeight, so it also picks up any rows left over
						// by the integer division.
						threadData = new ThreadData (slice * i, newHeight);
						if (useBilinear) {
								BilinearScale (threadData);
						} else {
								PointScale (threadData);
						}
						// The count includes the caller's own band, so the loop ends only after
						// every band has reported.
						while (_FinishCount < cores) {
								Thread.Sleep (1);
						}
				} else {
						ThreadData threadData = new ThreadData (0, newHeight);
						if (useBilinear) {
								BilinearScale (threadData);
						} else {
								PointScale (threadData);
						}
				}
				
				tex.Resize (newWidth, newHeight);
				tex.SetPixels (_NewColors);
				tex.Apply ();
		}
	
		public static void BilinearScale (System.Object obj)
		{
				ThreadData threadData = (ThreadData)obj;
				for (var y = threadData.start; y < threadData.end; y++) {
						int yFloor = (int)Mathf.Floor (y * _RatioY);
						var y1 = yFloor * _TexWidth;
						// y2 is the next source row down; the blend below reads two rows and two
						// columns around the sample point.
						var y2 = (yFloor + 1) * _TexWidth;
						var yw = y * _NewWidth;
						for (var x = 0; x < _NewWidth; x++) {
								int xFloor = (int)Mathf.Floor (x * _RatioX);
								// xLerp is the fractional part of the source position; it weights
								// the right-hand pixel.
								var xLerp = x * _RatioX - xFloor;
								_NewColors [yw + x] = ColorLerpUnclamped (ColorLerpUnclamped (_TexColors [y1 + xFloor], _TexColors [y1 + xFloor + 1], xLerp),
		                    ColorLerpUnclamped (_TexColors [y2 + xFloor], _TexColors [y2 + xFloor + 1], xLerp),
		                    y * _RatioY - yFloor);
						}
				}
			
				// The increment is done under the mutex so that increments from several threads
				// cannot overwrite each other.
				_Mutex.WaitOne ();
				_FinishCount++;
				_Mutex.ReleaseMutex ();
		}
	
		public static void PointScale (System.Object obj)
		{
				ThreadData threadData = (ThreadData)obj;
				for (var y = threadData.start; y < threadData.end; y++) {
						// thisY is the start of the chosen source row in the flat pixel array; the
						// column offset is added and truncated below.
						var thisY = (int)(_RatioY * y) * _TexWidth;
						var yw = y * _NewWidth;
						for (var x = 0; x < _NewWidth; x++) {
								_NewColors [yw + x] = _TexColors [(int)(thisY + _RatioX * x)];
						}
				}
			
				_Mutex.WaitOne ();
				_FinishCount++;
				_Mutex.ReleaseMutex ();
		}
	
		/// <summary>
		/// The weight is not clamped to 0..1.
		/// </summary>
		private static Color ColorLerpUnclamped (Color c1, Color c2, float value)
		{
				return new Color (c1.r + (c2.r - c1.r) * value, 
		                  c1.g + (c2.g - c1.g) * value, 
		                  c1.b + (c2.b - c1.b) * value, 
		                  c1.a + (c2.a - c1.a) * value);
		}
}
