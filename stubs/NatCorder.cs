// Stand-in for the NatCorder video recording plug-in: the types that NatCorderNull implements and
// takes. Nothing records here.
using System;

namespace NatCorderU.Core
{
    public class Configuration { }

    public class Frame { }

    public delegate void VideoCallback(string path);

    public interface IAudioSource : IDisposable { }
}

namespace NatCorderU.Core.Platforms
{
    public interface INatCorder
    {
        bool IsRecording { get; }
        void StartRecording(Configuration configuration, VideoCallback videoCallback, IAudioSource audioSource);
        void StopRecording();
        Frame AcquireFrame();
        void CommitFrame(Frame frame);
        void CommitSamples(float[] sampleBuffer, long timestamp);
    }
}
