namespace MiroLor.JalreRa.Gameplay
{
	/// <summary>
	/// The fire ball effect prefab of a building (Item_Building.prefabFireBall); it lives as long as
	/// its particles, like every VFX.
	/// </summary>
	public class VFX_FireBall : VFX
	{
	}
}
