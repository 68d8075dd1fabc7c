/*
 * Settings holder with one flag, DarkMode, which is false until set.
 */
namespace Plugin.App.Models
{
    public class TestSdkConfig
    {
        public bool DarkMode { get; set; }
    }
}
