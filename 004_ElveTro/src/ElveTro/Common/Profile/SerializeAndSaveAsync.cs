using Newtonsoft.Json;
using System.IO;
using System.Threading;

namespace ElveTro.Common.Profile
{
  public class SerializeAndSaveAsync
  {
    // One save at a time: saves queued together (main and profile file, or two Saves in a row)
    // would otherwise copy and write the same files at once.
    private static readonly object gate = new object();
    private object data;
    private string path;

    public SerializeAndSaveAsync(object data, string path)
    {
      this.path = path;
      this.data = data;
    }

    public void Save()
    {
      ThreadPool.QueueUserWorkItem(new WaitCallback(DoSave));
    }

    /// <summary>
    /// Serialization also happens on the pool thread, so changes made after Save can still be
    /// written.
    /// </summary>
    private void DoSave(object state)
    {
      lock(gate)
        Write();
    }

    private void Write()
    {
      JsonSerializerSettings settings = new JsonSerializerSettings
      {
        TypeNameHandling = TypeNameHandling.Auto
      };

      string output = JsonConvert.SerializeObject(data, Formatting.Indented, settings);

      if(File.Exists(path))
      {
        // The old file is kept as _backup until the new text is written, so a leftover _backup
        // marks an unfinished write.
        File.Copy(path, path + "_backup", true);
      }

      File.WriteAllText(path, output);

      if(File.Exists(path + "_backup"))
      {
        File.Delete(path + "_backup");
      }
    }
  }
}
