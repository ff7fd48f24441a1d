/*
 * Holds the load-screen binding hook that ContextView_Loadscreen calls; its body is empty.
 */
namespace MiroLor.JalreRa.Loadscreen
{
	public static class Loadscreen
	{
		public static void Binding()
		{
		}
	}
}
