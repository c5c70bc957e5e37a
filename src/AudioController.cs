/*
 * Builds a single-channel copy of the assigned clip at startup by averaging each frame's first two
 * interleaved samples, then sets that copy as this object's AudioSource clip.
 */
using UnityEngine;

public class AudioController : MonoBehaviour
{
    public AudioClip stereoClip;
    private AudioClip monoClip;

    // Start is called before the first frame update
    private void Start()
    {
        monoClip = MixStereoToMono(stereoClip);
        GetComponent<AudioSource>().clip = monoClip;
    }

    private AudioClip MixStereoToMono(AudioClip stereoClip)
    {
        // GetData fills interleaved frames, so the buffer needs samples times channels floats.
        float[] samples = new float[stereoClip.samples * stereoClip.channels];
        stereoClip.GetData(samples, 0);

        float[] mixedSamples = new float[stereoClip.samples];
        for (int i = 0; i < stereoClip.samples; i++)
        {
            int startIndex = i * stereoClip.channels;
            // Halving the sum keeps the mix in range; left 0.8 and right -0.2 give 0.3.
            mixedSamples[i] = (samples[startIndex] + samples[startIndex + 1]) * 0.5f;
        }

        AudioClip monoClip = AudioClip.Create("MonoClip", mixedSamples.Length, 1, stereoClip.frequency, false);
        monoClip.SetData(mixedSamples, 0);

        return monoClip;
    }
}
