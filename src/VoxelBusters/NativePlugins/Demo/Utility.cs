/*
 * On Start, saves a screenshot named Screenshot.png; GetScreenshotPath combines that name with the
 * persistent data path.
 */
using UnityEngine;

namespace VoxelBusters.NativePlugins.Demo
{
	public class Utility : MonoBehaviour
	{		
		#region Unity Methods
		void Start () 
		{
			ScreenCapture.CaptureScreenshot("Screenshot.png");
		}
		#endregion

		#region Static methods
		public static string GetScreenshotPath ()
		{
			return System.IO.Path.Combine (Application.persistentDataPath, "Screenshot.png");
		}
		#endregion
	}
}
