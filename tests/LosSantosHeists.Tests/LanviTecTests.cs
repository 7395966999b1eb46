using LanviTec.Scaleforms;
using Xunit;

namespace LosSantosHeists.Tests
{
    public class LanviTecTests
    {
        [Fact]
        public void PlayerListCardOpensOnMultiplayerInfoOnceActive()
        {
            var play = new Play();
            play.Run("wait 100", "press MultiplayerInfo", "wait 100");
            Assert.False(play.Saw("SET_TITLE"));

            MPPlayerList.PlayerListActive = true;
            play.Run("press MultiplayerInfo", "wait 200");
            Assert.True(play.Saw("\"Los Santos Heists\""), play.Shown);
            Assert.Equal(1, MPPlayerList.Index);
        }
    }
}
