/*
 * Writes a prepared string to a path on a thread-pool thread; Save returns at once without waiting
 * for the write or reporting its errors.
 */
using System.IO;
using System.Threading;

namespace ElveTro.Common.Profile
{
  public class SaveAsync
  {
    private string data;
    private string path;

    public SaveAsync(string data, string path)
    {
      this.path = path;
      this.data = data;
    }

    public void Save()
    {
      ThreadPool.QueueUserWorkItem(new WaitCallback(DoSave));
    }

    private void DoSave(object state)
    {
      File.WriteAllText(path, data);
    }
  }
}
