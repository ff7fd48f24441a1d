// Stand-in for NGUI's AnimationOrTween namespace (NGUI toolkit, not available here): the tween Direction enum.
namespace AnimationOrTween
{
	public enum Direction
	{
		Reverse = -1,
		Forward = 1,
	}
}
