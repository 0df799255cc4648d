/*
 * Drives the TV player through its states with an empty temporary file as the source. Also checks
 * that adaptive stream info exists only for an .m3u8 playlist source.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Tizen.Multimedia;
using Tizen.TV.Multimedia;
using Xunit;
using Player = Tizen.TV.Multimedia.Player;

namespace FrontEnd.Tests
{
    public class MultimediaTests
    {
        [Fact]
        public async Task PlayerIsPreparedStartedPausedAndStopped()
        {
            // GetTempFileName creates an empty file, which the finally block deletes whatever the
            // outcome.
            string media = Path.GetTempFileName();
            try
            {
                using (var player = new Player())
                {
                    player.SetSource(new MediaUriSource(media));
                    Assert.Equal(PlayerState.Idle, player.State);
                    // Preparing moves Idle to Ready. Start and Pause then switch between Playing
                    // and Paused.
                    await player.PrepareAsync();
                    Assert.Equal(PlayerState.Ready, player.State);
                    player.Start();
                    Assert.Equal(PlayerState.Playing, player.State);
                    player.Pause();
                    Assert.Equal(PlayerState.Paused, player.State);
                    player.Start();
                    Assert.Equal(PlayerState.Playing, player.State);
                    // Stop returns to Ready, not Idle. Only Unprepare goes back to Idle.
                    player.Stop();
                    Assert.Equal(PlayerState.Ready, player.State);
                    // The TV settings are taken only before the player is prepared.
                    Assert.Throws<InvalidOperationException>(() => player.SetStartBitrate(BitrateLevel.Highest));
                    player.Unprepare();
                    Assert.Equal(PlayerState.Idle, player.State);
                }
            }
            finally
            {
                File.Delete(media);
            }
        }

        [Fact]
        public void AdaptiveStreamInfoIsOnlyForAnAdaptiveStream()
        {
            using (var player = new Player())
            {
                // Throws before any source is set, as well as for the plain mp4 source below.
                Assert.Throws<InvalidOperationException>(() => player.AdaptiveStreamInfo);
                player.SetSource(new MediaUriSource("https://media.example/movie/clip.mp4"));
                Assert.Throws<InvalidOperationException>(() => player.AdaptiveStreamInfo);
            }
            // A fresh player takes the .m3u8 source, whose info must be non-null.
            using (var player = new Player())
            {
                player.SetSource(new MediaUriSource("https://media.example/movie/master.m3u8"));
                Assert.NotNull(player.AdaptiveStreamInfo);
            }
        }
    }
}
