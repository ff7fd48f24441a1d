using MiroLor.JalreRa;
using MiroLor.JalreRa.Loadscreen;
using Xunit;

namespace JalreRa.Tests
{
    public class LoadscreenTests
    {
        [Fact]
        public void SplashShowsVersionThenLoadsCampaign()
        {
            Game.Fresh();
            Game.Start("Loadscreen");

            Assert.Equal("Version 1.1.0", Game.Find<ViewPanel_Splash>().labelVersion.text);
            Game.Frames(1);

            Assert.Equal("Campaign", Game.Scene);
        }

        // The splash reads EventSpecialV110, which this version never writes (it writes
        // EventInstallV110): only a save that holds it, before a first launch, goes to Gameplay.
        [Theory]
        [InlineData(1, 0, "Gameplay")]
        [InlineData(1, 1, "Campaign")]
        public void SplashLoadsGameplayOnlyForASavedSpecialV110BeforeTheFirstLaunch(int specialV110, int firstLaunch, string scene)
        {
            Game.Fresh();
            Game.Start("Loadscreen");
            Common.Player.sidEventSpecialV110.value = specialV110;
            Common.Player.sidEventFirstLaunch.value = firstLaunch;
            Game.Forget();

            Game.Start("Loadscreen");
            Game.Frames(1);

            Assert.Equal(scene, Game.Scene);
        }
    }
}
