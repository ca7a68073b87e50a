// Stand-in for the maker's string table library (StringWsLib), which was not shipped.
namespace StringWsLib
{
    public static class StringResTable
    {
        public static string DialogBrowse_Title { get; } = "Browse";
    }
}
