/*
 * A Button whose raycast filter rejects every hit, so pointers never reach it.
 */
using UnityEngine;
using UnityEngine.UI;

public class IgnoreTouch : Button,ICanvasRaycastFilter
{
	//タッチを無効にするメソッド
	public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
	{
		return false;//タッチを無効。
		//trueにすると有効。
	}
}
