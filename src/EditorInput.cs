/*
 * Mouse-based input: the left button held counts as pressing.
 */
using UnityEngine;

public class EditorInput : BaseInput 
{
	public override bool IsPressing()
	{
		return Input.GetMouseButton(0);
	}

	public override Vector2 GetPointerPosition()
	{
		return Input.mousePosition;
	}
}
