/*
 * Listens to the default microphone through a looping buffer of timeToRecord seconds and measures
 * level and pitch every frame. In repeat mode with Interaction off, a sound above recordThreshold
 * starts a recording window. When that window ends, the buffer is copied into a separate clip and
 * played back from where the sound began, and afterwards the buffer is zeroed. Otherwise the muted
 * live clip feeds the analysis, and DetectBlow counts frames of loud input for GetBlow. Other
 * components read isRecording and isPlaying to drive their visuals.
 */
using UnityEngine;
using Moon.Core;
using System.Collections;
using System.Collections.Generic;

namespace Game
{    
    [RequireComponent(typeof(AudioSource))]
    public class MicrophoneInput : MonoBehaviour
    {
        public float rmsValue;
        public float dbValue;
        public float pitchValue;

        public bool repeatMode;
        public bool isRecording;
        public bool isPlaying;

        private int sampleRate;
        private float[] samplesShort;
        private float[] samplesLarge;
        private float[] samplesClear;
        private float[] spectrum;
        private float maxValue;
        private int maxIndex;
        private float frequencyIndex;
        private float dL;
        private float dR;

        private int blowingTime = 0;
        private float peakPower = 0.0f;
        private float lowPassResults = 0.0f;
        private List<float> dbValues;
        private List<float> pitchValues;
        private float dbValuesAvg = 0;
        private float pitchValuesAvg = 0;

        private AudioClip audioClip;
        private bool repeating;
        private TimeRangeVar record;
        private TimeRangeVar play;
        private int offset;
        private float micPosition;

        private bool interaction;

        public float refValue = 0.1f;   
        public float minThreshold = 0.02f;
        public float blowThreshold = 1.04f;
        public int timeToRecord = 3;
        public float playbackPitch = 1f;
        public float beforeRecord = 0.5f;

        /// <summary>
        /// Length of the analysis window as a fraction of a second: 0.01 gives 441 samples at 44100
        /// Hz.
        /// </summary>
        private float sampleFactor = 0.01f;
        private float alpha = 0.05f;
        private int storeValues = 50;
        /// <summary>
        /// Measured in dB relative to refValue; Start lowers it by the voice setting.
        /// </summary>
        private float recordThreshold = -5;


        private IEnumerator Start ()
        {
            AudioListener.volume = 30f;
            Singleton<PersistentData>.Instance.SetBool("Interaction", false);
            sampleRate = AudioSettings.outputSampleRate;

            audioClip = Microphone.Start (null, true, timeToRecord, sampleRate);

            if (repeatMode){
                GetComponent<AudioSource>().clip = AudioClip.Create(string.Empty, audioClip.samples, 1, sampleRate, false, false);
                GetComponent<AudioSource>().pitch = playbackPitch;
                // Loops, so speech that runs past the end of the loop buffer plays on from its start.
                GetComponent<AudioSource>().loop = true;
            }else{
                // The clip is muted but still playing, so GetSpectrumData can read the live input
                // without it being heard.
                GetComponent<AudioSource>().clip = audioClip;
                GetComponent<AudioSource>().loop = true;
                GetComponent<AudioSource>().mute = true;
            }

            // Waits a frame at a time for the microphone to deliver its first samples before
            // playback starts; Update is off until then.
            enabled = false;
            while (!(Microphone.GetPosition(null) > 0))
                yield return null;
            // Update is enabled before the buffers below exist, but the rest of this step runs
            // before the next Update.
            enabled = true;

            GetComponent<AudioSource>().Play();

            // Reduces to timeToRecord × window / buffer length: at 44100 Hz mono with 3 s, that is
            // 3 × 441 / 132300 = 0.01 s. Recording then lasts 2.99 s and playback lasts (3 − 0.02)
            // / playbackPitch.
            float margin = timeToRecord * (1-((float)(audioClip.samples * audioClip.channels - (int)(sampleRate*sampleFactor)) / (float)(audioClip.samples * audioClip.channels)));

            record = new TimeRangeVar (0, 1, timeToRecord - margin);
            play = new TimeRangeVar (0, 1, (timeToRecord - margin*2) * (1/playbackPitch));
            samplesShort = new float[(int)(sampleRate*sampleFactor)];
            samplesLarge = new float[audioClip.samples * audioClip.channels];
            samplesClear = new float[audioClip.samples * audioClip.channels];

            for (int i=0; i<samplesClear.Length; i++)
                samplesClear [i] = 0;

            // Higher voice and blow settings make both triggers easier to reach: voice 2 gives a
            // record threshold of −15 dB.
            recordThreshold -= 5 * Singleton<Environment>.Instance.GetVoice();
            blowThreshold -= (0.015f) * Singleton<Environment>.Instance.GetBlow();
   
            // Finds the smallest power of two that is at least 2 and not less than the window
            // length (441 → 512), as GetSpectrumData requires.
            int windowSize = 2;

            while (windowSize < samplesShort.Length)
                windowSize *= 2;

            spectrum = new float[windowSize];
           
            dbValues = new List<float>();
            pitchValues = new List<float>();
        }
       
