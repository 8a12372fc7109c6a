/*
 * Pointer input abstraction whose factory GetInput always returns the touch implementation.
 */
using UnityEngine;

public abstract class BaseInput
{
	public static BaseInput GetInput()
	{
		return new TouchInput();
	}

	public abstract bool IsPressing();
	public abstract Vector2 GetPointerPosition();
}
