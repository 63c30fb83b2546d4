using UnityEngine;

/// <summary>
/// Turns on one of three cameras by screen aspect: 4:3, 3:2 or default for any other.
/// </summary>
public class CameraSettingScript : MonoBehaviour {
		
    public Camera defaultCamera;
	public Camera camera_43;
	public Camera camera_32;
	
	private int	iCurrentCamera;
	
	private float Aspct_4b3;
	private float Aspct_3b2;

	// Use this for initialization
	void Start ()
    {	
        defaultCamera.gameObject.active = false;
        camera_32.gameObject.active = false;
        camera_43.gameObject.active = false;
        
		iCurrentCamera = 0;
		Aspct_4b3 = 4.0f/3;
		Aspct_3b2 = 3.0f/2;
        
        float fCurrentAspect = (float)Screen.width / (float)Screen.height;
        // Exact float equality: only screens whose width/height divides to exactly 4/3 or 3/2 get
        // the matching camera.
        if(fCurrentAspect == Aspct_4b3)
        {
            camera_43.gameObject.active = true;
			iCurrentCamera = 1;
        }
        else if(fCurrentAspect == Aspct_3b2)
        {
            camera_32.gameObject.active = true;
			iCurrentCamera = 2;
        }
        else
        {
            defaultCamera.gameObject.active = true;
        }
	}
	
	/// <summary>
	/// Switches cameras again when the main camera's aspect changes; iCurrentCamera stops repeat
	/// toggles.
	/// </summary>
	void UpdateAA()
	{
		print(Camera.mainCamera.aspect);
		if(Camera.mainCamera.aspect == Aspct_4b3)
		{
			if(iCurrentCamera != 1)
			{
				defaultCamera.gameObject.active = false;
            	camera_43.gameObject.active = true;
            	camera_32.gameObject.active = false;
				iCurrentCamera = 1;
			}
		}
		else if(Camera.mainCamera.aspect == Aspct_3b2)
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
