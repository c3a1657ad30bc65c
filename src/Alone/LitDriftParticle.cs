/*
 * Drift particle recolored on every update by the light of the HouseFront room it is over. Outside
 * any such room it returns false without running the base update.
 */
using AdventureLib;
using PixelEngine;

namespace Alone
{
	public class LitDriftParticle : DriftParticle
	{
		public PixColor Color { get; set; }

		public override bool UpdateParticle(PixParticle particle, float secondsElapsed)
		{
			Room room = InGame.Instance.GetContainingRoom("HouseFront", particle.X, particle.Y);
			if (room == null)
			{
				return false;
			}
			particle.Color = Color * room.LightColor;
			return base.UpdateParticle(particle, secondsElapsed);
		}
	}
}
