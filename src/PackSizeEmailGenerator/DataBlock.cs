/*
 * Holds one parsed line: its descriptive text and size string.
 */
namespace PackSizeEmailGenerator
{
    class DataBlock
    {
        internal string data { get; set; }
        internal string size { get; set; }
    }
}
