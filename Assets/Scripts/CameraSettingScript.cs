/*
 * Turns on exactly one of three cameras, chosen by the screen aspect ratio: the 4:3 camera, the
 * 3:2 camera, or the default one for any other ratio. iCurrentCamera records which is active: 0
 * default, 1 for 4:3, 2 for 3:2.
 */
using UnityEngine;

public class CameraSettingScript : MonoBehaviour {
		
    public Camera defaultCamera;
	public Camera camera_43;
	public Camera camera_32;
	
	private int	iCurrentCamera;
	
	private float fAspect4_3;
	private float fAspect3_2;

	// Use this for initialization
	void Start ()
    {	
        defaultCamera.gameObject.active = false;
        camera_32.gameObject.active = false;
        camera_43.gameObject.active = false;
        
		iCurrentCamera = 0;
		fAspect4_3 = 4.0f/3;
		fAspect3_2 = 3.0f/2;
        
        // Exact equality is used: 1024x768 gives 1.3333 and selects 4:3, while 800x480 gives about
        // 1.667 and falls to the default camera.
        float fCurrentAspect = (float)Screen.width / Screen.height;
        if(fCurrentAspect == fAspect4_3)
        {
            camera_43.gameObject.active = true;
			iCurrentCamera = 1;
        }
        else if(fCurrentAspect == fAspect3_2)
        {
            camera_32.gameObject.active = true;
			iCurrentCamera = 2;
        }
        else
        {
            defaultCamera.gameObject.active = true;
        }
	}
	
	void UpdateCameraByAspect()
	{
		print(Camera.mainCamera.aspect);
		// Each branch switches cameras only when the aspect category differs from iCurrentCamera,
		// so repeated calls with the same aspect do nothing.
		if(Camera.mainCamera.aspect == fAspect4_3)
		{
			if(iCurrentCamera != 1)
			{
				defaultCamera.gameObject.active = false;
            	camera_43.gameObject.active = true;
            	camera_32.gameObject.active = false;
				iCurrentCamera = 1;
			}
		}
		else if(Camera.mainCamera.aspect == fAspect3_2)
		{
			if(iCurrentCamera != 2)
			{
				defaultCamera.gameObject.active = false;
            	camera_43.gameObject.active = false;
            	camera_32.gameObject.active = true;
				iCurrentCamera = 2;
			}
		}
		else
		{
			if(iCurrentCamera != 0)
			{
				defaultCamera.gameObject.active = true;
            	camera_43.gameObject.active = false;
            	camera_32.gameObject.active = false;
				iCurrentCamera = 0;
			}
		}
	}
}
