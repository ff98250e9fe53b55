/*
 * Implements INatCorder with no recording at all: it logs that the platform is unsupported when
 * constructed, always reports not recording, returns null frames and ignores committed frames and
 * samples.
 */
namespace NatCorderU.Core.Platforms {
    using UnityEngine;
    using UnityEngine.Rendering;

    public sealed class NatCorderNull : INatCorder {

        public NatCorderNull () {
            Debug.Log(@"NatCorder: NatCorder 1.2 is not supported on this platform");
        }

        public bool IsRecording { get { return false; } }

        public void StartRecording (Configuration configuration, VideoCallback videoCallback, IAudioSource audioSource) {
            // The given audio source is disposed instead of being kept, because no recording
            // starts.
            if(audioSource != null) audioSource.Dispose();
        }

        public void StopRecording () {}

        public Frame AcquireFrame() { return null; }

        public void CommitFrame(Frame frame) {}

        public void CommitSamples(float[] sampleBuffer, long timestamp) {}
    }
}
