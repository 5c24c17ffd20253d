using System.IO;
using System.Media;
using JetBrains.Annotations;

namespace Telranor.eNet.eBridge
{
    /// <summary>
    /// Plays one sound at a time through a single SoundPlayer. Starting a new sound replaces any
    /// sound, including a looping ring.
    /// </summary>
    internal class WavePlayer
    {
        private readonly Settings _settings;
        private readonly SoundPlayer _soundPlayer = new SoundPlayer();

        public WavePlayer(Settings settings)
        {
            _settings = settings;
        }

        /// <summary>
        /// Play a sound from WAV file
        /// </summary>
        /// <param name="waveType">Type of sound to play</param>
        /// <returns>returns true if it was able to initiate playback of the specified sound; false if it wasn't able (see <seealso cref="Settings"/>)</returns>
        public bool Play(WaveType waveType)
        {
            string wavePathToPlay;
            bool loop = false;
            switch (waveType)
            {
                case WaveType.RingOut:
                    // In XP compatibility mode no ring-out is played. The disconnect sound is also
                    // skipped, but any ring still playing is stopped.
                    if (_settings.Audio.EnableXpCompatibilityAudioMode)
                    {
                        return false;
                    }
                    wavePathToPlay = _settings.Audio.RingOutWavPath;
                    loop = true;
                    break;
                case WaveType.Disconnected:
                    if (_settings.Audio.EnableXpCompatibilityAudioMode)
                    {
                        Stop();
                        return false;
                    }
                    wavePathToPlay = _settings.Audio.DisconnectedWavPath;
                    break;
                case WaveType.Connected:
                    wavePathToPlay = _settings.Audio.ConnectedWavPath;
                    break;
                case WaveType.RingIn:
                    wavePathToPlay = _settings.Audio.RingToneWavPath;
                    loop = true;
                    break;
                default:
                    return false;
            }

            return Play(wavePathToPlay, loop);
        }

        private bool Play([CanBeNull] string path, bool loop)
        {
            // A missing or empty path is reported as false without trying to play; any sound
            // still playing, such as a looping ring, is stopped.
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                Stop();
                return false;
            }

            try
            {
                _soundPlayer.SoundLocation = path;
                if (loop)
                {
                    _soundPlayer.PlayLooping();
                }
                else
                {
                    _soundPlayer.Play();
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        public void Stop()
        {
            _soundPlayer.Stop();
        }
    }
}
