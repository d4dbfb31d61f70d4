using System.Threading.Tasks;

namespace PRILALIN.Mobile.Platform.Contracts
{
    /// <summary>
    /// Platform service that plays a bundled sound file; the task ends when the sound has played.
    /// </summary>
    public interface ISoundProvider
    {
        Task PlaySoundAsync(string filename);
    }
}
