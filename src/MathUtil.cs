//------------------------------------------------------
using UnityEngine;

//------------------------------------------------------
public class MathUtil
{
	//------------------------------------------------------
	public static Vector2 PosFromRect(Rect R)
	{
		return new Vector2(R.x, R.y);
	}

	//------------------------------------------------------
	/// <summary>
	/// Recale the value between 0.0f and 1.0f
	/// </summary>
	/// <param name="_Val"> in</param>
	/// <returns></returns>
	public static float AsPercent(float _Val)
	{
		// Example: 1.3 gives 1 and -0.2 gives 0.
		return Within(_Val, 0.0f, 1.0f);
	}

	//------------------------------------------------------
	/// <summary>
	/// Recale the value between _Min and _Max
	/// </summary>
	/// <param name="_Val"> in</param>
	/// <param name="_Min"> Min possible value</param>
	/// <param name="_Max"> Max possible value</param>
	/// <returns></returns>
	public static float Within(float _Val, float _Min, float _Max)
	{
		// The max check runs last, so if _Min exceeds _Max the result is always _Max.
		if (_Val <= _Min)
		{
			_Val = _Min;
		}
		if (_Val >= _Max)
		{
			_Val = _Max;
		}
		return _Val;
	}

	//------------------------------------------------------
	public static int Within(int _Val, int _Min, int _Max)
	{
		if (_Val <= _Min)
		{
			_Val = _Min;
		}
		if (_Val >= _Max)
		{
			_Val = _Max;
		}
		return _Val;
	}

}//MathUtil
