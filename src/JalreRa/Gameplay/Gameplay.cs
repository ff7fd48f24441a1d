/*
 * Static access point for the level and building model singletons; both stay null until Binding
 * runs.
 */
#region


#endregion

namespace MiroLor.JalreRa.Gameplay
{
/**
 * Multiple ContextView?? NO
 */
	public static class Gameplay
	{
		public static Model_Level Level { get; private set; }

		public static ModelHost_Buildings Buildings { get; private set; }

		public static void Binding()
		{
			Level = Model_Level.instance;

			Buildings = ModelHost_Buildings.instance;
		}
	}
}
