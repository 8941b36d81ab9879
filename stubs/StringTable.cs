// Stand-in for the product's hidden string table: it decodes nothing and returns "#" + offset.
namespace StringTable
{
    public static class Strings
    {
        public static string Get(int offset)
        {
            return "#" + offset;
        }
    }
}
