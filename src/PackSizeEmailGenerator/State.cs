/*
 * Parser states that Main steps through while reading each input file.
 */
namespace PackSizeEmailGenerator
{
    enum currentstate
    {
        PreFileBlock,
        FileBlock,
        PostFileBlock,
    }
}
