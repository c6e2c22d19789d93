using UnityEngine;

public class iOSReviewRequest : MonoBehaviour
{
    public static void Request()
    {
#if UNITY_IOS && !UNITY_EDITOR
        if( UnityEngine.iOS.Device.generation == UnityEngine.iOS.DeviceGeneration.iPhone4S ||
            UnityEngine.iOS.Device.generation == UnityEngine.iOS.DeviceGeneration.iPhone5   ||
		    UnityEngine.iOS.Device.generation == UnityEngine.iOS.DeviceGeneration.iPhone5C  ||
		    UnityEngine.iOS.Device.generation == UnityEngine.iOS.DeviceGeneration.iPad    ||
            UnityEngine.iOS.Device.generation == UnityEngine.iOS.DeviceGeneration.iPad2   ||
            UnityEngine.iOS.Device.generation == UnityEngine.iOS.DeviceGeneration.iPad3   ||
            UnityEngine.iOS.Device.generation == UnityEngine.iOS.DeviceGeneration.iPad4   ||
            UnityEngine.iOS.Device.generation == UnityEngine.iOS.DeviceGeneration.iPodTouch1Gen          ||
            UnityEngine.iOS.Device.generation == UnityEngine.iOS.DeviceGeneration.iPodTouch2Gen          ||
            UnityEngine.iOS.Device.generation == UnityEngine.iOS.DeviceGeneration.iPodTouch3Gen          ||
            UnityEngine.iOS.Device.generation == UnityEngine.iOS.DeviceGeneration.iPodTouch4Gen          ||
            UnityEngine.iOS.Device.generation == UnityEngine.iOS.DeviceGeneration.iPodTouch5Gen )
        {
            iOSHelper.RequestReview();
        }
#elif UNITY_EDITOR
        Debug.Log("NOT Request App rating  - iPHONE NOT Supported");
#endif
    }
}
