/// <summary>
/// Names three kinds of curve: points, polynomial and spline.
/// </summary>
public enum CurveType
{
	Points,
	Polynomial,
	Spline
}
