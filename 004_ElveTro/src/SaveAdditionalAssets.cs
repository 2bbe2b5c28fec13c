/*
 * Exports the serialized textures as PNG files and the audio clips as 16-bit PCM WAV files to a
 * folder under the user's documents. SaveFiles starts SaveDataAsync and shows a progress dialog
 * that cannot be closed. Save reads pixels and samples through Unity on the calling thread, and a
 * background Task then writes the files. When writing ends, the OnAdditionalSaved event is raised
 * through UnityDispatcher with an access-error flag, and the listener set up in Start makes the
 * dialog closable and shows the success or error message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using ElveTro;
using ElveTro.Common;
using ElveTro.UI;

public class SaveAdditionalAssets : MonoBehaviour
{
    [SerializeField]
    private Texture2D[] textures;

    [SerializeField]
    private AudioClip[] clips;

    [SerializeField]
    private MessageDialog messageDialog;
    private void Start()
    {
        EM.StartListening(EventTypes.OnAdditionalSaved, (data) =>
        {
            // The payload is the access-error flag set in DoSave.
            bool error = (bool)data;
            messageDialog.CanClose = true;

            if (error)
            {
                messageDialog.Show(Localization.Get("ADDITIONAL_ACCESS_ERROR"), Localization.Get("ERROR"));
            }
            else
            {
                messageDialog.Show(Localization.Get("ADDITIONAL_SAVED"), Localization.Get("INFORMATION"));
            }
        });
    }

    public void SaveFiles()
    {
        SaveDataAsync asyncFiles = new SaveDataAsync(textures, clips);
        asyncFiles.Save();

        // The dialog stays unclosable until the OnAdditionalSaved listener sets CanClose back to
        // true.
        messageDialog.CanClose = false;
        messageDialog.Show(Localization.Get("ADDITIONAL_SAVE_PROCESS"), Localization.Get("INFORMATION"));
    }

    public class SaveDataAsync
    {
        /// <summary>
        /// Bytes reserved for the WAV header: 12 for the RIFF part, 24 for the fmt chunk and 8 for
        /// the data chunk header.
        /// </summary>
        private const int HEADER_SIZE = 44;

        private Texture2D[] textures;
        private AudioClip[] clips;

        /// <summary>
        /// Sample snapshots taken in Save, one per clip and in the same order, so DoSave reads no
        /// clip data itself.
        /// </summary>
        private List<AudioData> listAudio;

        /// <summary>
        /// PNG bytes for each texture, at the same index as in textures.
        /// </summary>
        private List<byte[]> listBytes; //для картинок

        public SaveDataAsync(Texture2D[] textures, AudioClip[] clips)
        {
            this.textures = textures;
            this.clips = clips;
        }

        public struct AudioData
        {
            /// <summary>
            /// Interleaved samples for all channels; samplesCount is per channel, so the array
            /// holds samplesCount * chanels values.
            /// </summary>
            public float[] samples;
            public int samplesCount;
            public int freq;
            public int chanels;
        }

        public void Save()
        {
            // Both lists are rebuilt on every Save and must be filled before DoSave starts,
            // because DoSave reads them by the same indexes.
            listAudio = new List<AudioData>();
            listBytes = new List<byte[]>();

            for (int i = 0; i < textures.Length; i++)
            {
                byte[] bytes = textures[i].EncodeToPNG();
                listBytes.Add(bytes);
            }

            for (int i = 0; i < clips.Length; i++)
            {
                // GetData fills interleaved frames, so a stereo clip of 1000 samples needs 2000
                // floats.
                float[] floatSamples = new float[clips[i].samples * clips[i].channels];
                clips[i].GetData(floatSamples, 0);

                listAudio.Add(new AudioData() { samples = floatSamples, samplesCount = clips[i].samples, freq = clips[i].frequency, chanels = clips[i].channels});
            }

            // The Task is started and not awaited; DoSave catches its own exceptions and reports
            // back through the event.
            Task task = new Task(DoSave);
            task.Start();
        }

        private void DoSave()
        {
            bool accessError = false;
            try
            {              
                string folderPath = "";
                // On Windows the documents folder is used directly; other platforms add a
                // "documents" subfolder to it.
                if (Application.platform == RuntimePlatform.WindowsPlayer ||
                    Application.platform == RuntimePlatform.WindowsEditor)
                {
                    folderPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                }
                else
                {
                    folderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "documents");
                }

                string folderName = Path.Combine(folderPath, "Elven Rivers The Forgotten Lands Collector's Edition");
                if (!Directory.Exists(folderName))
                {
                    Directory.CreateDirectory(folderName);
                }

                for (int i = 0; i < textures.Length; i++)
                {
                    // PNG names start at 1 (1.png, 2.png) while WAV names start at 0 (0.wav);
                    // files that already have these names are overwritten.
                    int num = i + 1;
                    File.WriteAllBytes(Path.Combine(folderName, num + ".png"), listBytes[i]);
                }

                for (int i = 0; i < clips.Length; i++)
                {
                    using (FileStream fileStream = CreateEmpty(Path.Combine(folderName, i + ".wav")))
                    {
                        // Samples are written before the header because WriteHeader takes the RIFF
                        // size from the stream's final length.
                        ConvertAndWrite(fileStream, listAudio[i].samples);
                        WriteHeader(fileStream, listAudio[i]);
                    }
                }
            }
            catch (UnauthorizedAccessException)
            {
                // Only UnauthorizedAccessException sets the flag; any other exception is logged
                // and the event then carries false.
                accessError = true;
            }
            catch (Exception e)
            {
                Debug.LogError("Не удалось сохранить бонусный контент! " + e);
            }
            finally
            {
                // The event is raised from finally, so the dialog gets its result message whatever
                // the outcome.
                UnityDispatcher.Register(() =>
                {
                    EM.Trigger(EventTypes.OnAdditionalSaved, accessError);
                });
            }
        }

        private static FileStream CreateEmpty(string filepath)
        {
            // FileMode.Create truncates an existing file, and the 44 zero bytes then hold the
            // header's place.
            var fileStream = new FileStream(filepath, FileMode.Create);
            byte emptyByte = new byte();

            for (int i = 0; i < HEADER_SIZE; i++) //preparing the header
            {
                fileStream.WriteByte(emptyByte);
            }

            return fileStream;
        }

        private static void ConvertAndWrite(FileStream fileStream, float[] samples)
        {
            short[] intData = new short[samples.Length];

            byte[] bytesData = new byte[samples.Length * 2];
            //converting in 2 float[] steps to Int16[], //then Int16[] to Byte[]
            //convert to 16 bit PCM
            int rescaleFactor = 32767;
            for (int i = 0; i < samples.Length; i++)
            {
                // Scaling by 32767 maps 1.0 to 32767, -1.0 to -32767 and 0.5 to 16383, because the
                // cast truncates toward zero.
                intData[i] = (short)(samples[i] * rescaleFactor);

                // Each 16-bit sample fills two bytes at offset i * 2.
                BitConverter.GetBytes(intData[i]).CopyTo(bytesData, i * 2);
            }

            fileStream.Write(bytesData, 0, bytesData.Length);
        }

        private void WriteHeader(FileStream fileStream, AudioData data)
        {
            int frequency = data.freq;
            int numChanels = data.chanels;
            int samplesCount = data.samplesCount;
            // The stream sits past the sample data here; seeking to 0 overwrites the zero
            // placeholder.
            fileStream.Seek(0, SeekOrigin.Begin);

            byte[] riff = Encoding.UTF8.GetBytes("RIFF");
            fileStream.Write(riff, 0, 4);

            // Example: one second of 44100 Hz mono gives 88200 data bytes, a stream length of
            // 88244 and a chunk size of 88236.
            byte[] chunkSize = BitConverter.GetBytes(fileStream.Length - 8);
            fileStream.Write(chunkSize, 0, 4);

            byte[] wave = Encoding.UTF8.GetBytes("WAVE");
            fileStream.Write(wave, 0, 4);

            byte[] fmt = Encoding.UTF8.GetBytes("fmt ");
            fileStream.Write(fmt, 0, 4);

            byte[] subChunk1 = BitConverter.GetBytes(16);
            fileStream.Write(subChunk1, 0, 4);


            UInt16 one = 1;

            byte[] audioFormat = BitConverter.GetBytes(one);
            fileStream.Write(audioFormat, 0, 2);

            // GetBytes on an int returns four bytes, and only the first two are written as the
            // channel count.
            byte[] numChannels = BitConverter.GetBytes(numChanels);
            fileStream.Write(numChannels, 0, 2);

            byte[] sampleRate = BitConverter.GetBytes(frequency);
            fileStream.Write(sampleRate, 0, 4);

            // For the same example, the byte rate is 44100 * 1 * 2 = 88200 and the block align is
            // 2.
            byte[] byteRate = BitConverter.GetBytes(frequency * numChanels * 2); // sampleRate * bytesPerSample * number of channels
            fileStream.Write(byteRate, 0, 4);

            UInt16 blockAlign = (ushort)(numChanels * 2);
            fileStream.Write(BitConverter.GetBytes(blockAlign), 0, 2);

            UInt16 bps = 16;
            byte[] bitsPerSample = BitConverter.GetBytes(bps);
            fileStream.Write(bitsPerSample, 0, 2);

            byte[] datastring = Encoding.UTF8.GetBytes("data");
            fileStream.Write(datastring, 0, 4);

            // Per-channel sample count times channels times two bytes, which is 88200 in the
            // example and matches what ConvertAndWrite wrote.
            byte[] subChunk2 = BitConverter.GetBytes(samplesCount * numChanels * 2);
            fileStream.Write(subChunk2, 0, 4);
        }
    }
}
