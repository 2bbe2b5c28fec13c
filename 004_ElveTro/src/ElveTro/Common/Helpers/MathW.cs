using UnityEngine;

namespace ElveTro.Common.Helpers
{
  public static class MathW
  {
    /// <summary>
    /// Сдвигает значение между минимальным и максимальным значением по Ping Pong
    /// </summary>
    /// <param name="min">Минимальное значение</param>
    /// <param name="max">Максимальное значение</param>
    /// <param name="t">Текущая пропорция</param>
    /// <returns>[min;max]</returns>
    public static float PingPong(float min, float max, float t)
    {
      // Example: min 2, max 4, t 1.25 gives pt 0.75 and returns 3.5.
      float pt = Mathf.PingPong(t, 1);
      return min + (max - min) * pt;
    }
  }
}
