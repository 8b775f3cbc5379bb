using UnityEngine;

namespace drataVio.core
{
    /// <summary>
    /// Values kept on the device.
    /// </summary>
    public static class DataStore
    {
        public static void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
            PlayerPrefs.Save();
        }
    }
}
