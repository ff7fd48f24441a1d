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
    }
}
