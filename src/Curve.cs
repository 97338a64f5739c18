/*
 * Maps a number to a value in a way chosen by type: a step lookup into points, a quadratic
 * polynomial optionally limited to a range, or a Unity AnimationCurve. Empty points or an input
 * outside the limits returns 0.
 */
using UnityEngine;

[System.Serializable]
public class Curve
{
	public CurveType type;
	public float[] points;
	public AnimationCurve spline;
	public float polynomialQuadratic;
	public float polynomialLinear;
	public float polynomialConstant;
	public bool polynomialLimited;
	public float polynomialMinimum;
	public float polynomialMaximum;

	public float Evaluate(float value)
	{
		if (type == CurveType.Points)
		{
			if (points != null && points.Length > 0)
			{
				// The input is floored and clamped; with 3 points, 2.7 gives index 2, -1 gives 0
				// and 10 gives 2.
				int index = Mathf.Clamp(Mathf.FloorToInt(value), 0, points.Length-1);
				return points[index];
			}
		}
		else if (type == CurveType.Polynomial)
		{
			if (polynomialLimited == false || (value >= polynomialMinimum && value <= polynomialMaximum))
			{
				return (polynomialQuadratic * (value * value)) + (polynomialLinear * value) + polynomialConstant;
			}
		}
		else if (type == CurveType.Spline)
		{
			return spline.Evaluate(value);
		}

		return 0f;
	}	
}