        private void Update ()
        {
            interaction = Singleton<PersistentData>.Instance.GetBool("Interaction");
            AnalyzeSound();

            if (repeatMode){
                if (!interaction){
                    if (!repeating && dbValue > recordThreshold){
                        record.Start();
                        isRecording = true;
                        isPlaying = false;
                        repeating = true;
                        // Seconds into the loop buffer where the analysis window began: a mono
                        // offset of 66150 out of 132300, with 3 s, gives 1.5 s.
                        micPosition = ((float)offset/(float)audioClip.samples) * audioClip.channels * timeToRecord;
                
                    }

                    if (!record.Done() && record.Value() >= beforeRecord)
                        isRecording = false;

                    // The whole buffer is copied, so playback that starts at micPosition replays
                    // from where the sound was detected.
                    if (repeating && record.Done()) {
                        audioClip.GetData(samplesLarge, 0);
                        GetComponent<AudioSource>().clip.SetData(samplesLarge, 0);
                        record.Stop();

                        play.Start();
                        GetComponent<AudioSource>().Play();
                        GetComponent<AudioSource>().time = micPosition;
                        isPlaying = true;
                    }

                    play.Value();

                    if (repeating && play.Done()) {
                        // Overwrites the capture buffer with zeros, then waits for the next sound.
                        audioClip.SetData(samplesClear, 0);
                        play.Stop();
                        GetComponent<AudioSource>().Stop();
                        repeating = false;
                        isPlaying = false;
                    }
                }else{
                    record.Stop();
                    play.Stop();
                    GetComponent<AudioSource>().Stop();
                    isRecording = false;
                    isPlaying = false;
                    repeating = false;
                }
            }else{
                DetectBlow();
            }
        }

        /// <summary>
        /// Mean absolute amplitude of the latest window; a simpler level measure than the RMS in
        /// AnalyzeSound.
        /// </summary>
        private void AnalyzeSoundSimple ()
        {
            offset = Microphone.GetPosition(null) - samplesShort.Length;
            if (offset < 0)
                offset += audioClip.samples * audioClip.channels;
            audioClip.GetData(samplesShort, offset);

            rmsValue = 0;
            for (int i = 0; i < samplesShort.Length; i++)
                rmsValue += Mathf.Abs(samplesShort[i]);
            
            rmsValue = rmsValue / samplesShort.Length;
        }

        private void AnalyzeSound ()
        {
            // Reads the window that ends at the write position, wrapping to the end of the buffer
            // when the position is near its start.
            offset = Microphone.GetPosition(null) - samplesShort.Length;
            if (offset < 0)
                offset += audioClip.samples * audioClip.channels;
            audioClip.GetData(samplesShort, offset);

            rmsValue = 0;
            for (int i = 0; i < samplesShort.Length; i++)
                rmsValue += Mathf.Pow(samplesShort[i], 2);
            rmsValue = Mathf.Sqrt(rmsValue / samplesShort.Length);

            // dB relative to refValue: RMS 0.01 with refValue 0.1 gives −20. Silence gives
            // negative infinity, which is clamped to −160.
            dbValue = 20 * Mathf.Log10(rmsValue/refValue);

            if (dbValue < -160)
                dbValue = -160;

            GetComponent<AudioSource>().GetSpectrumData(spectrum, 0, FFTWindow.BlackmanHarris);

            maxValue = 0;
            maxIndex = 0;
            for (int i = 0; i < spectrum.Length; i++) {
                // Only bins above minThreshold count; if none do, the index stays 0 and pitch is
                // 0.
                if (spectrum[i] > maxValue && spectrum[i] > minThreshold) {
                    maxValue = spectrum[i];
                    maxIndex = i;
                }
            }
            frequencyIndex = maxIndex;

            // Shifts the peak toward the larger neighbour, using each neighbour's ratio to the
            // peak; skipped when the peak is at either end of the spectrum.
            if (maxIndex > 0 && maxIndex < spectrum.Length -1) {
                dL = spectrum[maxIndex-1] / spectrum[maxIndex];
                dR = spectrum[maxIndex+1] / spectrum[maxIndex];
                frequencyIndex += 0.5f * (dR*dR - dL*dL);
            }

            // Converts the bin to Hz: bin 10 at 44100 Hz with 512 bins gives 10 × 22050 / 512 ≈
            // 430.7 Hz.
            pitchValue =  frequencyIndex * (sampleRate * 0.5f) / spectrum.Length;
        }
            
        private void DetectBlow ()
        {
            StoreValue(dbValue, dbValues);
            StoreValue(pitchValue, pitchValues);

            dbValuesAvg = 0;
            foreach (float value in dbValues) 
                dbValuesAvg += value;
            dbValuesAvg /= dbValues.Count;

            pitchValuesAvg = 0;
            foreach (float value in pitchValues) 
                pitchValuesAvg += value;
            pitchValuesAvg /= pitchValues.Count;
            
            lowPassResults = LowPassFilter(rmsValue);

            // blowingTime counts consecutive frames above the threshold and drops to 0 on any
            // frame below it.
            if (lowPassResults > blowThreshold)
                blowingTime += 1;
            else
                blowingTime = 0;
        }

        private void StoreValue(float value, List<float> list)
        {
            // The oldest value is removed only when the list holds more than storeValues, so each
            // list settles at storeValues + 1 entries.
            if (list.Count > storeValues)
                list.RemoveAt(0);

            list.Add(value);
        }

        /// <summary>
        /// Maps rmsValue to 10^(0.05·rms) and smooths it with factor alpha. With the default
        /// blowThreshold of 1.04, this triggers once the RMS stays above about 0.34.
        /// </summary>
        private float LowPassFilter (float peakVolume)
        {
            peakPower = Mathf.Pow(10, 0.05f * peakVolume);
            return alpha * peakPower + (1-alpha) * lowPassResults;
        }

        public int GetBlow ()
        {
            return blowingTime;
        }

        void OnDestroy ()
        {
            GetComponent<AudioSource>().Stop();
            Microphone.End(null);
        }
    }
}
