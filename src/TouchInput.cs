/*
 * Touch-based input: any active touch counts as pressing and the first touch gives the position.
 */
using UnityEngine;

public class TouchInput : BaseInput 
{
	public override bool IsPressing()
	{
		return Input.touchCount > 0;
	}

	/// <summary>
	/// Reads touch 0, so it should only be called while IsPressing is true.
	/// </summary>
	public override Vector2 GetPointerPosition()
	{
		return Input.GetTouch(0).position;
	}
}
