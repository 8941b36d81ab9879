namespace VFD_Setup
{
    public static class DelayParser
    {
        // "P:250" gives 250; a malformed number throws.
        public static int ParseDelay(string line)
        {
            return int.Parse(line.Substring(2));
        }
    }
}
