// Stand-in for the host application: the kind of a file in the host's library. The parts name the movie
// kind both Movie and CMP; both spellings have the same value.
namespace CASPERUtility
{
    public enum FileType
    {
        JPEG,
        BMP,
        PNG,
        PDF,
        Movie,
        CMP = Movie,
        Image,
        Still,
        Moving,
        Pseudo,
    }
}
