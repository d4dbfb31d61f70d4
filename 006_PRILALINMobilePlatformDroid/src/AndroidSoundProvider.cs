using Android.App;
using Android.Content.Res;
using Android.Media;
using PRILALIN.Mobile.Platform.Contracts;
using System;
using System.Threading.Tasks;

[assembly: Xamarin.Forms.Dependency(typeof(PRILALIN.Mobile.Platform.Droid.AndroidSoundProvider))]

namespace PRILALIN.Mobile.Platform.Droid
{
    public class AndroidSoundProvider : ISoundProvider
    {
        public Task PlaySoundAsync(String filename)
        {
            MediaPlayer player = new MediaPlayer();
            var tcs = new TaskCompletionSource<Boolean>();

            AssetFileDescriptor ss = Application.Context.Assets.OpenFd(filename);

            // Plays at half volume on both channels.
            player.SetVolume(0.5f, 0.5f);
            // Playback starts only after Prepared fires, and the task completes when Completion
            // fires, so awaiting it waits until the sound finishes.
            player.Prepared += (s, e) =>
            {
                player.Start();
            };
            player.Completion += (object sender, EventArgs e) =>
            {
                // Each play has its own player, released once its sound has finished.
                player.Release();
                tcs.SetResult(true);
            };
            // Offset and length select just this asset's bytes within the descriptor.
            player.SetDataSource(ss.FileDescriptor, ss.StartOffset, ss.Length);
            // The player keeps its own copy of the descriptor once the source is set.
            ss.Close();
            player.Prepare();

            return tcs.Task;
        }
    }
}
