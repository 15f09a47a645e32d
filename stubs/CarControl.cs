// Stands in for the vehicle physics component, which is not part of this project; no physics runs
// here. It only holds the driving inputs that CarExternalInput writes.
using UnityEngine;

public class CarControl : MonoBehaviour
{
	public float motorInput;
	public float brakeInput;
	public float handbrakeInput;
	public float steerInput;
	public int gearInput;
}
