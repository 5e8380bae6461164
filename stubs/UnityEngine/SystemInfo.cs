// Stand-in of Unity's SystemInfo: the machine's real values where .NET can read them, plain values for graphics and sensors.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum DeviceType { Unknown, Handheld, Console, Desktop }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get { return Read("/etc/machine-id") ?? Environment.MachineName; } }
        public static string deviceModel
        {
            get
            {
                string product = Read("/sys/class/dmi/id/product_name"), vendor = Read("/sys/class/dmi/id/sys_vendor");
                return product == null ? "PC" : vendor == null ? product : product + " (" + vendor + ")";
            }
        }
        /// <summary>
        /// Always Desktop, where Unity reports the kind of device it is running on.
        /// </summary>
        public static DeviceType deviceType { get { return DeviceType.Desktop; } }
        public static string operatingSystem
        {
            get
            {
                string kernel = string.Join(".", (Read("/proc/sys/kernel/osrelease") ?? Environment.OSVersion.Version.ToString()).Split('.', '-').Take(2));
                string distro = Lines("/etc/os-release").Where(l => l.StartsWith("PRETTY_NAME=")).Select(l => l.Substring(12).Trim('"')).FirstOrDefault() ?? "Linux";
                return "Linux " + kernel + " " + distro + " 64bit";
            }
        }
        public static int systemMemorySize
        {
            get
            {
                string kb = Lines("/proc/meminfo").Where(l => l.StartsWith("MemTotal:")).Select(l => l.Substring(9).Trim().Split(' ')[0]).FirstOrDefault();
                return kb != null ? (int)(long.Parse(kb) / 1024) : (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
            }
        }
        public static string processorType { get { return CpuInfo("model name") ?? "Unknown"; } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        /// <summary>
        /// Graphics values are fixed here, where Unity reports the real device's name, memory and
        /// shader level.
        /// </summary>
        public static string graphicsDeviceName { get { return "Stand-in"; } }
        public static int graphicsMemorySize { get { return 0; } }
        public static int graphicsShaderLevel { get { return 0; } }
        public static int maxTextureSize { get { return 16384; } }
        public static bool supportsAccelerometer { get { return false; } }
        public static bool supportsGyroscope { get { return false; } }
        public static bool supportsLocationService { get { return false; } }
        public static bool supportsImageEffects { get { return true; } }
        public static bool supportsShadows { get { return true; } }

        static string Read(string path)
        {
            try { string s = File.ReadAllText(path).Trim(); return s.Length > 0 ? s : null; }
            catch (Exception) { return null; }
        }
        static string[] Lines(string path) { return (Read(path) ?? "").Split('\n'); }
        static string CpuInfo(string key)
        {
            return Lines("/proc/cpuinfo").Where(l => l.StartsWith(key)).Select(l => l.Substring(l.IndexOf(':') + 1).Trim()).FirstOrDefault();
        }
    }
}
