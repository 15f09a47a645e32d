// Stands in for the camera rig, which is not part of this project: it records the view that it was
// switched to, for the host to show.
using UnityEngine;

public class CameraControl : MonoBehaviour
{
	public int currentView;
	
	public void SwitchTo(int view)
	{
		currentView = view;
	}
}
