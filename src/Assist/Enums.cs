/*
 * Enumerations classifying curve kinds, wall curve kinds, and how two items overlap.
 */
namespace Assist
{
public enum CurveType
{
	eError,
	eLine,
	eArc
}
public enum WallCurveType
{
	eError = -1,
	eLineWall,
	eArcWall
}
public enum OverlapType
{
	eNotOverlap = 1,
	ePartOverlap,
	e1Cover2,
	e2Cover1,
	eOverlap
}
}
