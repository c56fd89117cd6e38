/*
 * Declares recording controls: start and stop take a file name, while play, save and reset take
 * none.
 */
namespace Garsania.Interfaces
{
    public interface IAudioRecorder
    {
        void StartRecording(string strAudioFileName);
        void StopRecording(string strAudioFileName);
        void PlayRecording();
        void SaveRecording();
        void ResetRecording();
    }
}
