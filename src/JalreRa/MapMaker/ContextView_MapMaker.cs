namespace MiroLor.JalreRa.MapMaker
{
	//-----------------------------------------------------------------

	public class ContextView_MapMaker : ContextView_Common
	{
	}
}
