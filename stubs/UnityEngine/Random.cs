// Stand-in for Unity's Random and SystemInfo: one generator; fixed device text.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();

        // 0..1, both ends included.
        public static float value { get { return (float)(rng.Next(0x1000001) / (double)0x1000000); } }
        public static float Range(float min, float max) { return min + (max - min) * value; }
        // min included, max excluded; reversed bounds give (max, min].
        public static int Range(int min, int max) { return min <= max ? min + rng.Next(max - min) : min - rng.Next(min - max); }
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return "Stand-in device"; } }
        public static string operatingSystem { get { return "Stand-in OS 1.0"; } }
    }
}
